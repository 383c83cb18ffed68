/*
 * Runs the fuel trading screen, where the player picks a whole-unit amount to buy or sell; the
 * active tab decides which limits and price apply. Start measures the tab sizes. InitView then
 * loads the text and totals the company's tanks, FuelInfoUpdate fills in the storage figures,
 * UpdateView draws the active panel and GraphUpdate plots the price history. fuel_count and
 * fuel_price are shared by both tabs: the plus, minus and full buttons change fuel_count,
 * UpdateView turns it into fuel_price, and response spends or credits that stored price while
 * updating the global fuel stock, cash and average price.
 */
using UnityEngine;
using UnityEngine.UI;
public class FuelTradeVC : BaseObject
{
    /// <summary>
    /// Number of price samples plotted; GraphUpdate reads this many entries from FuelPriceHistory
    /// and GraphData.
    /// </summary>
    private int GraphDataNum = 60;
    /// <summary>
    /// Multiplier on FuelPriceHistory[0] that gives the unit price for both buying and selling;
    /// selling applies a further 0.98 on top.
    /// </summary>
    private float discountRate = 0.75f;

    enum REQUEST
    {
        BUY_FUEL = 0,
        SELL_FUEL,
    }

    private GameObject parent_vc;
    private Etc.Classes.Lang.Lang lang_mgr;
    public RectTransform frame;
    public Text fuelTitle;
    public Text fuelCurrentWholesalePrice;
    public Text fuelOffPrice;
    public Text fuelPurchase;
    public Text fuelPurchaseMsg;
    public Text fuelTotalExpense;
    public Text fuelPurchaseBtn;
    public Text fuelSell;
    public Text fuelSellMsg;
    public Text fuelTotalIncome;
    public Text fuelSellBtn;
    public Image graphPanel;
    public Text textTotalFuelText;
    public Text totalFuel;
    public Text textHoldingCapacityText;
    public Text holdingCapacity;
    public Text fuelStorageCapacity;
    public Slider fuelCapacity;
    public Text fuelCapacityText;
    public Image fuelCapacityFill;
    public Text fuelAveragePriceText;
    public Text fuelAveragePrice;
    public Text currentWholesalePrice;
    public Text textFuelTradeText;
    public Button[] tab;
    public Sprite[] tabImage;
    public GameObject[] panel;
    public Text fuelPurchaseCount;
    public Button fuelPurchaseMinus;
    public Button fuelPurchasePlus;
    public Button fuelPurchaseFull;
    public Text fuelPurchasePrice;
    public Button fuelPurchaseButton;
    public Text fuelSellCount;
    public Button fuelSellMinus;
    public Button fuelSellPlus;
    public Button fuelSellFull;
    public Text fuelSellPrice;
    public Button fuelSellButton;
    /// <summary>
    /// Sum of fuel_tank over every city for the company, set in InitView; storage capacity
    /// everywhere is this times Global.FuelCapacityPerTank.
    /// </summary>
    private int total_oil_storage;
    private string text_month;
    /// <summary>
    /// Amount chosen on the active tab; SelectTab and each completed trade reset it to zero, so one
    /// tab's count never carries into the other.
    /// </summary>
    private long fuel_count;
    /// <summary>
    /// Price of fuel_count as last computed by UpdateView for the active tab; response charges or
    /// credits this stored value rather than recomputing it.
    /// </summary>
    private long fuel_price;
    private int now_tab;
    private RectTransform rt_tab_purchase;
    private RectTransform rt_tab_sell;
    /// <summary>
    /// These two sizes are read in Start from the purchase and sell tabs as first laid out, and
    /// UpdateView swaps them between the tabs to mark the active one.
    /// </summary>
    private Vector2 on_tab_size;
    private Vector2 off_tab_size;

    private void Start()
    {
        now_tab = 0;
        // The tab sizes must be captured before UpdateView assigns them, and InitView must run
        // before FuelInfoUpdate and UpdateView because both read total_oil_storage.
        rt_tab_purchase = tab[0].GetComponent<RectTransform>();
        rt_tab_sell = tab[1].GetComponent<RectTransform>();
        on_tab_size = rt_tab_purchase.rect.size;
        off_tab_size = rt_tab_sell.rect.size;
        InitView();
        FuelInfoUpdate();
        UpdateView();
        GraphUpdate();
    }

