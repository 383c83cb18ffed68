/*
 * Runs one turn of decisions for the computer-controlled company at index user, reading and
 * changing the shared game state taken from SceneLoader.gl and calling Function helpers to add,
 * move and remove planes and routes. It first counts how many route endpoints each city has
 * (stop_city) and collects up to five idle planes. Later steps reuse both: branch, facility,
 * fuel-tank and investment choices read stop_city, and route building uses the idle planes. The
 * steps run in a fixed order: replace aging planes, open branches, buy airports, buy planes, close
 * weak routes, put idle planes on routes, set fares and cabin service, then buy facilities and
 * fuel and set investment and staffing rates. flags_bigair is set when any plane has lifetime_left
 * under 120; it blocks plane buying, satisfaction boosts and facility purchases, and it changes
 * how routes are closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
 

public class AIPlayer : MonoBehaviour {

	 

	/// <summary>
	/// The method returns nothing and works only by changing gl; user is the first index into every
	/// per-company array it touches, while RouteSum, City and AirportInfo are shared by all
	/// companies.
	/// </summary>
	public static void  DoAIPlayer(int user) 
	{
		Global gl = SceneLoader.gl;
		// One generator serves every random choice in this call: random start cities, model picks
		// and the percentage chances.
		System.Random rand = new System.Random ();

		// stop_city[c] ends up as the number of this company's route entries that have c as an
		// endpoint; a city at the end of three routes gets 3.
		int[] stop_city = new int[ Global.CityNum ];
		int flags_bigair = 0;
		int plane_num_bigair = 0;
		// Holds plane idx values (plane ids, not array positions) of up to five idle planes; -1
		// marks an empty or already used slot.
		int[] planeset_idx_bigair = new int[5];
		for (int i = 0; i < 5; i++)
			planeset_idx_bigair[i] = -1;

		for (int i = 0; i < Global.CityNum; i++)
			stop_city[i] = 0;
		for (int rn = 0; rn < gl.RouteNum[user]; rn++)
		{
			// Each leg of a stopover route is its own route entry, so a stopover counts once per
			// leg here.
			stop_city[ gl.Route[user,rn].city[0] ] ++;
			stop_city[ gl.Route[user,rn].city[1] ] ++;
		}


		for (int pve = 0; pve < gl.PlaneNum [user]; pve ++)
		{
			// A plane is idle when it has at least 120 lifetime left, no route (route_idx -1) and
			// order_status 0; only the first five idle planes are kept as spares.
			if (gl.Plane [user, pve].lifetime_left >= 120 && gl.Plane [user, pve].route_idx == -1 && gl.Plane [user, pve].order_status == 0) 
			{
				if (plane_num_bigair < 5)
				{
					planeset_idx_bigair [plane_num_bigair] = gl.Plane [user, pve].idx;
					plane_num_bigair ++;
				}
			}
			else if ( gl.Plane [user, pve].lifetime_left < 120 && gl.CompanyCash[user] > 70000)
			{
				// Only a positive route_idx counts as assigned here; a plane with route_idx 0 or
				// -1 goes to the else branch and is sold outright for 60 percent of its value.
				if (gl.Plane [user, pve].route_idx > 0) 
				{
					// Turns the route id into a position in gl.Route; a negative result means no
					// route was found, and the plane is left as it is.
					int route_array_idx = gl.getRouteArrayIndex ( user, gl.Plane[user, pve].route_idx );
					if ( route_array_idx < 0 ) 
					{
						Debug.Log ("route_array_idx < 0");
						continue;
					}

					// Finds the slot (0 to 4) that this plane holds on its route, so the
					// replacement can take the same slot; a plane found in no slot is skipped.
					int planeset_idx = -1;
					for (int ps = 0; ps < 5; ps ++)
					{
						if ( gl.Route[user, route_array_idx].plane_idx [ps] == gl.Plane [user, pve].idx ) {
							planeset_idx = ps;
							break;
						}
					}
					if (planeset_idx == -1)
						continue;
					
					int buy_flag = 0;
					int distance = gl.GetDistance ( gl.Route[user, route_array_idx].city[0], gl.Route[user, route_array_idx].city[1] );
					int r_classify = gl.Route[user, route_array_idx].classify;
					int payload = gl.PlaneInfo[ gl.Plane[user,pve].model ].max_payload;
					// First pass, strict match: the model must be in production this turn, fly
					// farther than the route distance, and have a max_payload within a ratio of
					// 0.5 to 1.5 of the old plane's; an old payload of 150 accepts models from 100
					// to 300.
					for (int model = 0; model < Global.PlaneModelNum; model ++)
					{
						if (model == 106) 
						{
							continue;
						}

						if ( gl.PlaneInfo [model].time_production <= gl.TurnNum 
							&& gl.PlaneInfo [model].time_prod_end >= gl.TurnNum
							&& gl.PlaneInfo [model].flight_range > distance
							&& (float)payload / (float)gl.PlaneInfo [model].max_payload >= 0.5f
							&& (float)payload / (float)gl.PlaneInfo [model].max_payload <= 1.5f)
						{
							// Route classify 0 takes only models with classnum above 0, and
							// classify 1 takes only models with classnum 0, so the replacement
							// matches the kind of route.
							if ( (r_classify == 0 && gl.PlaneInfo [model].classnum > 0)
								|| (r_classify == 1 && gl.PlaneInfo [model].classnum == 0))
							{
								// The cost must be covered plus a 2 percent margin and a 50000
								// reserve; a price of 1000000 needs cash of at least 1070000.
								if (gl.CompanyCash[user] >= gl.PlaneInfo [model].price * 1.02f + 50000) 
								{
									Function.AddPlaneForAI (user, model, 1);
									// AddPlaneForAI appends the new plane, so it sits at PlaneNum
									// - 1; the new plane takes over the old plane's route id and
									// its slot.
									gl.Plane [user, gl.PlaneNum [user] - 1].route_idx = gl.Plane [user, pve].route_idx;
									gl.Route [user, route_array_idx].plane_idx [planeset_idx] = gl.Plane [user, gl.PlaneNum [user] - 1].idx;
									if (gl.Route [user, route_array_idx].stop_over > 0) 
									{
										// The second leg of a stopover route is stored right after
										// the first leg and shares the plane slots, so it has to
										// point at the new plane too.
										gl.Route [user, route_array_idx + 1].plane_idx [planeset_idx] = gl.Plane [user, gl.PlaneNum [user] - 1].idx;
									}

									// The old plane is sold for 60 percent of its value, and that
									// amount is also added to sellplane_income.
									gl.CompanyCash[user] += (long)(gl.Plane [user, pve].value * 0.6f);
									gl.User [user].sellplane_income += (int)(gl.Plane [user, pve].value * 0.6f);
									Function.RemovePlane ( user, pve );
									buy_flag = 1;
									// The loop index goes back by one so that the next pass looks
									// again at position pve, which holds a different plane once
									// RemovePlane closes the gap.
									pve --;
									break;
								}
							}
						}
					}
					
					// Second pass, used only when the first found nothing: a wider payload ratio
					// from 0.3 to 3 (150 accepts 50 to 500) and a smaller reserve of 1 percent
					// plus 10000.
					if (buy_flag == 0)
					{
						for (int model = 0; model < Global.PlaneModelNum; model ++)
						{
							if (model == 106) 
							{
								continue;
							}
							if ( gl.PlaneInfo [model].time_production <= gl.TurnNum 
								&& gl.PlaneInfo [model].time_prod_end >= gl.TurnNum
								&& gl.PlaneInfo [model].flight_range > distance
								&& (float)payload / (float)gl.PlaneInfo [model].max_payload >= 0.3f
								&& (float)payload / (float)gl.PlaneInfo [model].max_payload <= 3f)
							{
								if ( (r_classify == 0 && gl.PlaneInfo [model].classnum > 0)
									|| (r_classify == 1 && gl.PlaneInfo [model].classnum == 0))
								{
									if (gl.CompanyCash[user] >= gl.PlaneInfo [model].price * 1.01f + 10000) 
									{
										Function.AddPlaneForAI (user, model, 1);
										gl.Plane [user, gl.PlaneNum [user] - 1].route_idx = gl.Plane [user, pve].route_idx;
										gl.Route [user, route_array_idx].plane_idx [planeset_idx] = gl.Plane [user, gl.PlaneNum [user] - 1].idx;
										if (gl.Route [user, route_array_idx].stop_over > 0) 
										{
											gl.Route [user, route_array_idx + 1].plane_idx [planeset_idx] = gl.Plane [user, gl.PlaneNum [user] - 1].idx;
										}
										gl.CompanyCash[user] += (long)(gl.Plane [user, pve].value * 0.6f);
										gl.User [user].sellplane_income += (int)(gl.Plane [user, pve].value * 0.6f);
										Function.RemovePlane ( user, pve );
										pve --;
										break;
									}
								}
							}
						}
					}
				}
				else
				{
					gl.CompanyCash[user] += (long)(gl.Plane [user, pve].value * 0.6f);
					gl.User [user].sellplane_income += (int)(gl.Plane [user, pve].value * 0.6f);
					Function.RemovePlane ( user, pve );
				}
			}
		}

		// The check runs after the replacements, so only aging planes that could not be replaced
		// set flags_bigair.
		for (int pn = 0; pn < gl.PlaneNum [user]; pn ++)
		{
			if (gl.Plane [user, pn].lifetime_left < 120) 
			{
				flags_bigair = 1;
				break;
			}
		}
		if (flags_bigair == 0) 
		{
			for (int pn = 0; pn < gl.PlaneNum [user]; pn ++)
			{
				// With no aging planes in the fleet, each plane with classnum other than 0,
				// order_status 0, lifetime between 81 and 159 and satisfaction at most 400 gets a
				// boost.
				if (gl.Plane [user, pn].order_status == 0
					&& gl.Plane [user, pn].lifetime_left > 80
					&& gl.Plane [user, pn].lifetime_left < 160
					&& gl.Plane [user, pn].satisfaction <= 400
					&& gl.PlaneInfo [ gl.Plane [user, pn].model ].classnum != 0)
				{
					// The boost is 250 plus rand.Next(0, 50), so it falls between 250 and 299.
					gl.Plane [user, pn].satisfaction += 200 + 50 + rand.Next (0, 50);
				}
			}
		}

		// cash_save is a reserve that later purchases subtract from cash; it is kept within 0 and
		// current cash.
		if (gl.CompanyCash [user] < gl.User [user].cash_save) 
		{
			gl.User [user].cash_save = (int)gl.CompanyCash [user];
		}
		if (gl.User [user].cash_save < 0) 
		{
			gl.User [user].cash_save = 0;
		}
		// On turns where TurnNum % 6 is 1, at most one branch opens, and only if the cash above
		// the reserve is more than BranchOpenCost.
		if (gl.TurnNum % 6 == 1 && gl.CompanyCash [user] - gl.User [user].cash_save > gl.BranchOpenCost) 
		{
			// maxRnum becomes the smallest endpoint count among cities that already have a branch;
			// with no branch at all it stays at RouteNum + 1 and fails the upper bound below.
			int maxRnum = gl.RouteNum [user] + 1;
			for (int i = 0; i < Global.CityNum; i++) 
			{
				if (gl.UserCity [user, i].branch == 1 && stop_city [i] < maxRnum) 
				{
					maxRnum = stop_city [i];
				}
			}
			// A new branch opens only when every existing branch city already has at least
			// RouteNumForBranchOpen endpoints; branch counts of 4 and 7 give 4, which passes when
			// the threshold is 4 or less.
			if (maxRnum >= gl.RouteNumForBranchOpen && maxRnum <= gl.RouteNum [user]) 
			{
				for (int ci = 0; ci < Global.CityNum; ci++) 
				{
					// Candidates are selected, existing hub cities without an active branch;
					// branch values of 0 and -1 (the pending mark set further down) both qualify.
					if (gl.CitySelection [ci] == 1
						&& gl.City [ci].exist == 1
						&& gl.City [ci].hub == 1
						&& gl.UserCity [user, ci].branch <= 0) 
					{
						// The city qualifies by name value or because this company owns its
						// airport; own holds user + 1, so 0 means nobody owns it.
						if (gl.UserCity [user, ci].name_value >= gl.NameValueForBranchOpen 
							|| gl.AirportInfo [ci].own == user + 1) 
						{
							gl.UserCity [user, ci].branch = 1;
							// The cost comes off cash, company value and the reserve, and it is
							// added to branch_build_exp.
							gl.CompanyCash [user] -= gl.BranchOpenCost;
							gl.CompanyValue [user] -= gl.BranchOpenCost;

							gl.User [user].cash_save -= gl.BranchOpenCost;

							if(gl.User [user].cash_save < 0)
							{
								gl.User [user].cash_save = 0;
							}

						gl.User [user].branch_build_exp += gl.BranchOpenCost;
							break;
						}
					}
				}
			}
		}

		// On turns where TurnNum % 6 is 0, a company with a large reserve or large cash buys at
		// most one airport.
		if (gl.TurnNum % 6 == 0) 
		{
			if (gl.User [user].cash_save > 700000 || gl.CompanyCash [user] > 2000000) 
			{
				
				int target_city = -1;
				// Starting at 200, the scan keeps the unowned airport with the highest business
				// plus tourism level among those where this company holds slots, so the level sum
				// must be above 200.
				int city_level = 200;
				for (int ii = 0; ii < Global.CityNum; ii++) {
					if (gl.CitySelection [ii] == 1 
						&& gl.City [ii].exist == 1 
						&& gl.AirportInfo [ii].own == 0 
						&& gl.UserAirport [user, ii].owned_slot > 0 
						&& gl.City [ii].busi_level + gl.City [ii].tour_level > city_level) {
						target_city = ii;
						city_level = (int)(gl.City [ii].busi_level + gl.City [ii].tour_level);
					}
				}
				
				if (target_city >= 0) {
					int buycost = gl.getAirportBuyCost (target_city);
					if (gl.CompanyCash [user] >= buycost) {
						// The price is paid from the reserve as well as from cash, and the reserve
						// is clamped at 0.
						gl.User [user].cash_save -= buycost;
						if(gl.User [user].cash_save < 0)
						{
							gl.User [user].cash_save = 0;
						}

						gl.CompanyCash [user] -= buycost;
						gl.AirportInfo [target_city].own = user + 1;
					}
				}
			}
		}

		// New planes are bought only when fewer than five idle planes were found and no plane is
		// aging, and while plane and route counts are below 2990 and 1990.
		if (plane_num_bigair < 5 && flags_bigair == 0 && gl.PlaneNum [user] < 2990 && gl.RouteNum[user] < 1990) 
		{
			// Buying is allowed in the first 300 turns, when company value is more than 50 above
			// UserHistory entry 12, or when cash is over 300000.
			if (gl.TurnNum - gl.StartTurnNum < 300 
				|| gl.UserHistory [user, History.CompanyValue, 0] - gl.UserHistory [user, History.CompanyValue, 12] > 50 
				|| gl.CompanyCash [user] > 300000) 
			{
				int make_passenger = 0;
				int max_buy_num = 2;
				int max_buy_cost = 100000;

				// GameLevel sets how many copies may be bought: 2, 4 or 8. Level 0 starts with a
				// price cap of 150000 and the other levels with 100000; the cap below replaces
				// both once more than 60 turns have passed.
				if (gl.GameLevel == 0) 
				{
					max_buy_cost = 150000;
				} 
				else if (gl.GameLevel == 1) 
				{
					max_buy_num = 4;
				} 
				else if (gl.GameLevel == 2) 
				{
					max_buy_num = 8;
				}
				
				// For example, at level 1 with 130 turns played the company may buy 4 planes
				// priced under 300000.
				if (gl.TurnNum - gl.StartTurnNum > 360) {
					max_buy_cost = 400000;
				} else if (gl.TurnNum - gl.StartTurnNum > 240) {
					max_buy_cost = 350000;
				} else if (gl.TurnNum - gl.StartTurnNum > 120) {
					max_buy_cost = 300000;
				} else if (gl.TurnNum - gl.StartTurnNum > 60) {
					max_buy_cost = 250000;
				}
				
				// After turn 60, a company with ai_character[0] equal to 1 has a 1 in 4 chance of
				// looking for classnum 0 models instead.
				if (gl.TurnNum > 60 && gl.User[user].ai_character[0] == 1 && rand.Next (0, 4) == 0) {
					make_passenger = 1;
				} else {
					make_passenger = 0;
				}

				int bsearch = 0;
				// The scan starts at a random model and wraps around, so it looks at each model
				// once; the first model that fits is the only one bought from.
				int bidx = rand.Next (0, Global.PlaneModelNum);
				for (int i = 0; i < Global.PlaneModelNum; i++) {

					if (bidx != 106
						&& gl.PlaneInfo [bidx].time_production <= gl.TurnNum 
						&& gl.PlaneInfo [bidx].time_prod_end >= gl.TurnNum
						&& gl.PlaneInfo [bidx].price < max_buy_cost) {
						
						// With make_passenger 0 it wants a classnum above 0 with range over 2700
						// and payload of at least 95; with make_passenger 1 it wants classnum 0
						// with payload under 133.
						if (
							(make_passenger == 0 && gl.PlaneInfo [bidx].classnum > 0 
								&& gl.PlaneInfo [bidx].flight_range > 2700 
								&& gl.PlaneInfo [bidx].max_payload >= 95) || 
							(make_passenger == 1 && gl.PlaneInfo [bidx].classnum == 0 
								&& gl.PlaneInfo [bidx].max_payload < 133) ){
							for (int n = 0; n < max_buy_num; n++) {
								
								// Every copy needs cash above the reserve of at least 110 percent
								// of the price; the first copy that cannot be afforded ends the
								// buying.
								if(gl.CompanyCash[user] - gl.User[user].cash_save >= gl.PlaneInfo[bidx].price * 1.1f )
								{
									Function.AddPlaneForAI (user, bidx, 0);
								}
								else
								{
									bsearch = 1;
									break;
								}
							}
							
							// bsearch ends the scan after the first matching model, even if no
							// copy could be afforded.
							bsearch = 1;
							break;
						}
					}
					bidx = ++bidx % Global.PlaneModelNum;
					
					if (bsearch == 1) {
						break;
					}
				}
			}
		}

		// Weak routes are closed twice per 12 turns, when TurnNum % 12 is 1 or 6.
		if (gl.TurnNum % 12 == 1 
			|| gl.TurnNum % 12 == 6) 
		{
			// The id lookups below go through getPlaneArrayIndex, so ResetPlaneArrayIndex runs
			// before the first lookup and again after each RemovePlane.
			gl.ResetPlaneArrayIndex (user);
			
			int quit_earning;
			// The profit a route must reach to stay open is 300 while aging planes exist and 200
			// otherwise.
			if (flags_bigair == 1) {
				quit_earning = 300;
			}
			else {
				quit_earning = 200;
			}
			
			// Routes are walked from the end, so moving later entries down over a closed route
			// leaves only routes already checked in the moved positions.
			for (int r = gl.RouteNum [user] - 1; r >= 0; r--) 
			{
				if( gl.Route[ user,r ].stop_over == 0)
				{
					// A direct route closes when it is more than 10 turns old and profit[0] is
					// below the threshold, or when slot 0 has no plane.
					if( (gl.Route[user,r].start_turn + 10 < gl.TurnNum && gl.Route[user,r].profit[0] < quit_earning)
					   || gl.Route[user,r].plane_idx[0] == -1 )
					{
						for (int pidx = 0; pidx < 5; pidx ++)
						{
							if ( gl.Route[user,r].plane_idx[pidx] > -1 )
							{
								int ts_pidx = gl.getPlaneArrayIndex( user, gl.Route[user, r].plane_idx[pidx] );
								gl.Plane [user, ts_pidx].route_idx = -1;
								// These planes are sold at their full value, not the 60 percent
								// used for replacements.
								gl.CompanyCash [user] += gl.Plane [user, ts_pidx].value;
								gl.User [user].sellplane_income += gl.Plane [user, ts_pidx].value;
								Function.RemovePlane ( user, ts_pidx );
								gl.ResetPlaneArrayIndex (user);
							}
						}
						// Both endpoints give back the slots the route's schedule used.
						gl.UserAirport [user, gl.Route [user, r].city [0]].owned_slot -= gl.Route [user, r].schedule;
						gl.UserAirport [user, gl.Route [user, r].city [1]].owned_slot -= gl.Route [user, r].schedule;
						
						// Every later route moves down one place, with its data and its pre data,
						// before the count drops.
						for (int ts = r; ts < gl.RouteNum [user] - 1; ts++) {
							gl.CopyRouteData (user, ts, ts+1);
							gl.CopyRoutePreData (user, ts, ts+1);
						}
						gl.RouteNum [user]--;
					}
				}
				else if( gl.Route[ user,r ].stop_over == 1)
				{
					// stop_over 1 marks the first leg, and its second leg is at r + 1; the pair
					// closes when combined profit is below 1740 after 12 turns, or when slot 0 is
					// empty.
					if( (gl.Route[user, r].start_turn + 12 < gl.TurnNum && gl.Route[user, r].profit[0] + gl.Route[user, r+1].profit[0] < 1740 )
					   || gl.Route[user, r].plane_idx[0] == -1)
					{
						for (int pidx = 0; pidx < 5; pidx ++)
						{
							if ( gl.Route[user,r].plane_idx[pidx] > -1 )
							{
								int ts_pidx = gl.getPlaneArrayIndex( user, gl.Route[user, r].plane_idx[pidx] );
								gl.Plane [user, ts_pidx].route_idx = -1;
								// The planes always leave the route, but they are sold only when
								// no plane is aging; otherwise they stay in the fleet without a
								// route.
								if( flags_bigair == 0 )
								{
									gl.CompanyCash [user] += gl.Plane [user, ts_pidx].value;
									gl.User [user].sellplane_income += gl.Plane [user, ts_pidx].value;
									Function.RemovePlane ( user, ts_pidx );
									gl.ResetPlaneArrayIndex (user);
								}
							}
						}
						// Both legs give back their slots, and later routes move down two places
						// so the pair is removed together.
						int max_nod = 2;
						int[] traverse1 = new int[2];
						traverse1[0] = r;
						traverse1[1] = r + 1;
						for (int nod = 0; nod < max_nod; nod ++) {
							gl.UserAirport [user, gl.Route [user, traverse1[nod]].city [0]].owned_slot -= gl.Route [user, traverse1[nod]].schedule;
							gl.UserAirport [user, gl.Route [user, traverse1[nod]].city [1]].owned_slot -= gl.Route [user, traverse1[nod]].schedule;
						}
						for (int ts = r; ts < gl.RouteNum [user] - max_nod; ts++) {
							gl.CopyRouteData (user, ts, ts+max_nod);
							gl.CopyRoutePreData (user, ts, ts+max_nod);
						}
						gl.RouteNum [user] -= max_nod;
					}
				}
			}
		}

		// Spare idle planes are first added as second planes on busy passenger routes that are
		// doing well.
		if (plane_num_bigair > 0) 
		{
			for (int r = 0; r < gl.RouteNum [user]; r ++) 
			{
				// The route must be classify 0, direct, more than 5 turns old, have only one plane
				// (slot 1 empty), and its endpoints' business levels must add up to more than 600.
				if (gl.Route [user, r].classify == 0 
					&& gl.Route [user, r].stop_over == 0
					&& gl.Route [user, r].start_turn + 5 < gl.TurnNum 
					&& gl.Route [user, r].plane_idx [1] == -1
					&& gl.City [ gl.Route[user,r].city[0] ].busi_level + gl.City [ gl.Route[user,r].city[1] ].busi_level > 600)
				{
					int fare0 = gl.GetBasicFare (gl.Route [user, r].city [0], gl.Route [user, r].city [1], gl.Route [user, r].classify);
					// The route must charge more than 1.28 times the basic fare, and both airports
					// must have more than 50 free slots.
					float fare_ratio = (float)gl.Route [user, r].fare [0] / (float)fare0;

					if (fare_ratio > 1.28f && gl.AirportInfo [ gl.Route [user, r].city [0] ].total_slot - gl.AirportInfo [ gl.Route [user, r].city [0] ].used_slot > 50 
						&& gl.AirportInfo [ gl.Route [user, r].city [1] ].total_slot - gl.AirportInfo [ gl.Route [user, r].city [1] ].used_slot > 50) 
					{
						for (int bp = 0; bp < 5; bp ++)
						{
							// Spares are kept by plane id: planes sold since have moved the array.
							int spare_pidx = gl.getPlaneArrayIndex (user, planeset_idx_bigair [bp]);
							if ( planeset_idx_bigair [bp] >= 0 && gl.PlaneInfo [ gl.Plane [ user, spare_pidx ].model ].classnum > 0 )
							{
								int rt_distance = gl.GetDistance( gl.Route [user, r].city [0], gl.Route [user, r].city [1] );
								if (gl.Plane [ user, spare_pidx ].flight_range >= rt_distance) 
								{
									Function.AddPlaneOnExistRoute (user, r, spare_pidx);
									// A spare that was used is set to -1 so it is not used again,
									// and each route gets at most one spare.
									planeset_idx_bigair [bp] = -1;
									break;
								}
							}
						}
					}
				}
			}
		}

		if (plane_num_bigair > 0) 
		{
			int[] e_node = new int[3];
			int classify_flag;
			int branch_save;
			// n_eval_flag limits how many selected cities are looked at as destinations: 30, 50 or
			// 70 percent of SelectedCityNum by level; 40 selected cities at level 1 give 20.
			int n_eval_flag = (int)(gl.SelectedCityNum * 0.3f);
			
			if (gl.GameLevel == 1) {
				n_eval_flag = (int)(gl.SelectedCityNum * 0.5f);
			} else if (gl.GameLevel == 2) {
				n_eval_flag = (int)(gl.SelectedCityNum * 0.7f);
			}

			// Every idle plane with more than 120 lifetime left may start one new route, until the
			// route count reaches 1995.
			for (int pidx = 0; pidx < gl.PlaneNum [user]; pidx++) {
				if (gl.RouteNum[user] >= 1995) {
					break;
				}

				if (gl.Plane [user, pidx].lifetime_left > 120 && gl.Plane [user, pidx].route_idx == -1 && gl.Plane [user, pidx].order_status == 0) 
				{
					// classify_flag picks the kind of route: 1 for classnum 0 models and 0
					// otherwise. It also indexes company_num in RouteSum.
					if (gl.PlaneInfo [gl.Plane[user,pidx].model].classnum == 0) {
						classify_flag = 1;
					} else {
						classify_flag = 0;
					}
					
					// After 120 turns of play, a classify 0 plane with range of at least 7500 has
					// a 30 percent chance to build a two-leg stopover route. In that case every
					// selected city is looked at, and the higher limit stays in place for the rest
					// of this loop.
					if (gl.TurnNum - gl.StartTurnNum > 120 && classify_flag == 0 
						&& gl.PlaneInfo [ gl.Plane[user,pidx].model ].flight_range >= 7500) {
						if (rand.Next (0, 100) < 30) {
							branch_save = 1;
							n_eval_flag = gl.SelectedCityNum;
						} else {
							branch_save = 0;
						}
					} else {
						branch_save = 0;
					}
					
					e_node [0] = -1;
					// The origin is preferred as the first branch city, counted from index 0, that
					// has fewer endpoints than RouteNumForBranchOpen and more than 25 free slots.
					for (int ci = 0; ci < Global.CityNum; ci++) {
						if (gl.CitySelection [ci] == 1 
							&& gl.City [ci].exist == 1 
							&& gl.UserCity [user, ci].branch == 1 
							&& stop_city [ci] < gl.RouteNumForBranchOpen 
							&& gl.AirportInfo [ci].total_slot - gl.AirportInfo [ci].used_slot > 25) 
						{
							e_node [0] = ci;
							break;
						}
					}

					int start_city_idx = rand.Next (0, Global.CityNum);
					if (e_node [0] < 0) {

						// Otherwise the origin is any branch city with more than 25 free slots,
						// searched from a random start; with no origin the plane stays idle.
						for (int i = 0; i < Global.CityNum; i++) {
							int city_idx = (i + start_city_idx) % Global.CityNum;
							if (gl.CitySelection [city_idx] == 1 
								&& gl.City [city_idx].exist == 1 
								&& gl.UserCity [user, city_idx].branch == 1 
								&& gl.AirportInfo [city_idx].total_slot - gl.AirportInfo [city_idx].used_slot > 25) 
							{
								e_node [0] = city_idx;
								break;
							}
						}
					}
					
					if (e_node [0] < 0) {
						continue;
					}

					if (branch_save == 0) 
					{
						int sel_node1 = rand.Next (0, Global.CityNum);
						int e_node1 = 0;
						int max_eval;
						int eval;
						max_eval = 0;
						e_node [1] = -1;
						for (int i = 0; i < Global.CityNum; i++) 
						{
							// Each selected, existing city counts toward the n_eval_flag limit,
							// rejected ones included, so the limit caps cities examined and not
							// cities accepted.
							if (gl.CitySelection [sel_node1] == 1 && gl.City [sel_node1].exist == 1) 
							{
								// The pair must have fewer than three companies on it for this
								// kind of route, and this company must not already fly it.
								if (sel_node1 != e_node [0] && gl.RouteSum [e_node [0], sel_node1].company_num [classify_flag] < 3) 
								{
									if (Function.CheckRouteInTwoCity (user, e_node [0], sel_node1, classify_flag) == 0) 
									{
										int rt_distance = gl.GetDistance (e_node [0], sel_node1);
										int rt_max_sch = gl.GetMaxSchedule (e_node [0], sel_node1, gl.Plane [user, pidx].speed);
										int rt_dist = 200;

										// The destination must be more than 200 away, within the
										// plane's range, and have more free slots than the maximum
										// schedule at this plane's speed.
										if (rt_distance > rt_dist && gl.Plane [user, pidx].flight_range >= rt_distance && gl.AirportInfo [sel_node1].total_slot - gl.AirportInfo [sel_node1].used_slot > rt_max_sch) 
										{
											if (classify_flag == 0)
											{
												// Score is business plus tourism level (business
												// only for classify 1) plus 0.007 per unit of
												// distance; levels 300 and 200 at distance 5000
												// score 535. Because max_eval starts at 0, the score
												// must be positive.
												eval = (int)(gl.City [sel_node1].busi_level + gl.City [sel_node1].tour_level);
											}
											else
											{
												eval = (int)(gl.City [sel_node1].busi_level);
											}
											eval += (int)(rt_distance*0.007f);
											if (eval > max_eval) {
												e_node [1] = sel_node1;
												max_eval = eval;
											}
										}
									}
								}

								e_node1 ++;
								if (e_node1 >= n_eval_flag) {
									break;
								}
							}
							sel_node1 = ++sel_node1 % Global.CityNum;
						}
						
						if (e_node [1] >= 0) {
							Function.AddNewRoute (user, classify_flag, e_node, pidx);
							// company_num is raised in both directions so the pair reads the same
							// from either city.
							gl.RouteSum [e_node [0], e_node [1]].company_num [classify_flag]++;
							gl.RouteSum [e_node [1], e_node [0]].company_num [classify_flag]++;
																
							// Routes of classify 1 make sure both endpoint airports have a
							// warehouse.
							if (classify_flag == 1) {
								if (gl.UserAirport [user, e_node [0]].warehouse == 0) {
									gl.UserAirport [user, e_node [0]].warehouse = 1;
								}
								if (gl.UserAirport [user, e_node [1]].warehouse == 0) {
									gl.UserAirport [user, e_node [1]].warehouse = 1;
								}
							}
														
						}
					}
					else
					{
						int sel_node1 = rand.Next (0, Global.CityNum);
						int e1 = 0;
						int max_eval;
						int eval;
						int dist_e_node_12 = 0;

												
						max_eval = 0;
						e_node [1] = -1;
						
						for (int i = 0; i < Global.CityNum; i++) {
							// The first leg must end at a hub, more than 7000 away, with more than
							// 10 free slots; the best business plus tourism score wins, and its
							// distance is kept for the second leg.
							if (gl.CitySelection [sel_node1] == 1 
								&& gl.City [sel_node1].exist == 1 
								&& gl.City [sel_node1].hub == 1 
								&& sel_node1 != e_node [0] 
								&& gl.RouteSum [e_node [0], sel_node1].company_num [ classify_flag ] < 3) 
							{
								if (Function.CheckRouteInTwoCity (user, e_node [0], sel_node1, classify_flag) == 0) 
								{
									int rt_distance = gl.GetDistance (e_node [0], sel_node1);
									rt_distance = gl.GetDistance (e_node [0], sel_node1);
									int rt_dist = 7000;

									if (rt_distance > rt_dist && gl.Plane [user, pidx].flight_range >= rt_distance && gl.AirportInfo [sel_node1].total_slot - gl.AirportInfo [sel_node1].used_slot > 10) 
									{
										eval = (int)(gl.City [sel_node1].busi_level + gl.City [sel_node1].tour_level);
										if (eval > max_eval) {
											e_node [1] = sel_node1;
											max_eval = eval;
											dist_e_node_12 = rt_distance;
										}
									}
								}

								e1++;
								if (e1 >= n_eval_flag) {
									break;
								}
							}
							sel_node1 = ++sel_node1 % Global.CityNum;
						}
						if (e_node [1] < 0) {
							continue;
						}
						
						sel_node1 = rand.Next (0, Global.CityNum);
						e1 = 0;

						max_eval = 0;
						e_node [2] = -1;
						
						for (int i = 0; i < Global.CityNum; i++) {
							if (gl.CitySelection [sel_node1] == 1 
								&& gl.City [sel_node1].exist == 1 
								&& sel_node1 != e_node [0] 
								&& sel_node1 != e_node [1] 
								&& gl.RouteSum [e_node [1], sel_node1].company_num [classify_flag] < 3) 
							{
								if (Function.CheckRouteInTwoCity (user, e_node [1], sel_node1, classify_flag) == 0) 
								{
									int rt_distance = gl.GetDistance (e_node [1], sel_node1);
									int dist1 = gl.GetDistance( e_node [0], sel_node1 );
									int rt_dist = 500;
									// The second leg must be longer than 500 and within range, and
									// the two legs together at least 10000. The origin-to-final
									// distance must be at least 7000 and longer than each leg;
									// legs of 8000 and 3000 need an origin-to-final distance above
									// 8000.
									if (rt_distance > rt_dist && gl.Plane [user, pidx].flight_range >= rt_distance 						
										&& dist_e_node_12 + rt_distance >= 10000
										&& dist1 >= 7000 && dist1 > dist_e_node_12 && dist1 > rt_distance 
										&& gl.AirportInfo [sel_node1].total_slot - gl.AirportInfo [sel_node1].used_slot > 10) 
									{
										eval = (int)(gl.City [sel_node1].busi_level + gl.City [sel_node1].tour_level);
										if (eval > max_eval) {
											e_node [2] = sel_node1;
											max_eval = eval;
										}
									}
								}

								e1++;
								if (e1 >= n_eval_flag) {
									break;
								}
							}
							sel_node1 = ++sel_node1 % Global.CityNum;
						}
						if (e_node [1] >= 0 && e_node [2] >= 0) {
							// The stopover route is always created with classify 0, which matches
							// the only case where branch_save is 1; company_num is raised in both
							// directions for both legs.
							Function.AddNewStopoverRoute (user, 0, e_node, pidx);
							gl.RouteSum [e_node [0], e_node [1]].company_num [classify_flag]++;
							gl.RouteSum [e_node [1], e_node [0]].company_num [classify_flag]++;
							gl.RouteSum [e_node [1], e_node [2]].company_num [classify_flag]++;
							gl.RouteSum [e_node [2], e_node [1]].company_num [classify_flag]++;
							
						}
					}
				}
			}
		}




		float min_price_ratio;
		// Fares are kept between min_price_ratio (0.9, 0.8 or 0.7 by level) and 1.29 times each
		// class's reference fare.
		float max_price_ratio = 1.29f;
		if (gl.GameLevel == 0) 
		{
			min_price_ratio = 0.9f;
		} 
		else if (gl.GameLevel == 1) 
		{
			min_price_ratio = 0.8f;
		} 
		else 
		{
			min_price_ratio = 0.7f;
		}

		// possible_ratio sets each class's reference fare as 1, 2.5 or 5 times the basic fare.
		// adjust_ratio is a 12-entry cycle of season factors indexed by (TurnNum + 1) % 12.
		float[] possible_ratio = new float[]{ 1.0f, 2.5f, 5.0f };
		float[] adjust_ratio = new float[]{ 1.3f, 1.0f, 0.9f, 0.85f, 0.8f, 0.9f, 1.0f, 1.25f, 1.3f, 1.0f, 0.9f, 0.85f };

        for (int ii0 = 0; ii0 < gl.RouteNum[user]; ++ii0) 
		{
			if(gl.Route[ user,ii0 ].schedule > 0)
			{
				int classify_flag = gl.Route[user, ii0].classify;
				int busi = gl.GetBasicFare(gl.Route[user, ii0].city[0], gl.Route[user, ii0].city[1], classify_flag);
				for (int classIdx = 0; classIdx < 3; classIdx++)
				{
					if (gl.Route[user, ii0].total_seat[classIdx] > 0)
					{
						// With a basic fare of 1000, class 1 has a reference of 2500, and a 65
						// percent occupancy lowers fare_base by 75.
						float max_fare = busi * possible_ratio[classIdx];

						float occupancy = gl.Route[user, ii0].occupancy_class[classIdx];
						// A full class rises by 1 percent of the reference, bands below 90 percent
						// fall by 1 to 4 percent, and occupancy from 90 to 99.9 percent leaves the
						// base unchanged.
						if (occupancy >= 99.9f)
						{
							gl.Route[user, ii0].fare_base[classIdx] += (int)(max_fare * 0.01f);
						}
						else if (occupancy < 60f)
						{
							gl.Route[user, ii0].fare_base[classIdx] -= (int)(max_fare * 0.04f);
						}
						else if (occupancy < 70f)
						{
							gl.Route[user, ii0].fare_base[classIdx] -= (int)(max_fare * 0.03f);
						}
						else if (occupancy < 80f)
						{
							gl.Route[user, ii0].fare_base[classIdx] -= (int)(max_fare * 0.02f);
						}
						else if (occupancy < 90f)
						{
							gl.Route[user, ii0].fare_base[classIdx] -= (int)(max_fare * 0.01f);
						}


						if (gl.Route[user, ii0].fare_base[classIdx] > (int)(max_fare * max_price_ratio))
						{
							gl.Route[user, ii0].fare_base[classIdx] = (int)(max_fare * max_price_ratio);
						}
						else if (gl.Route[user, ii0].fare_base[classIdx] < (int)(max_fare*min_price_ratio))
						{
							gl.Route[user, ii0].fare_base[classIdx] = (int)(max_fare*min_price_ratio);
						}

						// The season effect is damped to a tenth: a factor of 1.3 gives 1.03 and
						// 0.8 gives 0.98.
						gl.Route[user, ii0].fare[classIdx] = (int)(gl.Route[user, ii0].fare_base[classIdx]
							* ((adjust_ratio[(gl.TurnNum + 1) % 12] - 1.0f) * 0.1f + 1f));

						float price_ratio = (float)gl.Route[user, ii0].fare[classIdx] / (float)max_fare;
						if (price_ratio > 1.45f)
						{
							price_ratio = 1.45f;
						}
						// Ratios above 1.25 are bent down by 2.5 times the square of the excess,
						// after a cap at 1.45; a ratio of 1.29 becomes 1.286. The final clamp then
						// keeps the fare in range.
						if (price_ratio > 1.25f)
						{
							price_ratio -= (price_ratio - 1.25f)*(price_ratio - 1.25f) * 2.5f;
							gl.Route[user, ii0].fare[classIdx] = (int)(price_ratio * (float)max_fare);
						}
						if (gl.Route[user, ii0].fare[classIdx] < (int)((float)max_fare * min_price_ratio))
						{
							gl.Route[user, ii0].fare[classIdx] = (int)((float)max_fare * min_price_ratio);
						}
						else if (gl.Route[user, ii0].fare[classIdx] > (int)((float)max_fare * max_price_ratio))
						{
							gl.Route[user, ii0].fare[classIdx] = (int)((float)max_fare * max_price_ratio);
						}
					}
				}
			}
		}
	
		

		// On the same turns as route closing, passenger routes more than 7 turns old with an
		// occupancy[0] outside 75 to 99 get a new cabin service setting.
		if (gl.TurnNum % 12 == 1 || gl.TurnNum % 12 == 6) 
		{
			for (int r = 0; r < gl.RouteNum [user]; r ++) 
			{
				if (gl.Route [user, r].classify == 0 
					&& gl.Route [user, r].schedule > 0 
					&& gl.Route [user, r].start_turn + 7 < gl.TurnNum) 
				{
					if (gl.Route [user, r].occupancy [0] > 99 
						|| gl.Route [user, r].occupancy [0] < 75) 
					{
						int distance = gl.GetDistance (gl.Route [user, r].city [0], gl.Route [user, r].city [1]);
						int distance_class;
						// Distance classes split at 5000 and 10000; each class takes two settings
						// above 0.
						if (distance <= 5000) {
							distance_class = 0;
						} else if (distance <= 10000) {
							distance_class = 1;
						} else {
							distance_class = 2;
						}
						
						int service_class;
						if (gl.Route [user, r].cabin_service_set == 0) {
							service_class = 0;
						} else {
							// The stored setting is level plus twice the distance class, so (set -
							// 1) % 2 + 1 gets the level 1 or 2 back: setting 4 gives 2 and setting
							// 3 gives 1.
							service_class = (gl.Route [user, r].cabin_service_set - 1) % 2 + 1;
						}
						
						int occ_factor = 0;
						// Full routes drop one level; occupancy below 50 adds two levels and below
						// 70 adds one.
						if (gl.Route [user, r].occupancy [0] > 99) 
						{
							occ_factor = -1;
						} 
						else if (gl.Route [user, r].occupancy [0] < 50) 
						{
							occ_factor = 2;
						} 
						else if (gl.Route [user, r].occupancy [0] < 70) 
						{
							occ_factor = 1;
						}
						
						int service_set = service_class + occ_factor;
						if (service_set < 0) {
							service_set = 0;
						} 
						else if (service_set > 2) { 
							service_set = 2;
						}
						
						// For example, distance 7000 (class 1), setting 3 (level 1) and occupancy
						// 40 give 1 + 2, clamped to 2, then 2 + 2 = 4.
						if (service_set > 0) {
							service_set += distance_class * 2;
						}

						gl.Route [user, r].cabin_service_set = service_set;

						gl.Route [user, r].service_satisfaction = gl.getServiceSatisfaction ( 
							gl.Route [user, r].city [0],
							gl.Route [user, r].city [1],
							user,
							service_set
						);
					}
				}
			}
		}

		// On turns where TurnNum % 3 is 1, with no aging planes and more than 12 routes, there is
		// a 1 in 4 chance to buy one travel agency or limousine.
		if (gl.TurnNum % 3 == 1 && flags_bigair == 0 && gl.RouteNum [user] > 12 && rand.Next(0, 4) == 0) 
		{
			int city_idx = rand.Next (0, Global.CityNum);
			for (int i = 0; i < Global.CityNum; i++) 
			{
				// Starting from a random city, the first city with more than 16 endpoints that
				// lacks an item it can pay for from cash above the reserve gets it; the travel
				// agency is tried first.
				if (gl.CitySelection [city_idx] == 1 
					&& gl.City [city_idx].exist == 1 
					&& stop_city [city_idx] > 16) 
				{
					
					if (gl.UserAirport [user, city_idx].travel_agency == 0 
						&& gl.CompanyCash [user] - gl.User [user].cash_save > gl.City [city_idx].travel_agency_price) 
					{
						gl.UserAirport [user, city_idx].travel_agency = 1;
						gl.CompanyCash [user] -= gl.City [city_idx].travel_agency_price;
						break;
					}
					
					else if (gl.UserAirport [user, city_idx].limousine == 0 
						&& gl.CompanyCash [user] - gl.User [user].cash_save > gl.City [city_idx].limousine_price) 
					{
						gl.UserAirport [user, city_idx].limousine = 1;
						gl.CompanyCash [user] -= gl.City [city_idx].limousine_price;
						break;
					}
				}
				city_idx = ++city_idx % Global.CityNum;
			}
		}

		// Each fuel tank holds 80 units, so storage is 80 times the tank count over selected,
		// existing cities.
		int fuelTanks = 0;
		for (int fuel_elm = 0; fuel_elm < Global.CityNum; fuel_elm++) 
		{
			if (gl.CitySelection [fuel_elm] == 1 
				&& gl.City [fuel_elm].exist == 1) 
			{
				fuelTanks += gl.UserAirport [user, fuel_elm].fuel_tank;
			}
		}
		
		// A 1 in 5 chance: if consumption weighted by level (0.3, 0.7 or 1) is more than storage,
		// one tank is added at the first city from a random start that has a route and fewer than
		// 3 tanks.
		if (rand.Next (0, 5) == 0) 
		{
			float ProbabilityClass;
			if (gl.GameLevel == 2) {
				ProbabilityClass = 1;
			} else if (gl.GameLevel == 1) {
				ProbabilityClass = 0.7f;
			} else {
				ProbabilityClass = 0.3f;
			}
			if (gl.User [user].fuel_consumption * ProbabilityClass > 80 * fuelTanks) {
				int mmc = rand.Next (0, Global.CityNum);
				for (int i = 0; i < Global.CityNum; i++) {
					if (stop_city [mmc] > 0
						&& gl.UserAirport [user, mmc].fuel_tank < 3) {
						gl.UserAirport [user, mmc].fuel_tank ++;
						break;
					}
					mmc = ++mmc % Global.CityNum;
				}
			}
		}

		// Fuel is refilled to full storage once stock falls below half; the refill uses the tank
		// count taken before the purchase above.
		float buy_threshold = 80 * fuelTanks * 0.5f;
		if (fuelTanks > 0 && gl.HoldingFuel [user] < buy_threshold) {
			// The new average price weights old stock at its average and new units at 75 percent
			// of FuelPrice over full storage; 100 held at 10, with 400 storage and FuelPrice 20,
			// gives (1000 + 4500) / 400, which is 13 after truncation.
			gl.AveFuelPrice[user] = (int)( (gl.AveFuelPrice[user] * gl.HoldingFuel[user] 
				                     + gl.FuelPrice * 0.75f * ( 80 * fuelTanks - gl.HoldingFuel[user]) ) 
									/ ( gl.HoldingFuel[user] + ( 80 * fuelTanks - gl.HoldingFuel[user]) ) );
			
			// The cash paid uses 75, 70 or 65 percent of FuelPrice by level, while the average
			// above always uses 75 percent.
			if (gl.GameLevel == 0) 
			{
				gl.CompanyCash [user] -= (long)( ( 80 * fuelTanks - gl.HoldingFuel [user]) * gl.FuelPrice * 0.75f );
			} 
			else if (gl.GameLevel == 1) 
			{
				gl.CompanyCash [user] -= (long)( ( 80 * fuelTanks - gl.HoldingFuel [user]) * gl.FuelPrice * 0.7f );
			} 
			else if (gl.GameLevel == 2) 
			{
				gl.CompanyCash [user] -= (long)( ( 80 * fuelTanks - gl.HoldingFuel [user]) * gl.FuelPrice * 0.65f );
			}
			
			gl.HoldingFuel [user] = 80 * fuelTanks;
		}


		// At levels 1 and 2, each call gives at most one maintenance depot, to the first city from
		// a random start with more than 15 endpoints (9 at level 2) and no depot.
		if (gl.GameLevel > 0) 
		{
			int min_maint = 15;
			if (gl.GameLevel == 2) {
				min_maint = 9;
			}
			
			int mmc = rand.Next (0, Global.CityNum);
			for (int i = 0; i < Global.CityNum; i++) {
				if (stop_city [mmc] > min_maint 
					&& gl.UserAirport [user, mmc].mnt_depot < 1) {
					gl.UserAirport [user, mmc].mnt_depot = 1;
					break;
				}
				mmc = ++mmc % Global.CityNum;
			}
		}


		// Lounges follow the same rule with thresholds of 20 and 13.
		if (gl.GameLevel > 0) 
		{
			int min_lounge = 20; 
			if (gl.GameLevel == 2) {
				min_lounge = 13;
			}
			
			int mmc = rand.Next (0, Global.CityNum);
			for (int i = 0; i < Global.CityNum; i++) {
				if (stop_city [mmc] > min_lounge 
					&& gl.UserAirport [user, mmc].lounge < 1) {
					gl.UserAirport [user, mmc].lounge = 1;
					break;
				}
				mmc = ++mmc % Global.CityNum;
			}
		}
		
		if (gl.GameLevel == 0) 
		{
			gl.InvestService[user] = 3;
		} 
		else 
		{
			gl.InvestService[user] = 4;
		}
		
		// A service level above 90 lowers the service investment to 2 at any level.
		if (gl.ServiceLevel [user] > 90) 
		{
			gl.InvestService[user] = 2;
		}

		// value_limit is the business level a city needs to become a pending branch: 300, 350 or
		// 400 by level.
		int value_limit = gl.GameLevel * 50 + 300;
		if (gl.TurnNum % 8 == 1 && gl.TurnNum - gl.StartTurnNum > 24) {
			int branch = 0;
			int branch_count = 0;
			
			for (int i = 0; i < Global.CityNum; i++) 
			{
				// The scan stops at the first pending branch (-1), since only one may be pending
				// at a time.
				if (gl.UserCity [user, i].branch == -1) 
				{
					branch = 1;
					break;
				}
				if (gl.UserCity [user, i].branch == 1) 
				{
					branch_count ++;
				}
			}
			
			// A new pending branch is marked when routes are more than 30 per active branch; 2
			// branches and 61 routes qualify.
			if (branch == 0 && gl.RouteNum [user] > branch_count*30) 
			{
				int mmc = rand.Next (0, Global.CityNum);
				for (int i = 0; i < Global.CityNum; i++) 
				{
					// The city must have no branch, enough business level and at least one route;
					// it is marked -1 so the branch opening step above can open it.
					if (gl.UserCity [user, mmc].branch == 0 
						&& gl.City [mmc].busi_level >= value_limit 
						&& stop_city [mmc] > 0) 
					{
						gl.UserCity [user, mmc].branch = -1;
						break;
					}
					mmc++;
					mmc %= Global.CityNum;
				}
			}
		}


		// Every 4 turns, investment is set for each city: cities with no route and no branch are
		// reset to zero.
		if (gl.TurnNum % 4 == 1) 
		{
			for (int i = 0; i < Global.CityNum; i++) 
			{
				if (stop_city [i] == 0 
					&& gl.UserCity [user, i].branch == 0) 
				{
					gl.UserCity [user, i].invest_level = 0;
					gl.UserCity [user, i].invest_cost = 0;
				} 
				else 
				{
					int invest_percent = 0;
					// A non-hub city loses any branch mark and gets no investment.
					if (gl.City [i].hub == 0) 
					{
						invest_percent = 0;
						gl.UserCity [user, i].branch = 0;
					} 
					else 
					{
						if (gl.UserCity [user, i].branch == 1) 
						{
							// Active branches get level 4 when name_value is over 80 or company
							// value rose by less than 6 since the last history entry. They get 5
							// or 6 at random with more than 50 routes and a rise above 400 over 12
							// entries, and 5 otherwise.
							if (gl.UserCity [user, i].name_value > 80 
								|| gl.UserHistory [user, History.CompanyValue, 0] - gl.UserHistory [user, History.CompanyValue, 1] < 6) 
							{
								invest_percent = 4;
							} 
							else if (gl.RouteNum [user] > 50 
							         && gl.UserHistory [user, History.CompanyValue, 0] - gl.UserHistory [user, History.CompanyValue, 12] > 400) 
							{
								invest_percent = rand.Next (0, 2) + 5;
							} 
							else 
							{
								invest_percent = 5;
							}
						} 
						else if (gl.UserCity [user, i].branch == -1) 
						{
							int branch_class;
							if (gl.UserHistory [user, History.CompanyValue, 0] - gl.UserHistory [user, History.CompanyValue, 1] > 200) 
							{
								branch_class = 2;
							} 
							else if (gl.UserHistory [user, History.CompanyValue, 0] - gl.UserHistory [user, History.CompanyValue, 1] > 70) 
							{
								branch_class = 1;
							} 
							else 
							{
								branch_class = 0;
							}

							// Pending branches get level 5, or 4 or 5 at random when
							// ai_character[1] is 1; a hub city with routes but no branch keeps
							// level 0.
							if (gl.User[user].ai_character[1] == 1)
							{
								invest_percent = rand.Next(0, 2) + 4;
							} 
							else 
							{
								invest_percent = 5;
							}
						}
					}
					// invest_percent also indexes InvestmentCostPercent below, so its largest
					// value, 6, must be a valid index there.
					gl.UserCity[user, i].invest_level = invest_percent;
					
					// The cost is rounded down to hundreds, from the levels of city i.
					int InvestCost = (int)( g.gl.InvestmentCostPercent[ invest_percent ] 
					           * g.gl.InvestmentConstValue 
					           * Mathf.Pow(gl.UserCity [user, i].name_value + 10, 0.8f) 
					           * (g.gl.City[i].busi_level * 2 + g.gl.City[i].tour_level) / 100) * 100;
					// name_value 22 gives a factor of 32^0.8 = 16, and business 100 with tourism
					// 50 gives 250, because business counts twice.
					gl.UserCity [user, i].invest_cost = InvestCost;

				}
			}
		}


		if (gl.GameLevel == 0) {
			// EmployeeRate is 1 at level 0 and 0 at other levels, and SalaryRate is copied from
			// salary_basis on every call.
			gl.EmployeeRate[user] = 1;
		} else {
			gl.EmployeeRate[user] = 0;
		}
		gl.SalaryRate[user] = gl.User[user].salary_basis;

	}

}
