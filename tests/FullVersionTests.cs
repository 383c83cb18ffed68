/*
 * Checks that the trial stays a trial. Purchases from the title and from the in-app store are
 * refused, turns stop at 24 without the full version, and a licence file bound to no key on this
 * device is deleted when the player starts.
 */
using System.IO;
using System.Text;
using GalroVo;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class FullVersionTests : Harness
{
    /// <summary>
    /// The harness points UNITY_PERSISTENT_DATA_PATH at a fresh temp folder for each test, and
    /// Dispose deletes that folder.
    /// </summary>
    string LicenceFile { get { return Path.Combine(Application.persistentDataPath, "at5_full_ver.dat"); } }

    [Fact]
    public void PurchaseFromTheTitleIsRefusedAndTheTrialStays()
    {
        player.Start();
        Do("click TitleVC/buttonFullVersion");
        Assert.Contains("Message: " + g.gl.MessageContent[241], Screen());
        Do("click MessageBoxVC(Clone)/buttonYes");
        // Yes to message 241 leads straight to message 84, with no connecting step and no licence
        // file written.
        Assert.Contains("Message: " + g.gl.MessageContent[84], Screen());
        Assert.DoesNotContain("Connecting", Screen());
        Assert.Equal(0, g.gl.FullVersion);
        Assert.False(File.Exists(LicenceFile));
        Assert.Contains("[TitleVC/buttonFullVersion]", Screen());
    }

    [Fact]
    public void FromTurnTwentyFourATurnNeedsTheFullVersion()
    {
        NewGame(1);
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        // Turn 23 is set by hand so that one played month reaches 24. At 24 the turn button asks
        // for the full version.
        g.gl.TurnNum = 23;
        Do("click GameMain/GameMainVC/buttonTurnOver", "click MessageBoxVC(Clone)/buttonYes", "wait 2",
           "click TurnOverInfoVC(Clone)/objReport/buttonNext", "click TurnOverInfoVC(Clone)/objShowRoute/buttonNext");
        Assert.Equal(24, g.gl.TurnNum);

        Do("click TurnOverVC(Clone)/ButtonClose", "wait 1", "click GameMain/GameMainVC/buttonTurnOver");
        Assert.Contains("Message: " + g.gl.MessageContent[241], Screen());
        // Declining leaves the turn count and the shown date, 1962.1, unchanged.
        Do("click MessageBoxVC(Clone)/buttonNo");
        Assert.Equal(24, g.gl.TurnNum);
        Assert.Contains("1962.1", Screen());
    }

    [Fact]
    public void LicenceFileOfAnotherDeviceIsDeleted()
    {
        // A licence file in the game's own layout, bound to no key this device holds.
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var w = new BinaryWriter(File.Create(LicenceFile), Encoding.UTF8))
        {
            w.Write((byte)0); w.Write(1); w.Write(-1); w.Write(1); w.Write(0); w.Write((byte)6); w.Write(1);
            w.Write(TGEncode.Encode(new string('A', 50) + "` " + new string('B', 120)));
            w.Write((byte)11);
        }
        // At start the player rejects the file and deletes it, and FullVersion stays 0.
        player.Start();
        Assert.Equal(0, g.gl.FullVersion);
        Assert.False(File.Exists(LicenceFile));
    }

    [Fact]
    public void InAppStoreAnswersTheTrialAndItsPurchaseIsRefused()
    {
        NewGame(1);
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Do("click GameMain/GameMainVC/buttonInApp");
        Assert.Contains("Message: " + g.gl.MessageContent[242], Screen());
        Do("click MessageBoxVC(Clone)/buttonOK");

        // The store's own path, behind the full version and with the store answering "bought".
        g.gl.FullVersion = 1;
        Device.Bought = true;
        long cash = g.gl.CompanyCash[0];
        // Even when the store reports a purchase, buying item 0 ends at message 214, and No leaves
        // the cash unchanged.
        Do("click GameMain/GameMainVC/buttonInApp", "click InAppVC/BuyItem0");
        Assert.Contains("Message: " + g.gl.MessageContent[214], Screen());
        Do("click MessageBoxVC(Clone)/buttonNo");
        Assert.Equal(cash, g.gl.CompanyCash[0]);
    }
}
