/*
 * Shows and adjusts the company's staffing: five employee types, a hiring level and a salary
 * level, each level running from 0 to 4. Awake loads the text and recomputes route seat totals,
 * which UpdateEmployeeNum later reads. Each UpdateView then rebuilds salaries and head counts in
 * gl from planes, airports, routes and the two levels before drawing them. The button handlers
 * change the levels in gl, redraw and set HumanDataChanged on the company management screen;
 * raising the salary from the satisfied level first asks for confirmation through message box 99.
 */
using UnityEngine;
using UnityEngine.UI;

public class HumanVC : BaseObject
{
    enum REQUEST
    {
        CHANGE_HUMAN = 0,
    }

    private Etc.Classes.Lang.Lang lang_mgr;
    public RectTransform frame;
    public Text textHumanInfoText;
    public Text textDetailInfo;
    public Text humanTitle;
    public Text[] humanEmptype;
    public Text humanChangeemprate;
    public Text humanChangeempsalary;
    public Text humanSatisfaction;
    public Text humanEmptotalsalary;
    public Text[] empRateText;
    public Text[] empSalaryText;
    public Text[] empTotalSalaryText;
    public Text[] empRate;
    public Text[] empSalary;
    public Text[] empTotalSalary;
    public Sprite[] levelImg;
    public Image[] imageEmpRateGraph;
    public Image[] imageEmpSalaryGraph;
    public Button[] empRateBtn;
    public Button[] empSalaryBtn;
    public Sprite[] satisImg;
    public Image empSatisImg;
    public Text empSatis;
    public Text totalSalary;
    public Text textTotalEmployeeText;
    public Text textTotalEmployee;
    private int pre_employee_rate;
    private int pre_salary_rate;

    /// <summary>
    /// Base monthly salary for each of the five employee types, scaled by SalaryRate in
    /// UpdateEmployeeNum.
    /// </summary>
    int[] salary_basic = new int[5] { 9700, 4900, 6900, 6100, 6800 };

    protected override void Awake()
    {
        // Awake runs before the first OnEnable, so route seats are current when UpdateView first
        // counts staff.
        base.Awake();
        InitView();
        CalcTotalSeat();
    }

    private void OnEnable()
    {
        // Levels as they stand when the screen opens.
        pre_employee_rate = gl.EmployeeRate[gl.CompanyIndex];
        pre_salary_rate = gl.SalaryRate[gl.CompanyIndex];
        UpdateView();
    }

    void InitView()
    {
        lang_mgr = new Etc.Classes.Lang.Lang("language", "human_" + gl.Language.ToString());
        humanTitle.text = lang_mgr.getString("title");        
        textHumanInfoText.text = lang_mgr.getString("human_info");
        textDetailInfo.text = lang_mgr.getString("detail_info");

        for (int i = 0; i < 5; i++)
        {
            humanEmptype[i].text = lang_mgr.getString("emptype_" + i);
            empRateText[i].text = lang_mgr.getString("employee");
            empSalaryText[i].text = lang_mgr.getString("monthly_salary");
            empTotalSalaryText[i].text = lang_mgr.getString("totalsalary");
        }
        humanChangeemprate.text = lang_mgr.getString("changeemprate");
        humanChangeempsalary.text = lang_mgr.getString("changeempsalary");
        humanSatisfaction.text = lang_mgr.getString("satisfaction");
        humanEmptotalsalary.text = lang_mgr.getString("emptotalsalary");
    }

