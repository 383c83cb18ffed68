/*
 * Start fills the title and the number of promotion cards left, then recounts PromotionCityNum
 * through PromotionVC.CountPromotionCity before building the list, and that count decides whether
 * the list or the "none" text is shown. Only company 0 is read.
 */
using System.Text;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The promotions running in the company's cities, with the month each started, and the
/// promotion cards left (the main screen's menu, Promotion).</summary>
public class CurrentPromotionVC : BaseObject
{
    public Text textTitle;
    public Text textCard;
    public Text textList;

    void Start()
    {
        Lang lang_mgr = new Lang("language", "promotion_" + gl.Language);
        textTitle.text = lang_mgr.getString("current");
        textCard.text = string.Format(lang_mgr.getString("card"), gl.PromotionCard);
        gl.PromotionCityNum = PromotionVC.CountPromotionCity(gl);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < Global.CityNum; i++)
        {
            if (gl.UserAirport[0, i].promotion > 0)
            {
                int turn = gl.UserAirport[0, i].promotion_start_turn;
                // For example, turn 26 gives the year BASE_YEAR + 2 and month 3, since months
                // count from 1.
                sb.AppendLine(string.Format(lang_mgr.getString("running"), gl.City[i].name, (int)Global.Year_Range.BASE_YEAR + turn / 12, turn % 12 + 1));
            }
        }
        // TrimEnd removes the line break that the last AppendLine adds.
        textList.text = gl.PromotionCityNum > 0 ? sb.ToString().TrimEnd() : lang_mgr.getString("none");
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }
}
