using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

/// <summary>
/// The flat map of the "GameMain_2D" scene, used when MAP_TYPE is 1 (g.map_mgr_2d). The map
/// picture is MAP_WIDTH x MAP_HEIGHT map units, and a city sits at City.position (x from the left
/// edge, y from the top). The dots, labels, touch marks and route lines are children of the map,
/// which is panned and scaled by MapScale, so a city shows at the pan plus its map point times
/// MapScale. The flat map has no camera to turn, so it is also the scene's camera manager: moving
/// to a city pans the map onto it and zooms in.
/// </summary>
public class MapManager2D : MonoBehaviour, IMapManager, ICameraManager
{
    private const float MAP_WIDTH = 2048f;
    private const float MAP_HEIGHT = 1024f;

    private const float SCALE_NEAR = 2.0f;
    private const float SCALE_FAR = 1.0f;
    private const float MOVE_SECONDS = 0.5f;

    private const float USER_LINE_WIDTH = 2.0f;
    private const float OTHER_LINE_WIDTH = 1.5f;
    private const float TEMP_LINE_WIDTH = 4.0f;

    private const int SEGMENT_NUM = 15;
    private const int label_num = 80;
    private const int LINE_TOTAL_MAX = 4000;

    public float MapScale = 1f;

    /// <summary>By symbol type: 0 branch, 1 plain, 2 owned airport, 3 selected, 4 hub.</summary>
    public Sprite[] dot_sprite;
    public Material[] line_material;

    public RectTransform[] city_touch_mark;
    public Transform trUserLineContainer;
    public Transform trOtherUserLineContainer;
    public Transform trCityRouteLineContainer;
    public Transform trOtherCityRouteLineContainer;

    [HideInInspector]
    public Image[] cities;

    [HideInInspector]
    public LabelPointer[] labels;

    private PlanetManager _pmgr;
    private Global gl;
    private RectTransform rect_tr;
    private Vector2 pan;
    private bool is_moving;

    private List<VectorLine> user_route = new List<VectorLine>();
    private List<VectorLine> other_route = new List<VectorLine>();
    private List<VectorLine> city_touch_route = new List<VectorLine>();
    private List<VectorLine> other_city_touch_route = new List<VectorLine>();
    private List<VectorLine> temp_make_route = new List<VectorLine>();

    private int user_line_count;
    private int other_line_count;
    private int city_touch_line_count;
    private int other_city_touch_line_count;

    private bool draw_city_route;

    private Color USER_PASSENGER_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color USER_CARGO_COLOR = new Color(1.0f, 1.0f, 0.0f, 1.0f);
    private Color OTHER_PASSENGER_COLOR = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    private Color OTHER_CARGO_COLOR = new Color(0.5f, 0.5f, 0.0f, 1.0f);

    private enum LINE_CATEGORY
    {
        USER_ROUTE,
        OTHER_ROUTE,
        CITY_USER_ROUTE,
        CITY_OTHER_ROUTE,
        TEMP_MAKE_ROUTE
    };

    public void Setup(PlanetManager _pmgr)
    {
        SceneLoader.Mmgr = this;
        SceneLoader.Cmgr = this;
        g.map_mgr_2d = this;
        this._pmgr = _pmgr;
        this.gl = SceneLoader.gl;
        this.rect_tr = (RectTransform)this.transform;

        ChangeEarthSetting(PlayerPrefs.GetInt("NIGHT_BLEND", 1));
    }

    /// <summary>
    /// The night blend is the lighting of the globe; the flat map has no sun and is shown lit
    /// evenly in either setting.
    /// </summary>
    public void ChangeEarthSetting(int night_blend)
    {
    }

