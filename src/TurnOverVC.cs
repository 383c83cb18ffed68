/*
 * Shows the turnover banner with the in-game date, remaining turns and any level-up reward for
 * player 0, and closes on touch. Start registers the instance in SceneLoader.iTurnOverVC, then
 * runs CheckLevelUp to compute next_level before UpdateView, which depends on that value for its
 * layout. OnTouchDestroy fades out the canvas group and ends in DestroyAction. DestroyAction
 * either leads into the ending scene, applies the level-up reward, or simply destroys the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Etc.Classes.Lang;

public class TurnOverVC : BaseObject
{
    
    private enum REQUEST {LEVEL_UP}

    /// <summary>
    /// Added to both cash and company value when a level is gained, and shown as the bonus.
    /// </summary>
    const int CASH_REWARD = 20000;

    public CanvasGroup _canvasGroup;
    public RectTransform rectLeftTurnBg;
    public RectTransform[] image_level_up;
    public Image image_medal;
    public Image turn_calender;
    public Text[] text_date;
    public Text text_left_turn;
    public Text textRewardText;
    public Text text_bonus_reward;
    public Text text_description;

    /// <summary>
    /// Equals the current level when no level is gained, so next_level &gt; level is the level-up
    /// test used in UpdateView and DestroyAction.
    /// </summary>
    int next_level;

    Lang lang;

    void Start()
    {
        SceneLoader.iTurnOverVC = this;
        CheckLevelUp();
        UpdateView();
    }

    IEnumerator FadeIn()
    {
        yield return new AsyncOperation();
        while (true)
        {
            _canvasGroup.alpha += 0.1f;
            yield return null;
            if (_canvasGroup.alpha >= 1.0f)
            {
                break;
            }
        }
    }

    IEnumerator FadeOut()
    {
        while (true)
        {
            // Alpha falls by 0.1 per frame, so the fade takes about ten frames before
            // DestroyAction runs.
            _canvasGroup.alpha -= 0.1f;
            yield return null;
            if (_canvasGroup.alpha <= 0.0f)
            {
                break;
            }
        }
        DestroyAction();
    }

    private void UpdateView()
    {
        if (gl == null) return;

        lang = new Lang("language", "turnover_" + gl.Language.ToString());

        // TurnNum counts months: turn 14 gives BASE_YEAR + 1 and month 3.
        int year = (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12;
        int month = gl.TurnNum % 12 + 1;
        text_date[0].text = year.ToString();
        text_date[1].text = month.ToString();

        // With EndTurnNum 240, turns 120 to 238 show the count (120 left at turn 120), 239 shows
        // Last Turn, 240 shows End Turn, and earlier turns show nothing.
        if (gl.TurnNum >= gl.EndTurnNum - 120 && gl.TurnNum < gl.EndTurnNum - 1)
        {
            text_left_turn.text = string.Format("{0} turn left", gl.EndTurnNum - gl.TurnNum);
        }
        else if (gl.TurnNum == gl.EndTurnNum - 1)
        {
            text_left_turn.text = "Last Turn";
        }
        else if (gl.TurnNum == gl.EndTurnNum)
        {
            text_left_turn.text = "End Turn";
        }
        else
        {
            text_left_turn.text = string.Empty;
        }

        if (text_left_turn.text.Length > 0)
        {
            rectLeftTurnBg.gameObject.SetActive(true);
            // The background is resized to the text's preferred width plus 40 so the label fits
            // inside it.
            rectLeftTurnBg.sizeDelta = new Vector2(text_left_turn.preferredWidth + 40, rectLeftTurnBg.sizeDelta.y);
        }
        else
        {
            rectLeftTurnBg.gameObject.SetActive(false);
        }

        if (next_level > gl.User[0].level)
        {
            gl.PlaySound_LevelUp();
            image_level_up[0].gameObject.SetActive(false);
            image_level_up[1].gameObject.SetActive(true);
            turn_calender.rectTransform.anchoredPosition = new Vector2(-295, 124);

            rectLeftTurnBg.pivot = new Vector2(0, 0.5f);
            rectLeftTurnBg.anchoredPosition = new Vector2(-356, 240);

            // The medal sprite is looked up by the new level number.
            image_medal.sprite = Resources.Load<Sprite>(string.Format("Sprite/GameMain/G_lv_sym_{0}", next_level));
            textRewardText.text = lang.getString("level_up_reward");
            text_bonus_reward.text = Currency.currencyDollorK(CASH_REWARD);
            if (next_level == 3)
            {
                text_description.text = lang.getString("turnover_notice1");
            }
            else if (next_level == 5)
            {
                text_description.text = lang.getString("turnover_notice2");
            }
            else
            {
                text_description.text = string.Empty;
            }
        }
        else
        {
            gl.PlaySound_Turnover();
            image_level_up[0].gameObject.SetActive(true);
            image_level_up[1].gameObject.SetActive(false);
            turn_calender.rectTransform.anchoredPosition = new Vector2(0, -7);

            rectLeftTurnBg.pivot = new Vector2(0.5f, 0.5f);
            rectLeftTurnBg.anchoredPosition = new Vector2(0, -92);
        }
    }

    private void CheckLevelUp()
    {
        if (gl == null) return;
        next_level = gl.User[0].level;
        // Checks from the highest threshold down and raises the level by at most one: a value of
        // 4,500,000 at level 2 gives 3, while at level 4 no branch applies and the level stays 4.
        if (gl.CompanyValue[0] >= 8000000 && gl.User[0].level < 5)
        {                  
            next_level++;
        }
        else if (gl.CompanyValue[0] >= 4000000 && gl.User[0].level < 4)
        {            
            next_level++;
        }
        else if (gl.CompanyValue[0] >= 2000000 && gl.User[0].level < 3)
        {            
            next_level++;
        }
        else if (gl.CompanyValue[0] >= 1000000 && gl.User[0].level < 2)
        {           
            next_level++;
        }
    }

    public void OnTouchDestroy()
    {
        // Only a fully opaque view starts fading, so taps during a fade do not start a second one.
        if (_canvasGroup.alpha >= 1.0f)
        {
            StartCoroutine("FadeOut");
        }
    }

    public void DestroyAction()
    {
        // The ending path is checked first, so a pending level-up is not applied when the game is
        // ending.
        if (gl.IsEndTurn)
        {
            g.gl.IsEnding = g.gl.IsEndTurn;
            if(g.gl.IsEndTurn)
            {
                if (g.gl.CityInfoOn && g.gl.SelectedCity >= 0) {
                    SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
                }
                g.game_main_vc.closeSubButtonGroup();
                g.game_main_vc.disableButtonForEnding();
                SceneLoader.MoneyVCmgr.disableButtonForEnding();
            }

            SceneLoader.iTurnOverVC = null;
            GameObject.Destroy(this.gameObject);
            // The CHECK_ENDING flag is stored in PlayerPrefs, so it outlasts the airport scene
            // load that follows.
            PlayerPrefs.SetInt("CHECK_ENDING", 1);
            
            gl.IsAirportView = true;
            SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport].background_img, SubviewType.None);
        }
        else if(next_level > gl.User[0].level)
        {
            response(REQUEST.LEVEL_UP);
        }
        else
        {
            // iTurnOverVC is cleared on each exit path before this object is destroyed.
            SceneLoader.iTurnOverVC = null;
            GameObject.Destroy(this.gameObject);
        }
    }

    void response(REQUEST request_idx)
    {
        if(request_idx == REQUEST.LEVEL_UP)
        {
            // Sets the new level and adds CASH_REWARD to both cash and company value, then
            // refreshes the money views before closing.
            gl.User[0].level = next_level;
            gl.CompanyCash[0] += CASH_REWARD;
            gl.CompanyValue[0] += CASH_REWARD;
            UpdateMoneyView();
            SceneLoader.MoneyVCmgr.UpdateUserClass();
            SceneLoader.iTurnOverVC = null;
            GameObject.Destroy(this.gameObject);
        }
    }
}
