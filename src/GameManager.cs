/*
 * Runs as one persistent object that loads saved options into the shared gl settings, returns to
 * the title scene on logout, refreshes the open views after each turn, and seeds a new game's
 * starting state. A new game calls setStartValue, shows a loading overlay, and then timePass
 * advances turns once per frame until the configured years have passed, after which startGame
 * loads the main scene. A manual turn goes from showNextTurnOverMessage to the confirmation
 * handler closeMessageYes and then to delayTurnOver. Failed version checks come back through
 * ResponseErrorFromServer, which retries the first failed check against a second server before
 * passing the error on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using Vectrosity;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// The message box and server response hooks overridden near the end come from NetworkObject.
/// </summary>
public class GameManager : NetworkObject {
    /// <summary>
    /// Static, so it is shared by every GameManager: only the first instance counts itself and
    /// survives scene loads, and later copies destroy themselves in Awake.
    /// </summary>
    private static int awake_count = 0;
    private Login login;
    private int index;

    private int turn_over_time_offset;
    private int mail_timer;
    private int mail_check_time_offset;
    private bool is_back_to_foreground;
    /// <summary>
    /// Holds the single loading overlay; loadLoadingVC creates it only while this is null, and
    /// closeLoadingVC destroys it and clears it, so repeated calls never stack overlays.
    /// </summary>
    private LoadingMgr loading_vc;

    protected override void Awake() {
        // A duplicate returns here, before it persists, runs base.Awake or subscribes to
        // sceneLoaded, so only one instance is ever registered.
        if (awake_count > 0) {
            Object.Destroy (this.gameObject);
            return;
        }

        DontDestroyOnLoad (this.gameObject);
        awake_count++;

        base.Awake ();

        // Without a saved choice, the language defaults to the device language.
        gl.Language = PlayerPrefs.GetInt ("CHECK_LANGUAGE", Global.GetSystemLanguage ());
        // Removed again in OnDestroy; a destroyed duplicate removes only its own delegate, which
        // it never added, so the surviving registration stays.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void Start() {
        // Other code reaches this instance through g.game_mgr, so it is set before anything uses
        // it.
        g.game_mgr = this;
        this.login = this.GetComponent<Login> ();

        Application.targetFrameRate = 30;

        // Missing keys give PlayerPrefs' default string.
        gl.UserID = PlayerPrefs.GetString ("CHECK_USER_ID");
        gl.Passwd = PlayerPrefs.GetString ("CHECK_USER_PW");

        // 저장된 옵션 정보를 읽어와 적용한다.
        gl.PushSlot = PlayerPrefs.GetInt ("PUSH_SLOT", 1);
        // Each push option defaults to 1 (on) when nothing is saved.
        gl.PushPlane = PlayerPrefs.GetInt ("PUSH_AIRPLANE", 1);
        gl.PushAirport = PlayerPrefs.GetInt ("PUSH_AIRPORT", 1);
        gl.PushTurnover = PlayerPrefs.GetInt ("PUSH_TURNOVER", 1);

        int show_other_route;
        // Low-memory devices (under 520 MB) get different defaults: other routes hidden and cargo
        // route option 2, versus shown and 0 otherwise; a saved value always overrides the
        // default.
        if (SystemInfo.systemMemorySize < 520)
            show_other_route = PlayerPrefs.GetInt ("SHOW_OTHER_ROUTE", 0);
        else
            show_other_route = PlayerPrefs.GetInt ("SHOW_OTHER_ROUTE", 1);

        // Any nonzero saved value counts as showing other routes.
        if (show_other_route == 0)
            gl.ShowOtherRoute = false;
        else
            gl.ShowOtherRoute = true;

        if (SystemInfo.systemMemorySize < 520)
            gl.ShowCargoRoute = PlayerPrefs.GetInt ("SHOW_CARGO_ROUTE", 2);
        else
            gl.ShowCargoRoute = PlayerPrefs.GetInt ("SHOW_CARGO_ROUTE", 0);

        gl.SoundOn = PlayerPrefs.GetInt ("SOUND_ON", 1);
        gl.SoundVolume = PlayerPrefs.GetFloat ("SOUND_VOLUME", 1.0f);
        gl.MusicOn = PlayerPrefs.GetInt ("MUSIC_ON", 1);
        gl.MusicVolume = PlayerPrefs.GetFloat ("MUSIC_VOLUME", 1.0f);
        // These two default to 0 when no value is saved.
        gl.DistanceUnits = PlayerPrefs.GetInt ("DISTANCE_UNITS");
        gl.IncrementRoutes = PlayerPrefs.GetInt ("INCREMENT_ROUTES");
        gl.CityLabelSize = PlayerPrefs.GetInt ("CITY_LABEL_SIZE", 25);

        gl.ZoomSpeed = PlayerPrefs.GetFloat ("ZOOM_SPEED", 0.5f);
        // Keeps edited or outdated saved values in range, so a saved 0.9 becomes 0.8 and 0.1
        // becomes 0.2.
        gl.ZoomSpeed = Mathf.Clamp (gl.ZoomSpeed, 0.2f, 0.8f);


        gl.MapType = PlayerPrefs.GetInt ("MAP_TYPE"); // 0: 3D 1: 2D

        // Only 0 selects the 3D scene; any other saved value falls through to 2D.
        if (gl.MapType == 0) {
            gl.GameMainSceneName = "GameMain_3D";
        }
        else {
            gl.GameMainSceneName = "GameMain_2D";
        }


        // 난수 생성
        turn_over_time_offset = Random.Range (30, 60);
        // Integer Random.Range excludes its maximum, so these offsets are 30 to 59 and 100 to 119.
        mail_check_time_offset = Random.Range (100, 120);

        gameObject.AddComponent<Android_API.AndroidAPIManager> ();

        // 정식 버전 관리 매니저 추가
        gameObject.AddComponent<FullVersion.FullVerMgr> ();
    }

    /// <summary>
    /// sceneLoaded is a static event, so without this it would keep calling into a destroyed
    /// object.
    /// </summary>
    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnApplicationPause(bool pause) {
        // Saves to slot 6 only while a game is running, and not during an in-app purchase.
        if (pause && gl.IsGamePlaying && !gl.IsInAppPurchase) {
            GameSlotManager.SaveGameSlot (6);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // Every scene load reapplies the drag threshold, because the new scene's input setup
        // replaces the old one.
        SceneLoader.SetPixelDragThreshold ();
    }


    // -------------- function ---------------

    private void RequestLogin() {
        this.is_back_to_foreground = false;
        login.checkVersion ();
    }

    private void redownloadAllData() {
        login.startRequestLoadUserData (true);
    }

    // 게임 종료
    public enum LOGOUT_TYPE {
        EXIT_BUTTON = 0,
        REMOVE_USREINFO = 1,
        SERVER_MAINTENANCE = 2,
        APP_UPDATE = 3,
        DUPLICATE_LOGIN = 4,
        SERVER_CONNECTION_FAILED = 5
    }
    /// <summary>
    /// Runs as a coroutine so the title scene can finish loading before any message is shown;
    /// message_add is extra text for some messages.
    /// </summary>
    public void logOut(LOGOUT_TYPE type, string message_add = null) {
        this.StartCoroutine (this.Exit (type, message_add));
    }

    private IEnumerator Exit(LOGOUT_TYPE type, string message_add) {
        // Cleared first, so a pause during the teardown does not save a half-reset game.
        gl.IsGamePlaying = false;

        gl.DataReInit ();
        AsyncOperation sync_oper = SceneManager.LoadSceneAsync ("Title");
        // Polls until the title scene is fully loaded, so the message box opens in the title scene
        // rather than in the scene being unloaded.
        while (!sync_oper.isDone) {
            yield return new WaitForSeconds (0.01f);
        }

        // EXIT_BUTTON and REMOVE_USREINFO show no message; message 14 is later handled by
        // closeMessageYes to open the store page.
        switch (type) {
            case LOGOUT_TYPE.APP_UPDATE:
                showMessageBox (USER_MESSGE_TYPE.OK_CANCEL, 14, message_add);
                break;
            case LOGOUT_TYPE.SERVER_MAINTENANCE:
                showMessageBox (USER_MESSGE_TYPE.OK, 75);
                break;
            case LOGOUT_TYPE.DUPLICATE_LOGIN:
                showMessageBox (USER_MESSGE_TYPE.OK, 196);
                break;
            case LOGOUT_TYPE.SERVER_CONNECTION_FAILED:
                showMessageBox (USER_MESSGE_TYPE.OK, 15, message_add);
                break;
        }
    }

    /// <summary>
    /// Refreshes whichever views are open after a turn; most optional views are checked for null
    /// because they exist only in some scenes.
    /// </summary>
    public void processTurnOver() {
        this.is_back_to_foreground = false;
        
        
        // Only company index 0 redraws the map; when the main scene is inactive, RedrawRouteHolder
        // defers the route redraw until it is shown.
        if (gl.CompanyIndex == 0) {
            SceneLoader.Mmgr.UpdateAllCitySymbol ();
            if (SceneLoader.GameMainScene.gameObject.activeSelf)
                SceneLoader.Mmgr.ReDrawLine ();
            else
                SceneLoader.GameMainScene.RedrawRouteHolder = true;
        }

        g.game_main_vc.showCompanyChange (false);
        g.game_main_vc.updateInstantButton ();
        // The rank button appears only once at least one turn has passed.
        if (gl.TurnNum > 0) {
            g.game_main_vc.buttonRank.gameObject.SetActive (true);
        }

        if (SceneLoader.MoneyVCmgr != null) {
            SceneLoader.MoneyVCmgr.UpdateMoneyVC ();
            // Months are counted from BASE_YEAR: TurnNum 25 gives BASE_YEAR + 2 and month 25 % 12
            // + 1 = 2.
            SceneLoader.MoneyVCmgr.textDate.text = string.Format ("{0}.{1}", (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12, gl.TurnNum % 12 + 1);
        }

        if (gl.CityInfoOn && gl.SelectedCity >= 0) {
            SceneLoader.Pmgr.UpdateCityInfo (gl.SelectedCity);
        }
        SceneLoader.Cmgr.SetCityLabel ();

        if (g.report_vc != null) {
            g.report_vc.updateView ();
        }

        // The airport totals are refreshed only while the game has not ended.
        if (gl.IsAirportView && !gl.IsEndTurn) {
            SceneLoader.AirportScene._AirportUIManager.updateTotalView ();
        }

        // At game end, route info is cleared and buttons are disabled so no further turns or
        // actions can start.
        if (gl.IsEndTurn) {
            if (gl.CityInfoOn && gl.SelectedCity >= 0) {
                SceneLoader.Pmgr.OnTouchRouteInfoClear (0);
            }
            g.game_main_vc.closeSubButtonGroup ();
            g.game_main_vc.disableButtonForEnding ();
            SceneLoader.MoneyVCmgr.disableButtonForEnding ();
        }

        //게임 튜토리얼 중일 때는 뉴스 플로팅을 실행하지 않음
        if (!gl.TutorialOn) {
            // Any previous turn-over view is destroyed before a new one is created, so only one is
            // on screen.
            if (SceneLoader.iTurnOverVC != null)
                SceneLoader.iTurnOverVC.DestroyAction ();
            
            Instantiate (Resources.Load<GameObject>("SubView/Misc/TurnOverVC"));
            
            // News opens only when new items exist and the game has not ended; an open news view
            // is closed first.
            if (gl.NewNewsCount > 0 && !gl.IsEndTurn) {
                if (SceneLoader.iNewsVC != null) {
                    SceneLoader.iNewsVC.Close();
                }
                
                Instantiate (Resources.Load<GameObject>("SubView/NewsVC"));
            }
        }

        if (g.game_main_vc != null) {
            g.game_main_vc.updateInstantButton ();
            g.game_main_vc.updateValueText ();
        }

        if (g.mna_vc != null) {
            g.mna_vc.scrollView.UpdateScrollView ();
        }
    }

    public void startGame() {
        // When already in the main scene, its objects are torn down first so that reloading does
        // not duplicate them.
        if (SceneManager.GetActiveScene().name.Equals (gl.GameMainSceneName)) {
            SceneLoader.GameMainScene.DestroyGameMainObject ();
            SceneLoader.MoneyVCmgr.DestroyMoneyVCObject ();
        }

        // Set before loading, so pause saves apply from the first frame of the game.
        gl.IsGamePlaying = true;
        SceneLoader.LoadGameMainScene (true);
    }

    /// <summary>
    /// The order matters: starting values must exist before timePass runs turns on them, and the
    /// overlay covers those turns.
    /// </summary>
    public void startNewGame() {
        setStartValue ();
        loadLoadingVC ();

        this.StartCoroutine (this.timePass ());
    }

    private IEnumerator timePass() {
        // Runs one TurnOver(1) per frame until TurnNum reaches StartTurnNum + TimePassing * 12;
        // StartTurnNum 0 with TimePassing 2 runs 24 turns. The loop depends on TurnOver raising
        // TurnNum, and it runs no turns if the target is already met.
        while (gl.TurnNum < gl.StartTurnNum + (gl.TimePassing * 12)) {
            // Yielding before the first turn lets the loading overlay render.
            yield return null;

            TurnOverMgr.TurnOver (1);
        }

        closeLoadingVC ();

        startGame ();
    }

    public void showNextTurnOverMessage() {
        // Message 8 is the turn confirmation; a yes answer reaches closeMessageYes, which starts
        // delayTurnOver.
        showMessageBox (USER_MESSGE_TYPE.OK_CANCEL, 8);
    }

    // 턴 넘기기
    private IEnumerator delayTurnOver() {
        // The one-second wait lets the overlay and its date appear before the turn's work blocks
        // the frame.
        yield return new WaitForSeconds (1.0f);

        if (g.gl.CityInfoOn) {
            SceneLoader.Pmgr.OnTouchRouteInfoClear (0);
        }
        g.game_main_vc.showCompanyChange (false);


        // The manual turn passes 0, whereas timePass passes 1.
        TurnOverMgr.TurnOver (0);

        SceneLoader.MoneyVCmgr.textDate.text = string.Format ("{0}.{1}", (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12, gl.TurnNum % 12 + 1);
        UpdateMoneyView ();

        Instantiate (Resources.Load<GameObject>("SubView/Misc/TurnOverInfoVC"));

        if (g.sun != null) {
            g.sun.UpdateRotation ();
        }

        // The overlay closes only after the turn result view and the sun have been updated.
        closeLoadingVC ();
    }

    /// <summary>
    /// Builds the opening state of a new game; the AI companies occupy indexes PlayerNum up to
    /// TotalPlayerNum, and the humans the indexes below.
    /// </summary>
    private void setStartValue() {
        // Marks which of the 24 entries in CompanyNamePool are already taken by AI companies in
        // this call.
        int[] company_name = new int [24];
        for (int i = 0; i < 24; ++i)
            company_name [i] = 0;

        int same_check, temp;

        // 게임 시작시 초기 값(튜토리얼 옵션이 켜졌을 때)
        gl.TutorialOn = true;
        gl.PlaneAutoReplace = 0;
        gl.SetAutoChangePreviousPlaneLife = 0;		// 교체되는 노후 비행기의 라이프 0
        gl.SetAutoChangeNewPlaneLife = 2000;			// 교체될 새 비행기의 라이프 2000으로 셋팅
        gl.SetAutoChangeNewPlaneSize = 40;				// 교체될 비행기 크기 40으로 셋팅

        // 컴퓨터와 사용자의 시작 자금과 초기 주가는 같아야 한다.
        if (gl.GameMode == 1) {
            for (int i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
                gl.CompanyCash [i] = 600000;
                gl.CompanyValue [i] = gl.CompanyCash [i];
            }
        }
        else {
            if (gl.GameLevel == 0) {
                for (int i = 0; i < gl.PlayerNum; i++) {
                    gl.CompanyCash [i] = 600000;
                    gl.CompanyValue [i] = gl.CompanyCash [i];
                }

                for (int i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
                    // The AI starting cash is higher than the human one: 700,000 to 740,000 at
                    // level 0, 900,000 to 980,000 at level 1 and 1,200,000 to 1,310,000 at level
                    // 2, in steps of 10,000.
                    temp = UnityEngine.Random.Range (0, 5);
                    gl.CompanyCash [i] = 700000 + (temp * 10000);
                    gl.CompanyValue [i] = gl.CompanyCash [i];
                }
            }
            else if (gl.GameLevel == 1) {
                for (int i = 0; i < gl.PlayerNum; i++) {
                    gl.CompanyCash [i] = 600000;
                    gl.CompanyValue [i] = gl.CompanyCash [i];
                }

                for (int i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
                    temp = UnityEngine.Random.Range (0, 9);
                    gl.CompanyCash [i] = 900000 + (temp * 10000);
                    gl.CompanyValue [i] = gl.CompanyCash [i];
                }
            }
            else if (gl.GameLevel == 2) {
                for (int i = 0; i < gl.PlayerNum; i++) {
                    gl.CompanyCash [i] = 600000;
                    gl.CompanyValue [i] = gl.CompanyCash [i];
                }

                for (int i = gl.PlayerNum; i < gl.PlayerNum + gl.AIPlayerNum; i++) {
                    temp = UnityEngine.Random.Range (0, 12);
                    gl.CompanyCash [i] = 1200000 + (temp * 10000);
                    gl.CompanyValue [i] = gl.CompanyCash [i];
                }
            }
        }

        // 컴퓨터 항공사 초기 서비스 레벨
        for (int i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
            gl.ServiceLevel [i] = 20;
        }

        // 휴먼 플레이어 서비스 레벨
        for (int i = 0; i < gl.PlayerNum; i++) {
            // The human service level falls with difficulty (40, 30, 20), while every AI starts at
            // 20.
            if (gl.GameLevel == 0) {
                // 초급
                gl.ServiceLevel [i] = 40;
            }
            else if (gl.GameLevel == 1) {
                // 중급
                gl.ServiceLevel [i] = 30;
            }
            else if (gl.GameLevel == 2) {
                // 고급
                gl.ServiceLevel [i] = 20;
            }
        }

        // 본사 도시 설정
        int demand_min = 400;
        // Harder levels require a busier head-office city: a demand of 400, 500 or 600.
        if (gl.GameLevel == 1) {
            demand_min = 500;
        }
        else if (gl.GameLevel == 2) {
            demand_min = 600;
        }

        // The fallback pool: every selected, existing hub city, regardless of demand.
        List<int> capital_list = new List<int> ();
        for (int i = 0; i < Global.CityNum; i++) {
            if (gl.CitySelection [i] == 1 && gl.City [i].exist == 1 && gl.City [i].hub == 1) {
                capital_list.Add (i);
            }
        }

        // 컴퓨터 항공사 기본 설정
        for (int i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
            // -1 marks a company whose head office has not been chosen yet.
            gl.MainCity [i] = -1;
            temp = UnityEngine.Random.Range (0, Global.CityNum);

            // Scans up to CityNum * 8 cities from a random start, wrapping around, and takes the
            // first one that is free, selected, existing, a hub and whose tour plus business level
            // meets demand_min.
            for (int j = 0; j < Global.CityNum * 8; j++) {
                same_check = 0;
                // k < i also covers the human companies, so an AI never takes a human's
                // head-office city in this scan.
                for (int k = 0; k < i; k++) {
                    if (gl.MainCity [k] == temp)
                        same_check = 1;
                }

                if (same_check == 0 && gl.CitySelection [temp] == 1 && gl.City [temp].exist == 1 && gl.City [temp].tour_level + gl.City [temp].busi_level >= demand_min && gl.City [temp].hub == 1) { 
                    gl.MainCity [i] = temp;
                    break;
                }

                if (j % Global.CityNum == 486) {
                    demand_min = demand_min - 50;
                }

                temp = (temp + 1) % Global.CityNum;
            }

            // 허브 도시 중 무작위 선택
            if (gl.MainCity [i] == -1) {
                temp = UnityEngine.Random.Range (0, capital_list.Count);
                gl.MainCity [i] = capital_list [temp];
            }
        }

        for (int i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
            // Starts at a random pool entry and walks forward, wrapping, to the first unused name;
            // if all 24 are taken, the company's name is left unchanged.
            temp = UnityEngine.Random.Range (0, 24);
            for (int j = 0; j < 24; j++) {
                if (company_name [temp] == 0) {
                    gl.CompanyName [i] = gl.CompanyNamePool [temp];
                    company_name [temp] = 1;
                    break;
                }
                temp = (temp + 1) % 24;
            }
        }

        // 컴퓨터 항공사 로고, 캐릭터, 성격
        for (int i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
            // Up to 800 random draws from 0 to 199 for a logo unused by lower indexes; if every
            // draw collides, the previous logo value stays.
            for (int j = 0; j < 800; j++) {
                same_check = 0;
                temp = Random.Range (0, 200);
                for (int k = 0; k < i; k++) {
                    if (gl.CompanyLogoIndex [k] == temp)
                        same_check = 1;
                }

                if (same_check == 0) {
                    gl.CompanyLogoIndex [i] = temp;
                    break;
                }
            }

            // Trait 0 is 0 with a one-in-three chance, else 1; trait 1 below is 0 with a 60
            // percent chance.
            int rand1 = UnityEngine.Random.Range (0, 3);
            if (rand1 == 0) {
                gl.User [i].ai_character [0] = 0;
            }
            else {
                gl.User [i].ai_character [0] = 1;
            }

            int rand2 = Random.Range (0, 100);
            if (rand2 < 60) {
                gl.User [i].ai_character [1] = 0;
            }
            else {
                gl.User [i].ai_character [1] = 1;
            }
        }

        // 게임 히스토리 - 가치, 승객 수, 순이익, 배당, 직원 수, 현금, 부채
        for (int i = 0; i < gl.TotalPlayerNum; i++) {
            // Clears the whole 28 by 60 history table for every company, humans included.
            for (int j = 0; j < 28; j++) {
                for (int k = 0; k < 60; k++) {
                    gl.UserHistory [i, j, k] = 0;
                }
            }
        }

        for (int i = 0; i < gl.TotalPlayerNum; i++) {
            for (int j = 0; j < 2; j++) {
                // The first two history columns start with value and cash in thousands, so 600,000
                // is stored as 600.
                gl.UserHistory [i, History.CompanyValue, j] = (int)(gl.CompanyValue [i] / 1000);
                gl.UserHistory [i, History.CompanyCash, j] = (int)(gl.CompanyCash [i] / 1000);
            }
            // The previous-turn copies start equal to the current values, so the first turn shows
            // no change.
            gl.CompanyValuePre [i] = gl.CompanyValue [i];
            gl.CompanyCashPre [i] = gl.CompanyCash [i];
        }

        // 항공사 공통
        for (int i = gl.PlayerNum; i < gl.TotalPlayerNum; i++) {
            // An AI company's country follows its head-office city; its 8 plane colors get random
            // RGB channels from 0 to 254.
            gl.CountryIndex [i] = gl.City [gl.MainCity [i]].country;

            for (int j = 0; j < 8; j++) {
                for (int k = 0; k < 3; k++) {
                    gl.CompanyPlaneColor [i, j, k] = Random.Range (0, 255);
                }
            }
        }

        for (int i = 0; i < gl.TotalPlayerNum; i++) {
            // Each company starts with 50 slots, a counter, an office and a branch at its head
            // office; the airport's used_slot adds 50 per company based there.
            gl.UserAirport [i, gl.MainCity [i]].owned_slot = 50;
            gl.AirportInfo [gl.MainCity [i]].used_slot += 50;
            gl.UserAirport [i, gl.MainCity [i]].counter = 1;
            gl.UserAirport [i, gl.MainCity [i]].office = 1;
            gl.UserCity [i, gl.MainCity [i]].exist = 1;
            gl.UserCity [i, gl.MainCity [i]].branch = 1;
            gl.UserCity [i, gl.MainCity [i]].name_value = 60.0f;
            gl.UserCity [i, gl.MainCity [i]].invest_level = 4;
        }

        // 서비스 초기화
        for (int j = 0; j < gl.PlayerNum; j++) {
            for (int i = 1; i < 7; i++) {
                gl.UserCabinService [j, i].meal_count = 0;
                gl.UserCabinService [j, i].meal_level = 0;

                for (int k = 0; k < 11; k++) {
                    gl.UserCabinService [j, i].supply_goods [k] = 0;
                }
                for (int k = 0; k < 3; k++) {
                    gl.UserCabinService [j, i].cost [k] = 0;
                }

                gl.UserCabinService [j, i].point = 0;
                gl.UserCabinService [j, i].description = string.Empty;
            }
        }

        // AI service tables indexed 1 to 6; the AI point is the basic cost plus 15, so index 3
        // gets 34 + 15 = 49.
        int[] meal_count = {
            0, 1, 1, 2, 2, 3, 3
        };   
        int[] meal_level = {
            0, 1, 2, 2, 3, 2, 3
        };    
        int[] service_basic = {
            0, 8, 16, 34, 52, 48, 64
        }; 
        int[] service_luxury = {
            0, 16, 32, 60, 95, 84, 106
        };  
        int[] service_premium = {
            0, 24, 46, 80, 126, 112, 140
        };

        for (int j = gl.PlayerNum; j < gl.TotalPlayerNum; j++) {
            for (int i = 1; i < 7; i++) {
                gl.UserCabinService [j, i].meal_count = meal_count [i];
                gl.UserCabinService [j, i].meal_level = meal_level [i];
                gl.UserCabinService [j, i].cost [0] = service_basic [i];
                gl.UserCabinService [j, i].cost [1] = service_luxury [i];
                gl.UserCabinService [j, i].cost [2] = service_premium [i];
                gl.UserCabinService [j, i].point = service_basic [i] + 15;
                gl.UserCabinService [j, i].description = string.Empty;
            }
        }

        // Replays the turns already elapsed: every third turn opens one missing city, and every
        // tenth brings one underdeveloped city to a development_rate of 1.0. With TurnNum 12,
        // turns 0, 3, 6 and 9 open four cities and turns 0 and 10 develop two.
        for (int i = 0; i < gl.TurnNum; i++) {
            if (i % 3 == 0) {
                int num = Random.Range (0, Global.CityNum);
                for (int j = 0; j < Global.CityNum; j++) {
                    if (gl.City [num].exist == 0) {
                        gl.City [num].exist = 1;
                        break;
                    }
                    num = (num + 1) % Global.CityNum;
                }
            }

            if (i % 10 == 0) {
                int number = Random.Range (0, Global.CityNum);
                for (int j = 0; j < Global.CityNum; j++) {
                    if (gl.City [number].development_rate < 1.0f) {
                        gl.City [number].development_rate = 1.0f;
                        break;
                    }
                    number = (number + 1) % Global.CityNum;
                }
            }
        }

        float dev = 0;
        if (dev > 0.4f) {
            dev = 0.4f;
        }

        for (int i = 0; i < Global.CityNum; i++) {
            gl.City [i].busi_level_pre *= 1 + dev;
            gl.City [i].tour_level_pre *= 1 + dev;
            // The current levels are the pre levels scaled by each city's development_rate.
            gl.City [i].busi_level = gl.City [i].busi_level_pre * gl.City [i].development_rate;
            gl.City [i].tour_level = gl.City [i].tour_level_pre * gl.City [i].development_rate;
        }

        // 비즈니스 레벨과 관광 레벨로 여행객 지수를 계산해서 초기화 한다.
        gl.TravelerHistory [0] = 0;
        // Traveler index is the mean over all cities of (business + tour)^1.4, stored in history
        // slots 0 and 1 alike; a city summing to 100 adds about 631.
        for (int i = 0; i < Global.CityNum; ++i)
            gl.TravelerHistory [0] += Mathf.Pow (gl.City [i].busi_level + gl.City [i].tour_level, 1.4f);
        gl.TravelerHistory [0] = gl.TravelerHistory [1] = gl.TravelerHistory [0] / Global.CityNum;

        // 연료 가격 초기화
        gl.FuelPrice = gl.FuelPriceHistory [0] = gl.FuelPriceHistory [1] = 260;
        // Both crisis start turns are set 20 turns in the past.
        gl.FuelCrisisStartTurn = gl.TurnNum - 20;

        gl.CrisisStartTurn = gl.TurnNum - 20;

        // 1 - 순이익, 2 - 배당, 3 - 영업, 회사가치는 휴먼만
        for (int j = 0; j < gl.TotalPlayerNum; ++j) {
            // UpdateUserRank runs while column 1 of history rows 4 to 6 holds 32767; column 1 is
            // then overwritten from column 0.
            for (int i = 0; i < 3; ++i)
                gl.UserHistory [j, 4 + i, 1] = 32767;
        }

        User.UpdateUserRank ();

        for (int j = 0; j < gl.TotalPlayerNum; ++j) {
            for (int i = 0; i < 3; ++i)
                gl.UserHistory [j, 4 + i, 1] = gl.UserHistory [j, 4 + i, 0];
        }

        // 레벨 1로 초기화.
        for (int i = 0; i < gl.TotalPlayerNum; ++i)
            gl.User [i].level = 1;

        // 공항 초기 설정
        for (int i = 0; i < Global.CityNum; ++i) {
            // Hub airports are raised to at least level 3.
            if (gl.City [i].hub == 1 && gl.AirportInfo [i].level < 3)
                gl.AirportInfo [i].level = 3;
        }

        for (int i = 0; i < Global.CityNum; ++i) {
            // At level 3, 4^1.2 is about 5.28, times 3 is 15.8, truncated to 15, times 100 gives
            // 1,500 slots; at level 0 this gives 300.
            if (gl.CitySelection [i] == 1 && gl.AirportInfo [i].level >= 0)
                gl.AirportInfo [i].total_slot = (int)(Mathf.Pow (gl.AirportInfo [i].level + 1, 1.2f) * 3) * 100;
        }

        for (int i = 0; i < Global.CityNum; ++i) {
            if (gl.CitySelection [i] == 1 && gl.AirportInfo [i].level >= 0) {
                // Runways: 3 from level 5, 2 from level 2, otherwise 1.
                if (gl.AirportInfo [i].level >= 5)
                    gl.AirportInfo [i].runaway_num = 3;
                else if (gl.AirportInfo [i].level >= 2)
                    gl.AirportInfo [i].runaway_num = 2;
                else
                    gl.AirportInfo [i].runaway_num = 1;
            }
        }

        for (int i = 0; i < Global.CityNum; ++i) {
            if (gl.CitySelection [i] == 1) {
                // Costs use the level capped at 6, so level 9 is priced like level 6.
                int level = 6;
                if (gl.AirportInfo [i].level < 7)
                    level = gl.AirportInfo [i].level;

                // Unowned airports at level -2 or above are priced from their level; level 3 gives
                // slot 5, office 20, counter 15, lounge 90 and warehouse 42.
                if (gl.AirportInfo [i].level >= -2 && gl.AirportInfo [i].own == 0) {
                    gl.AirportInfo [i].slot_cost = level + 2;
                    gl.AirportInfo [i].office_cost = (level + 2) * 4;
                    gl.AirportInfo [i].counter_cost = (level + 2) * 3;
                    gl.AirportInfo [i].lounge_cost = (level + 12) * 6;
                    gl.AirportInfo [i].warehouse_cost = (level + 3) * 7;
                    gl.AirportInfo [i].turn = 0;
                }
                if (gl.AirportInfo [i].level >= -2) {
                    // Fuel tank and depot costs are set for any owner.
                    gl.AirportInfo [i].fueltank_cost = (level + 20) * 2;
                    gl.AirportInfo [i].mnt_depot_cost = (level + 30) * 2;
                }
                if (gl.AirportInfo [i].own > 0) {
                    // Owned airports at level -1 or -2 get the same prices as an unowned level-3
                    // airport.
                    if (gl.AirportInfo [i].level == -1 || gl.AirportInfo [i].level == -2) {
                        gl.AirportInfo [i].slot_cost = 5;
                        gl.AirportInfo [i].office_cost = 20;
                        gl.AirportInfo [i].counter_cost = 15;
                        gl.AirportInfo [i].lounge_cost = 90;
                        gl.AirportInfo [i].warehouse_cost = 42;
                    }
                    else {
                        // These caps equal the level-6 prices: 8, 32, 24, 108 and 63.
                        if (gl.AirportInfo [i].slot_cost > 8)
                            gl.AirportInfo [i].slot_cost = 8;
                        if (gl.AirportInfo [i].office_cost > 32)
                            gl.AirportInfo [i].office_cost = 32;
                        if (gl.AirportInfo [i].counter_cost > 24)
                            gl.AirportInfo [i].counter_cost = 24;
                        if (gl.AirportInfo [i].lounge_cost > 108)
                            gl.AirportInfo [i].lounge_cost = 108;
                        if (gl.AirportInfo [i].warehouse_cost > 63)
                            gl.AirportInfo [i].warehouse_cost = 63;
                    }
                }
            }
        }
    }

    public void updateApp() {
        // With DontRequireReceiver, nothing happens and no error is raised if no component on this
        // object has linkPlayStore.
        transform.SendMessage ("linkPlayStore", "com.sysatec.at5", SendMessageOptions.DontRequireReceiver);
    }
    
    private void loadLoadingVC() {
        // Reuses the existing overlay when there is one.
        if (loading_vc == null) {
            GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/Misc/LoadingVC"));
            loading_vc = obj.GetComponent<LoadingMgr> ();
        }
    }

    private void closeLoadingVC() {
        if (loading_vc != null) {
            Destroy (loading_vc.gameObject);
            loading_vc = null;
        }
    }


    // --------------- event -------------

    private enum REQUEST
    {
        CHECK_SERVER_0 = 0, CHECK_SERVER_1
    }

    // message popup
    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        // Message 14 comes from the APP_UPDATE logout.
        if (message_index == 14)
        {
            // 구글 플레이 스토어에 링크
            updateApp();
        }
        else if (message_index == 8)
        {
            gl.PlaySound_OpeningPage();
            // During the tutorial, confirming a turn advances the tutorial only at the turn-over
            // button step.
            if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.TURNOVER_BUTTON)
                SceneLoader.tutorialMgr.Next();

            // loadLoadingVC guarantees loading_vc is set before updateDate runs on it.
            this.loadLoadingVC();
            loading_vc.updateDate();
            StartCoroutine(this.delayTurnOver());
        }
    }

    // callback message from server
    protected override void ResponseErrorFromServer(string error, int request_idx)
    {
        // The first failed version check switches Global.IP to another server and retries as
        // CHECK_SERVER_1; a second failure switches Global.IP again and passes the error on to the
        // base handler.
        switch (request_idx)
        {
            case (int)REQUEST.CHECK_SERVER_0:
            {
                // 해외 서버 접속
                Global.IP = "http://203.0.113.10:8284/AT5/";
                this.RequestToServer("login/check_version_1.php", string.Empty, (int)REQUEST.CHECK_SERVER_1, (byte)RequestMethod.POST);
                break;
            }
            case (int)REQUEST.CHECK_SERVER_1:
            {
                // 국내 서버 접속
                Global.IP = "http://game-server.example:8284/AT5/";
                base.ResponseErrorFromServer(error, request_idx);
                break;
            }
            default:
                base.ResponseErrorFromServer(error, request_idx);
                break;
        }
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        // Successful version-check replies are ignored here, and no reply of any index is
        // forwarded to the base class.
        switch (request_idx)
        {
            case (int)REQUEST.CHECK_SERVER_0:
            case (int)REQUEST.CHECK_SERVER_1:
            {
                break;
            }
        }
    }

}
