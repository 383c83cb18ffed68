/*
 * Runs the per-turn airport simulation on the shared state in SceneLoader.gl: per-city
 * AirportInfo, per-player-and-city UserAirport, and each player's Route list. Route schedules and
 * loads are summed into per-airport and per-player counts of slots, passengers, cargo and routes.
 * Those counts then drive usage rates, facility growth, fullness streaks, upgrades and income.
 * Several steps read what another step wrote: CheckAirportFull compares the used_slot that
 * CountAirportUsedSlot totals, UpdateAirportInfo upgrades from the full_count that
 * CheckAirportFull keeps, and CalcAirportIncome taxes the totals CalcOfficeCounterUseRate builds.
 * Every player loop except UpdateAIOfficeCounter's skips players whose running flag is 0.
 */
using UnityEngine;


public class Airport : MonoBehaviour
{
  //..
  public static void ProcessAirportBuild()
  {
    // Advances airport construction. Each positive order_status counts down by one per call. An
    // airport with own of 0 or above gets built or upgraded once its countdown is 0 and its
    // upgrade_turn is the next turn, and its runway count and slot capacity are then recomputed.
    Global gl=SceneLoader.gl;

    //airport build,
    for(int k=0; k<Global.CityNum; k++)
    {
      //order status process
      if(gl.AirportInfo[k].order_status>0)
      {
        gl.AirportInfo[k].order_status--;
      }

      if(gl.AirportInfo[k].level>7) 
        gl.AirportInfo[k].level=7;

      if(gl.AirportInfo[k].own>=0)
      {
        if(gl.AirportInfo[k].order_status==0)
        {
          if(gl.AirportInfo[k].upgrade_turn==gl.TurnNum+1)
          {
            // A negative level marks an airport not yet built, so completion brings it to level 0
            // and leaves airport_style alone; otherwise the level rises by one and the style
            // becomes upgrade_airport_style modulo 2.
            if(gl.AirportInfo[k].level<0)
              gl.AirportInfo[k].level=0;
            else
            {
              gl.AirportInfo[k].level++;
              gl.AirportInfo[k].airport_style = gl.AirportInfo[k].upgrade_airport_style % 2;
            }

            // UpdateAirportInfo's news loop matches on turn equal to TurnNum, but it also needs a
            // level above 0, so an airport just built to level 0 is not announced.
            gl.AirportInfo[k].turn=gl.TurnNum;
            
            // The cast truncates before the multiply by 100, so capacity is always a multiple of
            // 100: level 0 gives 3 → 300, level 1 gives 2^1.2*3 ≈ 6.89 → 600, level 7 gives
            // 8^1.2*3 ≈ 36.4 → 3600.
            int cur_level=gl.AirportInfo[k].level;
            // Levels 0 and 1 get one runway, 2 to 4 get two, 5 and above get three;
            // UpdateAirportInfo applies the same table.
            if(cur_level>=5)
              gl.AirportInfo[k].runaway_num=3;
            else if(cur_level>=2)
              gl.AirportInfo[k].runaway_num=2;
            else
            {
              gl.AirportInfo[k].runaway_num=1;
            }

            //calc maximal slot num
            gl.AirportInfo[k].total_slot=(int)(Mathf.Pow(cur_level+1, 1.2f)*3.0f)*100;
          }
        }

      }

    }    

  }

