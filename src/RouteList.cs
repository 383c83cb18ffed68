using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

//
// 복항 정보 목록
// 
public class RouteList : BaseObject
{
    private Etc.Classes.Lang.Lang lang_mgr;
    public RectTransform frame;                         // 창의 크기 조절    
    public Text textTitle;
    public Text textRouteListType;
    public Image imageFavorite;
    public Text textRouteType;
    public RectTransform rectImageButtonRouteType;
    public GameObject frameSelectRouteType;
    public Text textRouteNum;                           // 복항 갯수 표시
    public Button[] buttonRouteType = new Button[10];
    public Text[] textButtonRouteType = new Text[10];
    public Button buttonAllRouteSet;
    public Button buttonPassenger;                      // 여객 타입
    public Button buttonCargo;                          // 화물 타입
    public Button[] buttonSort = new Button[7];         // 분류
    public Button buttonFare;                           // 운임 타입
    public Button buttonSchedule;
    public GameObject FrameRouteMarking;

    static int saved_scrollview_start_index = 0;
    static float saved_scrollview_anchor_position_y = 0;

    // Sprite
    public Sprite[] spriteStopOver = new Sprite[3];     // 기준, 기종점, 경유지 이미지
    public Sprite[] spriteUpDown = new Sprite[2];       // 증가감소 이미지
    public Sprite[] spriteClassify = new Sprite[2];     // 여객, 화물 타입 변경 버튼 이미지
    public Sprite[] spriteSelectRoute = new Sprite[2];  // 특정 노선 설정 (공항목록용)
    public Sprite spriteListTab;
    public Sprite spriteListTabDn;
    public Sprite[] spriteFavorite = new Sprite[2];

    public ScrollViewController scrollView;

    //  loop scrollview 레이어 배열 크기
    [HideInInspector]
    public int[] route = new int[Global.MaxRouteNumber];               // 이 배열의 인덱스를 가지고 아이템을 삽입함
    private int total_item_num;                       // loop 스크롤뷰에 이용되는 아이템 개수
    private int font_size;

    // Enum
    enum REQUEST
    {       // responseCallBack 용 request index
        CHANGE_FAVORITE = 0,
    };

    const int ASCII_FONT_SIZE = 25;
    const int UNICODE_FONT_SIZE = 22;

