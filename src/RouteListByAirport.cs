/*
 * Builds and runs the route list for one selected airport. It collects the current company's
 * routes of the chosen kind (passenger or cargo) that start or end at that airport and pass the
 * active list filter, ranks them by the chosen sort key, and hands the ranks to a scroll view that
 * draws the rows. Awake and ReInit fill the route array before calling GetOrder, because the
 * ranking reads the array and its count. Sort, filter and kind choices live in shared gl fields,
 * while the scroll position is kept in static fields while a route is opened and cleared on Back.
 * Favorite marks are changed through TabFavorite or OnSetFavoriteMarking, and both end in
 * response.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class RouteListByAirport : BaseObject
{
    public RectTransform frame;
    public Text textTitle;
    public Text textRouteNum;

    public Button   buttonPassenger;
    public Button   buttonCargo;
    /// <summary>
    /// Seven sort tabs: the tab for sort key k (1 to 7) is element k-1, which is the one UpdateView
    /// highlights.
    /// </summary>
    public Button[] buttonSort = new Button[7];
    public Button   buttonFare;
    public Button   buttonSchedule;

    [HideInInspector]
    public int[]    route = new int[4000];

    public GameObject FrameRouteMarking;
    public Sprite   spriteListTab;
    public Sprite   spriteListTabDn;
    public Sprite[] spriteStopOver = new Sprite[3];
    public Sprite[] spriteUpDown = new Sprite[2];
    public Sprite[] spriteClassify = new Sprite[2];
    public Sprite[] spriteFavorite = new Sprite[2];
    public ScrollViewController scrollView;

    private int total_item_num;
    /// <summary>
    /// Set in Awake from the language: 25 for languages 0, 2 and 3, and 22 for all others. Exposed
    /// through FontSize.
    /// </summary>
    private int font_size;
    private const int ASCII_FONT_SIZE = 25;
    private const int UNICODE_FONT_SIZE = 22;

    /// <summary>
    /// These are static, so the position outlives this object while a route is opened from TabList.
    /// RestoreScrollViewPosition reapplies it and Back sets it to zero.
    /// </summary>
    private static int saved_scrollview_start_index = 0;
    private static float saved_scrollview_anchor_position_y = 0;

    private bool tooltip;
    private int  fare_type;
    private int selected_route;
    /// <summary>
    /// The favorite value that response writes: a marking button index from OnSetFavoriteMarking,
    /// or 0 to clear the mark.
    /// </summary>
    private int set_favorite;
    private bool show_route_type;

    private Etc.Classes.Lang.Lang lang_mgr;

    //----- request index -----
    private enum REQUEST
    {
        CHANGE_FAVORITE
    };



    //-----
    public int FareType
    {
        get { return fare_type; }
    }

    public int FontSize
    {
        get { return font_size; }
    }

    public string WaitingApprovalString
    {
        set;
        get;
    }

    protected override void Awake()
    {
        base.Awake();

        g.route_list_by_airport = this;

        // When list type 1 was saved, the other user is flagged and the company index is above 0,
        // both the live and saved list types fall back to 0, which lists every route.
        if (gl.SaveRouteListType == 1 || gl.SaveRouteListType == 1)
            if (gl.OtherUser.is_mna_user && gl.CompanyIndex > 0) {
                gl.SaveRouteListType = 0;
                gl.RouteListType = 0;
            }

        lang_mgr = new Lang("language", "routelist_" + gl.Language + "");

        // set font size by language locale
        font_size = UNICODE_FONT_SIZE;
        if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3)
        {
            font_size = ASCII_FONT_SIZE;
        }

        FrameRouteMarking.SetActive(false);

        textTitle.text = lang_mgr.getString("route_list");
        buttonPassenger.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
        buttonCargo.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");

        fare_type = PlayerPrefs.GetInt("FARE_TYPE", 0);
        WaitingApprovalString = lang_mgr.getString("waiting_approval");

        // Sort settings are restored before SetRouteArray and GetOrder, so the first ranking uses
        // the last saved key and direction.
        gl.RouteListSortBy = gl.SaveRouteListSortBy;
        gl.RouteListSortUp = gl.SaveRouteListSortUp;

        // The array must be filled before UpdateView shows its count and before GetOrder ranks it.
        SetRouteArray();

        UpdateView();

        Canvas canvas = transform.root.GetComponent<Canvas>();
        // The scroll view gets the item count and one rank per item. GetOrder also writes the same
        // ranks into gl.ItemOrder, which the tap handlers read.
        scrollView.Init(canvas, this, (int)ScrollViewController.COLUMN.ONE, total_item_num, GetOrder(gl.RouteListSortBy));
        // Moving the marking frame to the last sibling draws it above the list rows.
        FrameRouteMarking.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Refills route with the company's routes of the current kind (gl.IsCargo) that touch the
    /// selected airport and pass the list type filter. n1 counts the companies on the route's city
    /// pair. When n1 is at most 1 and the route is a stop-over leg, n2 takes the count of the other
    /// leg, read from the next row for leg 1 and from the previous row for leg 2. Type 1 keeps
    /// routes where either leg has more than one company, type 2 routes where neither does, type 3
    /// stop-over legs, type 4 any favorite, and types 5 to 9 favorite marks 1 to 5.
    /// </summary>
    private void SetRouteArray()
    {
        total_item_num = 0;

        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++) {
            int c1 = gl.Route[gl.CompanyIndex, i].city[0];
            int c2 = gl.Route[gl.CompanyIndex, i].city[1];
            int a1 = gl.Route[gl.CompanyIndex, i].airport[0];
            int a2 = gl.Route[gl.CompanyIndex, i].airport[1];
            int n1 = 0;
            int n2 = 0;

            if (gl.Route[gl.CompanyIndex, i].classify == gl.IsCargo) {
                n1 = gl.RouteSum[c1, c2].company_num[gl.IsCargo];
                if (n1 <= 1) {
                    if (gl.Route[gl.CompanyIndex, i].stop_over == 1)
                        n2 = gl.RouteSum[gl.Route[gl.CompanyIndex, i + 1].city[0], gl.Route[gl.CompanyIndex, i + 1].city[1]].company_num[gl.IsCargo];
                    else if (gl.Route[gl.CompanyIndex, i].stop_over == 2)
                        n2 = gl.RouteSum[gl.Route[gl.CompanyIndex, i - 1].city[0], gl.Route[gl.CompanyIndex, i - 1].city[1]].company_num[gl.IsCargo];
                }

                // && binds tighter than ||, so a route matches when its first city and airport, or
                // its second city and airport, equal the selection.
                if (c1 == gl.SelectedCityforAirport && a1 == gl.SelectedAirportforAirport || c2 == gl.SelectedCityforAirport && a2 == gl.SelectedAirportforAirport) {
                    if (gl.RouteListType == 0
                            || (gl.RouteListType == 1 && (n1 > 1 || n2 > 1))
                            || (gl.RouteListType == 2 && (n1 <= 1 && n2 <= 1))
                            || (gl.RouteListType == 3 && gl.Route[gl.CompanyIndex, i].stop_over > 0)
                            || (gl.RouteListType == 5 && gl.Route[gl.CompanyIndex, i].favorite == 1)
                            || (gl.RouteListType == 6 && gl.Route[gl.CompanyIndex, i].favorite == 2)
                            || (gl.RouteListType == 7 && gl.Route[gl.CompanyIndex, i].favorite == 3)
                            || (gl.RouteListType == 8 && gl.Route[gl.CompanyIndex, i].favorite == 4)
                            || (gl.RouteListType == 9 && gl.Route[gl.CompanyIndex, i].favorite == 5)
                            || (gl.RouteListType == 4 && gl.Route[gl.CompanyIndex, i].favorite > 0)) {
                        route[total_item_num] = i;
                        total_item_num++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the list after the passenger or cargo kind changes. The marking frame is hidden,
    /// then the array is refilled before it is ranked again.
    /// </summary>
    public void ReInit()
    {
        FrameRouteMarking.SetActive(false);

        SetRouteArray();

        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }

    public void TabList(int idx)   // tab list item
    {
        gl.PlaySound_ClickButton();

        FrameRouteMarking.SetActive(false);

        // During turn end a tap does nothing. Otherwise the tapped item's rank and the list size
        // are left in gl, the scroll position is saved, and a route management view is created
        // under the main scene. This object is only deactivated, not destroyed, so its state stays
        // in place.
        if (!gl.IsEndTurn) {
            gl.ItemOrderIndex = gl.ItemOrder[idx];
            gl.OrderMaxNum = total_item_num;

            gl.IsNewRoute = false;

            // save scroll position
            saved_scrollview_start_index = scrollView.StartMainIdx;
            saved_scrollview_anchor_position_y = scrollView.AnchorPositionY;

            RouteManagement.FromView = RouteManagement.FromViewType.None;

            GameObject view = Instantiate(Resources.Load("SubView/MakeRoute/RouteManagementVC")) as GameObject;
            view.transform.SetParent(SceneLoader.GameMainScene.transform);

            view = null;

            gameObject.SetActive(false);
        }
    }

    public void OnSetFavoriteMarking(int btn_idx)
    {
        set_favorite = btn_idx;
        response(REQUEST.CHANGE_FAVORITE);
    }

    /// <summary>
    /// Finds the gl.Route index for the tapped row by searching for the item whose rank equals the
    /// tapped item's rank. A route that is already marked is cleared at once. For an unmarked
    /// route, the tap toggles the marking frame, which opens 36 units left of the tapped position
    /// so OnSetFavoriteMarking can apply a mark.
    /// </summary>
    public void TabFavorite(int idx, Vector2 unit_position)
    {
        gl.ItemOrderIndex = gl.ItemOrder[idx];
        for (int i = 0; i < total_item_num; i++) {
            if (gl.ItemOrder[i] == gl.ItemOrderIndex) {
                gl.SelectedRoute = route[i];
                break;
            }
        }

        set_favorite = gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite;

        if (set_favorite > 0) {
            set_favorite = 0; // set unmarking
            response(REQUEST.CHANGE_FAVORITE);
        }
        else if (FrameRouteMarking.activeSelf) {
            FrameRouteMarking.SetActive(false);
        }
        else {
            FrameRouteMarking.SetActive(true);
            FrameRouteMarking.GetComponent<RectTransform>().anchoredPosition = unit_position - Vector2.right * 36f;
        }
    }

    /// <summary>
    /// Ranks items without moving any data. For each pair, the item that should come later has its
    /// counter raised, so each item ends with the number of items before it, from 0 to
    /// total_item_num - 1. Example for sort 4 with satisfaction values 5, 9 and 7: pairs (5,9) and
    /// (5,7) each raise item 0, and pair (9,7) raises item 2, giving ranks 2, 0 and 1. When two
    /// items tie, the later one is raised, so equal items keep their row order.
    /// </summary>
    private int[] GetOrder(int sort_by)
    {
        // Clears only the slots in use, because the shared gl.ItemOrder is reused by every
        // ranking.
        for (int i = 0; i < total_item_num; i++) {
            gl.ItemOrder[i] = 0;
        }

        if (sort_by == 0) { // default
            for (int i = 0; i < total_item_num; i++) {
                gl.ItemOrder[i] = i;
            }
        }
        else if (sort_by == 1) { // order by city name
            // Sort 1 compares the first city name by ordinal character codes, then the first
            // airport index, then the second city name. A full tie places the earlier row first.
            for (int i = 0; i < total_item_num - 1; i++) {
                string c1 = gl.City[gl.Route[gl.CompanyIndex, route[i]].city[0]].name;
                string c2 = gl.City[gl.Route[gl.CompanyIndex, route[i]].city[1]].name;

                for (int j = i + 1; j < total_item_num; j++) {
                    string c3 = gl.City[gl.Route[gl.CompanyIndex, route[j]].city[0]].name;
                    string c4 = gl.City[gl.Route[gl.CompanyIndex, route[j]].city[1]].name;

                    if (string.CompareOrdinal(c1, c3) > 0)
                        gl.ItemOrder[i]++;
                    else if (string.CompareOrdinal(c1, c3) < 0)
                        gl.ItemOrder[j]++;
                    else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] > gl.Route[gl.CompanyIndex, route[j]].airport[0])
                        gl.ItemOrder[i]++;
                    else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] < gl.Route[gl.CompanyIndex, route[j]].airport[0])
                        gl.ItemOrder[j]++;
                    else if (string.CompareOrdinal(c2, c4) > 0)
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[j]++;
                }
            }

            // Moves every second leg (stop_over 2) to just after the row before it, and the ranks
            // stay a permutation. If leg 2 ranks below leg 1, for example leg 1 at 5 and leg 2 at
            // 2, leg 2 takes 5, ranks 3 and 4 drop to 2 and 3, and leg 1 drops to 4. Otherwise,
            // for example leg 1 at 1 and leg 2 at 4, ranks 2 and 3 rise to 3 and 4, and leg 2
            // becomes 2.
            for (int i = 1; i < total_item_num; i++) {
                int order;
                if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2) {
                    order = gl.ItemOrder[i];
                    if (gl.ItemOrder[i] < gl.ItemOrder[i - 1]) {
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1];
                        for (int j = 0; j < total_item_num; j++) {
                            if (gl.ItemOrder[j] > order && gl.ItemOrder[j] < gl.ItemOrder[i])
                                gl.ItemOrder[j]--;
                        }
                        gl.ItemOrder[i - 1]--;
                    }
                    else {
                        for (int j = 0; j < total_item_num; j++) {
                            if (gl.ItemOrder[j] > gl.ItemOrder[i - 1] && gl.ItemOrder[j] < order)
                                gl.ItemOrder[j]++;
                        }
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1] + 1;
                    }
                }
            }
        }
        else if (sort_by == 2) { // order by distance
            // Sort 2 puts longer routes first. Distances for rows 1 onward are computed once, in
            // the first outer pass, where j covers every later row, and cached in dist. Row i's
            // own distance is recomputed on each pass.
            int[] dist = new int[4000];
            int j2 = 0;

            for (int i = 0; i < total_item_num - 1; i++) {
                int s1 = gl.GetDistance(gl.Route[gl.CompanyIndex, route[i]].city[0], gl.Route[gl.CompanyIndex, route[i]].city[1]);

                for (int j = i + 1; j < total_item_num; j++) {
                    if (j2 == 0)
                        dist[j] = gl.GetDistance(gl.Route[gl.CompanyIndex, route[j]].city[0], gl.Route[gl.CompanyIndex, route[j]].city[1]);

                    if (s1 < dist[j])
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[j]++;
                }

                j2 = 1;
            }
        }
        else if (sort_by == 3) { // oder by plane model
            // Sort 3 compares the model name of each route's first plane by ordinal, with the
            // greater name placed first. Plane array indices for rows 1 onward are cached in the
            // first pass, as in sort 2. An index of -1 means no plane name is read for that row.
            int[] idx = new int[6000];
            int part = 0;

            for (int i = 0; i < total_item_num - 1; i++) {
                int j = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route[i]].plane_idx[0]);
                for (int i2 = i + 1; i2 < total_item_num; i2++) {
                    if (part == 0)
                        idx[i2] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route[i2]].plane_idx[0]);

                    string r1 = string.Empty;
                    string r2 = string.Empty;
                    if (j > -1) r1 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, j].model].name;
                    if (idx[i2] > -1) r2 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, idx[i2]].model].name;

                    if (string.CompareOrdinal(r1, r2) < 0)
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[i2]++;
                }
                part = 1;
            }
        }
        else if (sort_by == 4) { // order by satisfaction
            // Sorts 4, 5 and 6 put the higher satisfaction, first passenger count or first
            // occupancy value first.
            for (int i = 0; i < total_item_num - 1; i++) {
                for (int j = i + 1; j < total_item_num; j++) {
                    int a1 = gl.Route[gl.CompanyIndex, route[i]].satisfaction;
                    int a2 = gl.Route[gl.CompanyIndex, route[j]].satisfaction;

                    if (a1 < a2)
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[j]++;
                }
            }
        }
        else if (sort_by == 5) { // order by passenger number
            for (int i = 0; i < total_item_num - 1; i++) {
                for (int j = i + 1; j < total_item_num; j++) {
                    int p1 = gl.Route[gl.CompanyIndex, route[i]].passenger[0];
                    int p2 = gl.Route[gl.CompanyIndex, route[j]].passenger[0];

                    if (p1 < p2)
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[j]++;
                }
            }
        }
        else if (sort_by == 6) { // order by occupancy
            for (int i = 0; i < total_item_num - 1; i++) {
                for (int j = i + 1; j < total_item_num; j++) {
                    int o1 = gl.Route[gl.CompanyIndex, route[i]].occupancy[0];
                    int o2 = gl.Route[gl.CompanyIndex, route[j]].occupancy[0];

                    if (o1 < o2)
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[j]++;
                }
            }
        }
        else if (sort_by == 7) { // order by profit
            // Unlike the sorts above, sort 7 puts the lower first profit value first.
            for (int i = 0; i < total_item_num - 1; i++) {
                for (int j = i + 1; j < total_item_num; j++) {
                    int e1 = gl.Route[gl.CompanyIndex, route[i]].profit[0];
                    int e2 = gl.Route[gl.CompanyIndex, route[j]].profit[0];

                    if (e1 > e2)
                        gl.ItemOrder[i]++;
                    else
                        gl.ItemOrder[j]++;
                }
            }
        }

        // Ascending order reverses every rank, so r becomes total_item_num - r - 1; with 4 items,
        // rank 0 becomes 3. For sort 1 this would put a stop-over's second leg before its first,
        // so leg 1 moves back by one and leg 2 forward by one. For example, legs at 1 and 2 become
        // 2 and 1, then 1 and 2 again.
        if (gl.RouteListSortUp) {
            int[] o = new int[total_item_num];
            for (int i = 0; i < total_item_num; i++)
                o[i] = gl.ItemOrder[i];
            for (int i = 0; i < total_item_num; i++)
                gl.ItemOrder[i] = total_item_num - o[i] - 1;
            if (sort_by == 1) {
                for (int i = 0; i < total_item_num; i++) {
                    if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 1)
                        gl.ItemOrder[i] -= 1;
                    else if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2)
                        gl.ItemOrder[i] += 1;
                }
            }
        }

        // The returned copy goes to the scroll view, and gl.ItemOrder keeps the same ranks for
        // TabList and TabFavorite.
        int[] result = new int[total_item_num];

        for (int i = 0; i < total_item_num; i++) {
            result[i] = gl.ItemOrder[i];
        }

        // Saving the settings here means every reorder, including the one in ReInit, records the
        // key and direction that Awake restores.
        gl.SaveRouteListSortBy = gl.RouteListSortBy;
        gl.SaveRouteListSortUp = gl.RouteListSortUp;

        return result;
    }

    public void SortItem(int tag)  // sort by
    {
        gl.PlaySound_SortingButton();

        FrameRouteMarking.SetActive(false);

        // Tapping the active key flips the direction, and a new key keeps the current direction.
        if (gl.RouteListSortBy == tag)
            gl.RouteListSortUp = !gl.RouteListSortUp;

        gl.RouteListSortBy = tag;

        // set sort by
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }

    public void Passenger() // trigger button
    {
        gl.PlaySound_ClickButton();

        gl.IsCargo = 0;
        ReInit();
    }

    public void Cargo() // trigger button
    {
        gl.PlaySound_ClickButton();

        gl.IsCargo = 1;
        ReInit();
    }

    public void Back()  // back
    {
        gl.PlaySound_ClosingPage();

        // Clears the saved position so the next list opens at the top.
        saved_scrollview_start_index = 0;
        saved_scrollview_anchor_position_y = 0;

        // Unregisters before destruction so g keeps no reference to the destroyed object.
        g.route_list_by_airport = null;
        Destroy(gameObject);
    }

    public void Fare()  // trigger button
    {
        gl.PlaySound_ClickButton();

        // Cycles between 0 and 1 and stores the choice, which Awake reads back on the next open.
        fare_type++;
        fare_type = fare_type % 2;
        PlayerPrefs.SetInt("FARE_TYPE", fare_type);

        UpdateView();
        scrollView.UpdateScrollView();
    }

    /// <summary>
    /// Reapplies the position saved by TabList. The start index and anchor are set before the
    /// redraw so the view renders from them.
    /// </summary>
    public void RestoreScrollViewPosition()
    {
        scrollView.StartMainIdx = saved_scrollview_start_index;
        scrollView.AnchorPositionY = saved_scrollview_anchor_position_y;

        scrollView.UpdateScrollView();
        scrollView.DrawScrollView();
    }




    //----- UPDATE VIEW -----
    public void UpdateView()
    {
        textRouteNum.text = total_item_num + " Routes";

        for (int i = 0; i < 7; i++) {
            buttonSort[i].image.sprite = spriteListTab;
        }
        // Sort 0 has no tab, so all tabs stay plain; sort key k highlights tab k-1.
        if (gl.RouteListSortBy > 0)
            buttonSort[gl.RouteListSortBy - 1].image.sprite = spriteListTabDn;

        // The fifth tab (sort 5, first passenger count) shows the passenger or cargo icon.
        buttonSort[4].transform.Find("Image").GetComponent<Image>().sprite = spriteClassify[gl.IsCargo];

        if (gl.IsCargo == 0) {
            buttonPassenger.image.color = ImageColor._Blue;
            buttonCargo.image.color = ImageColor._White;
            buttonPassenger.transform.Find("Text").GetComponent<Text>().color = Color.white;
            buttonCargo.transform.Find("Text").GetComponent<Text>().color = Color.black;

            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_0");
        }
        else {
            buttonPassenger.image.color = ImageColor._White;
            buttonCargo.image.color = ImageColor._Blue;
            buttonPassenger.transform.Find("Text").GetComponent<Text>().color = Color.black;
            buttonCargo.transform.Find("Text").GetComponent<Text>().color = Color.white;

            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_1");
        }
    }






    //----- RESPONSE FUNCTION -----
    private void response(REQUEST request_idx)
    {
        // Writes the mark to the selected route row. A nonzero mark also closes the marking frame,
        // while clearing with 0 leaves the frame as it is. The scroll view then redraws to show
        // the new state.
        switch (request_idx)
        {
            case REQUEST.CHANGE_FAVORITE:
                gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite = set_favorite;

                if (set_favorite > 0)
                    FrameRouteMarking.SetActive(false);

                scrollView.UpdateScrollView();
                break;
        }
    }

}
