/*
 * Drives the management panel for the airport record at gl.AirportInfo[gl.SelectedCityforAirport].
 * The panel shows the eight income lines, their sum and slot usage, and lets the player step five
 * usage costs within fixed ceilings, rename the airport or sell it. Start copies the stored costs,
 * name and code into working fields (changeCost, changeAirportName, changeAirportCode) before any
 * view is drawn, and edits touch only those copies. Response is where changes are written back to
 * the record, after which _AirportUIManager.updateTotalView refreshes the parent screen. Selling
 * takes two steps: SellAirport opens a price confirmation, and the yes-handler for that box's
 * index completes the sale.
 */
using UnityEngine;
using Etc.Classes.Lang;
using UnityEngine.UI;
using DG.Tweening;

public class AirportManagement : BaseObject {

    /// <summary>
    /// Cases handled by Response; every branch works on the shared record directly inside this
    /// class.
    /// </summary>
    private enum REQUEST { MANAGE_AIRPORT, GET_AIRPORT_INFO, SELL_AIRPORT, RENAME_AIRPORT }

    private AirportUIManager _AirportUIManager;

    public Text textTitle;

    public Button buttonAirportName;
    public Text textAirportName;

    /// <summary>
    /// One label per cost, in the order slot, counter, office, warehouse, lounge, which is also the
    /// order of changeCost and maxCost.
    /// </summary>
    public Text[] textCosts = new Text[5];
    /// <summary>
    /// Paired per cost: element i*2 lowers cost i and element i*2+1 raises it, the same mapping
    /// OnMinusPlusCost decodes from its argument.
    /// </summary>
    public Button[] buttonsPlusMinus = new Button[10];

    public GameObject _AirportManagementSub;
    public Text textSetAirportNameText, textAirportNameText, textAirportCodeText,
    textNameChanum, textCodeChanum;
    public InputField inputAirportName, inputAirportCode;
    public Button buttonOk;

    public Text textAirportSummaryText;
    public Text textSlotIncomeText, textCounterIncomeText, textOfficeIncomeText, textFuelTankIncomeText,
    textCargoIncomeText, textMaintenanceIncomeText, textLoungeIncomeText, textTaxText,
    textSlotIncome, textCounterIncome, textOfficeIncome, textFuelTankIncome,
    textCargoIncome, textMaintenanceIncome, textLoungeIncome, textTaxIncome,
    textTotalProfitText, textTotalProfit, textProfitVariation, textCurrentSlotText,
    textUsedSlot, textTotalSlot, textSetCostText, textSlotCostText, textCounterCostText,
    textOfficeCostText, textCargoCostText, textLoungeCostText;

    public Button buttonSellAirport, buttonSetting;

    /// <summary>
    /// Upper bound for each entry of changeCost, set once in initData; the lower bound is zero.
    /// </summary>
    private int[] maxCost = new int[5];

    /// <summary>
    /// Working copy of the five costs; comparing it with the record tells whether anything has
    /// changed.
    /// </summary>
    private int[] changeCost = new int[5];
    private string changeAirportName, changeAirportCode;

    /// <summary>
    /// Set by the GET_AIRPORT_INFO branch of Response and read again by the SELL_AIRPORT branch, so
    /// the amount paid is the one shown in the confirmation box.
    /// </summary>
    private int sell_cost;

    private void Start() {
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        // initData has to run before updateView, which reads changeCost and maxCost to fill the
        // labels and enable the buttons.
        initData();
        updateView();
        updateText();
        // The rename sub-panel starts hidden and is opened by SetAirportName.
        _AirportManagementSub.SetActive (false);
    }

