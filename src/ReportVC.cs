using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

/// <summary>
/// The financial report (prefab SubView/Report/ReportVC): the income and expense lines the turn
/// books into UserHistory (History names the rows), summed over a month, a quarter or a year of
/// the company shown. Slot 0 of UserHistory is the month last played, so a period made of the
/// slots gap_month + idx * months onward is row idx of the date list (DateListUnit), newest first.
/// Only whole quarters and years are listed: gap_month is the months played since the last one
/// ended.
/// </summary>
public class ReportVC : BaseObject
{
    /// <summary>0 month, 1 quarter, else year.</summary>
    public int reportType;
    public int gap_month;

    public Text textTitle;
    public Text textDate;
    public LeftSideButton[] buttonTab = new LeftSideButton[3];
    public ScrollViewController scrollView;

    public Text textIncomeText;
    public Text textIncome;
    public Text textExpenseText;
    public Text textExpense;
    public Text textProfitText;
    public Text textProfit;

    /// <summary>One name and one value for each entry of line_rows, in its order.</summary>
    public Text[] textLineName;
    public Text[] textLineValue;

    /// <summary>
    /// The income rows, then the expense rows that Company.CalcIncomeAndExpense takes from the
    /// month's profit, then the plane purchases and sales, which the profit leaves out.
    /// </summary>
    static readonly int[] line_rows = {
        History.PassengerIncome, History.CargoIncome, History.SubbizIncome, History.AirportIncome,
        History.PersonalExp, History.FuelExp, History.FlightExp, History.MaintenanceExp, History.SvcInvestExp,
        History.BranchExp, History.AdvInvestExp, History.SlotExp, History.OfficeExp, History.FacilityExp,
        History.LeaseExp, History.InsuranceExp, History.DepreciationExp, History.AssetSalesLoss,
        History.BuyPlaneExp, History.SellPlaneIncome };
    static readonly string[] line_keys = {
        "passenger_income", "cargo_income", "subbiz_income", "airport_income",
        "personal_exp", "fuel_exp", "flight_exp", "maintenance_exp", "svc_invest_exp",
        "branch_exp", "adv_invest_exp", "slot_exp", "office_exp", "facility_exp",
        "lease_exp", "insurance_exp", "depreciation_exp", "asset_sales_loss",
        "buy_plane_exp", "sell_plane_income" };
    const int IncomeLineNum = 4;
    const int ProfitLineNum = 18;

    Lang lang_mgr;
    int months;
    int date_num;
    int selected_idx;

    protected override void Awake()
    {
        base.Awake();
        g.report_vc = this;
    }

    void OnEnable()
    {
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    void Start()
    {
        lang_mgr = new Lang("language", "report_" + gl.Language);

        textTitle.text = lang_mgr.getString("title");
        textIncomeText.text = lang_mgr.getString("income");
        textExpenseText.text = lang_mgr.getString("expense");
        textProfitText.text = lang_mgr.getString("profit");
        for (int i = 0; i < line_keys.Length; i++)
            textLineName[i].text = lang_mgr.getString(line_keys[i]);

        buttonTab[0].setText(lang_mgr.getString("month"));
        buttonTab[1].setText(lang_mgr.getString("quarter"));
        buttonTab[2].setText(lang_mgr.getString("year"));

        updateView();
    }

    public void SelectType(int type)
    {
        gl.PlaySound_SortingButton();
        reportType = type;
        updateView();
    }

    /// <summary>
    /// Lists the periods of the chosen kind again and shows the newest; a turn played while the
    /// report is open calls this too.
    /// </summary>
    public void updateView()
    {
        for (int i = 0; i < buttonTab.Length; i++)
            buttonTab[i].deselect();
        buttonTab[reportType == 0 || reportType == 1 ? reportType : 2].select();

        months = reportType == 0 ? 1 : (reportType == 1 ? 3 : 12);
        // After 14 turns the year report starts two months back and lists one year.
        gap_month = gl.TurnNum % months;
        date_num = (Mathf.Min(gl.TurnNum, Global.HistoryNum) - gap_month) / months;
        if (date_num < 0)
            date_num = 0;

        scrollView.Init(GetComponent<Canvas>(), this, 12, date_num);
        OnSelectDate(0);
    }

    public void OnSelectDate(int idx)
    {
        selected_idx = idx;

        textDate.text = date_num > 0 ? dateText(idx) : "-";

        long income = 0;
        long expense = 0;
        for (int i = 0; i < line_rows.Length; i++)
        {
            long value = sum(line_rows[i]);
            textLineValue[i].text = Currency.currencyDollorK(value);
            if (i < IncomeLineNum)
                income += value;
            else if (i < ProfitLineNum)
                expense += value;
        }
        textIncome.text = Currency.currencyDollorK(income);
        textExpense.text = Currency.currencyDollorK(expense);
        textProfit.text = Currency.currencyDollorK(sum(History.CompanyProfit));
    }

    /// <summary>A history row summed over the months of the selected period.</summary>
    long sum(int row)
    {
        long total = 0;
        int first = gap_month + selected_idx * months;
        for (int k = first; k < first + months; k++)
            total += gl.UserHistory[gl.CompanyIndex, row, k];
        return total;
    }

    /// <summary>
    /// The period as DateListUnit writes it, from its last month: turn 1 played January 1960, so
    /// its month is 1960.1, and a quarter ending in June 1961 is 1961.2/4.
    /// </summary>
    string dateText(int idx)
    {
        int last_month = gl.TurnNum - 1 - gap_month - idx * months;
        int year = (int)Global.Year_Range.BASE_YEAR + last_month / 12;

        if (reportType == 0)
            return string.Format("{0}.{1}", year, last_month % 12 + 1);
        else if (reportType == 1)
            return string.Format("{0}.{1}/4", year, (last_month % 12) / 3 + 1);
        else
            return year.ToString();
    }

    public void OnClose()
    {
        g.report_vc = null;
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }
}