  public static void CheckSubBiz()
  {
    Global gl=SceneLoader.gl;

    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<Global.CityNum; k++)
      {
        if(gl.UserAirport[i, k].hotel==1)
          gl.UserAirport[i, k].hotel=1;
        if(gl.UserAirport[i, k].limousine==1)
          gl.UserAirport[i, k].limousine=1;
        if(gl.UserAirport[i, k].travel_agency==1)
          gl.UserAirport[i, k].travel_agency=1;
      }
    }//i
  }//the end of CheckSubBiz()

  //confirm owned slot & used slot
  public static void CheckSlotNum()
  {
    // Keeps each running player's owned_slot between used_slot and used_slot+50 at every city:
    // used 120 with owned 100 becomes 120, and with owned 200 becomes 170. It reads used_slot, so
    // it reflects current routes only after CountUsersUsedSlot has refreshed that count.
    Global gl=SceneLoader.gl;

    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<Global.CityNum; k++)
      {
        if(gl.UserAirport[i, k].owned_slot<gl.UserAirport[i, k].used_slot)
        {
          gl.UserAirport[i, k].owned_slot=gl.UserAirport[i, k].used_slot;
        }
        if(gl.UserAirport[i, k].owned_slot-gl.UserAirport[i, k].used_slot>50)
          gl.UserAirport[i, k].owned_slot=gl.UserAirport[i, k].used_slot+50;
      }
    }//i
  }//the end of CheckSlotNum()

  //count the number of passanger, cargo.
  public static void CalcOfficeCounterUseRate()
  {
    // Airport totals are cleared for every city first because the loop below adds into them across
    // all players, not per player.
    Global gl=SceneLoader.gl;

    //clear
    for(int k=0; k<Global.CityNum; k++)
    {
      gl.AirportInfo[k].passanger_num=0;
      gl.AirportInfo[k].cargo_ton=0;
      gl.AirportInfo[k].route_num=0;
    }

    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<Global.CityNum; k++)
      {
        // Per-player totals are cleared only for running players; a stopped player's old values
        // stay as they were.
        gl.UserAirport[i, k].passenger_num=0;
        gl.UserAirport[i, k].cargo_ton=0;
        gl.UserAirport[i, k].route_num=0;
      }


      for(int k=0; k<gl.RouteNum[i]; k++)
      {
        //for total
        if(gl.Route[i, k].classify==0)//passenger
        {
          gl.AirportInfo[gl.Route[i, k].city[0]].passanger_num +=
            gl.Route[i, k].passenger_class[0]
              +gl.Route[i, k].passenger_class[1]
              +gl.Route[i, k].passenger_class[2];
          gl.AirportInfo[gl.Route[i, k].city[1]].passanger_num +=
            gl.Route[i, k].passenger_class[0]
              +gl.Route[i, k].passenger_class[1]
              +gl.Route[i, k].passenger_class[2];
        }
        else
        {
          gl.AirportInfo[gl.Route[i, k].city[0]].cargo_ton +=
            gl.Route[i, k].passenger_class[0];
          gl.AirportInfo[gl.Route[i, k].city[1]].cargo_ton +=
            gl.Route[i, k].passenger_class[0];
        }

        //for player airline
        if(gl.Route[i, k].classify==0)//passenger
        {
          gl.UserAirport[i, gl.Route[i, k].city[0]].passenger_num +=
            gl.Route[i, k].passenger_class[0]
              +gl.Route[i, k].passenger_class[1]
              +gl.Route[i, k].passenger_class[2];
          gl.UserAirport[i, gl.Route[i, k].city[1]].passenger_num +=
            gl.Route[i, k].passenger_class[0]
              +gl.Route[i, k].passenger_class[1]
              +gl.Route[i, k].passenger_class[2];
        }
        else
        {
          gl.UserAirport[i, gl.Route[i, k].city[0]].cargo_ton +=
            gl.Route[i, k].passenger_class[0];
          gl.UserAirport[i, gl.Route[i, k].city[1]].cargo_ton +=
            gl.Route[i, k].passenger_class[0];
        }

        //count route num
        gl.UserAirport[i, gl.Route[i, k].city[0]].route_num ++;
        gl.UserAirport[i, gl.Route[i, k].city[1]].route_num ++;

        gl.AirportInfo[gl.Route[i, k].city[0]].route_num ++;
        gl.AirportInfo[gl.Route[i, k].city[1]].route_num ++;
      }//k

      //Calc usage rate
      for(int k=0; k<Global.CityNum; k++)
      {
        // Rates are computed only for selected cities with a built airport (level 0 or above);
        // where the player holds no slots both rates are zeroed, and unselected cities keep their
        // previous rates.
        if(gl.CitySelection[k]==1 && gl.AirportInfo[k].level>=0)
        {
          if(gl.UserAirport[i, k].owned_slot>0)
          {
            if(gl.UserAirport[i, k].counter>0)
            {
              // One counter serves 200 passengers per usage point: 32,000 passengers at 2 counters
              // give 32000/400 = 80.0, which is not above 80 and so adds no counter for players
              // from index gl.PlayerNum up.
              gl.UserAirport[i, k].counter_usage
                =gl.UserAirport[i, k].passenger_num
                  /(200.0f*gl.UserAirport[i, k].counter);

              //80% 초과인 경우 counter 확장
              if(i>=gl.PlayerNum && gl.UserAirport[i, k].counter_usage>80.0f)
              {
                gl.UserAirport[i, k].counter++;
                
                // Recomputed with the extra counter so the alarm check and UpdateAIOfficeCounter
                // see the lowered rate; one call adds at most one counter even if usage stays
                // above 80.
                gl.UserAirport[i, k].counter_usage
                  =gl.UserAirport[i, k].passenger_num
                    /(200.0f*gl.UserAirport[i, k].counter);
              }
            }
            else
            {
              gl.UserAirport[i, k].counter_usage=0.0f;
            }

            if(gl.UserAirport[i, k].office>0)
            {
              // Office load counts passengers, cargo tons and 5000 per route, divided by 400 per
              // office: 10,000 passengers, no cargo and 2 routes at one office give
              // (10000+20000)/400 = 75.
              gl.UserAirport[i, k].office_usage
                =((float)gl.UserAirport[i, k].passenger_num
                    +(float)gl.UserAirport[i, k].cargo_ton
                    +gl.UserAirport[i, k].route_num*5000.0f)
                  /(400.0f*gl.UserAirport[i, k].office);

              //80% 초과인 경우 office 확장
              if(i>=gl.PlayerNum && gl.UserAirport[i, k].office_usage>80.0f)
              {
                gl.UserAirport[i, k].office++;
                
                gl.UserAirport[i, k].office_usage
                  =((float)gl.UserAirport[i, k].passenger_num
                      +(float)gl.UserAirport[i, k].cargo_ton
                      +gl.UserAirport[i, k].route_num*5000.0f)
                    /(400.0f*gl.UserAirport[i, k].office);
              }
            }
            else
            {
              gl.UserAirport[i, k].office_usage=0.0f;
            }

            //alarm message
            if(i==0)
            {
              // Alarms are raised only for player index 0, against a threshold that rises 5 points
              // per unit of EmployeeRate: EmployeeRate 2 makes it 90.
              if(gl.UserAirport[i, k].counter_usage>gl.EmployeeRate[i]*5+80)
              {
                Info.AddNewAlarm(
                  7,//AlarmCounter
                  k,//city_idx
                  0,
                  0,
                  gl.TurnNum);
              }

              if(gl.UserAirport[i, k].office_usage>gl.EmployeeRate[i]*5+80)
              {
                Info.AddNewAlarm(
                  8,//AlarmOffice
                  k,//city_idx
                  0,
                  0,
                  gl.TurnNum);
              }
            }
          }
          else
          {
            gl.UserAirport[i, k].counter_usage=0.0f;
            gl.UserAirport[i, k].office_usage=0.0f;
          }
        }
      }//k
    }//i
  }//the end of CalcOfficeCounterUseRate()

  public static void CountUsersUsedSlot()
  {
    // Each route's schedule is charged as used slots at both its endpoint cities for its owner;
    // the first loop clears every running player's counts so routes removed since the last call
    // stop counting.
    Global gl=SceneLoader.gl;

    //Calc used slot
    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<Global.CityNum; k++)
      {
        gl.UserAirport[i, k].used_slot=0;
      }
    }

    //user 별 이착륙 횟수
    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<gl.RouteNum[i]; k++)
      {
        gl.UserAirport[i, gl.Route[i, k].city[0]].used_slot+=
          gl.Route[i, k].schedule;
        gl.UserAirport[i, gl.Route[i, k].city[1]].used_slot+=
          gl.Route[i, k].schedule;
      }
    }//i
  }//the end of CountUsersUsedSlot()

  //추가 이착륙 요청 by requestslot
  public static void CountAirportUsedSlot()
  {
    // Airport occupancy is the sum over running players of owned plus requested slots at selected
    // cities, counted only where the player already owns at least one slot, so a request where the
    // player holds none adds nothing. The sum is capped at total_slot.
    Global gl=SceneLoader.gl;

    for(int k=0; k<Global.CityNum; k++)
    {
      gl.AirportInfo[k].used_slot=0;
    }

    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<Global.CityNum; k++)
      {
        if(gl.CitySelection[k]==1)
        {
          if(gl.UserAirport[i, k].owned_slot>0)
          {
            gl.AirportInfo[k].used_slot+=
              gl.UserAirport[i, k].owned_slot+gl.UserAirport[i, k].request_slot;
          }
        }
      }
    }//i

    //check airport total_slot & used_slot
    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.CitySelection[k]==1)
      {
        if(gl.AirportInfo[k].used_slot>gl.AirportInfo[k].total_slot)
          gl.AirportInfo[k].used_slot=gl.AirportInfo[k].total_slot;
      }
    }
  }//the end of CountAirportUsedSlot()

  public static void CheckAirportFull()
  {
    // full_count counts consecutive calls an airport has been near capacity and resets to 0 on any
    // call it is not; UpdateAirportInfo upgrades only once this streak reaches 4.
    Global gl=SceneLoader.gl;

    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.AirportInfo[k].own>=0)
      {
        if(gl.AirportInfo[k].level>=0)
        {
          //airport level은 가장 밀도있는 slot 기준으로
          if(gl.AirportInfo[k].level<3)
          {
            // Below level 3 near capacity means above 74 percent: at level 1 (600 slots), more
            // than 444. From level 3 up it means fewer than 50 slots left: above 1450 of 1500 at
            // level 3.
            if(gl.AirportInfo[k].used_slot>gl.AirportInfo[k].total_slot*0.74f)
              gl.AirportInfo[k].full_count+=1;
            else
              gl.AirportInfo[k].full_count=0;
          }
          else
          {
            if(gl.AirportInfo[k].used_slot>gl.AirportInfo[k].total_slot-50)
              gl.AirportInfo[k].full_count+=1;
            else
              gl.AirportInfo[k].full_count=0;
          }
        }
      }
    }//k
  }//the end of CheckAirportFull()


  //공항 수입 계산
  public static void CalcAirportIncome()
  {
    // Income is built in two passes: first the owned slots and facility counts of running players
    // are summed per airport, then each sum is multiplied by that airport's unit cost set in
    // UpdateAirportInfo. Airports that are unselected or have own of 0 or below stay at the zero
    // set by the clear loop.
    Global gl=SceneLoader.gl;

    //clear
    for(int k=0; k<Global.CityNum; k++)
    {
      gl.AirportInfo[k].slot_income=0;
      gl.AirportInfo[k].counter_income=0;
      gl.AirportInfo[k].office_income=0;
      gl.AirportInfo[k].fueltank_income=0;
      gl.AirportInfo[k].lounge_income=0;
      gl.AirportInfo[k].maintenance_income=0;
      gl.AirportInfo[k].storage_income=0;
      gl.AirportInfo[k].tax_income=0;
    }

    //calc total
    for(int i=0; i<gl.TotalPlayerNum; i++)
    {
      if(gl.User[i].running==0)
        continue;

      for(int k=0; k<Global.CityNum; k++)
      {
        if(gl.CitySelection[k]==1
          &&gl.AirportInfo[k].own>0
          &&gl.UserAirport[i, k].owned_slot>0)
        {
          gl.AirportInfo[k].slot_income
            +=gl.UserAirport[i, k].owned_slot;
          gl.AirportInfo[k].counter_income
            +=gl.UserAirport[i, k].counter;
          gl.AirportInfo[k].office_income
            +=gl.UserAirport[i, k].office;
          gl.AirportInfo[k].fueltank_income
            +=gl.UserAirport[i, k].fuel_tank;
          gl.AirportInfo[k].lounge_income
            +=gl.UserAirport[i, k].lounge;
          gl.AirportInfo[k].maintenance_income
            +=gl.UserAirport[i, k].mnt_depot;
          gl.AirportInfo[k].storage_income
            +=gl.UserAirport[i, k].warehouse;
        }
      }//k
    }//i

    //calc cost
    for(int k=0; k<Global.CityNum; k++)
    {
      // The multiply pass also requires level 0 or above, so with a negative level the fields keep
      // the raw sums. Tax uses the totals from CalcOfficeCounterUseRate: 100,000 passengers and
      // 5,000 cargo tons give 300 + 200 = 500, truncated to int.
      if(gl.CitySelection[k]==1
        &&gl.AirportInfo[k].own>0
        &&gl.AirportInfo[k].level>=0)
      {
        gl.AirportInfo[k].slot_income
          =gl.AirportInfo[k].slot_income*gl.AirportInfo[k].slot_cost;
        gl.AirportInfo[k].counter_income
          =gl.AirportInfo[k].counter_income*gl.AirportInfo[k].counter_cost;
        gl.AirportInfo[k].office_income
          =gl.AirportInfo[k].office_income*gl.AirportInfo[k].office_cost;
        gl.AirportInfo[k].lounge_income
          =gl.AirportInfo[k].lounge_income*gl.AirportInfo[k].lounge_cost;
        gl.AirportInfo[k].maintenance_income
          =gl.AirportInfo[k].maintenance_income*gl.AirportInfo[k].mnt_depot_cost;
        gl.AirportInfo[k].fueltank_income
          =gl.AirportInfo[k].fueltank_income*gl.AirportInfo[k].fueltank_cost;
        gl.AirportInfo[k].storage_income
          =gl.AirportInfo[k].storage_income*gl.AirportInfo[k].warehouse_cost;

        //tax
        gl.AirportInfo[k].tax_income
          =(int)(gl.AirportInfo[k].passanger_num*0.003f
              +gl.AirportInfo[k].cargo_ton*0.04f);
      }
    }//k

  }//the end of CalcAirportIncome()

  public static void UpdateAirportInfo()
  {
    // Upgrades the airports that have stayed full longest, posts news for airports changed this
    // turn, then recomputes slot capacity, runway count and unit costs for selected cities. Only
    // airports whose own is 0 or above gl.PlayerNum take part in these automatic upgrades.
    Global gl=SceneLoader.gl;

    //꽉 찬 상태가 가장 오래 지속된 공항부터 upgrade
    int upgrade_cnt=0;
    // max_limit becomes the longest full streak among eligible selected airports below level 7,
    // and the scan below starts from it.
    int max_limit=0;
    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.CitySelection[k]==1)
      {
        if(gl.AirportInfo[k].own==0
          ||gl.AirportInfo[k].own>gl.PlayerNum)
        {
          //업그레이드가 계속 진행 중인 경우, max_limit 취득
          if(gl.AirportInfo[k].level<7
            &&gl.AirportInfo[k].full_count>max_limit)
          {
            max_limit=gl.AirportInfo[k].full_count;
          }
        }
      }
    }//k

    // Streak lengths are tried from longest down to 4, so longer streaks are served first.
    // Upgrades of own 0 airports count toward a limit of three per call, checked after each city;
    // upgrades charged to a company do not count.
    for(int k=max_limit; k>3; k--)
    {
      for(int i=0; i<Global.CityNum; i++)
      {
        if(gl.AirportInfo[i].own==0
          ||gl.AirportInfo[i].own>gl.PlayerNum)
        {
          if(gl.AirportInfo[i].full_count==k
            &&gl.AirportInfo[i].level<7)
          {
            gl.AirportInfo[i].level++;
            gl.AirportInfo[i].turn=gl.TurnNum;
            gl.AirportInfo[i].full_count=0;

            //업체가 돈 내야 함.
            if(gl.AirportInfo[i].own>gl.PlayerNum)
            {
              // A company owner pays the value step between the new level and the one below it,
              // charged to CompanyCash at index own-1: reaching level 4 costs
              // AirportValueByLevel[4] minus AirportValueByLevel[3], and reaching level 0 costs
              // AirportValueByLevel[0].
              int val=0;
              if(gl.AirportInfo[i].level>=1
                &&gl.AirportInfo[i].level<=7)
              {
                val=gl.AirportValueByLevel[gl.AirportInfo[i].level]
                  -gl.AirportValueByLevel[gl.AirportInfo[i].level-1];
              }
              else
              {
                val=gl.AirportValueByLevel[0];
              }
              gl.CompanyCash[gl.AirportInfo[i].own-1]-=val;
            }
            else
            {
              upgrade_cnt++;
            }
          }
        }

        if(upgrade_cnt>2)
          break;
      }//i

      if(upgrade_cnt>2)
        break;
    }//k

    //notify news
    for(int k=0; k<Global.CityNum; k++)
    {
      // News goes out for airports whose turn was set to this turn, here or by
      // ProcessAirportBuild, and whose level is above 0.
      if(gl.CitySelection[k]==1
        &&gl.AirportInfo[k].own>=0
        &&gl.AirportInfo[k].turn>0
        &&gl.AirportInfo[k].turn==gl.TurnNum
        &&gl.AirportInfo[k].level>0)
      {
        Info.AddNewNews(
          (int)Info.NewsNum.BuildAirport,//AirportUpgraded,
          k,//city_idx
          0,
          0,
          gl.TurnNum);
      }
    }//k

    //maximal slot num
    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.CitySelection[k]==1
        &&gl.AirportInfo[k].level>=0)
      {
        //calc maximal slot num
        gl.AirportInfo[k].total_slot
          =(int)(Mathf.Pow(gl.AirportInfo[k].level+1, 1.2f)*3.0f)*100;
      }
    }

    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.CitySelection[k]==1
        &&gl.AirportInfo[k].level>=0)
      {
        if(gl.AirportInfo[k].level>=5)
          gl.AirportInfo[k].runaway_num=3;
        else if(gl.AirportInfo[k].level>=2)
          gl.AirportInfo[k].runaway_num=2;
        else
        {
          gl.AirportInfo[k].runaway_num=1;
        }
      }
    }//k

    //cost
    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.CitySelection[k]==1)
      {
        // new_cost is the level clamped to 6 at the top, so level 7 prices like level 6. For own 0
        // airports at level 3 this gives slot 5, office 20, counter 15, lounge 90 and warehouse
        // 42.
        int new_cost=6;
        if(gl.AirportInfo[k].level<7)
          new_cost=gl.AirportInfo[k].level;

        if(gl.AirportInfo[k].level>=-2&&gl.AirportInfo[k].own==0)
        {
          gl.AirportInfo[k].slot_cost=new_cost+2;//최저운임
          gl.AirportInfo[k].office_cost=(new_cost+2)*4;
          gl.AirportInfo[k].counter_cost=(new_cost+2)*3;
          gl.AirportInfo[k].lounge_cost=(new_cost+12)*6;
          gl.AirportInfo[k].warehouse_cost=(new_cost+3)*7;
          // turn is cleared here after the news loop above has already read it.
          gl.AirportInfo[k].turn=0;
        }

        //국내선 & 국제선 공항 연료재급유 유지보수
        if(gl.AirportInfo[k].level>=-2)
        {
          // Fuel and maintenance costs apply whatever the owner; level 3 gives 46 and 66.
          gl.AirportInfo[k].fueltank_cost=(new_cost+20)*2;
          gl.AirportInfo[k].mnt_depot_cost=(new_cost+30)*2;
        }

        //플레이어가 개발한 공항은 별도 비용으로
        if(gl.AirportInfo[k].own>0)
        {
          //국내공항
          if(gl.AirportInfo[k].level==-1||gl.AirportInfo[k].level==-2)
          {
            // Player-developed airports at level -1 or -2 get fixed prices equal to the level-3
            // values above.
            gl.AirportInfo[k].slot_cost=5;
            gl.AirportInfo[k].office_cost=20;
            gl.AirportInfo[k].counter_cost=15;
            gl.AirportInfo[k].lounge_cost=90;
            gl.AirportInfo[k].warehouse_cost=42;
          }
          else
          {
            // At other levels a player airport's prices are capped at what new_cost 6 produces (8,
            // 32, 24, 108, 63); lower prices are left unchanged.
            if(gl.AirportInfo[k].slot_cost>8)
              gl.AirportInfo[k].slot_cost=8;

            if(gl.AirportInfo[k].office_cost>32)
              gl.AirportInfo[k].office_cost=32;
            if(gl.AirportInfo[k].counter_cost>24)
              gl.AirportInfo[k].counter_cost=24;
            if(gl.AirportInfo[k].lounge_cost>108)
              gl.AirportInfo[k].lounge_cost=108;
            if(gl.AirportInfo[k].warehouse_cost>63)
              gl.AirportInfo[k].warehouse_cost=63;
          }
        }
      }
    }//k

  }//the end of UpdateAirportInfo()

  //AI office & counter update
  public static void UpdateAIOfficeCounter()
  {
    // For each player from gl.PlayerNum up, in every city, sets owned_slot equal to used_slot and
    // shrinks little-used facilities, using the rates from CalcOfficeCounterUseRate; the running
    // flag is not checked here.
    Global gl=SceneLoader.gl;

    for(int i=gl.PlayerNum; i<gl.TotalPlayerNum; i++)
    {
      for(int k=0; k<Global.CityNum; k++)
      {
        //owned slot을 used slot까지 줄임.
        gl.UserAirport[i, k].owned_slot
          -=gl.UserAirport[i, k].owned_slot-gl.UserAirport[i, k].used_slot;
        gl.UserAirport[i, k].used_slot=gl.UserAirport[i, k].owned_slot;

        //usage가 20% 미만인 경우 줄인다.
        //counter - 남기기
        if(gl.UserAirport[i, k].counter>1
          &&gl.UserAirport[i, k].counter_usage<20.0f)
        {
          // Counter and office each drop by one per call while usage is under 20, never below 1
          // through this step.
          gl.UserAirport[i, k].counter--;
        }

        //office - 남기기
        if(gl.UserAirport[i, k].office>1
          &&gl.UserAirport[i, k].office_usage<20.0f)
        {
          gl.UserAirport[i, k].office--;
        }

        //office 없으면 다른 것도 없앤다.
        if(gl.UserAirport[i, k].office>0
          &&gl.UserAirport[i, k].office_usage==0.0f)
        {
          // Usage of exactly 0 arises when the player had no passengers, cargo or routes at the
          // city, or held no slots there. It removes the office and the other facilities. Because
          // this runs after the decrement above, the office ends at 0 either way.
          gl.UserAirport[i, k].office=0;
          gl.UserAirport[i, k].counter=0;
          gl.UserAirport[i, k].lounge=0;
          gl.UserAirport[i, k].mnt_depot=0;
          gl.UserAirport[i, k].warehouse=0;
        }
      }//k
    }
  }
}
