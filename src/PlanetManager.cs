/*
 * Drives the world-map side of route building. City touches arrive through TouchCity, which sends
 * them either to the hub-selection screen or to the in-game route builder. The builder keeps up to
 * three chosen cities (start, end and, in stop-over mode, a final city) in private fields and
 * mirrors them in stacked CityInfo panels with distance labels between them. Before opening the
 * purchase or management view it checks distances, branches and existing routes, then writes the
 * choice into the global g.gl route fields. A mode field changes how most handlers read the same
 * fields, and Start must run before any handler because it picks the map manager and builds the
 * panels the others index.
 */
using DG.Tweening;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class PlanetManager : BaseObject {
    private const int ASCII_FONT_SIZE = 28;
    private const int UNICODE_FONT_SIZE = 25;
    /// <summary>
    /// Stop-over limits in the same unit GetDistance returns. The start→end leg plus the end→final
    /// leg must exceed STOPOVER_TOTAL_DISTANCE, and the straight start→final distance must exceed
    /// STOPOVER_AC_DISTANCE. Both values are also shown to the player, converted to miles when that
    /// unit is set.
    /// </summary>
    private const int STOPOVER_TOTAL_DISTANCE = 10000;
    private const int STOPOVER_AC_DISTANCE = 7000;

    /// <summary>
    /// NO_OWNED_SLOT marks a city that has an airport where the company owns no slot; every path
    /// that stores it turns it into FIRST_AIRPORT. NO_AIRPORT marks a city with no usable airport
    /// and blocks a purchase. Values 0 to 2 index the airports within one city, and OnBuildAirport
    /// stops at 2.
    /// </summary>
    private enum AIRPORT_INDEX { NO_OWNED_SLOT = -2, NO_AIRPORT = -1, FIRST_AIRPORT = 0, SECOND_AIRPORT = 1, THIRD_AIRPORT = 2 };
    /// <summary>
    /// Stop-over mode is entered and left only through OnTouchStopOver. While it is on, end_route
    /// acts as the middle stop and so_route as the final city.
    /// </summary>
    private enum MAKE_ROUTE_MODE { MAKE_NORMAL_ROUTE = 0, MAKE_STOP_OVER_ROUTE = 1 };

    private Lang lang_mgr;

    /// <summary>
    /// Slot 0 holds the start city, slot 1 the end city and slot 2 the stop-over final city. Only
    /// slot 0 needs a scene object, because initCityInfoUI clones it into slots 1 and 2, so the
    /// array must have at least three entries.
    /// </summary>
    public CityInfo[] city_info;
    /// <summary>
    /// Index 0 is the distance label drawn between panels 0 and 1, and index 1 is the label between
    /// panels 1 and 2.
    /// </summary>
    public RectTransform[] rectTrRouteDistanceBg;
    public Text[] textRouteDistance;
    public RouteTypeSelect route_type_select;
    public SelectMainHub selectMainHubVC;

    ////////////////////////////////////////////////////////
    // ^^ 여기서부터는 public variable이 들어간다. ^^
    ////////////////////////////////////////////////////////



    ////////////////////////////////////////////////////////
    // vv 여기서부터는 private variable이 들어간다.  vv
    ////////////////////////////////////////////////////////

    private IMapManager _mmgr;

    // route 상태관련
    private PlanetManager.MAKE_ROUTE_MODE make_route_mode = PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE;

    // route 정보
    private int start_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
    /// <summary>
    /// Each *_route field holds a city index and each *_airport_idx field holds an airport index in
    /// that city, with NO_AIRPORT (-1) meaning the slot is empty. The pairs are filled and cleared
    /// together by OnTouchRoute, SetEndRoute and ClearRouteInfo.
    /// </summary>
    private int start_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;

    private int end_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
    private int end_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;

    private int so_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
    private int so_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;

    /// <summary>
    /// Last city handled by TouchCitySymbol or SelectCityInSelectMainHubScene. It is used to
    /// restore that city's map colour and to spot a second touch on the same city.
    /// </summary>
    private int past_selected_idx = -1;
    private int past_selected_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;

    private int user_line_count = 0;
    private int other_line_count = 0;

    /// <summary>
    /// These accessors change only the field behind them. No panel, map symbol or notice follows,
    /// so code that sets them must keep the panels in step itself.
    /// </summary>
    public int StartRoute {
        get { return start_route; }
        set { start_route = value; }
    }

    public int StartAirportIdx {
        get { return start_airport_idx; }
        set { start_airport_idx = value; }
    }

    public int EndRoute {
        get { return end_route; }
        set { end_route = value; }
    }

    public int EndAirportIdx {
        get { return end_airport_idx; }
        set { end_airport_idx = value; }
    }

    public int SoRoute {
        get { return so_route; }
        set { so_route = value; }
    }

    public int SoAirportIdx {
        get { return so_airport_idx; }
        set { so_airport_idx = value; }
    }

    public int PastSelectedIdx {
        get { return past_selected_idx; }
    }

    /// <summary>
    /// Builds panels 1 and 2 as copies of panel 0 under the same parent, so all three share one
    /// layout. The copy of i into tmp_i matters because the for-loop variable is a single variable;
    /// a lambda that captured i would see its final value and every button would report
    /// city_info.Length. Everything is then hidden until a city is touched.
    /// </summary>
    private void initCityInfoUI() {
        GameObject go = Instantiate(city_info[0].gameObject);
        go.transform.SetParent(city_info[0].transform.parent, false);
        city_info[1] = go.GetComponent<CityInfo>();

        go = Instantiate(city_info[0].gameObject);
        go.transform.SetParent(city_info[0].transform.parent, false);
        city_info[2] = go.GetComponent<CityInfo>();

        for (int i = 0; i < city_info.Length; i++) {
            int tmp_i = i;
            city_info[i].buttonRequestSlot.onClick.AddListener(() => OnRequestSlot(tmp_i));
            city_info[i].buttonGoAirport.onClick.AddListener(() => OnGoAirport(tmp_i));
            city_info[i].buttonSelectAirport.onClick.AddListener(() => OnSelectAirportInfoPanel(tmp_i));
            city_info[i].buttonStartPromotion.onClick.AddListener(() => OnStartPromotion(tmp_i));
            city_info[i].buttonCityInvestment.onClick.AddListener(() => OnInvestCity(tmp_i));
            city_info[i].buttonShowAirportInfo.onClick.AddListener(() => OnShowAirportInfo(tmp_i));
            city_info[i].buttonBuildAirport.onClick.AddListener(() => OnBuildAirport(tmp_i));
        }

        for (int i = 0; i < city_info.Length; i++) {
            city_info[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < rectTrRouteDistanceBg.Length; i++) {
            rectTrRouteDistanceBg[i].gameObject.SetActive(false);
        }
        // The passenger button passes 0 and the cargo button passes 1. This value becomes
        // g.gl.IsCargo and is compared with Route.classify.
        route_type_select.buttonPassenger.onClick.AddListener(() => OnTouchReadyToMakeRoute(0));
        route_type_select.buttonCargo.onClick.AddListener(() => OnTouchReadyToMakeRoute(1));
        route_type_select.buttonStopover.onClick.AddListener(() => OnTouchStopOver());
        route_type_select.rectTrRouteNotice.gameObject.SetActive(false);

        route_type_select.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the label between two panels. With DistanceUnits 0 the raw value gets a km suffix;
    /// otherwise it is converted with Kilometers2Miles before formatting.
    /// </summary>
    public void updateRouteDistance(int idx, int distance) {
        rectTrRouteDistanceBg[idx].gameObject.SetActive(true);

        if (gl.DistanceUnits == 0) {            //km
            textRouteDistance[idx].text = string.Format("{0}km", Currency.currency(distance));
        } else {                                //mile
            textRouteDistance[idx].text = string.Format("{0}mile", Currency.currency(gl.Kilometers2Miles(distance)));
        }
    }

    public void clearCityInfo(int idx) {
        // Resetting PreActive makes updateAllCityInfoPosition slide this panel in again the next
        // time it appears.
        city_info[idx].PreActive = false;
        city_info[idx].gameObject.SetActive(false);
    }

    public void clearRouteDistance(int idx) {
        rectTrRouteDistanceBg[idx].gameObject.SetActive(false);
    }

    /// <summary>
    /// Stacks panels downward from panel 0's current position: for each following panel it
    /// subtracts the previous panel's height, places the distance label there, subtracts the
    /// label's height and places the panel. For example, panel 0 at y = 0 with height 300 and a
    /// 50-high label puts label 0 at -300 and panel 1 at -350. The loop stops at the first hidden
    /// panel, so a hidden panel 1 also leaves panel 2 unplaced.
    /// </summary>
    public void updateAllCityInfoPosition() {
        Vector2 tmp_position = city_info[0].rectTrFrame.anchoredPosition;
        for (int i = 1; i < 3; i++) {
            if (!city_info[i].gameObject.activeSelf) {
                break;
            }

            // A panel that was hidden on the last pass starts 1000 units below its slot and tweens
            // up over 0.2 s. A panel that was already visible snaps into place so it does not
            // replay the slide.
            if (!city_info[i].PreActive) {
                // position tween
                tmp_position.y -= city_info[i - 1].getHeight();
                rectTrRouteDistanceBg[i - 1].anchoredPosition = tmp_position - new Vector2(0, 1000);
                rectTrRouteDistanceBg[i - 1].DOAnchorPosY(tmp_position.y, 0.2f);

                tmp_position.y -= rectTrRouteDistanceBg[i - 1].sizeDelta.y;
                city_info[i].rectTrFrame.anchoredPosition = tmp_position - new Vector2(0, 1000);
                city_info[i].rectTrFrame.DOAnchorPosY(tmp_position.y, 0.2f);
            } else {
                tmp_position.y -= city_info[i - 1].getHeight();
                rectTrRouteDistanceBg[i - 1].anchoredPosition = tmp_position;

                tmp_position.y -= rectTrRouteDistanceBg[i - 1].sizeDelta.y;
                city_info[i].rectTrFrame.anchoredPosition = tmp_position;
            }

            city_info[i].PreActive = city_info[i].gameObject.activeSelf;
        }
    }

    // route 만들때 공항 선택 시에
    public void OnSelectAirportInfoPanel(int idx) {
        if (g.gl.TutorialOn && g.gl.TutorialIdx <= TutorialStep.TOUCH_START_CITY) {
            return;
        }

        if (!g.gl.CityInfoOn) {
            return;
        }

        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    if (end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        if (start_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                            start_route = g.gl.SelectedCity;
                        }
                    } else if (end_route >= 0) {
                        if (start_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                            Debug.LogError("End Route is selected but start route num is -1");
                        }

                        VisibleMakeRouteGroup(true, end_airport_idx);
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    // In stop-over mode the button does nothing until a final city has been
                    // touched.
                    if (so_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        return;
                    }

                    VisibleMakeRouteGroup(true, so_airport_idx);
                }
                break;
        }

        g.gl.PlaySound_ClickButton();
        city_info[idx].selectAirport(0);
        setAirportIdx(idx, 0);
    }

    /// <summary>
    /// Opens the slot-request view for the panel's city, first airport. If the company already owns
    /// every slot at that airport it shows message 215 instead.
    /// </summary>
    public void OnRequestSlot(int idx) {
        if (!g.gl.CityInfoOn) {
            return;
        }
        if (g.gl.TutorialOn) {
            return;
        }

        if (g.gl.IsZooming || SceneLoader.Cmgr.GetIsMoving()) {
            return;
        }

        g.gl.SelectedCityforAirport = city_info[idx].CityIdx;
        g.gl.SelectedAirportforAirport = 0;

        if (g.gl.UserAirport[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].owned_slot >= g.gl.AirportInfo[g.gl.SelectedCityforAirport].total_slot) {
            showMessageBox(2, 215);
            return;
        }

        g.gl.PlaySound_OpeningSubMenu();

        if (g.gl.AirportInfo[g.gl.SelectedCityforAirport].level >= 0 && g.gl.City[g.gl.SelectedCityforAirport].exist == 1) {
            // The view is opened only for a city that exists and has an airport level of 0 or
            // more, although the sound has already played by then.
            Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
        }
    }

    public void OnGoAirport(int idx) {
        if (!g.gl.CityInfoOn) {
            return;
        }
        if (g.gl.TutorialOn) {
            return;
        }

        if (g.gl.IsZooming || SceneLoader.Cmgr.GetIsMoving()) {
            return;
        }

        g.gl.PlaySound_ClickButton();

        g.gl.SelectedCityforAirport = city_info[idx].CityIdx;
        g.gl.SelectedAirportforAirport = 0;

        if (g.gl.AirportInfo[g.gl.SelectedCityforAirport].level >= 0) {     //공항이 숨겨지지 않게 처리
            g.gl.IsAirportView = true;
            SceneLoader.LoadAirportScene(g.gl.AirportInfo[g.gl.SelectedCityforAirport].background_img, SubviewType.None);
        }
    }

    /// <summary>
    /// Only records which city and which next airport (LastOpenAirportIdx + 1) are selected in the
    /// globals. A city whose last open airport index is already 2 is ignored.
    /// </summary>
    public void OnBuildAirport(int idx) {
        if (!g.gl.CityInfoOn) {
            return;
        }
        if (g.gl.TutorialOn) {
            return;
        }

        if (g.gl.IsZooming || SceneLoader.Cmgr.GetIsMoving()) {
            return;
        }

        if (city_info[idx].LastOpenAirportIdx >= 2) {
            return;
        }
        g.gl.SelectedCityforAirport = city_info[idx].CityIdx;
        g.gl.SelectedAirportforAirport = city_info[idx].LastOpenAirportIdx + 1;
    }

    /// <summary>
    /// Expands the airport list only on the tapped panel and collapses it on the other visible
    /// ones. It stops at the first hidden panel, then restacks because panel heights change.
    /// </summary>
    public void OnShowAirportInfo(int idx) {
        for (int i = 0; i < 3; i++) {
            if (!city_info[i].gameObject.activeSelf) {
                break;
            }

            city_info[i].showAirportInfo(i == idx, true);
        }

        updateAllCityInfoPosition();
    }

    public void OnStartPromotion(int idx) {
        g.gl.PlaySound_OpeningPage();

        g.gl.SelectedCityforAirport = city_info[idx].CityIdx;
        // The promotion view always targets the city's first airport.
        g.gl.SelectedAirportforAirport = 0;     //일단 무조건 0번째 공항에서만 프로모션이 가능하다.
        Instantiate(Resources.Load<GameObject>("SubView/PromotionVC"));
    }

    public void OnInvestCity(int idx) {
        g.gl.PlaySound_OpeningPage();

        g.gl.SelectedInvestmentCityIdx = city_info[idx].CityIdx;        
        Instantiate(Resources.Load<GameObject>("SubView/Investment/CityInvestmentVC"));
    }

    /// <summary>
    /// Registers this object as SceneLoader.Pmgr so other scene code can reach it. It then chooses
    /// the 3D map manager when MapType is 0 and the 2D one otherwise. Setup has to run before
    /// InitCity. The panels are built only while a game is in play; the hub-selection screen never
    /// uses them.
    /// </summary>
    void Start() {
        SceneLoader.Pmgr = this;

        if (g.gl != null) {
            this.lang_mgr = new Lang("language", string.Format("gamemain_{0}", g.gl.Language));
        } else {
            this.lang_mgr = null;
        }

        if (g.gl.MapType == 0) {
            this._mmgr = this.GetComponent<MapManager3D>();
        } else {
            this._mmgr = this.GetComponent<MapManager2D>();
        }

        this._mmgr.Setup(this);
        this._mmgr.InitCity();

        if (g.gl.IsGamePlaying) {
            initCityInfoUI();
        }
    }
    
    /// <summary>
    /// Only sets the global CityInfoOn flag. The panel button handlers check this flag and return
    /// early while it is off.
    /// </summary>
    private void ShowCityInfo(bool visible) {
        g.gl.CityInfoOn = visible;
    }

    public void TouchCitySymbolInSelectMainHubScene(int idx) {
        if(selectMainHubVC == null) {
            return;
        }

        selectMainHubVC.touchCity(idx);
        this._mmgr.SetCityTouchMark(0, true, idx);
    }

    /// <summary>
    /// Marks a hub candidate on the hub-selection map. The previous choice reverts to symbol style
    /// 1 and the new one gets style 3. Touching the current choice again does nothing.
    /// </summary>
    public void SelectCityInSelectMainHubScene(int idx) {
        if(this.past_selected_idx == idx) {
            return;
        }

        if(this.past_selected_idx >= 0) {
            this._mmgr.ChangeCitySymbol(this.past_selected_idx, 1);
        }

        this.past_selected_idx = idx;
        this._mmgr.ChangeCitySymbol(idx, 3);
    }

    /// <summary>
    /// During the tutorial, only the company's first main city is accepted before the
    /// TOUCH_END_CITY step, and only the tutorial's end city from that step on. While the turn-over
    /// info is showing, every touch is ignored.
    /// </summary>
    public void TouchCity(int idx) {
        if (g.gl.TutorialOn) {
            if (g.gl.TutorialIdx < TutorialStep.TOUCH_END_CITY && idx != g.gl.MainCity[0])
                return;
            if (g.gl.TutorialIdx >= TutorialStep.TOUCH_END_CITY && idx != SceneLoader.tutorialMgr.EndIdx)
                return;
        }

        if (g.gl.IsTurnOverInfo) {
            return;
        }

        g.gl.PlaySound_SelectCity();
        this._mmgr.StartleCitySymbolAnimation(idx);

        if (g.gl.IsGamePlaying) {
            TouchCitySymbol(idx);
        } else {
            TouchCitySymbolInSelectMainHubScene(idx);
        }
    }

    // main scene에서 도시 touch시
    public void TouchCitySymbol(int idx) {
        if (g.gl == null) {
            return;
        }

        // 경유노선 추가에서 selected city는 선택할 수 없게 바꾸는 코드
        if (make_route_mode == PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE &&
            this.start_route == idx) {
            return;
        }

        g.gl.SelectedCity = idx;

        int mark_type = 0;
        if (make_route_mode == PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE) {
            mark_type = 2;
        } else if (this.start_route >= 0) {
            mark_type = 1;
        } else {
            mark_type = 0;
        }

        this._mmgr.SetCityTouchMark(mark_type, true, idx);

        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    if (this.start_route >= 0) {
                        SetEndRoute(idx);

                        if (g.gl.TutorialOn && g.gl.TutorialIdx == TutorialStep.TOUCH_END_CITY) {
                            SceneLoader.tutorialMgr.Next();
                        }
                    } else if (this.start_route < 0) {
                        // Before a new start city is marked, the previous city's colour is
                        // restored so only one highlighted start remains.
                        if (this.past_selected_idx >= 0) {
                            this._mmgr.RestoreColor(this.past_selected_idx);
                        }

                        this._mmgr.ChangeCitySymbol(idx, 3);
                        int airport_idx = 0;
                        airport_idx = GetAirportIndex(idx);
                        OnTouchRoute(airport_idx);

                        if (g.gl.TutorialOn && g.gl.TutorialIdx == TutorialStep.TOUCH_START_CITY) {
                            SceneLoader.tutorialMgr.Next();
                        }
                    }

                    // A repeat touch with only the start panel open closes the whole builder and
                    // clears the start slot. Outside the tutorial this is the way to deselect a
                    // city. Any other touch keeps the builder open and shows the city's existing
                    // routes while no end city is chosen.
                    if (this.past_selected_idx == idx && g.gl.CityInfoOn) {
                        if (!this.city_info[1].gameObject.activeSelf && !g.gl.TutorialOn) {
                            this._mmgr.RestoreColor(idx);
                            this._mmgr.SetCityTouchMark(0, false, -1);

                            ShowCityInfo(false);
                            this._mmgr.ClearCityRoute();
                            ClearRouteInfo(0);
                        }
                    } else {
                        if (!this.city_info[1].gameObject.activeSelf) {
                            this._mmgr.ShowCityRoute(idx);
                        }
                        ShowCityInfo(true);
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    // A stop-over final city can only be chosen after the middle stop (end_route)
                    // has been set.
                    if (this.end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        return;
                    }
                    SetEndRoute(idx);
                }
                break;
        }

        // Records the touched city even when nothing else changed, so the next touch can be
        // compared with it.
        this.past_selected_idx = g.gl.SelectedCity;
    }

    public void UpdateCityInfo(int idx) {
        for (int i = 0; i < 3; i++) {
            if (city_info[i].gameObject.activeSelf && city_info[i].CityIdx == idx) {
                city_info[i].refresh();
                break;
            }
        }
    }

    /// <summary>
    /// Applies an airport choice for the slot being filled and, in stop-over mode, validates the
    /// whole route. In normal mode with no end city it sets the start slot. If start already equals
    /// the selected city it clears slot 0 instead. Once an end city exists it stores the end
    /// airport and shows the route-type selector.
    /// </summary>
    private void OnTouchRoute(int airport_idx) {
        if (g.gl.SelectedCity == -1) {
            return;
        }

        // A final city without a usable airport can never form a stop-over route. The passenger
        // button, the only purchase button in this mode, is disabled with notice 3.
        if (airport_idx == (int)AIRPORT_INDEX.NO_AIRPORT &&
            make_route_mode == PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE) {
            if (this.lang_mgr != null) {
                route_type_select.setNotice(3, this.lang_mgr.getString("so_notice3"));
            } else {
                route_type_select.setNotice(3, "올바른 경유항로가 아닙니다.");
            }

            VisibleSoRouteGroup(false);
            return;
        }

        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    if (end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        if (start_route != g.gl.SelectedCity) {
                            start_route = g.gl.SelectedCity;
                            if (airport_idx == (int)AIRPORT_INDEX.NO_OWNED_SLOT) {
                                airport_idx = 0;
                            }
                            start_airport_idx = airport_idx;
                            past_selected_airport_idx = airport_idx;
                            UpdateRouteInfo(0, start_route, start_airport_idx);
                        } else {
                            ClearRouteInfo(0);
                        }
                    } else if (end_route >= 0) {
                        if (airport_idx == (int)AIRPORT_INDEX.NO_OWNED_SLOT) {
                            airport_idx = 0;
                        }
                        end_airport_idx = airport_idx;
                        past_selected_airport_idx = airport_idx;
                        VisibleMakeRouteGroup(true, end_airport_idx);
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    if (end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        return;
                    }

                    if (airport_idx == (int)AIRPORT_INDEX.NO_OWNED_SLOT) {
                        airport_idx = 0;
                    }
                    so_airport_idx = airport_idx;
                    past_selected_airport_idx = airport_idx;

                    // The checks run in order, and the first one that fails sets its notice.
                    // Example: start→end 6000 and end→final 5000 give 11000, which passes the
                    // total check. A start→final of 8000 is longer than both legs and above 7000,
                    // so the route is accepted. With start→final 6500 the same route fails only
                    // the last check and shows notice 4.
                    int dist_start_to_end = GetDistance(start_route, end_route);
                    int dist_end_to_so = GetDistance(end_route, so_route);
                    int dist_start_to_so = GetDistance(start_route, so_route);

                    VisibleMakeRouteGroup(true, so_airport_idx);

                    if ((dist_start_to_end + dist_end_to_so) <= STOPOVER_TOTAL_DISTANCE) {
                        string min_dist = string.Empty;
                        if (g.gl.DistanceUnits == 0) {
                            min_dist = string.Format("Min : {0}km", Currency.currency(STOPOVER_TOTAL_DISTANCE));
                        } else {
                            min_dist = string.Format("Min : {0}mile", Currency.currency(g.gl.Kilometers2Miles(STOPOVER_TOTAL_DISTANCE)));
                        }

                        string notice = string.Empty;
                        if (this.lang_mgr != null) {
                            notice = string.Format("{0} ({1})", this.lang_mgr.getString("so_notice2"), min_dist);
                        } else {
                            notice = string.Format("비행거리의 총합이 작습니다. ({0})", min_dist);
                        }

                        route_type_select.setNotice(2, notice);
                        VisibleSoRouteGroup(false);
                    } else if (dist_start_to_so <= dist_start_to_end ||
                        dist_start_to_so <= dist_end_to_so ||
                        GetDistance(end_route, so_route) < 150) {
                        if (this.lang_mgr != null) {
                            route_type_select.setNotice(3, this.lang_mgr.getString("so_notice3"));
                        } else {
                            route_type_select.setNotice(3, "올바른 경유항로가 아닙니다.");
                        }
                        VisibleSoRouteGroup(false);
                    } else if (dist_start_to_so <= STOPOVER_AC_DISTANCE) {
                        string min_dist = string.Empty;
                        if (g.gl.DistanceUnits == 0) {
                            min_dist = string.Format("Min : {0}km", Currency.currency(STOPOVER_AC_DISTANCE));
                        } else {
                            min_dist = string.Format("Min : {0}mile", Currency.currency(g.gl.Kilometers2Miles(STOPOVER_AC_DISTANCE)));
                        }

                        if (this.lang_mgr != null) {
                            route_type_select.setNotice(4, string.Format("{0} ({1})", this.lang_mgr.getString("so_notice4"), min_dist));
                        } else {
                            route_type_select.setNotice(4, string.Format("첫 도시~끝 도시간 직선거리가 짧습니다. ({0})", min_dist));
                        }

                        VisibleSoRouteGroup(false);

                    } else {
                        route_type_select.clearNotice();
                        VisibleSoRouteGroup(true);
                    }
                }
                break;
        }
    }

    //route 구입 버튼
    public void OnTouchReadyToMakeRoute(int isCargo) {
        if (g.gl == null) {
            return;
        }

        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    // Route purchase stops at 4000 routes, counted from g.gl.RouteNum[0].
                    if (g.gl.RouteNum[0] >= 4000) {
                        showMessageBox(2, 74);  //Purchasing Route has been ended Message Box, Alert
                        return;
                    }

                    if (start_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
            end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
            start_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
            end_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        return;
                    }

                    if (GetDistance(start_route, end_route) < 150) {
                        showMessageBox(2, 61); //can't make route 150 Message Box, Alert
                        return;
                    }

                    int isRouteExist = 0;

                    // isRouteExist counts 1 for the city pair in either direction and 1 more for a
                    // matching passenger/cargo class, so 2 means the company already owns this
                    // exact route. Example: an owned route with cities [5, 9] and classify 1,
                    // checked against start 9, end 5 and cargo 1, scores 2. That route becomes
                    // SelectedRoute and management opens instead of a purchase. The counter is
                    // reset on each pass, so only a route that scores 2 stops the loop.
                    for (int i = 0; i < g.gl.RouteNum[0]; i++) {
                        isRouteExist = 0;

                        if (start_route == g.gl.Route[0, i].city[0] &&
                                        end_route == g.gl.Route[0, i].city[1]) {
                            isRouteExist++;
                        }

                        if (end_route == g.gl.Route[0, i].city[0] &&
                                        start_route == g.gl.Route[0, i].city[1]) {
                            isRouteExist++;
                        }

                        if (isRouteExist > 0 && isCargo == g.gl.Route[0, i].classify) {
                            isRouteExist++;
                        }

                        if (isRouteExist == 2) {
                            g.gl.SelectedRoute = i;
                            break;
                        }
                    }

                    // A new route needs a branch in at least one of its two cities. Managing a
                    // route that already exists skips this check.
                    if (isRouteExist != 2 &&
                                    g.gl.UserCity[g.gl.CompanyIndex, start_route].branch <= 0 &&
                                    g.gl.UserCity[g.gl.CompanyIndex, end_route].branch <= 0) {
                        showMessageBox(2, 226); // 지사는 하나 이상이 되도록 개설해 주셔야 합니다.
                        return;
                    }

                    g.gl.PlaySound_OpeningPage();

                    g.gl.CityForRoute[0] = start_route;
                    g.gl.CityForRoute[1] = end_route;
                    g.gl.CityForRoute[2] = -1;
                    g.gl.AirportForRoute[0] = start_airport_idx;
                    g.gl.AirportForRoute[1] = end_airport_idx;
                    g.gl.AirportForRoute[2] = -1;
                    g.gl.IsCargo = isCargo;

                    if (isRouteExist == 2) {
                        g.gl.IsMapView = false;
                        RouteManagement.FromView = RouteManagement.FromViewType.GameMain;
                        GameObject go = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
                        // The management view is placed under the main game scene object, while
                        // the purchase view is left where Instantiate puts it.
                        go.transform.SetParent(SceneLoader.GameMainScene.transform);
                    } else {
                        g.gl.IsMapView = false;
                        g.gl.IsNewRoute = true;
                        Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));

                        if (g.gl.TutorialOn && g.gl.TutorialIdx == TutorialStep.SELECT_ROUTE_TYPE) {
                            SceneLoader.tutorialMgr.Next();
                        }
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    // The stop-over limit is 3999, one below the normal-route limit.
                    if (g.gl.RouteNum[0] >= 3999) {
                        showMessageBox(2, 74);  //Purchasing Route has been ended Message Box, Alert

                        return;
                    }

                    if (start_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
                     end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
                     start_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
                     end_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
                     so_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
                     so_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        return;
                    }

                    // One branch among the three cities is enough for a stop-over route.
                    if (g.gl.UserCity[g.gl.CompanyIndex, start_route].branch <= 0 &&
                                    g.gl.UserCity[g.gl.CompanyIndex, end_route].branch <= 0 &&
                                    g.gl.UserCity[g.gl.CompanyIndex, so_route].branch <= 0) {
                        showMessageBox(2, 226); // 지사는 하나 이상이 되도록 개설해 주셔야 합니다.

                        return;
                    }

                    if (GetDistance(end_route, so_route) < 150) {
                        showMessageBox(2, 61); //can't make route 150 Message Box, Alert
                        return;
                    }

                    g.gl.PlaySound_OpeningPage();

                    g.gl.CityForRoute[0] = start_route;
                    g.gl.CityForRoute[1] = end_route;
                    g.gl.CityForRoute[2] = so_route;
                    g.gl.AirportForRoute[0] = start_airport_idx;
                    g.gl.AirportForRoute[1] = end_airport_idx;
                    g.gl.AirportForRoute[2] = so_airport_idx;
                    // Stop-over routes are always passenger routes, and the purchase view starts
                    // at index 0.
                    g.gl.IsCargo = 0;
                    g.gl.MakeRouteIdx = 0;

                    int isRouteExist2 = 0;
                    int isRouteExist3 = 0;

                    // Each leg (start→middle, middle→final) is checked against owned passenger
                    // routes with the same counting as normal mode. If either leg already exists,
                    // the purchase is refused with message 187 and no view opens.
                    for (int i = 0; i < g.gl.RouteNum[0]; i++) {
                        isRouteExist2 = 0;
                        isRouteExist3 = 0;
                        if (g.gl.CityForRoute[0] == g.gl.Route[0, i].city[0] &&
                                        g.gl.CityForRoute[1] == g.gl.Route[0, i].city[1]) {
                            isRouteExist2++;
                        }

                        if (g.gl.CityForRoute[1] == g.gl.Route[0, i].city[0] &&
                                        g.gl.CityForRoute[0] == g.gl.Route[0, i].city[1]) {
                            isRouteExist2++;
                        }

                        if (isRouteExist2 > 0 && g.gl.IsCargo == g.gl.Route[0, i].classify) {
                            isRouteExist2++;
                        }

                        if (g.gl.CityForRoute[1] == g.gl.Route[0, i].city[0] &&
                                        g.gl.CityForRoute[2] == g.gl.Route[0, i].city[1]) {
                            isRouteExist3++;
                        }

                        if (g.gl.CityForRoute[2] == g.gl.Route[0, i].city[0] &&
                                        g.gl.CityForRoute[1] == g.gl.Route[0, i].city[1]) {
                            isRouteExist3++;
                        }

                        if (isRouteExist3 > 0 && g.gl.IsCargo == g.gl.Route[0, i].classify) {
                            isRouteExist3++;
                        }

                        if (isRouteExist2 >= 2 || isRouteExist3 >= 2) {
                            g.gl.IsMapView = false;
                            showMessageBox(2, 187);    // 이미 보유하고 있는 노선은 구입할 수 없습니다.
                            return;
                        }
                    }

                    g.gl.IsMapView = false;
                    g.gl.IsNewRoute = true;
                    Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
                }
                break;
        }
    }

    /// <summary>
    /// Fills the second slot of the current mode. In normal mode that is the end city, and touching
    /// the start city again clears it. In stop-over mode that is the final city, and touching the
    /// middle city again clears the final choice and returns the selector to its state before a
    /// final city was picked. OnTouchRoute runs after the panel update, so its selector and
    /// validation state win. The NO_AIRPORT checks then hide the selector again for a city that
    /// cannot hold the route.
    /// </summary>
    private void SetEndRoute(int idx) {
        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    if (start_route != idx) {
                        this._mmgr.ChangeSelectedCitySymbolColor(start_route, idx);

                        end_route = idx;
                        end_airport_idx = GetAirportIndex(end_route);
                        this._mmgr.ShowTempRouteLine(true);
                        UpdateRouteInfo(1, end_route, end_airport_idx);

                        OnTouchRoute(end_airport_idx);

                        if (start_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
                                        end_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                            VisibleMakeRouteGroup(false, end_airport_idx);
                        }
                    } else {
                        end_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        end_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        RestoreAirportPanelColor(start_airport_idx);
                        ClearRouteInfo(1);
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    if (start_route == idx) {
                        return;
                    }

                    if (end_route == idx) {
                        so_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        so_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        VisibleMakeRouteGroup(true, end_airport_idx);
                        VisibleSoRouteGroup(false);
                        RestoreAirportPanelColor(end_airport_idx);
                        ClearRouteInfo(2);
                    } else {
                        this._mmgr.ChangeSelectedCitySymbolColor(end_route, idx);
                        so_route = idx;
                        so_airport_idx = GetAirportIndex(so_route);
                        this._mmgr.ShowStopOverTempRouteLine(true);
                        UpdateRouteInfo(2, so_route, so_airport_idx);

                        OnTouchRoute(so_airport_idx);

                        if (so_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                            VisibleMakeRouteGroup(false, 0);
                            VisibleSoRouteGroup(false);
                        }

                    }

                }
                break;
        }
    }

    /// <summary>
    /// Returns NO_AIRPORT when the city has no airport level or does not exist, NO_OWNED_SLOT when
    /// the company owns no slot there, and otherwise the first airport (0). It never returns 1 or
    /// 2; other airports are chosen only through the panel buttons or searchCity.
    /// </summary>
    private int GetAirportIndex(int airport_city) {
        int airport_idx = 0;
        if (g.gl.AirportInfo[airport_city].level < 0 ||
                        g.gl.City[airport_city].exist == 0) {
            airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
        } else if (g.gl.UserAirport[g.gl.CompanyIndex, airport_city].owned_slot <= 0) {
            airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_OWNED_SLOT;
        }

        return airport_idx;
    }

    /// <summary>
    /// Restores the map colour of the last touched city. The airport index is recorded only when it
    /// is a real airport (0 or more).
    /// </summary>
    private void RestoreAirportPanelColor(int airport_idx) {
        if (this.past_selected_idx >= 0) {
            this._mmgr.RestoreColor(this.past_selected_idx);
        }

        if (airport_idx >= (int)PlanetManager.AIRPORT_INDEX.FIRST_AIRPORT) {
            past_selected_airport_idx = airport_idx;
        }
    }

    /// <summary>
    /// Fills panel flag_idx with the city and airport and expands its airport list. In normal mode,
    /// filling panel 1 collapses panel 0 and shows the start→end distance in label 0. In stop-over
    /// mode panels 0 and 1 collapse and label 1 shows the middle→final distance. The panels are
    /// restacked last, because collapsing and filling change their heights.
    /// </summary>
    private void UpdateRouteInfo(int flag_idx, int city_idx, int airport_idx) {
        if (g.gl == null) {
            return;
        }

        city_info[flag_idx].updateView(city_idx);
        city_info[flag_idx].showAirportInfo(true, false);
        city_info[flag_idx].selectAirport(airport_idx);

        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    if (flag_idx == 1) {
                        city_info[0].showAirportInfo(false, false);

                        int distance = GetDistance(start_route, end_route);
                        updateRouteDistance(0, distance);
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    city_info[0].showAirportInfo(false, false);
                    city_info[1].showAirportInfo(false, false);

                    int distance = GetDistance(end_route, so_route);
                    updateRouteDistance(1, distance);
                }
                break;
        }

        updateAllCityInfoPosition();
    }

    /// <summary>
    /// Clears one slot and its panel. In normal mode flag_idx picks start (0) or end (1), and the
    /// route selector and label 0 are always hidden. In stop-over mode the final-city slot is
    /// always cleared, whatever flag_idx is. The touch mark with number flag_idx is removed in both
    /// cases.
    /// </summary>
    private void ClearRouteInfo(int flag_idx) {
        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    clearCityInfo(flag_idx);
                    clearRouteDistance(0);
                    route_type_select.gameObject.SetActive(false);

                    if (flag_idx == 0) {
                        start_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        start_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                    } else if (flag_idx == 1) {
                        end_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        end_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                        this._mmgr.ShowTempRouteLine(false);
                    }
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    clearCityInfo(2);
                    clearRouteDistance(1);
                    so_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                    so_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                    this._mmgr.ShowStopOverTempRouteLine(false);
                }
                break;
        }
        this._mmgr.SetCityTouchMark(flag_idx, false, -1);
    }

    /// <summary>
    /// Rebuilds the visible panels and the current notice after a language or unit change.
    /// NoticeType 1 to 4 matches the notices set by OnTouchStopOver and OnTouchRoute; any other
    /// value clears the notice.
    /// </summary>
    public void UpdateRouteInfoCityText() {
        if (g.gl == null) {
            return;
        }

        for (int i = 0; i < 3; i++) {
            if (this.city_info[i].gameObject.activeSelf) {
                this.city_info[i].refresh();
            }
        }

        if (g.gl != null) {
            this.lang_mgr = new Lang("language", string.Format("gamemain_{0}", g.gl.Language));
        } else {
            this.lang_mgr = null;
        }

        if (route_type_select.NoticeType == 1) {
            route_type_select.setNotice(1, lang_mgr.getString("so_notice"));
        } else if (route_type_select.NoticeType == 2) {
            string min_dist = string.Empty;
            if (g.gl.DistanceUnits == 0) {
                min_dist = string.Format("Min : {0}km", Currency.currency(STOPOVER_TOTAL_DISTANCE));
            } else {
                min_dist = string.Format("Min : {0}mile", Currency.currency(g.gl.Kilometers2Miles(STOPOVER_TOTAL_DISTANCE)));
            }

            route_type_select.setNotice(2, string.Format("{0} ({1})", lang_mgr.getString("so_notice2"),
                                        min_dist));
        } else if (route_type_select.NoticeType == 3) {
            route_type_select.setNotice(3, lang_mgr.getString("so_notice3"));
        } else if (route_type_select.NoticeType == 4) {
            string min_dist = string.Empty;
            if (g.gl.DistanceUnits == 0) {
                min_dist = string.Format("Min : {0}km", Currency.currency(STOPOVER_AC_DISTANCE));
            } else {
                min_dist = string.Format("Min : {0}mile", Currency.currency(g.gl.Kilometers2Miles(STOPOVER_AC_DISTANCE)));
            }

            route_type_select.setNotice(4, string.Format("{0} ({1})", lang_mgr.getString("so_notice4"),
                                        min_dist));
        } else {
            route_type_select.clearNotice();
        }
    }

    /// <summary>
    /// Handles a panel's close control by replaying touches so the normal touch logic does the
    /// clearing. Closing the start panel first closes the end panel, then touches the start city,
    /// which deselects it. Closing the end panel first closes the final panel, then touches the
    /// start city, which drops the end through SetEndRoute. Closing the final panel leaves
    /// stop-over mode.
    /// </summary>
    public void OnTouchRouteInfoClear(int flag_idx) {
        if (g.gl.TutorialOn && g.gl.TutorialIdx <= TutorialStep.CONFIRM_END_MAKE_ROUTE_MESSAGE) {
            return;
        }

        if (flag_idx == 0) {
            // If the start slot is empty, the last touched city stands in, so the replayed touch
            // has a city to act on.
            if (this.start_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                this.start_route = this.past_selected_idx;
            }

            if (this.city_info[1].gameObject.activeSelf) {
                OnTouchRouteInfoClear(1);
            }
            TouchCitySymbol(this.start_route);
        } else if (flag_idx == 1) {
            if (this.city_info[2].gameObject.activeSelf) {
                OnTouchRouteInfoClear(2);
            }
            TouchCitySymbol(this.start_route);
        } else if (flag_idx == 2 && make_route_mode == PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE) {
            OnTouchStopOver();
        }
    }

    /// <summary>
    /// Shows or hides the route-type selector. During the tutorial the cargo and stop-over buttons
    /// stay disabled until EnableButtonsAfterTutorial. Outside the tutorial the selector is kept
    /// hidden while IsEndTurn is set.
    /// </summary>
    private void VisibleMakeRouteGroup(bool visible, int airport_idx) {
        route_type_select.gameObject.SetActive(visible);

        if (g.gl.TutorialOn) {
            SetGui.SetButton(route_type_select.buttonCargo, false);
            SetGui.SetButton(route_type_select.buttonStopover, false);
        } else {
            if (g.gl.IsEndTurn) {
                route_type_select.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the passenger button is toggled, because in stop-over mode it is the only purchase
    /// button; cargo stays disabled there.
    /// </summary>
    private void VisibleSoRouteGroup(bool visible) {
        SetGui.SetButton(route_type_select.buttonPassenger, visible);
    }

    // passenger route 끼리 거리를 잴때는 실제 거리
    private int GetDistance(int idx0, int idx1) {
        float x1 = Mathf.Abs((g.gl.City[idx0].location[0] - g.gl.City[idx1].location[0])) / 2;
        float x2 = Mathf.Abs((g.gl.City[idx0].location[1] - g.gl.City[idx1].location[1])) / 2;

        float x3 = Mathf.Pow((Mathf.Pow(Mathf.Sin(x2), 2) +
            Mathf.Cos(g.gl.City[idx0].location[1]) * Mathf.Cos(g.gl.City[idx1].location[1]) *
                Mathf.Pow(Mathf.Sin(x1), 2)), 0.5f);

        int ret = (int)(12756f * Mathf.Asin(x3));

        return ret;
    }



    #region [stop-over route]
    // 경유노선 버튼 터치
    public void OnTouchStopOver() {
        if (start_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
            end_route == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
            start_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT ||
            end_airport_idx == (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
            return;
        }
        if (g.gl.UserCity[g.gl.CompanyIndex, start_route].branch <= 0 &&
                        g.gl.UserCity[g.gl.CompanyIndex, end_route].branch <= 0) {
            showMessageBox(2, 226); // 지사는 하나 이상이 되도록 개설해 주셔야 합니다.

            return;
        }

        if (g.gl.City[end_route].hub == 0) {
            showMessageBox(2, 231); // Hub로 설정한 도시 중 한 곳을 선택하세요.

            return;
        }

        if (GetDistance(start_route, end_route) < 150) {
            showMessageBox(2, 61); //can't make route 150 Message Box, Alert
            return;
        }

        switch (make_route_mode) {
            case PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE: {
                    // Entering disables both purchase buttons until OnTouchRoute accepts a final
                    // city. It also shows the middle city's routes, because the next touch picks
                    // the city after it.
                    make_route_mode = PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE;
                    if (this.lang_mgr != null) {
                        route_type_select.setNotice(1, lang_mgr.getString("so_notice"));
                    } else {
                        route_type_select.setNotice(1, "Select last city which is the destination in your Stopover Route.");
                    }

                    route_type_select.imageStopover.sprite = route_type_select.spriteStopover[1];

                    SetGui.SetButton(route_type_select.buttonCargo, false);
                    SetGui.SetButton(route_type_select.buttonPassenger, false);

                    this._mmgr.ShowCityRoute(end_route);
                }
                break;

            case PlanetManager.MAKE_ROUTE_MODE.MAKE_STOP_OVER_ROUTE: {
                    // Leaving resets the final-city slot, its panel and label 1, and re-enables
                    // both buttons. It then replays a touch on the end city, which in normal mode
                    // re-selects it as the end through SetEndRoute and reopens the normal route
                    // selector.
                    make_route_mode = PlanetManager.MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE;
                    if (so_route != (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT) {
                        this._mmgr.RestoreColor(so_route);
                    }

                    this._mmgr.ShowStopOverTempRouteLine(false);
                    VisibleSoRouteGroup(false);
                    so_route = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                    so_airport_idx = (int)PlanetManager.AIRPORT_INDEX.NO_AIRPORT;
                    route_type_select.clearNotice();
                    clearCityInfo(2);
                    clearRouteDistance(1);

                    route_type_select.imageStopover.sprite = route_type_select.spriteStopover[0];

                    SetGui.SetButton(route_type_select.buttonCargo, true);
                    SetGui.SetButton(route_type_select.buttonPassenger, true);
                    this._mmgr.SetCityTouchMark(2, false, -1);
                    this._mmgr.ShowCityRoute(start_route);
                    TouchCitySymbol(end_route);
                }
                break;
        }
    }
    #endregion

    // INGORE : 서버랑 통신 없이 가능한 경우
    public void setAirportIdx(int flag_idx, int airport_idx) {
        if (flag_idx == 0) {
            start_airport_idx = airport_idx;
        } else if (flag_idx == 1) {
            end_airport_idx = airport_idx;
        } else if (flag_idx == 2) {
            so_airport_idx = airport_idx;
        }

        past_selected_airport_idx = airport_idx;
    }

    /// <summary>
    /// Selects a city as if it had been touched, then applies airport_idx to the highest-numbered
    /// visible panel, which after the touch is normally the panel that touch filled.
    /// </summary>
    public void searchCity(int city_idx, int airport_idx) {
        TouchCitySymbol(city_idx);

        for (int i = 2; i >= 0; i--) {
            if (city_info[i].gameObject.activeSelf) {
                setAirportIdx(i, airport_idx);
                city_info[i].showAirportInfo(true, false);
                city_info[i].selectAirport(airport_idx);
                updateAllCityInfoPosition();
                break;
            }
        }
    }

    /// <summary>
    /// Undoes the tutorial lock from VisibleMakeRouteGroup, which keeps cargo and stop-over
    /// disabled while the tutorial runs.
    /// </summary>
    public void EnableButtonsAfterTutorial() {
        SetGui.SetButton(route_type_select.buttonCargo, true);
        SetGui.SetButton(route_type_select.buttonStopover, true);
    }
}