    public void SetParentVC(GameObject parent_vc)
    {
        this.parent_vc = parent_vc;
    }
    public void InitView()
    {
        if (gl == null)
        {
            return;
        }
        // Strings come from the "fuel_trade_" table for the current language.
        lang_mgr = new Etc.Classes.Lang.Lang("language", "fuel_trade_" + gl.Language.ToString());
        fuelTitle.text = lang_mgr.getString("title");
        textTotalFuelText.text = lang_mgr.getString("tank_num");
        textHoldingCapacityText.text = lang_mgr.getString("tank_capacity");
        fuelCurrentWholesalePrice.text = lang_mgr.getString("currentwholesaleprice");
        fuelAveragePriceText.text = lang_mgr.getString("averagepurchaseprice");
        fuelOffPrice.text = lang_mgr.getString("offprice");
        fuelPurchase.text = lang_mgr.getString("purchase");
        fuelPurchaseMsg.text = lang_mgr.getString("purchasemsg");
        fuelTotalExpense.text = lang_mgr.getString("totalexpense");
        fuelPurchaseBtn.text = lang_mgr.getString("purchase");
        fuelSell.text = lang_mgr.getString("sell");
        fuelSellMsg.text = lang_mgr.getString("sellmsg");
        fuelTotalIncome.text = lang_mgr.getString("totalincome");
        fuelSellBtn.text = lang_mgr.getString("sell");
        textFuelTradeText.text = lang_mgr.getString("title");

        // Reset before summing, so calling InitView again does not double the tank count.
        total_oil_storage = 0;
        for (int i = 0; i < Global.CityNum; i++)
        {
            total_oil_storage += gl.UserAirport[gl.CompanyIndex, i].fuel_tank;
        }
    }

    // 그래프 업데이트
    public void GraphUpdate()
    {
        // Copies the history in reverse, so GraphData[0, 59] receives FuelPriceHistory[0], the
        // price UpdateView trades at, and the oldest sample ends up at index 0.
        for (int i = 0; i < GraphDataNum; i++)
        {
            gl.GraphData[0, GraphDataNum - 1 - i] = (long)gl.FuelPriceHistory[i];
        }

        // Counts the samples from the first non-zero one onward. If only the 10 newest prices are
        // non-zero, indices 0 to 49 are zero and zero_num ends at 10; an all-zero history gives 0.
        int zero_num = GraphDataNum;
        for (int i = 0; i < GraphDataNum; i++)
        {
            if (gl.GraphData[0, i] == 0)
            {
                zero_num--;
            }
            else
            {
                break;
            }
        }

        // Moves the non-zero tail of all four rows to the start and scales it by 1000; with
        // zero_num 10, each GraphData[j, k] takes GraphData[j, k + 50]. Because reads are at or
        // ahead of the write index, no source value is overwritten before it is copied, and
        // zero_num 60 simply scales in place.
        for (int k = 0; k < zero_num; k++)
        {
            for (int j = 0; j < 4; j++)
            {
                gl.GraphData[j, k] = gl.GraphData[j, k + GraphDataNum - zero_num] * 1000;
            }
        }

        // Plots one line from row 0 with zero_num points and a grid every 6 points; the y maximum
        // of 0 and the empty axis labels are passed straight to GraphView.
        AddGraph(0, 1, gl.Yellow, 2, new Color(1.0f, 1.0f, 1.0f), 1.0f, zero_num, 6, string.Empty, string.Empty, 0);
    }

    public void FuelInfoUpdate()
    {
        totalFuel.text = total_oil_storage.ToString();
        holdingCapacity.text = Currency.currency((int)gl.HoldingFuel[gl.CompanyIndex]) + " Mℓ";
        fuelStorageCapacity.text = Currency.currency(Global.FuelCapacityPerTank * total_oil_storage) + " Mℓ";
        // Fill fraction of total storage, which OnFuelValueChanged shows as a percentage.
        fuelCapacity.value = gl.HoldingFuel[gl.CompanyIndex] / (Global.FuelCapacityPerTank * total_oil_storage);
        fuelAveragePrice.text = "$" + Currency.currencyL(gl.AveFuelPrice[gl.CompanyIndex]) + "/Mℓ ";
        // Shows the discounted unit price with one decimal place.
        currentWholesalePrice.text = CustomCurrency("$ ", gl.FuelPriceHistory[0] * discountRate, "K/Mℓ");
        // SelectTab returns at once when given now_tab, so this leaves the tab and fuel_count
        // unchanged.
        SelectTab(now_tab);
    }

