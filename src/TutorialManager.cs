using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Walks the tutorial steps that TutorialStep names, from 0 to TUTORIAL_END, while gl.TutorialOn:
/// it shows each step's guidance and lets through what the step asks for. The screens call Next()
/// when the player does what a step asks; the steps that only explain something move on with the
/// panel's own Next button. EndIdx is the city the tutorial's first route flies to.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public GameObject objPanel;
    public Text textGuide;
    public Button buttonNext;
    public int EndIdx;

    private Lang lang;

    void Awake()
    {
        SceneLoader.tutorialMgr = this;
    }

    void Start()
    {
        Global gl = g.gl;
        lang = new Lang("language", "tutorial_" + gl.Language);
        if (!gl.TutorialOn)
        {
            objPanel.SetActive(false);
            return;
        }
        EndIdx = chooseEndCity();
        showStep();
    }

    /// <summary>The nearest open hub at least 500 km from the main hub, else the nearest open city past 150 km.</summary>
    private int chooseEndCity()
    {
        Global gl = g.gl;
        int main = gl.MainCity[0];
        int best = -1, best_any = -1;
        int best_dist = int.MaxValue, best_any_dist = int.MaxValue;
        for (int i = 0; i < Global.CityNum; i++)
        {
            if (i == main || gl.City[i].exist == 0 || gl.CitySelection[i] == 0 || gl.AirportInfo[i].level < 0)
            {
                continue;
            }
            int dist = gl.GetDistance(main, i);
            if (dist >= 500 && gl.City[i].hub == 1 && dist < best_dist)
            {
                best = i;
                best_dist = dist;
            }
            if (dist >= 150 && dist < best_any_dist)
            {
                best_any = i;
                best_any_dist = dist;
            }
        }
        return best >= 0 ? best : best_any;
    }

    public void Next()
    {
        Global gl = g.gl;
        gl.TutorialIdx++;
        if (gl.TutorialIdx >= TutorialStep.TUTORIAL_END)
        {
            endTutorial();
            return;
        }
        showStep();
    }

    /// <summary>The panel's Next button, shown on the steps that only explain.</summary>
    public void OnTouchNext()
    {
        g.gl.PlaySound_NextButton();
        Next();
    }

    private static bool isReadingStep(int idx)
    {
        return idx <= TutorialStep.WELCOME_4 || idx == TutorialStep.WAIT_PLANE_DELIVERY || idx == TutorialStep.TUTORIAL_END_MESSAGE;
    }

    private void showStep()
    {
        Global gl = g.gl;
        int idx = gl.TutorialIdx;
        objPanel.SetActive(true);
        string guide = lang.getString("step_" + idx);
        textGuide.text = idx == TutorialStep.TOUCH_END_CITY && EndIdx >= 0 ? string.Format(guide, gl.City[EndIdx].name) : guide;
        buttonNext.gameObject.SetActive(isReadingStep(idx));
        if (g.game_main_vc == null)
        {
            return;
        }
        if (idx == TutorialStep.ORDER_PLANE_BUTTON)
        {
            SetGui.SetButtonEnable(g.game_main_vc.buttonOrderPlane);
        }
        else if (idx == TutorialStep.TURNOVER_BUTTON)
        {
            SetGui.SetButtonEnable(g.game_main_vc.buttonTurnOver);
        }
    }

    private void endTutorial()
    {
        Global gl = g.gl;
        gl.TutorialOn = false;
        gl.TutorialDone = 1;
        objPanel.SetActive(false);
        SceneLoader.Pmgr.EnableButtonsAfterTutorial();
        if (g.game_main_vc != null)
        {
            g.game_main_vc.enableAllButton(true);
            g.game_main_vc.updateInstantButton();
        }
    }
}