    private void initData() {
        // open_year is clamped to at most 6 before the ceilings are derived from it.
        int open_year = 6;
        if (open_year > 6)
            open_year = 6;

        // With open_year at 6 the ceilings come out as 8, 24, 32, 63 and 108 for slot, counter,
        // office, warehouse and lounge.
        maxCost[0] = (open_year + 2) * 1;
        maxCost[1] = (open_year + 2) * 3;
        maxCost[2] = (open_year + 2) * 4;
        maxCost[3] = (open_year + 3) * 7;
        maxCost[4] = (open_year + 12) * 6;
        
        // The working costs start equal to the record, so the setting button stays disabled until
        // a step changes one of them.
        changeCost[0] = gl.AirportInfo[gl.SelectedCityforAirport].slot_cost;
        changeCost[1] = gl.AirportInfo[gl.SelectedCityforAirport].counter_cost;
        changeCost[2] = gl.AirportInfo[gl.SelectedCityforAirport].office_cost;
        changeCost[3] = gl.AirportInfo[gl.SelectedCityforAirport].warehouse_cost;
        changeCost[4] = gl.AirportInfo[gl.SelectedCityforAirport].lounge_cost;
        changeAirportName = gl.AirportInfo [gl.SelectedCityforAirport].name;
        changeAirportCode = gl.AirportInfo [gl.SelectedCityforAirport].code;
    }

