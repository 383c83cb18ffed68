/*
 * Runs the monthly company economics for every active entry in the shared Global state: staff
 * counts, an income and expense ledger, cash, company value, service level, salary tier, city name
 * value, city investment cost and bankruptcy. Data passes between methods only through Global
 * fields. EmployeeNum and invest_cost feed the expense totals in CalcIncomeAndExpense. Its
 * company_profit and ledger slots then feed UpdateCompanyCash. The cash that produces feeds
 * UpdateCompanyValue, and CompanyValue in turn feeds CheckSalaryRising and CheckBankruptcy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Vectrosity;



/// <summary>
/// Holds only static methods. Each loops over company indices up to TotalPlayerNum and skips
/// entries whose User.running is 0, so a company stopped by CheckBankruptcy drops out of every
/// later calculation.
/// </summary>
public class Company : MonoBehaviour {

    public Company()
    {
    }


    /// <summary>
    /// Recomputes the five staff buckets (0 to 4) and their total (5) for each running company from
    /// its fleet, airports, routes and head-office cities, then scales them by company size and
    /// EmployeeRate.
    /// </summary>
    static public void UpdateEmployeeNum()
    {
        Global g = SceneLoader.gl;

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0)
                continue;

            // Buckets are rebuilt from zero on every call, so the result depends only on current
            // assets and never accumulates across calls.
            for (int j = 0; j < 5; j++)
                g.EmployeeNum[i, j] = 0;

            for (int j = 0; j < g.PlaneNum[i]; j++) //합계조정
            {
                // Planes with a nonzero order_status add no staff.
                if (g.Plane[i, j].order_status > 0) continue;
                // A model with classnum 0 puts only 40% of its employee figure into bucket 0, but
                // every counted plane puts 80% into bucket 2; for employee 100 that is 40 and 80,
                // truncated to int.
                if (g.PlaneInfo[g.Plane[i, j].model].classnum > 0)
                    g.EmployeeNum[i, 0] += g.PlaneInfo[g.Plane[i, j].model].employee;
                else
                    g.EmployeeNum[i, 0] += (int)(g.PlaneInfo[g.Plane[i, j].model].employee * 0.4f);
                    
                g.EmployeeNum[i, 2] += (int)(g.PlaneInfo[g.Plane[i, j].model].employee * 0.8f);
            }

            // Bucket 1 starts at 10 and adds 6 for each city where the company holds at least one
            // slot.
            g.EmployeeNum[i, 1] = 10;
            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.UserAirport[i, j].owned_slot > 0)
                    g.EmployeeNum[i, 1] += 6;
            }


            for (int j = 0; j < g.RouteNum[i]; j++)
            {
                // Seats on the three classes are summed and divided by 1000 per route, truncated
                // each time, so a route with 2,500 seats adds 2 and one with 900 adds nothing.
                g.EmployeeNum[i, 1] += (int)((g.Route[i, j].total_seat[0] + g.Route[i, j].total_seat[1] + g.Route[i, j].total_seat[2]) * 0.001f);
                g.EmployeeNum[i, 4] += 5; // 서비스 직원수
            }


            // Bucket 3 is set to 10% of the other four buckets before the head-office additions
            // below, so those additions are not part of its base.
            g.EmployeeNum[i, 3] = (int)((g.EmployeeNum[i, 0] + g.EmployeeNum[i, 1] + g.EmployeeNum[i, 2] + g.EmployeeNum[i, 4]) * 0.1f); //전체 직원 중 10%는 관리직


            for (int j = 0; j < Global.CityNum; j++) //본사 건물하 직원수
            {
                if (g.CitySelection[j] != 1) continue;
                // AirportInfo.own stores the owner as index plus one, so 0 can mean no owner.
                if (g.AirportInfo[j].own == i + 1)
                {
                    g.EmployeeNum[i, 3] += 120;
                    g.EmployeeNum[i, 4] += 28;
                }
            }


            int total_employee = 0;
            for (int j = 0; j < 5; j++)
                total_employee += g.EmployeeNum[i, j];



            // Larger staffs cost more per head: a pre-scale total of 900 gives 1 + 1/10 = 1.1, and
            // the 3.5 cap is reached at roughly 28,700.
            float total_employee_rate = 1 + Mathf.Pow((float)total_employee / 900.0f, 0.93f) / 10.0f;
            if (total_employee_rate > 3.5f) total_employee_rate = 3.5f;

            // EmployeeRate moves the factor linearly, from 0.85 at rate 0 to 1.0 at rate 1. Each
            // bucket is truncated separately, so the total in bucket 5 is summed after scaling.
            for (int j = 0; j < 5; j++)
                g.EmployeeNum[i, j] = (int)(g.EmployeeNum[i, j] * (g.EmployeeRate[i] * 0.15f + 0.85f) * total_employee_rate);



            g.EmployeeNum[i, 5] = 0;
            for (int j = 0; j < 5; j++)
                g.EmployeeNum[i, 5] += g.EmployeeNum[i, j];//합계
        }

    }



    /// <summary>
    /// Builds the current month's ledger in UserHistory slot 0 for each running company and derives
    /// company_profit from it. Many categories are added to with += rather than assigned, so
    /// whatever those slots hold on entry is carried into the totals. It reads EmployeeNum,
    /// invest_cost and the route fare and cost figures, which must already be current.
    /// </summary>
    static public void CalcIncomeAndExpense(int time_pass) //결과 계산
    {
        Global g = SceneLoader.gl;

        // A new Random is created on each call and drives only the hotel income spread.
        System.Random rnd = new System.Random();


        // With time_pass equal to 1, indices below PlayerNum are skipped and only the rest are
        // processed.
        int index = 0;
        if(time_pass == 1)
            index = g.PlayerNum;

        for (int i = index; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;


            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.UserAirport[i, j].hotel == 1) //호텔
                {

                    // r is 70 to 99, so hotel income varies about ±17% around its mean;
                    // hotel_price 1,000,000 with r 80 gives 1,000,000 × 80 × 0.00036 / 12 = 2,400.
                    int r1 = rnd.Next(0, 30);
                    int r = r1 + 70;
                    int price = (int)(g.City[j].hotel_price * (float)r * 0.00036f / 12.0f);
                    g.UserHistory[i, History.SubbizIncome, 0] += price;
                    g.UserAirport[i, j].hotel_profit = price;
                }

                if (g.UserAirport[i, j].travel_agency == 1) //여행사
                {
                    int pivot = 15000; //기준점
                    // The rate is capped at 18% but has no lower bound: 30,000 passengers give
                    // 0.08, while fewer than 15,000 give a negative rate and so negative income.
                    // The cap is hit at 48,750 passengers.
                    float c = (g.UserAirport[i, j].passenger_num - pivot) / (float)pivot * 0.08f;
                    if (c > 0.18f) c = 0.18f; //18%상한
                    g.UserHistory[i, History.SubbizIncome, 0] += (int)(g.City[j].travel_agency_price * c / 12.0f);
                    g.UserAirport[i, j].travel_agency_profit = (int)(g.City[j].travel_agency_price * c / 12.0f);
                }

                if (g.UserAirport[i, j].limousine == 1) //리무진
                {
                    int pivot = 10000; //기준점
                    // The rate is 1% at 10,000 passengers and reaches the 11% cap at 35,000; with
                    // no passengers it is −3%.
                    float c = (g.UserAirport[i, j].passenger_num - pivot) / (float)pivot * 0.04f + 0.01f;
                    if (c > 0.11f) c = 0.11f; //11%상한
                    g.UserHistory[i, History.SubbizIncome, 0] += (int)(g.City[j].limousine_price * c / 12.0f);
                    g.UserAirport[i, j].limousine_profit = (int)(g.City[j].limousine_price * c / 12.0f);
                }
            }



            //수입계산 - 각 공항운영수익
            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.CitySelection[j] != 1) continue;
                // Only selected cities whose airport is owned by this company and has level 0 or
                // more add their eight income figures.
                if (g.AirportInfo[j].own == (i + 1) && g.AirportInfo[j].level >= 0)
                {
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].slot_income; //보유슬롯수익
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].counter_income; //체크인카운터수익
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].office_income; //관리사무실수익
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].lounge_income; //터미널라운지수익
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].maintenance_income; //정비수익
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].fueltank_income; //연료탱크수익 
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].storage_income; //저장소수익
                    g.UserHistory[i, History.AirportIncome, 0] += g.AirportInfo[j].tax_income; // 공항이용세
                }
            }

            //나머지~~~~~~~~~~~~~~~~~~~~~~~~~
            for (int j = 0; j < 5; j++) //직원급여
                g.UserHistory[i, History.PersonalExp, 0] += (int)((long)(g.EmployeeSalary[i, j]) * (long)(g.EmployeeNum[i, j]) / 1000);


            // The tank level before this month's use is kept so that the alarm below fires only on
            // the month the tank runs dry.
            float hold_tmp = g.HoldingFuel[i];


            // Fuel is drawn from the tank at its average price first. Example: holding 100, use
            // 300, average 2, market 3 gives from_tank 200 and FuelExp 200×3 + 200 = 800.
            // fuel_exp_save (3−2)×100 = 100 is the gain over the market price. When holding equals
            // use, the else branch runs and empties the tank.
            if (g.HoldingFuel[i] > g.User[i].fuel_consumption)
            {
                g.HoldingFuel[i] -= g.User[i].fuel_consumption;
                g.User[i].fuel_exp_save = (int)((g.FuelPrice - g.AveFuelPrice[i]) * g.User[i].fuel_consumption); //저장
                g.UserHistory[i, History.FuelExp, 0] = g.User[i].fuel_exp_from_tank = (int)(g.AveFuelPrice[i] * g.User[i].fuel_consumption);
            }
            else
            {
                g.User[i].fuel_exp_save = (int)((g.FuelPrice - g.AveFuelPrice[i]) * g.HoldingFuel[i]); //저장

                g.User[i].fuel_exp_from_tank = (int)(g.HoldingFuel[i] * g.AveFuelPrice[i]);

                g.UserHistory[i, History.FuelExp, 0] = (int)((g.User[i].fuel_consumption - g.HoldingFuel[i]) * g.FuelPrice + g.User[i].fuel_exp_from_tank);
                g.HoldingFuel[i] = 0f;
                g.AveFuelPrice[i] = 0;
            }

            // A negative fuel cost, which a negative price difference could produce, is floored at
            // 0.
            if (g.UserHistory[i, History.FuelExp, 0] < 0) g.UserHistory[i, History.FuelExp, 0] = 0;

            // The alarm is raised only for indices below PlayerNum.
            if (i < g.PlayerNum && hold_tmp > 0.01f && g.HoldingFuel[i] <= 0.01f)
                Info.AddNewAlarm(12, 0, 0, 0, g.TurnNum);




            // Each plane slot filled on a route (up to 5, with −1 meaning empty) adds the plane's
            // max_payload / 15, using integer division. Each owned airport adds (level + 1) × 20.
            int total_airtax = 0;
            for (int j = 0; j < g.RouteNum[i]; j++) //운항고도세
            {
                for (int k = 0; k < 5; k++)//입체운항
                {
                    if (g.Route[i, j].plane_idx[k] != -1)
                    {
                        // PlaneArrayIndex maps a plane id stored in the route to its row in Plane;
                        // a negative result means no such plane, and it is skipped.
                        int arr_idx = g.PlaneArrayIndex[i][g.Route[i, j].plane_idx[k]];
                        if (arr_idx >= 0) 
                            total_airtax += g.PlaneInfo[g.Plane[i, arr_idx].model].max_payload / 15;
                    }
                }
            }
            for (int j = 0; j < Global.CityNum; j++) //공항적재량세
            {
                if (g.CitySelection[j] != 1) continue;

                if (g.AirportInfo[j].own == i + 1)
                    total_airtax += (g.AirportInfo[j].level + 1) * 20;
            }
            // The tax base is scaled by InvestService^1.7: a base of 1,000 at InvestService 2
            // costs about 3,249, and InvestService 0 makes the charge 0. It is assigned with =,
            // unlike most categories.
            g.UserHistory[i, History.SvcInvestExp, 0] = (int)(total_airtax * Mathf.Pow(g.InvestService[i], 1.7f) * 1.0f);




            for (int j = 0; j < Global.CityNum; j++) //지역투자 계산
            {
                // route_exist is cleared and rebuilt from both endpoints of every route, so it
                // reflects only the current route list.
                g.UserCity[i, j].route_exist = 0;
            }

            for (int j = 0; j < g.RouteNum[i]; j++) //투자중인 도시에 대하여 노선 있는지 확인
            {
                g.UserCity[i, g.Route[i, j].city[0]].route_exist = 1;
                g.UserCity[i, g.Route[i, j].city[1]].route_exist = 1;
            }


            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.UserCity[i, j].invest_level > 0)
                {
                    // Investment in a city with neither a route nor a branch is cancelled before
                    // being charged, so that city adds 0 this month.
                    if (g.UserCity[i, j].route_exist == 0 && g.UserCity[i, j].branch == 0) //지역투자는 있는데 노선또는 지점개설이 없으면 0으로
                    {
                        g.UserCity[i, j].invest_level = 0;
                        g.UserCity[i, j].invest_cost = 0;
                    }

                    g.UserHistory[i, History.AdvInvestExp, 0] += g.UserCity[i, j].invest_cost;
                }


                // The owned_slot count is folded into a flat fee: 10 slots give 10 × 4 + 8,000 =
                // 8,040.
                g.UserCity[i, j].branch_exp = 0;

                if (g.UserCity[i, j].branch == 1) //지점세 계산
                {
                    g.UserCity[i, j].branch_exp += g.UserAirport[i, j].owned_slot;
                    g.UserCity[i, j].branch_exp = g.UserCity[i, j].branch_exp * 4 + 8000;
                    g.UserHistory[i, History.BranchExp, 0] += g.UserCity[i, j].branch_exp;
                }
            }

            // The branch_build_exp charge reduces company_profit here; UpdateCompanyCash adds it
            // back and clears it.
            g.UserHistory[i, History.BranchExp, 0] += g.User[i].branch_build_exp; //지점 새로만들어진거




            //보유슬롯 및 건물 운용비




            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.CitySelection[j] != 1) continue;
                // Slot, office and facility costs apply only where the company holds at least one
                // slot.
                if (g.AirportInfo[j].level >= 0 && g.UserAirport[i, j].owned_slot > 0)
                {
                    g.UserHistory[i, History.SlotExp, 0] += (g.UserAirport[i, j].owned_slot * g.AirportInfo[j].slot_cost); //건물 부대시설 운용비
                    g.UserHistory[i, History.OfficeExp, 0] += g.UserAirport[i, j].office * g.AirportInfo[j].office_cost;
                    g.UserHistory[i, History.OfficeExp, 0] += g.UserAirport[i, j].counter * g.AirportInfo[j].counter_cost;
                    g.UserHistory[i, History.OfficeExp, 0] += g.UserAirport[i, j].lounge * g.AirportInfo[j].lounge_cost;   
                    g.UserHistory[i, History.FacilityExp, 0] += g.UserAirport[i, j].fuel_tank * g.AirportInfo[j].fueltank_cost;
                    g.UserHistory[i, History.FacilityExp, 0] += g.UserAirport[i, j].mnt_depot * g.AirportInfo[j].mnt_depot_cost;
                    g.UserHistory[i, History.FacilityExp, 0] += g.UserAirport[i, j].warehouse * g.AirportInfo[j].warehouse_cost;
                }
            }


            //유지비
            g.User[i].maintenance_exp_save = 0;
            // Marks each model present in the fleet, counting planes still on order, so the
            // per-model charge below is paid once per distinct model.
            int[] is_air_model = new int[Global.PlaneModelNum];
            for (int j = 0; j < Global.PlaneModelNum; j++)
                is_air_model[j] = 0;
            for (int j = 0; j < g.PlaneNum[i]; j++)
                is_air_model[g.Plane[i, j].model] = 1;



            // Maintenance grows with fleet size: 20 planes give 1 + 10^0.83/80 ≈ 1.085, and the
            // cap of 5 needs about 2,086 planes.
            float fleet_maint_exp_rate = 1 + Mathf.Pow((float)g.PlaneNum[i] / 2.0f, 0.83f) / 80.0f;
            if (fleet_maint_exp_rate > 5f) fleet_maint_exp_rate = 5f;

            for (int j = 0; j < Global.PlaneModelNum; j++)
            {
                if (is_air_model[j] == 1)
                {
                    if (g.PlaneInfo[j].classnum > 0)
                        g.UserHistory[i, History.MaintenanceExp, 0] += (int)(g.PlaneInfo[j].max_payload * 0.2f * fleet_maint_exp_rate);
                    else
                        g.UserHistory[i, History.MaintenanceExp, 0] += (int)(g.PlaneInfo[j].max_payload * 5.0f * 0.2f * fleet_maint_exp_rate);
                }
            }


            for (int j = 0; j < g.PlaneNum[i]; j++)
            {
                if (g.Plane[i, j].order_status == 0)
                {
                    float rate = 1;
                    // Only a route_idx above 0 is looked up, so 0 is treated like no route, and
                    // the 0.7 rate applies only if either endpoint has a maintenance depot.
                    if (g.Plane[i, j].route_idx > 0)
                    {
                        int arr_idx = g.RouteArrayIndex[i][g.Plane[i, j].route_idx];
                        if (arr_idx >= 0)
                        {
                            if (g.UserAirport[i, g.Route[i, arr_idx].city[0]].mnt_depot > 0
                                || g.UserAirport[i, g.Route[i, arr_idx].city[1]].mnt_depot > 0)
                                rate = 0.7f;

                        }
                    }

                    int value = 0;
                    if (g.PlaneInfo[g.Plane[i, j].model].classnum > 0)
                    {
                        // Model 106 uses multipliers 3 and 18 where other models with classnum
                        // above 0 use 1 and 6. A plane with no lifetime left costs six times as
                        // much in both cases.
                        if (g.Plane[i, j].model == 106)
                        {
                            if (g.Plane[i, j].lifetime_left <= 0)
                                value = (int)(g.PlaneInfo[g.Plane[i, j].model].max_payload * fleet_maint_exp_rate * 18);
                            else
                                value = (int)(g.PlaneInfo[g.Plane[i, j].model].max_payload * fleet_maint_exp_rate * 3);
                        }
                        else
                        {
                            if (g.Plane[i, j].lifetime_left <= 0)
                                value = (int)(g.PlaneInfo[g.Plane[i, j].model].max_payload * fleet_maint_exp_rate * 6);
                            else
                                value = (int)(g.PlaneInfo[g.Plane[i, j].model].max_payload * fleet_maint_exp_rate);
                        }
                    }
                    else
                    {
                        // Models with classnum 0 are charged on five times their max_payload.
                        if (g.Plane[i, j].lifetime_left <= 0)
                            value = (int)(g.PlaneInfo[g.Plane[i, j].model].max_payload * 5.0f * fleet_maint_exp_rate * 6);
                        else
                            value = (int)(g.PlaneInfo[g.Plane[i, j].model].max_payload * 5.0f * fleet_maint_exp_rate);
                    }

                    g.UserHistory[i, History.MaintenanceExp, 0] += (int)(value * rate);

                    // When the depot discount applied, the amount saved, 30% of the full value, is
                    // tracked in maintenance_exp_save, which is reset to 0 at the start of this
                    // step.
                    if (rate < 0.9f)
                        g.User[i].maintenance_exp_save += (int)(value * 0.3f);
                }
            }





            for (int j = 0; j < g.RouteNum[i]; j++)
            {
                // Routes with classify 0 count fares plus additional_income as passenger income;
                // any other value counts fares alone as cargo income. Flight costs are charged for
                // every route.
                if (g.Route[i, j].classify == 0)
                    g.UserHistory[i, History.PassengerIncome, 0] += g.Route[i, j].fare_income + g.Route[i, j].additional_income;
                else
                    g.UserHistory[i, History.CargoIncome, 0] += g.Route[i, j].fare_income;

                g.UserHistory[i, History.FlightExp, 0] += g.Route[i, j].flight_exp;
            }

            for (int j = 0; j < g.PlaneNum[i]; j++)
            {
                // A delivered plane with value 0 whose model is not a lease model pays 7.5% of its
                // price each month. Planes with a nonzero value pay nothing here.
                if (g.PlaneInfo[g.Plane[i, j].model].leasing == false && g.Plane[i, j].value == 0 && g.Plane[i, j].order_status == 0)
                    g.UserHistory[i, History.LeaseExp, 0] += (int)(g.PlaneInfo[g.Plane[i, j].model].price * 0.075f);
                else if (g.Plane[i, j].value == 0) //리스
                {
                    // sell_price also holds the monthly lease charge: it is set to 1.5% of price
                    // the first time and charged unchanged afterwards, so a price change does not
                    // reach an existing lease.
                    if (g.Plane[i, j].sell_price == 0) //처음
                    {
                        g.UserHistory[i, History.LeaseExp, 0] += (int)(g.PlaneInfo[g.Plane[i, j].model].price * 0.015f);
                        g.Plane[i, j].sell_price = (int)(g.PlaneInfo[g.Plane[i, j].model].price * 0.015f); //임대파기시 위약금                  
                    }
                    else
                        g.UserHistory[i, History.LeaseExp, 0] += g.Plane[i, j].sell_price;
                }
            }

            // Insurance is 0.2% of the summed price of delivered planes assigned to routes, and
            // applies only from level 3. Below that the slot is left as it was.
            if (g.User[i].level >= 3)
            {
                long total_vip_exp = 0;
                for (int j = 0; j < g.PlaneNum[i]; j++)
                {
                    if (g.Plane[i, j].order_status == 0 && g.Plane[i, j].route_idx > 0)
                        total_vip_exp += g.PlaneInfo[g.Plane[i, j].model].price;
                }

                g.UserHistory[i, History.InsuranceExp, 0] = (int)(total_vip_exp * 0.002f);
            }

            // These one-shot amounts are moved into the ledger and zeroed, so each purchase or
            // sale is booked in one month only.
            g.UserHistory[i, History.BuyPlaneExp, 0] = g.User[i].buyplane_exp; //항공기 구입비
            g.UserHistory[i, History.SellPlaneIncome, 0] = g.User[i].sellplane_income; // 항공기 판매수입
            g.UserHistory[i, History.AssetSalesLoss, 0] = g.User[i].asset_sales_loss; // 항공기 판매손실
            g.User[i].buyplane_exp = 0;
            g.User[i].sellplane_income = 0;
            g.User[i].asset_sales_loss = 0;


            // company_profit is rebuilt from the ledger, including DepreciationExp, which this
            // method does not set.
            g.User[i].company_profit = 0; // 이 달 매출

            g.User[i].company_profit += g.UserHistory[i, History.PassengerIncome, 0];  		//항공운임수입
            g.User[i].company_profit += g.UserHistory[i, History.CargoIncome, 0]; //전세기 수입
            g.User[i].company_profit += g.UserHistory[i, History.SubbizIncome, 0];		//관광업 수입
            g.User[i].company_profit += g.UserHistory[i, History.AirportIncome, 0]; 			//부대시설 수입

            //cost
            g.User[i].company_profit -= g.UserHistory[i, History.PersonalExp, 0]; 			//직원급여
            g.User[i].company_profit -= g.UserHistory[i, History.FuelExp, 0];        		//연료비
            g.User[i].company_profit -= g.UserHistory[i, History.FlightExp, 0]; 	//운항비
            g.User[i].company_profit -= g.UserHistory[i, History.SvcInvestExp, 0]; 			//운항고도세  
            g.User[i].company_profit -= g.UserHistory[i, History.BranchExp, 0];	 	//지점세
            g.User[i].company_profit -= g.UserHistory[i, History.AdvInvestExp, 0];//지역투자비
            g.User[i].company_profit -= g.UserHistory[i, History.SlotExp, 0]; //건물운용비
            g.User[i].company_profit -= g.UserHistory[i, History.OfficeExp, 0]; //부대시설유지비
            g.User[i].company_profit -= g.UserHistory[i, History.FacilityExp, 0];//시설유지비
            g.User[i].company_profit -= g.UserHistory[i, History.MaintenanceExp, 0];//항공기유지비
            g.User[i].company_profit -= g.UserHistory[i, History.LeaseExp, 0];
            g.User[i].company_profit -= g.UserHistory[i, History.InsuranceExp, 0];
            g.User[i].company_profit -= g.UserHistory[i, History.DepreciationExp, 0];
            g.User[i].company_profit -= g.UserHistory[i, History.AssetSalesLoss, 0]; //항공기 판매손실



            g.UserHistory[i, History.CompanyProfit, 0] = g.User[i].company_profit;



            // Only entries from PlayerNum upward, after turn 36, set aside cash. A month with no
            // profit resets the reserve to 0.
            if (i >= g.PlayerNum && g.TurnNum > 36) //대략 순진익으로 운용자금 설정
            {
                if (g.User[i].company_profit > 0)
                {
                    if (g.CompanyCash[i] - g.User[i].cash_save > g.User[i].company_profit * 0.1f
                        && g.User[i].company_profit > 50000 && g.User[i].cash_save < 7000000)
                    {

                        // With profit 200,000, an odd ai_character[1] saves 20,000 and an even one
                        // saves 4,000. Growth stops once cash_save reaches 7,000,000 or spare cash
                        // above it is under 10% of profit.
                        if (g.User[i].ai_character[1] % 2 == 1)
                        {
                            g.User[i].cash_save += (int)(g.User[i].company_profit * 0.1f);
                        }
                        else
                            g.User[i].cash_save += (int)(g.User[i].company_profit * 0.02f);
                    }

                }
                else g.User[i].cash_save = 0;
            }

        }
    }



    /// <summary>
    /// Applies the month's company_profit to CompanyCash and reads values that CalcIncomeAndExpense
    /// has just written.
    /// </summary>
    static public void UpdateCompanyCash() //자금 계산
    {
        Global g = SceneLoader.gl;

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            g.CompanyCash[i] += g.User[i].company_profit;	
            // Items subtracted in company_profit but not paid in cash now (fuel from the tank,
            // depreciation, asset sale loss, new branch cost) are added back, so they lower profit
            // without lowering cash here.
            g.CompanyCash[i] += g.User[i].fuel_exp_from_tank;//연료탱크에서 사용한 연료대금만큼 비용 삭감

            g.CompanyCash[i] += g.UserHistory[i, History.DepreciationExp, 0];
            g.CompanyCash[i] += g.UserHistory[i, History.AssetSalesLoss, 0]; // 항공기 판매손실

            g.CompanyCash[i] += g.User[i].branch_build_exp;	//지점개설비용

            // overoll_profit is profit before lease costs and feeds CheckSalaryRising.
            g.User[i].overoll_profit = g.User[i].company_profit + g.UserHistory[i, History.LeaseExp, 0];	//전체
            // Cleared so that a new branch is booked only in the month it was opened.
            g.User[i].branch_build_exp = 0;
        }

    }



    /// <summary>
    /// Values each company as cash plus plane values, fuel at its average purchase price, the city
    /// prices of owned hotels, limousines and travel agencies, and its owned airports.
    /// </summary>
    static public void UpdateCompanyValue() //기업가치 계산
    {
        Global g = SceneLoader.gl;

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            g.CompanyValue[i] = g.CompanyCash[i];

            for (int j = 0; j < g.PlaneNum[i]; j++)
            {
                g.CompanyValue[i] += g.Plane[i, j].value;
            }

            g.CompanyValue[i] += (long)(g.HoldingFuel[i] * g.AveFuelPrice[i]);

            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.CitySelection[j] != 1) continue;

                if (g.UserAirport[i, j].hotel > 0) g.CompanyValue[i] += g.City[j].hotel_price;

                if (g.UserAirport[i, j].limousine > 0) g.CompanyValue[i] += g.City[j].limousine_price;

                if (g.UserAirport[i, j].travel_agency > 0) g.CompanyValue[i] += g.City[j].travel_agency_price;
            }

            g.User[i].airport_value = 0;
            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.CitySelection[j] != 1) continue;

                // Owned airports count from level −2. The centre value is (busi_level × 2 +
                // tour_level) × 200, so busi 3 and tour 2 give 1,600.
                if (g.AirportInfo[j].own == (i + 1) && g.AirportInfo[j].level >= -2) //중심지가치 부대시설가치(슬롯가치제외) 건물, 슬롯가치
                {
                    g.User[i].airport_value += ((int)g.City[j].busi_level * 2 + (int)g.City[j].tour_level) * 200; //중심지가치

                    int lv = g.AirportInfo[j].level;

                    // An airport with a pending order is valued one level higher.
                    if (g.AirportInfo[j].order_status != 0)
                        lv += 1;


                    // Levels are clamped to 0..7, so AirportValueByLevel needs at least 8 entries,
                    // and levels −2 and −1 read entry 0.
                    lv = Mathf.Clamp(lv, 0, 7);

                    g.User[i].airport_value += g.AirportValueByLevel[lv]; //건물 부대시설까지 포함한 가격임
                    g.User[i].airport_value += 300000; //기본 가치

                    if (g.City[j].hub == 1) //허브공항
                        g.User[i].airport_value += 200000;
                }
            }

            g.CompanyValue[i] += g.User[i].airport_value;
        }

    }


    /// <summary>
    /// Moves ServiceLevel toward 110 when InvestService is above 2, and away from it when below 2;
    /// at exactly 2 it does not change. The result is floored at 20.
    /// </summary>
    static public void CalcCompanyServiceLevel()
    {
        Global g = SceneLoader.gl;

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            float rate = g.EmployeeRate[i] * 0.02f + 1;
            // At level 60, InvestService 4 and EmployeeRate 0, the step is 2 × 50 × 0.0007 = 0.07.
            g.ServiceLevel[i] += (g.InvestService[i] - 2) * (110 - g.ServiceLevel[i]) * 0.0007f * rate;
            if (g.ServiceLevel[i] < 20f) g.ServiceLevel[i] = 20f;
        }
    }

    /// <summary>
    /// Adjusts salary_basis, a tier from 0 to 4, from company value and overoll_profit.
    /// </summary>
    static public void CheckSalaryRising()
    {
        Global g = SceneLoader.gl;

        // Runs only on turns where TurnNum % 12 is 10, which is once in every 12 turns.
        if (g.TurnNum % 12 != 10) return;

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            //월급상승 코멘트
            if (g.CompanyValue[i] > 2500000 && g.User[i].overoll_profit > 50000 && g.User[i].salary_basis == 0)
                g.User[i].salary_basis = 1;
            else if (g.CompanyValue[i] > 5000000 && g.User[i].overoll_profit > 100000 && g.User[i].salary_basis == 1)
                g.User[i].salary_basis = 2;
            else if (g.CompanyValue[i] > 10000000 && g.User[i].overoll_profit > 150000 && g.User[i].salary_basis == 2)
                g.User[i].salary_basis = 3;
            else if (g.CompanyValue[i] > 20000000 && g.User[i].overoll_profit > 200000 && g.User[i].salary_basis == 3)
                g.User[i].salary_basis = 4;

            // The else-if chain above raises the tier by at most one step. The drop thresholds are
            // lower than the rise thresholds, so a tier is kept while profit stays between them:
            // tier 2 needs over 100,000 to reach but is lost only below 50,000.
            if (g.User[i].salary_basis == 4 && g.User[i].overoll_profit < 200000)
                g.User[i].salary_basis -= 1;
            else if (g.User[i].salary_basis == 3 && g.User[i].overoll_profit < 100000)
                g.User[i].salary_basis -= 1;
            else if (g.User[i].salary_basis == 2 && g.User[i].overoll_profit < 50000)
                g.User[i].salary_basis -= 1;
            else if (g.User[i].salary_basis == 1 && g.User[i].overoll_profit < 25000)
                g.User[i].salary_basis -= 1;


            // Raises the alarm for indices below PlayerNum while salary_basis is above SalaryRate.
            if (i < g.PlayerNum && g.User[i].salary_basis > g.SalaryRate[i]) //New News
                Info.AddNewAlarm(10, 0, 0, 0, g.TurnNum);
        }
    }


    /// <summary>
    /// Updates name_value for each selected city where the company exists, using the invest_level
    /// table entry.
    /// </summary>
    static public void CalcUserCityNameValue() //Company
    {
        Global g = global::g.gl;

        float[] invest_const_value = new float[10] { -1.1f, -0.9f, -0.7f, -0.4f, 0.0f, 0.8f, 1.5f, 2.1f, 2.6f, 3.0f };

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.CitySelection[j] == 1 && g.UserCity[i, j].exist == 1)
                {
                    // invest_level is clamped to 0..9 and written back, which keeps the table
                    // lookups here and in CalcUserCityInvestCost in range.
                    if (g.UserCity[i, j].invest_level > 9)
                        g.UserCity[i, j].invest_level = 9;
                    else if (g.UserCity[i, j].invest_level < 0)
                        g.UserCity[i, j].invest_level = 0;


                    // Below 20 the value always rises: level 0 adds 0.3 × 0.68 = 0.204 ×
                    // NameValueConstValue. At 20 or above, levels 0 to 3 lower it, scaled by 1 −
                    // 3/(value − 17), which is 0 at exactly 20. Levels 4 to 9 raise it, scaled by
                    // about (105 − value)/85, which is 1 at 20 and 0 at 105. Level 4's table entry
                    // of 0 leaves it unchanged.
                    if (g.UserCity[i, j].name_value < 20.0f) //20미만일때는 좀더 많이 상승
                        g.UserCity[i, j].name_value += (invest_const_value[g.UserCity[i, j].invest_level] + 1.4f) * 0.68f * g.NameValueConstValue;
                    else if (g.UserCity[i, j].invest_level <= 3)
                        g.UserCity[i, j].name_value += invest_const_value[g.UserCity[i, j].invest_level] * (1 - 3.0f / (g.UserCity[i, j].name_value - 17.0f)) * g.NameValueConstValue;
                    else
                        g.UserCity[i, j].name_value += invest_const_value[g.UserCity[i, j].invest_level] * (-0.0117647f * g.UserCity[i, j].name_value + 1.235294f) * g.NameValueConstValue;
                }
            }
        }
    }


    /// <summary>
    /// Sets the monthly invest_cost that CalcIncomeAndExpense charges as AdvInvestExp; it is 0 for
    /// level 0 or where the company does not exist in the city.
    /// </summary>
    static public void CalcUserCityInvestCost() //Company
    {
        Global g = global::g.gl;

        float[] invest_cost_rate = new float[10] { 0.0f, 0.18f, 0.4f, 0.67f, 1.0f, 1.5f, 2.5f, 4.0f, 6.0f, 9.0f };

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            for (int j = 0; j < Global.CityNum; j++)
            {
                if (g.UserCity[i, j].exist == 1 && g.UserCity[i, j].invest_level > 0)
                {
                    // The result is truncated and then multiplied by 100, so it is always a
                    // multiple of 100. Example: level 4 (rate 1.0), InvestmentConstValue 1,
                    // name_value 22 gives 32^0.8 = 16; with busi 3 and tour 2 that is 16 × 8 ×
                    // 0.01 = 1.28, so the cost is 100.
                    g.UserCity[i, j].invest_cost = (int)(invest_cost_rate[g.UserCity[i, j].invest_level] * g.InvestmentConstValue *
                        Mathf.Pow((g.UserCity[i, j].name_value + 10), 0.8f) * ((int)g.City[j].busi_level * 2 + (int)g.City[j].tour_level) * 0.01f) * 100;
                }
                else
                    g.UserCity[i, j].invest_cost = 0;
            }
        }
    }


    /// <summary>
    /// A running company is stopped only when its cash is negative and its value is also below
    /// 50,000. It then sets running to 0, so every method here skips it from then on.
    /// </summary>
    static public void CheckBankruptcy()
    {
        Global g = SceneLoader.gl;

        for (int i = 0; i < g.TotalPlayerNum; i++)
        {
            if (g.User[i].running == 0) continue;

            if (g.CompanyCash[i] < 0 && g.CompanyValue[i] < 50000)
            {
                // 파산
                g.User[i].running = 0;
                // The news item is added for any index, unlike the alarms elsewhere, which are
                // raised only below PlayerNum.
                Info.AddNewNews(21, i, 0, 0, g.TurnNum);
            }

        }
    }


} // end of calss Company
