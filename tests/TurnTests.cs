using UnityEngine;
using UnityPlayer;
using Xunit;

public class TurnTests : Harness
{
    /// <summary>A new game whose tutorial is over, as the tutorial's last step leaves it.</summary>
    void NewGamePastTutorial(int rivals)
    {
        NewGame(rivals);
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
    }

    [Fact]
    public void TurnButtonAdvancesTheMonthThroughTheReport()
    {
        NewGamePastTutorial(2);
        Do("click GameMain/GameMainVC/buttonTurnOver");
        Assert.Contains("Message:", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes", "wait 2");
        System.IO.File.AppendAllText("/tmp/screen.txt", Screen() + "\n=====\n");
        Do("click TurnOverInfoVC(Clone)/objReport/buttonNext", "click TurnOverInfoVC(Clone)/objShowRoute/buttonNext", "wait 1");
        System.IO.File.AppendAllText("/tmp/screen.txt", Screen() + "\n=====\n");
        Assert.Equal(1, g.gl.TurnNum);
        Assert.Contains("1960.2", Screen());
    }
}
