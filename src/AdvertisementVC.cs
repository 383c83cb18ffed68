using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

/// <summary>
/// The advertisement view (prefab SubView/Investment/AdvertisementVC) that InvestmentVC opens. No
/// part of the game reads an advertisement setting, so the view sets nothing: it opens over the
/// view that sent SetParentVC, goes when that view goes, and closes.
/// </summary>
public class AdvertisementVC : BaseObject
{
    public Text textTitle;

    void Start()
    {
        Lang lang_mgr = new Lang("language", "investment_" + gl.Language.ToString());
        textTitle.text = lang_mgr.getString("advertisement");
    }

    /// <summary>Places the view under the parent's own root, so that it closes with it.</summary>
    public void SetParentVC(GameObject parent_vc)
    {
        transform.SetParent(parent_vc.transform.root, false);
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }
}
