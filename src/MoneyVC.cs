using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The money bar of the main screen (SceneLoader.MoneyVCmgr): the name, cash, company value and
/// level of the company shown (the player's, or a rival's while one is viewed) and the date.
/// </summary>
public class MoneyVC : BaseObject
{
    public GameObject objCompanyInfo;
    public Text textCompanyName;
    public Text textCash;
    public Text textCompanyValue;
    public Text textLevel;
    public Text textDate;

    protected override void Awake()
    {
        base.Awake();
        SceneLoader.MoneyVCmgr = this;
    }

    void Start()
    {
        textDate.text = string.Format("{0}.{1}", (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12, gl.TurnNum % 12 + 1);
        DirectUpdateMoneyVC();
    }

    public void UpdateMoneyVC()
    {
        DirectUpdateMoneyVC();
    }

    public void DirectUpdateMoneyVC()
    {
        int company = gl.CompanyIndex;
        textCompanyName.text = gl.CompanyName[company];
        textCash.text = Currency.currencyLDollor(gl.CompanyCash[company]);
        textCompanyValue.text = Currency.currencyLDollor(gl.CompanyValue[company]);
        UpdateUserClass();
    }

    public void showCompanyInfo(bool visible)
    {
        objCompanyInfo.SetActive(visible);
    }

    /// <summary>The level the company has reached (TurnOverVC raises the player's).</summary>
    public void UpdateUserClass()
    {
        textLevel.text = string.Format("Lv.{0}", gl.User[gl.CompanyIndex].level);
    }

    /// <summary>The bar has no control that the end of the game closes; the figures stay shown.</summary>
    public void disableButtonForEnding()
    {
    }

    public void DestroyMoneyVCObject()
    {
        SceneLoader.MoneyVCmgr = null;
        Destroy(gameObject);
    }

    /// <summary>Shows the company now viewed, after GameMainVC.ChangeCompany.</summary>
    public void ChangeMoneyVCLayout()
    {
        DirectUpdateMoneyVC();
    }
}