    void UpdateView()
    {
        if (gl == null)
        {
            return;
        }
        // Only company index 0 can change the levels; for any other index all four buttons stay
        // disabled. Button 0 lowers a level and button 1 raises it, and each is disabled at its
        // end of the 0 to 4 range.
        if (gl.CompanyIndex == 0)
        {
            if (gl.EmployeeRate[gl.CompanyIndex] <= 0)
            {
                SetGui.SetButtonDisable(empRateBtn[0]);
                SetGui.SetButtonEnable(empRateBtn[1]);
            }
            else if (gl.EmployeeRate[gl.CompanyIndex] >= 4)
            {
                SetGui.SetButtonEnable(empRateBtn[0]);
                SetGui.SetButtonDisable(empRateBtn[1]);
            }
            else
            {
                SetGui.SetButtonEnable(empRateBtn[0]);
                SetGui.SetButtonEnable(empRateBtn[1]);
            }

            if (gl.SalaryRate[gl.CompanyIndex] <= 0)
            {
                SetGui.SetButtonDisable(empSalaryBtn[0]);
                SetGui.SetButtonEnable(empSalaryBtn[1]);
            }
            else if (gl.SalaryRate[gl.CompanyIndex] >= 4)
            {
                SetGui.SetButtonEnable(empSalaryBtn[0]);
                SetGui.SetButtonDisable(empSalaryBtn[1]);
            }
            else
            {
                SetGui.SetButtonEnable(empSalaryBtn[0]);
                SetGui.SetButtonEnable(empSalaryBtn[1]);
            }
        }
        else
        {
            SetGui.SetButtonDisable(empRateBtn[0]);
            SetGui.SetButtonDisable(empRateBtn[1]);
            SetGui.SetButtonDisable(empSalaryBtn[0]);
            SetGui.SetButtonDisable(empSalaryBtn[1]);
        }
        
        // Bars up to and including the current level take their own sprite and the rest take
        // levelImg[5]; at level 2, bars 0 to 2 are lit.
        for (int i = 0; i < imageEmpRateGraph.Length; i++)
        {
            if (i <= gl.EmployeeRate[gl.CompanyIndex])
            {
                imageEmpRateGraph[i].sprite = levelImg[i];
            }
            else
            {
                imageEmpRateGraph[i].sprite = levelImg[5];
            }
        }

        for (int i = 0; i < imageEmpSalaryGraph.Length; i++)
        {
            if (i <= gl.SalaryRate[gl.CompanyIndex])
            {
                imageEmpSalaryGraph[i].sprite = levelImg[i];
            }
            else
            {
                imageEmpSalaryGraph[i].sprite = levelImg[5];
            }
        }
        
        // Staff are unsatisfied while the salary level is below the company's salary_basis.
        if (gl.SalaryRate[gl.CompanyIndex] < gl.User[gl.CompanyIndex].salary_basis)
        {
            empSatis.text = lang_mgr.getString("unsatisfied");
            empSatis.color = new Color(1, 0.15686275f, 0f, 1);
        }
        else
        {
            empSatis.text = lang_mgr.getString("satisfied");
            empSatis.color = new Color(0.627451f, 1, 0.039215688f, 1);
        }

        // Must run before the loop below, which displays the counts and salaries it writes.
        UpdateEmployeeNum();

        int total_employee = 0;
        for (int i = 0; i < 5; i++)
        {
            total_employee += gl.EmployeeNum[gl.CompanyIndex, i];
            empRate[i].text = Currency.currency(gl.EmployeeNum[gl.CompanyIndex, i]);
            empSalary[i].text = "$" + Currency.currency(gl.EmployeeSalary[gl.CompanyIndex, i]);
            // Monthly cost in thousands: 120 staff at 9700 give 1,164,000 / 1000 = 1164.
            int calc = (int)(gl.EmployeeNum[gl.CompanyIndex, i] * (gl.EmployeeSalary[gl.CompanyIndex, i] / 1000f));           
            empTotalSalary[i].text = Currency.currencyLDollor(calc);
        }

        // The long casts keep each count-times-salary product from overflowing int, and each term
        // is divided by 1000 before summing.
        long temp = (long)gl.EmployeeNum[gl.CompanyIndex, 0] * gl.EmployeeSalary[gl.CompanyIndex, 0] / 1000
                                + (long)gl.EmployeeNum[gl.CompanyIndex, 1] * gl.EmployeeSalary[gl.CompanyIndex, 1] / 1000
                                + (long)gl.EmployeeNum[gl.CompanyIndex, 2] * gl.EmployeeSalary[gl.CompanyIndex, 2] / 1000
                                + (long)gl.EmployeeNum[gl.CompanyIndex, 3] * gl.EmployeeSalary[gl.CompanyIndex, 3] / 1000
                                + (long)gl.EmployeeNum[gl.CompanyIndex, 4] * gl.EmployeeSalary[gl.CompanyIndex, 4] / 1000;

        totalSalary.text = Currency.currencyLDollor(temp);

        textTotalEmployeeText.text = lang_mgr.getString("total_employee");
        textTotalEmployee.text = Currency.currency(total_employee);
    }