    public void InitCity()
    {
        GameObject dot_prefab = Resources.Load<GameObject>("Prefabs/GameMain/dot2D");
        GameObject label_prefab = Resources.Load<GameObject>("Prefabs/GameMain/Text");

        this.cities = new Image[Global.CityNum];
        this.labels = new LabelPointer[label_num];

        for (int idx = 0; idx < labels.Length; idx++)
        {
            GameObject label = Instantiate(label_prefab, this.rect_tr, false);
            labels[idx] = label.GetComponent<LabelPointer>();
            label.SetActive(false);
        }

        ChangeCityLabelSize(gl.CityLabelSize);

        for (int idx = 0; idx < cities.Length; idx++)
        {
            GameObject city = Instantiate(dot_prefab, this.rect_tr, false);
            city.name = idx.ToString();
            cities[idx] = city.GetComponent<Image>();
            cities[idx].rectTransform.anchoredPosition = MapPoint(idx);
        }

        if (gl.IsGamePlaying)
        {
            UpdateSelectableCitySymbol();
            UpdateAllCitySymbol();

            MoveToCity(gl.MainCity[0], false);

            InitRoute();
        }
    }

    /// <summary>The city's point on the map picture, from its centre, y up.</summary>
    private Vector2 MapPoint(int idx)
    {
        return new Vector2(gl.City[idx].position[0] - MAP_WIDTH / 2, MAP_HEIGHT / 2 - gl.City[idx].position[1]);
    }

    /// <summary>Where the city shows on the screen, from the screen's centre.</summary>
    public Vector3 GetCityPosition(int idx)
    {
        return pan + MapPoint(idx) * MapScale;
    }

    //---------------------------------------------------------------- the map as the camera
    public void SetIsMoving(bool is_moving)
    {
        this.is_moving = is_moving;
    }

    public bool GetIsMoving()
    {
        return is_moving;
    }

    public void ZoomOut()
    {
        SetView(Vector2.zero, SCALE_FAR);
        SetCityLabel();
    }

    /// <summary>Zooms in and pans the map so the city is at the centre of the screen.</summary>
    public void MoveToCity(int city_idx, bool animate)
    {
        Vector2 target = -MapPoint(city_idx) * SCALE_NEAR;
        if (!animate)
        {
            SetView(target, SCALE_NEAR);
            SetCityLabel();
            return;
        }
        is_moving = true;
        Vector2 from = pan;
        float from_scale = MapScale;
        DOTween.To(() => 0f, t => SetView(Vector2.Lerp(from, target, t), Mathf.Lerp(from_scale, SCALE_NEAR, t)), 1f, MOVE_SECONDS).OnComplete(() =>
        {
            is_moving = false;
            SetCityLabel();
        });
    }

