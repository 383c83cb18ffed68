/*
 * Collects the first new-game options into shared g.gl fields: computer player count, difficulty,
 * play mode, time-passing years, starting cash and the game period. Awake writes defaults. Each
 * plus/minus handler moves one field within its constant bounds and calls updateView, which
 * redraws the values and enables buttons from the same bounds. Next normalises the values for the
 * chosen mode and period, then hands over to the canvas manager. Periods are stored as turn
 * numbers, twelve per year, and shown as years counted from BASE_YEAR.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSetting : MonoBehaviour
{
    public Text textTitle;
    public Text textAIPlayerText;
    public Text textAIPlayerNum;
    public Text textAIPlayerRange;
    public Text textGameLevelText;
    public Text textGameLevel;
    public Text textGameModeText;
    public Text textGameMode;
    public Text textStartSettingText;
    public Text textTimePassingTurn;
    public Text textTimePassingText;
    public Text textTimePassingYearsText;
    public Text textInitCash;
    public Text textGamePeriodText;
    public Text textGamePeriod;
    public Text textBack;
    public Text textNext;
    public Button buttonAIPlayerMinus;
    public Button buttonAIPlayerPlus;
    public Button buttonGameLevelMinus;
    public Button buttonGameLevelPlus;
    public Button buttonGameModeMinus;
    public Button buttonGameModePlus;
    public Button buttonTimePassionTurnMinus;
    public Button buttonTimePassionTurnPlus;
    public Button buttonInitCashMinus;
    public Button buttonInitCashPlus;
    public Button buttonLeftGamePeriod;
    public GameObject objStartSetting;
    public DoubleHandlesSlider doubleHandlerSliderGamePeriod;
    public GameSettingCanvasManager canvas_manager;

    private Etc.Classes.Lang.Lang lang;
    /// <summary>
    /// GameMode is only ever 0 or 1. Starting cash moves in 100000 steps from 600000 to 1200000,
    /// which gives seven possible values.
    /// </summary>
    private const int Min_AIPlayer_Num = 0;
    private const int Max_AIPlayer_Num = 24;
    private const int Competition_Mode = 0;
    private const int Free_Mode = 1;
    private const int Min_Timepassing_Turn = 0;
    private const int Max_Timepassing_Turn = 10;
    private const long Min_Init_Cash = 600000L;
    private const long Max_Init_Cash = 1200000L;
    private const long Change_Init_Cash = 100000L;

    /// <summary>
    // Unity Event
    /// </summary>
    void Awake() {

        // The language table is kept in a field because updateView looks up the difficulty and
        // mode words on every redraw.
        lang = new Etc.Classes.Lang.Lang("language", $"game_setting_{g.gl.Language}");
        textTitle.text = lang.getString("title");
        textAIPlayerText.text = lang.getString("computer_player");
        textGameLevelText.text = lang.getString("difficulty");
        textGameModeText.text = lang.getString("play_mode");
        textStartSettingText.text = lang.getString("start_setting");
        textTimePassingText.text = lang.getString("time_passing");
        textTimePassingYearsText.text = lang.getString("year");
        textGamePeriodText.text = lang.getString("game_period");
        textNext.text = lang.getString("next");
        textBack.text = lang.getString("back");
        textAIPlayerRange.text = string.Format("{0} - {1}", Min_AIPlayer_Num, Max_AIPlayer_Num);

        // The slider works in steps of 120 turns (ten years), so 0 and 7 match the default period
        // of turns 0 to 840.
        doubleHandlerSliderGamePeriod.MinValue = 0f;
        doubleHandlerSliderGamePeriod.MaxValue = 7f;

        g.gl.AIPlayerNum = 10;
        g.gl.GameLevel = (int)Global.Difficulty.DIFFIC_EASY;
        g.gl.GameMode = Competition_Mode;
        g.gl.TimePassing = Min_Timepassing_Turn;
        g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] = Min_Init_Cash;
        g.gl.StartTurnNum = 0;
        g.gl.EndTurnNum = 840;

        updateView();
    }

    private void updateView() {

        textAIPlayerNum.text = g.gl.AIPlayerNum.ToString();

        if (g.gl.GameLevel == (int)Global.Difficulty.DIFFIC_EASY) {
            textGameLevel.text = lang.getString("easy");
        } else if (g.gl.GameLevel == (int)Global.Difficulty.DIFFIC_NORMAL) {
            textGameLevel.text = lang.getString("normal");
        } else {
            textGameLevel.text = lang.getString("hard");
        }

        if (g.gl.GameMode == Competition_Mode) {
            textGameMode.text = lang.getString("competition");
        } else {
            textGameMode.text = lang.getString("free");
        }

        textTimePassingTurn.text = g.gl.TimePassing.ToString();
        textInitCash.text = Currency.currencyLDollor(g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER]);
        // Integer division by 12: EndTurnNum 840 shows as BASE_YEAR + 70.
        textGamePeriod.text = string.Format("{0} - {1}",
          (int)Global.Year_Range.BASE_YEAR + (g.gl.StartTurnNum / 12),
          (int)Global.Year_Range.BASE_YEAR + (g.gl.EndTurnNum / 12));

        // Each button is enabled only while its value can still move in that direction, matching
        // the guard in its handler.
        SetGui.SetButton(buttonAIPlayerMinus, g.gl.AIPlayerNum > Min_AIPlayer_Num);
        SetGui.SetButton(buttonAIPlayerPlus, g.gl.AIPlayerNum < Max_AIPlayer_Num);
        SetGui.SetButton(buttonGameLevelMinus, g.gl.GameLevel > 0);
        SetGui.SetButton(buttonGameLevelPlus, g.gl.GameLevel < (int)Global.Difficulty.DIFFIC_HARD);
        SetGui.SetButton(buttonGameModeMinus, g.gl.GameMode > Competition_Mode);
        SetGui.SetButton(buttonGameModePlus, g.gl.GameMode < Free_Mode);
        SetGui.SetButton(buttonTimePassionTurnMinus, g.gl.TimePassing > Min_Timepassing_Turn);
        SetGui.SetButton(buttonTimePassionTurnPlus, g.gl.TimePassing < Max_Timepassing_Turn);
        SetGui.SetButton(buttonInitCashMinus, g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] > Min_Init_Cash);
        SetGui.SetButton(buttonInitCashPlus, g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] < Max_Init_Cash);

        // The start-setting group is shown only in free mode; in competition mode Next overwrites
        // time passing and cash anyway.
        if (g.gl.GameMode == Competition_Mode) {
            objStartSetting.SetActive(false);
        } else {
            objStartSetting.SetActive(true);
        }

        // Without the full version, mode and the left period control stay locked. This runs after
        // the SetButton calls above, so it overrides them.
        if (g.gl.FullVersion == 0) {
            SetGui.SetButtonDisable(buttonGameModeMinus);
            SetGui.SetButtonDisable(buttonGameModePlus);
            SetGui.SetButtonDisable(buttonLeftGamePeriod);
        }
    }

    public void MinusAIPlayerNum() {
        // Each handler checks its own bound, so the sound plays and the view redraws only when the
        // value actually changes.
        if (g.gl.AIPlayerNum > Min_AIPlayer_Num) {
            g.gl.PlaySound_PlusMinus();
            g.gl.AIPlayerNum--;
            updateView();
        }
    }

    public void PlusAIPlayerNum() {
        if (g.gl.AIPlayerNum < Max_AIPlayer_Num) {
            g.gl.PlaySound_PlusMinus();
            g.gl.AIPlayerNum++;
            updateView();
        }
    }

    public void MinusGameLevel() {
        if (g.gl.GameLevel > (int)Global.Difficulty.DIFFIC_EASY) {
            g.gl.PlaySound_PlusMinus();
            g.gl.GameLevel--;
            updateView();
        }
    }

    public void PlusGameLevel() {
        if (g.gl.GameLevel < (int)Global.Difficulty.DIFFIC_HARD) {
            g.gl.PlaySound_PlusMinus();
            g.gl.GameLevel++;
            updateView();
        }
    }

    public void MinusGameMode() {
        if (g.gl.GameMode > Competition_Mode) {
            g.gl.PlaySound_PlusMinus();
            g.gl.GameMode--;
            updateView();
        }
    }

    public void PlusGameMode() {
        if (g.gl.GameMode < Free_Mode) {
            g.gl.PlaySound_PlusMinus();
            g.gl.GameMode++;
            updateView();
        }
    }

    public void MinusTimePassingTurn() {
        if (g.gl.TimePassing > Min_Timepassing_Turn) {
            g.gl.PlaySound_PlusMinus();
            g.gl.TimePassing--;
            updateView();
        }
    }

    public void PlusTimePassionTurn() {
        if (g.gl.TimePassing < Max_Timepassing_Turn) {
            g.gl.PlaySound_PlusMinus();
            g.gl.TimePassing++;
            updateView();
        }
    }

    public void MinusInitCash() {
        if (g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] > Min_Init_Cash) {
            g.gl.PlaySound_PlusMinus();
            g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] -= Change_Init_Cash;
            updateView();
        }
    }

    public void PlusInitCash() {
        if (g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] < Max_Init_Cash) {
            g.gl.PlaySound_PlusMinus();
            g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] += Change_Init_Cash;
            updateView();
        }
    }

    /// <summary>
    /// Each slider value is truncated to an integer before scaling, so 2.7 becomes 240 turns. The
    /// sound plays only when either end really changes.
    /// </summary>
    public void ChangeGamePeriod() {
        if (g.gl.StartTurnNum != (int)doubleHandlerSliderGamePeriod.MinValue * 120
          || g.gl.EndTurnNum != (int)doubleHandlerSliderGamePeriod.MaxValue * 120) {
            g.gl.PlaySound_PlusMinus();
        }

        g.gl.StartTurnNum = (int)doubleHandlerSliderGamePeriod.MinValue * 120;
        g.gl.EndTurnNum = (int)doubleHandlerSliderGamePeriod.MaxValue * 120;

        updateView();
    }

    public void Back() {

        g.gl.PlaySound_BackButton();

        canvas_manager.backFromGameSetting();
    }

    public void Next() {

        g.gl.PlaySound_NextButton();

        // Check current game condition
        g.gl.PlayerNum = 1;
        // The player total is the user plus the computer players.
        g.gl.TotalPlayerNum = g.gl.AIPlayerNum + 1;

        // Competition mode ignores the chosen time passing and cash and uses fixed values, 0 and
        // 300000.
        if (g.gl.GameMode == Competition_Mode) {
            g.gl.TimePassing = Min_Timepassing_Turn;
            g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER] = 300000L;
        }
        // Company value starts equal to the final starting cash, so it is set after the
        // competition override.
        g.gl.CompanyValue[(int)Global.Player_Num.USER_PLAYER] = g.gl.CompanyCash[(int)Global.Player_Num.USER_PLAYER];

        // Start is capped at 600 and end kept between 240 and 840. A span under 240 turns (20
        // years) falls back to the full 0 to 840: start 600 with end 720 gives 120 and resets.
        g.gl.StartTurnNum = Mathf.Clamp(
          g.gl.StartTurnNum,
          0,
          600);
        g.gl.EndTurnNum = Mathf.Clamp(
          g.gl.EndTurnNum,
          240,
          840);
        if (g.gl.EndTurnNum - g.gl.StartTurnNum < 240) {
            g.gl.StartTurnNum = 0;
            g.gl.EndTurnNum = 840;
        }
        // The game begins at the normalised start turn.
        g.gl.TurnNum = g.gl.StartTurnNum;

        canvas_manager.nextFromGameSetting();
    }
}