    void UpdateEmployeeNum()
    {
        for (int i = 0; i < 5; i++)
        {
            // Salary grows by 10% per level: at SalaryRate 2, type 0 earns 9700 × 1.2 = 11640.
            gl.EmployeeSalary[gl.CompanyIndex, i] = (int)(salary_basic[i] * (((float)gl.SalaryRate[gl.CompanyIndex] / 10f) + 1f)); // 5단계
        }

        // 항공사별 고용수
        for (int i = 0; i < 5; i++)
        {
            // Counts are rebuilt on every call (types 1 and 3 are assigned outright further down),
            // so repeated UpdateView calls do not pile up.
            gl.EmployeeNum[gl.CompanyIndex, i] = 0;
        }
        // 비행기에 따른 고용수
        for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
        {
            // Only planes with an order_status of zero or below add staff. Type 0 gets the model's
            // full employee figure when classnum is above 0 and 40% of it otherwise, and type 2
            // always gets 80%.
            if (gl.Plane[gl.CompanyIndex, i].order_status <= 0)
            {
                if (gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].classnum > 0)
                {
                    gl.EmployeeNum[gl.CompanyIndex, 0] += gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].employee;
                }
                else
                {
                    gl.EmployeeNum[gl.CompanyIndex, 0] += (int)(gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].employee * 0.4f);
                }
                gl.EmployeeNum[gl.CompanyIndex, 2] += (int)(gl.PlaneInfo[gl.Plane[gl.CompanyIndex, i].model].employee * 0.8f);
            }
        }

        // 정비 인원
        gl.EmployeeNum[gl.CompanyIndex, 1] = 10;
        // Type 1 starts at 10 and adds 6 for each city where the company owns any slot, plus one
        // per thousand seats on each route.
        for (int j = 0; j < Global.CityNum; j++)
        {
            if (gl.UserAirport[gl.CompanyIndex, j].owned_slot > 0)
            {
                gl.EmployeeNum[gl.CompanyIndex, 1] += 6;
            }
        }

        // 총 좌석수에 따른 고용수
        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            // C, Y, F 총 좌석수에 따른 직원수 
            gl.EmployeeNum[gl.CompanyIndex, 1] += (int)((gl.Route[gl.CompanyIndex, i].total_seat[0] + gl.Route[gl.CompanyIndex, i].total_seat[1] + gl.Route[gl.CompanyIndex, i].total_seat[2]) * 0.001f);

            // 운행 스케줄에 따른 직원수
            gl.EmployeeNum[gl.CompanyIndex, 4] += 5;
        }
        
        // 경영 전략에 따른 직원수
        gl.EmployeeNum[gl.CompanyIndex, 3] = (int)((gl.EmployeeNum[gl.CompanyIndex, 0] + gl.EmployeeNum[gl.CompanyIndex, 1] + gl.EmployeeNum[gl.CompanyIndex, 2] + gl.EmployeeNum[gl.CompanyIndex, 4]) * 0.1f);

        // 사옥 건설 보유시 직원수 가중치
        for (int i = 0; i < Global.CityNum; i++)
        {
            // AirportInfo[i].own holds the company index plus one, and each matching city adds 120
            // to type 3 and 28 to type 4. Type 3's base of 10% of the other four types is set
            // before this bonus and before the scaling below.
            if (gl.AirportInfo[i].own == gl.CompanyIndex + 1)
            {
                gl.EmployeeNum[gl.CompanyIndex, 3] += 120;
                gl.EmployeeNum[gl.CompanyIndex, 4] += 28;
            }
        }

        // 고용 규모
        int total_emp = 0;
        // Sums types 0 to 4 before the hiring level is applied.
        for (int i = 0; i < 5; i++)
        {
            total_emp += gl.EmployeeNum[gl.CompanyIndex, i]; // 비행사 + 지원부서
        }
        // Larger staffs get a larger multiplier: 900 staff give 1 + 1/10 = 1.1, 9000 give about 1
        // + 8.5/10 = 1.85, and the cap keeps it at 3.5 or below.
        float scale = 1 + Mathf.Pow(total_emp / 900f, 0.93f) / 10f; // 고용 규모 0.93
        if (scale > 3.5f)
        {
            scale = 3.5f;
        }

        // 고용 정책
        for (int i = 0; i < 5; i++)
        {
            // The hiring level scales every type by 0.85 at level 0, 1.0 at level 1 and up to 1.45
            // at level 4, on top of scale; 200 staff at level 1 with a scale of 1.1 become 220.
            gl.EmployeeNum[gl.CompanyIndex, i] = (int)(gl.EmployeeNum[gl.CompanyIndex, i] * (((float)gl.EmployeeRate[gl.CompanyIndex] * 0.15f) + 0.85f) * scale);
        }

        // 직원 총합계
        gl.EmployeeNum[gl.CompanyIndex, 5] = 0;
        // Column 5 holds the total of types 0 to 4 after scaling.
        for (int i = 0; i < 5; i++)
        {
            gl.EmployeeNum[gl.CompanyIndex, 5] += gl.EmployeeNum[gl.CompanyIndex, i];
        }
        textTotalEmployee.text = Currency.currency(gl.EmployeeNum[gl.CompanyIndex, 5]);
    }

    void CalcTotalSeat()
    {
        // For each route, total_seat is rebuilt from the planes in its five plane_idx slots, and a
        // slot of 0 ends the list.
        for (int j = 0; j < gl.RouteNum[gl.CompanyIndex]; j++)
        {
            for (int i = 0; i < 3; i++)
            {
                gl.Route[gl.CompanyIndex, j].total_seat[i] = 0;
            }
            // l_schedule is the number of the route's flights not yet assigned; each plane takes
            // as many as its speed allows, up to what remains.
            int l_schedule = gl.Route[gl.CompanyIndex, j].schedule;
            for (int i = 0; i < 5; i++)
            {
                if (gl.Route[gl.CompanyIndex, j].plane_idx[i] > 0)
                {
                    int index = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, j].plane_idx[i]);
                    // A plane id that getPlaneArrayIndex cannot map gives a negative index and is
                    // skipped without ending the loop.
                    if (index >= 0)
                    {
                        int l_max = 0;
                        // stop_over 0 is a direct route. A value of 1 takes its third city from
                        // the route at j + 1, and any other value takes it from the route at j - 1
                        // with the first two cities swapped, so the partner route must sit next to
                        // this one in the array.
                        if (gl.Route[gl.CompanyIndex, j].stop_over == 0)
                        {
                            l_max = gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, j].city[0], gl.Route[gl.CompanyIndex, j].city[1], gl.Plane[gl.CompanyIndex, index].speed);
                        }
                        else if (gl.Route[gl.CompanyIndex, j].stop_over == 1)
                        {
                            l_max = gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, j].city[0], gl.Route[gl.CompanyIndex, j].city[1], gl.Route[gl.CompanyIndex, j + 1].city[1], gl.Plane[gl.CompanyIndex, index].speed);
                        }
                        else
                        {
                            l_max = gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, j].city[1], gl.Route[gl.CompanyIndex, j].city[0], gl.Route[gl.CompanyIndex, j - 1].city[0], gl.Plane[gl.CompanyIndex, index].speed);
                        }
                        // Each of the three classes gains seat_num times flights times 4. With a
                        // schedule of 10 and two planes each allowed 6, the first plane adds 6 × 4
                        // × seats and leaves 4, and the second adds 4 × 4 × seats and ends the
                        // loop.
                        if (l_schedule > l_max)
                        {
                            for (int k = 0; k < 3; k++)
                            {
                                gl.Route[gl.CompanyIndex, j].total_seat[k] += gl.Plane[gl.CompanyIndex, index].seat_num[k] * l_max * 4;
                            }
                            l_schedule -= l_max;

                        }
                        else
                        {
                            for (int k = 0; k < 3; k++)
                            {
                                gl.Route[gl.CompanyIndex, j].total_seat[k] += gl.Plane[gl.CompanyIndex, index].seat_num[k] * l_schedule * 4;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }

    public void OnTouchRateButton(int index)
    {
        if (gl == null)
        {
            return;
        }
        // Presses past either end of the 0 to 4 range do nothing.
        if (gl.EmployeeRate[gl.CompanyIndex] <= 0 && index == 0)
        {
            return;
        }
        if (gl.EmployeeRate[gl.CompanyIndex] >= 4 && index == 1)
        {
            return;
        }

        gl.PlaySound_PlusMinus();

        if (index == 0)
        {
            gl.EmployeeRate[gl.CompanyIndex]--;
        }
        else
        {
            gl.EmployeeRate[gl.CompanyIndex]++;
        }
        UpdateView();

        // Tells the company management screen that staffing changed.
        g.company_management_vc.HumanDataChanged = true;
    }    

    public void requestHumanDataChange()
    {
        response(REQUEST.CHANGE_HUMAN);
    }

    public void OnTouchSalaryButton(int index)
    {
        if (gl == null)
        {
            return;
        }

        if (gl.SalaryRate[gl.CompanyIndex] <= 0 && index == 0)
        {
            return;
        }
        if (gl.SalaryRate[gl.CompanyIndex] >= 4 && index == 1)
        {
            return;
        }

        // A raise from salary_basis or above is not applied here: message box 99 asks first, and
        // closeMessageYes adds the level only on yes. The range checks above run before the box
        // appears, so the confirmed level stays at 4 or below.
        if(index == 1 && gl.SalaryRate[gl.CompanyIndex] >= gl.User[gl.CompanyIndex].salary_basis)
        {
            showMessageBox(3, 99);
            return;
        }

        gl.PlaySound_PlusMinus();

        if (index == 0)
        {
            gl.SalaryRate[gl.CompanyIndex]--;
        }
        else
        {
            gl.SalaryRate[gl.CompanyIndex]++;
        }
        UpdateView();

        g.company_management_vc.HumanDataChanged = true;
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        if (message_index == 99)
        {
            gl.SalaryRate[gl.CompanyIndex] += 1;
            UpdateView();

            g.company_management_vc.HumanDataChanged = true;

        }
    }

    void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.CHANGE_HUMAN)
        {
            // Hands control to the company management screen's changeTab.
            g.company_management_vc.changeTab();
        }
    }
    
}
