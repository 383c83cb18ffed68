/*
 * Saves, loads, previews and deletes game slots by turning the shared g.gl state into one
 * backtick-separated text record, stored per slot under Application.persistentDataPath.
 * SaveGameSlot writes a leading "100" and then every field through the AppendData overloads. It
 * passes the string through TGEncode.Encode, Base64-decodes the result to bytes and writes them.
 * LoadGameSlot reverses each step and reads the fields back with a running index in the same
 * order, so the two field sequences must stay identical because fields carry no names.
 * CheckFileSaved decodes only the start of a file to fill preview fields.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System;
using GalroVo;

/// <summary>
/// Holds only static helpers. Every slot maps to the file savedgame_&lt;slot&gt;.dat, so slot 3
/// reads and writes savedgame_3.dat, and each method rebuilds the same path expression.
/// </summary>
public class GameSlotManager
{
	/// <summary>
	/// Serializes the whole game into the slot's file and returns true on success, or false if
	/// creating or writing the file throws. The record is laid out as the version marker, the
	/// global header, per-city data, per-airport data, one block per player, the 60-entry
	/// histories, news and alarms. Each variable-length section (planes, routes, news, alarms) is
	/// preceded by its count so the loader knows how many entries to read.
	/// </summary>
	public static bool SaveGameSlot(int slot)
	{
		Global gl = g.gl;

		StringBuilder sBuilder = new StringBuilder();

		// Stamped before being appended, so the saved header and the in-memory GameSlotTime agree;
		// CheckFileSaved later shows this value for the slot.
		gl.GameSlotTime = System.DateTime.Now;

		// Leading version field with no delimiter before it, so after the split on backticks it
		// lands at index 0. LoadGameSlot and CheckFileSaved accept a file only when this field
		// parses to 100 or more.
		sBuilder.Append("100");
		AppendData(sBuilder, gl.GameSlotTime);
		AppendData(sBuilder, gl.TurnNum);
		AppendData(sBuilder, gl.GameLevel);
		// Player 0's company name is stored here in the header as well as in the per-player block,
		// which lets CheckFileSaved show it after parsing only the first five fields.
		AppendData(sBuilder, gl.CompanyName[0]);
		AppendData(sBuilder, gl.StartTurnNum);
		AppendData(sBuilder, gl.EndTurnNum);
		AppendData(sBuilder, gl.TutorialDone);
		AppendData(sBuilder, gl.GameMode);
		// TotalPlayerNum is written ahead of the per-player loop because the loader needs it to
		// know how many player blocks follow.
		AppendData(sBuilder, gl.PlayerNum);
		AppendData(sBuilder, gl.AIPlayerNum);
		AppendData(sBuilder, gl.TotalPlayerNum);
		AppendData(sBuilder, gl.TimePassing);
		AppendData(sBuilder, gl.SelectedCityNum);
		AppendData(sBuilder, gl.EconomyGrowth);
		AppendData(sBuilder, gl.EconomyCrisis);
		AppendData(sBuilder, gl.CrisisStartTurn);
		AppendData(sBuilder, gl.CrisisFallingPeriod);
		AppendData(sBuilder, gl.CrisisBottomPeriod);
		AppendData(sBuilder, gl.FuelPrice);
		AppendData(sBuilder, gl.FuelPriceGrowth);
		AppendData(sBuilder, gl.FuelCrisis);
		AppendData(sBuilder, gl.FuelCrisisStartTurn);
		AppendData(sBuilder, gl.FuelCrisisRisingPeriod);
		AppendData(sBuilder, gl.PlaneAutoReplace);
		AppendData(sBuilder, gl.SetAutoChangePreviousPlaneLife);
		AppendData(sBuilder, gl.SetAutoChangeNewPlaneLife);
		AppendData(sBuilder, gl.SetAutoChangeNewPlaneSize);

		// Writes seven fields per city for all Global.CityNum cities, whether selected or not.
		// busi_level and tour_level are not written because the loader recomputes them from the
		// _pre values and development_rate.
		for(int i=0;i<Global.CityNum;i++)
		{
			AppendData(sBuilder, gl.CitySelection[i]);
            AppendData(sBuilder, gl.City[i].exist);
            AppendData(sBuilder, gl.City[i].hub);
            AppendData(sBuilder, gl.City[i].busi_level_pre);
            AppendData(sBuilder, gl.City[i].tour_level_pre);
            AppendData(sBuilder, gl.City[i].development_rate);
            AppendData(sBuilder, gl.City[i].developing);
        }

        // Writes thirty-five fields per airport. name and code are strings, so they must not
        // contain a backtick, or the split on load would shift every later field.
        for (int i = 0; i < Global.CityNum; i++)
        {
            AppendData(sBuilder, gl.AirportInfo[i].own);
            AppendData(sBuilder, gl.AirportInfo[i].level);
            AppendData(sBuilder, gl.AirportInfo[i].airport_style);
            AppendData(sBuilder, gl.AirportInfo[i].background_img);
            AppendData(sBuilder, gl.AirportInfo[i].runaway_num);
            AppendData(sBuilder, gl.AirportInfo[i].total_slot);
            AppendData(sBuilder, gl.AirportInfo[i].used_slot);
            AppendData(sBuilder, gl.AirportInfo[i].passanger_num);
            AppendData(sBuilder, gl.AirportInfo[i].cargo_ton);
            AppendData(sBuilder, gl.AirportInfo[i].route_num);
            AppendData(sBuilder, gl.AirportInfo[i].slot_cost);
            AppendData(sBuilder, gl.AirportInfo[i].landing_cost);
            AppendData(sBuilder, gl.AirportInfo[i].office_cost);
            AppendData(sBuilder, gl.AirportInfo[i].counter_cost);
            AppendData(sBuilder, gl.AirportInfo[i].lounge_cost);
            AppendData(sBuilder, gl.AirportInfo[i].fueltank_cost);
            AppendData(sBuilder, gl.AirportInfo[i].mnt_depot_cost);
            AppendData(sBuilder, gl.AirportInfo[i].warehouse_cost);
            AppendData(sBuilder, gl.AirportInfo[i].slot_income);
            AppendData(sBuilder, gl.AirportInfo[i].office_income);
            AppendData(sBuilder, gl.AirportInfo[i].counter_income);
            AppendData(sBuilder, gl.AirportInfo[i].lounge_income);
            AppendData(sBuilder, gl.AirportInfo[i].storage_income);
            AppendData(sBuilder, gl.AirportInfo[i].maintenance_income);
            AppendData(sBuilder, gl.AirportInfo[i].fueltank_income);
            AppendData(sBuilder, gl.AirportInfo[i].tax_income);
            AppendData(sBuilder, gl.AirportInfo[i].total_income);
            AppendData(sBuilder, gl.AirportInfo[i].name);
            AppendData(sBuilder, gl.AirportInfo[i].code);
            AppendData(sBuilder, gl.AirportInfo[i].build_turn);
            AppendData(sBuilder, gl.AirportInfo[i].upgrade_turn);
            AppendData(sBuilder, gl.AirportInfo[i].upgrade_airport_style);
            AppendData(sBuilder, gl.AirportInfo[i].turn);
            AppendData(sBuilder, gl.AirportInfo[i].order_status);
            AppendData(sBuilder, gl.AirportInfo[i].full_count);
        }

        // Writes one block per player, in index order. Its length varies with that player's
        // PlaneNum and RouteNum.
        for (int u=0;u<gl.TotalPlayerNum;u++)
		{
			AppendData(sBuilder, gl.CompanyName[u]);

			// Writes eight colors of three components each, 24 fields per player, in [i, j] row
			// order that the loader's nested loop mirrors.
			for (int i=0;i<8;i++)
			{
				for (int j=0;j<3;j++)
				{
					AppendData(sBuilder, gl.CompanyPlaneColor[u, i, j]);
				}
			}

			AppendData(sBuilder, gl.CompanyLogoIndex[u]);
			AppendData(sBuilder, gl.CompanyCash[u]);
			AppendData(sBuilder, gl.CompanyValue[u]);
			AppendData(sBuilder, gl.CompanyCashPre[u]);
			AppendData(sBuilder, gl.CompanyValuePre[u]);
			AppendData(sBuilder, gl.MainCity[u]);
			AppendData(sBuilder, gl.CountryIndex[u]);
			AppendData(sBuilder, gl.ServiceLevel[u]);
			AppendData(sBuilder, gl.InvestService[u]);
			AppendData(sBuilder, gl.HoldingFuel[u]);
			AppendData(sBuilder, gl.AveFuelPrice[u]);
			AppendData(sBuilder, gl.SalaryRate[u]);
			AppendData(sBuilder, gl.EmployeeRate[u]);

			for (int i=0;i<5;i++) 
			{
				AppendData(sBuilder, gl.EmployeeSalary[u, i]);
			}
			for (int i=0;i<6;i++)
			{
				AppendData(sBuilder, gl.EmployeeNum[u, i]);
			}

			AppendData(sBuilder, gl.User[u].running);
			AppendData(sBuilder, gl.User[u].level);
			AppendData(sBuilder, gl.User[u].cash_save);
			AppendData(sBuilder, gl.User[u].salary_basis);

			// Writes the full 28 by 60 history grid, 1680 fields per player, the largest fixed
			// part of each block.
			for (int i=0;i<28;i++)
			{
				for (int j=0;j<60;j++)
				{
					AppendData(sBuilder, gl.UserHistory[u, i, j]);
				}
			}

			AppendData(sBuilder, gl.User[u].fuel_exp_save);
			AppendData(sBuilder, gl.User[u].maintenance_exp_save);
			AppendData(sBuilder, gl.User[u].airport_value);
			AppendData(sBuilder, gl.User[u].mna_user_idx);
			AppendData(sBuilder, gl.User[u].company_profit);

			// The count comes from the live array length and is not written, so the loader relies
			// on ai_character having the same length when it reads the values back.
			for (int i=0;i<gl.User[u].ai_character.Length;i++)
			{
				AppendData(sBuilder, gl.User[u].ai_character[i]);
			}

			AppendData(sBuilder, gl.User[u].branch_build_exp);
			AppendData(sBuilder, gl.User[u].buyplane_exp);
			AppendData(sBuilder, gl.User[u].sellplane_income);
			AppendData(sBuilder, gl.User[u].asset_sales_loss);

			for (int i=0;i<Global.CityNum;i++)
			{
				AppendData(sBuilder, gl.UserAirport[u, i].owned_slot);
				AppendData(sBuilder, gl.UserAirport[u, i].used_slot);
				AppendData(sBuilder, gl.UserAirport[u, i].counter);
				AppendData(sBuilder, gl.UserAirport[u, i].counter_usage);
				AppendData(sBuilder, gl.UserAirport[u, i].office);
				AppendData(sBuilder, gl.UserAirport[u, i].office_usage);
				AppendData(sBuilder, gl.UserAirport[u, i].lounge);
				AppendData(sBuilder, gl.UserAirport[u, i].fuel_tank);
				AppendData(sBuilder, gl.UserAirport[u, i].mnt_depot);
				AppendData(sBuilder, gl.UserAirport[u, i].warehouse);
				AppendData(sBuilder, gl.UserAirport[u, i].hotel);
				AppendData(sBuilder, gl.UserAirport[u, i].limousine);
				AppendData(sBuilder, gl.UserAirport[u, i].travel_agency);
				AppendData(sBuilder, gl.UserAirport[u, i].hotel_profit);
				AppendData(sBuilder, gl.UserAirport[u, i].limousine_profit);
				AppendData(sBuilder, gl.UserAirport[u, i].travel_agency_profit);
				AppendData(sBuilder, gl.UserAirport[u, i].passenger_num);
				AppendData(sBuilder, gl.UserAirport[u, i].cargo_ton);
				AppendData(sBuilder, gl.UserAirport[u, i].route_num);
			}

			for (int i=0;i<Global.CityNum;i++) 
			{
				AppendData(sBuilder, gl.UserCity[u, i].exist);
				AppendData(sBuilder, gl.UserCity[u, i].branch);
				AppendData(sBuilder, gl.UserCity[u, i].name_value);
				AppendData(sBuilder, gl.UserCity[u, i].invest_level);
				AppendData(sBuilder, gl.UserCity[u, i].branch_exp);
				AppendData(sBuilder, gl.UserCity[u, i].invest_cost);
			}

			// Only the first PlaneNum entries of the Plane array are written. The count goes first
			// so the loader can bound its loop before reading any plane.
			AppendData(sBuilder, gl.PlaneNum[u]);

			// Each plane takes 23 fields: eight scalars, three seat groups of three, then six more
			// scalars.
			for (int i=0;i<gl.PlaneNum[u];i++)
			{
				AppendData(sBuilder, gl.Plane[u, i].idx);
				AppendData(sBuilder, gl.Plane[u, i].model);
				AppendData(sBuilder, gl.Plane[u, i].order_status);
				AppendData(sBuilder, gl.Plane[u, i].value);
				AppendData(sBuilder, gl.Plane[u, i].lifetime_left);
				AppendData(sBuilder, gl.Plane[u, i].satisfaction);
				AppendData(sBuilder, gl.Plane[u, i].engine);
				AppendData(sBuilder, gl.Plane[u, i].coating);

				for (int j=0;j<3;j++)
				{
					AppendData(sBuilder, gl.Plane[u, i].seat_num[j]);
					AppendData(sBuilder, gl.Plane[u, i].seat_pitch[j]);
					AppendData(sBuilder, gl.Plane[u, i].seat_classify[j]);
				}

				AppendData(sBuilder, gl.Plane[u, i].route_idx);
				AppendData(sBuilder, gl.Plane[u, i].flight_range);
				AppendData(sBuilder, gl.Plane[u, i].speed);
				AppendData(sBuilder, gl.Plane[u, i].fuel_efficiency);
				AppendData(sBuilder, gl.Plane[u, i].sell_price);
				AppendData(sBuilder, gl.Plane[u, i].renovated_turn);
			}

			AppendData(sBuilder, gl.RouteNum[u]);

			// Each route takes 85 fields: 17 scalars, 4 city and airport values, 5 plane indices,
			// 12 fare values, 39 values over 13 entries, and 8 from the RoutePre entry that shares
			// the route's index i.
			for (int i=0;i<gl.RouteNum[u];i++)
			{
				AppendData(sBuilder, gl.Route[u, i].idx);
				AppendData(sBuilder, gl.Route[u, i].classify);
				AppendData(sBuilder, gl.Route[u, i].schedule);
				AppendData(sBuilder, gl.Route[u, i].cabin_service_set);
				AppendData(sBuilder, gl.Route[u, i].service_satisfaction);
				AppendData(sBuilder, gl.Route[u, i].satisfaction);
				AppendData(sBuilder, gl.Route[u, i].start_turn);
				AppendData(sBuilder, gl.Route[u, i].stop_over);
				AppendData(sBuilder, gl.Route[u, i].favorite);
				AppendData(sBuilder, gl.Route[u, i].fare_income);
				AppendData(sBuilder, gl.Route[u, i].additional_income);
				AppendData(sBuilder, gl.Route[u, i].personal_exp);
				AppendData(sBuilder, gl.Route[u, i].depreciation_exp);
				AppendData(sBuilder, gl.Route[u, i].flight_exp);
				AppendData(sBuilder, gl.Route[u, i].slot_exp);
				AppendData(sBuilder, gl.Route[u, i].fuel_exp);
				AppendData(sBuilder, gl.Route[u, i].maintenance_exp);

				for (int j=0;j<2;j++)
				{
					AppendData(sBuilder, gl.Route[u, i].city[j]);
					AppendData(sBuilder, gl.Route[u, i].airport[j]);
				}

				for (int j=0;j<5;j++)
				{
					AppendData(sBuilder, gl.Route[u, i].plane_idx[j]);
				}

				for (int j=0;j<3;j++)
				{
					AppendData(sBuilder, gl.Route[u, i].fare[j]);
					AppendData(sBuilder, gl.Route[u, i].fare_base[j]);
					AppendData(sBuilder, gl.Route[u, i].occupancy_class[j]);
					AppendData(sBuilder, gl.Route[u, i].passenger_class[j]);
				}

				for (int j=0;j<13;j++)
				{
					AppendData(sBuilder, gl.Route[u, i].occupancy[j]);
					AppendData(sBuilder, gl.Route[u, i].passenger[j]);
					AppendData(sBuilder, gl.Route[u, i].profit[j]);
				}

				AppendData(sBuilder, gl.RoutePre[u, i].schedule);
				AppendData(sBuilder, gl.RoutePre[u, i].cabin_service_set);

				for (int j=0;j<3;j++)
				{
					AppendData(sBuilder, gl.RoutePre[u, i].fare[j]);
					AppendData(sBuilder, gl.RoutePre[u, i].occupancy_class[j]);
				}
			}

			// Cabin service entries 1 through 6 are stored, six entries of 18 fields each. Entry 0
			// is neither written nor read back.
			for (int j=1;j<7;j++)
			{
				AppendData(sBuilder, gl.UserCabinService[u, j].meal_count);
				AppendData(sBuilder, gl.UserCabinService[u, j].meal_level);

				for (int k=0;k<11;k++)
				{
					AppendData(sBuilder, gl.UserCabinService[u, j].supply_goods[k]);
				}

				for (int k=0;k<3;k++) 
				{
					AppendData(sBuilder, gl.UserCabinService[u, j].cost[k]);
				}

				AppendData(sBuilder, gl.UserCabinService[u, j].point);
				// description is free text, so like the names it must be free of backticks to keep
				// the field sequence aligned.
				AppendData(sBuilder, gl.UserCabinService[u, j].description);
			}
		}

		// The two 60-entry histories are interleaved, traveler then fuel price for each index,
		// giving 120 fields.
		for (int i=0;i<60;i++)
		{
			AppendData(sBuilder, gl.TravelerHistory[i]);
			AppendData(sBuilder, gl.FuelPriceHistory[i]);
		}

		// NewsNum is written before NewNewsCount and the entries; the loader reads both values
		// before looping over NewsNum entries.
		AppendData(sBuilder, gl.NewsNum);
		AppendData(sBuilder, gl.NewNewsCount);

		for (int i=0;i<gl.NewsNum;i++)
		{
			AppendData(sBuilder, gl.News[i].msg_index);

			for (int j=0;j<3;j++)
			{
				AppendData(sBuilder, gl.News[i].arg[j]);
			}

			AppendData(sBuilder, gl.News[i].turn);
		}

		// The list's Count is written as the alarm count. On load it is read into AlarmNum and the
		// list is rebuilt from scratch.
		AppendData(sBuilder, gl.Alarm.Count);
		// Goes through the bool overload, so it is stored as True or False, which bool.Parse
		// accepts on load.
		AppendData(sBuilder, gl.IsNewAlarm);

		for (int i=0;i<gl.Alarm.Count;i++)
		{
			AppendData(sBuilder, gl.Alarm[i].msg_index);

			for (int j=0;j<3;j++)
			{
				AppendData(sBuilder, gl.Alarm[i].arg[j]);
			}

			AppendData(sBuilder, gl.Alarm[i].turn);
		}

		// TGEncode.Encode's output is treated as Base64 text, and FromBase64String turns it into
		// the raw bytes that go to disk. LoadGameSlot runs ToBase64String before TGEncode.Decode
		// to recover the same string.
		string encoded = TGEncode.Encode(sBuilder.ToString());

		byte[] encode = new byte[encoded.Length];
		encode = System.Convert.FromBase64String(encoded);

		FileStream file;

		try 
		{
			// File.Create replaces any existing file for this slot, so saving to a used slot
			// overwrites it entirely.
			file = File.Create(Application.persistentDataPath + "/savedgame_" + slot + ".dat");
			file.Write(encode, 0, encode.Length);
		} 
		catch (System.Exception) 
		{
			// Any exception from creating or writing the file reports failure. The in-memory state
			// is unchanged apart from GameSlotTime.
			return false;
		}

		file.Close();

		return true;
	}

	/// <summary>
	/// Restores the whole game from the slot's file into g.gl and returns true only after every
	/// field has parsed and the derived tables are rebuilt. It returns false when the file is
	/// missing, when the version field is below 100, or when any parse or index step inside the try
	/// throws. Fields assigned before a failing step keep their new values, so a false result can
	/// leave the state partly overwritten.
	/// </summary>
	public static bool LoadGameSlot(int slot)
	{
		Global gl = g.gl;
		string fileRead;
		int savedVer = 0;

		if (File.Exists(Application.persistentDataPath + "/savedgame_" + slot + ".dat"))
		{
			System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/savedgame_" + slot + ".dat", FileMode.Open);
			// The whole file is read into one buffer sized to its length, cast to int.
			int fLen = (int)file.Length;
			byte[] load = new byte[fLen];
			file.Read(load, 0, fLen);
			fileRead = System.Convert.ToBase64String(load);
			fileRead = TGEncode.Decode(fileRead);

			int i=0;
			// Backtick is not a regex metacharacter, so this is a plain split. ostr[0] is the
			// version, and each following element is one field in save order.
			string[] ostr = System.Text.RegularExpressions.Regex.Split(fileRead, "`");
			// This parse sits before the try block, so an exception from it is not caught by the
			// handler below.
			savedVer = int.Parse(ostr[i++]);

			try
			{
				if (savedVer >= 100)
				{
					// Every read uses i++, so the index advances exactly once per field. Adding or
					// removing a read here without the matching AppendData in SaveGameSlot shifts
					// all later fields.
					gl.GameSlotTime = System.DateTime.Parse(ostr[i++]);
					gl.TurnNum = int.Parse(ostr[i++]);
					gl.GameLevel = int.Parse(ostr[i++]);
					gl.CompanyName[0] = ostr[i++];
					gl.StartTurnNum = int.Parse(ostr[i++]);
					gl.EndTurnNum = int.Parse(ostr[i++]);
					gl.TutorialDone = int.Parse(ostr[i++]);
					gl.GameMode = int.Parse(ostr[i++]);
					gl.PlayerNum = int.Parse(ostr[i++]);
					gl.AIPlayerNum = int.Parse(ostr[i++]);
					// TotalPlayerNum is restored here and then bounds the per-player loop below,
					// so the header must be read first.
					gl.TotalPlayerNum = int.Parse(ostr[i++]);
					gl.TimePassing = int.Parse(ostr[i++]);
					gl.SelectedCityNum = int.Parse(ostr[i++]);
					// float.Parse, like DateTime.Parse above, uses the current culture, the same
					// culture StringBuilder.Append used to format the value during save.
					gl.EconomyGrowth = float.Parse(ostr[i++]);
					gl.EconomyCrisis = int.Parse(ostr[i++]);
					gl.CrisisStartTurn = int.Parse(ostr[i++]);
					gl.CrisisFallingPeriod = int.Parse(ostr[i++]);
					gl.CrisisBottomPeriod = int.Parse(ostr[i++]);
					gl.FuelPrice = float.Parse(ostr[i++]);
					gl.FuelPriceGrowth = float.Parse(ostr[i++]);
					gl.FuelCrisis = int.Parse(ostr[i++]);
					gl.FuelCrisisStartTurn = int.Parse(ostr[i++]);
					gl.FuelCrisisRisingPeriod = int.Parse(ostr[i++]);
					gl.PlaneAutoReplace = int.Parse(ostr[i++]);
					gl.SetAutoChangePreviousPlaneLife = int.Parse(ostr[i++]);
					gl.SetAutoChangeNewPlaneLife = int.Parse(ostr[i++]);
					gl.SetAutoChangeNewPlaneSize = int.Parse(ostr[i++]);

					for(int j=0;j<Global.CityNum;j++)
					{
						gl.CitySelection[j] = int.Parse(ostr[i++]);
                        gl.City[j].exist = int.Parse(ostr[i++]);
                        gl.City[j].hub = int.Parse(ostr[i++]);
                        gl.City[j].busi_level_pre = float.Parse(ostr[i++]);
                        gl.City[j].tour_level_pre = float.Parse(ostr[i++]);
                        gl.City[j].development_rate = float.Parse(ostr[i++]);
                        gl.City[j].developing = int.Parse(ostr[i++]);
                        // Derived levels are not stored but recomputed. For example,
                        // busi_level_pre 2.0 with development_rate 1.5 gives busi_level 3.0.
                        gl.City[j].busi_level = gl.City[j].busi_level_pre * gl.City[j].development_rate;
                        gl.City[j].tour_level = gl.City[j].tour_level_pre * gl.City[j].development_rate;
                    }

                    for (int j = 0; j < Global.CityNum; j++)
                    {
                        gl.AirportInfo[j].own = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].level = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].airport_style = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].background_img = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].runaway_num = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].total_slot = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].used_slot = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].passanger_num = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].cargo_ton = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].route_num = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].slot_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].landing_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].office_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].counter_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].lounge_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].fueltank_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].mnt_depot_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].warehouse_cost = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].slot_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].office_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].counter_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].lounge_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].storage_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].maintenance_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].fueltank_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].tax_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].total_income = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].name = ostr[i++];
                        gl.AirportInfo[j].code = ostr[i++];
                        gl.AirportInfo[j].build_turn = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].upgrade_turn = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].upgrade_airport_style = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].turn = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].order_status = int.Parse(ostr[i++]);
                        gl.AirportInfo[j].full_count = int.Parse(ostr[i++]);
                    }

                    for (int u=0;u<gl.TotalPlayerNum;u++)
					{
						gl.CompanyName[u] = ostr[i++];

						for (int j=0;j<8;j++)
						{
							for (int k=0;k<3;k++)
							{
								gl.CompanyPlaneColor[u, j, k] = int.Parse(ostr[i++]);
							}
						}

						gl.CompanyLogoIndex[u] = int.Parse(ostr[i++]);
						// Cash and value fields are parsed as long, so amounts above int range
						// survive the round trip.
						gl.CompanyCash[u] = long.Parse(ostr[i++]);
						gl.CompanyValue[u] = long.Parse(ostr[i++]);
						gl.CompanyCashPre[u] = long.Parse(ostr[i++]);
						gl.CompanyValuePre[u] = long.Parse(ostr[i++]);
						gl.MainCity[u] = int.Parse(ostr[i++]);
						gl.CountryIndex[u] = int.Parse(ostr[i++]);
						gl.ServiceLevel[u] = float.Parse(ostr[i++]);
						gl.InvestService[u] = int.Parse(ostr[i++]);
						gl.HoldingFuel[u] = float.Parse(ostr[i++]);
						gl.AveFuelPrice[u] = int.Parse(ostr[i++]);
						gl.SalaryRate[u] = int.Parse(ostr[i++]);
						gl.EmployeeRate[u] = int.Parse(ostr[i++]);
						for (int j=0;j<5;j++) 
						{
							gl.EmployeeSalary[u, j] = int.Parse(ostr[i++]);
						}
						for (int j=0;j<6;j++)
						{
							gl.EmployeeNum[u, j] = int.Parse(ostr[i++]);
						}

						gl.User[u].running = int.Parse(ostr[i++]);
						gl.User[u].level = int.Parse(ostr[i++]);
						gl.User[u].cash_save = int.Parse(ostr[i++]);
						gl.User[u].salary_basis = int.Parse(ostr[i++]);

						for (int j=0;j<28;j++)
						{
							for (int k=0;k<60;k++)
							{
								gl.UserHistory[u, j, k] = int.Parse(ostr[i++]);
							}
						}

						gl.User[u].fuel_exp_save = int.Parse(ostr[i++]);
						gl.User[u].maintenance_exp_save = int.Parse(ostr[i++]);
						gl.User[u].airport_value = long.Parse(ostr[i++]);
						gl.User[u].mna_user_idx = int.Parse(ostr[i++]);
						gl.User[u].company_profit = int.Parse(ostr[i++]);

						// Reads as many values as the current ai_character array holds, mirroring
						// the save loop, since the file carries no length for this array.
						for (int j=0;j<gl.User[u].ai_character.Length;j++)
						{
							gl.User[u].ai_character[j] = int.Parse(ostr[i++]);
						}

						gl.User[u].branch_build_exp = int.Parse(ostr[i++]);
						gl.User[u].buyplane_exp = int.Parse(ostr[i++]);
						gl.User[u].sellplane_income = int.Parse(ostr[i++]);
						gl.User[u].asset_sales_loss = int.Parse(ostr[i++]);

						for (int j=0;j<Global.CityNum;j++)
						{
							gl.UserAirport[u, j].owned_slot = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].used_slot = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].counter = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].counter_usage = float.Parse(ostr[i++]);
							gl.UserAirport[u, j].office = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].office_usage = float.Parse(ostr[i++]);
							gl.UserAirport[u, j].lounge = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].fuel_tank = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].mnt_depot = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].warehouse = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].hotel = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].limousine = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].travel_agency = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].hotel_profit = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].limousine_profit = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].travel_agency_profit = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].passenger_num = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].cargo_ton = int.Parse(ostr[i++]);
							gl.UserAirport[u, j].route_num = int.Parse(ostr[i++]);
						}

						for (int j=0;j<Global.CityNum;j++) 
						{
							gl.UserCity[u, j].exist = int.Parse(ostr[i++]);
							gl.UserCity[u, j].branch = int.Parse(ostr[i++]);
							gl.UserCity[u, j].name_value = float.Parse(ostr[i++]);
							gl.UserCity[u, j].invest_level = int.Parse(ostr[i++]);
							gl.UserCity[u, j].branch_exp = int.Parse(ostr[i++]);
							gl.UserCity[u, j].invest_cost = int.Parse(ostr[i++]);
						}

						// The plane count is read first and then bounds the loop. Plane slots at
						// or beyond PlaneNum keep whatever values they held before loading.
						gl.PlaneNum[u] = int.Parse(ostr[i++]);

						for (int j=0;j<gl.PlaneNum[u];j++)
						{
							gl.Plane[u, j].idx = int.Parse(ostr[i++]);
							gl.Plane[u, j].model = int.Parse(ostr[i++]);
							gl.Plane[u, j].order_status = int.Parse(ostr[i++]);
							gl.Plane[u, j].value = int.Parse(ostr[i++]);
							gl.Plane[u, j].lifetime_left = int.Parse(ostr[i++]);
							gl.Plane[u, j].satisfaction = int.Parse(ostr[i++]);
							gl.Plane[u, j].engine = int.Parse(ostr[i++]);
							gl.Plane[u, j].coating = int.Parse(ostr[i++]);

							for (int k=0;k<3;k++)
							{
								gl.Plane[u, j].seat_num[k] = int.Parse(ostr[i++]);
								gl.Plane[u, j].seat_pitch[k] = int.Parse(ostr[i++]);
								gl.Plane[u, j].seat_classify[k] = int.Parse(ostr[i++]);
							}

							gl.Plane[u, j].route_idx = int.Parse(ostr[i++]);
							gl.Plane[u, j].flight_range = int.Parse(ostr[i++]);
							gl.Plane[u, j].speed = float.Parse(ostr[i++]);
							gl.Plane[u, j].fuel_efficiency = float.Parse(ostr[i++]);
							gl.Plane[u, j].sell_price = int.Parse(ostr[i++]);
							gl.Plane[u, j].renovated_turn = int.Parse(ostr[i++]);
						}

						// Called after player u's planes are restored and before that player's
						// route count is read.
						gl.ResetPlaneArrayIndex(u);

						gl.RouteNum[u] = int.Parse(ostr[i++]);

						for (int j=0;j<gl.RouteNum[u];j++)
						{
							gl.Route[u, j].idx = int.Parse(ostr[i++]);
							gl.Route[u, j].classify = int.Parse(ostr[i++]);
							gl.Route[u, j].schedule = int.Parse(ostr[i++]);
							gl.Route[u, j].cabin_service_set = int.Parse(ostr[i++]);
							gl.Route[u, j].service_satisfaction = int.Parse(ostr[i++]);
							gl.Route[u, j].satisfaction = int.Parse(ostr[i++]);
							gl.Route[u, j].start_turn = int.Parse(ostr[i++]);
							gl.Route[u, j].stop_over = int.Parse(ostr[i++]);
							gl.Route[u, j].favorite = int.Parse(ostr[i++]);
							gl.Route[u, j].fare_income = int.Parse(ostr[i++]);
							gl.Route[u, j].additional_income = int.Parse(ostr[i++]);
							gl.Route[u, j].personal_exp = int.Parse(ostr[i++]);
							gl.Route[u, j].depreciation_exp = int.Parse(ostr[i++]);
							gl.Route[u, j].flight_exp = int.Parse(ostr[i++]);
							gl.Route[u, j].slot_exp = int.Parse(ostr[i++]);
							gl.Route[u, j].fuel_exp = int.Parse(ostr[i++]);
							gl.Route[u, j].maintenance_exp = int.Parse(ostr[i++]);

							for (int k=0;k<2;k++)
							{
								gl.Route[u, j].city[k] = int.Parse(ostr[i++]);
								gl.Route[u, j].airport[k] = int.Parse(ostr[i++]);
							}

							for (int k=0;k<5;k++)
							{
								gl.Route[u, j].plane_idx[k] = int.Parse(ostr[i++]);
							}

							for (int k=0;k<3;k++)
							{
								gl.Route[u, j].fare[k] = int.Parse(ostr[i++]);
								gl.Route[u, j].fare_base[k] = int.Parse(ostr[i++]);
								gl.Route[u, j].occupancy_class[k] = int.Parse(ostr[i++]);
								gl.Route[u, j].passenger_class[k] = int.Parse(ostr[i++]);
							}

							for (int k=0;k<13;k++)
							{
								gl.Route[u, j].occupancy[k] = int.Parse(ostr[i++]);
								gl.Route[u, j].passenger[k] = int.Parse(ostr[i++]);
								gl.Route[u, j].profit[k] = int.Parse(ostr[i++]);
							}

							gl.RoutePre[u, j].schedule = int.Parse(ostr[i++]);
							gl.RoutePre[u, j].cabin_service_set = int.Parse(ostr[i++]);

							for (int k=0;k<3;k++)
							{
								gl.RoutePre[u, j].fare[k] = int.Parse(ostr[i++]);
								gl.RoutePre[u, j].occupancy_class[k] = int.Parse(ostr[i++]);
							}
						}

						// Called after all of player u's routes and their RoutePre entries are
						// restored, and before the cabin service entries.
						gl.ResetRouteArrayIndex(u);

						// Indices 1 to 6 match the save loop; entry 0 keeps its existing value.
						for (int j=1;j<7;j++)
						{
							gl.UserCabinService[u, j].meal_count = int.Parse(ostr[i++]);
							gl.UserCabinService[u, j].meal_level = int.Parse(ostr[i++]);

							for (int k=0;k<11;k++)
							{
								gl.UserCabinService[u, j].supply_goods[k] = int.Parse(ostr[i++]);
							}

							for (int k=0;k<3;k++) 
							{
								gl.UserCabinService[u, j].cost[k] = int.Parse(ostr[i++]);
							}

							gl.UserCabinService[u, j].point = int.Parse(ostr[i++]);
							gl.UserCabinService[u, j].description = ostr[i++];
						}
					}

					for (int j=0;j<60;j++)
					{
						gl.TravelerHistory[j] = float.Parse(ostr[i++]);
						gl.FuelPriceHistory[j] = float.Parse(ostr[i++]);
					}

					// News entries are written in place into the existing News array, whereas the
					// alarms below are rebuilt as new objects.
					gl.NewsNum = int.Parse(ostr[i++]);
					gl.NewNewsCount = int.Parse(ostr[i++]);

					for (int j=0;j<gl.NewsNum;j++)
					{
						gl.News[j].msg_index = int.Parse(ostr[i++]);

						for (int k=0;k<3;k++)
						{
							gl.News[j].arg[k] = int.Parse(ostr[i++]);
						}

						gl.News[j].turn = int.Parse(ostr[i++]);
					}

					// The saved Alarm.Count lands in AlarmNum, which then bounds the loop.
					// Clearing the list first makes the loaded alarms replace those of the current
					// session rather than add to them.
					gl.AlarmNum = int.Parse(ostr[i++]);
					gl.IsNewAlarm = bool.Parse(ostr[i++]);
					gl.Alarm.Clear();

					for (int j=0;j<gl.AlarmNum;j++)
					{
						Global.alarm alarm = new Global.alarm();

						alarm.msg_index = int.Parse(ostr[i++]);
						// A fresh three-element arg array is allocated for each alarm before its
						// three values are read.
						alarm.arg = new int[3];
						alarm.arg[0] = int.Parse(ostr[i++]);
						alarm.arg[1] = int.Parse(ostr[i++]);
						alarm.arg[2] = int.Parse(ostr[i++]);
						alarm.turn = int.Parse(ostr[i++]);

						gl.Alarm.Add(alarm);
					}

					// RouteSum Update
					for (int city1=0;city1<Global.CityNum;city1++)
					{
						for (int city2=0;city2<Global.CityNum;city2++)
						{
							// RouteSum is not stored in the file; it is rebuilt from the loaded
							// routes. The counters at indices 0 and 1 are first zeroed for every
							// ordered city pair.
							gl.RouteSum[city1, city2].company_num[0] = 0;
							gl.RouteSum[city1, city2].schedule_num[0] = 0;
							gl.RouteSum[city1, city2].company_num[1] = 0;
							gl.RouteSum[city1, city2].schedule_num[1] = 0;
						}
					}

					// Runs only after every player's routes are loaded, since it reads RouteNum,
					// classify, city and schedule for all players.
					for (int u=0;u<gl.TotalPlayerNum;u++)
					{
						for (int r=0;r<gl.RouteNum[u];r++)
						{
							int classify = gl.Route[u, r].classify;

							// Each route counts toward both directions. For a route between cities
							// 3 and 7 with classify 1 and schedule 14, company_num[1] rises by 1
							// and schedule_num[1] by 14 at both [3,7] and [7,3].
							gl.RouteSum[gl.Route[u, r].city[0], gl.Route[u, r].city[1]].company_num[classify]++;
							gl.RouteSum[gl.Route[u, r].city[0], gl.Route[u, r].city[1]].schedule_num[classify] += gl.Route[u, r].schedule;

							gl.RouteSum[gl.Route[u, r].city[1], gl.Route[u, r].city[0]].company_num[classify]++;
							gl.RouteSum[gl.Route[u, r].city[1], gl.Route[u, r].city[0]].schedule_num[classify] += gl.Route[u, r].schedule;
						}
					}

					// update user rank
					User.UpdateUserRank();

					// check plane replacing model
					Plane.CheckCurrentRunningPlaneModel();

					// set isEndTurn flag
					gl.IsEndTurn = ((gl.TurnNum >= gl.EndTurnNum) ? true : false);

					// Reached only when every field parsed. IsEndTurn comes out true once TurnNum
					// reaches EndTurnNum, for example 120 of 120.
					file.Close();
					return true;
				}
				else 
				{
					// A version field below 100 is logged and falls through to the final return
					// false without changing any state.
					Debug.Log("Invalid key");
					file.Close();
				}
			}
			catch (System.Exception)
			{
				// Any parse failure, or an index past the end of ostr, lands here; the file is
				// closed and false is returned.
				file.Close();
				return false;
			}
		}
		else 
		{
			fileRead = string.Empty;
			Debug.Log("File not exist");

			return false;
		}

		return false;
	}

	/// <summary>
	/// Reads the header of the slot's file for display without loading the game. On success it
	/// fills GameSlotTime, GameSlotTurnNum, GameSlotLevel and GameSlotCompanyName on SceneLoader.gl
	/// and returns true. It returns false when the file is missing, the first field is not an
	/// integer, or the version is below 100.
	/// </summary>
	public static bool CheckFileSaved(int slot)
	{
		Global gl = SceneLoader.gl;
		string fileRead;
		int savedVer = 0;

		if (File.Exists(Application.persistentDataPath + "/savedgame_" + slot + ".dat"))
		{
			System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/savedgame_" + slot + ".dat", FileMode.Open);
			// Only the first 200 bytes are read and decoded. The header fields parsed below come
			// from the start of the record, so the rest of the file is not read.
			byte[] load = new byte[200];
			file.Read(load, 0, 200);
			fileRead = System.Convert.ToBase64String(load);
			fileRead = TGEncode.Decode(fileRead);

			int i=0;
			int temp;
			string[] ostr = System.Text.RegularExpressions.Regex.Split(fileRead, "`");
			// TryParse screens the leading field before the real parse, so a file whose decoded
			// start is not numeric returns false instead of throwing.
			if (int.TryParse(ostr[0], out temp))
			{
				savedVer = int.Parse(ostr[i++]);

				if (savedVer >= 100)
				{
					gl.GameSlotTime = System.DateTime.Parse(ostr[i++]);
					// The turn, level and player 0's company name go into the GameSlot fields
					// rather than TurnNum, GameLevel and CompanyName, so previewing a slot leaves
					// those fields alone. GameSlotTime is overwritten.
					gl.GameSlotTurnNum = int.Parse(ostr[i++]);
					gl.GameSlotLevel = int.Parse(ostr[i++]);
					gl.GameSlotCompanyName = ostr[i++];

					file.Close();
					return true;
				}
				else 
				{
					file.Close();
					return false;
				}
			}
			else 
			{
				file.Close();
				return false;
			}
		}
		else 
		{
			return false;
		}
	}

	/// <summary>
	/// Checks only that the slot's file is present, without reading or validating its contents as
	/// CheckFileSaved does.
	/// </summary>
	public static bool CheckFileExist(int slot)
	{
		if (File.Exists(Application.persistentDataPath + "/savedgame_" + slot + ".dat"))
		{
			return true;
		}
		else 
		{
			return false;
		}
	}

	/// <summary>
	/// Returns false only when File.Delete throws an IOException. File.Delete does not throw for a
	/// missing file, so deleting an empty slot returns true.
	/// </summary>
	public static bool DeleteGameSlot(int slot)
	{
		try 
		{
			File.Delete(Application.persistentDataPath + "/savedgame_" + slot + ".dat");

			return true;
		}
		catch (System.IO.IOException) 
		{
			return false;
		}
	}

	/// <summary>
	/// Each overload writes a backtick and then the value, so every field follows the leading
	/// version with no trailing delimiter. A header of version, time, TurnNum 5 and GameLevel 2
	/// reads 100`&lt;time&gt;`5`2.
	/// </summary>
	static void AppendData(StringBuilder builder, int data)
	{
		builder.Append("`");
		builder.Append(data);
	}

	/// <summary>
	/// Long values keep their full range in text, which lets the loader parse the cash and value
	/// fields with long.Parse.
	/// </summary>
	static void AppendData(StringBuilder builder, long data)
	{
		builder.Append("`");
		builder.Append(data);
	}

	/// <summary>
	/// Append(float) formats with the current culture, the same culture float.Parse uses in
	/// LoadGameSlot.
	/// </summary>
	static void AppendData(StringBuilder builder, float data)
	{
		builder.Append("`");
		builder.Append(data);
	}

	/// <summary>
	/// Strings are appended as-is with no escaping, which is why names and descriptions must not
	/// contain a backtick.
	/// </summary>
	static void AppendData(StringBuilder builder, string data)
	{ 
		builder.Append("`");
		builder.Append(data);
	}

	/// <summary>
	/// Append(bool) writes True or False, the forms bool.Parse reads back for IsNewAlarm.
	/// </summary>
	static void AppendData(StringBuilder builder, bool data)
	{ 
		builder.Append("`");
		builder.Append(data);
	}

	/// <summary>
	/// The DateTime is written in the current culture's default text form, which DateTime.Parse
	/// reads back in both LoadGameSlot and CheckFileSaved.
	/// </summary>
	static void AppendData(StringBuilder builder, System.DateTime data)
	{
		builder.Append("`");
		builder.Append(data);
	}
}
