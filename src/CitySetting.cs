/*
 * Lets the player choose which cities take part and which of them are hubs. Both choices are
 * stored in shared g.gl data: CitySelection holds the selection and City[].hub holds the hub
 * flags. Toggle handlers and list-row callbacks change that data and then call updateView, which
 * recounts the selection, applies the Next-button thresholds and refreshes the scroll view.
 * getOrder ranks every city into g.gl.ItemOrder: by name for the list, and by level when picking
 * the top N cities. For that reason SelectNum restores name order after using level order. Awake
 * clears every toggle and selection before the list is first built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CitySetting : MonoBehaviour
{
    public Text textTitle;
    public Text textSelectedCitiesNum;
    public Text textHubNum;
    public Text textMinHubNum;
    public Text textNext, textBack, textAll;
    public Text[] textNum, textRegion;
    public Button buttonNext;
    public Toggle toggleAll;
    public Toggle[] toggleNum, toggleRegion;
    public ScrollViewController scrollView;
    public Sprite[] spriteScrollViewUnitBg;
    public GameSettingCanvasManager canvas_manager;

    /// <summary>
    /// Fewest selected cities that enable Next, and also the step for the count toggles: toggles 0,
    /// 1 and 2 pick the top 100, 200 and 300 cities.
    /// </summary>
    private const int Min_City_Num = 100;
    private const int Total_City_Num = Global.CityNum;

    /// <summary>
    // Unity Event
    /// </summary>
    void Awake() {

        // Texts come from a per-language table named city_setting_<Language>. Region labels are
        // taken by index from ContinentName, so textRegion cannot be longer than that array.
        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", string.Format("city_setting_{0}", g.gl.Language));

        textTitle.text = lang.getString("title");
        textAll.text = lang.getString("selectall");
        textNum[0].text = lang.getString("city100");
        textNum[1].text = lang.getString("city200");
        textNum[2].text = lang.getString("city300");
        textNext.text = lang.getString("next");
        textBack.text = lang.getString("back");

        for (int i = 0; i < textRegion.Length; i++) {
            textRegion[i].text = g.gl.ContinentName[i];
        }

        toggleAll.isOn = false;
        for (int i = 0; i < toggleNum.Length; i++) {
            toggleNum[i].isOn = false;
        }
        for (int i = 0; i < toggleRegion.Length; i++) {
            toggleRegion[i].isOn = false;
        }
        // Selection starts empty, so Next stays disabled until at least Min_City_Num cities are
        // chosen.
        for (int i = 0; i < Total_City_Num; i++) {
            g.gl.CitySelection[i] = 0;
        }

        Canvas canvas = transform.root.GetComponent<Canvas>();
        // The list is built in name order; getOrder also leaves the same ranks in g.gl.ItemOrder.
        scrollView.Init(canvas, this, (int)ScrollViewController.COLUMN.ONE, 0, getOrder((int)SORTBY.NAME));

        updateView();
    }

    private void updateView() {

        // SelectedCityNum is recounted from zero on each call, so it is only current after
        // updateView has run.
        g.gl.SelectedCityNum = 0;

        int hub_num = 0;
        for (int i = 0; i < Total_City_Num; i++) {
            if (g.gl.CitySelection[i] == 1) {
                g.gl.SelectedCityNum++;
                // Only hubs among selected cities count; hub flags on unselected cities are kept
                // but ignored here.
                if (g.gl.City[i].hub == 1) {
                    hub_num++;
                }
            }
        }
        textSelectedCitiesNum.text = g.gl.SelectedCityNum.ToString();
        textHubNum.text = hub_num.ToString();

        // At least one hub per ten selected cities, and never fewer than ten: 80 selected gives
        // 10, and 250 selected gives 25 (integer division).
        int min_hub_num = Mathf.Max(10, g.gl.SelectedCityNum / 10);
        textMinHubNum.text = String.Format("↑{0}", min_hub_num);

        // Next is enabled only when both thresholds hold, for example 150 cities with 15 hubs.
        if (g.gl.SelectedCityNum < Min_City_Num || hub_num < min_hub_num) {
            SetGui.SetButtonDisable(buttonNext);
        } else {
            SetGui.SetButtonEnable(buttonNext);
        }

        scrollView.UpdateScrollView();
    }

    //------------------------------------------------------------
    // 정렬(등급, 이름) 순서 배열 정보 get.
    //------------------------------------------------------------
    private int[] getOrder(int sort_by) {

        // Ranks are built by counting, so every ItemOrder entry must start at zero. Each pair is
        // compared once and the one that sorts later gets one added, so ranks run 0..N-1 and ties
        // go to the lower index. Level order puts the higher busi_level + tour_level first: sums
        // 5, 9, 5 for cities 0, 1, 2 give ranks 1, 0, 2. Name order is ascending ordinal. Any
        // other sort_by leaves all ranks at zero.
        for (int i = 0; i < Total_City_Num; i++) {
            g.gl.ItemOrder[i] = 0;
        }

        // 등급순
        if (sort_by == (int)SORTBY.LEVEL) {
            for (int i = 0; i < Total_City_Num - 1; i++) {
                for (int j = i + 1; j < Total_City_Num; j++) {
                    if (g.gl.City[i].busi_level + g.gl.City[i].tour_level
                      < g.gl.City[j].busi_level + g.gl.City[j].tour_level) {
                        g.gl.ItemOrder[i]++;
                    } else {
                        g.gl.ItemOrder[j]++;
                    }
                }
            }
        }
        // 이름순
        else if (sort_by == (int)SORTBY.NAME) {
            for (int i = 0; i < Total_City_Num - 1; i++) {
                for (int j = i + 1; j < Total_City_Num; j++) {
                    if (string.CompareOrdinal(g.gl.City[i].name, g.gl.City[j].name) > 0) {
                        g.gl.ItemOrder[i]++;
                    } else {
                        g.gl.ItemOrder[j]++;
                    }
                }
            }
        }

        // A separate copy is returned, so later getOrder calls that overwrite ItemOrder do not
        // change what the caller holds.
        int[] Title_Order = new int[Total_City_Num];
        for (int i = 0; i < Total_City_Num; i++) {
            Title_Order[i] = g.gl.ItemOrder[i];
        }

        return Title_Order;
    }

    public void selectCity(int city) {

        g.gl.PlaySound_ClickButton();

        // Flips between 0 and 1; updateView then redraws the row and the counts.
        g.gl.CitySelection[city] = 1 - g.gl.CitySelection[city];
        updateView();
    }

    public void checkCityHub(int city) {

        g.gl.PlaySound_ClickButton();

        // The hub flag lives on the city record itself, not in the selection array, so it survives
        // deselecting the city.
        g.gl.City[city].hub = 1 - g.gl.City[city].hub;
        updateView();
    }

    /// <summary>
    /// Select all overrides the count and region presets, so their toggles are turned off first.
    /// The whole selection then follows toggleAll's current state.
    /// </summary>
    public void SelectAll() {

        g.gl.PlaySound_ClickButton();

        for (int i = 0; i < toggleNum.Length; i++) {
            toggleNum[i].isOn = false;
        }
        for (int i = 0; i < toggleRegion.Length; i++) {
            toggleRegion[i].isOn = false;
        }

        int flag = toggleAll.isOn ? 1 : 0;

        for (int i = 0; i < Total_City_Num; i++) {
            g.gl.CitySelection[i] = flag;
        }

        updateView();
    }

    public void SelectNum(int num) {

        g.gl.PlaySound_ClickButton();

        // Level ranks must be in ItemOrder for the top-N pick below.
        getOrder((int)SORTBY.LEVEL);

        toggleAll.isOn = false;
        for (int i = 0; i < toggleNum.Length; i++) {
            if (i != num) {
                toggleNum[i].isOn = false;
            }
        }
        for (int i = 0; i < toggleRegion.Length; i++) {
            toggleRegion[i].isOn = false;
        }
        for (int i = 0; i < Total_City_Num; i++) {
            g.gl.CitySelection[i] = 0;
        }

        // For num 1, h is 200: ranks 0 to 199 are each looked up and the matching city selected,
        // giving the 200 highest-level cities. If this toggle is now off, the selection stays
        // empty.
        if (toggleNum[num].isOn) {
            for (int h = (num + 1) * Min_City_Num, k = 0; k < h; k++) {
                for (int i = 0; i < Total_City_Num; i++) {
                    if (g.gl.ItemOrder[i] == k) {
                        g.gl.CitySelection[i] = 1;
                        break;
                    }
                }
            }
        }

        // Puts name ranks back into g.gl.ItemOrder once the level ranks have been used.
        getOrder((int)SORTBY.NAME);
        updateView();
    }

    public void SelectRegion(int region) {

        g.gl.PlaySound_ClickButton();

        // Region picks add to one another, so a select-all or count selection is cleared first
        // rather than mixed in.
        if (toggleAll.isOn) {
            toggleAll.isOn = false;
            for (int i = 0; i < Total_City_Num; i++) {
                g.gl.CitySelection[i] = 0;
            }
        }
        for (int i = 0; i < toggleNum.Length; i++) {
            if (toggleNum[i].isOn) {
                for (int j = 0; j < Total_City_Num; j++) {
                    g.gl.CitySelection[j] = 0;
                }
            }
            toggleNum[i].isOn = false;
        }
        // Cities match a region through their country's continent. Turning a region off deselects
        // only that region's cities and leaves other regions selected.
        for (int i = 0; i < Total_City_Num; i++) {
            if (g.gl.CountryContinent[g.gl.City[i].country] == region) {
                g.gl.CitySelection[i] = toggleRegion[region].isOn ? 1 : 0;
            }
        }

        updateView();
    }

    public void CheckAllHub() {

        g.gl.PlaySound_ClickButton();

        // Works as a toggle over selected cities. If every selected city is already a hub, or none
        // is selected, all selected cities lose hub status; otherwise all of them become hubs.
        bool all_selection = true;

        for (int i = 0; i < Total_City_Num; i++) {
            if (g.gl.CitySelection[i] == 1 && g.gl.City[i].hub == 0) {
                all_selection = false;
                break;
            }
        }

        if (all_selection) {
            for (int i = 0; i < Total_City_Num; i++) {
                if (g.gl.CitySelection[i] == 1) {
                    g.gl.City[i].hub = 0;
                }
            }
        } else {
            for (int i = 0; i < Total_City_Num; i++) {
                if (g.gl.CitySelection[i] == 1) {
                    g.gl.City[i].hub = 1;
                }
            }
        }

        updateView();
    }

    public void Back() {

        g.gl.PlaySound_BackButton();

        canvas_manager.backFromCitySetting();
    }

    public void Next() {

        g.gl.PlaySound_NextButton();

        canvas_manager.nextFromCitySetting();
    }
}
