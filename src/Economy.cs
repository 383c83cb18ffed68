using UnityEngine;

/// <summary>The world economy of the monthly turn: growth and its crises, fuel price, disasters.</summary>
public static class Economy
{
    // EconomyGrowth is a yearly rate (City.UpdateBusiTourLevel applies a twelfth of it a month).
    // Outside a crisis it wanders between 0.5% and 4% a year.
    private const float NormalGrowthMin = 0.005f;
    private const float NormalGrowthMax = 0.04f;
    private const float GrowthDrift = 0.002f;
    // After a crisis (or from the 0 of a new game) growth climbs back by this much a month.
    private const float GrowthRecoveryStep = 0.005f;
    // Growth at the bottom of a crisis, and its monthly noise there.
    private const float CrisisBottomGrowth = -0.05f;
    private const float CrisisBottomNoise = 0.005f;
    // A crisis can start once this many turns have passed since the last one started (a new
    // game counts the last one 20 turns back), with a chance of 1 in CrisisChance a month.
    private const int CrisisInterval = 60;
    private const int CrisisChance = 100;

    // The fuel price a new game starts at (GameManager.setStartValue) and its yearly trend.
    private const float BaseFuelPrice = 260.0f;
    private const float FuelTrendPerYear = 0.01f;
    // Share of the gap to the trend price that the growth aims to close in a month.
    private const float FuelPullRate = 0.03f;
    private const float FuelGrowthNoise = 0.005f;
    private const float FuelGrowthLimit = 0.05f;
    private const float MinFuelPrice = 100.0f;
    private const float MaxFuelPrice = 2000.0f;
    // A fuel crisis (an oil shock) raises the price 4% to 10% a month for 3 to 8 months, then
    // the price falls back towards the trend.
    private const int FuelCrisisInterval = 60;
    private const int FuelCrisisChance = 120;

    // A disaster cuts the passengers of routes touching the city by 30% to 70% in its first
    // month; the cut halves every month and ends below 5%. Each of the two slots starts one with
    // a chance of 1 in DisasterChance a month.
    private const int DisasterChance = 24;
    private const float DisasterMinRate = 0.3f;
    private const float DisasterMaxRate = 0.7f;
    private const float DisasterRecovery = 0.5f;
    private const float DisasterEndRate = 0.05f;

    /// <summary>
    /// Moves the yearly growth rate: a bounded random walk in normal times, and a crisis cycle
    /// (EconomyCrisis 1) that falls to the bottom over CrisisFallingPeriod months, stays there for
    /// CrisisBottomPeriod months, and then recovers step by step.
    /// </summary>
    public static void UpdateEconomyGrowth()
    {
        Global gl = g.gl;

        if( gl.EconomyCrisis == 0 )
        {
            if( gl.EconomyGrowth < NormalGrowthMin )
            {
                gl.EconomyGrowth = Mathf.Min( gl.EconomyGrowth + GrowthRecoveryStep, NormalGrowthMin );
            }
            else
            {
                gl.EconomyGrowth = Mathf.Clamp( gl.EconomyGrowth + Random.Range( -GrowthDrift, GrowthDrift ), NormalGrowthMin, NormalGrowthMax );
            }

            if( gl.TurnNum - gl.CrisisStartTurn >= CrisisInterval && Random.Range( 0, CrisisChance ) == 0 )
            {
                gl.EconomyCrisis = 1;
                gl.CrisisStartTurn = gl.TurnNum;
                gl.CrisisFallingPeriod = Random.Range( 3, 9 );
                gl.CrisisBottomPeriod = Random.Range( 6, 19 );
            }
        }

        if( gl.EconomyCrisis == 1 )
        {
            int elapsed = gl.TurnNum - gl.CrisisStartTurn;
            if( elapsed < gl.CrisisFallingPeriod )
            {
                // Equal steps that reach the bottom in the last falling month.
                gl.EconomyGrowth += (CrisisBottomGrowth - gl.EconomyGrowth) / (gl.CrisisFallingPeriod - elapsed);
            }
            else if( elapsed < gl.CrisisFallingPeriod + gl.CrisisBottomPeriod )
            {
                gl.EconomyGrowth = CrisisBottomGrowth + Random.Range( -CrisisBottomNoise, CrisisBottomNoise );
            }
            else
            {
                // The crisis is over; the normal branch climbs back from the bottom.
                gl.EconomyCrisis = 0;
            }
        }
    }

