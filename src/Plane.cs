/*
 * Runs per-turn upkeep of every company's aircraft, held in the shared Global object reached
 * through SceneLoader.gl. Each route entry keeps up to five plane ids in plane_idx, packed to the
 * front and padded with -1. Each plane points back through route_idx, where -1 means unassigned.
 * The Check methods repair mismatches between these two sides, the Update methods age delivered
 * planes and advance orders, and ProcessLifetimeEndPlane sells and compacts expired planes.
 * ProcessPlaneExchange swaps worn planes for idle ones for company 0, and MakePlaneAccident
 * crashes a random over-age plane. Companies whose running is 0 are skipped except where noted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds only static methods, so the component needs no instance state.
/// </summary>
public class Plane : MonoBehaviour {
	/// <summary>
	/// Drops plane ids from route slots when getPlaneArrayIndex returns -1 for them.
	/// </summary>
	public static void CheckPlaneExist()
	{
		Global gl = SceneLoader.gl;
		for(int i=0;i<gl.TotalPlayerNum;i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0;j<gl.RouteNum[i];j++)
			{
				for(int k=0;k<5;k++)
				{
					if(gl.Route[i,j].plane_idx[k]>0)
					{
						int t=gl.getPlaneArrayIndex(i,gl.Route[i,j].plane_idx[k]);

						if(t==-1)
						{
							Debug.Log(gl.TurnNum+"turn  -- Plane not exist : "+gl.CompanyName[i]+"  route_idx:"+gl.Route[i,j].idx
								+"  plane_idx:"+gl.Route[i,j].plane_idx[k]);
							Debug.Log(i+"route array index = "+j+", "+gl.City[gl.Route[i,j].city[0]].name+" - "+gl.City[gl.Route[i,j].city[1]].name);

							// Shifts the later slots left over the missing id so the list stays
							// packed, then pads the last slot with -1.
							for(int l=k;l<4;l++)
								gl.Route[i,j].plane_idx[l]=gl.Route[i,j].plane_idx[l+1];

							gl.Route[i,j].plane_idx[4]=-1;

							// Re-examines the same slot, which now holds the shifted-in id. The
							// loop ends because the -1 padding fails the > 0 test.
							k--;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A route with stop_over 1 is the first leg of a pair whose second leg sits at the next array
	/// index j+1. The second leg is forced to copy the first leg's schedule and plane ids.
	/// </summary>
	public static void CheckStopoverRoute()
	{
		Global gl = SceneLoader.gl;

		for(int i=0;i<gl.TotalPlayerNum;i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0;j<gl.RouteNum[i];j++)
			{
				if(gl.Route[i,j].stop_over==1)
				{
					if(gl.Route[i,j].schedule!=gl.Route[i,j+1].schedule)
						gl.Route[i,j+1].schedule=gl.Route[i,j].schedule;

					for(int k=0;k<5;k++)
					{
						// Only filled slots of the first leg are copied, so an extra id left in
						// the second leg past the first leg's last plane stays.
						if(gl.Route[i,j].plane_idx[k]>0 && gl.Route[i,j].plane_idx[k]!=gl.Route[i,j+1].plane_idx[k])
						{
							Debug.Log(gl.TurnNum+" turn -- Stop over route plane mismatch : "+gl.CompanyName[i]+"  route_idx:"+gl.Route[i,j].idx
								+"  plane_idx:"+gl.Route[i,j].plane_idx[k]+"/"+gl.Route[i,j+1].plane_idx[k]);
							gl.Route[i,j+1].plane_idx[k]=gl.Route[i,j].plane_idx[k];
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Finds plane ids counted more than once within one company and keeps each such plane on the
	/// first route that lists it.
	/// </summary>
	public static void CheckPlaneDoubleUse()
	{
		Global gl = SceneLoader.gl;

		// Maps plane id to the number of route slots holding it. It is cleared for each company
		// because plane ids are only compared within one company.
		System.Collections.Generic.Dictionary<int,int> check_double = new System.Collections.Generic.Dictionary<int, int>();

		for(int i=0;i<gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running==0)
				continue;

			check_double.Clear();
			for(int j=0;j<gl.RouteNum[i];j++)
			{
				// Entries with stop_over of 2 or more are not counted, so a plane listed on a
				// stopover's paired entries is not seen twice.
				if(gl.Route[i,j].stop_over<2)
				{
					for(int k=0;k<5;k++)
					{
						if(gl.Route[i,j].plane_idx[k]>0)
						{
							if(check_double.ContainsKey(gl.Route[i,j].plane_idx[k]))
								check_double[gl.Route[i,j].plane_idx[k]]++;
							else
								check_double[gl.Route[i,j].plane_idx[k]]=1;
						}
					}
				}
			}

			foreach(KeyValuePair<int, int> item in check_double)
			{
			    if(item.Value>1)
				{
					Debug.Log(gl.TurnNum+"turn  -- Plane duplicated use : "+gl.CompanyName[i]+"  "+item.Value);

					// tmp counts how often this id has been met in the scan, and index keeps the
					// idx of the first route holding it. For example, if plane 7 sits on routes 12
					// and 15, route 12 keeps it and it is removed from route 15.
					int tmp=0;
					int index=0;
					for(int j=0;j<gl.RouteNum[i];j++)
					{
						for(int k=0;k<5;k++)
						{
							if(gl.Route[i,j].plane_idx[k]==item.Key)
							{
								Debug.Log(gl.City[gl.Route[i,j].city[0]].name+" - "+gl.City[gl.Route[i,j].city[1]].name);
								tmp++;

								if(tmp==1)
									index=gl.Route[i,j].idx;
								
								if(tmp>1)
								{
									for(int l=k;l<4;l++)
										gl.Route[i,j].plane_idx[l]=gl.Route[i,j].plane_idx[l+1];

									gl.Route[i,j].plane_idx[4]=-1;
								}
							}
						}

						// Runs after every route in the scan, so the plane's route_idx ends as the
						// idx of the first route that lists it.
						gl.Plane[i,gl.PlaneArrayIndex[i][item.Key]].route_idx=index;
					}
				}
			}
		}
	}


	/// <summary>
	/// Reverse check of CheckPlaneExist. A plane that claims a route is freed when that route
	/// cannot be found or does not list it.
	/// </summary>
	public static void CheckPlaneDangling()
	{
		Global gl = SceneLoader.gl;
		int flag, arr_route_idx;
		
		for(int i=0;i<gl.TotalPlayerNum;i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0;j<gl.PlaneNum[i];j++)
			{
				if(gl.Plane[i,j].route_idx>0)//비행기라우트idx가 0보다크면
				{
					flag=0;

					// getRouteArrayIndex maps a route idx to its array position. A negative result
					// leaves flag at 0, so the plane is freed.
					arr_route_idx=gl.getRouteArrayIndex(i,gl.Plane[i,j].route_idx);
					if(arr_route_idx>=0)
					{
						for(int k=0;k<5;k++)
						{
							if(gl.Route[i,arr_route_idx].plane_idx[k]>0 && gl.Route[i,arr_route_idx].plane_idx[k]==gl.Plane[i,j].idx)
							{
								flag=1;
								break;
							}
						}
					}

					if(flag==0)
					{
						Debug.Log(gl.TurnNum+" turn -- Plane dangling : "+arr_route_idx+"(route_idx)"+gl.CompanyName[i]+"  plane_idx:"+gl.Plane[i,j].idx+" plane array index = "+j
							+ "  plane's route_idx:"+gl.Plane[i,j].route_idx );

						gl.Plane[i,j].route_idx=-1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes each plane listed on a route point back at that route. The route side wins, which is
	/// the opposite direction to CheckPlaneDangling.
	/// </summary>
	public static void CheckPlaneWrongAssign()
	{
		Global gl = SceneLoader.gl;
		int arr_plane_idx;
		for(int i=0;i<gl.TotalPlayerNum;i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0;j<gl.RouteNum[i];j++)
			{
				if(gl.Route[i,j].stop_over<2)
				{
					for(int k=0;k<5;k++)
					{
						if(gl.Route[i,j].plane_idx[k]>0)
						{
							// PlaneArrayIndex maps a plane id to its array position in Plane for
							// this company.
							arr_plane_idx=gl.PlaneArrayIndex[i][gl.Route[i,j].plane_idx[k]];

							if(gl.Plane[i,arr_plane_idx].route_idx!=gl.Route[i,j].idx)
							{
								Debug.Log(gl.TurnNum+" turn -- 루트에 할당된 비행기가 비행기어레이에 루트정보가 잘못 되어있는 경우 : "+j+"(route_idx)"+gl.CompanyName[i]+"  plane_idx:"+gl.Plane[i,arr_plane_idx].idx+" plane array index = "+arr_plane_idx
									+ "  plane's route_idx:"+gl.Plane[i,arr_plane_idx].route_idx );
								gl.Plane[i,arr_plane_idx].route_idx=gl.Route[i,j].idx;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes planes whose cargo or passenger kind differs from the route's classify. It frees
	/// them as well.
	/// </summary>
	public static void CheckPlaneClassifyInRoute()
	{
		Global gl = SceneLoader.gl;
		for(int i=0;i<gl.TotalPlayerNum;i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0;j<gl.RouteNum[i];j++)
			{
				for(int k=0;k<5;k++)
				{
					if(gl.Route[i,j].plane_idx[k]>0)
					{
						int arr_plane_idx=gl.getPlaneArrayIndex(i,gl.Route[i,j].plane_idx[k]);
						if( arr_plane_idx>=0)
						{
							int plane_classify;
							// A model with classnum > 0 maps to 0 and one with classnum 0 maps to
							// 1. checkFareUnit treats classify 1 as the cargo case.
							if(gl.PlaneInfo[gl.Plane[i,arr_plane_idx].model].classnum>0)
								plane_classify=0;
							else
								plane_classify=1;

							if(gl.Route[i,j].classify!=plane_classify)
							{
								for(int l=k;l<4;l++)
									gl.Route[i,j].plane_idx[l]=gl.Route[i,j].plane_idx[l+1];

								gl.Route[i,j].plane_idx[4]=-1;
								gl.Plane[i,arr_plane_idx].route_idx=-1;
								// Same slot again after the left shift, as in CheckPlaneExist.
								k--;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Posts news types 0, 1 and 2 on the exact turns when a model reaches time_test,
	/// time_production and time_prod_end.
	/// </summary>
	public static void SearchNewAirplane()
	{
		Global gl = SceneLoader.gl;

		for(int i=0; i<Global.PlaneModelNum; i++)
		{
			if(gl.PlaneInfo[i].time_test==gl.TurnNum)
				Info.AddNewNews(0,i,0,0,gl.TurnNum);

			if(gl.PlaneInfo[i].time_production==gl.TurnNum)
				Info.AddNewNews(1,i,0,0,gl.TurnNum);

			if(gl.PlaneInfo[i].time_prod_end==gl.TurnNum)
				Info.AddNewNews(2,i,0,0,gl.TurnNum);
		}
	}

	/// <summary>
	/// Lowers satisfaction and book value of delivered planes (order_status 0) and totals this
	/// turn's depreciation per company.
	/// </summary>
	public static void UpdatePlaneSatisfactionAndValue()
	{
		Global gl = SceneLoader.gl;

		for(int i=0; i<gl.TotalPlayerNum; i++)
		{
			// Reset before the running check, so stopped companies also report zero depreciation.
			gl.UserHistory[i,History.DepreciationExp,0]=0;
			if(gl.User[i].running==0)
				continue;

			for(int j=0; j<gl.PlaneNum[i]; j++)
			{
				if(gl.Plane[i,j].order_status==0)
				{
					// Satisfaction drops by 5 each turn but never below 50.
					gl.Plane[i,j].satisfaction-=5;

					if(gl.Plane[i,j].satisfaction<50)
						gl.Plane[i,j].satisfaction=50;

					if(gl.Plane[i,j].route_idx>0)
					{
						// Depreciation only runs while value exceeds 1% of the list price. One
						// step may take the value below that floor.
						if(gl.Plane[i,j].value>gl.PlaneInfo[gl.Plane[i,j].model].price*0.01f)
						{
							// An assigned plane loses 0.41% of price, rounded. For a price of
							// 100000 that is (int)(410 + 0.5) = 410 per turn.
							int tmp=(int)(gl.PlaneInfo[gl.Plane[i,j].model].price*0.0041f+0.5f);
							gl.Plane[i,j].value-=tmp;
							gl.UserHistory[i,History.DepreciationExp,0]+=tmp;
						}
					}
					else
					{
						if(gl.Plane[i,j].value>gl.PlaneInfo[gl.Plane[i,j].model].price*0.01f)
						{
							// An idle plane loses 0.1% of price. For a price of 100000 that is 100
							// per turn.
							int tmp=(int)(gl.PlaneInfo[gl.Plane[i,j].model].price*0.001f+0.5f);
							gl.Plane[i,j].value-=tmp;
							gl.UserHistory[i,History.DepreciationExp,0]+=tmp;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Ages delivered planes by 10 per turn on a route and 3 when idle. Aging stops once
	/// lifetime_left reaches -600, the value at which ProcessLifetimeEndPlane retires a plane.
	/// </summary>
	public static void UpdatePlaneLifetime()
	{
		Global gl = SceneLoader.gl;

		for(int i=0; i<gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0; j<gl.PlaneNum[i]; j++)
			{
				if(gl.Plane[i,j].lifetime_left>-600 && gl.Plane[i,j].order_status==0)
				{
					if(gl.Plane[i,j].route_idx>0)
						gl.Plane[i,j].lifetime_left-=10;
					else
						gl.Plane[i,j].lifetime_left-=3;
				}
			}
		}
	}

	/// <summary>
	/// Counts down order_status of ordered planes, where 0 means delivered.
	/// </summary>
	public static void UpdatePlaneOrderStatus()
	{
		Global gl = SceneLoader.gl;

		for(int i=0; i<gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0; j<gl.PlaneNum[i]; j++)
			{
				if(gl.Plane[i,j].order_status>0)
				{
					gl.Plane[i,j].order_status-=1;

					// For company 0, reaching 1 raises a delivery alarm for next turn and then
					// sets the status straight to 0. Other companies pass through 1 and reach 0 a
					// turn later.
					if( i==0 && gl.Plane[i,j].order_status==1)
					{
						if(gl.Alarm.Count==0)
							Info.AddNewAlarm(18,gl.Plane[i,j].model,1,0,gl.TurnNum+1);
						else
						{
							bool merged=false; 
							// k is declared outside the loop so that after break it still indexes
							// the matching alarm.
							int k=0;
							for(k=0;k<gl.Alarm.Count;k++)
							{
								if(gl.Alarm[k].msg_index==18 && gl.Alarm[k].arg[0]==gl.Plane[i,j].model && gl.Alarm[k].turn==gl.TurnNum+1 )
								{
									merged=true;
									break;
								}
							}

							// Alarms for the same model and turn are merged by counting planes in
							// arg[1] instead of adding a new alarm.
							if(merged)
								gl.Alarm[k].arg[1]+=1;
							else
								Info.AddNewAlarm(18,gl.Plane[i,j].model,1,0,gl.TurnNum+1);
						}

						gl.Plane[i,j].order_status=0;
					}
				}
			}
		}
	}


	/// <summary>
	/// Retires planes past their lifetime: it removes them from routes, credits 60% of value as
	/// cash, and deletes them from the Plane array.
	/// </summary>
	public static void ProcessLifetimeEndPlane()
	{
		Global gl = SceneLoader.gl;

		for(int i=0; i<gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running==0)
				continue;

			// Walks backward because deleting shifts later planes down by one. Those planes have
			// already been visited, so none is skipped.
			for(int j=gl.PlaneNum[i]-1; j>=0; j--)
			{
				// The hard end of life: lifetime_left at or below -600 on a plane that holds a
				// route index.
				if(gl.Plane[i,j].lifetime_left<=-600 && gl.Plane[i,j].route_idx>=0)//lifetime left -600
				{
					int arr_route_idx=gl.getRouteArrayIndex(i,gl.Plane[i,j].route_idx);
					gl.Plane[i,j].route_idx=-1;

					for(int k=0;k<5;k++)
					{
						if(gl.Route[i,arr_route_idx].plane_idx[k]==gl.Plane[i,j].idx)
						{
							for(int l=k;l<4;l++)
								gl.Route[i,arr_route_idx].plane_idx[l]=gl.Route[i,arr_route_idx].plane_idx[l+1];

							gl.Route[i,arr_route_idx].plane_idx[4]=-1;
							break;
						}
					}

					// Recomputes the route's maximum schedule from the planes still packed in it.
					// It adds each plane's max schedule plus one and stops at the first -1.
					int total_ava_schedule=0;
					for(int k=0;k<5;k++)
					{
						if(gl.Route[i,arr_route_idx].plane_idx[k]>=0)
						{
							if(gl.Route[i,arr_route_idx].stop_over==0)
								total_ava_schedule+=gl.GetMaxSchedule(	gl.Route[i,arr_route_idx].city[0],
																	gl.Route[i,arr_route_idx].city[1],
																	gl.PlaneInfo[ gl.Plane[i,gl.PlaneArrayIndex[i][gl.Route[i,arr_route_idx].plane_idx[k]]].model ].speed)+1;
							else if(gl.Route[i,arr_route_idx].stop_over==1)
								total_ava_schedule+=gl.GetMaxScheduleStopOver(	gl.Route[i,arr_route_idx].city[0],
																			gl.Route[i,arr_route_idx].city[1],
																			gl.Route[i,arr_route_idx+1].city[1],
																			gl.PlaneInfo[ gl.Plane[i,gl.PlaneArrayIndex[i][gl.Route[i,arr_route_idx].plane_idx[k]]].model ].speed)+1;
						}
						else
							break;
					}

					// The schedule is only lowered to the new maximum, never raised.
					if( gl.Route[i,arr_route_idx].schedule > total_ava_schedule )
						gl.Route[i,arr_route_idx].schedule=total_ava_schedule;
						
					// For a stopover pair, removes the plane from the second leg at j+1 as well
					// and copies the first leg's schedule to it.
					if(gl.Route[i,arr_route_idx].stop_over==1)
					{
						arr_route_idx++;

						for(int k=0;k<5;k++)
						{
							if(gl.Route[i,arr_route_idx].plane_idx[k]==gl.Plane[i,j].idx)
							{
								for(int l=k;l<4;l++)
									gl.Route[i,arr_route_idx].plane_idx[l]=gl.Route[i,arr_route_idx].plane_idx[l+1];

								gl.Route[i,arr_route_idx].plane_idx[4]=-1;
								break;
							}
						}
				
						gl.Route[i,arr_route_idx].schedule=gl.Route[i,arr_route_idx-1].schedule;
					}

					// Alarms go only to indexes below PlayerNum, which the code marks as players.
					if(i<gl.PlayerNum)//플레이어이면
						Info.AddNewAlarm(6,gl.Plane[i,j].model,0,0,gl.TurnNum);//6

					// Sale income is 60% of book value. For a value of 50000, cash and
					// sellplane_income rise by 30000.
					gl.CompanyCash[i]+=(int)(gl.Plane[i,j].value*0.6f);
					gl.User[i].sellplane_income+=(int)(gl.Plane[i,j].value*0.6f);
							
					// Deletes the plane by copying each later plane one slot down, then shrinks
					// the count.
					for(int k=j;k<gl.PlaneNum[i]-1;k++)
						gl.CopyPlaneData(i,k,k+1);
								
					gl.PlaneNum[i]-=1;
				}
				else if(gl.Plane[i,j].lifetime_left<=0)
				{
					if(gl.Plane[i,j].route_idx<0)
					{
						// A value of 1 is what MakePlaneAccident sets on a crashed plane, so such
						// a plane is deleted without sale income.
						if(gl.Plane[i,j].value!=1)
						{
							if(i<gl.PlayerNum)//플레이어이면
								Info.AddNewAlarm(3,gl.Plane[i,j].model,0,0,gl.TurnNum);

							gl.CompanyCash[i]+=(int)(gl.Plane[i,j].value*0.6f);
							gl.User[i].sellplane_income+=(int)(gl.Plane[i,j].value*0.6f);
						}
								
						for(int k=j;k<gl.PlaneNum[i]-1;k++)
							gl.CopyPlaneData(i,k,k+1);

						gl.PlaneNum[i]-=1;
					}
					else
					{
						// A plane still on a route is only warned about and stays.
						if(i<gl.PlayerNum)//플레이어이면
							Info.AddNewAlarm(2,gl.Plane[i,j].model,0,0,gl.TurnNum);
					}
				}
			}
		}
	}

	/// <summary>
	/// Warns players when lifetime_left falls into (90, 100]. A plane losing 10 per turn hits this
	/// range once. An idle plane losing 3 per turn can hit it on several turns.
	/// </summary>
	public static void MakePlaneAlarm()
	{
		Global gl = SceneLoader.gl;

		for(int i=0; i<gl.PlayerNum; i++)
		{
			if(gl.User[i].running==0)
				continue;

			for(int j=0; j<gl.PlaneNum[i]; j++)
			{
				if(gl.Plane[i,j].lifetime_left<=100 && gl.Plane[i,j].lifetime_left>90)
					Info.AddNewAlarm(1,gl.Plane[i,j].model,0,0,gl.TurnNum);
			}
		}
	}

	/// <summary>
	/// Keeps a route's per-class fares consistent with the planes on it. Fares for classes no plane
	/// offers are set to 0, and the rest are clamped around a base fare.
	/// </summary>
	public static void checkFareUnit(int user_idx, int route_idx)
	{
		Global gl = SceneLoader.gl;

		if(gl.Route[user_idx,route_idx].classify==1)//화물
		{
			gl.Route[user_idx,route_idx].fare[1]=0;
			gl.Route[user_idx,route_idx].fare[2]=0;
		}
		else// 혼합, 여객
		{
			// have_seat[c] becomes 1 when any plane on the route has seats in class c.
			int[] have_seat=new int[3];
			
			have_seat[0]=0;
			have_seat[1]=0;
			have_seat[2]=0;
			for(int i=0;i<5;i++)//find seat_num > 0
			{
				if(gl.Route[user_idx,route_idx].plane_idx[i]>0)
				{
					int arr_plane_idx=gl.PlaneArrayIndex[user_idx][gl.Route[user_idx,route_idx].plane_idx[i] ];

					if(arr_plane_idx>=0)
					{
						for(int j=0;j<3;j++)
						{
							if(gl.Plane[user_idx,arr_plane_idx].seat_num[j]>0)
								have_seat[j]=1;
						}
					}
				}
			}

			// Multipliers of the base fare for classes 0, 1 and 2.
			float[] fare_unit=new float[3];
			fare_unit[0]=1;
			fare_unit[1]=2.5f;
			fare_unit[2]=5;

			int f_tmp=gl.GetBasicFare(gl.Route[user_idx,route_idx].city[0],gl.Route[user_idx,route_idx].city[1],gl.Route[user_idx,route_idx].classify );
			int basic_fare_1;
			// Reads the plane in slot 0 without checking it, so the route is expected to hold at
			// least one plane. Model 106 scales the base fare by 2.5.
			if(gl.Plane[user_idx,gl.PlaneArrayIndex[user_idx][ gl.Route[user_idx,route_idx].plane_idx[0] ] ].model==106)//500
				basic_fare_1=(int)(f_tmp*2.5f);
			else//787
				basic_fare_1=f_tmp;

			for(int i=0;i<3;i++)
			{
				if(have_seat[i]==0)//좌석이 없는 경우
				{
					gl.Route[user_idx,route_idx].fare[i]=0;
				}
				else// 좌석이 있는 경우
				{
					float basic_fare= basic_fare_1*fare_unit[i];//-> 단가 * 좌석비율 = 해당 좌석요금

					// Clamps the fare to [(int)(b*0.6)-1, (int)(b*1.4)+1]. With a base of 100,
					// class 1 gives b = 250 and a range of 149 to 351.
					if( gl.Route[user_idx,route_idx].fare[i] > (int)(basic_fare*1.4f)+1 )
						gl.Route[user_idx,route_idx].fare[i]=(int)(basic_fare*1.4f)+1;
					if( gl.Route[user_idx,route_idx].fare[i] < (int)(basic_fare*0.6f)-1 )
						gl.Route[user_idx,route_idx].fare[i]=(int)(basic_fare*0.6f)-1;
				}
			}
		}
	}

	/// <summary>
	/// Auto-replaces company 0's worn planes on routes with idle newer ones, using the thresholds
	/// from SetAutoChangeNewPlaneLife, SetAutoChangePreviousPlaneLife and
	/// SetAutoChangeNewPlaneSize.
	/// </summary>
	public static void ProcessPlaneExchange()
	{
		Global gl = g.gl;

		// Fixed 6000-entry buffers hold Plane array positions of candidates. distance runs
		// parallel to old_plane_arr_idx.
		int[] new_plane_arr_idx=new int[6000];
		int[] old_plane_arr_idx=new int[6000];
		int[] distance=new int[6000];

		int user_idx=0;

		int new_plane_num=0;
		int old_plane_num=0;
		
		int idx=0;
		for(int j=0;j<gl.PlaneNum[user_idx];j++)
		{
			// Replacement candidates are delivered, idle planes with at least the configured
			// remaining lifetime.
			if(gl.Plane[user_idx,j].lifetime_left>=gl.SetAutoChangeNewPlaneLife && gl.Plane[user_idx,j].route_idx<0 && gl.Plane[user_idx,j].order_status==0 )
			{
				new_plane_arr_idx[new_plane_num]=j;
				new_plane_num++;
			}

			// Planes to replace are delivered, assigned planes at or below the configured
			// lifetime. Their distance is the longer leg of a stopover pair.
			if(gl.Plane[user_idx,j].lifetime_left<=gl.SetAutoChangePreviousPlaneLife && gl.Plane[user_idx,j].route_idx>=0 && gl.Plane[user_idx,j].order_status==0 )
			{
				int route_idx_tmp=gl.RouteArrayIndex[user_idx][ gl.Plane[user_idx,j].route_idx];

				if(gl.Route[user_idx,route_idx_tmp].stop_over==1)
				{
					int distance1=gl.GetDistance( gl.Route[user_idx,route_idx_tmp].city[0], gl.Route[user_idx,route_idx_tmp].city[1]);
					int distance2=gl.GetDistance( gl.Route[user_idx,route_idx_tmp+1].city[0], gl.Route[user_idx,route_idx_tmp+1].city[1]);

					if(distance1>distance2)
						distance[idx]=distance1;
					else
						distance[idx]=distance2;
				}
				else
					distance[idx]=gl.GetDistance( gl.Route[user_idx,route_idx_tmp].city[0], gl.Route[user_idx,route_idx_tmp].city[1]);

				old_plane_arr_idx[idx]=j;
				old_plane_num++;
				idx++;
			}
		}

		if(new_plane_num==0 || old_plane_num==0)
			return;

		// Sorts the planes to replace by distance, longest first, so long routes pick replacements
		// first.
		for(int i=0;i<old_plane_num-1;i++)
		{
			for(int j=i+1;j<old_plane_num;j++)
			{
				if(distance[i]<distance[j])
				{
					int tmp=distance[i];
					distance[i]=distance[j];
					distance[j]=tmp;

					tmp=old_plane_arr_idx[i];
					old_plane_arr_idx[i]=old_plane_arr_idx[j];
					old_plane_arr_idx[j]=tmp;
				}
			}
		}
		//값이 큰것부터 sorting

		for(int percentage=0;percentage<gl.SetAutoChangeNewPlaneSize;percentage+=10)
		{
			float percent=percentage*0.01f;

			for(int i=0;i<old_plane_num;i++)
			{
				// -1 marks a plane already paired in an earlier pass.
				if(old_plane_arr_idx[i]==-1)
					continue;

				int model_old=gl.Plane[user_idx,old_plane_arr_idx[i] ].model;

				for(int j=0;j<new_plane_num;j++)
				{
					if(new_plane_arr_idx[j]==-1)
						continue;

					int model_new=gl.Plane[user_idx,new_plane_arr_idx[j] ].model;

					// Skips pairs where one model carries passengers (classnum > 0) and the other
					// does not.
					if( gl.PlaneInfo[model_old].classnum==0 && gl.PlaneInfo[model_new].classnum>0 || gl.PlaneInfo[model_old].classnum>0 && gl.PlaneInfo[model_new].classnum==0 )//화물,혼합,여객이 서로 다른경우
						continue;

					int route_idx_old=gl.RouteArrayIndex[user_idx][ gl.Plane[user_idx,old_plane_arr_idx[i]].route_idx];

					if( gl.Route[user_idx,route_idx_old].stop_over>0 && gl.PlaneInfo[model_new].flight_range<7500)//경유이고 비행기항속이 7500미만을 필터링한다.
						continue;

					// Payload window: with an old payload of 20000 and a 10% pass, the new payload
					// must be 18000 to 22000.
					if(	gl.PlaneInfo[model_new].max_payload<=gl.PlaneInfo[model_old].max_payload*(1+percent) &&
						gl.PlaneInfo[model_new].max_payload>=gl.PlaneInfo[model_old].max_payload*(1.0-percent)	)//기체 적재량 검사
					{
						int distance1=gl.GetDistance( gl.Route[user_idx,route_idx_old].city[0], gl.Route[user_idx,route_idx_old].city[1]);
						int distance2=0;
						if(gl.Route[user_idx,route_idx_old].stop_over==1)
							distance2=gl.GetDistance( gl.Route[user_idx,route_idx_old+1].city[0], gl.Route[user_idx,route_idx_old+1].city[1]);

						// The new plane's own flight_range must cover each leg. distance2 stays 0
						// when there is no second leg.
						if(	gl.Plane[user_idx,new_plane_arr_idx[j] ].flight_range>=distance1 && gl.Plane[user_idx,new_plane_arr_idx[j] ].flight_range>=distance2) //항속거리 검사
						{
							gl.Plane[user_idx,new_plane_arr_idx[j] ].route_idx=gl.Plane[user_idx,old_plane_arr_idx[i] ].route_idx;
							gl.Plane[user_idx,old_plane_arr_idx[i] ].route_idx=-1;

							// Swaps the id in the same slot, and on a stopover in the same slot of
							// the paired leg.
							for(int k=0;k<5;k++)//ver2 비행기 번호 잘못글어 가는 거 바로잡기
							{
								if(gl.Route[user_idx,route_idx_old].plane_idx[k]==gl.Plane[user_idx,old_plane_arr_idx[i]].idx )
								{
									gl.Route[user_idx,route_idx_old].plane_idx[k]=gl.Plane[user_idx,new_plane_arr_idx[j]].idx;
									if(gl.Route[user_idx,route_idx_old].stop_over==1 )
									{
										gl.Route[user_idx,route_idx_old+1].plane_idx[k]=gl.Plane[user_idx,new_plane_arr_idx[j]].idx;
									}
									break;
								}
							}
						
							float[] fare_unit=new float[3]{1,2.5f,5};
							// Seeds a missing class 1 or class 2 fare from the class 0 fare times
							// 2.5 or 5 when the new model has that class. checkFareUnit then
							// clamps the result.
							if(gl.Route[user_idx,route_idx_old].fare[1]==0 && gl.PlaneInfo[gl.Plane[user_idx,new_plane_arr_idx[j]].model].classnum>1 )
							{
								gl.Route[user_idx,route_idx_old].fare[1]=(int)(gl.Route[user_idx,route_idx_old].fare[0]*fare_unit[1]);

								if(gl.Route[user_idx,route_idx_old].stop_over==1 )
									gl.Route[user_idx,route_idx_old+1].fare[1]=(int)(gl.Route[user_idx,route_idx_old+1].fare[0]*fare_unit[1]);
							}
							if(gl.Route[user_idx,route_idx_old].fare[2]==0 && gl.PlaneInfo[gl.Plane[user_idx,new_plane_arr_idx[j]].model].classnum>2 )
							{
								gl.Route[user_idx,route_idx_old].fare[2]=(int)(gl.Route[user_idx,route_idx_old].fare[0]*fare_unit[2]);

								if(gl.Route[user_idx,route_idx_old].stop_over==1 )
									gl.Route[user_idx,route_idx_old+1].fare[2]=(int)(gl.Route[user_idx,route_idx_old+1].fare[0]*fare_unit[2]);
							}

							Info.AddNewAlarm(17,gl.Plane[user_idx,new_plane_arr_idx[j] ].route_idx,model_old,model_new,gl.TurnNum);
								
							old_plane_arr_idx[i]=-1;
							new_plane_arr_idx[j]=-1;

							checkFareUnit(user_idx,route_idx_old);

							// Moves on to the next old plane once it has been replaced.
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// From 240 turns after StartTurnNum on, may crash one over-age plane that is on a route. Only
	/// companies with level 3 or higher are counted.
	/// </summary>
	public static void MakePlaneAccident()
	{
		Global gl = SceneLoader.gl;
		System.Random rnd=new System.Random();

		if( gl.TurnNum - gl.StartTurnNum < 240 )
			return;

		// caution sets the odds: with n candidates a crash happens with chance 1/(50/n). Above 25
		// candidates the chance is 1/2.
		int caution=50;

		int array_size=5000;
		int total_plane_can_crash=0;
		int[,] can_crash_plane=new int[array_size,2];

		for(int i=0; i<gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running==0)
				continue;

			if(gl.User[i].level>=3)
			{
				for(int j=0; j<gl.PlaneNum[i]; j++)
				{
					if(gl.Plane[i,j].lifetime_left<=0 && gl.Plane[i,j].route_idx>0 )
					{
						if(total_plane_can_crash<array_size)
						{
							can_crash_plane[total_plane_can_crash,0]=i;
							can_crash_plane[total_plane_can_crash,1]=j;
							total_plane_can_crash++;
						}
						else
						{
							// Stops only this company's scan once 5000 candidates are stored.
							break;
						}
					}
				}
			}
		}

		//////////// 실제 crash 파트
		if(total_plane_can_crash<=0)
			return;
		
		int ranum;
		if(total_plane_can_crash>caution/2)
			ranum=2;
		else
			ranum=caution/total_plane_can_crash;

		// Next(0, ranum) returns 1 with chance 1/ranum. For 5 candidates ranum is 10, so 1 in 10.
		if(rnd.Next(0,ranum)==1 )
		{
			if(total_plane_can_crash>array_size)
				total_plane_can_crash=array_size;

			int array_num=rnd.Next(0,total_plane_can_crash);
			
			int user_idx=can_crash_plane[array_num,0];
			int array_idx=can_crash_plane[array_num,1];
			int route_array_idx=gl.RouteArrayIndex[user_idx][gl.Plane[user_idx,array_idx].route_idx];
			int random_num;

			// One crash in five is the severe type, costing 140% of the model price. Otherwise the
			// cost is 30%.
			if(rnd.Next(0,5)==1)
				random_num=1;
			else
				random_num=0;

			int expense=0;

			if(random_num==1)
			{
				expense=(int)(gl.PlaneInfo[gl.Plane[user_idx,array_idx].model].price*1.4f);
			}
			else
			{
				expense=(int)(gl.PlaneInfo[gl.Plane[user_idx,array_idx].model].price*0.3f);
			}

			// News type 16 or 17 is posted for next turn using the route's two cities.
			Info.AddNewNews(random_num+16,gl.Route[user_idx,route_array_idx].city[0],gl.Route[user_idx,route_array_idx].city[1],user_idx,gl.TurnNum+1);

			gl.Plane[user_idx,array_idx].route_idx=-1;
			// A value of 1 lets ProcessLifetimeEndPlane delete the wreck without paying sale
			// income.
			gl.Plane[user_idx,array_idx].value=1;

			for(int j=0;j<5;j++)
			{
				if(gl.Plane[user_idx,array_idx].idx==gl.Route[user_idx,route_array_idx].plane_idx[j])
				{
					for(int l=j;l<4;l++)
						gl.Route[user_idx,route_array_idx].plane_idx[l]=gl.Route[user_idx,route_array_idx].plane_idx[l+1];
					
					gl.Route[user_idx,route_array_idx].plane_idx[4]=-1;
					break;
				}
			}

			if(gl.Route[user_idx,route_array_idx].stop_over==1)
			{
				for(int j=0;j<5;j++)
				{
					if(gl.Plane[user_idx,array_idx].idx==gl.Route[user_idx,route_array_idx+1].plane_idx[j])
					{
						for(int l=j;l<4;l++)
							gl.Route[user_idx,route_array_idx+1].plane_idx[l]=gl.Route[user_idx,route_array_idx+1].plane_idx[l+1];
						
						gl.Route[user_idx,route_array_idx+1].plane_idx[4]=-1;
						break;
					}
				}
			}

			// Only company 0 gets the alarm. The city pair is packed as city0*1000+city1.
			if(user_idx==0)
				Info.AddNewAlarm(random_num+13,	gl.Route[user_idx,route_array_idx].city[0]*1000+gl.Route[user_idx,route_array_idx].city[1],
								gl.Plane[user_idx,array_idx].model,expense,gl.TurnNum);

			gl.CompanyCash[user_idx]-=expense;
		}
	}



	/// <summary>
	/// Rebuilds the list of models in production this turn that have passenger classes, leaving out
	/// the listed model numbers.
	/// </summary>
	public static void CheckCurrentRunningPlaneModel()
	{
		Global gl = SceneLoader.gl;

		gl.CurrentRunningPlaneModelNum=0;

		for(int i=0;i<Global.PlaneModelNum;i++)
		{
			if(gl.PlaneInfo[i].time_production<=gl.TurnNum && gl.PlaneInfo[i].time_prod_end>gl.TurnNum && gl.PlaneInfo[i].classnum>0 && i!=106 && i!= 112 && i!=113 && i!=114 && i!=115 && i!=118 && i!=127 && i!=149 && i!=131 && i!=153 && i!=154 && i!=155)
			{
				gl.CurrentRunningPlaneModelIdx[gl.CurrentRunningPlaneModelNum]=i;
				gl.CurrentRunningPlaneModelNum++;
			}
		}
	}
}