    private bool tooltip;
    private int fare_type;  // 운임 타입 ( 0 => 정상 운임, 1 => 마일리지 운임 )
    private int selected_route;
    private int set_favorite;
    private bool show_route_type = false;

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
        get; set;
    }

    protected override void Awake()
    {
        base.Awake();

        g.route_list_vc = this;

        if (gl.SaveRouteListType == (int)Global.RouteListGroup.CODESHARE && gl.OtherUser.is_mna_user && gl.CompanyIndex > 0)
        {
            gl.SaveRouteListType = (int)Global.RouteListGroup.ALL;
            gl.RouteListType = (int)Global.RouteListGroup.ALL;
        }

        lang_mgr = new Etc.Classes.Lang.Lang("language", "routelist_" + gl.Language.ToString());

        font_size = UNICODE_FONT_SIZE;
        if (gl.Language == (int)Global.AvailableLanguage.ENGLISH || gl.Language == (int)Global.AvailableLanguage.CHINESE_TRADITIONAL || gl.Language == (int)Global.AvailableLanguage.CHINESE_SIMPLIFIED)
        {
            font_size = ASCII_FONT_SIZE;
        }

        for (int i = 0; i < textButtonRouteType.Length; i++)
        {
            textButtonRouteType[i].text = lang_mgr.getString("route_list_type_" + i);
        }

        FrameRouteMarking.SetActive(false);

        textTitle.text = lang_mgr.getString("route_list");
        buttonPassenger.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_0");
        buttonCargo.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("cargo_type_1");

        // 운임 타입 ( 0 => 정상 운임, 1 => 마일리지 운임 )
        fare_type = PlayerPrefs.GetInt("FARE_TYPE", 0);

        WaitingApprovalString = lang_mgr.getString("waiting_approval");

        // 특정 노선 설정
        if (gl.IsRouteListFromAirport == true)
        {
            buttonAllRouteSet.gameObject.SetActive(false);
        }

        // 호출한 화면으로부터 공통 정보 초기화
        gl.RouteListSortBy = gl.SaveRouteListSortBy;
        gl.RouteListSortUp = gl.SaveRouteListSortUp;

        // 여객/화물, 종류별 운항 중인 노선 목록 구하기
        SetRouteArray();

        // View Binding
        UpdateView();

        // LoopScrollView 초기화
        Canvas root_canvas = transform.root.GetComponent<Canvas>();
        scrollView.Init(root_canvas, this, (int)ScrollViewController.COLUMN.ONE, total_item_num, GetOrder(gl.RouteListSortBy));

        // 복항 마킹 창 표시 레이어 위치 수정
        FrameRouteMarking.transform.SetAsLastSibling();
    }

    private void OnEnable()
    {
        // 계열사 서브 화면 Show/Hide Event 처리
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), (int)Global.IdIndex.SUBVC_LIST);
    }

    private void OnDisable()
    {
        // 계열사 서브 화면 Show/Hide Event 처리
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    /// <summary>
    /// 목록 갱신하기
    /// </summary>
    private void SetRouteArray()
    {
        total_item_num = 0;
        for (int route_index = 0; route_index < gl.RouteNum[gl.CompanyIndex]; route_index++)
        {
            // Route 항목 가져오기
            int city_idx_1 = gl.Route[gl.CompanyIndex, route_index].city[0];
            int city_idx_2 = gl.Route[gl.CompanyIndex, route_index].city[1];
            int airport_idx_1 = gl.Route[gl.CompanyIndex, route_index].airport[0];
            int airport_idx_2 = gl.Route[gl.CompanyIndex, route_index].airport[1];


            int cg_size = 0;

            // 다른 항공사의 노선이 설정되어 있는지에 대한 여부
            int other_cg_size_stopper = 0;

            if (gl.Route[gl.CompanyIndex, route_index].classify == gl.IsCargo)
            {
                cg_size = gl.RouteSum[city_idx_1, city_idx_2].company_num[gl.IsCargo];

                if (cg_size <= 1)
                {
                    if (gl.Route[gl.CompanyIndex, route_index].stop_over == (int)Global.stop_over_type.stop_1)
                    {
                        other_cg_size_stopper = gl.RouteSum[gl.Route[gl.CompanyIndex, route_index + 1].city[0], gl.Route[gl.CompanyIndex, route_index + 1].city[1]].company_num[gl.IsCargo];
                    }
                    else if (gl.Route[gl.CompanyIndex, route_index].stop_over == (int)Global.stop_over_type.stop_2)
                    {
                        other_cg_size_stopper = gl.RouteSum[gl.Route[gl.CompanyIndex, route_index - 1].city[0], gl.Route[gl.CompanyIndex, route_index - 1].city[1]].company_num[gl.IsCargo];
                    }
                }

                if (gl.IsRouteListFromAirport == false)
                {
                    if (gl.RouteListType == (int)Global.RouteListGroup.ALL
                        || (gl.RouteListType == (int)Global.RouteListGroup.CODESHARE && (cg_size > 1 || other_cg_size_stopper > 1))
                        || (gl.RouteListType == (int)Global.RouteListGroup.NON_CODESHARE && cg_size <= 1 && other_cg_size_stopper <= 1)
                        || (gl.RouteListType == (int)Global.RouteListGroup.NEXT_DEP_ARR && gl.Route[gl.CompanyIndex, route_index].stop_over > 0)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_RED && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.RED)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_ORANGE && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.ORANGE)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_BLUE && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.BLUE)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_GREEN && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.GREEN)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_PURPLE && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.PURPLE)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE && gl.Route[gl.CompanyIndex, route_index].favorite > (int)Global.RouteFavorite.Type.NONE)
                    )
                    {
                        // route[] 계열사 활성화된 복항 목록
                        route[total_item_num] = route_index;    // 계열사 별 운영 항공기 정보(배열 번호)
                        total_item_num++;
                    }
                }
                else // ( gl.IsRouteListFromAirport == true )
                {
                    // 특정 공항 shift 화면 호출

                    // get airport idx
                    int tar_city_idx = gl.SelectedCityforAirport;
                    int tar_airport_idx = gl.SelectedAirportforAirport;
                    if (city_idx_1 == tar_city_idx && airport_idx_1 == tar_airport_idx ||
                        city_idx_2 == tar_city_idx && airport_idx_2 == tar_airport_idx)
                    {
                        if (gl.RouteListType == (int)Global.RouteListGroup.ALL
                        || (gl.RouteListType == (int)Global.RouteListGroup.CODESHARE && (cg_size > 1 || other_cg_size_stopper > 1))
                        || (gl.RouteListType == (int)Global.RouteListGroup.NON_CODESHARE && cg_size <= 1 && other_cg_size_stopper <= 1)
                        || (gl.RouteListType == (int)Global.RouteListGroup.NEXT_DEP_ARR && gl.Route[gl.CompanyIndex, route_index].stop_over > 0)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_RED && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.RED)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_ORANGE && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.ORANGE)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_BLUE && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.BLUE)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_GREEN && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.GREEN)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_PURPLE && gl.Route[gl.CompanyIndex, route_index].favorite == (int)Global.RouteFavorite.Type.PURPLE)
                        || (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE && gl.Route[gl.CompanyIndex, route_index].favorite > (int)Global.RouteFavorite.Type.NONE)
                    )
                        {
                            // route[] 계열사 활성화된 복항 목록
                            route[total_item_num] = route_index;    // 계열사 별 운영 항공기 정보(배열 번호)
                            total_item_num++;
                        }


                    }
                }
            }

        } // for route_index
    }


    /// <summary>
    /// 전체 데이터 갱신 
    /// </summary>
    public void ReInit()
    {
        FrameRouteMarking.SetActive(false);

        SetRouteArray();
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));
        UpdateView();
    }

    public void TabList(int idx)
    {
        gl.PlaySound_ClickButton();

        FrameRouteMarking.SetActive(false);

        if (gl.IsEndTurn == true)
        {
            return;
        }

        gl.ItemOrderIndex = gl.ItemOrder[idx];
        gl.OrderMaxNum = total_item_num;
        gl.IsNewRoute = false;

        // get scrollview position
        saved_scrollview_start_index = scrollView.StartMainIdx;
        saved_scrollview_anchor_position_y = scrollView.AnchorPositionY;

        // 리스트의 index로 배열의 index를 찾음.
        int tmp_sel_route = 0;
        for (int i = 0; i < total_item_num; i++)
        {
            if (gl.ItemOrder[i] == gl.ItemOrderIndex)
            {
                tmp_sel_route = route[i];
                break;
            }
        }

        if (tmp_sel_route < g.gl.RouteNum[g.gl.CompanyIndex])
        {
            gl.SelectedRoute = tmp_sel_route;
            RouteManagement.FromView = RouteManagement.FromViewType.None;

            GameObject vc = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
#if !UNITY_5_5_OR_NEWER
            vc.transform.parent = SceneLoader.GameMainScene.transform;
#else
            vc.transform.SetParent(SceneLoader.GameMainScene.transform);
#endif
            vc = null;

            // 기존 화면 제거
            this.gameObject.SetActive(false);
        }
        else
        {
            showMessageBox((int)Global.MsgIndex.INFORM, (int)Util.Cons.MsgIndex.Component_Data_Removed, tmp_sel_route.ToString(), false);
        }
    }

    /// <summary>
    /// 마킹 버튼으로 즐겨찾기 설정하기
    /// </summary>
    /// <param name="btn_idx"></param>
    public void OnSetFavoriteMarking(int btn_idx)
    {
        set_favorite = btn_idx;
        response(REQUEST.CHANGE_FAVORITE);
    }

    /// <summary>
    /// 리스트의 즐겨찾기 마킹 버튼 보여주기
    /// </summary>
    /// <param name="idx"></param>
    public void TabFavorite(int idx, Vector2 unit_position)
    {
        gl.ItemOrderIndex = gl.ItemOrder[idx];

        // 리스트의 index로 배열의 index를 찾음.
        for (int i = 0; i < total_item_num; i++)
        {
            if (gl.ItemOrder[i] == gl.ItemOrderIndex)
            {
                gl.SelectedRoute = route[i];
                break;
            }
        }

        // 즐겨찾기를 해제하고자 하는 경우, 즉시 처리함
        set_favorite = gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite;
        if (set_favorite > 0)
        {
            set_favorite = 0;
            response(REQUEST.CHANGE_FAVORITE);
        }
        else
        {
            // 마킹 선택 창을 표시함
            if (FrameRouteMarking.activeSelf == true)
            {
                FrameRouteMarking.SetActive(false);
            }
            else
            {
                FrameRouteMarking.SetActive(true);
                FrameRouteMarking.GetComponent<RectTransform>().anchoredPosition = unit_position - Vector2.right * 36f;
            }
        }
    }

    /// <summary>
    /// 리스트 정렬 순서 가져오기
    /// </summary>
    /// <param name="sort_by"></param>
    /// <returns></returns>
    private int[] GetOrder(int sort_by)
    {

        for (int i = 0; i < total_item_num; i++)
            gl.ItemOrder[i] = 0;     // 초기화

        if (sort_by == 0) // default order    
        {
            for (int i = 0; i < total_item_num; i++)
            {
                gl.ItemOrder[i] = i;
            }
        }
        else if (sort_by == 1) // origin - destination 
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                string c1 = gl.City[gl.Route[gl.CompanyIndex, route[i]].city[0]].name;   // (자국)
                string c2 = gl.City[gl.Route[gl.CompanyIndex, route[i]].city[1]].name;

                for (int j = i + 1; j < total_item_num; j++)
                {
                    string k1 = gl.City[gl.Route[gl.CompanyIndex, route[j]].city[0]].name;
                    string k2 = gl.City[gl.Route[gl.CompanyIndex, route[j]].city[1]].name;

                    if (string.CompareOrdinal(c1, k1) > 0)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else if (string.CompareOrdinal(c1, k1) < 0)
                    {
                        gl.ItemOrder[j]++;
                    }
                    else
                    {   // 출발지가 같의 경우...
                        if (gl.Route[gl.CompanyIndex, route[i]].airport[0] > gl.Route[gl.CompanyIndex, route[j]].airport[0])
                        {
                            gl.ItemOrder[i]++;
                        }
                        else if (gl.Route[gl.CompanyIndex, route[i]].airport[0] < gl.Route[gl.CompanyIndex, route[j]].airport[0])
                        {
                            gl.ItemOrder[j]++;
                        }
                        else
                        {   // 출발 공항이 같은 경우 ..
                            if (string.CompareOrdinal(c2, k2) > 0)
                            {
                                gl.ItemOrder[i]++;
                            }
                            else
                            {
                                gl.ItemOrder[j]++;
                            }
                        }
                    }
                }
            }

            for (int i = 1; i < total_item_num; i++)
            {
                int tmp = 0;
                if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2)
                {
                    tmp = gl.ItemOrder[i]; // 경유지 첫 인덱스 체크

                    if (gl.ItemOrder[i] < gl.ItemOrder[i - 1])
                    {
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1];  // 경유지 첫번째 인덱스 수정
                        for (int j = 0; j < total_item_num; j++)
                        {
                            if (gl.ItemOrder[j] > tmp && gl.ItemOrder[j] < gl.ItemOrder[i])
                            {
                                gl.ItemOrder[j]--;  // 내려주기...
                            }
                        }
                        gl.ItemOrder[i - 1]--;  // 이전 인덱스 수정
                    }
                    else
                    {
                        for (int j = 0; j < total_item_num; j++)
                        {
                            if (gl.ItemOrder[j] > gl.ItemOrder[i - 1] && gl.ItemOrder[j] < tmp)
                            {
                                gl.ItemOrder[j]++;
                            }
                        }
                        gl.ItemOrder[i] = gl.ItemOrder[i - 1] + 1;  // 경유지 첫번째 인덱스 수정
                    }
                }
            }
        }
        else if (sort_by == 2) // distance
        {
            int[] distance = new int[Global.MaxRouteNumber];

            int flag = 0;
            for (int i = 0; i < total_item_num - 1; i++)
            {
                int dist1 = gl.GetDistance(gl.Route[gl.CompanyIndex, route[i]].city[0], gl.Route[gl.CompanyIndex, route[i]].city[1]);

                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (flag == 0)
                        distance[j] = gl.GetDistance(gl.Route[gl.CompanyIndex, route[j]].city[0], gl.Route[gl.CompanyIndex, route[j]].city[1]);

                    if (dist1 < distance[j])
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
                flag = 1;
            }
        }
        else if (sort_by == 3) // aircraft
        {
            int[] a_index = new int[6000];
            int flag = 0;
            for (int i = 0; i < total_item_num - 1; i++)
            {
                int tmp = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route[i]].plane_idx[0]);     //... 실제 비행기 배열 인덱스
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (flag == 0)
                        a_index[j] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route[j]].plane_idx[0]);  //... 실제 비행기 배열 인덱스

                    string n1 = string.Empty;
                    string n2 = string.Empty;
                    if (tmp > -1)
                    {
                        n1 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, tmp].model].name;
                    }

                    if (a_index[j] > -1)
                    {
                        n2 = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, a_index[j]].model].name;
                    }

                    if (string.CompareOrdinal(n1, n2) < 0)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
                flag = 1;
            }
        }
        else if (sort_by == 4) // Satisfaction
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int tmp1 = gl.Route[gl.CompanyIndex, route[i]].satisfaction;
                    int tmp2 = gl.Route[gl.CompanyIndex, route[j]].satisfaction;
                    if (tmp1 < tmp2)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }
        else if (sort_by == 5) // Passenger
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int tmp1 = gl.Route[gl.CompanyIndex, route[i]].passenger[0];
                    int tmp2 = gl.Route[gl.CompanyIndex, route[j]].passenger[0];
                    if (tmp1 < tmp2)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }
        else if (sort_by == 6) // Occupancy
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int tmp1 = gl.Route[gl.CompanyIndex, route[i]].occupancy[0];
                    int tmp2 = gl.Route[gl.CompanyIndex, route[j]].occupancy[0];
                    if (tmp1 < tmp2)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }
        else if (sort_by == 7) // Income
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    int tmp1 = gl.Route[gl.CompanyIndex, route[i]].profit[0];
                    int tmp2 = gl.Route[gl.CompanyIndex, route[j]].profit[0];
                    if (tmp1 > tmp2)
                    {
                        gl.ItemOrder[i]++;
                    }
                    else
                    {
                        gl.ItemOrder[j]++;
                    }
                }
            }
        }

        //
        // order 변경
        //
        if (gl.RouteListSortUp == true)
        {
            int[] tmp_order = new int[total_item_num];

            // 임시 인덱스 저장
            for (int i = 0; i < total_item_num; i++)
            {
                tmp_order[i] = gl.ItemOrder[i];
            }

            // 새로운 인덱스 저장
            for (int i = 0; i < total_item_num; i++)
            {
                gl.ItemOrder[i] = total_item_num - tmp_order[i] - 1;
            }

            // 정렬 타입이 출발지 도착지인 경우에 경우에 대한 처리
            if (sort_by == 1)
            {
                for (int i = 0; i < total_item_num; i++)
                {
                    // 다음 출발
                    if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 1)
                    {
                        gl.ItemOrder[i]--;
                    }
                    // 다음 도착
                    else if (gl.Route[gl.CompanyIndex, route[i]].stop_over == 2)
                    {
                        gl.ItemOrder[i]++;
                    }
                }
            }
        }

        int[] tmp_arr = new int[total_item_num];
        for (int i = 0; i < total_item_num; i++)
        {
            tmp_arr[i] = gl.ItemOrder[i];
        }

        gl.SaveRouteListSortBy = gl.RouteListSortBy;
        gl.SaveRouteListSortUp = gl.RouteListSortUp;

        return tmp_arr;
    }

    //
    // 버튼 이벤트
    //
    public void SortItem(int tag)
    {
        gl.PlaySound_SortingButton();

        FrameRouteMarking.SetActive(false);

        // 선택했던 버튼을 또 선택한 경우
        if (gl.RouteListSortBy == tag)
        {
            gl.RouteListSortUp = !gl.RouteListSortUp;
        }

        // 정렬 기준 지정 (오름, 내림 정렬)
        gl.RouteListSortBy = tag;
        scrollView.SetItemOrder(GetOrder(gl.RouteListSortBy));

        // UI 표시
        UpdateView();
    }

    public void Passenger()   // 여객 수송 노선
    {
        gl.PlaySound_ClickButton();

        gl.IsCargo = 0;
        ReInit();
    }

    public void Cargo()   // 화물 수송 노선
    {
        gl.PlaySound_ClickButton();

        gl.IsCargo = 1;
        ReInit();
    }

    public void OnShowRouteListType()
    {
        gl.PlaySound_NextButton();
        show_route_type = !show_route_type;

        if (show_route_type)
        {
            rectImageButtonRouteType.localEulerAngles = new Vector3(0f, 0f, 180f);
            frameSelectRouteType.SetActive(true);
        }
        else
        {
            rectImageButtonRouteType.localEulerAngles = new Vector3(0f, 0f, 0f);
            frameSelectRouteType.SetActive(false);
        }
    }


    //
    //  노선 목록 분류 타입 설정
    //
    public void OnSelectRouteListType(int btn_idx)
    {
        gl.PlaySound_NextButton();

        gl.RouteListType = btn_idx;
        gl.SaveRouteListType = gl.RouteListType;

        show_route_type = false;
        rectImageButtonRouteType.localEulerAngles = new Vector3(0f, 0f, 0f);
        frameSelectRouteType.SetActive(false);

        ReInit();
    }

    public void SetAllRoute()
    {
        gl.PlaySound_OpeningSubMenu();

        GameObject vc = Instantiate(Resources.Load<GameObject>("SubView/RouteList/SetAllRouteVC"));
#if !UNITY_5_5_OR_NEWER
        vc.transform.parent = SceneLoader.GameMainScene.transform;
#else
        vc.transform.SetParent(SceneLoader.GameMainScene.transform);
#endif
        vc = null;

        // Hide Current View
        this.gameObject.SetActive(false);
    }

    public void Back()
    {

        gl.PlaySound_ClosingPage();

        saved_scrollview_start_index = 0;
        saved_scrollview_anchor_position_y = 0f;

        gl.IsRouteListFromAirport = false;
        g.route_list_vc = null;
        GameObject.Destroy(gameObject);
    }

    public void Fare()
    {
        gl.PlaySound_ClickButton();

        fare_type += 1;
        fare_type %= 2;
        PlayerPrefs.SetInt("FARE_TYPE", fare_type);

        UpdateView();
        scrollView.UpdateScrollView();
    }

    public void RestoreScrollViewPosition()
    {
        scrollView.StartMainIdx = saved_scrollview_start_index;
        scrollView.AnchorPositionY = saved_scrollview_anchor_position_y;
        scrollView.UpdateScrollView();
        scrollView.DrawScrollView();
    }

    //
    // UI 갱신 표시
    //
    public void UpdateView()
    {
        if (gl.RouteListType <= (int)Global.RouteListGroup.FAVORITE)
        {
            textRouteType.text = lang_mgr.getString("route_list_type_" + gl.RouteListType);
            imageFavorite.gameObject.SetActive(false);
        }
        else
        {
            textRouteType.text = string.Empty;
            imageFavorite.gameObject.SetActive(true);

            if (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_RED)
            {
                imageFavorite.color = new Color(240.0f / 255.0f, 240.0f / 250.0f, 0.0f / 255.0f);
            }
            else if (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_ORANGE)
            {
                imageFavorite.color = new Color(250.0f / 255.0f, 60.0f / 250.0f, 60.0f / 250.0f);
            }
            else if (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_BLUE)
            {
                imageFavorite.color = new Color(60.0f / 255.0f, 60.0f / 250.0f, 240.0f / 250.0f);
            }
            else if (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_GREEN)
            {
                imageFavorite.color = new Color(0.0f / 255.0f, 255.0f / 250.0f, 65.0f / 255.0f);
            }
            else if (gl.RouteListType == (int)Global.RouteListGroup.FAVORITE_PURPLE)
            {
                imageFavorite.color = new Color(240.0f / 255.0f, 60.0f / 250.0f, 240.0f / 255.0f);
            }
        }

        textRouteNum.text = total_item_num + " Routes";
        if (total_item_num == 0 || gl.CompanyIndex != 0 || gl.IsEndTurn == true)
            SetGui.SetButtonDisable(buttonAllRouteSet);
        else
            SetGui.SetButtonEnable(buttonAllRouteSet);

        for (int i = 0; i < 7; i++)
        {
            buttonSort[i].image.sprite = spriteListTab;
        }

        if (gl.RouteListSortBy > 0)
        {
            buttonSort[gl.RouteListSortBy - 1].image.sprite = spriteListTabDn;
        }

        buttonSort[(int)Global.RouteListSortType.CLASSIFY].transform.Find("Image").GetComponent<Image>().sprite = spriteClassify[gl.IsCargo];

        if (gl.IsCargo == 0)
        {
            buttonPassenger.GetComponent<LeftSideButton>().select();
            buttonCargo.GetComponent<LeftSideButton>().deselect();

            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_0");
        }
        else
        {
            buttonPassenger.GetComponent<LeftSideButton>().deselect();
            buttonCargo.GetComponent<LeftSideButton>().select();

            textTitle.text = lang_mgr.getString("route_list") + " - " + lang_mgr.getString("cargo_type_1");
        }

        for (int i = 0; i < buttonRouteType.Length; i++)
        {
            SetGui.SetButtonEnable(buttonRouteType[i]);
            buttonRouteType[i].interactable = true;
        }

        buttonRouteType[gl.RouteListType].interactable = false;

        if (gl.OtherUser.is_mna_user && gl.CompanyIndex > 0)
        {
            SetGui.SetButtonDisable(buttonRouteType[(int)Global.RouteListGroup.CODESHARE]);
            SetGui.SetButtonDisable(buttonRouteType[(int)Global.RouteListGroup.NON_CODESHARE]);
        }
    }

    //
    //  response 
    //
    void response(REQUEST request_idx)
    {
        switch (request_idx)
        {
            case REQUEST.CHANGE_FAVORITE:

                gl.Route[gl.CompanyIndex, gl.SelectedRoute].favorite = set_favorite;
                if (set_favorite > 0)
                {
                    FrameRouteMarking.SetActive(false);
                }

                scrollView.UpdateScrollView();
                break;
        }
    }
}
