/*
 * Screen for choosing the main hub city, through three stacked tabs (Area, Country, City) or by
 * touching a city on the map. OnEnable hides non-hub cities, ranks countries and cities by name
 * with getOrder, and builds the lists. Each pick in OnSelectUnit or touchCity resets the lower
 * levels, rebuilds their lists and calls updateView. updateView copies the city choice into
 * gl.MainCity[0] and enables Next only when a city is set. OnDisable restores the city flags and
 * destroys the rows, so enable and disable must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;
using DG.Tweening;

public class SelectMainHub : BaseObject {

    enum REQUEST {
        GET_CITY_INFO,
        SET_MAIN_CITY,
    }

    /// <summary>
    /// Tab indexes into the per-tab arrays; the value also forms the hundreds digit of each row's
    /// name.
    /// </summary>
    const int Area      = 0;
    const int Country   = 1;
    const int City      = 2;

    public GameObject           prefabScrollUnit;
    public RectTransform        rectTrCanvas;
    public RectTransform        rectTrCityInfo;

    public RectTransform[]      rectTrTabGroup;
    public RectTransform[]      rectTrScrollView;
    public RectTransform[]      rectTrScrollLayer;
    public RectTransform[]      rectTrBottomBg;
    public Image[]              imageBottomArrow;

    public Button               buttonNext;
    public Button[]             buttonShowScrollView;

    public Text                 textTitle;
    public Text                 textTip;
    public Text                 textBusinessText;
    public Text                 textBusiness;
    public Text                 textTourText;
    public Text                 textTour;
    public Text                 textNext;
    public Text                 textBack;

    public Sprite[]             spriteArrow;

    public GameSettingCanvasManager canvas_manager;
    public PlanetManager            planet_mgr;

    Camera                      _camera;

    /// <summary>
    /// Rows created for each tab, destroyed here on rebuild or disable.
    /// </summary>
    List<Transform>[]           list_units;

    /// <summary>
    /// sel_idx[Area] is a continent index, while Country and City hold global country and city
    /// indexes; -1 means nothing is picked.
    /// </summary>
    int[]                       sel_idx;
    /// <summary>
    /// Alphabetical rank of each country within its continent, and of each city within its country.
    /// Only cities that exist, are hubs and are selected count.
    /// </summary>
    int[]                       country_order;
    int[]                       city_order;

    /// <summary>
    /// Per continent (six of them), the number of countries with at least one qualifying city; per
    /// country, the number of qualifying cities.
    /// </summary>
    int[]                       country_num_in_region;
    int[]                       city_num_in_country;

    /// <summary>
    /// Index of the open tab; it starts at 0, the Area tab.
    /// </summary>
    int                         selected_tab;

    int                         unit_height;
    /// <summary>
    /// Maps a continent index to its row in the Area list, skipping continents that have no
    /// countries.
    /// </summary>
    int[]                       area_idx;

    /// <summary>
    /// Snapshot of every city's exist flag, taken in OnEnable and written back in OnDisable.
    /// </summary>
    int[]                       city_exist_pre;

    Lang                        lang_mgr;

    protected override void Awake () {
        base.Awake();
        lang_mgr = new Lang("language", "select_main_hub_" + gl.Language);

        textTitle.text  = lang_mgr.getString("main_hub");
        textTip.text    = lang_mgr.getString("tip");
        textBusinessText.text = lang_mgr.getString("business");
        textTourText.text    = lang_mgr.getString("tour");
        textNext.text   = lang_mgr.getString("next");
        textBack.text   = lang_mgr.getString("back");
        
        _camera = Camera.main;
        sel_idx = new int[3];
        country_order   = new int[Global.CountryNum];
        city_order      = new int[Global.CityNum];

        country_num_in_region   = new int[6];
        city_num_in_country     = new int[Global.CountryNum];
        
        unit_height = (int)prefabScrollUnit.GetComponent<RectTransform>().rect.height;
        area_idx = new int[6];
        city_exist_pre = new int[Global.CityNum];

        list_units = new List<Transform>[3];
        for ( int i = 0; i < 3; ++i ) {
            list_units[i] = new List<Transform>();
        }

        // A tip wider than its box scrolls as a marquee. It starts at the box's right edge and
        // moves to minus its own width over 24 s, restarting forever. For a 400-wide box and
        // 1000-wide text it runs from x 400 to -1000.
        if ( textTip.preferredWidth > textTip.rectTransform.sizeDelta.x ) {
            float end_pos = -textTip.preferredWidth;
            float pos_x = textTip.rectTransform.sizeDelta.x;

            textTip.rectTransform.anchoredPosition = new Vector2(pos_x, 0);

            textTip.rectTransform.DOAnchorPosX(end_pos, 24.0f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        // Clears the used and owned slot counts for the first 25 rows of gl.UserAirport, across
        // every city.
        for ( int i = 0 ; i < 25; i++ ) {
            for ( int j = 0 ; j < Global.CityNum ; j++ ) {
                gl.UserAirport[i,j].used_slot = 0;
                gl.UserAirport[i,j].owned_slot = 0;
            }
        }
    }

    void OnEnable() {
        // Non-hub cities are hidden while this screen is active; the saved flags undo this in
        // OnDisable.
        for ( int i = 0; i < Global.CityNum; ++i ) {
            city_exist_pre[i] = gl.City[i].exist;
            if ( gl.City[i].hub == 0 ) gl.City[i].exist = 0;
        }

        SetGui.SetButtonDisable(buttonNext);

        getOrder();

        // Starts on the first continent that has a country with a qualifying city; if none has
        // one, it stays 0.
        sel_idx[Area] = 0;
        for ( int i = 0; i < 6; ++i ) {
            if ( 0 < country_num_in_region[i] ) {
                sel_idx[Area] = i;
                break;
            }
        }

        // Country and city start unpicked, so Next stays disabled and the City tab cannot open.
        sel_idx[Country] = sel_idx[City] = -1;
        
        gl.MainCity[0] = sel_idx[City];

        // Builds the Area list and the Country list for the chosen continent; the City list stays
        // empty until a country is picked.
        setScrollViewUnit(Area);
        drawScrollView(Area);

        updateView();

        setScrollViewUnit(Country);
        drawScrollView(Country);
        SceneLoader.Mmgr.UpdateHubCitySymbol();
        SceneLoader.Cmgr.ZoomOut();
    }

    void OnDisable() {
        // Restores the flags hidden by OnEnable and destroys every row, leaving the lists empty
        // for the next OnEnable.
        for ( int i = 0; i < Global.CityNum; ++i ) {
            gl.City[i].exist = city_exist_pre[i];
        }

        for ( int i = 0; i < 3; ++i ) {
            foreach( Transform t in list_units[i] )
                Destroy(t.gameObject);
            list_units[i].Clear();
        }

        SceneLoader.Mmgr.SetCityTouchMark(0, false, -1);
    }

    void Update () {
        // Runs every frame to keep the info panel over the chosen city, and hides it when no city
        // is picked.
        if ( gl.MainCity[0] < 0 ) {
            rectTrCityInfo.gameObject.SetActive(false);
        } else {
            rectTrCityInfo.gameObject.SetActive(true);
            if ( gl.MapType == (int)MapType.MAP_3D ) {
                Vector3 world_pos = SceneLoader.Mmgr.GetCityPosition(gl.MainCity[0]);

                Vector2 screen_pos;
                // A city whose position vector points the same way the camera looks is moved off
                // screen to (-2000, -2000) instead of being projected.
                if ( Vector3.Dot(_camera.transform.forward, world_pos) > 0 ) {
                    screen_pos = new Vector2(-2000, -2000);
                } else {
                    // Viewport coordinates run from 0 to 1. Subtracting 0.5 and scaling by the
                    // canvas size gives a centre-anchored position, so x 0.75 on a 1280-wide
                    // canvas becomes 320.
                    Vector3 viewportpos = _camera.WorldToViewportPoint(world_pos);
                    screen_pos = new Vector2(
                        (viewportpos.x - 0.5f) * rectTrCanvas.sizeDelta.x,
                        (viewportpos.y - 0.5f) * rectTrCanvas.sizeDelta.y
                    );

                    // The upward offset grows as the field of view narrows: 260/60 is about 4.3
                    // units, and 260/20 is 13.
                    screen_pos.y += ( 260.0f / _camera.fieldOfView );
                }
                rectTrCityInfo.anchoredPosition = screen_pos;
            } else {
                // In 2D the map position is used directly as the anchored position, lifted by 2.2
                // units per unit of map scale.
                Vector2 screen_pos = SceneLoader.Mmgr.GetCityPosition(gl.MainCity[0]);
                screen_pos.y += 2.2f * g.map_mgr_2d.MapScale;

                rectTrCityInfo.anchoredPosition = screen_pos;        
            }
        }
    }

    /// <summary>
    /// Recounts from scratch on each call. A city qualifies only when exist, hub and CitySelection
    /// are all 1.
    /// </summary>
    void getOrder() {
        for ( int i = 0; i < 6; ++i ) {
            country_num_in_region[i] = 0;
        }

        for ( int i = 0; i < Global.CountryNum; ++i ) {
            city_num_in_country[i] = 0;
        }

        for ( int i = 0; i < Global.CityNum; ++i ) {
            city_order[i] = 0;
            if ( ( gl.City[i].exist == 1 ) && ( gl.City[i].hub == 1 ) && ( gl.CitySelection[i] == 1 ) ) {
                city_num_in_country[gl.City[i].country]++;
            }
        }

        for ( int i = 0; i < Global.CountryNum; ++i ) {
            country_order[i] = 0;
            if ( city_num_in_country[i] != 0 ) {
                country_num_in_region[gl.CountryContinent[i]]++;
            }
        }

        // Pairwise ranking: for each pair of qualifying countries in one continent, the one whose
        // name sorts later under string.Compare gains a point. Ranks therefore run from 0 to n-1,
        // with ties going to the later index. Chile, Brazil and Peru at indexes 0, 1 and 2 get
        // ranks 1, 0 and 2.
        for ( int i = 0; i < 6; ++i ) {
            for ( int j = 0; j < Global.CountryNum - 1; ++j ) {
                if ( gl.CountryContinent[j] == i && city_num_in_country[j] != 0 ) {
                    for ( int k = j + 1; k < Global.CountryNum; ++k ) {
                        if ( gl.CountryContinent[k] == i && city_num_in_country[k] != 0 ) {
                            if ( string.Compare(gl.CountryName[j], gl.CountryName[k]) > 0 ) {
                                country_order[j]++;
                            } else {
                                country_order[k]++;
                            }
                        }
                    }
                }
            }
        }

        // Applies the same ranking to qualifying cities within each country.
        for ( int i = 0; i < Global.CountryNum; ++i ) {
            for ( int j = 0; j < Global.CityNum - 1; ++j ) {
                if ( gl.City[j].country == i && gl.City[j].exist == 1 && gl.City[j].hub == 1 && gl.CitySelection[j] == 1) {
                    for ( int k = j + 1; k < Global.CityNum; ++k ) {
                        if ( gl.City[k].country == i && gl.City[k].exist == 1 && gl.City[k].hub == 1 && gl.CitySelection[k] == 1) {
                            if ( string.Compare(gl.City[j].name, gl.City[k].name) > 0 ) {
                                city_order[j]++;
                            } else {
                                city_order[k]++;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// gl.MainCity[0] is the value this screen produces. It mirrors sel_idx[City] and stays -1
    /// until a city is picked.
    /// </summary>
    void updateView() {
        gl.MainCity[0] = sel_idx[City];
        buttonShowScrollView[Area].GetComponentInChildren<Text>().text = gl.ContinentName[sel_idx[Area]];
        if ( sel_idx[Country] >= 0 ) {
            buttonShowScrollView[Country].GetComponentInChildren<Text>().text = gl.CountryName[sel_idx[Country]];
        } else {
            buttonShowScrollView[Country].GetComponentInChildren<Text>().text = lang_mgr.getString("select_country");
        }
        
        if ( gl.MainCity[0] >= 0 ) {
            buttonShowScrollView[City].GetComponentInChildren<Text>().text = gl.City[gl.MainCity[0]].name;
        } else {
            buttonShowScrollView[City].GetComponentInChildren<Text>().text = lang_mgr.getString("select_city");
        }
        // With a city picked, shows its business and tour levels, enables Next and highlights the
        // city on the planet.
        if ( gl.MainCity[0] >= 0 ) {
            textBusiness.text  = gl.City[gl.MainCity[0]].busi_level.ToString();
            textTour.text      = gl.City[gl.MainCity[0]].tour_level.ToString();

            SetGui.SetButtonEnable(buttonNext);
            planet_mgr.SelectCityInSelectMainHubScene(gl.MainCity[0]);
        } else {
            SetGui.SetButtonDisable(buttonNext);
        }
    }

    void moveCamera(int city_idx) {
        SceneLoader.Cmgr.MoveToCity(city_idx, true);
    }

    /// <summary>
    /// Stacks the three tabs downward from y 0. The open tab's list is 190 high, with its bottom
    /// bar at -238, and the tab takes 289 units; a closed tab takes 103. With the Country tab open,
    /// the tabs sit at 0, -103 and -392.
    /// </summary>
    void updateScrollViewRect(bool animate) {
        Vector2 open  = new Vector2(rectTrScrollView[0].sizeDelta.x, 190.0f);
        Vector2 close = new Vector2(rectTrScrollView[0].sizeDelta.x, 0.0f);
        Vector2 start = Vector2.zero;

        // Animated moves take 0.2 s; the other branch sets the same values at once.
        if ( animate ) {
            for ( int i = 0; i < 3; ++i ) {
                rectTrTabGroup[i].DOAnchorPosY(start.y, 0.2f);    
                if ( selected_tab == i ) {
                    rectTrScrollView[i].DOSizeDelta(open, 0.2f);
                    rectTrBottomBg[i].DOAnchorPosY(-238f, 0.2f);
                    imageBottomArrow[i].sprite = spriteArrow[1];
                    start.y -= 289;
                } else {
                    rectTrScrollView[i].DOSizeDelta(close, 0.2f);
                    rectTrBottomBg[i].DOAnchorPosY(-48f, 0.2f);
                    imageBottomArrow[i].sprite = spriteArrow[0];
                    start.y -= 103;
                }
            }   
        } else {
            for ( int i = 0; i < 3; ++i ) {
                rectTrTabGroup[i].anchoredPosition = start;    
                if ( selected_tab == i ) {
                    rectTrScrollView[i].sizeDelta = open;
                    rectTrBottomBg[i].anchoredPosition = new Vector2(0, -238f);
                    imageBottomArrow[i].sprite = spriteArrow[1];
                    start.y -= 289;
                } else {
                    rectTrScrollView[i].sizeDelta = close;
                    rectTrBottomBg[i].anchoredPosition = new Vector2(0, -48f);
                    imageBottomArrow[i].sprite = spriteArrow[0];
                    start.y -= 103;
                }
            }   
        }
    }

    /// <summary>
    /// Selecting the already open tab does nothing, and the City tab will not open before a country
    /// is picked.
    /// </summary>
    public void OnShowScrollView(int idx) {
        gl.PlaySound_ClickButton();

        if ( selected_tab != idx ) {
            if ( idx == City && sel_idx[Country] == -1 ) 
                return;

            selected_tab = idx;
            updateScrollViewRect(true);
        }
    }

    public void Back() {
        gl.PlaySound_BackButton();
        canvas_manager.backFromSelectMainHub();
    }

    /// <summary>
    /// Navigation is handed to the canvas manager; Next is clickable only after updateView enables
    /// it.
    /// </summary>
    public void Next() {
        gl.PlaySound_NextButton();
        canvas_manager.nextFromSelectMainHub();
    }

    /// <summary>
    /// Rows are named type*100 + idx, which OnSelectUnit and drawScrollView decode, so idx must
    /// stay below 100; country rank 7 gives 107. idx is the continent index for Area and the
    /// alphabetical rank otherwise, while main_idx is the global index used for the label.
    /// </summary>
    void addScrollViewUnit(int type, int idx, int main_idx) {
        GameObject temp = Instantiate(prefabScrollUnit);
        
        var button = temp.GetComponent<Button>();
        button.onClick.AddListener(OnSelectUnit);

        temp.name = ( type * 100 + idx ).ToString();
        temp.transform.SetParent(rectTrScrollLayer[type].transform, false);
        Text temp_text = temp.GetComponentInChildren<Text>();
        
        if ( type == Area ) {
            temp_text.text = gl.ContinentName[main_idx];
        } else if ( type == Country ) {
            temp_text.text = gl.CountryName[main_idx];
        } else if ( type == City ) {
            temp_text.text = gl.City[main_idx].name;
        }

        list_units[type].Add(temp.transform);
    }

    void setScrollViewUnit(int type) {
        if ( type == Area ) {
            int count = 0;
            // Area rows are built only in OnEnable, after OnDisable has emptied the list, so this
            // branch does not clear it. The layer is always sized for six rows.
            for ( int i = 0; i < 6; ++i ) {
                if ( country_num_in_region[i] > 0 ) {
                    addScrollViewUnit(type, i, i);
                    area_idx[i] = count++;
                }
            }

            rectTrScrollLayer[type].sizeDelta = new Vector2(rectTrScrollLayer[type].sizeDelta.x, 6 * unit_height);
        } else if ( type == Country ) {
            foreach( Transform t in list_units[type] )
                Destroy(t.gameObject);
            list_units[type].Clear();

            // Adds rows rank by rank, scanning all countries for each rank, so rows come out in
            // name order. The layer height is one row per country.
            for ( int i = 0; i < country_num_in_region[sel_idx[Area]]; ++i ) {
                for ( int j = 0; j < Global.CountryNum; ++j ) {
                    if ( ( gl.CountryContinent[j] == sel_idx[Area] ) && ( country_order[j] == i ) && ( city_num_in_country[j] > 0 ) ) {
                        addScrollViewUnit(type, i, j);
                    }
                }
            }

            rectTrScrollLayer[type].sizeDelta = new Vector2(rectTrScrollLayer[type].sizeDelta.x, country_num_in_region[sel_idx[Area]] * unit_height);
        } else if ( type == City ) {
            foreach( Transform t in list_units[type] )
                Destroy(t.gameObject);
            list_units[type].Clear();

            // Cities are added the same way, by rank within the chosen country.
            for ( int i = 0; i < city_num_in_country[sel_idx[Country]]; ++i ) {
                for ( int j = 0; j < Global.CityNum; ++j ) {
                    if ( ( gl.City[j].country == sel_idx[Country] ) && ( city_order[j] == i ) 
                        && ( gl.City[j].exist == 1 ) 
                        && ( gl.City[j].hub == 1 )
                        && ( gl.CitySelection[j] == 1 ) ) {
                        addScrollViewUnit(type, i, j);
                    }
                }
            }

            rectTrScrollLayer[type].sizeDelta = new Vector2(rectTrScrollLayer[type].sizeDelta.x, city_num_in_country[sel_idx[Country]] * unit_height);
        }
    }

    /// <summary>
    /// Area rows go to their compacted row from area_idx, and other rows to their rank. A row's
    /// first child is shown as the highlight when the row matches the selection. The match is by
    /// continent index for Area and by the selected item's rank otherwise.
    /// </summary>
    void drawScrollView(int type) {
        foreach( Transform t in list_units[type] ) {
            int idx = int.Parse(t.name) % 100;
            if ( type == Area ) {
                t.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -area_idx[idx] * unit_height);
            } else {
                t.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -idx * unit_height);
            }

            if ( ( (type == Area) && (sel_idx[type] == idx) ) 
                || ( (type == Country) &&( sel_idx[type] >= 0 ) && (country_order[sel_idx[type]] == idx) ) 
                || ( (type == City) && ( sel_idx[type] >= 0 ) && (city_order[sel_idx[type]] == idx) ) ) {
                t.GetChild(0).gameObject.SetActive(true);
            } else {
                t.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// The clicked row is found through the event system's selected object and decoded from its
    /// name; a row named 203 means City, rank 3.
    /// </summary>
    public void OnSelectUnit() {
        gl.PlaySound_ClickButton();
        GameObject getObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        
        int fulldata = int.Parse(getObject.name);
        int type = fulldata / 100;
        int idx = fulldata % 100;

        // A new area clears country and city and rebuilds the country list scrolled to the top.
        // The Country tab then opens even when the area is unchanged.
        if ( type == Area ) {
            if ( sel_idx[type] != idx ) {
                sel_idx[type] = idx;
                sel_idx[Country] = -1;
                sel_idx[City] = -1;
                drawScrollView(Area);
                updateView();
                setScrollViewUnit(Country);
                drawScrollView(Country);
                rectTrScrollLayer[Country].anchoredPosition = Vector2.zero;
            }

            selected_tab = Country;
            updateScrollViewRect(true);
        } else if ( type == Country ) {
            int pre_idx = sel_idx[Country];

            // Turns the clicked rank back into a global country index; if no country matches, the
            // previous choice remains.
            for ( int i = 0; i < Global.CountryNum; ++i ) {
                if ( gl.CountryContinent[i] == sel_idx[Area] && country_order[i] == idx && city_num_in_country[i] > 0 ) {
                    sel_idx[Country] = i;
                    break;
                }
            }

            if ( sel_idx[Country] != pre_idx ) {
                sel_idx[City] = -1;
                drawScrollView(Country);
                updateView();
                setScrollViewUnit(City);
                drawScrollView(City);
                rectTrScrollLayer[City].anchoredPosition = Vector2.zero;

                // The camera goes to the lowest-index qualifying city of the new country, which
                // need not come first in name order.
                for ( int i = 0; i < Global.CityNum; ++i ) {
                    if ( gl.City[i].country == sel_idx[Country] && gl.City[i].exist == 1 && gl.City[i].hub == 1 && gl.CitySelection[i] == 1 ) {
                        moveCamera(i);
                        break;
                    }
                }
            }

            selected_tab = City;
            updateScrollViewRect(true);
            
        } else if ( type == City ) {
            // Turns the rank into a global city index. updateView then sets gl.MainCity[0], the
            // camera moves and the map touch mark is placed.
            for ( int i = 0; i < Global.CityNum; ++i ) {
                if ( gl.City[i].country == sel_idx[Country] && city_order[i] == idx && gl.City[i].exist == 1 && gl.City[i].hub == 1 && gl.CitySelection[i] == 1 ) {
                    sel_idx[City] = i;
                    break;
                }
            }

            drawScrollView(City);
            updateView();
            moveCamera(sel_idx[City]);

            SceneLoader.Mmgr.SetCityTouchMark(0, true, sel_idx[City]);
        }
    }

    /// <summary>
    /// Syncs all three tabs to a city touched on the map, working from area down. Lists are rebuilt
    /// only where the selection changes, and each list is scrolled by unit_height per step. Cities
    /// with exist 0 are ignored, which while this screen is enabled includes every non-hub.
    /// </summary>
    public void touchCity(int city_idx) {
        if ( gl.City[city_idx].exist == 0 ) return;
        
        gl.PlaySound_SelectCity();

        if ( sel_idx[Area] != gl.CountryContinent[gl.City[city_idx].country] ) {
            sel_idx[Area] = gl.CountryContinent[gl.City[city_idx].country];
            drawScrollView(Area);
            rectTrScrollLayer[Area].anchoredPosition = new Vector2(0, -unit_height * sel_idx[Area]);
        }
        
        if ( sel_idx[Country] != gl.City[city_idx].country ) {
            sel_idx[Country] = gl.City[city_idx].country;
            setScrollViewUnit(Country);
            drawScrollView(Country);
            rectTrScrollLayer[Country].anchoredPosition = new Vector2(0, -unit_height * country_order[sel_idx[Country]]);
        }

        if ( sel_idx[City] != city_idx ) {
            sel_idx[City] = city_idx;
            setScrollViewUnit(City);
            drawScrollView(City);
            rectTrScrollLayer[City].anchoredPosition = new Vector2(0, -unit_height * city_order[sel_idx[City]]);
        }

        // Always ends with the City tab open and updateView run, even when the same city is
        // touched again.
        selected_tab = City;
        updateView();
        updateScrollViewRect(true);
    }
}
