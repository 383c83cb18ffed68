/*
 * Shows one company row: it fills three labels from the parent CompanyList entry at main_idx and
 * hides the view button when the row's name equals CompanyName[0]. Init must run before
 * UpdateUnit, because it sets company_list_vc. A click sends main_idx back to
 * CompanyList.SelectView.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanyListUnit : ScrollViewUnit
{
    public Text textCompany;
    public Text textOwnedSlot;
    public Text textUsedSlot;
    public Button buttonView;

    CompanyList company_list_vc;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);

        company_list_vc = _unit_controller as CompanyList;
    }

    public override void UpdateUnit(int _main_idx)
    {
        main_idx = _main_idx;

        textCompany.text = company_list_vc.airport_company[main_idx].company_name;
        textOwnedSlot.text = company_list_vc.airport_company[main_idx].owned_slot.ToString();
        textUsedSlot.text = company_list_vc.airport_company[main_idx].used_slot.ToString();

        if (g.gl.CompanyName[0].Equals(company_list_vc.airport_company[main_idx].company_name))
        {
            buttonView.gameObject.SetActive(false);
        }
        else
        {
            buttonView.gameObject.SetActive(true);
        }
    }

    public void OnSelectView()
    {
        company_list_vc.SelectView(main_idx); 
    }
}
