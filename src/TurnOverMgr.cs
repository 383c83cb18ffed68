/*
 * Advances the game by one turn: TurnOver runs the simulation steps in a fixed order on the shared
 * Global reached through g.gl and logs each step's elapsed time with a restarted Stopwatch. Later
 * steps read what earlier ones wrote. Route capacity is recomputed after AI moves and plane
 * checks, fares and satisfaction are settled before passenger counts, and occupancy comes before
 * profit, which comes before the RoutePre snapshot. At the end TurnNum is incremented and either
 * new-turn events run or IsEndTurn is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnOverMgr : MonoBehaviour 
{

	/// <summary>
	/// time_pass is passed to Company.CalcIncomeAndExpense, and an autosave can happen only when it
	/// is 0.
	/// </summary>
	public static void TurnOver( int time_pass)
	{
		Global G = g.gl;
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

		//1 
		Function.MakeArrayIndex();
		//2
		Route.CalcRouteSchedule();
		// AI players hold indices PlayerNum through TotalPlayerNum - 1; indices below PlayerNum
		// are not run through AIPlayer. Non-running players are skipped.
		for (int player_index = G.PlayerNum; player_index < G.TotalPlayerNum; player_index++)
		{
			if (G.User [player_index].running == 0) 
			{
				continue;
			}
			
			AIPlayer.DoAIPlayer(player_index);
		}
		//3
		Function.MakeArrayIndex();
		
		// Each "Sorting Time" label only identifies a timing block; for example 38 is logged
		// between 33 and 34.
		string str = "Sorting Time 1: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		User.ShiftUserHistory ();
		str = "Sorting Time 2: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Route.FindCompetitorRoute();
		str = "Sorting Time 3: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Info.DeleteOldAlarm();
		Info.DeleteOldNews();
		str = "Sorting Time 4: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.CheckPlaneDoubleUse();
		str = "Sorting Time 5: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Recomputes capacity and trims schedules after the plane checks above, before the plane
		// model, fare and satisfaction steps.
		Route.CalcRouteSchedule();
		str = "Sorting Time 6: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Economy.UpdateEconomyGrowth();
		str = "Sorting Time 7: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Economy.UpdateFuelPrice();
		str = "Sorting Time 8: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		City.UpdateBusiTourLevel();
		str = "Sorting Time 9: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Economy.SelectDisasterCity();
		str = "Sorting Time 10: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.MakePlaneAccident();
		str = "Sorting Time 11: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.CheckPlaneExist();
		str = "Sorting Time 12: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.CheckPlaneDangling();
		str = "Sorting Time 13: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.CheckPlaneWrongAssign();
		str = "Sorting Time 14: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.CheckPlaneClassifyInRoute();
		Plane.CheckStopoverRoute();
		str = "Sorting Time 15: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.CheckCurrentRunningPlaneModel();
		str = "Sorting Time 16: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Runs after the plane checks, so the seat classes it finds match the current assignments.
		Route.CheckFare();
		str = "Sorting Time 17: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		str = "Sorting Time 18: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.CheckSlotNum();
		str = "Sorting Time 19: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Route.CalcRouteOverollSatisfaction();
		str = "Sorting Time 20: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Must follow CalcRouteOverollSatisfaction, which overwrites satisfaction; the reductions
		// are applied on top of that value.
		Route.CalcRouteSatisfactionMinus();
		str = "Sorting Time 21: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.CalcUserCityNameValue();
		Company.CalcUserCityInvestCost();
		for (int i = 0; i < 2; i++)
		{
			Passenger.CalcPassengerNum(i);
		}
		str = "Sorting Time 22: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Occupancy is computed after the passenger counts, and profit after occupancy. RoutePre
		// is copied only after both, so it holds this turn's fares and occupancy.
		Route.CalcRouteOccupancy();
		str = "Sorting Time 23: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Route.CalcRouteProfit();
		str = "Sorting Time 24: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Route.CopyPreviousRouteData();
		str = "Sorting Time 25: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.UpdateEmployeeNum();
		str = "Sorting Time 26: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.ProcessAirportBuild();
		str = "Sorting Time 27: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.CalcOfficeCounterUseRate();
		str = "Sorting Time 28: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Runs once at least 12 turns have passed beyond StartTurnNum + TimePassing*12. Example:
		// StartTurnNum 0 and TimePassing 1 first run it at TurnNum 24.
		if (G.TurnNum - (G.StartTurnNum + G.TimePassing * 12) >= 12)
		{
			Airport.UpdateAIOfficeCounter ();
		}
		str = "Sorting Time 29: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.UpdatePlaneSatisfactionAndValue();
		str = "Sorting Time 30: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.UpdatePlaneLifetime();
		str = "Sorting Time 31: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();

		// Automatic plane exchange runs only when PlaneAutoReplace is 1; planes at the end of
		// their lifetime are processed every turn.
		if (G.PlaneAutoReplace == 1)
			Plane.ProcessPlaneExchange ();
		Plane.ProcessLifetimeEndPlane ();
		str = "Sorting Time 32: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Rebuilds the array indices after exchanges and lifetime processing, before alarms are
		// made.
		Function.MakeArrayIndex ();
		Plane.MakePlaneAlarm ();
		str = "Sorting Time 33: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Plane.UpdatePlaneOrderStatus();
		str = "Sorting Time 38: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Third capacity pass, after order status updates, so income and company figures below use
		// current seat totals.
		Route.CalcRouteSchedule();
		str = "Sorting Time 34: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.CalcAirportIncome();
		str = "Sorting Time 35: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.CalcIncomeAndExpense(time_pass);
		str = "Sorting Time 36: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.CalcCompanyServiceLevel();
		str = "Sorting Time 37: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.UpdateCompanyCash();
		str = "Sorting Time 39: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.UpdateCompanyValue();
		str = "Sorting Time 40: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.CheckSalaryRising();
		str = "Sorting Time 41: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Company.CheckBankruptcy();
		str = "Sorting Time 42: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.CountUsersUsedSlot();
		str = "Sorting Time 43: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		User.UpdateUserHistory();
		str = "Sorting Time 44: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();

		User.UpdateUserRank();
		str = "Sorting Time 45: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		User.CheckAILevelUp ();
		str = "Sorting Time 46: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		User.CheckMnACompany();
		str = "Sorting Time 47: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Info.UpdateEconomyHistory();
		str = "Sorting Time 48: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		// Counts competitors again so the tallies reflect routes as they stand at the end of the
		// turn.
		Route.FindCompetitorRoute();
		Airport.CheckAirportFull();
		str = "Sorting Time 49: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.UpdateAirportInfo();
		str = "Sorting Time 50: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		
		Airport.CountAirportUsedSlot();
		str = "Sorting Time 51: ";
		Debug.Log(str + watch.Elapsed.ToString());
		
		watch = System.Diagnostics.Stopwatch.StartNew();
		// TurnNum is incremented before the end check, so the turn that reaches EndTurnNum sets
		// IsEndTurn instead of opening cities or searching for new aircraft and city events.
		G.TurnNum++;
		if (G.TurnNum < G.EndTurnNum)
		{
			City.OpenNewCity();
			Plane.SearchNewAirplane();
			City.SearchCityEvent();
			G.IsEndTurn = false;
		}
		else
		{
			Debug.Log("Ending Flag On");
			G.IsEndTurn = true;
		}
        str = "Sorting Time 52: ";
        Debug.Log(str + watch.Elapsed.ToString());

        // Saves to slot 5 when time_pass is 0 and the turn just processed, TurnNum - 1, is a
        // multiple of SavePeriod, which must be nonzero. Example: with SavePeriod 6, turns 0, 6,
        // 12 and so on are saved.
        if(time_pass == 0 && (G.TurnNum - 1) % G.SavePeriod == 0)
        {
			GameSlotManager.SaveGameSlot (5);
        }
    }
}
