/*
 * Lets the player edit one numbered cabin service set for the current company, and saves it back
 * into the shared game state. Start picks the set, copies its stored meal level, meal count,
 * eleven goods flags and memo into working fields, builds the goods buttons, and then draws
 * everything. Every later edit changes only the working fields and calls updateView, which redraws
 * the screen, recalculates the three cost columns and enables Confirm only when something differs
 * from the stored set. Confirm writes the working values and costs back, recalculates satisfaction
 * for each route that uses the set, refreshes the other open views and destroys this view.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CabinServiceVC : BaseObject {
    public Text textTitle;
    public Text textMealText;
    public Text textMealPersonCostText;
    public Text textMealCountText;
    public Text textMealCount;
    public Text textGoodsText;
    public Text textGoodsPersonCostText;
    public Text textTotalPersonCostText;
    public Text[] textMealCost;
    public Text[] textGoodsCost;
    public Text[] textTotalCost;

    public Button buttonMealCountMinus;
    public Button buttonMealCountPlus;
    public Button buttonConfirm;
    public Button buttonClose;
    public Button buttonBgClose;
    public Button buttonHelp;
    public Button[] buttonMeal;
    public Button[] buttonSelectSet;

    public InputField inputFieldMemo;

    public Sprite[] spriteTabBg;
    public Sprite[] spriteGoods;

    public RectTransform rectTrGoodsScrollLayer;

    public GameObject prefabGoodsUnit;

    private Button[] buttonGoodsUnit;
    private GameObject[] objMealCheck;
    private GameObject[] objGoodsCheck;

    private int set_idx;
    private int meal_level;
    private int meal_count;
    private int[] goods_selected;
    private int[] meal_cost;
    private int[] goods_cost;
    private REQUEST request_idx;

    private enum REQUEST
    {
        CHANGE_CABIN_SERVICE
    }

    void Start()
    {
        objMealCheck = new GameObject[buttonMeal.Length];
        // The goods count of 11 is fixed here and in the loops below, so spriteGoods, the rows of
        // gl.GoodsCost and each stored supply_goods array must all hold at least 11 entries.
        buttonGoodsUnit = new Button[11];
        objGoodsCheck = new GameObject[11];
        goods_selected = new int[11];

        // Costs are kept in three parallel columns; index i of meal_cost, goods_cost and
        // textTotalCost always refer to the same column.
        meal_cost = new int[3];
        goods_cost = new int[3];

        // The route's chosen set is 1-based, and 0 is treated as no choice, so the view falls back
        // to set 1.
        if (gl.SelectServiceSet[gl.MakeRouteIdx] == 0)
        {
            set_idx = 1;
        }
        else
        {
            set_idx = gl.SelectServiceSet[gl.MakeRouteIdx];
        }

        // The order matters: resetCabinServiceData fills the working fields, initView creates the
        // goods buttons and check objects, and only then can updateView read both.
        resetCabinServiceData();
        initView();
        updateView();

        if (gl.TutorialOn)
        {
            // During this tutorial step the help and close controls are locked, so the player can
            // only leave through Confirm.
            if (gl.TutorialIdx == TutorialStep.CHANGE_SERVICE_BUTTON)
            {
                SceneLoader.tutorialMgr.Next();

                buttonHelp.interactable = false;
                buttonClose.interactable = false;
                buttonBgClose.enabled = false;
            }
        }
    }

    /// <summary>
    /// Copies the stored set into working fields; goods are copied one element at a time so
    /// toggling them cannot change the stored array before Confirm.
    /// </summary>
    private void resetCabinServiceData()
    {
        inputFieldMemo.text = gl.UserCabinService[gl.CompanyIndex, set_idx].description;
        meal_level = gl.UserCabinService[gl.CompanyIndex, set_idx].meal_level;
        meal_count = gl.UserCabinService[gl.CompanyIndex, set_idx].meal_count;

        for (int i = 0; i < goods_selected.Length; i++)
        {
            goods_selected[i] = gl.UserCabinService[gl.CompanyIndex, set_idx].supply_goods[i];
        }
    }

    private void initView()
    {
        Lang lang = new Lang("language", "investment_" + gl.Language.ToString());
        textTitle.text = lang.getString("cabin_service_set");
        textMealText.text = lang.getString("food");
        textGoodsText.text = lang.getString("service_list");
        textMealPersonCostText.text = lang.getString("person_cost");
        textGoodsPersonCostText.text = lang.getString("person_cost");
        textTotalPersonCostText.text = lang.getString("total_person_cost");
        textMealCountText.text = lang.getString("meal_supply_count");

        buttonConfirm.GetComponentInChildren<Text>().text = lang.getString("confirm");

        for (int i = 0; i < buttonMeal.Length; i++)
        {
            // Child 1 of each meal button is taken as its check mark. buttonMeal[i] stands for
            // meal level i + 1, and level 0 means no meal.
            objMealCheck[i] = buttonMeal[i].transform.GetChild(1).gameObject;
            buttonMeal[i].transform.Find("Text").GetComponent<Text>().text = lang.getString("meal_type_" + (i + 1).ToString());
        }

        // Goods buttons are laid out left to right from x 7.5 in steps of 111. After 11 buttons
        // v.x is 7.5 + 11 × 111 = 1228.5, which becomes the scroll content width.
        Vector2 v = new Vector2(7.5f, 0.0f);
        for (int i = 0; i < 11; i++)
        {
            GameObject _obj = Instantiate(prefabGoodsUnit);
            _obj.transform.SetParent(rectTrGoodsScrollLayer.transform, false);
            _obj.GetComponent<RectTransform>().anchoredPosition = v;
            v.x += 111;

            buttonGoodsUnit[i] = _obj.GetComponent<Button>();
            buttonGoodsUnit[i].image.sprite = spriteGoods[i];

            // The for-loop variable is shared by all iterations, so without this copy every
            // listener would see the final value 11.
            int tmp_i = i;
            buttonGoodsUnit[i].onClick.AddListener(delegate { SelectGoods(tmp_i); });

            objGoodsCheck[i] = _obj.transform.GetChild(0).gameObject;
        }

        rectTrGoodsScrollLayer.sizeDelta = new Vector2(v.x, rectTrGoodsScrollLayer.sizeDelta.y);
    }

    private void updateView()
    {
        // Tab i is for set i + 1; only the active set's tab gets the selected sprite and the
        // sky-blue text.
        for (int i = 0; i < buttonSelectSet.Length; i++)
        {
            if (i + 1 == set_idx)
            {
                buttonSelectSet[i].image.sprite = spriteTabBg[1];
                buttonSelectSet[i].GetComponentInChildren<Text>().color = ImageColor._SkyBlue;
            }
            else
            {
                buttonSelectSet[i].image.sprite = spriteTabBg[0];
                buttonSelectSet[i].GetComponentInChildren<Text>().color = ImageColor._White;
            }
        }

        for (int i = 0; i < buttonMeal.Length; i++)
        {
            if (i + 1 == meal_level)
            {
                objMealCheck[i].SetActive(true);
            }
            else
            {
                objMealCheck[i].SetActive(false);
            }
        }

        textMealCount.text = meal_count.ToString();

        // The buttons are disabled at the bounds 0 and 3 that MinusMealCount and PlusMealCount
        // also enforce.
        SetGui.SetButton(buttonMealCountMinus, (meal_count > 0));
        SetGui.SetButton(buttonMealCountPlus, (meal_count < 3));

        // Meal cost per column is MealCost[level, column] times the count. For example, level 2,
        // count 3 and MealCost[2,0] = 5 give $ 15; either value being 0 gives $ 0.
        for (int i = 0; i < 3; i++)
        {
            if (meal_level == 0 || meal_count == 0)
            {
                meal_cost[i] = 0;
                textMealCost[i].text = "$ 0";
            }
            else
            {
                meal_cost[i] = gl.MealCost[meal_level, i] * meal_count;
                textMealCost[i].text = string.Format("$ {0}", meal_cost[i]);
            }
        }

        // Goods costs start from zero on every redraw and then add the cost row of each selected
        // good to all three columns.
        for (int i = 0; i < 3; i++)
        {
            goods_cost[i] = 0;
        }
        for (int i = 0; i < goods_selected.Length; i++)
        {
            if (goods_selected[i] == 1)
            {
                objGoodsCheck[i].SetActive(true);
                for (int j = 0; j < 3; j++)
                {
                    goods_cost[j] += gl.GoodsCost[i, j];
                }
            }
            else
            {
                objGoodsCheck[i].SetActive(false);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            textGoodsCost[i].text = string.Format("$ {0}", goods_cost[i]);
        }

        for (int i = 0; i < 3; i++)
        {
            textTotalCost[i].text = string.Format("$ {0}", meal_cost[i] + goods_cost[i]);
        }

        // Confirm is enabled only when a good, the meal level, the meal count or the memo differs
        // from the stored set, and it is always enabled while the tutorial runs.
        bool is_changed = false;
        for (int i = 0; i < 11; i++)
        {
            if (goods_selected[i] != gl.UserCabinService[gl.CompanyIndex, set_idx].supply_goods[i])
            {
                is_changed = true;
                break;
            }
        }

        if (is_changed || meal_level != gl.UserCabinService[gl.CompanyIndex, set_idx].meal_level || meal_count != gl.UserCabinService[gl.CompanyIndex, set_idx].meal_count || !inputFieldMemo.text.Equals(gl.UserCabinService[gl.CompanyIndex, set_idx].description) || gl.TutorialOn)
        {
            SetGui.SetButtonEnable(buttonConfirm);
        }
        else
        {
            SetGui.SetButtonDisable(buttonConfirm);
        }
    }

    public void SelectSet(int set_idx)
    {
        gl.PlaySound_ClickButton();

        // The parameter has the same name as the field, so this. is needed. Switching sets reloads
        // from storage and drops any unconfirmed edits.
        this.set_idx = set_idx;
        resetCabinServiceData();
        updateView();
    }

    public void EditMemo()
    {
        gl.PlaySound_ClickButton();
        inputFieldMemo.ActivateInputField();
    }

    public void InputEndMemo()
    {
        // Backticks are turned into spaces here and again in Confirm, so a stored description
        // never holds one.
        inputFieldMemo.text = inputFieldMemo.text.Replace('`', ' ');
        updateView();
    }

    public void SelectMeal(int meal_idx)
    {
        gl.PlaySound_ClickButton();

        // Pressing the active level again clears it to 0 (no meal).
        if (meal_level == meal_idx)
        {
            meal_level = 0;
        }
        else
        {
            meal_level = meal_idx;
        }
        updateView();
    }

    public void MinusMealCount()
    {
        gl.PlaySound_PlusMinus();

        if (meal_count > 0)
        {
            meal_count--;
        }
        updateView();
    }

    public void PlusMealCount()
    {
        gl.PlaySound_PlusMinus();

        if (meal_count < 3)
        {
            meal_count++;
        }
        updateView();
    }

    public void SelectGoods(int goods_idx)
    {
        gl.PlaySound_ClickButton();

        // Flips the flag between 0 and 1.
        goods_selected[goods_idx] = 1 - goods_selected[goods_idx];
        updateView();
    }

    public void Confirm()
    {
        gl.PlaySound_ClickButton();

        // A set never stores half a meal: level 0 forces count 0, and count 0 forces level 0. The
        // costs already computed by updateView are 0 in both cases, so they stay correct.
        if (meal_level == 0)
        {
            meal_count = 0;
        }
        if (meal_count == 0)
        {
            meal_level = 0;
        }

        inputFieldMemo.text = inputFieldMemo.text.Replace('`', ' ');
        // response relies on meal_cost and goods_cost from the last updateView, which ran after
        // the last edit.
        response(REQUEST.CHANGE_CABIN_SERVICE);
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();

        Destroy(gameObject);
    }

    public void Help()
    {
        gl.PlaySound_HelpButton();

        gl.HelpNum = 6;
        Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
    }

    private void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.CHANGE_CABIN_SERVICE)
        {
            gl.UserCabinService[gl.CompanyIndex, set_idx].description = inputFieldMemo.text;
            gl.UserCabinService[gl.CompanyIndex, set_idx].meal_count = meal_count;
            gl.UserCabinService[gl.CompanyIndex, set_idx].meal_level = meal_level;

            for (int i = 0; i < goods_selected.Length; i++)
            {
                gl.UserCabinService[gl.CompanyIndex, set_idx].supply_goods[i] = goods_selected[i];
            }

            for (int i = 0; i < 3; i++)
            {
                gl.UserCabinService[gl.CompanyIndex, set_idx].cost[i] = meal_cost[i] + goods_cost[i];
            }

            // Points come from the first cost column plus a fixed 15; for example, cost[0] = 40
            // gives 55.
            gl.UserCabinService[gl.CompanyIndex, set_idx].point = gl.UserCabinService[gl.CompanyIndex, set_idx].cost[0] + 15;

            // Only routes that use the edited set get their satisfaction recalculated from their
            // two endpoint cities.
            for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
            {
                if(gl.Route[gl.CompanyIndex, i].cabin_service_set == set_idx)
                {
                    gl.Route[gl.CompanyIndex, i].service_satisfaction = gl.getServiceSatisfaction(gl.Route[gl.CompanyIndex, i].city[0], gl.Route[gl.CompanyIndex, i].city[1], gl.CompanyIndex, set_idx);
                }
            }

            if (g.select_service_vc != null)
            {
                g.select_service_vc.calcServiceSatisfaction();
                g.select_service_vc.updateView();
            }

            if (gl.TutorialOn)
            {
                // At this tutorial step the tutorial advances, the change-set button is locked and
                // the next button is unlocked.
                if (gl.TutorialIdx == TutorialStep.CHANGE_SERVICE_SET)
                {
                    SceneLoader.tutorialMgr.Next();

                    SetGui.SetButtonDisable(g.select_service_vc.buttonChangeSet);
                    SetGui.SetButtonEnable(g.select_service_vc.buttonNext);
                }
            }

            if (g.investment_vc != null)
            {
                g.investment_vc.UpdateView();
            }

            Destroy(gameObject);
        }
    }
}