    public void UpdateView()
    {
        if (gl == null)
        {
            return;
        }
        // Tab 0 is purchase. Its panel shows, its tab gets the first sprite and the larger size
        // and stops taking clicks, and tab 1 gets the reverse.
        if (now_tab == 0)
        {
            panel[0].SetActive(true);
            panel[1].SetActive(false);
            tab[0].image.sprite = tabImage[0];
            tab[1].image.sprite = tabImage[1];
            rt_tab_purchase.sizeDelta = on_tab_size;
            rt_tab_sell.sizeDelta = off_tab_size;
            tab[0].transition = Selectable.Transition.None;
            tab[1].transition = Selectable.Transition.ColorTint;
            tab[0].interactable = false;
            tab[1].interactable = true;
            if (fuel_count == 0)
            {
                SetGui.SetButtonDisable(fuelPurchaseMinus);
            }
            else
            {
                SetGui.SetButtonEnable(fuelPurchaseMinus);
            }
            // Plus and full are blocked when one more unit would cost more than CompanyCash[0], or
            // when holdings plus the chosen amount already reach total capacity. With a capacity
            // of 100 and 97 held, the count can rise to 3 and then stops.
            if ((int)((fuel_count + 1) * (gl.FuelPriceHistory[0] * discountRate)) > gl.CompanyCash[0])
            {
                SetGui.SetButtonDisable(fuelPurchasePlus);
                SetGui.SetButtonDisable(fuelPurchaseFull);
            }
            else if (gl.HoldingFuel[gl.CompanyIndex] + fuel_count >= (total_oil_storage * Global.FuelCapacityPerTank))
            {
                SetGui.SetButtonDisable(fuelPurchasePlus);
                SetGui.SetButtonDisable(fuelPurchaseFull);
            }
            else
            {
                SetGui.SetButtonEnable(fuelPurchasePlus);
                SetGui.SetButtonEnable(fuelPurchaseFull);
            }
            fuelPurchaseCount.text = Currency.currency(fuel_count) + " Mℓ";
            // Rounded to the nearest whole number by adding 0.5 before the cast.
            // FuelPriceHistory[0] of 2.0 gives a unit price of 1.5, so 3 units cost 4.5 + 0.5,
            // giving 5.
            fuel_price = (int)(fuel_count * ((gl.FuelPriceHistory[0] * discountRate)) + 0.5f);
            fuelPurchasePrice.text = "$ " + Currency.currencyL(fuel_price);
            if (fuel_count == 0)
            {
                SetGui.SetButtonDisable(fuelPurchaseButton);
            }
            else
            {
                SetGui.SetButtonEnable(fuelPurchaseButton);
            }
        }
        else
        {
            panel[0].SetActive(false);
            panel[1].SetActive(true);
            tab[0].image.sprite = tabImage[1];
            tab[1].image.sprite = tabImage[0];
            rt_tab_purchase.sizeDelta = off_tab_size;
            rt_tab_sell.sizeDelta = on_tab_size;
            tab[0].transition = Selectable.Transition.ColorTint;
            tab[1].transition = Selectable.Transition.None;
            tab[0].interactable = true;
            tab[1].interactable = false;

            if (fuel_count == 0)
            {
                SetGui.SetButtonDisable(fuelSellMinus);
            }
            else
            {
                SetGui.SetButtonEnable(fuelSellMinus);
            }
            // Selling is capped by holdings alone: the count can rise only while count + 1 stays
            // within HoldingFuel.
            if (fuel_count + 1 > gl.HoldingFuel[gl.CompanyIndex])
            {
                SetGui.SetButtonDisable(fuelSellPlus);
                SetGui.SetButtonDisable(fuelSellFull);
            }
            else
            {
                SetGui.SetButtonEnable(fuelSellPlus);
                SetGui.SetButtonEnable(fuelSellFull);
            }
            fuelSellCount.text = Currency.currency(fuel_count) + " Mℓ";
            // The sale unit price is 0.98 of the purchase unit price. At FuelPriceHistory[0] of
            // 2.0 each unit earns 1.47, so 10 units give 14.7 + 0.5, giving 15.
            fuel_price = (int)(fuel_count * gl.FuelPriceHistory[0] * discountRate * 0.98f + 0.5f);
            fuelSellPrice.text = "$ " + Currency.currencyL(fuel_price);
            if (fuel_count == 0)
            {
                SetGui.SetButtonDisable(fuelSellButton);
            }
            else
            {
                SetGui.SetButtonEnable(fuelSellButton);
            }
        }        
    }

