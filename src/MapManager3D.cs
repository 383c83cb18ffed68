/*
 * Builds and maintains the 3D globe's city dots, labels and route arcs. Setup must run first: it
 * caches the globe radius and shared game state, which InitCity then uses to place one dot per
 * city on the sphere and, during play, to build route lines through InitRoute. Every arc is made
 * by InitCurve, which packs up to 200 Bézier curves into each Vectrosity VectorLine and advances a
 * per-category counter; the Show, Clear and ReDraw methods destroy and rebuild those lists. A draw
 * mode switches between showing all routes and only the routes touching one city, by toggling the
 * container transforms that parent the lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using DG.Tweening;


public class MapManager3D : MonoBehaviour, IMapManager {
    
    /// <summary>
    /// Widths applied by ReDrawWidth; InitCurve picks its own width per line category when a
    /// VectorLine is first created.
    /// </summary>
    private const float USER_LINE_WIDTH = 2.0f;
    private const float OTHER_LINE_WIDTH = 1.5f;
    private const float TEMP_LINE_WIDTH = 4.0f;

    /// <summary>
    /// Bézier segments per curve; a discrete line stores two points per segment, so each curve
    /// fills 30 points of its VectorLine.
    /// </summary>
    private const int SEGMENT_NUM = 15;

    /// <summary>
    /// Size of the label pool created in InitCity, exposed through LabelNum.
    /// </summary>
    private const int label_num = 80;

    /// <summary>
    /// Offsets along a dot's local z axis: arc endpoints are lifted by LINE_HEIGHT, and each dot is
    /// pushed back by CITY_DOT_HEIGHT after it is oriented.
    /// </summary>
    private const float LINE_HEIGHT = 0.008f;
    private const float CITY_DOT_HEIGHT = -0.005f;
    
    public Mesh[] dot_mesh;
    public Material[] dot_material;
    public Material[] line_material;

    /// <summary>
    /// Marker sprites indexed by slot in SetCityTouchMark; ClearCityRoute hides all of them.
    /// </summary>
    public RectTransform[] city_touch_mark;
    public Transform trUserLineContainer;
    public Transform trOtherUserLineContainer;
    public Transform trCityRouteLineContainer;
    public Transform trOtherCityRouteLineContainer;
    public Canvas label_canvas;

    [HideInInspector]
    public CityDotPointer3D[] cities;

    [HideInInspector]
    public LabelPointer[] labels;

    private PlanetManager _pmgr;
    private Global gl;
    private Transform tr;


    /// <summary>
    /// One list per LINE_CATEGORY; each VectorLine in a list holds up to 200 curves, so a list
    /// usually has far fewer entries than the routes it shows.
    /// </summary>
    private List<VectorLine> user_route;
    private List<VectorLine> other_route;
    private List<VectorLine> city_touch_route;
    private List<VectorLine> other_city_touch_route;
    private List<VectorLine> temp_make_route;

    private DRAW_LINE_MODE draw_line_mode;

    private MAKE_ROUTE_MODE make_route_mode;

    /// <summary>
    /// These count curves, not VectorLines; InitCurve uses them to decide when a new VectorLine is
    /// needed and where the next curve is written, so they must be reset whenever the matching list
    /// is cleared.
    /// </summary>
    private int user_line_count;
    private int other_line_count;
    private int city_touch_line_count;
    private int other_city_touch_line_count;

    private Color USER_PASSENGER_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color USER_CARGO_COLOR = new Color(1.0f, 1.0f, 0.0f, 1.0f);
    private Color OTHER_PASSENGER_COLOR = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    private Color OTHER_CARGO_COLOR = new Color(0.5f, 0.5f, 0.0f, 1.0f);


    /// <summary>
    /// Not const because InitRoute lowers it to 2000 on devices reporting under 520 MB of memory;
    /// it caps user plus other curves together.
    /// </summary>
    private int LINE_TOTAL_MAX = 4000;

    /// <summary>
    /// Base dot scale; the startle animation adds to it and always returns to it.
    /// </summary>
    private Vector3 CITY_SCALE = new Vector3(2.25f, 2.25f, 3.15f);

    private float earth_radius;

    private enum DRAW_LINE_MODE
    {
        DRAW_ALL_ROUTE,
        DRAW_SELECTED_CITY_ROUTE
    };

    /// <summary>
    /// Chooses the width, the material and which counter InitCurve advances; TEMP_MAKE_ROUTE has no
    /// counter.
    /// </summary>
    private enum LINE_CATEGORY {
        USER_ROUTE,
        OTHER_ROUTE,
        CITY_USER_ROUTE,
        CITY_OTHER_ROUTE,
        TEMP_MAKE_ROUTE
    };

    private enum MAKE_ROUTE_MODE {
        MAKE_NORMAL_ROUTE,
        MAKE_STOP_OVER_ROUTE
    };

    public int LabelNum {
        get {
            return MapManager3D.label_num;
        }
    }

    /// <summary>
    /// Must run before InitCity: MarkCitySymbol needs gl and earth_radius, and every route method
    /// needs the lists created here.
    /// </summary>
    public void Setup(PlanetManager _pmgr)
    {
        SceneLoader.Mmgr = this;
        this._pmgr = _pmgr;
        this.gl = SceneLoader.gl;

        this.tr = this.transform;

        this.user_route = new List<VectorLine>();
        this.other_route = new List<VectorLine>();
        this.city_touch_route = new List<VectorLine>();
        this.other_city_touch_route = new List<VectorLine>();
        this.temp_make_route = new List<VectorLine>();

        // The SphereCollider radius is the globe radius used for city placement and arc heights.
        this.earth_radius = GetComponent<SphereCollider>().radius;

        // The stored preference defaults to 1, which selects the sun light.
        int night_blend = PlayerPrefs.GetInt("NIGHT_BLEND", 1);
        ChangeEarthSetting(night_blend);
      
    }
    public Light front_light;
    public Light sun_light;

    /// <summary>
    /// A value of 1 lights the globe with the sun light; any other value switches to the front
    /// light.
    /// </summary>
    public void ChangeEarthSetting(int night_blend)
    {
        if (night_blend == 1)
        {
            front_light.enabled = false;
            sun_light.enabled = true;
        }
        else
        {
            front_light.enabled = true;
            sun_light.enabled = false;
        }
    }

    public void InitCity() {

        GameObject dot_prefab = (GameObject)Resources.Load("Prefabs/GameMain/dot");
        GameObject label_prefab = (GameObject)Resources.Load("Prefabs/GameMain/Text");

        // On devices reporting under 520 MB, the outlines are turned off on the loaded prefab
        // before any label is instantiated, so every label copy starts without them.
        if(SystemInfo.systemMemorySize < 520)
        {
            LabelPointer lp = label_prefab.GetComponent<LabelPointer>();
            lp.cityName.GetComponent<UnityEngine.UI.Outline>().enabled = false;
            lp.airportSlot.GetComponent<UnityEngine.UI.Outline>().enabled = false;
        }

        this.cities = new CityDotPointer3D[Global.CityNum];
        this.labels = new LabelPointer[LabelNum];

        for (int idx = 0; idx < labels.Length; idx++)
        {
            GameObject label = Instantiate(label_prefab);
            labels[idx] = label.GetComponent<LabelPointer>();
            // Labels are only pooled here, parented to the label canvas at a tiny scale; their
            // font sizes come from the saved setting on the next call.
            labels[idx].rectTr.SetParent(label_canvas.transform);
            labels[idx].rectTr.localScale = new Vector3(0.0009f, 0.0009f, 0.0015f);
        }

        ChangeCityLabelSize(gl.CityLabelSize);

        // Each dot is named by its city index and placed as a child of the globe.
        for (int idx = 0; idx < cities.Length; idx++)
        {
            GameObject city = Instantiate(dot_prefab);
            cities[idx] = city.GetComponent<CityDotPointer3D>();
            cities[idx].name = idx.ToString();
            cities[idx].tr.SetParent(tr);
            cities[idx].tr.localScale = CITY_SCALE;
            cities[idx].tr.localPosition = MarkCitySymbol(idx);
            // Rotates the dot 90 degrees around world up through the world origin, turning the
            // coordinates from MarkCitySymbol into the globe's orientation.
            cities[idx].tr.RotateAround(Vector3.zero, Vector3.up, 90);

            // The dot looks at the point given by doubling its offset from the globe centre, then
            // moves by CITY_DOT_HEIGHT along its own z axis; InitCurve relies on that local z axis
            // when it lifts arc endpoints.
            Vector3 city_direction = cities[idx].tr.position - tr.position;
            city_direction *= 2;
            cities[idx].tr.LookAt(city_direction, Vector3.up);
            cities[idx].tr.Translate(0, 0, CITY_DOT_HEIGHT, Space.Self);
        }

        // Symbols, the camera target and routes are only set up while a game is running, so
        // InitCity alone leaves plain dots.
        if (gl.IsGamePlaying)
        {
            UpdateSelectableCitySymbol();
            UpdateAllCitySymbol();

            SceneLoader.Cmgr.MoveToCity(gl.MainCity[0], false);

            InitRoute();
        }
    }

    /// <summary>
    /// Converts the city's stored longitude (location[0]) and latitude (location[1]), both in
    /// radians, to a point on a sphere of earth_radius. The sin(latitude) term goes into the z
    /// component and the longitude sine into y; e.g. latitude 0, longitude 0 gives (-r, 0, 0), and
    /// latitude π/2 gives about (0, 0, r). Without gl the dot stays at the centre.
    /// </summary>
    private Vector3 MarkCitySymbol(int idx)
    {
        Vector3 city_position;

        if (this.gl != null)
        {
            float latitude_in_radian = this.gl.City[idx].location[1];
            float longitude_in_radian = this.gl.City[idx].location[0];

            float x_fixed = -this.earth_radius * Mathf.Cos(latitude_in_radian) * Mathf.Cos(longitude_in_radian);
            float z_fixed = this.earth_radius * Mathf.Cos(latitude_in_radian) * Mathf.Sin(longitude_in_radian);
            float y_fixed = this.earth_radius * Mathf.Sin(latitude_in_radian);

            city_position = new Vector3(x_fixed, (z_fixed), y_fixed);
        }
        else
        {
            city_position = Vector3.zero;
        }

        return city_position;
    }

    /// <summary>
    /// Sets the camera Vectrosity uses for 3D lines, applies the low-memory cap, then builds user
    /// routes and, when others' routes are enabled or a start airport is chosen, the other routes.
    /// </summary>
    private void InitRoute()
    {
        VectorLine.SetCamera3D(Camera.main);

        if (SystemInfo.systemMemorySize < 520)
        {
            LINE_TOTAL_MAX = 2000;
        }
        
        if (this.gl != null) {
            // A ShowCargoRoute value of 2 or more leaves no routes built and also skips
            // SetVisibleLine.
            if (gl.ShowCargoRoute >= 2) return;

            InitUserRoute();

            if (this.gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0)
            {
                InitOtherRoute(LINE_TOTAL_MAX);
            }
        }

        SetVisibleLine();
    }

    private void InitUserRoute() {
        Color route_color = Color.black;

        if (this.gl.ShowCargoRoute == 0)
            route_color = this.USER_PASSENGER_COLOR;
        else if (this.gl.ShowCargoRoute == 1)
            route_color = this.USER_CARGO_COLOR;

        // Picks the current company's routes whose classify equals the displayed type and whose cs
        // is not 1, stopping once 2000 curves exist.
        for (int i = 0; i < this.gl.RouteNum[this.gl.CompanyIndex]; i++) {

            if (this.user_line_count >= 2000) break;

            if (this.gl.Route[this.gl.CompanyIndex, i].classify == this.gl.ShowCargoRoute && this.gl.Route[this.gl.CompanyIndex, i].cs != 1) {
                InitCurve(this.user_route, route_color, this.gl.Route[this.gl.CompanyIndex, i].city[0], this.gl.Route[this.gl.CompanyIndex, i].city[1], (user_line_count).ToString(), LINE_CATEGORY.USER_ROUTE);
            }
        }


        // Every user VectorLine is redrawn and reparented, not only the new ones.
        for(int i = 0; i < this.user_route.Count; i++)
        {
            user_route[i].Draw3D();
            this.user_route[i].rectTransform.SetParent(this.trUserLineContainer);
        }
    }

    /// <summary>
    /// Draws one arc per city pair i &lt; j that has any company on it for the displayed type. The
    /// budget counts user curves too: with a cap of 4000 and 1500 user curves, at most 2500 other
    /// curves are made.
    /// </summary>
    private void InitOtherRoute(int line_total_max) {
        
        if (this.gl.ShowCargoRoute == 2) return;

        Color route_color = Color.black;
        
        if(this.gl.ShowCargoRoute == 0)
            route_color = this.OTHER_PASSENGER_COLOR;
        else if(this.gl.ShowCargoRoute == 1)
            route_color = this.OTHER_CARGO_COLOR;
        
        for (int i = 0; i < (this.cities.Length - 1); i++) {
            for (int j = i + 1; j < this.cities.Length; j++) {

                if (this.gl.RouteSum[i, j].company_num[this.gl.ShowCargoRoute] > 0) {
                    InitCurve(this.other_route, route_color, i, j, (other_line_count).ToString(), LINE_CATEGORY.OTHER_ROUTE);
                }
                // The check follows each pair, so both loops stop as soon as the combined count
                // reaches the cap.
                if ((this.other_line_count + this.user_line_count) >= line_total_max) break;
            }
            if ((this.other_line_count + this.user_line_count) >= line_total_max) break;
        }

        for(int i = 0; i < this.other_route.Count; i++)
        {
            other_route[i].Draw3D();
            this.other_route[i].rectTransform.SetParent(this.trOtherUserLineContainer);
        }
    }

    /// <summary>
    /// Appends one Bézier arc between two cities to the last VectorLine in the list, starting a new
    /// VectorLine when the category counter is at a multiple of 200. Example: the 201st user curve
    /// sees a count of 200, gets slot 0 and opens a new line; the next gets slot 1 and is written
    /// from point 30.
    /// </summary>
    private void InitCurve(List<VectorLine> line, Color line_color, int index_0, int index_1, string name_tag, LINE_CATEGORY line_category) {
        Vector3[] city_dot_north_position = new Vector3[2];

        // Each dot is shifted out along its local z, its world position read, then shifted back,
        // so the endpoint sits LINE_HEIGHT above the dot and the dot itself ends unchanged.
        this.cities[index_0].tr.Translate(0,0, LINE_HEIGHT, Space.Self);
        city_dot_north_position[0] = this.cities[index_0].tr.position;
        this.cities[index_0].tr.Translate(0,0, -LINE_HEIGHT, Space.Self);
        
        this.cities[index_1].tr.Translate(0,0, LINE_HEIGHT, Space.Self);
        city_dot_north_position[1] = this.cities[index_1].tr.position;
        this.cities[index_1].tr.Translate(0, 0, -LINE_HEIGHT, Space.Self);


        float radius_fixed;

        if(line_category == LINE_CATEGORY.TEMP_MAKE_ROUTE) {
            radius_fixed = TEMP_LINE_WIDTH;
        }
        else if(line_category == LINE_CATEGORY.USER_ROUTE || line_category == LINE_CATEGORY.CITY_USER_ROUTE) {
            radius_fixed = 2.0f;
        }
        else {
            radius_fixed = OTHER_LINE_WIDTH;
        }


        // TEMP_MAKE_ROUTE keeps slot 0, so every temporary arc gets its own VectorLine; the
        // temp-line methods rely on this to find the second leg at index 1.
        int temp_index = 0;
        if(line_category == LINE_CATEGORY.USER_ROUTE) {
            temp_index = user_line_count;
            user_line_count++;
        }
        else if(line_category == LINE_CATEGORY.OTHER_ROUTE) {
            temp_index = other_line_count;
            other_line_count++;
        }
        else if(line_category == LINE_CATEGORY.CITY_USER_ROUTE) {
            temp_index = city_touch_line_count;
            city_touch_line_count++;
        }
        else if(line_category == LINE_CATEGORY.CITY_OTHER_ROUTE) {
            temp_index = other_city_touch_line_count;
            other_city_touch_line_count++;
        }

        temp_index %= 200;

        if(temp_index == 0) {
            int line_type;
            // Room for 6000 points is 200 curves of 30 points each, which is why slots wrap at
            // 200.
            VectorLine temp_vline = new VectorLine(name_tag, new List<Vector3>(6000), radius_fixed, LineType.Discrete);
            temp_vline.layer = 0;


            // Own and temporary routes use line_material[0]; other companies' routes use
            // line_material[1].
            if(line_category == LINE_CATEGORY.USER_ROUTE || line_category == LINE_CATEGORY.CITY_USER_ROUTE || line_category == LINE_CATEGORY.TEMP_MAKE_ROUTE)
                line_type = 0;
            else
                line_type = 1;
            
            temp_vline.material = line_material[line_type];
            
            temp_vline.SetColor(line_color);
            line.Add(temp_vline);
        }

        // The control-point distance grows with separation: an angle of 0° gives h (0.976 of the
        // radius), and 180° gives 1.7h − 0.7h·cos(85.7°) ≈ 1.65h, so distant pairs arc higher.
        float h = 0.976f * this.earth_radius;
        float angle = Vector3.Angle(city_dot_north_position[0], city_dot_north_position[1]);
        float magnification = 1.7f * h - 0.7f * h * Mathf.Cos(angle * Mathf.Deg2Rad / 2.1f);
        
        Vector3 curve_direction0 = city_dot_north_position[0] - this.tr.position;
        Vector3 curve_direction1 = city_dot_north_position[1] - this.tr.position;
        // The cross product gives the great-circle plane; each endpoint direction is turned a
        // third of the angle within it to make the control directions.
        Vector3 rotation_axis = Vector3.Cross(curve_direction0, curve_direction1);

        Vector3 between_1 = 
            Quaternion.AngleAxis(angle / 3, rotation_axis) * curve_direction0;
        Vector3 between_0 = 
            Quaternion.AngleAxis(-angle / 3, rotation_axis) * curve_direction1;

        Vector3 another_between_1 = 
            Quaternion.AngleAxis(-angle / 3, rotation_axis) * curve_direction0;
        Vector3 another_between_0 = 
            Quaternion.AngleAxis(angle / 3, rotation_axis) * curve_direction1;

        // The axis sign depends on argument order, so both turn directions are tried and the one
        // that brings the first endpoint closer to the second is kept, bending both controls
        // toward each other.
        if(Vector3.Distance(between_1, curve_direction1) < 
            Vector3.Distance(another_between_1, curve_direction1)) 
        {
            curve_direction0 = between_1;
            curve_direction1 = between_0;
        }
        else {
            curve_direction0 = another_between_1;
            curve_direction1 = another_between_0;
        }

        curve_direction0.Normalize();
        curve_direction1.Normalize();

        // Control points are magnification times unit directions measured from the world origin;
        // the curve is written at point index 30 times its slot.
        line[line.Count - 1].MakeCurve(city_dot_north_position[0], magnification * curve_direction0, city_dot_north_position[1], magnification * curve_direction1, SEGMENT_NUM, (30 * temp_index));
    }

    /// <summary>
    /// In all-route mode other routes are built on demand or destroyed with their counter reset; in
    /// selected-city mode only the city container is shown or hidden and nothing is rebuilt.
    /// </summary>
    public void SetVisibleLine() {
        if(this.gl == null) return;

        switch(this.draw_line_mode) {
            case DRAW_LINE_MODE.DRAW_ALL_ROUTE:
                if(this.gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0) {
                    if(this.other_route.Count == 0) {
                        InitOtherRoute(this.LINE_TOTAL_MAX);
                    }
                    this.trOtherUserLineContainer.gameObject.SetActive(true);
                    
                }
                else {
                    if(this.other_route.Count > 0) {
                        VectorLine.Destroy(this.other_route);
                        this.other_route.Clear();
                        this.other_line_count = 0;
                    }
                    this.trOtherUserLineContainer.gameObject.SetActive(false);
                }
                break;

            case DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE:
                if(this.gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0) {
                    this.trOtherCityRouteLineContainer.gameObject.SetActive(true);
                }
                else {
                    this.trOtherCityRouteLineContainer.gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds every list except the temporary one from zero, resetting counters so new curves
    /// start at slot 0; in selected-city mode it then redraws the city view for the selected city
    /// when no start route is set, for the start route in normal mode, and for the end route
    /// otherwise.
    /// </summary>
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

        if(this.draw_line_mode == DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE)
        {
            if(this._pmgr.StartRoute == -1)
            {
                ShowCityRoute(this.gl.SelectedCity);
            }
            else if(this.make_route_mode == MAKE_ROUTE_MODE.MAKE_NORMAL_ROUTE) {
                ShowCityRoute(this._pmgr.StartRoute);
            }
            else
            {
                ShowCityRoute(this._pmgr.EndRoute);
            }
        }
    }

    public void ReDrawWidth() {
        StartCoroutine(this.ReDrawWidth_Coroutine());
    }

    /// <summary>
    /// Resets widths one VectorLine per frame to spread the redraw cost; temporary lines are all
    /// done in the final frame without yielding.
    /// </summary>
    private IEnumerator ReDrawWidth_Coroutine()
    {
        for (int i = 0; i < user_route.Count; i++)
        {
            user_route[i].SetWidth(USER_LINE_WIDTH);
            user_route[i].Draw3D();
            yield return null;
        }

        for(int i = 0; i < other_route.Count; i++) {
            other_route[i].SetWidth(OTHER_LINE_WIDTH);
            other_route[i].Draw3D();
            yield return null;
        }

        for (int i = 0; i < city_touch_route.Count; i++)
        {
            city_touch_route[i].SetWidth(USER_LINE_WIDTH);
            city_touch_route[i].Draw3D();
            yield return null;
        }

        for(int i = 0; i < other_city_touch_route.Count; i++)
        {
            other_city_touch_route[i].SetWidth(OTHER_LINE_WIDTH);
            other_city_touch_route[i].Draw3D();
            yield return null;
        }

        for (int i = 0; i < temp_make_route.Count; i++)
        {
            temp_make_route[i].SetWidth(TEMP_LINE_WIDTH);
            temp_make_route[i].Draw3D();
        }
    }

    /// <summary>
    /// Returns the world position of the city's dot.
    /// </summary>
    public Vector3 GetCityPosition(int idx) {
        if(idx >= cities.Length) {
            Debug.LogError("Out of Bounds Index in GetCityPosition(), Planetmanger.cs");
        }
        return cities[idx].tr.position;
    }

    /// <summary>
    /// Destroys every temporary arc, then, if visible, draws StartRoute to EndRoute; this one
    /// becomes index 0 in temp_make_route.
    /// </summary>
    public void ShowTempRouteLine(bool visible) {
        VectorLine.Destroy(this.temp_make_route);
        this.temp_make_route.Clear();

        if(visible) {
            InitCurve(temp_make_route, new Color(1, 1, 0, 1), this._pmgr.StartRoute, this._pmgr.EndRoute, "Temp_Route", LINE_CATEGORY.TEMP_MAKE_ROUTE);
        
            for(int i = 0; i < temp_make_route.Count; i++)
            {
                temp_make_route[i].Draw3D();
                temp_make_route[i].rectTransform.SetParent(this.trCityRouteLineContainer);
            }
        }
    }

    /// <summary>
    /// Replaces only the second temporary arc, EndRoute to SoRoute, leaving the main leg at index
    /// 0; removal needs more than one entry, so it does nothing until a main leg exists.
    /// </summary>
    public void ShowStopOverTempRouteLine(bool visible) {
        if(this.temp_make_route.Count > 1) {
            Destroy(this.temp_make_route[1].rectTransform.gameObject);
            this.temp_make_route.RemoveAt(1);
        }
        
        if(visible) {
            InitCurve(temp_make_route, new Color(1, 1, 0, 1), this._pmgr.EndRoute, this._pmgr.SoRoute, "Temp_Route", LINE_CATEGORY.TEMP_MAKE_ROUTE);
        
            for(int i = 0; i < temp_make_route.Count; i++)
            {
                temp_make_route[i].Draw3D();
                temp_make_route[i].rectTransform.SetParent(this.trCityRouteLineContainer);
            }
        }
    }

    /// <summary>
    /// Reads routes from row 0 of gl.Route and checks only the first index's classify against the
    /// displayed type; a mismatch adds nothing.
    /// </summary>
    public void AddUserRouteLine(List<int> route_ary_idx) {
        if(this.gl == null || route_ary_idx == null || route_ary_idx.Count <= 0) return;
        if(this.gl.Route[0, route_ary_idx[0]].classify != this.gl.ShowCargoRoute) return;

        // Clears both temporary legs before the permanent arcs are added.
        ShowStopOverTempRouteLine(false);

        ShowTempRouteLine(false);

        Color route_color = Color.black;
        
        if(this.gl.ShowCargoRoute == 0)
            route_color = this.USER_PASSENGER_COLOR;
        else if(this.gl.ShowCargoRoute == 1)
            route_color = this.USER_CARGO_COLOR;
        

        // Continues from the current user_line_count, so new arcs fill the last VectorLine before
        // another is created; this path does not apply the 2000 limit.
        for(int i = 0; i < route_ary_idx.Count; i++) {
            InitCurve(this.user_route, route_color, this.gl.Route[0, route_ary_idx[i]].city[0], this.gl.Route[0, route_ary_idx[i]].city[1], this.user_line_count.ToString(), LINE_CATEGORY.USER_ROUTE);
        }

        for(int i = 0; i < this.user_route.Count; i++) {
            user_route[i].Draw3D();
            this.user_route[i].rectTransform.SetParent(this.trUserLineContainer);
        }
    }

    /// <summary>
    /// Switches to selected-city mode, hides the all-route containers, and rebuilds both city lists
    /// from zero for city idx; with ShowCargoRoute of 2 or more the lists are left empty.
    /// </summary>
    public void ShowCityRoute(int idx) {
        if(this.gl == null) return;

        draw_line_mode = DRAW_LINE_MODE.DRAW_SELECTED_CITY_ROUTE;

        this.trOtherUserLineContainer.gameObject.SetActive(false);
        this.trUserLineContainer.gameObject.SetActive(false);

        if(this.gl.ShowOtherRoute || this._pmgr.StartAirportIdx >= 0) {
            this.trOtherCityRouteLineContainer.gameObject.SetActive(true);
        }
        else {
            this.trOtherCityRouteLineContainer.gameObject.SetActive(false);
        }

        VectorLine.Destroy(this.city_touch_route);
        this.city_touch_route.Clear();
        city_touch_line_count = 0;

        VectorLine.Destroy(this.other_city_touch_route);
        this.other_city_touch_route.Clear();
        other_city_touch_line_count = 0;

        if(this.gl.ShowCargoRoute >= 2) return;

        Color route_color = Color.black;

        if(this.gl.ShowCargoRoute == 0) {
            route_color = this.USER_PASSENGER_COLOR;
        }
        else if(this.gl.ShowCargoRoute == 1) {
            route_color = this.USER_CARGO_COLOR;
        }
        
        for (int i = 0; i < this.gl.RouteNum[this.gl.CompanyIndex]; i++) {
            // Only the current company's routes with idx at either end are drawn, with the same
            // classify and cs rules as InitUserRoute.
            if (this.gl.Route[this.gl.CompanyIndex, i].city[0] != idx && this.gl.Route[this.gl.CompanyIndex, i].city[1] != idx) continue;
            if (this.gl.Route[this.gl.CompanyIndex, i].classify == this.gl.ShowCargoRoute && this.gl.Route[this.gl.CompanyIndex, i].cs != 1) {
                InitCurve(this.city_touch_route, route_color, this.gl.Route[this.gl.CompanyIndex, i].city[0], this.gl.Route[this.gl.CompanyIndex, i].city[1], (city_touch_line_count).ToString(), LINE_CATEGORY.CITY_USER_ROUTE);
            }
        }

        for (int i = 0; i < this.city_touch_route.Count; i++) {
            this.city_touch_route[i].Draw3D();
            this.city_touch_route[i].rectTransform.SetParent(this.trCityRouteLineContainer);
        }

        Color other_city_route_color = Color.black;

        if (this.gl.ShowCargoRoute == 0)
            other_city_route_color = this.OTHER_PASSENGER_COLOR;
        else if (this.gl.ShowCargoRoute == 1)
            other_city_route_color = this.OTHER_CARGO_COLOR;

        // RouteSum is read with the lower index first, so pairs above idx use [idx, i] and pairs
        // below use [i, idx]; e.g. for idx 5 the pair with city 2 comes from RouteSum[2, 5]. No
        // line cap applies here.
        for (int i = idx + 1; i < this.cities.Length; i++) {
            if (this.gl.RouteSum[idx, i].company_num[this.gl.ShowCargoRoute] > 0) {
                InitCurve(this.other_city_touch_route, other_city_route_color, idx, i, (other_city_touch_line_count).ToString(), LINE_CATEGORY.CITY_OTHER_ROUTE);
            }
        }

        for(int i = idx - 1; i >= 0; i--)
        {
            if (this.gl.RouteSum[i, idx].company_num[this.gl.ShowCargoRoute] > 0)
            {
                InitCurve(this.other_city_touch_route, other_city_route_color, idx, i, (other_city_touch_line_count).ToString(), LINE_CATEGORY.CITY_OTHER_ROUTE);
            }
        }

        for(int i = 0; i < this.other_city_touch_route.Count; i++)
        {
            this.other_city_touch_route[i].Draw3D();
            this.other_city_touch_route[i].rectTransform.SetParent(this.trOtherCityRouteLineContainer);
        }
    }

    /// <summary>
    /// Returns to all-route mode and sets the selected city and every start, end and stop-over
    /// field on the planet manager to -1, then destroys city and temporary arcs and hides all touch
    /// marks.
    /// </summary>
    public void ClearCityRoute() {
        if(this.gl == null) return;
            
        this.draw_line_mode = DRAW_LINE_MODE.DRAW_ALL_ROUTE;

        this.gl.SelectedCity = -1;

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

        for(int i = 0; i < this.city_touch_mark.Length; i++) {
            this.city_touch_mark[i].gameObject.SetActive(false);
        }

        // Restores the other-route container to match the current settings before the user
        // container is shown again.
        this.SetVisibleLine();
        this.trUserLineContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// idx selects the marker slot and city_idx the city; the marker is only moved when shown.
    /// </summary>
    public void SetCityTouchMark(int idx, bool visible, int city_idx)
    {
        this.city_touch_mark[idx].gameObject.SetActive(visible);

        if (visible)
        {
            this.city_touch_mark[idx].position = this.cities[city_idx].tr.position;
            SetSpriteRotation(this.city_touch_mark[idx], city_idx);

            // After copying the dot's position and rotation, the marker is nudged along its own z
            // axis so it sits apart from the dot.
            this.city_touch_mark[idx].Translate(0f, 0f, -0.0026f, Space.Self);
        }
    }

    /// <summary>
    /// Copies the dot's rotation and turns it 180 degrees about its own y axis so the sprite faces
    /// the other way from the dot.
    /// </summary>
    private void SetSpriteRotation(RectTransform a, int idx)
    {
        a.rotation = this.cities[idx].tr.rotation;
        a.Rotate(0f, 180f, 0f, Space.Self);

    }

    /// <summary>
    /// type indexes both dot_material and dot_mesh, so the two arrays must stay in the same order;
    /// 3 marks the selected city.
    /// </summary>
    public void ChangeCitySymbol(int idx, int type) {
        cities[idx]._renderer.material = dot_material[type];
        cities[idx].mesh_filter.mesh = dot_mesh[type];
    }

    /// <summary>
    /// The previous selection is restored unless it equals current_selected_symbol or is negative;
    /// the new one then gets symbol 3.
    /// </summary>
    public void ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol) {
        if(this._pmgr.PastSelectedIdx != current_selected_symbol && this._pmgr.PastSelectedIdx >= 0) {
            RestoreColor(this._pmgr.PastSelectedIdx);
        }
        
        ChangeCitySymbol(selected_symbol, 3);
    }

    /// <summary>
    /// Priority runs branch, then own airport (own stores company index plus one), then hub, then
    /// plain; a full airport, where used slots reach total slots, is then tinted gl.Red on top.
    /// </summary>
    public void RestoreColor(int idx) {
        if(this.gl.UserCity[this.gl.CompanyIndex, idx].branch > 0) {
            ChangeCitySymbol(idx, 0);
        }
        else if(this.gl.AirportInfo[idx].own == this.gl.CompanyIndex + 1) {
            ChangeCitySymbol(idx, 2);
        }
        else if(this.gl.City[idx].hub > 0) {
            ChangeCitySymbol(idx, 4);
        }
        else {
            ChangeCitySymbol(idx, 1);
        }

        if(this.gl.AirportInfo[idx].total_slot <= this.gl.AirportInfo[idx].used_slot) {
            ChangeCitySymbolColor(idx, this.gl.Red);
        }
    }

    /// <summary>
    /// Setting the color through Renderer.material gives that dot its own material instance; the
    /// next ChangeCitySymbol replaces it.
    /// </summary>
    private void ChangeCitySymbolColor(int idx, Color color) { cities[idx]._renderer.material.color = color; }

    public void UpdateAllCitySymbol() {
        if(this.gl == null) return;

        for(int i = 0; i < cities.Length; i++) {
            RestoreColor(i);
        }
    }

    /// <summary>
    /// A dot is shown only when its CitySelection entry is non-zero.
    /// </summary>
    public void UpdateSelectableCitySymbol() {
        for (int i = 0; i < cities.Length; i++) {
            if (gl.CitySelection[i] == 0)
            {
                cities[i].gameObject.SetActive(false);
            }
            else {
                cities[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Like UpdateSelectableCitySymbol, but also hides cities whose exist flag is 0.
    /// </summary>
    public void UpdateHubCitySymbol() {
        for(int i = 0; i < this.cities.Length; i++) {
            if(gl.City[i].exist == 0 || gl.CitySelection[i] == 0) {
                this.cities[i].gameObject.SetActive(false);
            }   
            else {
                this.cities[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The scale is reset first so a repeated call restarts from the base size.
    /// </summary>
    public void StartleCitySymbolAnimation(int idx) {
        this.cities[idx].tr.localScale = this.CITY_SCALE;
        StartCoroutine(this.StartleCitySymbol(this.cities[idx].tr));
    }

    /// <summary>
    /// Grows the dot by 0.1, then 0.2, then 0.1 on successive frames and returns it to CITY_SCALE
    /// on the fourth.
    /// </summary>
    private IEnumerator StartleCitySymbol(Transform city_transform) {
        city_transform.localScale = this.CITY_SCALE + Vector3.one / 10f;
        yield return null;
        city_transform.localScale = this.CITY_SCALE + Vector3.one / 5f;
        yield return null;
        city_transform.localScale = this.CITY_SCALE + Vector3.one / 10f;
        yield return null;
        city_transform.localScale = this.CITY_SCALE;
    }

    /// <summary>
    /// Slot text is 4 points smaller than the city name, and languages other than English and the
    /// two Chinese ones get a name 2 points smaller; e.g. 20 gives 20/16 in English and 18/16
    /// otherwise.
    /// </summary>
    public void ChangeCityLabelSize(int size) {
        int size_left = size;
        int size_right = size - 4;

        if(SceneLoader.gl.Language != Language.ENGLISH && SceneLoader.gl.Language != Language.CHINESE_SIMPLYFIED && SceneLoader.gl.Language != Language.CHINESE_TRADITIONAL) {
            size_left -= 2;
        }

        for (int i = 0; i < this.labels.Length; i++)
        {
            this.labels[i].cityName.fontSize = size_left;
            this.labels[i].airportSlot.fontSize = size_right;
        }
    }
}
