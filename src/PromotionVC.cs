using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts a promotion at the first airport of gl.SelectedCityforAirport (from the city panel of
/// the globe or the airport view) with a promotion card, under the rules the city panel
/// (CItyInfoManager) applies: a card left, a used slot there, a game not ended, fewer than two
/// promoted cities, none running there, and more than 23 months since its last one started.
/// </summary>
public class PromotionVC : BaseObject
{
    public Text textTitle;
    public Text textCity;
    public Text textCard;
    public Text textDescription;
    public Button buttonStart;

    private Lang lang_mgr;

    void Start()
    {
        lang_mgr = new Lang("language", "promotion_" + gl.Language);
        textTitle.text = lang_mgr.getString("title");
        buttonStart.GetComponentInChildren<Text>().text = lang_mgr.getString("start");
        updateView();
    }

    /// <summary>The number of the company's cities with a promotion running.</summary>
    public static int CountPromotionCity(Global gl)
    {
        int num = 0;
        for (int i = 0; i < Global.CityNum; i++)
        {
            if (gl.UserAirport[0, i].promotion > 0) num++;
        }
        return num;
    }

    void updateView()
    {
        int city = gl.SelectedCityforAirport;
        Global.user_airport airport = gl.UserAirport[0, city];
        gl.PromotionCityNum = CountPromotionCity(gl);
        textCity.text = gl.City[city].name;
        textCard.text = string.Format(lang_mgr.getString("card"), gl.PromotionCard);

        string reason;
        if (airport.promotion > 0) reason = "running_here";
        else if (gl.PromotionCard <= 0) reason = "no_card";
        else if (airport.used_slot <= 0) reason = "no_slot";
        else if (gl.IsEndTurn || gl.TutorialOn) reason = "not_now";
        else if (gl.PromotionCityNum >= 2) reason = "max_city";
        else if (airport.promotion_start_turn + 0x17 >= gl.TurnNum) reason = "too_soon";
        else reason = "ready";
        textDescription.text = lang_mgr.getString(reason);
        SetGui.SetButton(buttonStart, reason == "ready");
    }

    public void OnStart()
    {
        gl.PlaySound_ClickButton();
        int city = gl.SelectedCityforAirport;
        gl.PromotionCard--;
        gl.UserAirport[0, city].promotion = 1;
        gl.UserAirport[0, city].promotion_start_turn = gl.TurnNum;
        gl.PromotionCityNum++;
        if (gl.CityInfoOn && gl.SelectedCity == city)
        {
            SceneLoader.Pmgr.UpdateCityInfo(city);
        }
        updateView();
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        if (gl.IsAirportView)
        {
            gl.IsAirportSubView = false;
        }
        Destroy(gameObject);
    }
}
