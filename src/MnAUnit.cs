/*
 * Fills one scroll-view row for a takeover candidate and forwards its buttons, by row index, to
 * the MnA view that owns it.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class MnAUnit : ScrollViewUnit
{
    public Image imageLogo;
    public Button buttonView;

    public Text textCompanyName;
    public Text textAirplane;
    public Text textRoute;
    public Text textPassenger;
    public Text textCargo;
    public Text textProfit;
    public Text textCost;

    MnA _mna_vc;
    Global gl;

    /// <summary>
    /// Caches the shared Global and the controller cast to MnA; UpdateUnit relies on both, so Init
    /// must run first.
    /// </summary>
    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);

        gl = SceneLoader.gl;
        _mna_vc = _unit_controller as MnA;
    }

    public override void UpdateUnit(int _main_idx)
    {
        // main_idx indexes MnA.mna_company after GetOrder has sorted it, so row 0 has the highest
        // buy price.
        main_idx = _main_idx;

        imageLogo.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + _mna_vc.mna_company[main_idx].logo_idx);
        textCompanyName.text = _mna_vc.mna_company[main_idx].company_name;
        // The plane and route cells show the passenger count first, then cargo, as in "12 / 3".
        textAirplane.text = Currency.currency(_mna_vc.mna_company[main_idx].passenger_plane_num) + " / " + Currency.currency(_mna_vc.mna_company[main_idx].cargo_plane_num);
        textRoute.text = Currency.currency(_mna_vc.mna_company[main_idx].passenger_route_num) + " / " + Currency.currency(_mna_vc.mna_company[main_idx].cargo_route_num);
        textPassenger.text = Currency.currency(_mna_vc.mna_company[main_idx].passenger_num);
        textCargo.text = Currency.currency(_mna_vc.mna_company[main_idx].cargo_ton);
        textProfit.text = "$" + Currency.currencyL(_mna_vc.mna_company[main_idx].profit);
        textCost.text = "$" + Currency.currencyL(_mna_vc.mna_company[main_idx].buy_price);
    }

    public void OnSelectUnit()
    {
        // Both buttons pass main_idx, which MnA reads against the same sorted list.
        _mna_vc.OnTakeOverCompany(main_idx);
    }

    public void OnCompanyView()
    {
        _mna_vc.OnViewCompany(main_idx);
    }
}
