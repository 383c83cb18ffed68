/*
 * Turns each player's route settings into capacity, fares, satisfaction, occupancy and profit,
 * working on the Route, Plane and per-player tables in the shared Global reached through
 * SceneLoader.gl. CalcRouteSchedule fills a route's schedule across its up to five plane slots in
 * slot order and produces total_seat; CalcRouteOccupancy and CalcRouteProfit later read total_seat
 * together with passenger_class. Satisfaction is built first by CalcRouteOverollSatisfaction and
 * then reduced by CalcRouteSatisfactionMinus. FindCompetitorRoute tallies routes per city pair,
 * and CopyPreviousRouteData snapshots settings into RoutePre. Most methods skip players whose
 * running flag is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Route : MonoBehaviour
{
	/// <summary>
	/// Cargo routes (classify 1) only zero the fares of seat classes 1 and 2. For other routes,
	/// each seat-class fare is zeroed or clamped around a base fare times that class's multiplier.
	/// Example: with temp 1000, class 1 gives fare 2500, so its stored fare is kept within
	/// 1499..3501.
	/// </summary>
	public static void CheckFare()
	{
		Global G = SceneLoader.gl;
		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			if (G.User[player_index].running == 0)
			{
				continue;
			}
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				if (G.Route[player_index, route_index].classify == 1)
				{
					G.Route[player_index, route_index].fare[1] = 0;
					G.Route[player_index, route_index].fare[2] = 0;
				}
				else
				{
					// Marks each seat class that has seats on at least one assigned plane. A class
					// with no seats on any plane gets fare 0 below.
					int[] temp_flag = new int[3];
					for (int plane_id = 0; plane_id < 5; plane_id++)
					{
						// A slot value above 0 means a plane is assigned. A negative array index
						// from getPlaneArrayIndex skips that slot.
						if (G.Route[player_index , route_index].plane_idx[plane_id] > 0)
						{
							int plane_index = G.getPlaneArrayIndex(player_index, G.Route[player_index, route_index].plane_idx[plane_id]);
							if (plane_index >= 0)
							{
								for (int seat_class_index = 0; seat_class_index < 3; seat_class_index++)
								{
									if (G.Plane[player_index , plane_index].seat_num[seat_class_index] > 0)
									{
										temp_flag[seat_class_index] = 1;
									}
								}
							}
						}
					}
					// Fare multipliers for seat classes 0, 1 and 2.
					float[] price = { 1.0f, 2.5f, 5.0f};
					int tempFare = G.GetBasicFare(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1], G.Route[player_index, route_index].classify);
					int temp;
					// Only the plane in slot 0 decides whether the base fare is multiplied by 2.5.
					if ((G.Route[player_index, route_index].plane_idx[0] > 0) && (G.Plane[player_index, G.PlaneArrayIndex[player_index][G.Route[player_index, route_index].plane_idx[0]]].model == 106))
					{
						temp = (int)(tempFare * 2.5f);
					}
					else
					{
						temp = tempFare;
					}
					for (int seat_class_index = 0; seat_class_index < 3; seat_class_index++)
					{
						if (temp_flag[seat_class_index] == 0)
						{
							G.Route[player_index, route_index].fare[seat_class_index] = 0;
							continue;
						}
						float fare = (float)temp * price[seat_class_index];
						// The upper bound is applied before the lower bound; both use the
						// truncated products with a margin of 1.
						if (G.Route[player_index, route_index].fare[seat_class_index] > (int)(fare * 1.4f) + 1)
						{
							G.Route[player_index, route_index].fare[seat_class_index] = (int)(fare * 1.4f) + 1;
						}
						if (G.Route[player_index, route_index].fare[seat_class_index] < (int)(fare * 0.6f) - 1)
						{
							G.Route[player_index, route_index].fare[seat_class_index] = (int)(fare * 0.6f) - 1;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the curve Eexception, which starts at 20 and closes 0.22% of its remaining gap to 110
	/// on each step, so Eexception[1] = 20 + 90*0.0022 = 20.198. The player's service level is
	/// scaled by 100 / Eexception[TurnNum - StartTurnNum], so the same service level counts for
	/// less as turns pass. That index must stay within 0..849.
	/// </summary>
	public static void CalcRouteOverollSatisfaction()
	{
		Global G = SceneLoader.gl;
		float[] Eexception = new float[850];
		Eexception[0] = 20;
		for (int i = 1; i < 850 ; i++)
		{
			Eexception[i] = Eexception[i - 1] + (110 - Eexception[i - 1]) * 4 * 0.00055f;
		}

		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			if (G.User[player_index].running == 0)
			{
				continue;
			}
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				int running_plane = 0;
				int sum_plane_sat = 0;
				// Stops at the first negative slot. running_plane counts every slot before that,
				// including slots whose array lookup fails; those add no satisfaction.
				for (int i = 0; i < 5; i++)
				{
					if (G.Route[player_index ,route_index].plane_idx[i] < 0)
					{
						break;
					}
					int plane_index = G.getPlaneArrayIndex(player_index, G.Route[player_index, route_index].plane_idx[i]);
					if (plane_index >= 0)
					{
						sum_plane_sat += G.Plane[player_index, plane_index].satisfaction;
					}
					
					++running_plane;
				}

				if (running_plane > 0)
				{
					int temp = G.PlaneArrayIndex[player_index][G.Route[player_index, route_index].plane_idx[0]];
					// When the planes together report no satisfaction but the first plane still
					// has more than 100 lifetime left, the average is taken from that plane alone.
					if (sum_plane_sat < 1 && G.Plane[player_index, temp].lifetime_left > 100)
					{
						sum_plane_sat = G.Plane[player_index, temp].satisfaction;
						running_plane = 1;
					}
					// For passenger routes, the blended service term is multiplied by a plane
					// factor. Example: an average plane satisfaction of 500 gives 50*0.008 + 0.2 =
					// 0.6. Other route types instead add 70% of the scaled service level to 30% of
					// the average divided by 10.
					if (G.Route[player_index, route_index].classify == 0)
					{
						G.Route[player_index, route_index].satisfaction = (int)((G.Route[player_index, route_index].service_satisfaction * 0.5f + G.ServiceLevel[player_index] * (100.0f / Eexception[G.TurnNum - G.StartTurnNum]) * 0.5f) * ((float)sum_plane_sat / (float)running_plane / 10 * 0.008f + 0.2f));
					}
					else
					{
						 G.Route[player_index, route_index].satisfaction = (int)(G.ServiceLevel[player_index] * (100.0f / Eexception[G.TurnNum - G.StartTurnNum]) * 0.7f + (float)sum_plane_sat / (float)running_plane / 10 * 0.3f);
					}

					// Routes that have planes never drop below 10.
					if (G.Route[player_index, route_index].satisfaction < 10)
					{
						G.Route[player_index, route_index].satisfaction = 10;
					}
				}
				else
				{
					// A satisfaction of 0 marks a route without planes; CalcRouteSatisfactionMinus
					// leaves such routes untouched.
					G.Route[player_index, route_index].satisfaction = 0;
				}
			}
		}
	}

	/// <summary>
	/// Only player index 0 is processed, and only when it is running and mna_user_idx is not
	/// negative.
	/// </summary>
	public static void CalcRouteSatisfactionMinus()
	{
		Global G = SceneLoader.gl;
		for (int player_index = 0; player_index < 1; player_index++)
		{
			if (G.User[player_index].running == 0 || G.User[player_index].mna_user_idx < 0)
			{
				continue;
			}
			// Usage threshold. Example: EmployeeRate 2 gives 90, so a counter_usage of 97 at an
			// endpoint subtracts 7.
			int rate = G.EmployeeRate[player_index] * 5 + 80;
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				if (G.Route[player_index, route_index].satisfaction > 0)
				{
					// Both endpoint airports, city[0] and city[1], are checked, and counter and
					// office overuse are subtracted separately.
					for (int i = 0; i < 2; i++)
					{
						if (G.UserAirport[player_index, G.Route[player_index, route_index].city[i]].counter_usage > rate)
						{
							G.Route[player_index, route_index].satisfaction -= (int)(G.UserAirport[player_index, G.Route[player_index, route_index].city[i]].counter_usage - rate);
						}
						if (G.UserAirport[player_index, G.Route[player_index, route_index].city[i]].office_usage > rate)
						{
							G.Route[player_index, route_index].satisfaction -= (int)(G.UserAirport[player_index, G.Route[player_index, route_index].city[i]].office_usage - rate);
						}
					}
					if (G.Route[player_index, route_index].satisfaction < 10)
					{
						G.Route[player_index, route_index].satisfaction = 10;
					}
				}
			}
			// When salary_basis exceeds SalaryRate, the satisfaction of every route above 0 is
			// halved, again with a floor of 10.
			if (G.User[player_index].salary_basis > G.SalaryRate[player_index])
			{
				for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
				{
					if (G.Route[player_index, route_index].satisfaction > 0)
					{
						G.Route[player_index, route_index].satisfaction = (int)(G.Route[player_index, route_index].satisfaction * 0.5f);
						if (G.Route[player_index, route_index].satisfaction < 10)
						{
							G.Route[player_index, route_index].satisfaction = 10;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shifts each route's 13-entry occupancy and passenger histories, stores this turn's values at
	/// index 0, and rebuilds the player's passenger_num or cargo_ton totals from scratch.
	/// </summary>
	public static void CalcRouteOccupancy()
	{
		Global G = SceneLoader.gl;
		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			if (G.User[player_index].running == 0)
			{
				continue;
			}
			G.User[player_index].passenger_num = 0;
			G.User[player_index].cargo_ton = 0;
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				int temp = 0;
				// The shift runs from the top down so each entry is copied before it is
				// overwritten. The arrays need at least 13 elements.
				for (int i = 12; i > 0; i--)
				{
					G.Route[player_index, route_index].occupancy[i] = G.Route[player_index, route_index].occupancy[i - 1];
					G.Route[player_index, route_index].passenger[i] = G.Route[player_index, route_index].passenger[i - 1];
				}
				int temp1 = 0;
				for (int i = 0; i < 3; i++)
				{
					// Cargo routes count seat class 0 only.
					if (G.Route[player_index, route_index].classify == 1 && i == 1)
					{
						break;
					}
                    if (G.Route[player_index, route_index].total_seat[i] > 0)
					{
                        temp += G.Route[player_index, route_index].total_seat[i];
                        temp1 += G.Route[player_index, route_index].passenger_class[i];
                        // Rounded percentage. Example: 150 passengers in 200 seats gives 75.
                        G.Route[player_index, route_index].occupancy_class[i] = (int)(((float)G.Route[player_index, route_index].passenger_class[i] / (float)G.Route[player_index, route_index].total_seat[i]) * 100.0f + 0.5f);
					}
					else
                    {
                        G.Route[player_index, route_index].occupancy_class[i] = 0;
					}
				}
				G.Route[player_index, route_index].passenger[0] = temp1;
				if (temp == 0)
				{
					G.Route[player_index, route_index].occupancy[0] = 0;
				}
				else
				{
                    G.Route[player_index, route_index].occupancy[0] = (int)((float)temp1 / (float)temp * 100.0f + 0.5f);
				}
				// Passenger routes add to passenger_num; all other classify values add to
				// cargo_ton.
				if (G.Route[player_index, route_index].classify == 0)
				{
					G.User[player_index].passenger_num += temp1;
				}
				else
				{
					G.User[player_index].cargo_ton += temp1;
				}
			}
		}
	}

	/// <summary>
	/// Recomputes each route's income and expense items and stores the profit at profit[0] after
	/// shifting the profit history. Per-route capacity is taken from the same slot-order split as
	/// CalcRouteSchedule.
	/// </summary>
	public static void CalcRouteProfit()
	{
		Global G = SceneLoader.gl;
		float mnt_rate;
		int[] base_salary = new int[5]{9700, 4900, 6900, 6100, 6800};

		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			if (G.User[player_index].running == 0)
			{
				continue;
			}
			for (int i = 0; i < 5; i++)
			{
				// Example: SalaryRate 2 gives 9700 * 1.2 = 11640 for salary index 0.
				G.EmployeeSalary[player_index, i] = (int)(base_salary[i] * (G.SalaryRate[player_index] * 0.1f + 1));
			}
			// Maintenance rate grows with fleet size and is capped at 5. Example: PlaneNum 2 gives
			// 1 + 1/80 = 1.0125.
			mnt_rate = 1.0f + Mathf.Pow((float)G.PlaneNum[player_index] / 2 , 0.83f) / 80.0f;
			if (mnt_rate > 5.0f)
			{
				mnt_rate = 5.0f;
			}
			G.User[player_index].fuel_consumption = 0;
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				for (int i = 12; i > 0; i--)
				{ 
					G.Route[player_index, route_index].profit[i] = G.Route[player_index, route_index].profit[i - 1];
				}
				G.Route[player_index, route_index].fare_income = 0;
				G.Route[player_index, route_index].additional_income = 0;
				for (int i = 0; i < 3; i++)
				{
					if (G.Route[player_index, route_index].total_seat[i] > 0)
					{
						// Fare income is stored in thousandths: passengers times fare times 0.001.
						G.Route[player_index, route_index].fare_income += (int)(G.Route[player_index, route_index].passenger_class[i] * G.Route[player_index, route_index].fare[i] * 0.001f);
					}
				}
				int temp = 0;
				int temp1 = 0;
				G.Route[player_index, route_index].personal_exp = 0;
				G.Route[player_index, route_index].depreciation_exp = 0;
				G.Route[player_index, route_index].flight_exp = 0;
				G.Route[player_index, route_index].fuel_exp = 0;
				G.Route[player_index, route_index].maintenance_exp = 0;
				float fuel = 0;
				// For stopover legs, stopRate is this leg's share of the combined distance.
				// Example: legs of 300 and 700 give 0.3, and a total of 0 gives 0.5. stop_over 1
				// pairs the route with the next index and stop_over 2 with the previous one, so
				// the two legs must sit next to each other.
				float stopRate = 1;
				// The schedule still to be given to the next plane slot.
				int noSch = G.Route[player_index, route_index].schedule;

				if (G.Route[player_index, route_index].stop_over == 1)
				{
					int rd0 = G.GetDistance(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1]);
					int rd1 = G.GetDistance(G.Route[player_index, route_index + 1].city[0], G.Route[player_index, route_index + 1].city[1]);
					if (rd0 + rd1 == 0)
						stopRate = 0.5f;
					else
						stopRate = (float)rd0 / (float)(rd0 + rd1);
				}
				else if (G.Route[player_index, route_index].stop_over == 2)
				{
					int rd0 = G.GetDistance(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1]);
					int rd1 = G.GetDistance(G.Route[player_index, route_index - 1].city[0], G.Route[player_index, route_index - 1].city[1]);
					if (rd0 + rd1 == 0)
						stopRate = 0.5f;
					else
						stopRate = (float)rd0 / (float)(rd0 + rd1);
				}

				for (int i = 0; i < 3; i++)
				{
					if (G.Route[player_index, route_index].total_seat[i] > 0)
					{
						// Cabin service cost per passenger for each class, taken from the route's
						// cabin_service_set.
						G.Route[player_index, route_index].flight_exp += (int)(G.Route[player_index, route_index].passenger_class[i] * G.UserCabinService[player_index, G.Route[player_index, route_index].cabin_service_set].cost[i] * 0.001f);
					}
				}

				for (int i = 0; i < 5; i++)
				{
					if (G.Route[player_index, route_index].plane_idx[i] > 0)
					{
						int plane_index = G.PlaneArrayIndex[player_index][G.Route[player_index, route_index].plane_idx[i]];
						int maxload = G.PlaneInfo[G.Plane[player_index, plane_index].model].max_payload;
						float efficiency = G.Plane[player_index, plane_index].fuel_efficiency;
						// Multiplies only the cabin-service cost gathered so far by 5, so this
						// must run before any plane costs are added.
						if (i == 0 && G.Plane[player_index , plane_index].model == 106)
						{
							G.Route[player_index ,route_index].flight_exp *= 5;
						}
						if (G.Plane[player_index, plane_index].model == 106)
						{
							efficiency *= 0.8f;
						}
						
						int maxschedule;
						if (G.Route[player_index, route_index].stop_over == 0)
						{
							maxschedule = G.GetMaxSchedule(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1], G.Plane[player_index, plane_index].speed);
						}
						else if (G.Route[player_index, route_index].stop_over == 1)
						{
							maxschedule = G.GetMaxScheduleStopOver(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1], G.Route[player_index, route_index + 1].city[1], G.Plane[player_index, plane_index].speed);
						}
						else
						{
							maxschedule = G.GetMaxScheduleStopOver(G.Route[player_index, route_index].city[1], G.Route[player_index, route_index].city[0], G.Route[player_index, route_index - 1].city[0], G.Plane[player_index, plane_index].speed);
						}
						int cursch;
						// Each plane takes up to its maxschedule, and the flights are counted
						// times 4. Example: noSch 10 and maxschedule 6 give cursch 24 for the
						// first plane, leaving 4 for the next.
						if (noSch > maxschedule)
						{
							noSch -= maxschedule;
							cursch = maxschedule * 4;
						}
						else
						{
							cursch = noSch * 4;
							noSch = 0;
						}
						// Passenger routes pay 0.005 per payload unit per flight (0.015 for model
						// 106), and other routes pay 5 times that. The fuel coefficient is also 5
						// times higher for non-passenger routes.
						if (G.Route[player_index, route_index].classify == 0)
						{
							if (G.Plane[player_index , plane_index].model == 106)
								G.Route[player_index, route_index].flight_exp += (int)(maxload * 0.015f * cursch);
							else
								G.Route[player_index, route_index].flight_exp += (int)(maxload * 0.005f * cursch);
							// Fuel grows with this leg's distance in thousands and shrinks with
							// efficiency; the 0.8 efficiency factor for model 106 raises its fuel.
							fuel += 0.00033f * maxload * cursch * ((float)G.GetDistance(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1]) * 0.001f) / efficiency;
						}
						else
						{
							G.Route[player_index, route_index].flight_exp += (int)(maxload * 0.005f * 5 * cursch);
							fuel += 0.00165f * maxload * cursch * ((float)G.GetDistance(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1]) * 0.001f) / efficiency;
						}
						if (fuel < 0)
						{
							fuel = 0;
						}
						// Planes with a positive value pay 0.41% of the model price; otherwise
						// sell_price is used. Both are scaled by stopRate.
						if (G.Plane[player_index, plane_index].value > 0)
						{
							G.Route[player_index, route_index].depreciation_exp += (int)(G.PlaneInfo[G.Plane[player_index, plane_index].model].price * 0.0041f * stopRate + 0.5f);
						}
						else
						{
							G.Route[player_index, route_index].depreciation_exp += (int)(G.Plane[player_index, plane_index].sell_price * stopRate);
						}
						// Maintenance is maxload times mnt_rate: tripled for model 106, 5 times
						// for models with classnum 0, and multiplied by 6 more once lifetime_left
						// reaches 0.
						if (G.PlaneInfo[G.Plane[player_index, plane_index].model].classnum > 0)
						{
							if (G.Plane[player_index, plane_index].model == 106)
							{
								if (G.Plane[player_index, plane_index].lifetime_left <= 0)
								{
									G.Route[player_index, route_index].maintenance_exp += (int)(maxload * mnt_rate * 18);

								}
								else
								{
									G.Route[player_index, route_index].maintenance_exp += (int)(maxload * mnt_rate * 3);

								}
							}
							else
							{
								if (G.Plane[player_index, plane_index].lifetime_left <= 0)
								{
									G.Route[player_index, route_index].maintenance_exp += (int)(maxload * mnt_rate * 6);

								}
								else
								{
									G.Route[player_index, route_index].maintenance_exp += (int)(maxload * mnt_rate);

								}
							}
						}
						else
						{
							if (G.Plane[player_index, plane_index].lifetime_left <= 0)
							{
								G.Route[player_index, route_index].maintenance_exp += (int)(maxload * 5 * mnt_rate * 6);
							}
							else
							{
								G.Route[player_index, route_index].maintenance_exp += (int)(maxload * 5 * mnt_rate);
							}
							
						}
						// Crew count for salary index 0 (40% for classnum 0 models) and 80% of
						// employees for salary index 2.
						if (G.PlaneInfo[G.Plane[player_index, plane_index].model].classnum > 0)
						{
							temp += G.PlaneInfo[G.Plane[player_index, plane_index].model].employee;
						}
						else
						{
							temp += (int)(G.PlaneInfo[G.Plane[player_index, plane_index].model].employee * 0.4f);
						}
						temp1 += (int)(G.PlaneInfo[G.Plane[player_index, plane_index].model].employee * 0.8);
					}
				}
				// A maintenance depot at either endpoint cuts maintenance by 30%, before the
				// stopRate scaling.
				if (G.UserAirport[player_index, G.Route[player_index, route_index].city[0]].mnt_depot > 0 || G.UserAirport[player_index, G.Route[player_index, route_index].city[1]].mnt_depot > 0)
				{
					G.Route[player_index, route_index].maintenance_exp = (int)(G.Route[player_index, route_index].maintenance_exp * 0.7f);
				}
				G.Route[player_index, route_index].maintenance_exp = (int)(G.Route[player_index, route_index].maintenance_exp * stopRate);
				// The products are widened to long before dividing by 1000, so they cannot
				// overflow int.
				G.Route[player_index, route_index].personal_exp = (int)((int)(((long)G.EmployeeSalary[player_index, 0] * temp + (long)G.EmployeeSalary[player_index, 2] * temp1) / 1000 ) * stopRate);
				// Slot cost uses the full schedule and is not scaled by stopRate.
				G.Route[player_index, route_index].slot_exp = G.Route[player_index, route_index].schedule * (G.AirportInfo[G.Route[player_index, route_index].city[0]].slot_cost + G.AirportInfo[G.Route[player_index, route_index].city[1]].slot_cost);
				// The player's fuel_consumption collects raw fuel units; the route's fuel_exp
				// prices them at FuelPrice, rounded.
				G.User[player_index].fuel_consumption += fuel;
				G.Route[player_index, route_index].fuel_exp = (int)(fuel * G.FuelPrice + 0.5f);
				G.Route[player_index, route_index].profit[0] = G.Route[player_index, route_index].fare_income
					+ G.Route[player_index, route_index].additional_income
						- G.Route[player_index, route_index].personal_exp
						- G.Route[player_index, route_index].slot_exp
						- G.Route[player_index, route_index].depreciation_exp
						- G.Route[player_index, route_index].flight_exp
						- G.Route[player_index, route_index].fuel_exp
						- G.Route[player_index, route_index].maintenance_exp;
			}
		}
	}

	/// <summary>
	/// Rebuilds company and schedule counts for every city pair, split by classify 0 or 1. Each
	/// route is added under both [a,b] and [b,a], so the table stays symmetric.
	/// </summary>
	public static void FindCompetitorRoute()
	{
		Global G = SceneLoader.gl;
		for (int i = 0; i < Global.CityNum; i++)
		{
			for (int j = 0; j < Global.CityNum; j++)
			{
				G.RouteSum[i, j].company_num[0] = 0;
				G.RouteSum[i, j].schedule_num[0] = 0;
				G.RouteSum[i, j].company_num[1] = 0;
				G.RouteSum[i, j].schedule_num[1] = 0;
			}
		}
		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			if (G.User[player_index].running == 0)
			{
				continue;
			}
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				int temp = G.Route[player_index, route_index].classify;
				G.RouteSum[G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1]].company_num[temp]++;
				G.RouteSum[G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1]].schedule_num[temp] += G.Route[player_index, route_index].schedule;
				G.RouteSum[G.Route[player_index, route_index].city[1], G.Route[player_index, route_index].city[0]].company_num[temp]++;
				G.RouteSum[G.Route[player_index, route_index].city[1], G.Route[player_index, route_index].city[0]].schedule_num[temp] += G.Route[player_index, route_index].schedule;
			}
		}
	}

	/// <summary>
	/// Rebuilds total_seat for every route of every player, including non-running ones, by giving
	/// schedule to plane slots in order. Each plane contributes seat_num times flights times 4.
	/// Whatever schedule no plane can take is removed from the route. Example: schedule 10 with a
	/// single plane of maxschedule 6 gives seats*24 and leaves schedule at 6.
	/// </summary>
	public static void CalcRouteSchedule()
	{
		Global G = SceneLoader.gl;
		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
                for (int i = 0; i < 3; i++)
                {
                    G.Route[player_index, route_index].total_seat[i] = 0;
                }
				int schedule = G.Route[player_index, route_index].schedule;
				for (int j = 0; j < 5; j++)
				{
					// The first slot of 0 or less ends the scan; a failed array lookup only skips
					// that slot.
					if (G.Route[player_index, route_index].plane_idx[j] > 0)
					{
						int plane_index = G.getPlaneArrayIndex(player_index, G.Route[player_index, route_index].plane_idx[j]);
						if (plane_index >= 0)
						{
							int maxschedule = 0;
							if (G.Route[player_index, route_index].stop_over == 0)
							{
								maxschedule = G.GetMaxSchedule(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1], G.Plane[player_index, plane_index].speed);
							}
							else if (G.Route[player_index, route_index].stop_over == 1)
							{
								maxschedule = G.GetMaxScheduleStopOver(G.Route[player_index, route_index].city[0], G.Route[player_index, route_index].city[1], G.Route[player_index, route_index + 1].city[1], G.Plane[player_index, plane_index].speed);
							}
							else
							{
								maxschedule = G.GetMaxScheduleStopOver(G.Route[player_index, route_index].city[1], G.Route[player_index, route_index].city[0], G.Route[player_index, route_index - 1].city[0], G.Plane[player_index, plane_index].speed);
							}
							if (schedule > maxschedule)
							{
								for (int k = 0; k < 3; k++)
								{
                                    G.Route[player_index, route_index].total_seat[k] += G.Plane[player_index, plane_index].seat_num[k] * maxschedule * 4;
								}
								schedule -= maxschedule;
							}
							else
							{
								for (int k = 0; k < 3; k++)
								{
                                    G.Route[player_index, route_index].total_seat[k] += G.Plane[player_index, plane_index].seat_num[k] * schedule * 4;
								}
								schedule = 0;
								break;
							}
						}
					}
					else
					{
						break;
					}
				}
				// Trims the stored schedule down to what the planes could fly.
				G.Route[player_index, route_index].schedule -= schedule;
			}
		}
	}

	/// <summary>
	/// Copies schedule, cabin_service_set, fares and class occupancy into RoutePre for every
	/// player, including non-running ones.
	/// </summary>
	public static void CopyPreviousRouteData()
	{
		Global G = SceneLoader.gl;
		for (int player_index = 0; player_index < G.TotalPlayerNum; player_index++)
		{
			for (int route_index = 0; route_index < G.RouteNum[player_index]; route_index++)
			{
				G.RoutePre[player_index, route_index].schedule = G.Route[player_index, route_index].schedule;
				G.RoutePre[player_index, route_index].cabin_service_set = G.Route[player_index, route_index].cabin_service_set;
				for (int i = 0; i < 3; i++)
				{
					G.RoutePre[player_index, route_index].fare[i] = G.Route[player_index, route_index].fare[i];
					G.RoutePre[player_index, route_index].occupancy_class[i] = G.Route[player_index, route_index].occupancy_class[i];
				}
			}
		}
	}
}