    public void OnTouchMinus()
    {
        // Stops at zero, and no sound plays for a press that changes nothing.
        if (fuel_count <= 0)
        {
            return;
        }
        gl.PlaySound_PlusMinus();
        fuel_count--;
        UpdateView();
    }
    public void OnTouchPlus()
    {
        if (now_tab == 0)
        {
            // Repeats the two limits from UpdateView's purchase branch, so a press beyond them
            // does nothing here either.
            if ((int)((fuel_count + 1) * (gl.FuelPriceHistory[0] * discountRate)) > gl.CompanyCash[0])
            {
                return;
            }
            if (gl.HoldingFuel[gl.CompanyIndex] + fuel_count >= (total_oil_storage * Global.FuelCapacityPerTank))
            {
                return;
            }
            gl.PlaySound_PlusMinus();
            fuel_count++;
            UpdateView();
        }
        else
        {
            if (fuel_count + 1 > gl.HoldingFuel[gl.CompanyIndex])
            {
                return;
            }
            gl.PlaySound_PlusMinus();
            fuel_count++;
            UpdateView();
        }        
    }
    public void OnTouchFull()
    {
        gl.PlaySound_ClickButton();
        // Starts from zero, so the result does not depend on the previous count.
        fuel_count = 0;
        if (now_tab == 0)
        {
            // Adds one unit at a time while i + 1 units are affordable, stopping early once
            // storage is full. The result is the smaller of the affordable amount and the free
            // capacity: cash for 8 units with room for 3 gives 3.
            for (int i = 0; (int)((i + 1) * (gl.FuelPriceHistory[0] * discountRate)) <= gl.CompanyCash[0]; i++)
            {
                if (gl.HoldingFuel[gl.CompanyIndex] + fuel_count >= (total_oil_storage * Global.FuelCapacityPerTank))
                {
                    UpdateView();
                    return;
                }
                fuel_count++;
            }
        }
        else
        {
            // Counts the whole units that fit within HoldingFuel, so every held unit is offered
            // for sale.
            for (int i = 0; (i + 1) <= gl.HoldingFuel[gl.CompanyIndex]; i++)
            {
                Debug.Log(i + (" + 1 = " + i + 1) + (" is true! fuel is " + gl.HoldingFuel[gl.CompanyIndex]));
                fuel_count++;
            }
        }
        Debug.Log("count is " + fuel_count);
        UpdateView();
    }  

