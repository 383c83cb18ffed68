using UnityEngine;
using UnityEngine.UI;

/// <summary>The money bar of the main screen: cash, company value, date and level.</summary>
public class MoneyVC : BaseObject
{
    public Text textDate;

    public void UpdateMoneyVC() { }
    public void DirectUpdateMoneyVC() { }
    public void showCompanyInfo(bool visible) { }
    public void UpdateUserClass() { }
    public void disableButtonForEnding() { }
    public void DestroyMoneyVCObject() { }
    public void ChangeMoneyVCLayout() { }
}
