using UnityEngine;

/// <summary>The financial report (prefab SubView/Report/ReportVC).</summary>
public class ReportVC : BaseObject
{
    /// <summary>0 month, 1 quarter, else year.</summary>
    public int reportType;
    public int gap_month;

    public void OnSelectDate(int idx) { }
    public void updateView() { }
}
