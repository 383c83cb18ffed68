/*
 * Static turn bookkeeping over the shared SceneLoader.gl state. UserHistory is indexed by company,
 * stat row (28 rows) and turn slot (60 slots), with slot 0 as the current turn. Shifting ages
 * every row by one slot and clears slot 0, so it must run before current values are written there.
 * Ranking reads slot 0, and the merger check reads the ranks it produces. Merging folds one
 * company's airports, cities, planes, routes and cash into another and then re-ranks.
 */
using UnityEngine;


public class User : MonoBehaviour {
	public static void ShiftUserHistory() {
		Global gl = SceneLoader.gl;
        for (int i = 0 ; i < gl.TotalPlayerNum ; i++)
        {
			if ( gl.User[i].running==0) {
				continue;
			}

            for (int j = 0 ; j < 28 ; j++) {
                // Copies from the oldest slot downward so each value moves before being
                // overwritten, dropping slot 59; counting upward would spread slot 0 into every
                // slot.
                for (int k=59 ; k>0 ; k--)
					gl.UserHistory[i,j,k] = gl.UserHistory[i,j,k-1];
				gl.UserHistory[i,j,0] = 0;
            }
        }
	}
	public static void UpdateUserHistory() {
		Global gl = SceneLoader.gl;
        for (int i = 0 ; i < gl.TotalPlayerNum ; i++) {
			if ( gl.User[i].running==0) {
				continue;
			}
            // Value and cash are stored in thousands, truncated: 2,345,678 becomes 2345.
            gl.UserHistory[i,History.CompanyValue,0] = (int)(gl.CompanyValue[i]/1000);
            gl.UserHistory[i,History.PassengerNum,0] = gl.User[i].passenger_num;
            gl.UserHistory[i,History.CargoTon,0] = gl.User[i].cargo_ton;
            gl.UserHistory[i,History.CompanyCash,0] = (int)(gl.CompanyCash[i]/1000);
        }
	}
	public static void UpdateUserRank() {
		Global gl = SceneLoader.gl;
        for (int i = 0 ; i < gl.TotalPlayerNum ; i++) {
            // Rows 4 to 6 start at 1 for running companies and at TotalPlayerNum + 1 for stopped
            // ones. The pairwise pass skips stopped companies, so they rank below all others.
            for (int j = 0 ; j < 3 ; j++)
				if ( gl.User[i].running==0) {
					gl.UserHistory[i, 4+j, 0] = gl.TotalPlayerNum+1;
				} else {
					gl.UserHistory[i, 4+j, 0] = 1;
				}
        }
		// Each pair of running companies is compared once and the lower one's rank grows by 1, so
		// rank is 1 plus the running rivals that beat it. Ties go to the earlier index. Values 5,
		// 9, 7 give ranks 3, 1, 2.
		for (int i = 0 ; i < gl.TotalPlayerNum-1 ; i++) {
			if ( gl.User[i].running==0) {
				continue;
			}
			for (int j = i+1 ; j < gl.TotalPlayerNum ; j++) {
				if ( gl.User[j].running==0) {
					continue;
				}
				if (gl.CompanyValue[i] < gl.CompanyValue[j]) {
					gl.UserHistory[i,History.CompanyValueRank,0]++;
				} else {
					gl.UserHistory[j,History.CompanyValueRank,0]++;
				}
				// Passenger and cargo ranks compare slot 0 of the history, so UpdateUserHistory
				// must have filled it this turn; company value uses the live CompanyValue.
				if (gl.UserHistory[i,History.PassengerNum,0] < gl.UserHistory[j,History.PassengerNum,0]) {
					gl.UserHistory[i,History.PassengerRank,0]++;
				} else {
					gl.UserHistory[j,History.PassengerRank,0]++;
				}
				if (gl.UserHistory[i,History.CargoTon,0] < gl.UserHistory[j,History.CargoTon,0]) {
					gl.UserHistory[i,History.CargoRank,0]++;
				} else {
					gl.UserHistory[j,History.CargoRank,0]++;
				}
			} 
		}
	}
	public static void CheckAILevelUp() {
		Global gl = SceneLoader.gl;
		// Only indices from PlayerNum up are checked. Each call raises a level by at most 1, up to
		// a cap set by value: 9,000,000 at level 2 becomes 3, then 4 and 5 on later calls, and
		// stays at 5.
		for (int i=gl.PlayerNum ; i < gl.TotalPlayerNum ; i++)
		{
			if (gl.CompanyValue[i] >= 8000000  && gl.User[i].level<5) {
				gl.User[i].level += 1;
			}
			else if (gl.CompanyValue[i] >= 4000000  && gl.User[i].level<4) {
				gl.User[i].level += 1;
			}
			else if (gl.CompanyValue[i] >= 2000000  && gl.User[i].level<3) {
				gl.User[i].level += 1;
			}
			else if (gl.CompanyValue[i] >= 1000000  && gl.User[i].level<2) {
				gl.User[i].level += 1;
			}
		}
	}
	public static void CheckMnACompany() {
		Global gl = SceneLoader.gl;
		int win_idx=0;
		
		// determine winner in AI competetors.
		for (int i=0;i<gl.TotalPlayerNum;i++) {
			// Takes the first company ranked 1 by value in slot 0; with none ranked 1, nothing
			// happens.
			if (gl.UserHistory[i,History.CompanyValueRank,0]==1) {
				win_idx = i;
				
				// farmer AI will appeal for marger
				for (int j=gl.PlayerNum ; j< gl.TotalPlayerNum ; j++) {
					// A running, unflagged AI company worth under a fifth of the leader (below
					// 1,000,000 when the leader holds 5,000,000) gets news 22 for the next turn.
					// It is then flagged with -1 so it is posted only once.
					if( gl.CompanyValue[j] < (gl.CompanyValue[win_idx]*0.2f)  &&
					    gl.User[j].mna_user_idx == 0 &&
					    gl.User[j].running == 1) {
						Info.AddNewNews(22,j,0,0,gl.TurnNum+1);
						gl.User[j].mna_user_idx = -1;
					} 
				}
				break;
			}
		}

	}
	/// <summary>
	/// Folds company mna_user_idx into user_idx and stops the absorbed one; both companies' array
	/// indexes are rebuilt first so later lookups match the current arrays.
	/// </summary>
	public static void MergeCompany(int user_idx, int mna_user_idx) {

		Global gl = SceneLoader.gl;

		gl.ResetPlaneArrayIndex(user_idx);
		gl.ResetRouteArrayIndex(user_idx);
		gl.ResetPlaneArrayIndex(mna_user_idx);
		gl.ResetRouteArrayIndex(mna_user_idx);

		// set owner of airpot
		for (int i=0;i<Global.CityNum;i++)
		{

			// Airport owner is stored as company index plus 1.
			if( gl.AirportInfo[i].own == mna_user_idx+1) {
				gl.AirportInfo[i].own = user_idx+1;
			}

			// copy all facility & service
			if(gl.UserAirport[mna_user_idx,i].owned_slot > 0) {
				// Slots, counters and offices add up without limit; the other facilities are
				// capped at 1 and fuel tanks at 3.
				gl.UserAirport[user_idx,i].owned_slot += gl.UserAirport[mna_user_idx,i].owned_slot;
				gl.UserAirport[user_idx,i].counter += gl.UserAirport[mna_user_idx,i].counter;
				gl.UserAirport[user_idx,i].office += gl.UserAirport[mna_user_idx,i].office;
				
				gl.UserAirport[user_idx,i].lounge += gl.UserAirport[mna_user_idx,i].lounge;
				if(gl.UserAirport[user_idx,i].lounge>1) {
					gl.UserAirport[user_idx,i].lounge=1;
				}
				gl.UserAirport[user_idx,i].fuel_tank += gl.UserAirport[mna_user_idx,i].fuel_tank;
				if(gl.UserAirport[user_idx,i].fuel_tank>3) {
					gl.UserAirport[user_idx,i].fuel_tank=3;
				}
				gl.UserAirport[user_idx,i].mnt_depot += gl.UserAirport[mna_user_idx,i].mnt_depot;
				if(gl.UserAirport[user_idx,i].mnt_depot>1) {
					gl.UserAirport[user_idx,i].mnt_depot=1;
				}
				gl.UserAirport[user_idx,i].warehouse += gl.UserAirport[mna_user_idx,i].warehouse;
				if(gl.UserAirport[user_idx,i].warehouse>1) {
					gl.UserAirport[user_idx,i].warehouse=1;
				}
				gl.UserAirport[user_idx,i].hotel += gl.UserAirport[mna_user_idx,i].hotel;
				if(gl.UserAirport[user_idx,i].hotel>1) {
					gl.UserAirport[user_idx,i].hotel=1;
				}
				gl.UserAirport[user_idx,i].limousine += gl.UserAirport[mna_user_idx,i].limousine;
				if(gl.UserAirport[user_idx,i].limousine>1) {
					gl.UserAirport[user_idx,i].limousine=1;
				}
				gl.UserAirport[user_idx,i].travel_agency += gl.UserAirport[mna_user_idx,i].travel_agency;
				if(gl.UserAirport[user_idx,i].travel_agency>1) {
					gl.UserAirport[user_idx,i].travel_agency=1;
				}
			}
		}

		// update city info
		for (int i=0;i<Global.CityNum;i++) {
			if(gl.UserCity[mna_user_idx,i].exist == 1) {
				// A city new to the absorber takes the absorbed branch, name value and investment
				// fields, with a negative branch raised to 0. A shared city gets branch 1 if the
				// absorbed company had it, and the higher name value.
				if(gl.UserCity[user_idx,i].exist==0){
					gl.UserCity[user_idx,i].exist=1;
					gl.UserCity[user_idx, i].branch = gl.UserCity[mna_user_idx, i].branch;
					gl.UserCity[user_idx,i].name_value = gl.UserCity[mna_user_idx,i].name_value;

					gl.UserCity[user_idx, i].invest_level = gl.UserCity[mna_user_idx, i].invest_level;
					gl.UserCity[user_idx, i].branch_exp = gl.UserCity[mna_user_idx, i].branch_exp;
					gl.UserCity[user_idx, i].invest_cost = gl.UserCity[mna_user_idx, i].invest_cost;

					if(gl.UserCity[user_idx,i].branch<0) {
						gl.UserCity[user_idx,i].branch = 0;
					}
				}
				else {
					if(gl.UserCity[mna_user_idx,i].branch==1) {
						gl.UserCity[user_idx,i].branch=1;
					}
					if(gl.UserCity[mna_user_idx,i].name_value>gl.UserCity[user_idx,i].name_value) {
						gl.UserCity[user_idx,i].name_value=gl.UserCity[mna_user_idx,i].name_value;
					}
				}
			}
		}

		// Copy Plane from succeeded company
		int plane_idx = gl.PlaneNum[user_idx];
		int route_idx = gl.RouteNum[user_idx];

		int max_plane_idx=1;
		// Absorbed ids are shifted to continue after the id of the absorber's last plane and
		// route, or to start at 1 if it has none. A last id of 12 and a first absorbed id of 3
		// give a shift of 10, so ids 3, 4, 5 become 13, 14, 15.
		if (gl.PlaneNum[user_idx]>0) max_plane_idx = gl.Plane[user_idx,gl.PlaneNum[user_idx]-1].idx+1;
		int max_route_idx=1;
		if (gl.RouteNum[user_idx]>0) max_route_idx = gl.Route[user_idx,gl.RouteNum[user_idx]-1].idx+1;

		int diff_plane_idx           = max_plane_idx - gl.Plane[mna_user_idx,0].idx;
		int diff_route_idx         = max_route_idx - gl.Route[mna_user_idx,0].idx;

		for (int j = 0 ; j < gl.PlaneNum[mna_user_idx] ; j++) {

			gl.CopyMnAPlaneData(user_idx,mna_user_idx,plane_idx,j);

			gl.Plane[user_idx,plane_idx].idx += diff_plane_idx;
			if(gl.Plane[user_idx,plane_idx].route_idx>=0) {
				gl.Plane[user_idx,plane_idx].route_idx += diff_route_idx;
			}

			plane_idx++;
			gl.PlaneNum[user_idx]++;
		}
		// Rebuilt here so PlaneArrayIndex can turn the copied planes' shifted ids into array
		// positions in the route loop below.
		gl.ResetPlaneArrayIndex(user_idx);

		// Copy Routes
		int[] svs = new int[4];
        // source CompanyIndex is cabine_service_set defined.
        for (int i=6;i>=1;i--) {
			// Scanning sets 6 down to 1 leaves, for each meal count 0 to 3, the lowest-numbered
			// set with that count.
			if(gl.UserCabinService[user_idx,i].meal_count==0) {
				svs[0] = i;
			}
			else if(gl.UserCabinService[user_idx,i].meal_count==1) {
				svs[1] = i;
			}
			else if(gl.UserCabinService[user_idx,i].meal_count==2) {
				svs[2] = i;
			}
			else if(gl.UserCabinService[user_idx,i].meal_count==3) {
				svs[3] = i;
			}
		}
		for (int i=1;i<4;i++)
		{
			// A meal count with no set borrows the previous count's set: set 2 with 0 meals and
			// set 4 with 2 meals give svs 2, 2, 4, 4.
			if(svs[i]==0) {
				svs[i] = svs[i-1];
			}
		}

		for (int i=0;i<gl.RouteNum[mna_user_idx];i++) {
			int b_found=0;
			int[] _city = new int[2];
			int[] _city_src = new int[2];
			// City pairs are sorted so routes match regardless of direction.
			if(gl.Route[mna_user_idx,i].city[0]<gl.Route[mna_user_idx,i].city[1]) {
				_city_src[0] = gl.Route[mna_user_idx,i].city[0];
				_city_src[1] = gl.Route[mna_user_idx,i].city[1];
			}
			else {
				_city_src[0] = gl.Route[mna_user_idx,i].city[1];
				_city_src[1] = gl.Route[mna_user_idx,i].city[0];
			}
            
			for (int j=0;j<gl.RouteNum[user_idx];j++) {
				if(gl.Route[user_idx,j].city[0]<gl.Route[user_idx,j].city[1]) {
					_city[0] = gl.Route[user_idx,j].city[0];
					_city[1] = gl.Route[user_idx,j].city[1];
				}
				else {
					_city[0] = gl.Route[user_idx,j].city[1];
					_city[1] = gl.Route[user_idx,j].city[0];
				}
				if (_city[0]==_city_src[0] && _city[1]==_city_src[1] &&
				    gl.Route[mna_user_idx,i].classify == gl.Route[user_idx,j].classify) {
					b_found=1;
					if (gl.Route[mna_user_idx,i].stop_over>0 || gl.Route[user_idx,j].stop_over>0) {

						// 아무 작업 안하고, 노선에 미배정처리
						for (int k=0;k<5;k++) {
							if (gl.Route[mna_user_idx,i].plane_idx[k]>0) {
								// Plane ids stored in the absorbed route are unshifted, so
								// diff_plane_idx is added before the PlaneArrayIndex lookup.
								gl.Plane[user_idx,gl.PlaneArrayIndex[user_idx][gl.Route[mna_user_idx,i].plane_idx[k] + diff_plane_idx]].route_idx=-1;
							}
						}
					}
					else {
						int sidx=0;
						int added_use_slot=0;
						for (int k=0;k<5;k++) {
							// Absorbed planes fill the absorber's empty slots (negative id) in
							// order, stopping at the first absorbed slot without a plane. Each
							// placed plane adds its GetMaxSchedule at its speed.
							if(gl.Route[user_idx,j].plane_idx[k]<0 && gl.Route[mna_user_idx,i].plane_idx[sidx] > 0)
							{
								gl.Route[user_idx,j].plane_idx[k] = gl.Route[mna_user_idx,i].plane_idx[sidx] + diff_plane_idx;
								int _pidx = gl.PlaneArrayIndex[user_idx][gl.Route[mna_user_idx,i].plane_idx[sidx] + diff_plane_idx];
								gl.Plane[user_idx,_pidx].route_idx = gl.Route[user_idx,j].idx;
								added_use_slot += gl.GetMaxSchedule(_city[0],_city[1],
								                                    gl.Plane[user_idx,_pidx].speed);
								sidx++;
							}
						}
						for (int k=sidx;k<5;k++) {
							if (gl.Route[mna_user_idx,i].plane_idx[k] > 0) {
								gl.Plane[user_idx,gl.PlaneArrayIndex[user_idx][gl.Route[mna_user_idx,i].plane_idx[k] + diff_plane_idx]].route_idx=-1;
							}
						}

						int free_slot0 = gl.UserAirport[user_idx,_city[0]].owned_slot -
							gl.UserAirport[user_idx,_city[0]].used_slot;
						int free_slot1 = gl.UserAirport[user_idx,_city[1]].owned_slot -
							gl.UserAirport[user_idx,_city[1]].used_slot;

						// Added flights are capped by the absorbed route's schedule and by free
						// slots at both airports: 14 possible, schedule 10 and free slots 8 and 12
						// give 8.
						if(added_use_slot>gl.Route[mna_user_idx,i].schedule) {
							added_use_slot = gl.Route[mna_user_idx,i].schedule;
						}

						if(added_use_slot > free_slot0) {
							added_use_slot = free_slot0;
						}
						if(added_use_slot > free_slot1) {
							added_use_slot = free_slot1;
						}
						gl.UserAirport[user_idx,_city[0]].used_slot+=added_use_slot;
						gl.UserAirport[user_idx,_city[1]].used_slot+=added_use_slot;

						gl.Route[user_idx,j].schedule += added_use_slot;
					}
					break;
				}
			}
			
			if (b_found==0) {
				// check duplicated with other stop-over flight
				if(gl.Route[mna_user_idx,i].stop_over>0) {
					int _src_idx;
					// A leg with stop_over 1 pairs with the next route and any other with the
					// previous one. If the absorber already flies the paired leg's cities and
					// class, this leg is dropped like a match.
					if(gl.Route[mna_user_idx,i].stop_over==1) {
						_src_idx = i+1;
					} else {
						_src_idx = i-1;
					}					
					int[] _city0 = new int[2];
					int[] _city1 = new int[2];
					if(gl.Route[mna_user_idx,_src_idx].city[0]<gl.Route[mna_user_idx,_src_idx].city[1]) {
						_city0[0] = gl.Route[mna_user_idx,_src_idx].city[0];
						_city0[1] = gl.Route[mna_user_idx,_src_idx].city[1];
					}
					else {
						_city0[0] = gl.Route[mna_user_idx,_src_idx].city[1];
						_city0[1] = gl.Route[mna_user_idx,_src_idx].city[0];
					}
					
					for (int j=0;j<gl.RouteNum[user_idx];j++) {
						if(gl.Route[user_idx,j].city[0]<gl.Route[user_idx,j].city[1]) {
							_city1[0] = gl.Route[user_idx,j].city[0];
							_city1[1] = gl.Route[user_idx,j].city[1];
						}
						else {
							_city1[0] = gl.Route[user_idx,j].city[1];
							_city1[1] = gl.Route[user_idx,j].city[0];
						}
						if (_city1[0]==_city0[0] && _city1[1]==_city0[1] &&
						    gl.Route[mna_user_idx,_src_idx].classify == gl.Route[user_idx,j].classify) {
							b_found=1;
							break;
						}						
					}
				}
				if(b_found==0) {
					// schedule planned not claimed
					gl.UserAirport[user_idx,gl.Route[mna_user_idx,i].city[0]].used_slot+= gl.Route[mna_user_idx,i].schedule;
					gl.UserAirport[user_idx,gl.Route[mna_user_idx,i].city[1]].used_slot+= gl.Route[mna_user_idx,i].schedule;
					
					// A copied route keeps its full schedule, added to both airports' used slots
					// without a free-slot cap. It takes the next free route position with shifted
					// ids.
					gl.CopyMnARouteData(user_idx,mna_user_idx,route_idx,i);
					gl.Route[user_idx,route_idx].idx += diff_route_idx;
					for (int j=0;j<5;j++) {
						if(gl.Route[user_idx,route_idx].plane_idx[j]>0) {
							gl.Route[user_idx,route_idx].plane_idx[j] += diff_plane_idx;
						}
					}

					int s_idx=0;
					int _dist = gl.GetDistance(gl.Route[user_idx,route_idx].city[0],gl.Route[user_idx,route_idx].city[1]);
					// The service set is picked by distance: above 10000 uses the 3-meal set,
					// above 5000 the 2-meal, above 500 the 1-meal, else the 0-meal; 6000 picks
					// svs[2].
					if (_dist>10000) {
						s_idx=svs[3];
					} else if( _dist > 5000) {					
						s_idx=svs[2];
					} else if( _dist > 500) {
						s_idx=svs[1];
					} else {
						s_idx=svs[0];
					}

					gl.Route[user_idx,route_idx].cabin_service_set = s_idx;
					gl.Route[user_idx,route_idx].service_satisfaction =
						gl.getServiceSatisfaction( gl.Route[user_idx,route_idx].city[0],
						                          gl.Route[user_idx,route_idx].city[1],user_idx,s_idx);
					
					route_idx++;

				}
				else {
					for (int k=0;k<5;k++) {
						if (gl.Route[mna_user_idx,i].plane_idx[k] > 0) {
							gl.Plane[user_idx,gl.PlaneArrayIndex[user_idx][gl.Route[mna_user_idx,i].plane_idx[k] + diff_plane_idx]].route_idx=-1;
						}
					}
				}
			}

		}

		// The absorbed company is stopped and emptied and its cash is added. Indexes, competitor
		// routes and ranks are then refreshed, and UpdateUserRank ranks the stopped company last.
		gl.RouteNum[user_idx] = route_idx;
		gl.User[mna_user_idx].running = 0;
		gl.User[mna_user_idx].mna_user_idx = 0;
		gl.RouteNum[mna_user_idx] = 0;
		gl.PlaneNum[mna_user_idx] = 0;
		gl.CompanyCash[user_idx] = gl.CompanyCash[user_idx]+ gl.CompanyCash[mna_user_idx];

		gl.ResetPlaneArrayIndex(user_idx);
		gl.ResetRouteArrayIndex(user_idx);
		Route.FindCompetitorRoute();
		User.UpdateUserRank();

	}
}
