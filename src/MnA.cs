/*
 * Lists rival companies that can be taken over and carries out the takeover. Start registers the
 * view as g.mna_vc, loads the bidding language table and builds mna_company from gl. GetOrder
 * sorts that list by buy price before the scroll view gets one unit per company. OnTakeOverCompany
 * checks cash, plane and route limits and asks for confirmation; confirming message 182 runs the
 * merge, and closing the follow-up message 26 destroys the company management view. OnViewCompany
 * opens the chosen company's data instead.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class MnA : BaseObject
{
    public Text textAirplaneText;
    public Text textRouteText;
    public Text textPassengerText;
    public Text textCargoText;
    public Text textProfitText;

    public ScrollViewController scrollView;
    
    int total_item_num;

    [HideInInspector]
    public Lang lang;

    /// <summary>
    /// Index into the sorted mna_company list, in the same order the units show; it is not a user
    /// index.
    /// </summary>
    [HideInInspector]
    public int selected_company_idx;

    public List<mna_company_unit> mna_company = new List<mna_company_unit>();

    /// <summary>
    /// Snapshot of one listed company; buy_price is company_value plus 10%.
    /// </summary>
    public class mna_company_unit
    {
        public int user_idx;
        public string company_name;
        public int logo_idx;
        public int passenger_plane_num;
        public int cargo_plane_num;
        public int passenger_route_num;
        public int cargo_route_num;
        public int passenger_num;
        public int cargo_ton;
        public int profit;
        public long company_value;
        public long buy_price;
    }
    
    void Start()
    {
        g.mna_vc = this;
        updateText();

        requestMnAlist();

    }

    void updateText()
    {
        if (gl == null)
            return;

        lang = new Lang("language", "mna_bidding_" + gl.Language.ToString());
    }

    public void OnTakeOverCompany(int unit_idx)
    {
        selected_company_idx = unit_idx;

        // Fleet and route totals of the target, added to company 0's counts for the limit checks
        // below.
        int mna_company_plane_num
            = mna_company[selected_company_idx].passenger_plane_num
            + mna_company[selected_company_idx].cargo_plane_num;

        int mna_company_route_num
            = mna_company[selected_company_idx].passenger_route_num
            + mna_company[selected_company_idx].cargo_route_num;

        // Checks run in order and only the first failure is shown; the limits reject totals
        // reaching 6000 planes or 4000 routes, so 5999 planes still pass.
        if (gl.CompanyCash[0] < mna_company[selected_company_idx].buy_price)
        {
            //insufficient money
            showMessageBox(2, 44);
        }
        else if (gl.PlaneNum[0] + mna_company_plane_num >= 6000)
        {
            //민간회사 비행기 초과 
            showMessageBox(2, 73);
        }
        else if (gl.RouteNum[0] + mna_company_route_num >= 4000)
        {
            //민간회사 노선 초과
            showMessageBox(2, 74);
        }
        else
        {
            //confirm
            showMessageBox(3, 182);
        }
    }

    public void OnViewCompany(int unit_idx)
    {
        gl.PlaySound_ClickButton();
        // Sets the company to inspect and flags it as an M&A view before requesting its data; the
        // management view is then destroyed.
        gl.OtherCompanyIndex = mna_company[unit_idx].user_idx;
        gl.OtherUser.is_mna_user = true;

        g.game_main_vc.requestOtherCompanyData();

        Destroy(g.company_management_vc.gameObject);
    }

    #region Requests
    void requestMnAlist()
    {
        response(REQUEST.GET_MNA_LIST);
    }
    #endregion

    #region Over-ride Methods
    protected override void closeMessageYes(int message_index)
    {
        // Only confirmation 182, raised by OnTakeOverCompany, starts the merge.
        base.closeMessageYes(message_index);

        if (message_index == 182)
            response(REQUEST.TAKEOVER_COMPANY);
    }

    protected override void ChangeViewByMessageClose(int message_index)
    {
        base.ChangeViewByMessageClose(message_index);

        // Message 26 follows a finished takeover, and closing it removes the company management
        // view.
        if (message_index == 26)
            Destroy(g.company_management_vc.gameObject);
    }
    #endregion

    enum REQUEST
    {
        GET_MNA_LIST = 0,
        TAKEOVER_COMPANY
    }

    void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.GET_MNA_LIST)
        {
            mna_company.Clear();

            for (int i = 0; i < gl.TotalPlayerNum; i++)
            {
                // Only users whose mna_user_idx is -1 and whose running is 1 are listed, in user
                // order until sorting.
                if (gl.User[i].mna_user_idx == -1 && gl.User[i].running == 1)
                {
                    mna_company_unit unit = new mna_company_unit();

                    unit.company_name = gl.CompanyName[i];
                    unit.user_idx = i;
                    unit.logo_idx = gl.CompanyLogoIndex[i];

                    int passenger_plane_num = 0;
                    int cargo_plane_num = 0;
                    long total_plane_value = 0;

                    for (int j = 0; j < gl.PlaneNum[i]; j++)
                    {
                        // For planes, classnum 0 counts as cargo, while for routes below, classify
                        // 0 counts as passenger.
                        if (gl.PlaneInfo[gl.Plane[i, j].model].classnum == 0)
                            cargo_plane_num++;
                        else
                            passenger_plane_num++;

                        total_plane_value += gl.Plane[i, j].value;
                    }

                    unit.passenger_plane_num = passenger_plane_num;
                    unit.cargo_plane_num = cargo_plane_num;

                    int passenger_route_num = 0; ;
                    int cargo_route_num = 0;

                    for (int j = 0; j < gl.RouteNum[i]; j++)
                    {
                        if (gl.Route[i, j].classify == 0)
                            passenger_route_num++;
                        else
                            cargo_route_num++;
                    }

                    unit.passenger_route_num = passenger_route_num;
                    unit.cargo_route_num = cargo_route_num;

                    // Passenger, cargo and profit figures come from column 0 of UserHistory for
                    // each category.
                    unit.passenger_num = gl.UserHistory[i, History.PassengerNum, 0];
                    unit.cargo_ton = gl.UserHistory[i, History.CargoTon, 0];
                    unit.profit = gl.UserHistory[i, History.CompanyProfit, 0];
                    unit.company_value = gl.CompanyValue[i];
                    // The price is 10% over value, computed in float; for example 500,000 gives
                    // 550,000.
                    unit.buy_price = (long)(gl.CompanyValue[i] * 1.1f);

                    mna_company.Add(unit);
                }
            }

            // The canvas is taken from the grandparent, so this view must sit two levels under it.
            Canvas canvas = this.transform.parent.parent.GetComponent<Canvas>();
            // total_item_num is set to the number of listed companies here. GetOrder also
            // sorts mna_company, so it must run before any unit reads the list.
            total_item_num = mna_company.Count;
            scrollView.Init(canvas, this, (int)ScrollViewController.COLUMN.ONE, total_item_num, GetOrder());
        }
        else if (request_idx == REQUEST.TAKEOVER_COMPANY)
        {
            // MergeCompany folds the target into company 0. Cash drops by buy_price, but company
            // value rises only by the target's company_value; for example 1,100 is paid and 1,000
            // is added.
            User.MergeCompany(0, mna_company[selected_company_idx].user_idx);

            gl.CompanyCash[0] -= mna_company[selected_company_idx].buy_price;
            gl.CompanyValue[0] += mna_company[selected_company_idx].company_value;

            UpdateMoneyView();
            g.game_main_vc.updateValueText();

            // When the merged company is the one currently shown, the main view is told through
            // showCompanyChange(false).
            if (gl.OtherCompanyIndex == mna_company[selected_company_idx].user_idx)
                g.game_main_vc.showCompanyChange(false);

            showDelayMessageBox(1, 26, null, true);
        }
    }

    int[] GetOrder()
    {
        int[] arr = new int[mna_company.Count];

        // Sorts by buy price, highest first, and List.Sort is unstable, so equal prices have no
        // set order. The returned array is just 0 to n-1 because the list itself is now in display
        // order.
        mna_company.Sort(delegate (mna_company_unit x, mna_company_unit y)
        {
            if (x.buy_price > y.buy_price) return -1;
            else if (x.buy_price < y.buy_price) return 1;
            else return 0;
        });

        for (int i = 0; i < arr.Length; i++)
            arr[i] = i;

        return arr;
    }
}
