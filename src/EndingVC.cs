using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ending (prefab SubView/Misc/EndingVC, g.ending_vc). At the last turn the new-month banner
/// opens the airport at night, where GameCompleteVC shows the result; its OK opens the airport by
/// day, where AirportUIManager opens this view while the game is ending. It closes the company's
/// story; Continue ends the ending and opens the main scene on the finished game, where the map,
/// lists and reports stay open but no month can be played.
/// </summary>
public class EndingVC : BaseObject
{
    public Text textTitle;
    public Text textMessage;
    public Button buttonContinue;

    void Start()
    {
        g.ending_vc = this;

        Lang lang = new Lang("language", "ending_" + gl.Language);
        textTitle.text = lang.getString("title");
        // The years run from the first to the last turn; the rank is the one GameCompleteVC shows.
        textMessage.text = string.Format(lang.getString("message"), gl.CompanyName[0],
            (int)Global.Year_Range.BASE_YEAR + gl.StartTurnNum / 12, (int)Global.Year_Range.BASE_YEAR + gl.EndTurnNum / 12, gl.UserHistory[0, History.CompanyValueRank, 0]);
        buttonContinue.GetComponentInChildren<Text>().text = lang.getString("continue");
    }

    void OnDestroy()
    {
        if (g.ending_vc == this)
        {
            g.ending_vc = null;
        }
    }

    public void Continue()
    {
        gl.PlaySound_NextButton();
        gl.IsEnding = false;
        gl.IsAirportView = false;
        Destroy(gameObject);
        g.game_mgr.startGame();
    }
}
