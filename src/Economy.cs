/// <summary>The world economy of the monthly turn: growth and its crises, fuel price, disasters.</summary>
public static class Economy
{
    public static void UpdateEconomyGrowth()
    {
    }

    public static void UpdateFuelPrice()
    {
    }

    public static void SelectDisasterCity()
    {
    }
}