    private void SetView(Vector2 pan, float scale)
    {
        this.pan = pan;
        this.MapScale = scale;
        this.rect_tr.anchoredPosition = pan;
        this.rect_tr.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// Labels the company's cities (where it holds slots) that are on the screen. The labels keep
    /// their size while the map is scaled.
    /// </summary>
    public void SetCityLabel()
    {
        if (this.labels == null || gl == null)
        {
            return;
        }
        int used = 0;
        for (int i = 0; i < cities.Length && used < labels.Length && gl.IsGamePlaying; i++)
        {
            Vector3 pos = GetCityPosition(i);
            if (gl.City[i].exist == 0 || gl.UserAirport[gl.CompanyIndex, i].owned_slot <= 0
                || Mathf.Abs(pos.x) > Screen.width / 2 || Mathf.Abs(pos.y) > Screen.height / 2)
            {
                continue;
            }
            LabelPointer label = labels[used++];
            label.gameObject.SetActive(true);
            label.rectTr.anchoredPosition = MapPoint(i);
            label.rectTr.localScale = Vector3.one / MapScale;
            label.cityName.text = gl.City[i].name;
            label.airportSlot.text = string.Format("{0}/{1}", gl.UserAirport[gl.CompanyIndex, i].used_slot, gl.UserAirport[gl.CompanyIndex, i].owned_slot);
        }
        for (int i = used; i < labels.Length; i++)
        {
            labels[i].gameObject.SetActive(false);
        }
    }

    //---------------------------------------------------------------- route lines
    private void InitRoute()
    {
        // ShowCargoRoute 0 shows passenger routes and 1 cargo routes; at 2 no line is built.
        if (gl.ShowCargoRoute >= 2) return;

        InitUserRoute();

        if (gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0)
        {
            InitOtherRoute();
        }

        SetVisibleLine();
    }

    private Color RouteColor(bool user)
    {
        if (gl.ShowCargoRoute == 0)
            return user ? USER_PASSENGER_COLOR : OTHER_PASSENGER_COLOR;
        if (gl.ShowCargoRoute == 1)
            return user ? USER_CARGO_COLOR : OTHER_CARGO_COLOR;
        return Color.black;
    }

    private void InitUserRoute()
    {
        int company = gl.CompanyIndex;
        for (int i = 0; i < gl.RouteNum[company]; i++)
        {
            if (this.user_line_count >= 2000) break;

            if (gl.Route[company, i].classify == gl.ShowCargoRoute && gl.Route[company, i].cs != 1)
            {
                InitCurve(this.user_route, RouteColor(true), gl.Route[company, i].city[0], gl.Route[company, i].city[1], LINE_CATEGORY.USER_ROUTE);
            }
        }
        DrawLines(this.user_route, this.trUserLineContainer);
    }

    /// <summary>Every city pair some company flies, each pair once, within the line budget.</summary>
    private void InitOtherRoute()
    {
        for (int i = 0; i < cities.Length - 1; i++)
        {
            for (int j = i + 1; j < cities.Length; j++)
            {
                if (gl.RouteSum[i, j].company_num[gl.ShowCargoRoute] > 0)
                {
                    InitCurve(this.other_route, RouteColor(false), i, j, LINE_CATEGORY.OTHER_ROUTE);
                }
                if (this.other_line_count + this.user_line_count >= LINE_TOTAL_MAX) break;
            }
            if (this.other_line_count + this.user_line_count >= LINE_TOTAL_MAX) break;
        }
        DrawLines(this.other_route, this.trOtherUserLineContainer);
    }

    private void DrawLines(List<VectorLine> lines, Transform container)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].Draw();
            lines[i].rectTransform.SetParent(container, false);
        }
    }

    /// <summary>
    /// Adds the curve between two cities to the category's last line; a line holds 200 curves of
    /// SEGMENT_NUM discrete segments. The curve bows toward the nearer pole, as a great circle
    /// does on a flat map.
    /// </summary>
    private void InitCurve(List<VectorLine> line, Color line_color, int index_0, int index_1, LINE_CATEGORY line_category)
    {
        float width = OTHER_LINE_WIDTH;
        int line_type = 1;
        int temp_index = 0;
        switch (line_category)
        {
            case LINE_CATEGORY.USER_ROUTE:
                temp_index = user_line_count++;
                width = USER_LINE_WIDTH;
                line_type = 0;
                break;
            case LINE_CATEGORY.OTHER_ROUTE:
                temp_index = other_line_count++;
                break;
            case LINE_CATEGORY.CITY_USER_ROUTE:
                temp_index = city_touch_line_count++;
                width = USER_LINE_WIDTH;
                line_type = 0;
                break;
            case LINE_CATEGORY.CITY_OTHER_ROUTE:
                temp_index = other_city_touch_line_count++;
                break;
            case LINE_CATEGORY.TEMP_MAKE_ROUTE:
                width = TEMP_LINE_WIDTH;
                line_type = 0;
                break;
        }
        temp_index %= 200;

        if (temp_index == 0)
        {
            VectorLine vline = new VectorLine(line_category.ToString(), new List<Vector2>(6000), width, LineType.Discrete);
            vline.material = line_material[line_type];
            vline.SetColor(line_color);
            line.Add(vline);
        }

        Vector2 p0 = MapPoint(index_0);
        Vector2 p1 = MapPoint(index_1);
        Vector2 d = p1 - p0;
        Vector2 normal = new Vector2(-d.y, d.x).normalized;
        if (normal.y * (p0.y + p1.y) < 0)
        {
            normal = -normal;
        }
        Vector2 bow = normal * d.magnitude * 0.15f;

        line[line.Count - 1].MakeCurve(p0, p0 + d / 3 + bow, p1, p0 + d * 2 / 3 + bow, SEGMENT_NUM, 30 * temp_index);
    }

    /// <summary>
    /// With all routes shown, the rival lines are built the first time they show and destroyed
    /// when they are hidden.
    /// </summary>
    public void SetVisibleLine()
    {
        if (gl == null) return;

        bool other = gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0;
        if (this.draw_city_route)
        {
            this.trOtherCityRouteLineContainer.gameObject.SetActive(other);
            return;
        }
        if (other)
        {
            if (this.other_route.Count == 0 && gl.ShowCargoRoute < 2)
            {
                InitOtherRoute();
            }
        }
        else if (this.other_route.Count > 0)
        {
            VectorLine.Destroy(this.other_route);
            this.other_route.Clear();
            this.other_line_count = 0;
        }
        this.trOtherUserLineContainer.gameObject.SetActive(other);
    }

    public void ReDrawLine()
    {
        VectorLine.Destroy(this.user_route);
        this.user_route.Clear();
        VectorLine.Destroy(this.other_route);
        this.other_route.Clear();
        VectorLine.Destroy(this.city_touch_route);
        this.city_touch_route.Clear();
        VectorLine.Destroy(this.other_city_touch_route);
        this.other_city_touch_route.Clear();

        user_line_count = 0;
        other_line_count = 0;
        city_touch_line_count = 0;
        other_city_touch_line_count = 0;
        InitRoute();

        // A city view is rebuilt for the city in focus: the selected one, or a route's start.
        if (this.draw_city_route)
        {
            ShowCityRoute(this._pmgr.StartRoute == -1 ? gl.SelectedCity : this._pmgr.StartRoute);
        }
    }

    public void ReDrawWidth()
    {
        StartCoroutine(this.ReDrawWidth_Coroutine());
    }

    /// <summary>One frame is yielded after each line to spread the redraw.</summary>
    private IEnumerator ReDrawWidth_Coroutine()
    {
        List<VectorLine>[] lists = { user_route, other_route, city_touch_route, other_city_touch_route };
        float[] widths = { USER_LINE_WIDTH, OTHER_LINE_WIDTH, USER_LINE_WIDTH, OTHER_LINE_WIDTH };
        for (int k = 0; k < lists.Length; k++)
        {
            for (int i = 0; i < lists[k].Count; i++)
            {
                lists[k][i].SetWidth(widths[k]);
                lists[k][i].Draw();
                yield return null;
            }
        }
        for (int i = 0; i < temp_make_route.Count; i++)
        {
            temp_make_route[i].SetWidth(TEMP_LINE_WIDTH);
            temp_make_route[i].Draw();
        }
    }

    public void ShowTempRouteLine(bool visible)
    {
        VectorLine.Destroy(this.temp_make_route);
        this.temp_make_route.Clear();

        if (visible)
        {
            InitCurve(temp_make_route, new Color(1, 1, 0, 1), this._pmgr.StartRoute, this._pmgr.EndRoute, LINE_CATEGORY.TEMP_MAKE_ROUTE);
            DrawLines(temp_make_route, this.trCityRouteLineContainer);
        }
    }

    /// <summary>Index 0 is the start-to-end leg and index 1 the stop-over leg, which is replaced.</summary>
    public void ShowStopOverTempRouteLine(bool visible)
    {
        if (this.temp_make_route.Count > 1)
        {
            Destroy(this.temp_make_route[1].rectTransform.gameObject);
            this.temp_make_route.RemoveAt(1);
        }

        if (visible)
        {
            InitCurve(temp_make_route, new Color(1, 1, 0, 1), this._pmgr.EndRoute, this._pmgr.SoRoute, LINE_CATEGORY.TEMP_MAKE_ROUTE);
            DrawLines(temp_make_route, this.trCityRouteLineContainer);
        }
    }

    /// <summary>The new routes join the user lines, once the make-route previews are cleared.</summary>
    public void AddUserRouteLine(List<int> route_ary_idx)
    {
        if (gl == null || route_ary_idx == null || route_ary_idx.Count <= 0) return;
        if (gl.Route[0, route_ary_idx[0]].classify != gl.ShowCargoRoute) return;

        ShowStopOverTempRouteLine(false);
        ShowTempRouteLine(false);

        for (int i = 0; i < route_ary_idx.Count; i++)
        {
            InitCurve(this.user_route, RouteColor(true), gl.Route[0, route_ary_idx[i]].city[0], gl.Route[0, route_ary_idx[i]].city[1], LINE_CATEGORY.USER_ROUTE);
        }
        DrawLines(this.user_route, this.trUserLineContainer);
    }

    /// <summary>Shows only the routes of one city: the company's and, when shown, everyone's.</summary>
    public void ShowCityRoute(int idx)
    {
        if (gl == null) return;

        this.draw_city_route = true;

        this.trOtherUserLineContainer.gameObject.SetActive(false);
        this.trUserLineContainer.gameObject.SetActive(false);
        this.trOtherCityRouteLineContainer.gameObject.SetActive(gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0);

        VectorLine.Destroy(this.city_touch_route);
        this.city_touch_route.Clear();
        city_touch_line_count = 0;
        VectorLine.Destroy(this.other_city_touch_route);
        this.other_city_touch_route.Clear();
        other_city_touch_line_count = 0;

        if (gl.ShowCargoRoute >= 2) return;

        int company = gl.CompanyIndex;
        for (int i = 0; i < gl.RouteNum[company]; i++)
        {
            if (gl.Route[company, i].city[0] != idx && gl.Route[company, i].city[1] != idx) continue;
            if (gl.Route[company, i].classify == gl.ShowCargoRoute && gl.Route[company, i].cs != 1)
            {
                InitCurve(this.city_touch_route, RouteColor(true), gl.Route[company, i].city[0], gl.Route[company, i].city[1], LINE_CATEGORY.CITY_USER_ROUTE);
            }
        }
        DrawLines(this.city_touch_route, this.trCityRouteLineContainer);

        // RouteSum keeps the lower index first.
        for (int i = 0; i < cities.Length; i++)
        {
            if (i == idx) continue;
            int a = Mathf.Min(i, idx), b = Mathf.Max(i, idx);
            if (gl.RouteSum[a, b].company_num[gl.ShowCargoRoute] > 0)
            {
                InitCurve(this.other_city_touch_route, RouteColor(false), idx, i, LINE_CATEGORY.CITY_OTHER_ROUTE);
            }
        }
        DrawLines(this.other_city_touch_route, this.trOtherCityRouteLineContainer);
    }

    /// <summary>Back to all routes: the selection, the city lines, the previews and marks go.</summary>
    public void ClearCityRoute()
    {
        if (gl == null) return;

        this.draw_city_route = false;

        gl.SelectedCity = -1;

        this._pmgr.StartRoute = -1;
        this._pmgr.StartAirportIdx = -1;
        this._pmgr.EndRoute = -1;
        this._pmgr.EndAirportIdx = -1;
        this._pmgr.SoRoute = -1;
        this._pmgr.SoAirportIdx = -1;

        VectorLine.Destroy(this.city_touch_route);
        this.city_touch_route.Clear();
        city_touch_line_count = 0;
        VectorLine.Destroy(this.other_city_touch_route);
        this.other_city_touch_route.Clear();
        other_city_touch_line_count = 0;
        VectorLine.Destroy(this.temp_make_route);
        this.temp_make_route.Clear();

        for (int i = 0; i < this.city_touch_mark.Length; i++)
        {
            this.city_touch_mark[i].gameObject.SetActive(false);
        }

        this.SetVisibleLine();
        this.trUserLineContainer.gameObject.SetActive(true);
    }

    //---------------------------------------------------------------- city symbols
    public void SetCityTouchMark(int idx, bool visible, int city_idx)
    {
        this.city_touch_mark[idx].gameObject.SetActive(visible);

        if (visible)
        {
            this.city_touch_mark[idx].anchoredPosition = MapPoint(city_idx);
        }
    }

    /// <summary>A new symbol drops any tint the old one had.</summary>
    public void ChangeCitySymbol(int idx, int type)
    {
        cities[idx].sprite = dot_sprite[type];
        cities[idx].color = Color.white;
    }

    public void ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol)
    {
        if (this._pmgr.PastSelectedIdx != current_selected_symbol && this._pmgr.PastSelectedIdx >= 0)
        {
            RestoreColor(this._pmgr.PastSelectedIdx);
        }

        ChangeCitySymbol(selected_symbol, 3);
    }

    /// <summary>Branch first, then owned airport, then hub, then plain; red when no slot is free.</summary>
    public void RestoreColor(int idx)
    {
        if (gl.UserCity[gl.CompanyIndex, idx].branch > 0)
        {
            ChangeCitySymbol(idx, 0);
        }
        else if (gl.AirportInfo[idx].own == gl.CompanyIndex + 1)
        {
            ChangeCitySymbol(idx, 2);
        }
        else if (gl.City[idx].hub > 0)
        {
            ChangeCitySymbol(idx, 4);
        }
        else
        {
            ChangeCitySymbol(idx, 1);
        }

        if (gl.AirportInfo[idx].total_slot <= gl.AirportInfo[idx].used_slot)
        {
            cities[idx].color = gl.Red;
        }
    }

    public void UpdateAllCitySymbol()
    {
        if (gl == null) return;

        for (int i = 0; i < cities.Length; i++)
        {
            RestoreColor(i);
        }
    }

    public void UpdateSelectableCitySymbol()
    {
        for (int i = 0; i < cities.Length; i++)
        {
            cities[i].gameObject.SetActive(gl.CitySelection[i] != 0);
        }
    }

    public void UpdateHubCitySymbol()
    {
        for (int i = 0; i < cities.Length; i++)
        {
            cities[i].gameObject.SetActive(gl.City[i].exist != 0 && gl.CitySelection[i] != 0);
        }
    }

    public void StartleCitySymbolAnimation(int idx)
    {
        cities[idx].rectTransform.localScale = Vector3.one;
        StartCoroutine(this.StartleCitySymbol(cities[idx].rectTransform));
    }

    /// <summary>A three-frame pulse: +0.1, +0.2, +0.1, then the plain size.</summary>
    private IEnumerator StartleCitySymbol(Transform city_transform)
    {
        city_transform.localScale = Vector3.one + Vector3.one / 10f;
        yield return null;
        city_transform.localScale = Vector3.one + Vector3.one / 5f;
        yield return null;
        city_transform.localScale = Vector3.one + Vector3.one / 10f;
        yield return null;
        city_transform.localScale = Vector3.one;
    }

    /// <summary>City names at the size, slots 4 smaller; names 2 smaller outside English and Chinese.</summary>
    public void ChangeCityLabelSize(int size)
    {
        int size_left = size;
        int size_right = size - 4;

        if (gl.Language != Language.ENGLISH && gl.Language != Language.CHINESE_SIMPLYFIED && gl.Language != Language.CHINESE_TRADITIONAL)
        {
            size_left -= 2;
        }

        for (int i = 0; i < this.labels.Length; i++)
        {
            this.labels[i].cityName.fontSize = size_left;
            this.labels[i].airportSlot.fontSize = size_right;
        }
    }
}