    private void updateView() {
        textAirportName.text = gl.AirportInfo[gl.SelectedCityforAirport].name + "(" + gl.AirportInfo[gl.SelectedCityforAirport].code + ")";
        inputAirportName.text = gl.AirportInfo [gl.SelectedCityforAirport].name;
        inputAirportCode.text = gl.AirportInfo [gl.SelectedCityforAirport].code;

        textSlotIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].slot_income));
        textCounterIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].counter_income));
        textOfficeIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].office_income));
        textFuelTankIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].fueltank_income));
        textCargoIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].storage_income));
        textMaintenanceIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].maintenance_income));
        textLoungeIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].lounge_income));
        textTaxIncome.text = string.Format("${0}K", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].tax_income));

        // Sum of the eight income fields in int arithmetic; its sign picks the colour below.
        int profit = gl.AirportInfo[gl.SelectedCityforAirport].slot_income + gl.AirportInfo[gl.SelectedCityforAirport].counter_income + gl.AirportInfo[gl.SelectedCityforAirport].office_income + gl.AirportInfo[gl.SelectedCityforAirport].fueltank_income + gl.AirportInfo[gl.SelectedCityforAirport].storage_income + gl.AirportInfo[gl.SelectedCityforAirport].maintenance_income + gl.AirportInfo[gl.SelectedCityforAirport].lounge_income + gl.AirportInfo[gl.SelectedCityforAirport].tax_income;

        // A zero total shows a black dash instead of an amount; a positive total is green, a
        // negative one red, and currencyL formats the amount.
        if (profit == 0) {
            textTotalProfit.color = Color.black;
            textTotalProfit.text = "-";
        } else {
            if (profit > 0)
                textTotalProfit.color = gl.Green;
            else
                textTotalProfit.color = gl.Red;
            textTotalProfit.text = "$" + Currency.currencyL(profit);
        }

        textTotalSlot.text = " / " + gl.AirportInfo[gl.SelectedCityforAirport].total_slot.ToString();
        textUsedSlot.text = gl.AirportInfo[gl.SelectedCityforAirport].used_slot.ToString();

        for (int i = 0; i < 5; i++)
            textCosts[i].text = string.Format("${0}K", changeCost[i]);

        // A cost at zero disables its minus button and a cost at its ceiling disables its plus
        // button, so the offered steps stay inside 0..maxCost.
        for (int i = 0; i < 5; i++) {
            if (changeCost[i] <= 0)
                SetGui.SetButtonDisable(buttonsPlusMinus[i * 2]);
            else
                SetGui.SetButtonEnable(buttonsPlusMinus[i * 2]);

            if (changeCost[i] >= maxCost[i])
                SetGui.SetButtonDisable(buttonsPlusMinus[i * 2 + 1]);
            else
                SetGui.SetButtonEnable(buttonsPlusMinus[i * 2 + 1]);
        }
        
        // The working costs still match the record at this point, so there is nothing to apply
        // yet.
        SetGui.SetButtonDisable (buttonSetting);
    }

    public void updateText() {
        // Returns without touching any label when gl is null.
        if (gl == null)
            return;

        // Strings come from the table named airportmanagement_ followed by the current language.
        Lang lang = new Lang("language", string.Format("airportmanagement_{0}", gl.Language));

        textTitle.text = lang.getString("title");

        textAirportSummaryText.text = lang.getString("airportsummary");
        textSlotIncomeText.text = lang.getString("slotincome");
        textCounterIncomeText.text = lang.getString("counterincome");
        textOfficeIncomeText.text = lang.getString("officeincome");
        textFuelTankIncomeText.text = lang.getString("fuelincome");
        textCargoIncomeText.text = lang.getString("cargoincome");
        textMaintenanceIncomeText.text = lang.getString("maintenaceincome");
        textLoungeIncomeText.text = lang.getString("loungeincome");
        textTaxText.text = lang.getString("taxincome");
        textTotalProfitText.text = lang.getString("totalprofit");
        textCurrentSlotText.text = lang.getString("totalslot");
        textSetCostText.text = lang.getString("set_cost");
        textSlotCostText.text = lang.getString("slotcost");
        textCounterCostText.text = lang.getString("countercost");
        textOfficeCostText.text = lang.getString("officecost");
        textCargoCostText.text = lang.getString("cargocost");
        textLoungeCostText.text = lang.getString("loungecost");

        buttonSellAirport.transform.Find("Text").GetComponent<Text>().text = lang.getString("sellairport");
        buttonSetting.transform.Find("Text").GetComponent<Text>().text = lang.getString("setting");

        textSetAirportNameText.text = lang.getString("set_airport_name");
        textAirportNameText.text = lang.getString("airportnametext");
        textAirportCodeText.text = lang.getString("airportcodetext");
        textNameChanum.text = lang.getString("char1");
        textCodeChanum.text = lang.getString("char2");
        buttonOk.transform.Find("Text").GetComponent<Text>().text = lang.getString("ok");
    }

    /// <summary>
    /// Redraws one cost after a step and re-evaluates its two buttons the same way updateView does.
    /// </summary>
    private void updateTextCost(int idx) {
        textCosts[idx].text = string.Format("${0}K", changeCost[idx]);

        if (changeCost[idx] <= 0)
            SetGui.SetButtonDisable(buttonsPlusMinus[idx * 2]);
        else
            SetGui.SetButtonEnable(buttonsPlusMinus[idx * 2]);

        if (changeCost[idx] >= maxCost[idx])
            SetGui.SetButtonDisable(buttonsPlusMinus[idx * 2 + 1]);
        else
            SetGui.SetButtonEnable(buttonsPlusMinus[idx * 2 + 1]);

        // The setting button is enabled while at least one working cost differs from the record;
        // stepping every cost back to its stored value disables it again.
        if (changeCost [0] != gl.AirportInfo [gl.SelectedCityforAirport].slot_cost || changeCost [1] != gl.AirportInfo [gl.SelectedCityforAirport].counter_cost
            || changeCost [2] != gl.AirportInfo [gl.SelectedCityforAirport].office_cost || changeCost [3] != gl.AirportInfo [gl.SelectedCityforAirport].warehouse_cost
            || changeCost [4] != gl.AirportInfo [gl.SelectedCityforAirport].lounge_cost)
            SetGui.SetButtonEnable (buttonSetting);
        else
            SetGui.SetButtonDisable (buttonSetting);
    }

    /// <summary>
    /// Rejects any string containing a backtick, the character that joins the fields of the request
    /// strings built in this document. An empty string passes.
    /// </summary>
    private bool checkValidName(string str) {
        string notValid = "`";
        for (int i = 0; i < str.Length; i++)
            for (int j = 0; j < notValid.Length; j++)
                if (str [i] == notValid [j]) {
                    return false;
                }
        return true;
    }

    /// <summary>
    /// Accepts only uppercase ASCII letters and digits: each character of str is compared as a
    /// number with the bytes of the allowed set, and the first character matching none of them
    /// returns false. Example: AB1 passes, A-1 fails at the hyphen. Lowercase letters fail, and an
    /// empty string passes, so the callers check length separately.
    /// </summary>
    private bool checkValidCode(string str) {
        string valid = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
        byte[] compare = System.Text.Encoding.ASCII.GetBytes (valid);
        int c_len = compare.Length;
        int s_len = str.Length;
        int count = 0;
        for (int i = 0; i < s_len; i++) {
            for (int j = 0; j < c_len; j++)
                if (str [i] == compare [j])
                    count++;
            if (count == 0)
                return false;
            count = 0;
        }
        return true;
    }

    /// <summary>
    /// Only warns; the typed name stays in the field and Ok validates it again.
    /// </summary>
    public void NameFieldEditingDidEnd() {
        if (!checkValidName (inputAirportName.text)) {
            showMessageBox(2, 152);
        } else if (inputAirportName.text.Length < 4) {
            showMessageBox (2, 201);
        }
    }
    public void CodeFieldEditingDidEnd() {
        // Uppercasing first lets lowercase input pass checkValidCode.
        inputAirportCode.text = inputAirportCode.text.ToUpper ();
        if (!checkValidCode (inputAirportCode.text)) {
            // A code with invalid characters is cleared, while a code of the wrong length is kept
            // and only warned about.
            inputAirportCode.text = string.Empty;
            showMessageBox(2, 106);
        } else if (inputAirportCode.text.Length != 3) {
            showMessageBox (2, 203);
        }
    }

    public void OnMinusPlusCost(int btn_idx) {
        // Even indices lower cost btn_idx / 2 and odd ones raise it; for example 5 raises cost 2,
        // the office cost. The bounds are rechecked here, so a step past 0 or maxCost does
        // nothing.
        if (btn_idx % 2 == 0) {
            if (changeCost[btn_idx / 2] > 0) {
                gl.PlaySound_PlusMinus();
                changeCost[btn_idx / 2]--;
                updateTextCost(btn_idx / 2);
            }
        } else {
            if (changeCost[btn_idx / 2] < maxCost[btn_idx / 2]) {
                gl.PlaySound_PlusMinus();
                changeCost[btn_idx / 2]++;
                updateTextCost(btn_idx / 2);
            }
        }
    }

    public void SetAirportName() {
        gl.PlaySound_ClickButton ();
        _AirportManagementSub.SetActive (true);
    }

    /// <summary>
    /// Runs the same checks as the two edit handlers, in order: name characters, a name length of
    /// at least 4, code characters, a code length of exactly 3. The first failure shows its message
    /// and leaves the sub-panel open.
    /// </summary>
    public void Ok() {
        gl.PlaySound_ClickButton ();
        if (!checkValidName (inputAirportName.text)) {
            showMessageBox(2, 152);
        } else if (inputAirportName.text.Length < 4) {
            showMessageBox (2, 201);
        } else if (!checkValidCode (inputAirportCode.text)) {
            inputAirportCode.text = string.Empty;
            showMessageBox(2, 106);
        } else if (inputAirportCode.text.Length != 3) {
            showMessageBox (2, 203);
        } else {
            changeAirportName = inputAirportName.text;
            changeAirportCode = inputAirportCode.text;
            _AirportManagementSub.SetActive (false);
            // A rename is applied only when the name or the code actually differs from the record.
            if (!changeAirportName.Equals (gl.AirportInfo [gl.SelectedCityforAirport].name) || !changeAirportCode.Equals (gl.AirportInfo [gl.SelectedCityforAirport].code)) {
                Response (REQUEST.RENAME_AIRPORT);
            }
        }
    }

    public void OnCloseSetAirportName() {
        gl.PlaySound_ClickButton ();
        _AirportManagementSub.SetActive(false);
    }

    public void SellAirport() {
        gl.PlaySound_ClickButton();
        Response(REQUEST.GET_AIRPORT_INFO);
    }

    public void OnSetting() {
        // Same change test as updateTextCost; with no difference the click does nothing.
        if (changeCost [0] != gl.AirportInfo [gl.SelectedCityforAirport].slot_cost || changeCost [1] != gl.AirportInfo [gl.SelectedCityforAirport].counter_cost
            || changeCost [2] != gl.AirportInfo [gl.SelectedCityforAirport].office_cost || changeCost [3] != gl.AirportInfo [gl.SelectedCityforAirport].warehouse_cost
            || changeCost [4] != gl.AirportInfo [gl.SelectedCityforAirport].lounge_cost) {
            Response (REQUEST.MANAGE_AIRPORT);
        }
    }

    public void OnClose() {
        gl.PlaySound_ClosingPage();
        // The sub-view flag is cleared before the panel object is destroyed.
        gl.IsAirportSubView = false;
        Destroy(transform.gameObject);
    }

    protected override void closeMessageYes(int message_index) {
        base.closeMessageYes(message_index);
        // 123 is the confirmation box opened by the GET_AIRPORT_INFO branch of Response, so a sale
        // goes ahead only after the player accepts the shown price.
        if (message_index == 123) {
            string sendData = Global.GetRequestID().ToString() + "` " + gl.SelectedCityforAirport.ToString() + "` " + gl.SelectedAirportforAirport.ToString() + "` " + gl.UserID + "` " + gl.Passwd;

            Response(REQUEST.SELL_AIRPORT);
        }
    }

    protected override void ChangeViewByMessageClose(int message_index) {
        base.ChangeViewByMessageClose(message_index);
        // 26 is the box shown after a cost change, rename or sale; closing it also closes this
        // panel.
        if (message_index == 26) {
            OnClose();
        }
    }

    private void Response(REQUEST request_idx) {
        // Copies the five working costs into the record, refreshes the parent view and closes the
        // panel.
        if (request_idx == REQUEST.MANAGE_AIRPORT) {
            showMessageBox(1, 26);
            gl.AirportInfo[gl.SelectedCityforAirport].slot_cost = changeCost[0];
            gl.AirportInfo[gl.SelectedCityforAirport].counter_cost = changeCost[1];
            gl.AirportInfo[gl.SelectedCityforAirport].office_cost = changeCost[2];
            gl.AirportInfo[gl.SelectedCityforAirport].warehouse_cost = changeCost[3];
            gl.AirportInfo[gl.SelectedCityforAirport].lounge_cost = changeCost[4];
            _AirportUIManager.updateTotalView();
            OnClose();
        } else if (request_idx == REQUEST.GET_AIRPORT_INFO) {
            sell_cost = gl.getAirportBuyCost(gl.SelectedCityforAirport);
            // The offer is 90% of the buy cost, truncated by the int cast: a buy cost of 1005
            // gives 904.5 and then 904.
            string text = string.Format("$ {0}K", Currency.currency((int)(sell_cost * 0.9)));
            showMessageBox(3, 123, text, false);
        } else if (request_idx == REQUEST.SELL_AIRPORT) {
            // Adds the same truncated 90% that the confirmation showed, based on the sell_cost
            // stored by the earlier branch.
            gl.CompanyCash[0] += (int)(sell_cost * 0.9);
            UpdateMoneyView();
            // Ownership passes back to the owner named National.
            gl.AirportInfo[gl.SelectedCityforAirport].own = 0;
            gl.AirportInfo[gl.SelectedCityforAirport].owner = "National";
            _AirportUIManager.updateTotalView();

            // Any pending sub-view held in SceneLoader.WillRemoveSubView is destroyed and the
            // reference cleared.
            if (SceneLoader.WillRemoveSubView != null) {
                Destroy(SceneLoader.WillRemoveSubView);
                SceneLoader.WillRemoveSubView = null;
            }
            showDelayMessageBox(1, 26, null, true);
        } else if (request_idx == REQUEST.RENAME_AIRPORT) {
            showMessageBox (1, 26);
            // The label is set directly because updateView is not run again after a rename.
            textAirportName.text = changeAirportName + "(" + changeAirportCode + ")";
            gl.AirportInfo [gl.SelectedCityforAirport].name = changeAirportName;
            gl.AirportInfo [gl.SelectedCityforAirport].code = changeAirportCode;
            _AirportUIManager.updateTotalView ();
        }
    }
}