    /// <summary>
    /// Moves the fuel price by FuelPriceGrowth, a monthly rate. In normal times the rate is pulled
    /// towards closing part of the gap to a trend price (BaseFuelPrice growing 1% a year since the
    /// game's start) with some noise; a fuel crisis (FuelCrisis 1) drives it up steeply for
    /// FuelCrisisRisingPeriod months and then turns it down.
    /// </summary>
    public static void UpdateFuelPrice()
    {
        Global gl = g.gl;

        if( gl.FuelCrisis == 0 && gl.TurnNum - gl.FuelCrisisStartTurn >= FuelCrisisInterval && Random.Range( 0, FuelCrisisChance ) == 0 )
        {
            gl.FuelCrisis = 1;
            gl.FuelCrisisStartTurn = gl.TurnNum;
            gl.FuelCrisisRisingPeriod = Random.Range( 3, 9 );
        }

        if( gl.FuelCrisis == 1 )
        {
            if( gl.TurnNum - gl.FuelCrisisStartTurn < gl.FuelCrisisRisingPeriod )
            {
                gl.FuelPriceGrowth = Random.Range( 0.04f, 0.10f );
            }
            else
            {
                gl.FuelCrisis = 0;
                gl.FuelPriceGrowth = Random.Range( -0.04f, -0.02f );
            }
        }
        else
        {
            float trend_price = BaseFuelPrice * Mathf.Pow( 1.0f + FuelTrendPerYear, (gl.TurnNum - gl.StartTurnNum) / 12.0f );
            float target = (trend_price - gl.FuelPrice) / trend_price * FuelPullRate;
            gl.FuelPriceGrowth += (target - gl.FuelPriceGrowth) * 0.3f + Random.Range( -FuelGrowthNoise, FuelGrowthNoise );
            gl.FuelPriceGrowth = Mathf.Clamp( gl.FuelPriceGrowth, -FuelGrowthLimit, FuelGrowthLimit );
        }

        gl.FuelPrice = Mathf.Clamp( gl.FuelPrice * (1.0f + gl.FuelPriceGrowth), MinFuelPrice, MaxFuelPrice );
    }

    /// <summary>
    /// Updates the two disaster slots that Passenger.CalcPassengerNum reads: a running disaster
    /// recovers (its cut halves, and the slot is freed once the cut is below 5%), and a free slot
    /// may strike a random selected, existing city that the other slot does not hold.
    /// </summary>
    public static void SelectDisasterCity()
    {
        Global gl = g.gl;

        for( int k = 0; k < 2; k++ )
        {
            if( gl.DisasterCity[k] >= 0 )
            {
                gl.DisasterCityDownRate[k] *= DisasterRecovery;
                if( gl.DisasterCityDownRate[k] < DisasterEndRate )
                {
                    gl.DisasterCity[k] = -1;
                    gl.DisasterCityDownRate[k] = 0.0f;
                }
            }
            else if( Random.Range( 0, DisasterChance ) == 0 )
            {
                // Random starting point, then the first city that fits.
                int idx = Random.Range( 0, Global.CityNum );
                for( int n = 0; n < Global.CityNum; n++ )
                {
                    if( gl.CitySelection[idx] == 1 && gl.City[idx].exist == 1 && idx != gl.DisasterCity[1 - k] )
                    {
                        gl.DisasterCity[k] = idx;
                        gl.DisasterCityDownRate[k] = Random.Range( DisasterMinRate, DisasterMaxRate );
                        break;
                    }
                    idx = (idx + 1) % Global.CityNum;
                }
            }
        }
    }
}
