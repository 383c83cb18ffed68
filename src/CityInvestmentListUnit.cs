/*
 * Fills one row of the city investment scroll list. The row index is mapped to a city through the
 * list view's CurrentCityList, and the row shows that city's flag, name, hub mark, running cost,
 * name value, investment cost and a nine-segment investment gauge taken from the current company's
 * city data. A tap sends the row index back to the list view.
 */
using UnityEngine.UI;

public class CityInvestmentListUnit : ScrollViewUnit
{
    public Image[] imageInvestLevel = new Image[9];
    public Image imageFlag;
    public Text textCity;
    public Image imageHub;
    public Text textRunningCost;
    public Text textNameValue;
    public Text textInvestCost;

    private Global gl;
    private CityInvestmentListVC city_investment_list_vc;

    public override void Init(UnityEngine.MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        gl = SceneLoader.gl;
        city_investment_list_vc = _unit_controller as CityInvestmentListVC;
    }

    public override void UpdateUnit(int _main_idx)
    {
        this.main_idx = _main_idx;

        int city_idx = g.city_investment_list_vc.CurrentCityList[_main_idx];

        imageFlag.sprite = gl.createNationalFlagSprite(city_idx);
        textCity.text = gl.City[city_idx].name;

        // The city name is gray when the company has no branch there and sky blue when it has one.
        if (gl.UserCity[gl.CompanyIndex, city_idx].branch <= 0)
        {
            textCity.color = ImageColor._Gray;
        }
        else
        {
            textCity.color = ImageColor._SkyBlue;
        }

        if (gl.City[city_idx].hub <= 0)
        {
            imageHub.gameObject.SetActive(false);
        }
        else
        {
            imageHub.gameObject.SetActive(true);
        }

        textRunningCost.text = Currency.currencyDollorK(gl.UserCity[gl.CompanyIndex, city_idx].branch_exp);

        // The value is floored to one decimal before formatting, so 3.79 shows as 3.7; F1 alone
        // would round it to 3.8.
        float name_value = UnityEngine.Mathf.Floor(gl.UserCity[gl.CompanyIndex, city_idx].name_value * 10.0f) / 10.0f;
        textNameValue.text = string.Format("{0:F1}", name_value);
        textInvestCost.text = Currency.currencyDollorK(gl.UserCity[gl.CompanyIndex, city_idx].invest_cost);

        // The first invest_level segments use the matching filled sprite spriteGuage[i + 1] and
        // the rest use spriteGuage[0]. For example, level 3 fills segments 0 to 2.
        for (int i = 0; i < 9; i++)
        {
            if (i < gl.UserCity[gl.CompanyIndex, city_idx].invest_level)
            {
                imageInvestLevel[i].sprite = city_investment_list_vc.spriteGuage[i + 1];
            }
            else
            {
                imageInvestLevel[i].sprite = city_investment_list_vc.spriteGuage[0];
            }
        }
    }

    public void SelectUnit()
    {
        city_investment_list_vc.SelectUnit(main_idx);
    }
}
