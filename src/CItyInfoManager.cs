/*
 * Fills the city info panel for gl.SelectedCityforAirport: flag, name, hub and branch icons,
 * business and travel levels, the city value, and the promotion and investment buttons. It
 * refreshes on enable only while the airport view is active. AirportUIManager.updateTotalView also
 * calls updateView after data changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CItyInfoManager : MonoBehaviour
{
    public Image imageFlag;
    public Text textCity;
    public Image imagePromo;
    public Image iconHub;
    public Image iconBranch;
    public Text textBusiness;
    public Text textTravel;
    public Text textCityValue;
    public Button buttonPromo;
    public Button buttonInvestment;

    /// <summary>
    /// In each pair, updateView uses index 1 when the condition holds (hub, branch or active
    /// promotion) and index 0 otherwise.
    /// </summary>
    public Sprite[] spriteIconPromo = new Sprite[2];
    public Sprite[] spriteIconHub = new Sprite[2];
    public Sprite[] spriteIconBranch = new Sprite[2];

    public CItyInfoManager()
    {
    }

    private void OnEnable()
    {
        if (g.gl.IsAirportView)
            this.updateView();
    }

    public void updateView()
    {
        this.imageFlag.sprite = g.gl.createNationalFlagSprite(g.gl.SelectedCityforAirport);
        this.textCity.text = string.Format("{0}", g.gl.City[g.gl.SelectedCityforAirport].name);
        if (g.gl.City[g.gl.SelectedCityforAirport].hub > 0)
        {
            this.iconHub.sprite = this.spriteIconHub[1];
        }
        else
        {
            this.iconHub.sprite = this.spriteIconHub[0];
        }
        if (g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].branch > 0)
        {
            this.iconBranch.sprite = this.spriteIconBranch[1];
            this.textCity.color = ImageColor._SkyBlue;
        }
        else
        {
            this.iconBranch.sprite = this.spriteIconBranch[0];
            this.textCity.color = ImageColor._White;
        }
        this.textBusiness.text = string.Format("{0:0}", g.gl.City[g.gl.SelectedCityforAirport].busi_level);
        this.textTravel.text = string.Format("{0:0}", g.gl.City[g.gl.SelectedCityforAirport].tour_level);
        // Truncates to one decimal instead of rounding; for example, 3.78 shows 3.7.
        float tCityVal = Mathf.Floor(g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].name_value * 10.0f) / 10.0f;
        this.textCityValue.text = string.Format("{0:0.0}", tCityVal);

        if (g.gl.UserAirport[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].promotion > 0)
        {
            this.imagePromo.sprite = this.spriteIconPromo[1];
            this.buttonPromo.interactable = false;
        }
        else
        {
            this.imagePromo.sprite = this.spriteIconPromo[0];
            bool has_used_slot = false;
            if (g.gl.UserAirport[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].used_slot > 0)
            {
                has_used_slot = true;
            }
            // Promotion is allowed only if all of these hold: a promotion card is held, this
            // airport has a used slot, the turn has not ended, fewer than 2 cities are promoted,
            // and more than 0x17 (23) turns have passed since this airport's promotion_start_turn.
            if (((((g.gl.PromotionCard > 0) && has_used_slot) && !g.gl.IsEndTurn) && (g.gl.PromotionCityNum < 2)) && ((g.gl.UserAirport[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].promotion_start_turn + 0x17) < g.gl.TurnNum))
            {
                this.buttonPromo.interactable = true;
            }
            else
            {
                this.buttonPromo.interactable = false;
            }
            bool has_route = false;
            // Investment is enabled if any company route starts or ends in this city, or if the
            // company has a branch here. While a promotion is active this block is skipped, and
            // the investment button keeps its earlier state.
            for (int i = 0; i < g.gl.RouteNum[g.gl.CompanyIndex]; i++)
            {
                if ((g.gl.Route[g.gl.CompanyIndex, i].city[0] == g.gl.SelectedCityforAirport) || (g.gl.Route[g.gl.CompanyIndex, i].city[1] == g.gl.SelectedCityforAirport))
                {
                    has_route = true;
                    break;
                }
            }
            if (has_route || (g.gl.UserCity[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].branch > 0))
            {
                SetGui.SetButtonEnable(this.buttonInvestment);
            }
            else
            {
                SetGui.SetButtonDisable(this.buttonInvestment);
            }
        }
        if (g.gl.TutorialOn)
        {
            this.buttonPromo.interactable = false;
        }
        // The promo button is then hidden, whatever interactable state was set above.
        this.buttonPromo.gameObject.SetActive(false);
    }

    public void OnCityInvestment()
    {
        g.gl.PlaySound_OpeningPage();
        // Records the current airport city as the investment target before spawning the view.
        g.gl.SelectedInvestmentCityIdx = g.gl.SelectedCityforAirport;
        Object.Instantiate(Resources.Load<GameObject>("SubView/Investment/CityInvestmentVC"));
    }
}
