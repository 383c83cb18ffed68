/*
 * Keeps the game's shared state, fixed reference tables and common calculations in one component
 * that survives scene loads; Start points SceneLoader.gl and g.gl at it, and other scripts read
 * and write its public fields through those references. Awake keeps only the first instance, and
 * Start allocates the arrays at fixed sizes before calling DataInit. DataInit runs DataReInit,
 * which zeroes the per-game records in place and re-reads the city and event text resources. It
 * then runs LanguageDataReInit, which fills localized strings for the current Language, and
 * finally loads the country and aircraft tables and the hard-coded cost and quest tables. Records
 * live in preallocated slot arrays per company. Dictionary maps from a record's idx to its slot
 * must be rebuilt whenever Copy* helpers move records between slots. Music rotation and one-shot
 * sounds run on two AudioSources, with a coroutine moving to a new track when the current one
 * ends.
 */
using Etc;
using Etc.Classes.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global : MonoBehaviour
{
    #region Central Controll Parameters

    // GAME VERSION
    public const string BundleVersion = "1.0.4";
    
    // 1 - on, 0 - off
    public const int DeveloperMode = 0;

    //1 - Freeversion, 0 - Full 
    public const int FreeVersion = 1;

    public const float DelayInitSeconds = 0.01f; // sec

    public const float WWW_TimeOut = 10.0f; // sec
    public const int WWW_MaxRetryCount = 5;

    public const int TURN_FULL_VER = 24;

    /// <summary>
    /// These counts size the arrays built in Start. The resource loaders write one array element
    /// per data row, so a resource file with more data rows than the matching count throws an index
    /// error while it is being parsed.
    /// </summary>
    public const int CountryNum = 165;
    public const int CityNum = 487;
    public const int PlaneCompanyNum = 14;
    public const int PlaneFamilyNum = 9;
    public const int PlaneModelNum = 165;
    
    /// <summary>
    /// MaxPlayerNum is the first dimension of every per-company array. Slot 0 is the human player,
    /// so the remaining 24 slots line up with MaxAINum and with the 24 names in CompanyNamePool.
    /// </summary>
    public const int MaxPlayerNum = 25;
    public const int MaxAINum = 24;

    public const int SaveSlotNum = 6;

    public const int EventNum = 100;

    /// <summary>
    /// Plane is allocated as MaxPlayerNum by MaxUserPlaneNum, so this value creates 25 × 6000 =
    /// 150,000 plane records at startup, each with three inner arrays. ItemOrder is sized by it as
    /// well.
    /// </summary>
    public const int MaxUserPlaneNum = 6000;

    /// <summary>
    /// Route and RoutePre are each allocated as MaxPlayerNum by MaxRouteNumber, which makes 100,000
    /// records apiece. Route slot n and RoutePre slot n describe the same route.
    /// </summary>
    public const int MaxRouteNumber = 4000;
    public const int MaxAIPlaneNum = 3000;
    public const int MaxAIRouteNum = 2000;

    public const int FuelCapacityPerTank = 80;

    /// <summary>
    /// This is the second dimension of UserCabinService, and getServiceSatisfaction indexes that
    /// dimension with its service_set argument. Valid sets are 0 to 6.
    /// </summary>
    public const int MaxUserCabinServiceNum = 7;

    public const int CompetitorNum = 25;
    /// <summary>
    /// UserHistory is MaxPlayerNum × GraphNum × HistoryNum, which is 25 × 28 × 60 = 42,000 ints.
    /// TravelerHistory, FuelPriceHistory and the second dimension of GraphData also hold HistoryNum
    /// entries.
    /// </summary>
    public const int GraphNum = 28;
    public const int HistoryNum = 60;
    /// <summary>
    /// Sets the number of rows in GoodsCost and the length of each cabin service's supply_goods
    /// array. DataInit fills GoodsCost rows 0 to 10, which is exactly this count.
    /// </summary>
    public const int GoodsNum = 11;

    /// <summary>
    /// PlaySound casts a member to int and uses it as an index into audioSound. The clip order in
    /// that array must therefore follow this member order: inserting a member shifts every later
    /// sound, and the 24 members need at least 24 clips.
    /// </summary>
    public enum SOUND
    {
        ACCOMPLISH_QUEST,
        AFTER_OPENING_NEW_ROUTE,
        AIRPLANE_PASSING_BY,
        ALARM_MESSAGE,
        BACK_BUTTON,
        BUILDING_MAINTENANCE,
        CLICK_BUTTON,
        CLOSING_PAGE,
        CREDIT_PURCHAGE,
        ERROR_MESSAGE,
        HELP_BUTTON,
        LEVEL_UP,
        LOGIN_NEW_USER,
        NEXT_BUTTON,
        NOTICE_MESSAGE,
        OPENING_PAGE,
        OPENING_SUB_MENU,
        OPTION_MENU,
        PLUS_MINUS,
        SELECT_CITY,
        SORTING_BUTTON,
        TURNOVER,
        YES_NO_QUESTION,
        ROUTE_OPEN
    }

    // GameLevel values.
    public enum Difficulty
    {
        DIFFIC_EASY = 0,
        DIFFIC_NORMAL = 1,
        DIFFIC_HARD = 2
    }

    // Company slots: slot 0 is the human player.
    public enum Player_Num
    {
        USER_PLAYER = 0
    }

    // Turns count months from BASE_YEAR.
    public enum Year_Range
    {
        BASE_YEAR = 1960
    }

    // Route.cs values. 0 is a route of the company's own with no partner, 2 a route flown by a
    // partner, 3 an own route whose seats a partner also sells (see GameValue.CODE_SHARE).
    public enum CODE_SHARE
    {
        NO_SHARE = 0,
        RECEIVE = 2,
        SHARE_ONLY = 3
    }

    // RouteListType values; they also index RouteList.buttonRouteType. Up to FAVORITE the list
    // shows a text title, after it a coloured mark. FAVORITE_RED to FAVORITE_PURPLE take routes
    // whose favorite is 1 to 5.
    public enum RouteListGroup
    {
        ALL = 0,
        CODESHARE = 1,
        NON_CODESHARE = 2,
        NEXT_DEP_ARR = 3,
        FAVORITE = 4,
        FAVORITE_RED = 5,
        FAVORITE_ORANGE = 6,
        FAVORITE_BLUE = 7,
        FAVORITE_GREEN = 8,
        FAVORITE_PURPLE = 9
    }

    public class RouteFavorite
    {
        // Route.favorite values: 0 is no mark, 1 to 5 the marks picked in RouteList.
        public enum Type
        {
            NONE = 0,
            RED = 1,
            ORANGE = 2,
            BLUE = 3,
            GREEN = 4,
            PURPLE = 5
        }
    }

    // RouteList.buttonSort indexes (sort tag minus 1). The passenger column's button shows the
    // passenger or cargo icon.
    public enum RouteListSortType
    {
        CLASSIFY = 4
    }

    // Message box kinds (1 info, 2 error/notice, 3 yes-no).
    public enum MsgIndex
    {
        INFORM = 1
    }

    // ui_type for GameMainVC.addSubViewId: 1 is a full-screen view.
    public enum IdIndex
    {
        SUBVC_LIST = 1
    }

    // Route.stop_over values: 1 is the first leg of a stop-over route, 2 the second.
    public enum stop_over_type
    {
        stop_1 = 1,
        stop_2 = 2
    }

    // Language numbers, as in GetSystemLanguage and LanguageText.
    public enum AvailableLanguage
    {
        ENGLISH = 0,
        CHINESE_TRADITIONAL = 4,
        CHINESE_SIMPLIFIED = 6
    }

    #endregion Central Controll Parameters

    #region Miss&Hit Promotion

    public static string SocialID = string.Empty;

    #endregion    
    
    #region HTTP Connection

    /// <summary>
    /// Awake assigns DynamicIP here on every instance. Because Destroy takes effect later, this
    /// also happens on duplicate copies that Awake then discards.
    /// </summary>
    public static string IP;
    public const string StaticIP = "http://203.0.113.75:8284/AT5/";
    public const string DynamicIP = "http://game-server.example:8284/AT5/";
    /// <summary>
    /// Awake seeds this with UnityEngine.Random.Range(0, 100000), which gives 0 to 99999. Each
    /// duplicate instance's Awake reseeds it, because the field is static.
    /// </summary>
    static int RequestID;

    /// <summary>
    /// Request ids increase by one per call and wrap back to 0 after 100000. From a seed of 99998,
    /// for example, the calls return 99999, then 100000, and then 0, because the increment to
    /// 100001 exceeds the limit.
    /// </summary>
    public static int GetRequestID()
    {
        RequestID++;
        if( RequestID > 100000 )
        {
            RequestID = 0;
        }
        return RequestID;
    }
    #endregion HTTP Connection
    
    #region GlobalPicker
    /// <summary>
    /// count is static and only ever increases, so index is 0 only for the first Global created in
    /// the process. Later instances, such as a copy placed in a reloaded scene, get 1, 2, … and
    /// Awake destroys them.
    /// </summary>
    private int index;
    static int count = 0;
    #endregion GlobalPicker

    #region Sound
    public AudioSource Speaker_Music;
    public AudioSource Speaker_Sound;
    /// <summary>
    /// This class never assigns the array; its clips must be placed in SOUND member order, because
    /// PlaySound indexes it by ordinal.
    /// </summary>
    public AudioClip[] audioSound;
    public int MusicOn = 1;
    public float MusicVolume = 0.5f;
    public int SoundOn = 1;
    public float SoundVolume = 0.5f;

    /// <summary>
    /// Selects the resource "Music/track{bgm_idx}" during play. BgmRotate replaces it with a value
    /// from 1 to 9 that differs from the current one.
    /// </summary>
    private int bgm_idx;
    public int BgmIdx
    {
        get
        {
            return bgm_idx;
        }

        set
        {
            bgm_idx = value;
        }
    }

    /// <summary>
    /// Chooses the clip for the current scene, then either resumes or restarts the music speaker,
    /// and during play makes sure a BgmRotate coroutine is waiting for the track to end. When
    /// MusicOn is 0 it returns before touching the clip or the rotation.
    /// </summary>
    public void PlayMusic()
    {
        if( MusicOn == 0 )
        {
            return;
        }

        // The previous clip's name decides below whether the call resumes the paused clip or
        // starts the new one from the beginning.
        string clip_name = string.Empty;
        if( Speaker_Music.clip != null )
        {
            clip_name = Speaker_Music.clip.name;
        }

        // In the title and logo scenes the title clip loops and any track rotation is stopped, so
        // the rotation cannot switch the music away from the title clip when the current track
        // ends.
        string scene_name = SceneManager.GetActiveScene().name;
        if( scene_name.Equals( "Title" ) || scene_name.Equals( "CompanyLogo" ) )
        {
            if( co_bgm_rotate != null )
            {
                // The string overload of StopCoroutine only stops coroutines started with the
                // string overload of StartCoroutine. That matches how the rotation is started
                // below, and both calls must keep using the same form.
                StopCoroutine( "BgmRotate" );
                co_bgm_rotate = null;
            }

            Speaker_Music.clip = Resources.Load<AudioClip>( "Music/title" );
            Speaker_Music.loop = true;
        }
        else if( IsGamePlaying )
        {
            // Game tracks do not loop, because BgmRotate chooses a different track when this one
            // ends. In any other scene while no game is playing, the clip already on the speaker
            // is kept.
            Speaker_Music.clip = Resources.Load<AudioClip>( string.Format( "Music/track{0}", bgm_idx ) );
            Speaker_Music.loop = false;
        }

        // The volume is applied on every call, so a MusicVolume change takes effect the next time
        // PlayMusic runs.
        Speaker_Music.volume = MusicVolume;

        // When the clip name is unchanged, UnPause continues from where PauseMusic stopped. For
        // example, pausing for an option screen and calling PlayMusic in the same scene resumes
        // mid-track instead of starting over.
        if( clip_name.Equals( Speaker_Music.clip.name ) )
        {
            Speaker_Music.UnPause();
        }
        else
        {
            Speaker_Music.Play();
        }

        // co_bgm_rotate also serves as the "rotation pending" flag. Checking it keeps repeated
        // PlayMusic calls from stacking several coroutines, each of which would switch tracks.
        if( co_bgm_rotate == null && IsGamePlaying == true )
        {
            co_bgm_rotate = StartCoroutine( "BgmRotate" );
        }
    }

    /// <summary>
    /// The rotation is stopped only while a game is playing, which is the only time PlayMusic
    /// starts one. Clearing the handle lets the next PlayMusic start a fresh rotation that is timed
    /// from the resume point.
    /// </summary>
    public void PauseMusic()
    {
        if( IsGamePlaying == true )
        {
            StopCoroutine( "BgmRotate" );
            co_bgm_rotate = null;
        }

        Speaker_Music.Pause();
    }

    /// <summary>
    /// A null value means no rotation is waiting. PlayMusic, PauseMusic and BgmRotate itself set it
    /// back to null when they stop or finish a rotation.
    /// </summary>
    Coroutine co_bgm_rotate;
    /// <summary>
    /// Waits out the rest of the current clip, picks a different track and plays it through
    /// PlayMusic, which starts the next rotation.
    /// </summary>
    IEnumerator BgmRotate()
    {
        // The wait is the clip's remaining play time. For a 180-second clip at 30 seconds, this
        // waits 150 seconds.
        yield return new WaitForSeconds( Speaker_Music.clip.length - Speaker_Music.time );

        // The handle is cleared before PlayMusic runs. Otherwise PlayMusic's null check would see
        // the finished coroutine's handle, and the rotation would stop after one track.
        co_bgm_rotate = null;
        int temp = bgm_idx;
        // Random.Range with int bounds excludes the upper bound, so draws fall between 1 and 9.
        // The loop redraws until the value differs from the old one; when bgm_idx starts outside
        // that range, such as 0, the first draw always ends the loop.
        while( temp == bgm_idx )
        {
            bgm_idx = UnityEngine.Random.Range( 1, 10 );
        }

        PlayMusic();
    }

    /// <summary>
    /// Each parameterless wrapper below forwards one SOUND ordinal to PlaySound.
    /// PlaySound_CreditPurchase maps to the CREDIT_PURCHAGE member.
    /// </summary>
    public void PlaySound_AccomplishQuest()
    {
        PlaySound( (int)SOUND.ACCOMPLISH_QUEST );
    }

    public void PlaySound_AfterOpeningNewRoute()
    {
        PlaySound( (int)SOUND.AFTER_OPENING_NEW_ROUTE );
    }

    public void PlaySound_AirplanePassingBy()
    {
        PlaySound( (int)SOUND.AIRPLANE_PASSING_BY );
    }

    public void PlaySound_AlarmMessage()
    {
        PlaySound( (int)SOUND.ALARM_MESSAGE );
    }

    public void PlaySound_BackButton()
    {
        PlaySound( (int)SOUND.BACK_BUTTON );
    }

    public void PlaySound_BuildingMaintenance()
    {
        PlaySound( (int)SOUND.BUILDING_MAINTENANCE );
    }

    public void PlaySound_ClickButton()
    {
        PlaySound( (int)SOUND.CLICK_BUTTON );
    }

    public void PlaySound_ClosingPage()
    {
        PlaySound( (int)SOUND.CLOSING_PAGE );
    }

    public void PlaySound_CreditPurchase()
    {
        PlaySound( (int)SOUND.CREDIT_PURCHAGE );
    }

    public void PlaySound_ErrorMessage()
    {
        PlaySound( (int)SOUND.ERROR_MESSAGE );
    }

    public void PlaySound_HelpButton()
    {
        PlaySound( (int)SOUND.HELP_BUTTON );
    }

    public void PlaySound_LevelUp()
    {
        PlaySound( (int)SOUND.LEVEL_UP );
    }

    public void PlaySound_LoginNewUser()
    {
        PlaySound( (int)SOUND.LOGIN_NEW_USER );
    }

    public void PlaySound_NextButton()
    {
        PlaySound( (int)SOUND.NEXT_BUTTON );
    }

    public void PlaySound_NoticeMessage()
    {
        PlaySound( (int)SOUND.NOTICE_MESSAGE );
    }

    public void PlaySound_OpeningPage()
    {
        PlaySound( (int)SOUND.OPENING_PAGE );
    }

    public void PlaySound_OpeningSubMenu()
    {
        PlaySound( (int)SOUND.OPENING_SUB_MENU );
    }

    public void PlaySound_OptionMenu()
    {
        PlaySound( (int)SOUND.OPTION_MENU );
    }

    public void PlaySound_PlusMinus()
    {
        PlaySound( (int)SOUND.PLUS_MINUS );
    }

    public void PlaySound_SelectCity()
    {
        PlaySound( (int)SOUND.SELECT_CITY );
    }

    public void PlaySound_SortingButton()
    {
        PlaySound( (int)SOUND.SORTING_BUTTON );
    }

    public void PlaySound_Turnover()
    {
        PlaySound( (int)SOUND.TURNOVER );
    }

    public void PlaySound_YesNoQuestion()
    {
        PlaySound( (int)SOUND.YES_NO_QUESTION );
    }

    public void PlaySound_RouteOpen()
    {
        PlaySound( (int)SOUND.ROUTE_OPEN );
    }

    /// <summary>
    /// When SoundOn is 0, the call returns without playing anything; otherwise idx must be a valid
    /// index into audioSound.
    /// </summary>
    private void PlaySound( int idx )
    {
        if( SoundOn == 0 )
        {
            return;
        }

        // PlayOneShot layers the clip over anything already playing on Speaker_Sound instead of
        // replacing it, so rapid clicks overlap. SoundVolume scales only this shot.
        Speaker_Sound.PlayOneShot( audioSound[idx], SoundVolume );
    }
    #endregion Sound

    #region Global Color
    /// <summary>
    /// Color components run from 0 to 1, so 8-bit channel values are divided by 255; for example,
    /// 150/255 ≈ 0.588 for Cyan's green channel. Colors built with three arguments get an alpha of
    /// 1.
    /// </summary>
    public Color Cyan = new Color( 0.0f, 150.0f / 255.0f, 1.0f );
    public Color Orange = new Color( 1.0f, 170.0f / 255.0f, 0.0f );
    public Color Red = new Color( 1.0f, 40.0f / 255.0f, 0.0f );
    public Color Green = new Color( 160.0f / 255.0f, 1.0f, 10.0f / 255.0f );
    public Color Yellow = new Color( 1.0f, 210.0f / 255.0f, 20.0f / 255.0f, 1.0f );
    public Color Blue = new Color( 0.0f, 94.0f / 255.0f, 140.0f / 255.0f, 1.0f );
    public Color Gray = new Color( 65.0f / 255.0f, 65.0f / 255.0f, 65.0f / 255.0f, 1.0f );
    #endregion Global Color

    #region Game Data
    /// <summary>
    /// This is a language number from 0 to 6. GetSystemLanguage produces the same numbering,
    /// LanguageText is indexed by it, and LanguageDataReInit builds resource section names such as
    /// "message_{n}" from it.
    /// </summary>
    public int Language;
    public int CityLabelSize;
    public int DeveloperLogin;
    public string UserID;
    public string Passwd;
    public string Nickname;
    public int TurnNum;
    public int EndTurnNum;
    public int StartTurnNum;
    public DateTime GameSlotTime;
    public int GameSlotTurnNum;
    public int GameSlotLevel;
    public string GameSlotCompanyName;
    /// <summary>
    /// PlayMusic reads this to choose the numbered game tracks and to start the rotation coroutine;
    /// PauseMusic reads it to decide whether to stop that coroutine.
    /// </summary>
    public bool IsGamePlaying;
    public bool GameCenterOn;
    public bool TutorialOn;
    public bool IsInAppPurchase;
    public bool IsRenovation;
    public bool IsAirportView;
    public bool IsAirportSubView;
    public int ShowCargoRoute;
    public int DistanceUnits;
    public int IncrementRoutes;
    public bool IsEndTurn;
    public bool IsTurnOverInfo;
    public int MapType;
    public string GameMainSceneName;
    public bool IsEnding;
    public bool IsAirportFromMakeRoute;
    public bool IsViewCompetitorFromMakeRoute;
    public bool IsRouteListFromAirport;
    public bool IsSeatConfigurationFromPlaneDetail;
    public bool IsPlaneListDetailFromAlarm;
    public bool IsSelectSeatFromPlaneDetail;
    public bool IsPlaneDetailFromSelectPlanes;
    public bool IsBuyPlaneFromSeatOrUpgrade;
    public bool IsDestroySubview;
    public SubviewType FromSubviewType;
    public SubviewType WillLoadSubivewType;
    public float ZoomSpeed;
    public bool IsZooming;
    public bool IsMapView;
    public bool ShowOtherRoute;
    public bool CityInfoOn;
    /// <summary>
    /// Many three-entry arrays in this class are allocated for the three seat classes. The seat
    /// tables set in DataInit put index 0 at Economy, 1 at Business and 2 at First.
    /// </summary>
    public int[] ClassCheck;
    public bool IsOrdering;
    public bool IsBuying;
    public int BuyPlaneIdx;
    public int BuyPlaneNum;
    public float[] BuyPlaneClassRatio;
    public int[] BuyPlaneSeatNum;
    public int[] BuyPlanePitch;
    public int SelectedClass;
    public int[] BuyPlaneSeatType;
    /// <summary>
    /// Allocated as three rows of four bools in Start. ClearArray resets all 12 entries with a
    /// single call.
    /// </summary>
    public bool[,] BuyPlaneSeatOption;
    public int[] BuyPlaneSeat;
    public int BuyPlaneTotalPrice;
    public int BuyPlaneTotalCredit;
    public int BuyPlaneEngine;
    public int BuyPlaneCoating;
    public int BuyPlanePrice;
    public int BuyModelPrice;
    public int BuyPlaneCredit;
    public float BuyPlaneSatisfaction;
    /// <summary>
    /// checkRenovationPlane multiplies the two satisfaction bounds by 10 and lets the maximum cover
    /// a band of 10 above it. With min 3 and max 5, planes with satisfaction 30 to 59 qualify.
    /// </summary>
    public int SetRenovationMinSatisfaction;
    public int SetRenovationMaxSatisfaction;
    public int SetRenovationMinLifetime;
    public int SetRenovationMaxLifetime;
    public int SelectedModelIndex;
    public bool IsAllPlaneDetail;
    public int SelectedPlaneIndex;
    public int RouteListType;
    public int[] ItemOrder;
    public int ItemOrderIndex;
    public int OrderMaxNum;
    public int RouteListSortBy;
    public bool RouteListSortUp;
    public int PlaneListSortBy;
    public bool PlaneListSortUp;
    public int SaveRouteListSortBy;
    public bool SaveRouteListSortUp;
    public int SavePlaneListSortBy;
    public bool SavePlaneListSortUp;
    public int SaveRouteListType;
    public int SavePlaneListScrollStartIndex;
    public Vector3 SavePlaneListScrollOffSet;
    public int SavePlaneListDetailStartIndex;
    public Vector3 SavePlaneListDetailScrollOffSet;
    public int SaveSelectPlanesScrollStartIndex;
    public Vector2 SaveSelectPlanesScrollOffset;
    public int SelectedCity;
    public int SelectedCityforAirport;
    public int SelectedAirportforAirport;
    public int ItemNum;
    public int SelectedFacility;
    public int AirportBuildCost;
    public int AirportBuildCreditUse;
    public int AirportTotalSlot;
    public int AirportBuildTurn;
    public int[] AirportValueByLevel;
    public int CityTime;
    public bool IsNewRoute;
    public int IsCargo;
    /// <summary>
    /// Start gives both arrays three entries, and DataReInit zeroes them. A three-city path matches
    /// the shape of GetMaxScheduleStopOver's arguments.
    /// </summary>
    public int[] CityForRoute;
    public int[] AirportForRoute;
    public int MakeRouteIdx;
    public int SelectedPlaneNum;
    public int[] SelectedPlanes;
    public int[] Economy_fare;
    public int[] Business_fare;
    public int[] First_fare;
    public int Schedules;
    public int SelectedRoute;
    public int SelectedSoRoute;
    public int[] SelectServiceSet;
    public int[] ServiceSatisfaction;
    /// <summary>
    /// Allocated with five rows and three columns. DataInit fills only rows 1 to 4, so row 0 stays
    /// all zero.
    /// </summary>
    public int[,] MealCost;
    public int[,] GoodsCost;
    public int CompanyIndex;
    public int OtherCompanyIndex;
    public int[] SetPlaneAnimationCut;
    public int CurrentRunningPlaneModelNum;
    public int[] CurrentRunningPlaneModelIdx;
    public bool[] CheckSlotRequestSub;
    public bool IsGetPromotionCardTurn;
    public int PromotionCityNum;
    public int PlaneAutoReplace;
    public int SetAutoChangePreviousPlaneLife;
    public int SetAutoChangeNewPlaneLife;
    public int SetAutoChangeNewPlaneSize;
    public int SelectedInvestmentCityIdx;
    public string[] LanguageText;
    public int GameMode;
    public int GameLevel;
    public int PlayerNum;
    public int AIPlayerNum;
    public int TotalPlayerNum;
    public int TimePassing;
    /// <summary>
    /// Start reads this from PlayerPrefs key "SAVE_PERIOD" with a default of 4. DataReInit does not
    /// reset it, so it carries over into new games.
    /// </summary>
    public int SavePeriod;
    public int[] CitySelection;
    public int SaveLoad;
    public int SelectedCityNum;
    /// <summary>
    /// Holds 24 names, one for each slot in MaxAINum. DataInit fills all of them.
    /// </summary>
    public string[] CompanyNamePool;
    public int FullVersion;
    public float EconomyGrowth;
    public int EconomyCrisis;
    public int CrisisStartTurn;
    public int CrisisFallingPeriod;
    public int CrisisBottomPeriod;
    public float FuelPrice;
    public float FuelPriceGrowth;
    public int FuelCrisis;
    public int FuelCrisisStartTurn;
    public int FuelCrisisRisingPeriod;
    public game_event[] gameEvent;
    public string[] CompanyName;
    /// <summary>
    /// Per company, eight entries of three ints each. DataReInit clears it with nested loops
    /// because the ClearArray overloads handle only one and two dimensions.
    /// </summary>
    public int[,,] CompanyPlaneColor;
    public int[] CompanyLogoIndex;
    public int[] CountryIndex;
    public long[] CompanyCash;
    public long[] CompanyValue;
    public long[] CompanyCashPre;
    public long[] CompanyValuePre;
    public int Credit;
    public int CreditForCash;
    public int[] MainCity;
    public int TutorialDone;
    public float[] ServiceLevel;
    public int[] InvestService;
    public float[] HoldingFuel;
    public int[] AveFuelPrice;
    public int[] SalaryRate;
    public int[] EmployeeRate;
    public int[,] EmployeeSalary;
    public int[,] EmployeeNum;
    public int[] QuestComplete;
    public int[] QuestRouteNum;
    public int[] QuestPassengerNum;
    public int[] QuestCargoNum;
    public int PromotionCard;
    public float[] InvestmentCostPercent;
    public float InvestmentConstValue;
    public float NameValueConstValue;
    public int RouteNumForBranchOpen;
    public int NameValueForBranchOpen;
    public int BranchOpenCost;
    public user[] User;
    public int[,,] UserHistory;
    public other_user OtherUser;
    public int[] OtherUserPromotion;
    public user_city[,] UserCity;
    public user_airport[,] UserAirport;
    public int AirportBuildEndTurn;
    public int AirportBuildCityIdx;
    public int AirportBuildAirportIdx;
    /// <summary>
    /// Counts the filled Plane slots per company. Slots 0 to PlaneNum-1 hold live records, and
    /// ResetPlaneArrayIndex walks exactly that range.
    /// </summary>
    public int[] PlaneNum;
    /// <summary>
    /// A fixed pool of plane records per company. A record's idx is its id and differs from its
    /// slot position, so look-ups go through PlaneArrayIndex.
    /// </summary>
    public plane[,] Plane;
    /// <summary>
    /// Maps a plane's idx to its slot in Plane for each company. Copy helpers move records without
    /// updating it, so ResetPlaneArrayIndex must run after records move.
    /// </summary>
    public Dictionary<int, int>[] PlaneArrayIndex;
    public int[] RouteNum;
    public route[,] Route;
    public Dictionary<int, int>[] RouteArrayIndex;
    /// <summary>
    /// Shares its slot layout with Route. CopyMnARouteData copies both arrays together, whereas
    /// CopyRouteData and CopyRoutePreData must be called separately.
    /// </summary>
    public route_pre[,] RoutePre;
    public user_cabin_service[,] UserCabinService;
    /// <summary>
    /// Allocated as CityNum × CityNum, which is 487 × 487 = 237,169 records, each with two
    /// two-entry arrays. It is indexed by a pair of city numbers.
    /// </summary>
    public route_sum[,] RouteSum;
    /// <summary>
    /// Allocated with two rows of MaxPlayerNum entries. CompetitorRouteNum holds one count for each
    /// row.
    /// </summary>
    public competitor_route[,] CompetitorRoute;
    public int[] CompetitorRouteNum;
    public int ValueAverageHistory;
    public float[] TravelerHistory;
    public float[] FuelPriceHistory;
    public string[] ContinentName;
    public string[] MonthName;
    public string[] CountryName;
    public int[] CountryContinent;
    public city_info[] City;
    public airport_info[] AirportInfo;
    public string[] PlaneCompany;
    public string[,] PlaneFamily;
    public plane_info[] PlaneInfo;
    public float[] SeatRatio;
    public string[] ClassName;
    public int[] MinSeatPitch;
    public int[] SeatPrice;
    public string[] MessageContent;
    public int HelpNum;
    public int TutorialIdx;
    public string[] TutorialContent;
    public int NewsNum;
    public news[] News;
    public int NewNewsCount;
    public string[] NewsTitle;
    public string[] NewsContent;
    public int AlarmNum;
    public List<alarm> Alarm;
    public bool IsNewAlarm;
    public string[] AlarmContent;
    public int AnnounceNum;
    public string[] AnnounceContentTitle;
    public string[] AnnounceContent;
    public long[] AnnounceTime;
    public bool IsNewAnnounce;
    public bool IsNewMail;
    public bool IsNewQuestComplete;
    public int GraphIndex;
    public long[,] GraphData;
    public int PushSlot;
    public int PushPlane;
    public int PushAirport;
    public int PushTurnover;
    public string[] PushContent;
    public string PrevSceneName = string.Empty;
    public bool[] MakeRouteChanged = new bool[5];
    /// <summary>
    /// Here -1 means no city is selected. DataReInit restores -1 in both entries instead of zeroing
    /// them, since 0 is itself a valid city index.
    /// </summary>
    public int[] DisasterCity = new int[] { -1, -1 };
    public float[] DisasterCityDownRate = new float[2];
    #endregion Game Data

    /// <summary>
    /// Runs Resources.UnloadUnusedAssets from a coroutine after its first yield rather than during
    /// the caller's frame.
    /// </summary>
    public void UnloadAssets()
    {
        StartCoroutine( UnloadAssetsCoroutine() );
    }

    private IEnumerator UnloadAssetsCoroutine()
    {
        yield return new AsyncOperation();
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Keeps the first Global alive across scene loads and schedules later copies for destruction.
    /// Because Destroy is deferred, the rest of this method still runs on a copy.
    /// </summary>
    private void Awake()
    {
        // picker
        index = count++;
        // This test relies on the static counter, so only the very first instance is kept. If that
        // instance were destroyed, a new one would not be kept either.
        if(index == 0)
            DontDestroyOnLoad(gameObject);
        else
        {
            Destroy(gameObject);
        }

        // RequestID is seeded with a random value instead of 0, so request ids start at a varied
        // point in each run.
        IP = DynamicIP;
        RequestID = UnityEngine.Random.Range(0, 100000);
    }

    // Use this for initialization
    private void Start()
    {
        // Other scripts reach this object's state through these two static references, so they are
        // set before any data is loaded.
        SceneLoader.gl = this;
        g.gl = this;
        // FullVersion starts as a copy of the FreeVersion constant, so with the constant at 1 it
        // holds 1.
        FullVersion = FreeVersion;
        ItemOrder = new int[MaxUserPlaneNum];
        SaveRouteListSortBy = 0;
        SavePlaneListSortBy = 0;
        CityForRoute = new int[3];
        AirportForRoute = new int[3];
        Economy_fare = new int[2];
        Business_fare = new int[2];
        First_fare = new int[2];
        SelectServiceSet = new int[2];
        ServiceSatisfaction = new int[2];
        GoodsCost = new int[GoodsNum, 3];
        MealCost = new int[5, 3];
        ClassCheck = new int[3];
        CompanyCash = new long[MaxPlayerNum];
        CompanyValue = new long[MaxPlayerNum];
        CompanyCashPre = new long[MaxPlayerNum];
        CompanyValuePre = new long[MaxPlayerNum];
        CompanyName = new string[MaxPlayerNum];
        CompanyLogoIndex = new int[MaxPlayerNum];
        CountryIndex = new int[MaxPlayerNum];
        MainCity = new int[MaxPlayerNum];
        CompanyPlaneColor = new int[MaxPlayerNum, 8, 3];
        ServiceLevel = new float[MaxPlayerNum];
        InvestService = new int[MaxPlayerNum];
        HoldingFuel = new float[MaxPlayerNum];
        AveFuelPrice = new int[MaxPlayerNum];
        SalaryRate = new int[MaxPlayerNum];
        EmployeeRate = new int[MaxPlayerNum];
        EmployeeSalary = new int[MaxPlayerNum, 5];
        EmployeeNum = new int[MaxPlayerNum, 6];
        QuestComplete = new int[10];
        QuestRouteNum = new int[5];
        QuestPassengerNum = new int[5];
        QuestCargoNum = new int[5];
        // DataReInit clears every nested array in place and never allocates one. These loops must
        // therefore create each record's inner arrays here, before DataInit runs.
        User = new user[MaxPlayerNum];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {            
            User[i] = new user();
            User[i].ai_character = new int[2];
        }
        UserHistory = new int[MaxPlayerNum, GraphNum, HistoryNum];
        OtherUser = new other_user();
        OtherUserPromotion = new int[CityNum];
        TravelerHistory = new float[HistoryNum];
        FuelPriceHistory = new float[HistoryNum];
        UserCity= new user_city[MaxPlayerNum, CityNum];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            for( int j = 0; j < CityNum; j++ )
            {
                UserCity[i, j] = new user_city();
            }
        }

        UserAirport = new user_airport[MaxPlayerNum, CityNum];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            for( int j = 0; j < CityNum; j++ )
            {
                UserAirport[i, j] = new user_airport();
            }
        }

        PlaneNum = new int[MaxPlayerNum];
        // This nested loop creates 150,000 plane objects and 450,000 small arrays in a single
        // frame, which makes it the largest allocation in Start.
        Plane = new plane[MaxPlayerNum, MaxUserPlaneNum];
        for( int i = 0; i < MaxPlayerNum; i++)
        {
            for( int j = 0; j < MaxUserPlaneNum; j++ )
            {
                Plane[i, j] = new plane();
                Plane[i, j].seat_num = new int[3];
                Plane[i, j].seat_pitch = new int[3];
                Plane[i, j].seat_classify = new int[3];
            }
        }

        PlaneArrayIndex = new Dictionary<int, int>[MaxPlayerNum];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            PlaneArrayIndex[i] = new Dictionary<int, int>();
        }

        RouteNum = new int[MaxPlayerNum];
        // Each route gets eleven inner arrays. city and airport have 2 entries, plane_idx has 5,
        // the fare, class and total_seat arrays have 3, and occupancy, passenger and profit have
        // 13, matching the loop limits in CopyRouteData.
        Route = new route[MaxPlayerNum, MaxRouteNumber];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            for( int j = 0; j < MaxRouteNumber; j++ )
            {
                Route[i, j] = new route();
                Route[i, j].city = new int[2];
                Route[i, j].airport = new int[2];
                Route[i, j].plane_idx = new int[5];
                Route[i, j].fare = new int[3];
                Route[i, j].fare_base = new int[3];
                Route[i, j].occupancy_class = new int[3];
                Route[i, j].passenger_class = new int[3];
                Route[i, j].occupancy = new int[13];
                Route[i, j].passenger = new int[13];
                Route[i, j].profit = new int[13];
                Route[i, j].total_seat = new int[3];
            }
        }

        RouteArrayIndex = new Dictionary<int, int>[MaxPlayerNum];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            RouteArrayIndex[i] = new Dictionary<int, int>();
        }

        RoutePre = new route_pre[MaxPlayerNum, MaxRouteNumber];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            for( int j = 0; j < MaxRouteNumber; j++ )
            {
                RoutePre[i, j] = new route_pre();
                RoutePre[i, j].fare = new int[3];
                RoutePre[i, j].occupancy_class = new int[3];
            }
        }

        UserCabinService = new user_cabin_service[MaxPlayerNum, MaxUserCabinServiceNum];
        for( int i = 0; i < MaxPlayerNum; i++ )
        {
            for( int j = 0; j < MaxUserCabinServiceNum; j++ )
            {
                UserCabinService[i, j] = new user_cabin_service();
                UserCabinService[i, j].supply_goods = new int[GoodsNum];
                UserCabinService[i, j].cost = new int[3];
            }
        }

        ContinentName = new string[6];
        MonthName = new string[12];
        CountryName = new string[CountryNum];
        CountryContinent = new int[CountryNum];

        // Airport Info Part
        City = new city_info[CityNum];
        for( int i = 0; i < CityNum; i++ )
        {
            City[i] = new city_info();
            City[i].location = new float[2];
            City[i].position = new float[2];
        }

        AirportInfo = new airport_info[CityNum];
        for( int i = 0; i < CityNum; i++ )
        {
            AirportInfo[i] = new airport_info();
        }

        // Plane Info Part
        PlaneCompany = new string[PlaneCompanyNum];
        // Allocated with 14 rows of 9 entries. DataInit leaves unset entries null; for example,
        // row 4 gets only entry 0.
        PlaneFamily = new string[PlaneCompanyNum, PlaneFamilyNum];
        PlaneInfo = new plane_info[PlaneModelNum];
        for( int i = 0; i < PlaneModelNum; i++ )
        {
            PlaneInfo[i] = new plane_info();
        }        
        SelectedPlanes = new int[5];

        // Route Sum Part
        RouteSum = new route_sum[CityNum, CityNum];
        for( int i = 0; i < CityNum; i++ )
        {
            for( int j = 0; j < CityNum; j++ )
            {
                RouteSum[i, j] = new route_sum();
                RouteSum[i, j].company_num = new int[2];
                RouteSum[i, j].schedule_num = new int[2];
            }
        }

        // COMPETITOR_ROUTE
        CompetitorRoute = new competitor_route[2, MaxPlayerNum];
        for( int i = 0; i < 2; i++ )
        {
            for( int j = 0; j < MaxPlayerNum; j++ )
            {
                CompetitorRoute[i, j] = new competitor_route();
                CompetitorRoute[i, j].model = new int[5];
                CompetitorRoute[i, j].fare = new int[3];
                CompetitorRoute[i, j].promotion_city = new int[2];
                CompetitorRoute[i, j].name_value = new float[2];
            }
        }
        CompetitorRouteNum = new int[2];

        //MessageBox
        MessageContent = new string[246];

        // News
        News = new news[30];
        for( int i = 0; i < 30; i++ )
        {
            News[i] = new news();
            News[i].arg = new int[3];
        }
        NewsTitle = new string[23];
        NewsContent = new string[23];

        // Alarm
        Alarm = new List<alarm>();
        AlarmContent = new string[19];

        // Announce
        AnnounceContentTitle = new string[5];
        AnnounceContent = new string[5];
        AnnounceTime = new long[5];

        GraphData = new long[4, HistoryNum];
        BuyPlaneClassRatio = new float[3];
        BuyPlaneSeatNum = new int[3];
        BuyPlanePitch = new int[3];
        BuyPlaneSeatType = new int[3];
        BuyPlaneSeat = new int[3];
        BuyPlaneSeatOption = new bool[3, 4];
        ClassName = new string[3];
        SeatRatio = new float[3];
        MinSeatPitch = new int[3];
        SeatPrice = new int[3];

        PushContent = new string[4];

        //애니메이션 초기화
        SetPlaneAnimationCut = new int[6];
        CurrentRunningPlaneModelNum = 0;
        CurrentRunningPlaneModelIdx = new int[PlaneModelNum];

        CitySelection = new int[CityNum];

        CompanyNamePool = new string[24];
        gameEvent = new game_event[EventNum];
        for( int i = 0; i < EventNum; i++ )
        {
            gameEvent[i] = new game_event();
        }

        // When the key is missing, PlayerPrefs.GetInt returns the given default of 4.
        SavePeriod = PlayerPrefs.GetInt( "SAVE_PERIOD", 4 );

        InvestmentCostPercent = new float[10];
        AirportValueByLevel = new int[8];
        CheckSlotRequestSub = new bool[3];

        LanguageText = new string[7];
        // DataInit writes into nearly every array allocated above, so it must stay the last step
        // in Start.
        DataInit();
    }

    // Re-Initialization When New Game
    public void DataReInit()
    {
        // DataReInit resets every per-game record to its starting values without reallocating
        // anything, then reloads the slot-request options, clears the SceneLoader view references
        // and re-reads the city and event resources. Because it indexes into arrays created in
        // Start, it cannot run before Start.
        TurnNum = 0;
        EndTurnNum = 0;
        StartTurnNum = 0;
        TutorialOn = false;
        IsInAppPurchase = false;
        IsRenovation = false;
        IsAirportView = false;
        IsAirportSubView = false;
        IsEndTurn = false;
        IsTurnOverInfo = false;
        IsEnding = false;
        IsAirportFromMakeRoute = false;
        IsViewCompetitorFromMakeRoute = false;
        IsRouteListFromAirport = false;
        IsSeatConfigurationFromPlaneDetail = false;
        IsPlaneListDetailFromAlarm = false;
        IsSelectSeatFromPlaneDetail = false;
        IsPlaneDetailFromSelectPlanes = false;
        IsBuyPlaneFromSeatOrUpgrade = false;
        IsDestroySubview = false;
        ClearArray( MakeRouteChanged );
        IsZooming = false;
        CityInfoOn = false;
        ClearArray( ClassCheck );
        IsOrdering = false;
        IsBuying = false;
        BuyPlaneIdx = 0;
        BuyPlaneNum = 0;
        ClearArray( BuyPlaneClassRatio );
        ClearArray( BuyPlaneSeatNum );
        ClearArray( BuyPlanePitch );
        SelectedClass = 0;
        ClearArray( BuyPlaneSeatType );
        ClearArray( BuyPlaneSeatOption );
        ClearArray( BuyPlaneSeat );
        BuyPlaneTotalPrice = 0;
        BuyPlaneTotalCredit = 0;
        BuyPlaneEngine = 0;
        BuyPlaneCoating = 0;
        BuyPlanePrice = 0;
        BuyModelPrice = 0;
        BuyPlaneCredit = 0;
        BuyPlaneSatisfaction = 0.0f;
        SetRenovationMinSatisfaction = 0;
        SetRenovationMaxSatisfaction = 0;
        SetRenovationMinLifetime = 0;
        SetRenovationMaxLifetime = 0;
        SelectedModelIndex = 0;
        IsAllPlaneDetail = false;
        SelectedPlaneIndex = 0;
        RouteListType = 0;
        ClearArray( ItemOrder );
        ItemOrderIndex = 0;
        OrderMaxNum = 0;
        RouteListSortBy = 0;
        RouteListSortUp = false;
        // The plane list's sort key starts at 1, while the route list's sort key and both saved
        // sort keys start at 0.
        PlaneListSortBy = 1;
        PlaneListSortUp = false;
        SaveRouteListSortBy = 0;
        SaveRouteListSortUp = false;
        SavePlaneListSortBy = 0;
        SavePlaneListSortUp = false;
        SaveRouteListType = 0;
        SavePlaneListScrollStartIndex = 0;
        SavePlaneListScrollOffSet = new Vector3( 0, 0, 0 );
        SavePlaneListDetailStartIndex = 0;
        SavePlaneListDetailScrollOffSet = new Vector3( 0, 0, 0 );
        SaveSelectPlanesScrollStartIndex = 0;
        SaveSelectPlanesScrollOffset = new Vector2( 0, 0 );
        // -1 marks "no city selected". The other selection fields reset to 0.
        SelectedCity = -1;
        SelectedCityforAirport = 0;
        SelectedAirportforAirport = 0;
        ItemNum = 0;
        SelectedFacility = 0;
        AirportBuildCost = 0;
        AirportBuildCreditUse = 0;
        AirportTotalSlot = 0;
        AirportBuildTurn = 0;
        CityTime = 0;
        IsNewRoute = false;
        IsCargo = 0;
        ClearArray( CityForRoute );
        ClearArray( AirportForRoute );
        MakeRouteIdx = 0;
        SelectedPlaneNum = 0;
        ClearArray( SelectedPlanes );
        ClearArray( Economy_fare );
        ClearArray( Business_fare );
        ClearArray( First_fare );
        Schedules = 0;
        SelectedRoute = 0;
        SelectedSoRoute = 0;
        ClearArray( SelectServiceSet );
        ClearArray( ServiceSatisfaction );
        CompanyIndex = 0;
        OtherCompanyIndex = 0;
        ClearArray( SetPlaneAnimationCut );
        CurrentRunningPlaneModelNum = 0;
        ClearArray( CurrentRunningPlaneModelIdx );
        IsGetPromotionCardTurn = false;
        PromotionCityNum = 0;
        PlaneAutoReplace = 0;
        SetAutoChangePreviousPlaneLife = 0;
        SetAutoChangeNewPlaneLife = 0;
        SetAutoChangeNewPlaneSize = 0;
        SelectedInvestmentCityIdx = 0;
        GameMode = 0;
        GameLevel = 0;
        PlayerNum = 0;
        AIPlayerNum = 0;
        TotalPlayerNum = 0;
        TimePassing = 0;
        ClearArray( CitySelection );
        SelectedCityNum = 0;
        EconomyGrowth = 0.0f;
        EconomyCrisis = 0;
        CrisisStartTurn = 0;
        CrisisFallingPeriod = 0;
        CrisisBottomPeriod = 0;
        FuelPrice = 0.0f;
        FuelPriceGrowth = 0.0f;
        FuelCrisis = 0;
        FuelCrisisStartTurn = 0;
        FuelCrisisRisingPeriod = 0;
        DisasterCity[0] = -1;
        DisasterCity[1] = -1;
        ClearArray( DisasterCityDownRate );
        ClearArray( CompanyName );
        // These 3D arrays are cleared element by element because ClearArray has overloads only for
        // one and two dimensions.
        for( int i = 0; i < CompanyPlaneColor.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < CompanyPlaneColor.GetLength( 1 ); j++ )
            {
                for( int k = 0; k < CompanyPlaneColor.GetLength( 2 ); k++ )
                {
                    CompanyPlaneColor[i, j, k] = 0;
                }
            }
        }
        ClearArray( CompanyLogoIndex );
        ClearArray( CountryIndex );
        ClearArray( CompanyCash );
        ClearArray( CompanyValue );
        ClearArray( CompanyCashPre );
        ClearArray( CompanyValuePre );
        Credit = 0;
        CreditForCash = 0;
        ClearArray( MainCity );
        TutorialDone = 0;
        ClearArray( ServiceLevel );
        ClearArray( InvestService );
        ClearArray( HoldingFuel );
        ClearArray( AveFuelPrice );
        ClearArray( SalaryRate );
        ClearArray( EmployeeRate );
        ClearArray( EmployeeSalary );
        ClearArray( EmployeeNum );
        for( int i = 0; i < User.Length; i++ )
        {
            // Every field of each user record is reset, and running starts at 1 for all 25 slots.
            User[i].running = 1;
            User[i].level = 0;
            User[i].cash_save = 0;
            User[i].salary_basis = 0;
            User[i].request_slot_max = 0;
            User[i].order_plane_max = 0;
            User[i].fuel_exp_save = 0;
            User[i].maintenance_exp_save = 0;
            User[i].airport_value = 0;
            User[i].mna_user_idx = 0;
            User[i].fuel_consumption = 0.0f;
            User[i].passenger_num = 0;
            User[i].cargo_ton = 0;
            User[i].company_profit = 0;
            User[i].overoll_profit = 0;
            User[i].fuel_exp_from_tank = 0;
            ClearArray( User[i].ai_character );
            User[i].branch_build_exp = 0;
            User[i].buyplane_exp = 0;
            User[i].sellplane_income = 0;
            User[i].asset_sales_loss = 0;
        }
        for( int i = 0; i < UserHistory.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < UserHistory.GetLength( 1 ); j++ )
            {
                for( int k = 0; k < UserHistory.GetLength( 2 ); k++ )
                {
                    UserHistory[i, j, k] = 0;
                }
            }
        }
        OtherUser.level = 0;
        OtherUser.rank = 0;
        OtherUser.route_num = 0;
        OtherUser.passenger_num = 0;
        OtherUser.cargo_ton = 0;
        OtherUser.is_mna_user = false;
        ClearArray( OtherUserPromotion );
        for( int i = 0; i < UserCity.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < UserCity.GetLength( 1 ); j++ )
            {
                UserCity[i, j].branch = 0;
                UserCity[i, j].name_value = 0.0f;
                UserCity[i, j].invest_level = 0;
                UserCity[i, j].branch_exp = 0;
                UserCity[i, j].invest_cost = 0;
                UserCity[i, j].route_exist = 0;
                UserCity[i, j].exist = 0;
            }
        }

        for( int i = 0; i < UserAirport.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < UserAirport.GetLength( 1 ); j++ )
            {
                UserAirport[i, j].owned_slot = 0;
                UserAirport[i, j].used_slot = 0;
                UserAirport[i, j].request_slot = 0;
                UserAirport[i, j].counter = 0;
                UserAirport[i, j].counter_usage = 0.0f;
                UserAirport[i, j].office = 0;
                UserAirport[i, j].office_usage = 0.0f;
                UserAirport[i, j].lounge = 0;
                UserAirport[i, j].fuel_tank = 0;
                UserAirport[i, j].mnt_depot = 0;
                UserAirport[i, j].warehouse = 0;
                UserAirport[i, j].hotel = 0;
                UserAirport[i, j].limousine = 0;
                UserAirport[i, j].travel_agency = 0;
                UserAirport[i, j].hotel_profit = 0;
                UserAirport[i, j].limousine_profit = 0;
                UserAirport[i, j].travel_agency_profit = 0;
                UserAirport[i, j].promotion = 0;
                UserAirport[i, j].promotion_start_turn = 0;
                UserAirport[i, j].passenger_num = 0;
                UserAirport[i, j].cargo_ton = 0;
                UserAirport[i, j].route_num = 0;
            }
        }

        AirportBuildEndTurn = 0;
        AirportBuildCityIdx = 0;
        AirportBuildAirportIdx = 0;
        ClearArray( PlaneNum );
        // This loop walks all 25 × 6000 slots, not just the first PlaneNum, because PlaneNum has
        // already been cleared and stale records could sit anywhere in the pool.
        for( int i = 0; i < Plane.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < Plane.GetLength( 1 ); j++ )
            {
                Plane[i, j].idx = 0;
                Plane[i, j].model = 0;
                Plane[i, j].order_status = 0;
                Plane[i, j].value = 0;
                Plane[i, j].lifetime_left = 0;
                Plane[i, j].satisfaction = 0;
                Plane[i, j].engine = 0;
                Plane[i, j].coating = 0;
                ClearArray( Plane[i, j].seat_num );
                ClearArray( Plane[i, j].seat_pitch );
                ClearArray( Plane[i, j].seat_classify );
                // route_idx returns to -1 rather than 0, so a reset plane reads as assigned to no
                // route.
                Plane[i, j].route_idx = -1;
                Plane[i, j].flight_range = 0;
                Plane[i, j].speed = 0.0f;
                Plane[i, j].fuel_efficiency = 0.0f;
                Plane[i, j].sell_price = 0;
                Plane[i, j].renovated_turn = 0;
            }
        }
        // The idx-to-slot maps are emptied together with the records. After planes are loaded,
        // ResetPlaneArrayIndex has to run before getPlaneArrayIndex can find anything.
        for( int i = 0; i < PlaneArrayIndex.Length; i++ )
        {
            PlaneArrayIndex[i].Clear();
        }

        ClearArray( RouteNum );
        for( int i = 0; i < Route.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < Route.GetLength( 1 ); j++ )
            {
                Route[i, j].idx = 0;
                Route[i, j].classify = 0;
                Route[i, j].cs = 0;
                Route[i, j].cs_user_idx = 0;
                Route[i, j].cs_route_idx = 0;
                ClearArray( Route[i, j].city );
                ClearArray( Route[i, j].airport );
                for( int k = 0; k < Route[i, j].plane_idx.Length; k++)
                {
                    // An empty plane position on a route is marked with -1, not 0, because 0 can
                    // be a real plane reference.
                    Route[i, j].plane_idx[k] = -1;
                }
                Route[i, j].schedule = 0;
                ClearArray( Route[i, j].fare );
                ClearArray( Route[i, j].fare_base );
                Route[i, j].cabin_service_set = 0;
                Route[i, j].service_satisfaction = 0;
                Route[i, j].satisfaction = 0;
                Route[i, j].fare_income = 0;
                Route[i, j].additional_income = 0;
                Route[i, j].personal_exp = 0;
                Route[i, j].depreciation_exp = 0;
                Route[i, j].flight_exp = 0;
                Route[i, j].slot_exp = 0;
                Route[i, j].fuel_exp = 0;
                Route[i, j].maintenance_exp = 0;
                ClearArray( Route[i, j].occupancy_class );
                ClearArray( Route[i, j].passenger_class );
                ClearArray( Route[i, j].occupancy );
                ClearArray( Route[i, j].passenger );
                ClearArray( Route[i, j].profit );
                ClearArray( Route[i, j].total_seat );
                Route[i, j].start_turn = 0;
                Route[i, j].cs_company_name = string.Empty;
                Route[i, j].stop_over = 0;
                Route[i, j].favorite = 0;
            }
        }
        for( int i = 0; i < RouteArrayIndex.Length; i++ )
        {
            RouteArrayIndex[i].Clear();
        }
        for( int i = 0; i < RoutePre.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < RoutePre.GetLength( 1 ); j++ )
            {
                RoutePre[i, j].schedule = 0;
                ClearArray( RoutePre[i, j].fare );
                RoutePre[i, j].cabin_service_set = 0;
                ClearArray( RoutePre[i, j].occupancy_class );
            }
        }
        for( int i = 0; i < UserCabinService.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < UserCabinService.GetLength( 1 ); j++ )
            {
                UserCabinService[i, j].idx = 0;
                UserCabinService[i, j].meal_count = 0;
                UserCabinService[i, j].meal_level = 0;
                ClearArray( UserCabinService[i, j].supply_goods );
                ClearArray( UserCabinService[i, j].cost );
                UserCabinService[i, j].point = 0;
                UserCabinService[i, j].description = string.Empty;
            }
        }
        for( int i = 0; i < RouteSum.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < RouteSum.GetLength( 1 ); j++ )
            {
                ClearArray( RouteSum[i, j].company_num );
                ClearArray( RouteSum[i, j].schedule_num );
            }
        }
        for( int i = 0; i < CompetitorRoute.GetLength( 0 ); i++ )
        {
            for( int j = 0; j < CompetitorRoute.GetLength( 1 ); j++ )
            {
                CompetitorRoute[i, j].user_idx = 0;
                ClearArray( CompetitorRoute[i, j].model );
                CompetitorRoute[i, j].schedule = 0;
                ClearArray( CompetitorRoute[i, j].fare );
                CompetitorRoute[i, j].satisfaction = 0;
                CompetitorRoute[i, j].occupancy = 0;
                CompetitorRoute[i, j].passenger = 0;
                CompetitorRoute[i, j].profit = 0;
                CompetitorRoute[i, j].cs = 0;
                CompetitorRoute[i, j].company_name = string.Empty;
                ClearArray( CompetitorRoute[i, j].promotion_city );
                CompetitorRoute[i, j].stop_over = 0;
                ClearArray( CompetitorRoute[i, j].name_value );
            }
        }
        ClearArray( CompetitorRouteNum );
        ValueAverageHistory = 0;
        ClearArray( TravelerHistory );
        ClearArray( FuelPriceHistory );
        HelpNum = 0;
        TutorialIdx = TutorialStep.WELCOME_0;
        NewsNum = 0;
        for( int i = 0; i < News.Length; i++ )
        {
            News[i].msg_index = 0;
            ClearArray( News[i].arg );
            News[i].turn = 0;
        }
        NewNewsCount = 0;
        AlarmNum = 0;
        Alarm.Clear();
        IsNewAlarm = false;
        AnnounceNum = 0;
        IsNewAnnounce = false;
        IsNewMail = false;
        IsNewQuestComplete = false;
        GraphIndex = 0;
        ClearArray( GraphData );

        // Slot Request Sub Option
        if( PlayerPrefs.GetInt( "SLOT_SUB_COUNTER", 1 ) == 1 )
        {
            // Three PlayerPrefs flags are read here. Counter and office default to on (1) and
            // cargo defaults to off (0); any stored value other than 1 counts as off, so a missing
            // SLOT_SUB_CARGO key gives false.
            CheckSlotRequestSub[0] = true;
        }
        else
        {
            CheckSlotRequestSub[0] = false;
        }

        if( PlayerPrefs.GetInt( "SLOT_SUB_OFFICE", 1 ) == 1 )
        {
            CheckSlotRequestSub[1] = true;
        }
        else
        {
            CheckSlotRequestSub[1] = false;
        }

        if( PlayerPrefs.GetInt( "SLOT_SUB_CARGO", 0 ) == 1 )
        {
            CheckSlotRequestSub[2] = true;
        }
        else
        {
            CheckSlotRequestSub[2] = false;
        }

        // The SceneLoader and g view references are cleared so that nothing from the previous
        // game's scenes stays reachable through them.
        SceneLoader.AirportScene = null;
        SceneLoader.WillRemoveSubView = null;
        SceneLoader.WillRemoveSubView2 = null;
        SceneLoader.Cmgr = null;
        SceneLoader.Pmgr = null;
        SceneLoader.iNewsVC = null;
        SceneLoader.iTurnOverVC = null;
        SceneLoader.tutorialMgr = null;
        g.report_vc = null;

        // Only the runtime fields of each city and airport are reset here. The descriptive fields
        // are overwritten by the city resource below, and the names by LanguageDataReInit.
        for( int i = 0; i < CityNum; i++ )
        {
            City[i].developing = 0;

            AirportInfo[i].own = 0;
            AirportInfo[i].runaway_num = 0;
            AirportInfo[i].total_slot = 0;
            AirportInfo[i].used_slot = 0;
            AirportInfo[i].passanger_num = 0;
            AirportInfo[i].cargo_ton = 0;
            AirportInfo[i].route_num = 0;
            AirportInfo[i].slot_cost = 0;
            AirportInfo[i].landing_cost = 0;
            AirportInfo[i].office_cost = 0;
            AirportInfo[i].counter_cost = 0;
            AirportInfo[i].lounge_cost = 0;
            AirportInfo[i].fueltank_cost = 0;
            AirportInfo[i].mnt_depot_cost = 0;
            AirportInfo[i].warehouse_cost = 0;
            AirportInfo[i].slot_income = 0;
            AirportInfo[i].office_income = 0;
            AirportInfo[i].counter_income = 0;
            AirportInfo[i].lounge_income = 0;
            AirportInfo[i].storage_income = 0;
            AirportInfo[i].maintenance_income = 0;
            AirportInfo[i].fueltank_income = 0;
            AirportInfo[i].tax_income = 0;
            AirportInfo[i].total_income = 0;
            AirportInfo[i].build_turn = 0;
            AirportInfo[i].upgrade_turn = 0;
            AirportInfo[i].upgrade_airport_style = 0;
            AirportInfo[i].turn = 0;
            AirportInfo[i].order_status = 0;
            AirportInfo[i].full_count = 0;
        }

        //도시 데이터 불러오기
        TextAsset cityData = Resources.Load<TextAsset>(@"Data/city");
        // Rows are split on "\n". The loop stops at Length-1 because the text after the final
        // newline is dropped, so a file without a trailing newline loses its last row.
        string[] value1 = Regex.Split(cityData.text, "\n");
        // Each row has 19 tab-separated columns: country, an unused column, two location values,
        // two position values, background image, owner, name, code, exist, hub, business, tourism,
        // development rate, hotel, travel agency and limousine prices, and airport level.
        for (int i = 0; i <(value1.Length-1); i++)
        {
            string[] value2 = Regex.Split(value1[i], "\t");
            int idx = 0;
            City[i].country = int.Parse(value2[idx++]);
            // Column 1 is skipped without being stored, and the index moves on to the location
            // values.
            idx++;
            City[i].location[0] = float.Parse(value2[idx++], CultureInfo.InvariantCulture);
            City[i].location[1] = float.Parse(value2[idx++], CultureInfo.InvariantCulture);
            City[i].position[0] = float.Parse(value2[idx++], CultureInfo.InvariantCulture);
            City[i].position[1] = float.Parse(value2[idx++], CultureInfo.InvariantCulture);
            AirportInfo[i].background_img = int.Parse(value2[idx++]);
            AirportInfo[i].owner = value2[idx++];
            AirportInfo[i].name = value2[idx++];
            AirportInfo[i].code = value2[idx++];
            City[i].exist = int.Parse(value2[idx++]);
            City[i].hub = int.Parse(value2[idx++]);
            // The business and tourism base values are scaled to 75% of the file's figures before
            // development_rate is applied.
            City[i].busi_level_pre = float.Parse(value2[idx++], CultureInfo.InvariantCulture) * 0.75f;
            City[i].tour_level_pre = float.Parse(value2[idx++], CultureInfo.InvariantCulture) * 0.75f;
            City[i].development_rate = float.Parse(value2[idx++], CultureInfo.InvariantCulture);
            // The level is truncated to an int before being stored in a float field. For example,
            // a file value of 70 gives a base of 52.5, and with a rate of 0.9 that is 47.25,
            // stored as 47.
            City[i].busi_level = (int)(City[i].busi_level_pre * City[i].development_rate);
            City[i].tour_level = (int)(City[i].tour_level_pre * City[i].development_rate);
            City[i].hotel_price = int.Parse(value2[idx++]);
            City[i].travel_agency_price = int.Parse(value2[idx++]);
            City[i].limousine_price = int.Parse(value2[idx++]);
            int level = int.Parse(value2[idx++]);
            // Hub cities get an airport level of at least 3. A hub listed at level 1 becomes 3,
            // while non-hub cities keep the file's level.
            if( City[i].hub == 1 && level < 3 )
            {
                level = 3;
            }
            AirportInfo[i].level = level;
        }

        //이벤트 데이터 불러오기
        TextAsset eventData = Resources.Load<TextAsset>(@"Data/event");
        // Each event row supplies four integer columns in order: city index, event index, start
        // turn and period. Rows beyond EventNum would overflow gameEvent.
        string[] value3 = Regex.Split(eventData.text, "\n");
        for (int i = 0; i <(value3.Length-1); i++)
        {
            string[] value5 = Regex.Split(value3[i], "\t");
            gameEvent[i].city_idx= int.Parse( value5[0] );
            gameEvent[i].event_idx= int.Parse( value5[1] );
            gameEvent[i].start_turn= int.Parse( value5[2] );
            gameEvent[i].period= int.Parse( value5[3] );
        }
    }

    public void LanguageDataReInit()
    {
        // Each Lang object reads one section of a language resource, with the section chosen by
        // the Language number. The lengths of the target arrays decide how many numbered keys are
        // requested.
        Lang gameLang = new Lang("language", string.Format("message_{0}", Language));
        for( int i = 0; i < MessageContent.Length; i++ )
        {
            MessageContent[i] = gameLang.getString(string.Format("msg_{0}", i));
        }

        Lang alarmLang = new Lang("language", string.Format("alarm_{0}", Language));
        for( int i = 0; i < AlarmContent.Length; i++ )
        {
            AlarmContent[i] = alarmLang.getString(string.Format("alarm_content_{0}", i));
        }

        Lang pushLang = new Lang("language", string.Format("push_{0}", Language));
        for( int i = 0; i < PushContent.Length; i++ )
        {
            PushContent[i] = pushLang.getString(string.Format("push_content_{0}", i));
        }

        Lang newsLang = new Lang("language", string.Format("news_{0}", Language));
        for (int i = 0; i < NewsTitle.Length; i++)
        {
            NewsTitle[i] = newsLang.getString(string.Format("news_title_{0}", i));
        }
        for (int i = 0; i < NewsContent.Length; i++)
        {
            NewsContent[i] = newsLang.getString(string.Format("news_content_{0}", i));
        }

        Lang countryLang = new Lang("Data/city_country_name", string.Format("country_{0}", Language));
        for (int i = 0; i < CountryName.Length; i++)
        {
            CountryName[i] = countryLang.getString(string.Format("country_name_{0}", i));
        }

        Lang cityLang = new Lang("Data/city_country_name", string.Format("city_{0}", Language));
        for (int i = 0; i < City.Length; i++)
        {
            City[i].name = cityLang.getString(string.Format("city_name_{0}", i));
        }

        // Language numbers 0 to 6 each have a set of continent names. For any other value, the
        // switch has no default, and ContinentName keeps whatever it held before.
        switch( Language )
        {
            case 0:
                ContinentName[0] = "North America";
                ContinentName[1] = "Europe";
                ContinentName[2] = "Asia";
                ContinentName[3] = "South America";
                ContinentName[4] = "Africa";
                ContinentName[5] = "Oceania";
                break;
            case 1:
                ContinentName[0] = "북미지역";
                ContinentName[1] = "유럽";
                ContinentName[2] = "아시아";
                ContinentName[3] = "남미지역";
                ContinentName[4] = "아프리카";
                ContinentName[5] = "오세아니아";
                break;
            case 2:
                ContinentName[0] = "Norteamérica";
                ContinentName[1] = "Europa";
                ContinentName[2] = "Asia";
                ContinentName[3] = "Sudamérica";
                ContinentName[4] = "África";
                ContinentName[5] = "Oceanía";
                break;
            case 3:
                ContinentName[0] = "Nordamerika";
                ContinentName[1] = "Europa";
                ContinentName[2] = "Asien";
                ContinentName[3] = "Südamerika";
                ContinentName[4] = "Afrika";
                ContinentName[5] = "Ozeanien";
                break;
            case 4:
                ContinentName[0] = "北美洲";
                ContinentName[1] = "歐洲";
                ContinentName[2] = "亞洲";
                ContinentName[3] = "南美洲";
                ContinentName[4] = "非洲";
                ContinentName[5] = "大洋洲";
                break;
            case 5:
                ContinentName[0] = "北アメリカ";
                ContinentName[1] = "ヨーロッパ";
                ContinentName[2] = "アジア";
                ContinentName[3] = "南アメリカ";
                ContinentName[4] = "アフリカ";
                ContinentName[5] = "オセアニア";
                break;
            case 6:
                ContinentName[0] = "北美洲";
                ContinentName[1] = "欧洲";
                ContinentName[2] = "亚洲";
                ContinentName[3] = "南美洲";
                ContinentName[4] = "非洲";
                ContinentName[5] = "大洋洲";
                break;
        }

        // Languages 4, 5 and 6 fall through to a shared set of month names. As with the
        // continents, a number outside 0 to 6 leaves MonthName unchanged.
        switch( Language )
        {
            case 0:
                MonthName[0] = "Jan";
                MonthName[1] = "Feb";
                MonthName[2] = "Mar";
                MonthName[3] = "Apr";
                MonthName[4] = "May";
                MonthName[5] = "Jun";
                MonthName[6] = "Jul";
                MonthName[7] = "Aug";
                MonthName[8] = "Sep";
                MonthName[9] = "Oct";
                MonthName[10] = "Nov";
                MonthName[11] = "Dec";
                break;
            case 1:
                MonthName[0] = "1월";
                MonthName[1] = "2월";
                MonthName[2] = "3월";
                MonthName[3] = "4월";
                MonthName[4] = "5월";
                MonthName[5] = "6월";
                MonthName[6] = "7월";
                MonthName[7] = "8월";
                MonthName[8] = "9월";
                MonthName[9] = "10월";
                MonthName[10] = "11월";
                MonthName[11] = "12월";
                break;
            case 2:
                MonthName[0] = "enero";
                MonthName[1] = "febrero";
                MonthName[2] = "marzo";
                MonthName[3] = "abril";
                MonthName[4] = "mayo";
                MonthName[5] = "junio";
                MonthName[6] = "julio";
                MonthName[7] = "agosto";
                MonthName[8] = "septiembre";
                MonthName[9] = "octubre";
                MonthName[10] = "noviembre";
                MonthName[11] = "diciembre";
                break;
            case 3:
                MonthName[0] = "Januar";
                MonthName[1] = "Februar";
                MonthName[2] = "Marz";
                MonthName[3] = "April";
                MonthName[4] = "Mai";
                MonthName[5] = "Juni";
                MonthName[6] = "Juli";
                MonthName[7] = "August";
                MonthName[8] = "September";
                MonthName[9] = "Oktober";
                MonthName[10] = "November";
                MonthName[11] = "Dezember";
                break;
            case 4:
            case 5:
            case 6:
                MonthName[0] = "1月";
                MonthName[1] = "2月";
                MonthName[2] = "3月";
                MonthName[3] = "4月";
                MonthName[4] = "5月";
                MonthName[5] = "6月";
                MonthName[6] = "7月";
                MonthName[7] = "8月";
                MonthName[8] = "9月";
                MonthName[9] = "10月";
                MonthName[10] = "11月";
                MonthName[11] = "12月";
                break;
        }
    }

    public void DataInit()
    {
        // DataReInit must run first because it fills the City objects from the resource file.
        // LanguageDataReInit then adds the names, which DataReInit does not touch.
        DataReInit();
        LanguageDataReInit();

        //국가 데이터 불러오기
        TextAsset countryData = Resources.Load<TextAsset>(@"Data/country");
        // Only column 1 is used. It becomes the country's continent number, which indexes the six
        // ContinentName entries.
        string[] value7 = Regex.Split(countryData.text, "\n");
        for(int i=0; i<(value7.Length-1); i++)
        {
            string[] value8 = Regex.Split(value7[i], "\t");
            CountryContinent[i] = int.Parse(value8[1]);
        }

        //항공기 데이터 부르기
        TextAsset planeData = Resources.Load<TextAsset>(@"Data/airplane");
        // Each aircraft row has 18 tab-separated columns, read in the order of the assignments
        // below. Rows beyond PlaneModelNum would overflow PlaneInfo.
        string[] value9 = Regex.Split(planeData.text, "\n");
        for (int i = 0; i <(value9.Length-1); i++)
        {
            string[] value6 = Regex.Split(value9[i], "\t");
            int idx = 0;
            PlaneInfo[i].name = value6[idx++];
            PlaneInfo[i].company = int.Parse(value6[idx++]);
            PlaneInfo[i].family = int.Parse(value6[idx++]);
            PlaneInfo[i].time_test = int.Parse(value6[idx++]);
            PlaneInfo[i].time_production = int.Parse(value6[idx++]);
            PlaneInfo[i].time_prod_end = int.Parse(value6[idx++]);
            PlaneInfo[i].price = int.Parse(value6[idx++]);
            // Any leasing value above 0 counts as true, and 0 or a negative value counts as false.
            PlaneInfo[i].leasing = int.Parse(value6[idx++]) > 0 ? true : false;
            PlaneInfo[i].fuel_efficiency = float.Parse(value6[idx++], CultureInfo.InvariantCulture);
            PlaneInfo[i].max_payload = int.Parse(value6[idx++]);
            PlaneInfo[i].classnum = int.Parse(value6[idx++]);
            PlaneInfo[i].engine_num = int.Parse(value6[idx++]);
            PlaneInfo[i].flight_range = int.Parse(value6[idx++]);
            PlaneInfo[i].speed = float.Parse(value6[idx++], CultureInfo.InvariantCulture);
            PlaneInfo[i].wing_span = float.Parse(value6[idx++], CultureInfo.InvariantCulture);
            PlaneInfo[i].length = float.Parse(value6[idx++], CultureInfo.InvariantCulture);
            PlaneInfo[i].height = float.Parse(value6[idx++], CultureInfo.InvariantCulture);
            PlaneInfo[i].preference = int.Parse(value6[idx++]);

            // Crew size is derived from max_payload using integer division. A model with classnum
            // 0 gets one crew member per 3 units, so a payload of 30 gives 10; any other model
            // gets one per 15, so 300 gives 20.
            if( PlaneInfo[i].classnum == 0 )
            {
                PlaneInfo[i].employee = PlaneInfo[i].max_payload / 3;
            }
            else
            {
                PlaneInfo[i].employee = PlaneInfo[i].max_payload / 15;
            }
        }

        // 좌석 정보
        SeatRatio[0] = 1.0f;
        // These three seat tables use the same class order as ClassName: entry 0 is Economy, 1
        // Business and 2 First. A first-class seat has a ratio of 5.0 against economy's 1.0, a
        // minimum pitch of 62 against 28, and a price of 110 against 2.
        SeatRatio[1] = 2.5f;
        SeatRatio[2] = 5.0f;
        ClassName[0] = "Economy Class";
        ClassName[1] = "Business Class";
        ClassName[2] = "First Class"; 
        MinSeatPitch[0] = 28;
        MinSeatPitch[1] = 46;
        MinSeatPitch[2] = 62;
        SeatPrice[0] = 2;
        SeatPrice[1] = 23;
        SeatPrice[2] = 110;

        //항공기 제조회사 이름
        PlaneCompany[0] = "Boeing";
        // plane_info.company indexes these 14 maker names. The PlaneFamily row with the same
        // number lists that maker's families, and plane_info.family selects the column.
        PlaneCompany[1] = "McDonnell Douglas";
        PlaneCompany[2] = "Airbus";
        PlaneCompany[3] = "Bombardier";
        PlaneCompany[4] = "Ilyushin";
        PlaneCompany[5] = "Sukhoi";
        PlaneCompany[6] = "Tupolev";
        PlaneCompany[7] = "Comac";
        PlaneCompany[8] = "Embraer";
        PlaneCompany[9] = "Lockheed Martin";
        PlaneCompany[10] = "Antonov";
        PlaneCompany[11] = "British Aerospace";
        PlaneCompany[12] = "Fokker";
        PlaneCompany[13] = "Sud Aviation";

        // Rows hold different numbers of families. Entries left unset stay null, so code that
        // reads PlaneFamily must use a family number that exists in its row.
        PlaneFamily[0, 0] = "B707";
        PlaneFamily[0, 1] = "B717";
        PlaneFamily[0, 2] = "B727";
        PlaneFamily[0, 3] = "B737";
        PlaneFamily[0, 4] = "B747";
        PlaneFamily[0, 5] = "B757";
        PlaneFamily[0, 6] = "B767";
        PlaneFamily[0, 7] = "B777";
        PlaneFamily[0, 8] = "B787";

        PlaneFamily[1, 0] = "MD-80";
        PlaneFamily[1, 1] = "MD-11";
        PlaneFamily[1, 2] = "MD-90";
        PlaneFamily[1, 3] = "DC-8";
        PlaneFamily[1, 4] = "DC-9";
        PlaneFamily[1, 5] = "DC-10";
        
        PlaneFamily[2, 0] = "A300";
        PlaneFamily[2, 1] = "A310";
        PlaneFamily[2, 2] = "A320";
        PlaneFamily[2, 3] = "A330";
        PlaneFamily[2, 4] = "A340";
        PlaneFamily[2, 5] = "A350";
        PlaneFamily[2, 6] = "A380";
        PlaneFamily[2, 7] = "Concorde";

        PlaneFamily[3, 0] = "CRJ";
        PlaneFamily[3, 1] = "DASH8";
        PlaneFamily[3, 2] = "CS";

        PlaneFamily[4, 0] = "IL";
        PlaneFamily[5, 0] = "SSJ100";
        PlaneFamily[6, 0] = "TU";
        
        PlaneFamily[7, 0] = "ARJ21";
        PlaneFamily[7, 1] = "C919";

        PlaneFamily[8, 0] = "E-Jet";
        PlaneFamily[8, 1] = "E-Jet-E2";

        PlaneFamily[9, 0] = "L";

        PlaneFamily[10, 0] = "AN";

        PlaneFamily[11, 0] = "BAe";

        PlaneFamily[12, 0] = "Fokker";

        PlaneFamily[13, 0] = "Caravelle";

        // 퀘스트 업적 달성 조건
        QuestRouteNum[0] = 5;
        // Each quest kind has five ascending thresholds, for route count, passengers and cargo.
        QuestRouteNum[1] = 10;
        QuestRouteNum[2] = 30;
        QuestRouteNum[3] = 70;
        QuestRouteNum[4] = 120;
        QuestPassengerNum[0] = 50000;
        QuestPassengerNum[1] = 100000;
        QuestPassengerNum[2] = 150000;
        QuestPassengerNum[3] = 250000;
        QuestPassengerNum[4] = 500000;
        QuestCargoNum[0] = 5000;
        QuestCargoNum[1] = 10000;
        QuestCargoNum[2] = 15000;
        QuestCargoNum[3] = 25000;
        QuestCargoNum[4] = 50000;

        // The display names follow the Language numbering that GetSystemLanguage returns and that
        // LanguageDataReInit uses to pick resource sections.
        LanguageText[0] = "English";
        LanguageText[1] = "한국어";
        LanguageText[2] = "Español";
        LanguageText[3] = "Deutsch";
        LanguageText[4] = "中文 - 繁體";
        LanguageText[5] = "日本語";
        LanguageText[6] = "中文 - 简体";

        //서비스 Cost
        GoodsCost[0, 0] = 5;
        // Each of the 11 goods rows has three cost columns, and the values never decrease from
        // column 0 to 2. Row 3 costs 1 in all three columns.
        GoodsCost[0, 1] = 15;
        GoodsCost[0, 2] = 50;

        GoodsCost[1, 0] = 2;
        GoodsCost[1, 1] = 4;
        GoodsCost[1, 2] = 6;
        
        GoodsCost[2, 0] = 5;
        GoodsCost[2, 1] = 10;
        GoodsCost[2, 2] = 20;

        GoodsCost[3, 0] = 1;
        GoodsCost[3, 1] = 1;
        GoodsCost[3, 2] = 1;

        GoodsCost[4, 0] = 3;
        GoodsCost[4, 1] = 6;
        GoodsCost[4, 2] = 9;

        GoodsCost[5, 0] = 6;
        GoodsCost[5, 1] = 12;
        GoodsCost[5, 2] = 20;

        GoodsCost[6, 0] = 1;
        GoodsCost[6, 1] = 2;
        GoodsCost[6, 2] = 3;

        GoodsCost[7, 0] = 2;
        GoodsCost[7, 1] = 3;
        GoodsCost[7, 2] = 4;

        GoodsCost[8, 0] = 1;
        GoodsCost[8, 1] = 2;
        GoodsCost[8, 2] = 3;

        GoodsCost[9, 0] = 3;
        GoodsCost[9, 1] = 6;
        GoodsCost[9, 2] = 10;

        GoodsCost[10, 0] = 3;
        GoodsCost[10, 1] = 6;
        GoodsCost[10, 2] = 10;

        // Rows 1 to 4 grow with the row number in each column. Row 0 is never set and stays 0.
        MealCost[1, 0] = 5;
        MealCost[1, 1] = 12;
        MealCost[1, 2] = 20;

        MealCost[2, 0] = 10;
        MealCost[2, 1] = 24;
        MealCost[2, 2] = 40;
        
        MealCost[3, 0] = 17;
        MealCost[3, 1] = 36;
        MealCost[3, 2] = 55;
        
        MealCost[4, 0] = 25;
        MealCost[4, 1] = 60;
        MealCost[4, 2] = 90;

        //정해진 항공사 이름(AI)
        CompanyNamePool[0] = "Aegean Airways";
        // The pool has exactly 24 names, one for each AI slot.
        CompanyNamePool[1] = "Czech Air";
        CompanyNamePool[2] = "Air Americana";
        CompanyNamePool[3] = "United Airways";
        CompanyNamePool[4] = "Eurostar";
        CompanyNamePool[5] = "Eastern Air";
        CompanyNamePool[6] = "British Line";
        CompanyNamePool[7] = "Kaja Airlines";
        CompanyNamePool[8] = "Asian Airlines";
        CompanyNamePool[9] = "Kenya Air";
        CompanyNamePool[10] = "Air Eastwest";
        CompanyNamePool[11] = "Finn Air Lines";
        CompanyNamePool[12] = "North Air";
        CompanyNamePool[13] = "Swiss Air";
        CompanyNamePool[14] = "AeroKorea";
        CompanyNamePool[15] = "Austrian Air";
        CompanyNamePool[16] = "Sri Airlines";
        CompanyNamePool[17] = "Worldliner";
        CompanyNamePool[18] = "Africana";
        CompanyNamePool[19] = "Freeway Air";
        CompanyNamePool[20] = "Osean Air";
        CompanyNamePool[21] = "Royalstream";
        CompanyNamePool[22] = "Jet Airlines";
        CompanyNamePool[23] = "Air Oseanian";


        // 투자비용에 해당하는 자산평가 증분 비율
        InvestmentCostPercent[0] = 0.0f;
        // There are ten rising factors, from 0 at index 0 to 9.00 at index 9; index 4 is 1.00.
        InvestmentCostPercent[1] = 0.18f;
        InvestmentCostPercent[2] = 0.40f;
        InvestmentCostPercent[3] = 0.67f;
        InvestmentCostPercent[4] = 1.00f;
        InvestmentCostPercent[5] = 1.50f;
        InvestmentCostPercent[6] = 2.50f;
        InvestmentCostPercent[7] = 4.00f;
        InvestmentCostPercent[8] = 6.00f;
        InvestmentCostPercent[9] = 9.00f;
        
        // getAirportBuyCost indexes these eight base values after clamping the airport level to 0
        // through 7. A level-9 airport therefore uses the level-7 value of 6,800,000.
        AirportValueByLevel[0] = 400000;
        AirportValueByLevel[1] = 900000;
        AirportValueByLevel[2] = 1700000;
        AirportValueByLevel[3] = 2600000;
        AirportValueByLevel[4] = 3500000;
        AirportValueByLevel[5] = 4500000;
        AirportValueByLevel[6] = 5500000;
        AirportValueByLevel[7] = 6800000;

        //지사오픈 비용
        BranchOpenCost = 50000;
        // Single-value settings for branch openings and investment. They are set only here and are
        // not reset by DataReInit.
        RouteNumForBranchOpen = 20;
        NameValueForBranchOpen = 50;
        InvestmentConstValue = 0.135f;
        NameValueConstValue = 0.48f;
    }    

    // INT_FUNC : CALCULATION OF DISTANCE
    public int GetDistance(int idx0, int idx1)
    {
        // Half of each coordinate difference feeds the haversine form below; location[0] serves as
        // the longitude and location[1] as the latitude.
        float dlong = Mathf.Abs((City[idx0].location[0] - City[idx1].location[0]))/2.0f;
        float dlati = Mathf.Abs((City[idx0].location[1] - City[idx1].location[1]))/2.0f;
        // The value is the square root of sin²(Δlat/2) + cos(lat0)·cos(lat1)·sin²(Δlong/2).
        // Mathf.Sin and Mathf.Cos take radians, so the location values are used as angles in
        // radians.
        float value = Mathf.Pow(Mathf.Pow(Mathf.Sin(dlati), 2.0f) + Mathf.Cos(City[idx0].location[1]) * Mathf.Cos(City[idx1].location[1]) * Mathf.Pow(Mathf.Sin(dlong), 2.0f), 0.5f);
        // For two cities that differ only by 0.2 in location[1], the value is sin(0.1) ≈ 0.0998,
        // its arcsine is about 0.1, and 12756 × 0.1 gives 1275 after truncation. The same city
        // passed twice gives 0.
        float dist = 12756.0f * Mathf.Asin(value);
        return (int)dist;
    }

    public int GetFlightTime(int idx0, int idx1, float speed)
    {
        // Flight time is distance over speed × 1224, times 60, plus 25, truncated. With a distance
        // of 2448 and speed 1.0, that is 2 × 60 + 25 = 145.
        return (int)(((float)GetDistance(idx0, idx1) / (speed*1224.0f) ) * 60.0f + 25.0f);
    }

    public int GetMaxSchedule( int idx0, int idx1, float speed )
    {
        // Computes 63 / (flight hours + 1.5), where adding 0.5 before truncation rounds to the
        // nearest integer. With a distance of 2448 at speed 1.0, 126 / 3.5 = 36, half of that is
        // 18, plus 0.5 is 18.5, which truncates to 18.
        float max_schedule = (126.0f / (GetDistance(idx0, idx1) / (speed * 1224.0f) + 1.5f)) / 2.0f + 0.5f;
        return (int)max_schedule;
    }

    public int GetMaxScheduleStopOver( int idx0, int idx1, int idx2, float speed )
    {
        // This is the same formula as GetMaxSchedule, applied to the sum of the two legs, idx0 to
        // idx1 and idx1 to idx2.
        float max_schedule = (126.0f / ((GetDistance(idx0, idx1) + GetDistance(idx1, idx2)) / (speed * 1224.0f) + 1.5f)) / 2.0f + 0.5f;
        return (int)max_schedule;
    }
    
    public int GetBasicFare(int idx0, int idx1, int classify)
    {
        int basic_fare;
        int dist =  GetDistance(idx0, idx1);
        if(classify == 0)
        {
            // Every fare starts from distance^0.9 + 350. At a distance of 1000 that is about
            // 851.2: classify 0 divides it by 4.3 for 197, and any other classify divides it by
            // 0.97 for 877.
            basic_fare = (int)(((Mathf.Pow(dist, 0.9f) + 350) / 4.3f));
        }
        else
        { 
            basic_fare = (int)(((Mathf.Pow(dist, 0.9f) + 350) / 0.97f));
        }

        return basic_fare;
    }

    public void ResetPlaneArrayIndex( int company_index )
    {
        // The map is rebuilt from slots 0 to PlaneNum-1. If two slots share an idx, the later slot
        // wins, because the indexer overwrites earlier entries.
        PlaneArrayIndex[company_index].Clear();
        for( int i = 0; i < PlaneNum[company_index]; i++ )
        {
            PlaneArrayIndex[company_index][Plane[company_index, i].idx] = i;
        }
    }

    public void ResetRouteArrayIndex( int company_index )
    {
        RouteArrayIndex[company_index].Clear();
        for( int i = 0; i < RouteNum[company_index]; i++ )
        {
            RouteArrayIndex[company_index][Route[company_index, i].idx] = i;
        }
    }    

    public int getPlaneArrayIndex( int user_idx, int plane_idx )
    {
        // The local variable shares the field's name, which is why the dictionary is reached
        // through this. Returns -1 when the id is absent, such as after DataReInit and before
        // ResetPlaneArrayIndex has run.
        int PlaneArrayIndex;
        if( this.PlaneArrayIndex[user_idx].TryGetValue( plane_idx, out PlaneArrayIndex ) )
        {
            return PlaneArrayIndex;
        }

        return -1;
    }

    public int getRouteArrayIndex( int user_idx, int route_idx )
    {
        int RouteArrayIndex;
        if( this.RouteArrayIndex[user_idx].TryGetValue( route_idx, out RouteArrayIndex ) )
        {
            return RouteArrayIndex;
        }

        return -1;
    }

    // INT_FUNC : GetService Satisfaction
    public int getServiceSatisfaction(int idx0, int idx1, int user_idx, int service_set)
    {
        // Distance sets how many meals a full service needs and the point total that counts as
        // 100%: up to 5000 needs 1 meal and 55 points, up to 10000 needs 2 and 97, and beyond that
        // 3 and 122.
        int dist = GetDistance( idx0, idx1 );
        float full_meal_count;
        int full_meal_value;
        if( dist <= 5000 )
        {
            full_meal_value = 1;
            full_meal_count = 55.0f;
        }
        else if( dist <= 10000 )
        {
            full_meal_value = 2;
            full_meal_count = 97.0f;
        }
        else
        {
            full_meal_value = 3;
            full_meal_count = 122.0f;
        }
        // Each missing meal costs 5 points. Serving more meals than required adds nothing, because
        // Mathf.Max floors the shortfall at 0.
        int not_full_meal_count = Mathf.Max(0, full_meal_value - UserCabinService[user_idx,service_set].meal_count);
        // With a distance of 6000, a meal_count of 1 and 60 points, one meal is missing, so (60 −
        // 5) / 97 × 100 = 56.7, which truncates to 56.
        int satisfaction = (int)((UserCabinService[user_idx, service_set].point-not_full_meal_count*5)/full_meal_count*100);
        if(user_idx>0)
        {
            // Company slots above 0 receive 25 extra points before the clamp, so the 56 above
            // becomes 81 for them. The final clamp keeps every result between 0 and 100.
            satisfaction += 25;
        }

        satisfaction = Mathf.Clamp(satisfaction, 0, 100);

        return satisfaction;
    }

    public int getAirportBuyCost(int city_idx)
    {
        // The clamp keeps out-of-range levels inside the eight-entry AirportValueByLevel table.
        int value = Mathf.Clamp( AirportInfo[city_idx].level, 0, 7 );
        int cost = AirportValueByLevel[value];
        // For a level-3 airport in a city with business 40 and tourism 30, this adds (80 + 30) ×
        // 200 = 22,000 to 2,600,000. The fixed 300,000 brings it to 2,922,000, and a hub adds
        // 200,000 more for 3,122,000.
        cost += (int)(City[city_idx].busi_level * 2 + City[city_idx].tour_level) * 200;
        cost += 300000;
        if( City[city_idx].hub == 1 )
        {
            cost += 200000;
        }

        return cost;
    }
    
    public void CopyPlaneData( int user_idx, int dest_idx, int src_idx )
    {
        // Copies every field from one slot to another within the same company, including idx, so
        // both slots carry the same id until one is overwritten. PlaneArrayIndex is not updated
        // here.
        Plane[user_idx, dest_idx].idx = Plane[user_idx, src_idx].idx;
        Plane[user_idx, dest_idx].model = Plane[user_idx, src_idx].model;
        Plane[user_idx, dest_idx].order_status = Plane[user_idx, src_idx].order_status;
        Plane[user_idx, dest_idx].value = Plane[user_idx, src_idx].value;
        Plane[user_idx, dest_idx].lifetime_left = Plane[user_idx, src_idx].lifetime_left;
        Plane[user_idx, dest_idx].satisfaction = Plane[user_idx, src_idx].satisfaction;
        Plane[user_idx, dest_idx].engine = Plane[user_idx, src_idx].engine;
        Plane[user_idx, dest_idx].coating = Plane[user_idx, src_idx].coating;
        for( int j = 0; j < 3; j++ )
        {
            // Inner arrays are copied element by element, so the destination keeps its own array
            // objects and later edits to the source do not show up in it.
            Plane[user_idx, dest_idx].seat_num[j] = Plane[user_idx, src_idx].seat_num[j];
            Plane[user_idx, dest_idx].seat_pitch[j] = Plane[user_idx, src_idx].seat_pitch[j];
            Plane[user_idx, dest_idx].seat_classify[j] = Plane[user_idx, src_idx].seat_classify[j];
        }
        Plane[user_idx, dest_idx].route_idx = Plane[user_idx, src_idx].route_idx;
        Plane[user_idx, dest_idx].flight_range = Plane[user_idx, src_idx].flight_range;
        Plane[user_idx, dest_idx].speed = Plane[user_idx, src_idx].speed;
        Plane[user_idx, dest_idx].fuel_efficiency = Plane[user_idx, src_idx].fuel_efficiency;
        Plane[user_idx, dest_idx].sell_price = Plane[user_idx, src_idx].sell_price;
        Plane[user_idx, dest_idx].renovated_turn = Plane[user_idx, src_idx].renovated_turn;
    }

    public void CopyRouteData( int user_idx, int dest_idx, int src_idx )
    {
        // Copies every field of a route record within one company, with arrays copied element by
        // element. The matching RoutePre slot is not copied; call CopyRoutePreData for that, and
        // rebuild RouteArrayIndex afterwards.
        Route[user_idx, dest_idx].idx = Route[user_idx, src_idx].idx;
        Route[user_idx, dest_idx].classify = Route[user_idx, src_idx].classify;
        Route[user_idx, dest_idx].cs = Route[user_idx, src_idx].cs;
        Route[user_idx, dest_idx].cs_user_idx = Route[user_idx, src_idx].cs_user_idx;
        Route[user_idx, dest_idx].cs_route_idx = Route[user_idx, src_idx].cs_route_idx;
        for( int j = 0; j < 2; j++ )
        {
            Route[user_idx, dest_idx].city[j] = Route[user_idx, src_idx].city[j];
            Route[user_idx, dest_idx].airport[j] = Route[user_idx, src_idx].airport[j];
        }
        for( int k = 0; k < 5; k++ )
        {
            Route[user_idx, dest_idx].plane_idx[k] = Route[user_idx, src_idx].plane_idx[k];
        }
        Route[user_idx, dest_idx].schedule = Route[user_idx, src_idx].schedule;
        for( int k = 0; k < 3; k++ )
        {
            Route[user_idx, dest_idx].fare[k] = Route[user_idx, src_idx].fare[k];
            Route[user_idx, dest_idx].fare_base[k] = Route[user_idx, src_idx].fare_base[k];
        }
        Route[user_idx, dest_idx].cabin_service_set = Route[user_idx, src_idx].cabin_service_set;
        Route[user_idx, dest_idx].service_satisfaction = Route[user_idx, src_idx].service_satisfaction;
        Route[user_idx, dest_idx].satisfaction = Route[user_idx, src_idx].satisfaction;
        Route[user_idx, dest_idx].fare_income = Route[user_idx, src_idx].fare_income;
        Route[user_idx, dest_idx].additional_income = Route[user_idx, src_idx].additional_income;
        Route[user_idx, dest_idx].personal_exp = Route[user_idx, src_idx].personal_exp;
        Route[user_idx, dest_idx].depreciation_exp = Route[user_idx, src_idx].depreciation_exp;
        Route[user_idx, dest_idx].flight_exp = Route[user_idx, src_idx].flight_exp;
        Route[user_idx, dest_idx].slot_exp = Route[user_idx, src_idx].slot_exp;
        Route[user_idx, dest_idx].fuel_exp = Route[user_idx, src_idx].fuel_exp;
        Route[user_idx, dest_idx].maintenance_exp = Route[user_idx, src_idx].maintenance_exp;
        for( int k = 0; k < 3; k++ )
        {
            Route[user_idx, dest_idx].occupancy_class[k] = Route[user_idx, src_idx].occupancy_class[k];
            Route[user_idx, dest_idx].passenger_class[k] = Route[user_idx, src_idx].passenger_class[k];
        }
        for( int k = 0; k < 13; k++ )
        {
            Route[user_idx, dest_idx].occupancy[k] = Route[user_idx, src_idx].occupancy[k];
            Route[user_idx, dest_idx].passenger[k] = Route[user_idx, src_idx].passenger[k];
            Route[user_idx, dest_idx].profit[k] = Route[user_idx, src_idx].profit[k];
        }
        for( int k = 0; k < 3; k++ )
        {
            Route[user_idx, dest_idx].total_seat[k] = Route[user_idx, src_idx].total_seat[k];
        }
        Route[user_idx, dest_idx].start_turn = Route[user_idx, src_idx].start_turn;
        Route[user_idx, dest_idx].cs_company_name = Route[user_idx, src_idx].cs_company_name;
        Route[user_idx, dest_idx].stop_over = Route[user_idx, src_idx].stop_over;
        Route[user_idx, dest_idx].favorite = Route[user_idx, src_idx].favorite;
    }
    
    public void CopyRoutePreData( int user_idx, int dest_idx, int src_idx )
    {
        // Copies the previous-turn values that share a slot with a Route record, with fare and
        // occupancy_class copied element by element.
        RoutePre[user_idx, dest_idx].schedule = RoutePre[user_idx, src_idx].schedule;
        for( int x = 0; x < 3; x++ )
        {
            RoutePre[user_idx, dest_idx].fare[x] = RoutePre[user_idx, src_idx].fare[x];
            RoutePre[user_idx, dest_idx].occupancy_class[x] = RoutePre[user_idx, src_idx].occupancy_class[x];
        }
        RoutePre[user_idx, dest_idx].cabin_service_set = RoutePre[user_idx, src_idx].cabin_service_set;
    }
    
    public void CopyMnAPlaneData( int user_idx, int mna_user_idx, int plane_idx, int mna_plane_idx )
    {
        // Copies a plane from another company's slot into this company's slot, keeping the
        // source's idx unchanged. The destination company's PlaneArrayIndex must be rebuilt before
        // look-ups by that id will work.
        Plane[user_idx, plane_idx].idx = Plane[mna_user_idx, mna_plane_idx].idx;
        Plane[user_idx, plane_idx].model = Plane[mna_user_idx, mna_plane_idx].model;
        Plane[user_idx, plane_idx].order_status = Plane[mna_user_idx, mna_plane_idx].order_status;
        Plane[user_idx, plane_idx].value = Plane[mna_user_idx, mna_plane_idx].value;
        Plane[user_idx, plane_idx].lifetime_left = Plane[mna_user_idx, mna_plane_idx].lifetime_left;
        Plane[user_idx, plane_idx].satisfaction = Plane[mna_user_idx, mna_plane_idx].satisfaction;
        Plane[user_idx, plane_idx].engine = Plane[mna_user_idx, mna_plane_idx].engine;
        Plane[user_idx, plane_idx].coating = Plane[mna_user_idx, mna_plane_idx].coating;
        for( int j = 0; j < 3; j++ )
        {
            Plane[user_idx, plane_idx].seat_num[j] = Plane[mna_user_idx, mna_plane_idx].seat_num[j];
            Plane[user_idx, plane_idx].seat_pitch[j] = Plane[mna_user_idx, mna_plane_idx].seat_pitch[j];
            Plane[user_idx, plane_idx].seat_classify[j] = Plane[mna_user_idx, mna_plane_idx].seat_classify[j];
        }
        Plane[user_idx, plane_idx].route_idx = Plane[mna_user_idx, mna_plane_idx].route_idx;
        Plane[user_idx, plane_idx].flight_range = Plane[mna_user_idx, mna_plane_idx].flight_range;
        Plane[user_idx, plane_idx].speed = Plane[mna_user_idx, mna_plane_idx].speed;
        Plane[user_idx, plane_idx].fuel_efficiency = Plane[mna_user_idx, mna_plane_idx].fuel_efficiency;
        Plane[user_idx, plane_idx].sell_price = Plane[mna_user_idx, mna_plane_idx].sell_price;
        Plane[user_idx, plane_idx].renovated_turn = Plane[mna_user_idx, mna_plane_idx].renovated_turn;
    }

    public void CopyMnARouteData( int user_idx, int mna_user_idx, int route_idx, int mna_route_idx )
    {
        // Copies a route from another company together with its RoutePre record. Links such as
        // cs_user_idx and the plane_idx entries are copied as they are, so they still carry the
        // source company's values.
        Route[user_idx, route_idx].idx = Route[mna_user_idx, mna_route_idx].idx;
        Route[user_idx, route_idx].classify = Route[mna_user_idx, mna_route_idx].classify;
        Route[user_idx, route_idx].cs = Route[mna_user_idx, mna_route_idx].cs;
        Route[user_idx, route_idx].cs_user_idx = Route[mna_user_idx, mna_route_idx].cs_user_idx;
        Route[user_idx, route_idx].cs_route_idx = Route[mna_user_idx, mna_route_idx].cs_route_idx;
        for( int j = 0; j < 2; j++ )
        {
            Route[user_idx, route_idx].city[j] = Route[mna_user_idx, mna_route_idx].city[j];
            Route[user_idx, route_idx].airport[j] = Route[mna_user_idx, mna_route_idx].airport[j];
        }
        for( int k = 0; k < 5; k++ )
        {
            Route[user_idx, route_idx].plane_idx[k] = Route[mna_user_idx, mna_route_idx].plane_idx[k];
        }
        Route[user_idx, route_idx].schedule = Route[mna_user_idx, mna_route_idx].schedule;
        for( int k = 0; k < 3; k++ )
        {
            Route[user_idx, route_idx].fare[k] = Route[mna_user_idx, mna_route_idx].fare[k];
            Route[user_idx, route_idx].fare_base[k] = Route[mna_user_idx, mna_route_idx].fare_base[k];
        }
        Route[user_idx, route_idx].cabin_service_set = Route[mna_user_idx, mna_route_idx].cabin_service_set;
        Route[user_idx, route_idx].service_satisfaction = Route[mna_user_idx, mna_route_idx].service_satisfaction;
        Route[user_idx, route_idx].satisfaction = Route[mna_user_idx, mna_route_idx].satisfaction;
        Route[user_idx, route_idx].fare_income = Route[mna_user_idx, mna_route_idx].fare_income;
        Route[user_idx, route_idx].additional_income = Route[mna_user_idx, mna_route_idx].additional_income;
        Route[user_idx, route_idx].personal_exp = Route[mna_user_idx, mna_route_idx].personal_exp;
        Route[user_idx, route_idx].depreciation_exp = Route[mna_user_idx, mna_route_idx].depreciation_exp;
        Route[user_idx, route_idx].flight_exp = Route[mna_user_idx, mna_route_idx].flight_exp;
        Route[user_idx, route_idx].slot_exp = Route[mna_user_idx, mna_route_idx].slot_exp;
        Route[user_idx, route_idx].fuel_exp = Route[mna_user_idx, mna_route_idx].fuel_exp;
        Route[user_idx, route_idx].maintenance_exp = Route[mna_user_idx, mna_route_idx].maintenance_exp;
        for( int k = 0; k < 3; k++ )
        {
            Route[user_idx, route_idx].occupancy_class[k] = Route[mna_user_idx, mna_route_idx].occupancy_class[k];
            Route[user_idx, route_idx].passenger_class[k] = Route[mna_user_idx, mna_route_idx].passenger_class[k];
        }
        for( int k = 0; k < 13; k++ )
        {
            Route[user_idx, route_idx].occupancy[k] = Route[mna_user_idx, mna_route_idx].occupancy[k];
            Route[user_idx, route_idx].passenger[k] = Route[mna_user_idx, mna_route_idx].passenger[k];
            Route[user_idx, route_idx].profit[k] = Route[mna_user_idx, mna_route_idx].profit[k];
        }
        for( int k = 0; k < 3; k++ )
        {
            Route[user_idx, route_idx].total_seat[k] = Route[mna_user_idx, mna_route_idx].total_seat[k];
        }
        Route[user_idx, route_idx].start_turn = Route[mna_user_idx, mna_route_idx].start_turn;
        Route[user_idx, route_idx].cs_company_name = Route[mna_user_idx, mna_route_idx].cs_company_name;
        Route[user_idx, route_idx].stop_over = Route[mna_user_idx, mna_route_idx].stop_over;
        Route[user_idx, route_idx].favorite = Route[mna_user_idx, mna_route_idx].favorite;
        // This is the step that separates it from CopyRouteData: the route's previous-turn record
        // moves in the same call.
        RoutePre[user_idx, route_idx].schedule = RoutePre[mna_user_idx, mna_route_idx].schedule;
        for( int x = 0; x < 3; x++ )
        {
            RoutePre[user_idx, route_idx].fare[x] = RoutePre[mna_user_idx, mna_route_idx].fare[x];
            RoutePre[user_idx, route_idx].occupancy_class[x] = RoutePre[mna_user_idx, mna_route_idx].occupancy_class[x];
        }
        RoutePre[user_idx, route_idx].cabin_service_set = RoutePre[mna_user_idx, mna_route_idx].cabin_service_set;
    }

    public int Kilometers2Miles( int kilometers )
    {
        // The result is truncated, so 1000 kilometres gives 621 miles.
        return (int)(kilometers * 0.6213712f);
    }

    #region GetLanguageInMobileDevice
    /// <summary>
    /// Maps the device language to the game's language numbers, with any unlisted language falling
    /// back to 0. Both the generic Chinese value and simplified Chinese map to 6. The result is
    /// only returned; Language is not changed.
    /// </summary>
    public static int GetSystemLanguage()
    {
        SystemLanguage sys = Application.systemLanguage;
        int lang = 0;

        if( sys == SystemLanguage.English )
        {
            lang = 0;
        }
        else if( sys == SystemLanguage.Korean )
        {
            lang = 1;
        }
        else if( sys == SystemLanguage.Spanish )
        {
            lang = 2;
        }
        else if( sys == SystemLanguage.German )
        {
            lang = 3;
        }
        else if( sys == SystemLanguage.ChineseTraditional )
        {
            lang = 4;
        }
        else if( sys == SystemLanguage.Japanese )
        {
            lang = 5;
        }
        else if( sys == SystemLanguage.ChineseSimplified || sys == SystemLanguage.Chinese )
        {
            lang = 6;
        }

        return lang;
    }
    #endregion GetLanguageInMobileDevice

    public static void changeLayersRecursively( Transform tr, int layer )
    {
        // Sets the layer on the given object first, then recurses depth-first into every child, so
        // the whole subtree ends up on one layer.
        tr.gameObject.layer = layer;
        foreach( Transform t in tr )
        {
            changeLayersRecursively( t, layer );
        }
    }

    public Sprite createNationalFlagSprite( int city_idx )
    {
        // The flag is found by the country number of the city. Resources.Load returns null when no
        // sprite exists at that path.
        string spriteUrl = string.Format( "Sprite/Global/flag/G_flags_{0}", City[city_idx].country );
        return Resources.Load<Sprite>( spriteUrl );
    }

    public Sprite createNationalFlagSpriteByCountryIdx( int country_idx )
    {
        string spriteUrl = string.Format( "Sprite/Global/flag/G_flags_{0}", country_idx );
        return Resources.Load<Sprite>( spriteUrl );
    }

    public bool checkRenovationPlane(int plane_arr_idx)
    {
        // A plane in CompanyIndex's fleet qualifies when its lifetime is from min to max + 9, its
        // satisfaction is from min×10 to max×10 + 9, its value is positive, and its model's
        // classnum is not 0. For example, lifetime bounds of 12 and 24 accept 12 to 33.
        if(Plane[CompanyIndex,plane_arr_idx].lifetime_left >= SetRenovationMinLifetime && Plane[CompanyIndex, plane_arr_idx].lifetime_left < SetRenovationMaxLifetime + 10
            && Plane[CompanyIndex,plane_arr_idx].satisfaction >= SetRenovationMinSatisfaction*10
            && Plane[CompanyIndex, plane_arr_idx].satisfaction < SetRenovationMaxSatisfaction * 10+10 && Plane[CompanyIndex, plane_arr_idx].value > 0
            && PlaneInfo[Plane[CompanyIndex,plane_arr_idx].model].classnum !=0)
        {
            return true;
        }

        return false;
    }
    
    #region ClearArrayData

    private static void ClearArray<T>( T[] array )
    {
        // Array.Clear sets each element to its default: 0 for numbers, false for bools and null
        // for strings. A null array throws when its Length is read.
        Array.Clear( array, 0, array.Length );
    }

    private static void ClearArray<T>( T[,] array )
    {
        // On a rectangular array, Length is the total element count (3 × 4 = 12 for
        // BuyPlaneSeatOption), so this one call clears the whole array.
        Array.Clear( array, 0, array.Length );
    }

    #endregion ClearArrayData

    #region Data Classes

    /// <summary>
    /// Holds one row of the event resource file: city index, event index, start turn and period.
    /// </summary>
    public class game_event
    {
        public int city_idx;
        public int event_idx;
        public int start_turn;
        public int period;
    }

    public class user
    {
        /// <summary>
        /// Start gives each user record its two-entry ai_character array, and DataReInit resets
        /// every field, with running set to 1.
        /// </summary>
        public int running;
        public int level;
        public int cash_save;
        public int salary_basis;
        public int request_slot_max;
        public int order_plane_max;
        public int fuel_exp_save;
        public int maintenance_exp_save;
        public long airport_value;
        public int mna_user_idx;
        public float fuel_consumption;
        public int passenger_num;
        public int cargo_ton;
        public int company_profit;
        public long overoll_profit;
        public int fuel_exp_from_tank;
        public int[] ai_character;
        public int branch_build_exp;
        public int buyplane_exp;
        public int sellplane_income;
        public int asset_sales_loss;
    }

    public class other_user
    {
        public int level;
        public int rank;
        public int route_num;
        public int passenger_num;
        public int cargo_ton;
        public bool is_mna_user;
    }

    public class user_city
    {
        public int branch;
        public float name_value;
        public int invest_level;
        public int branch_exp;
        public int invest_cost;
        public int route_exist;
        public int exist;
    }

    public class user_airport
    {
        public int owned_slot;
        public int used_slot;
        public int request_slot;
        public int counter;
        public float counter_usage;
        public int office;
        public float office_usage;
        public int lounge;
        public int fuel_tank;
        public int mnt_depot;
        public int warehouse;
        public int hotel;
        public int limousine;
        public int travel_agency;
        public int hotel_profit;
        public int limousine_profit;
        public int travel_agency_profit;
        public int promotion;
        public int promotion_start_turn;
        public int passenger_num;
        public int cargo_ton;
        public int route_num;
    }

    public class plane
    {
        /// <summary>
        /// idx is the plane's id, which is separate from its slot in Plane. PlaneArrayIndex maps
        /// the id to the slot, and the three seat arrays follow the class order used by the seat
        /// tables.
        /// </summary>
        public int idx;
        public int model;
        public int order_status;
        public int value;
        public int lifetime_left;
        public int satisfaction;
        public int engine;
        public int coating;
        public int[] seat_num;
        public int[] seat_pitch;
        public int[] seat_classify;
        /// <summary>
        /// -1 means the plane flies no route; DataReInit sets it that way.
        /// </summary>
        public int route_idx;
        public int flight_range;
        public float speed;
        public float fuel_efficiency;
        public int sell_price;
        public int renovated_turn;
    }

    public class route
    {
        /// <summary>
        /// idx is the route's id and RouteArrayIndex maps it to its slot. cs takes CODE_SHARE
        /// values, favorite takes RouteFavorite.Type values, and stop_over takes stop_over_type
        /// values, with 0 meaning not a stop-over leg.
        /// </summary>
        public int idx;
        public int classify;
        public int cs;
        public int cs_user_idx;
        public int cs_route_idx;
        public int[] city;
        public int[] airport;
        public int[] plane_idx;
        public int schedule;
        public int[] fare;
        public int[] fare_base;
        public int cabin_service_set;
        public int service_satisfaction;
        public int satisfaction;
        public int fare_income;
        public int additional_income;
        public int personal_exp;
        public int depreciation_exp;
        public int flight_exp;
        public int slot_exp;
        public int fuel_exp;
        public int maintenance_exp;
        public int[] occupancy_class;
        public int[] passenger_class;
        public int[] occupancy;
        public int[] passenger;
        public int[] profit;
        public int[] total_seat;
        public int start_turn;
        public string cs_company_name;
        public int stop_over;
        public int favorite;
    }

    public class route_pre
    {
        public int schedule;
        public int[] fare;
        public int cabin_service_set;
        public int[] occupancy_class;
    }

    public class user_cabin_service
    {
        /// <summary>
        /// point and meal_count feed getServiceSatisfaction. supply_goods has GoodsNum entries and
        /// cost has three.
        /// </summary>
        public int idx;
        public int meal_count;
        public int meal_level;
        public int[] supply_goods;
        public int[] cost;
        public int point;
        public string description;
    }

    public class route_sum
    {
        /// <summary>
        /// Start gives both arrays two entries per city pair.
        /// </summary>
        public int[] company_num;
        public int[] schedule_num;
    }

    public class competitor_route
    {
        /// <summary>
        /// Start allocates model with 5 entries, fare with 3, and promotion_city and name_value
        /// with 2 each.
        /// </summary>
        public int user_idx;
        public int[] model;
        public int schedule;
        public int[] fare;
        public int satisfaction;
        public int occupancy;
        public int passenger;
        public int profit;
        public int cs;
        public string company_name;
        public int[] promotion_city;
        public int stop_over;
        public float[] name_value;
    }

    public class city_info
    {
        public int country;
        /// <summary>
        /// Both arrays hold two values read from the city resource. GetDistance uses location,
        /// while position is kept separately.
        /// </summary>
        public float[] location;
        public float[] position;
        public int exist;
        public int hub;
        public float busi_level_pre;
        public float tour_level_pre;
        /// <summary>
        /// Stored as float but filled with the truncated value of the base level times
        /// development_rate, so it holds whole numbers after loading.
        /// </summary>
        public float busi_level;
        public float tour_level;
        public float development_rate;
        public int developing;
        public int hotel_price;
        public int travel_agency_price;
        public int limousine_price;
        public string name;
    }

    public class airport_info
    {
        public int own;
        public int level;
        public int airport_style;
        public int background_img;
        public int runaway_num;
        public int total_slot;
        public int used_slot;
        public int passanger_num;
        public int cargo_ton;
        public int route_num;
        public int slot_cost;
        public int landing_cost;
        public int office_cost;
        public int counter_cost;
        public int lounge_cost;
        public int fueltank_cost;
        public int mnt_depot_cost;
        public int warehouse_cost;
        public int slot_income;
        public int office_income;
        public int counter_income;
        public int lounge_income;
        public int storage_income;
        public int maintenance_income;
        public int fueltank_income;
        public int tax_income;
        public int total_income;
        public string owner;
        public string name;
        public string code;
        public int build_turn;
        public int upgrade_turn;
        public int upgrade_airport_style;
        public int turn;
        public int order_status;
        public int full_count;
    }

    public class plane_info
    {
        public int company;
        public int family;
        public int time_test;
        public int time_production;
        public int time_prod_end;
        public bool leasing;
        public int classnum;
        public int price;
        public int max_payload;
        public float fuel_efficiency;
        public int engine_num;
        public int flight_range;
        public float speed;
        public float length;
        public float wing_span;
        public float height;
        /// <summary>
        /// Not read from the aircraft file; DataInit derives it from max_payload and classnum.
        /// </summary>
        public int employee;
        public string name;
        public int preference;
    }

    public class news
    {
        /// <summary>
        /// DataReInit resets msg_index, arg and turn in all 30 News slots. Start allocates arg with
        /// three entries.
        /// </summary>
        public int msg_index;
        public int[] arg;
        public int turn;
    }

    public class alarm
    {
        public int idx;
        public int msg_index;
        public int[] arg;
        public int turn;
    }

    #endregion Data Classes
}