    /// <summary>
    /// The parameters are copied onto a new GraphView, which draws into graphPanel using the data
    /// in gl.
    /// </summary>
    void AddGraph(int start_array_idx, int lines, Color line_color, float line_width, Color frame_color, float frame_width, int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value)
    {
        GraphView gv = new GraphView();
        gv.start_array_idx = start_array_idx;
        gv.lines = lines;
        gv.line_color = line_color;
        gv.line_width = line_width;
        gv.frame_color = frame_color;
        gv.frame_width = frame_width;
        gv.x_points = x_points;
        gv.x_grid_gap = x_grid_gap;
        gv.x_axis_label = x_axis_label;
        gv.y_axis_label = y_axis_label;
        gv.y_max_value = y_max_value;
        gv.drawGraph(gl, graphPanel.rectTransform);
        // Deactivating and reactivating the object makes its components run OnDisable and OnEnable
        // again after drawing.
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    public void SelectTab(int index)
    {
        // Picking the tab already shown does nothing, not even a sound.
        if (now_tab == index)
        {
            return;
        }

        gl.PlaySound_ClickButton();
        now_tab = index;
        // The count is cleared because buying and selling have different limits.
        fuel_count = 0;
        UpdateView();
    }

    public void OnTouchPurchase()
    {
        gl.PlaySound_ClickButton();
        response(REQUEST.BUY_FUEL);
    }

    public void OnTouchSell()
    {
        gl.PlaySound_ClickButton();
        response(REQUEST.SELL_FUEL);
    }

    public void OnTouchClose()
    {
        // Removes the Vectrosity canvas that the graph lines were drawn on, together with this
        // screen.
        Destroy(Vectrosity.VectorLine.canvas.gameObject);
        gl.PlaySound_BackButton();
        Destroy(this.gameObject);
    }

    public void OnFuelValueChanged()
    {
        if (gl == null)
        {
            return;
        }
        // A slider value of 0.4567 shows as "45.7%".
        fuelCapacityText.text = string.Format("{0:f1}%", (fuelCapacity.value) * 100);
    }

    private void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.BUY_FUEL)
        {            
            // The new average weights old holdings at the old average and new units at the current
            // unit price, so it must be computed before HoldingFuel grows. Holding 100 at 20 and
            // buying 50 at 15 gives (2000 + 750 + 0.5) / 150 = 18.34, stored as 18.
            gl.AveFuelPrice[gl.CompanyIndex] = (int)((gl.HoldingFuel[gl.CompanyIndex] * (gl.AveFuelPrice[gl.CompanyIndex])
                + fuel_count * gl.FuelPriceHistory[0] * discountRate + 0.5f)
                / (gl.HoldingFuel[gl.CompanyIndex] + fuel_count));
            gl.HoldingFuel[gl.CompanyIndex] += fuel_count;
            // Charges the fuel_price from the last UpdateView, which matches fuel_count because
            // every change to the count calls UpdateView.
            gl.CompanyCash[0] -= fuel_price;
            FuelInfoUpdate();
            // Cleared only after the totals above are updated; the UpdateView that follows
            // recomputes fuel_price as 0.
            fuel_count = 0;
            UpdateView();
            UpdateMoneyView();
            if (parent_vc != null)
            {
                // DontRequireReceiver stops the call from raising an error when the parent has no
                // UpdateView method.
                parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
            }
            showDelayMessageBox(1, 48, null, false);
        }
        else if (request_idx == REQUEST.SELL_FUEL)        
        {
            // Selling leaves AveFuelPrice unchanged.
            gl.HoldingFuel[gl.CompanyIndex] -= fuel_count;
            gl.CompanyCash[0] += fuel_price;
            // Adds the per-unit gap between average cost and sale price times the amount sold. An
            // average of 20, FuelPriceHistory[0] of 20 (a sale unit price of 14.7) and 10 units
            // add 53; selling above the average adds a negative amount.
            gl.User[0].asset_sales_loss += (int)(fuel_count * (gl.AveFuelPrice[gl.CompanyIndex] - (gl.FuelPriceHistory[0] * discountRate * 0.98f)) + 0.5f);
            FuelInfoUpdate();
            fuel_count = 0;
            UpdateView();
            UpdateMoneyView();
            if (parent_vc != null)
            {
                parent_vc.SendMessage("UpdateView", SendMessageOptions.DontRequireReceiver);
            }
            showDelayMessageBox(1, 48, null, false);
        }
    }

    private string CustomCurrency(string head, float value, string tail)
    {
        // head and tail are spliced into a custom numeric format string as literal text, so they
        // must not contain format characters such as 0, #, . or braces. The float version shows
        // one decimal place with digit grouping; the long and int versions show no decimals.
        return string.Format("{0:" + head + ",#,0.0" + tail + "}", value);
    }
    private string CustomCurrency(string head, long value, string tail)
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }
    private string CustomCurrency(string head, int value, string tail)
    {
        return string.Format("{0:" + head + "#,0" + tail + "}", value);
    }

    public void OnTouchDebug()
    {
        if (gl == null)
        {
            return;
        }
        // Writes the company's cash to the log between marker lines.
        Debug.Log("#\tD E B U G\t#");
        Debug.Log(string.Empty);
        Debug.Log(gl.CompanyCash[0]);
        Debug.Log(string.Empty);
        Debug.Log("################");
    }
}
