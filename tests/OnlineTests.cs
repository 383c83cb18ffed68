/*
 * Runs the online account flows end to end against the local server that Player.Server listens on,
 * using the same UI harness of clicks, typed text and screen text. Several tests switch devices by
 * pointing the persistent data path at another folder and restarting, so two accounts can write to
 * each other or one account can be copied onto another device. Small helpers build on one another:
 * from the title to the channel list, into the game, and past the tutorial. Request talks to the
 * server as another player without any screen.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using GalroVo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityPlayer;
using Xunit;

/// <summary>The online screens against the game-server stand-in: each test's accounts are new ones
/// of the one stand-in the process runs; a second device is a second data folder.</summary>
public class OnlineTests : Harness
{
    /// <summary>
    /// Prefix for the channel screen's object paths.
    /// </summary>
    const string Channel = "SelectChannelCanvas/SelectChannelVC/";

    /// <summary>Starts the program again on another device (data folder).</summary>
    void StartDevice(string path)
    {
        Directory.CreateDirectory(path);
        // Set before player.Start so the restarted program uses this folder; passing data_path
        // itself returns to the first device, as the mail test does.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
        player.Start();
    }

    string OtherDevice()
    {
        return Path.Combine(data_path, "device2");
    }

    /// <summary>
    /// Appends the first six hex digits of a new GUID to the name, so each call gives a fresh
    /// nickname.
    /// </summary>
    static string Nickname(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }

    /// <summary>From the title: a new account with its nickname, then the channel list.</summary>
    void Register(string nickname)
    {
        Do("click TitleVC/buttonOnline",
           "type RegisterNicknameVC(Clone)/Nickname " + nickname,
           "click RegisterNicknameVC(Clone)/ButtonOk");
    }

    /// <summary>A new account through channel 1, its company and New York as its hub, to the game.</summary>
    void LoginNewAccount(string nickname, string company)
    {
        Register(nickname);
        // Channel0 is the first entry, which the join message calls channel 1, and the MessageBox
        // OK dismisses that message.
        Do("click " + Channel + "Channel0", "click " + Channel + "ConfirmVC/ButtonOk", "click MessageBoxVC(Clone)/buttonOK",
           "type RegisterCompanyCanvas/RegisterCompanyVC/CompanyName " + company,
           "click RegisterCompanyCanvas/RegisterCompanyVC/ButtonNext",
           "click SelectMainHubCanvas/SelectMainHubVC/Countries/102",
           "click SelectMainHubCanvas/SelectMainHubVC/Cities/208",
           "click SelectMainHubCanvas/SelectMainHubVC/ButtonNext", "wait 1");
    }

    [Fact]
    public void LoginChainFromTheTitleStartsTheGameOnTheLoadedCompany()
    {
        player.Start();
        string nickname = Nickname("pilot");
        Register(nickname);
        Assert.Equal("SelectChannel", SceneManager.GetActiveScene().name);
        // Registering stores a ten-character user id in PlayerPrefs under CHECK_USER_ID.
        Assert.Equal(10, PlayerPrefs.GetString("CHECK_USER_ID").Length);
        Do("click " + Channel + "Channel0", "click " + Channel + "ConfirmVC/ButtonOk");
        Assert.Contains("Message: You have joined channel 1.", Screen());
        Do("click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal("RegisterCompany", SceneManager.GetActiveScene().name);
        Do("type RegisterCompanyCanvas/RegisterCompanyVC/CompanyName Night Owl Air",
           "click RegisterCompanyCanvas/RegisterCompanyVC/ButtonNext");
        Assert.Equal("SelectMainHub_3D", SceneManager.GetActiveScene().name);
        Do("click SelectMainHubCanvas/SelectMainHubVC/Countries/102",
           "click SelectMainHubCanvas/SelectMainHubVC/Cities/208",
           "click SelectMainHubCanvas/SelectMainHubVC/ButtonNext", "wait 1");
        // Read once the hub page is done, so the restart below can be checked against it.
        int hub = g.gl.MainCity[0];

        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        Assert.Contains("Night Owl Air", Screen());
        Assert.Equal(nickname, g.gl.Nickname);
        // The new company starts with 50 owned slots and a branch at its hub.
        Assert.Equal(50, g.gl.UserAirport[0, hub].owned_slot);
        Assert.Equal(1, g.gl.UserCity[0, hub].branch);

        // The next start of the program logs the account straight in to its company.
        player.Start();
        Do("click TitleVC/buttonOnline", "wait 1");
        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        Assert.Equal("Night Owl Air", g.gl.CompanyName[0]);
        Assert.Equal(hub, g.gl.MainCity[0]);
        Assert.Equal(600000, g.gl.CompanyCash[0]);
    }

    [Fact]
    public void MailSentToAnotherAccountShowsInItsMailAndIsDeleted()
    {
        player.Start();
        string alice = Nickname("alice");
        Register(alice);

        // Bob registers in the second folder, so alice's account stays on the first.
        StartDevice(OtherDevice());
        string bob = Nickname("bob");
        Register(bob);
        // Bob backs out of the channel list to the title and writes to alice by nickname, and his
        // sent tab then shows the message.
        Do("click " + Channel + "ButtonBack", "click TitleVC/buttonMail", "click MessageVC(Clone)/ButtonWrite",
           "type SendMessageVC(Clone)/Nickname " + alice, "type SendMessageVC(Clone)/Message See you in Paris",
           "click SendMessageVC(Clone)/ButtonSend", "click MessageVC(Clone)/snd_Tab");
        Assert.Contains("See you in Paris", Screen());

        // Back on alice's folder, her received list has bob's message as row 0.
        StartDevice(data_path);
        Do("click TitleVC/buttonMail");
        const string row = "MessageVC(Clone)/panel_rcv_message/List/rectTrScrollLayer/0/";
        Assert.Contains("[" + row + "buttonReply]", Screen());
        Assert.Contains(bob, Screen());
        Assert.Contains("See you in Paris", Screen());
        // Touching the message text copies it to the device clipboard.
        Do("touch " + row + "Panel/TextMessage 1");
        Assert.Equal("See you in Paris", Device.Clipboard);
        Do("click " + row + "buttonReply");
        // Reply fills in the recipient with the sender's nickname.
        Assert.Contains("<SendMessageVC(Clone)/Nickname> " + bob, Screen());
        // Cancels the reply and reports the message; once the confirmation message is dismissed,
        // the row no longer has a report button.
        Do("click SendMessageVC(Clone)/ButtonCancel", "click " + row + "buttonReport", "click MessageBoxVC(Clone)/buttonYes", "wait 1");
        Assert.Contains("Message: " + g.gl.MessageContent[178], Screen());
        Do("click MessageBoxVC(Clone)/buttonOK");
        Assert.DoesNotContain(row + "buttonReport", Screen());

        Do("click " + row + "buttonDelete", "click MessageBoxVC(Clone)/buttonYes");
        Assert.Contains("No messages.", Screen());
        Assert.DoesNotContain("See you in Paris", Screen());

        // Gone from the server too: the mail view opened again finds nothing.
        Do("click MessageVC(Clone)/ButtonClose", "click TitleVC/buttonMail");
        Assert.DoesNotContain("See you in Paris", Screen());
    }

    [Fact]
    public void TransferCodeCopiesTheAccountAndAWrongCodeIsRefused()
    {
        player.Start();
        LoginNewAccount(Nickname("owner"), "Copy Air");
        string owner_id = g.gl.UserID;
        // Placing the index one step before TUTORIAL_END and calling Next lets the tutorial
        // manager end the tutorial itself.
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Do("click GameMain/GameMainVC/buttonUserInfomation", "click UserInfomationVC(Clone)/buttonCode");
        string code = Player.Find("CodeDownloadVC(Clone)/textCode").GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal(10, code.Length);

        StartDevice(OtherDevice());
        // Nine of the ten characters leave the OK button disabled.
        Do("click TitleVC/buttonCopyAccount", "type CopyAccountVC(Clone)/Code " + code.Substring(1));
        Assert.Contains("[CopyAccountVC(Clone)/buttonOk] (disabled)", Screen());
        // Drops the first character and appends one that differs from it, keeping ten characters;
        // for example AB12345678 gives B12345678B. The result can never equal the code, since only
        // a single repeated character equals its own shift, and the appended character always
        // differs from it.
        string wrong = code.Substring(1) + (code[0] == 'A' ? "B" : "A");
        Do("type CopyAccountVC(Clone)/Code " + wrong, "click CopyAccountVC(Clone)/buttonOk");
        Assert.Contains("Message: " + g.gl.MessageContent[193], Screen());
        // The full code copies the account: the title shows the owner's id and the copy dialog is
        // gone.
        Do("click MessageBoxVC(Clone)/buttonOK", "type CopyAccountVC(Clone)/Code " + code, "click CopyAccountVC(Clone)/buttonOk");
        Assert.Contains("ID : " + owner_id, Screen());
        Assert.DoesNotContain("CopyAccountVC", Screen());

        // The copied account plays on this device, and its code is used up.
        Do("click TitleVC/buttonOnline", "wait 1");
        Assert.Equal("Copy Air", g.gl.CompanyName[0]);
        player.Start();
        Do("click TitleVC/buttonCopyAccount", "type CopyAccountVC(Clone)/Code " + code, "click CopyAccountVC(Clone)/buttonOk");
        Assert.Contains("Message: " + g.gl.MessageContent[193], Screen());
    }

    [Fact]
    public void SocialSignInLinksTheNewAccountAndAnotherDeviceCopiesItOnYes()
    {
        player.Start();
        // A G followed by a new GUID's 32 hex digits, so the social id is new on each run.
        string social = "G" + Guid.NewGuid().ToString("N");
        Global.SocialID = social;
        Register(Nickname("social"));
        Assert.Equal("SelectChannel", SceneManager.GetActiveScene().name);
        // The user id that this social sign-in is linked to.
        string linked_id = PlayerPrefs.GetString("CHECK_USER_ID");

        // A device with an account of its own signs in with the same social account.
        StartDevice(OtherDevice());
        Register(Nickname("other"));
        // Back to the title with the second account signed in, then the same social id is set
        // before pressing online.
        Do("click " + Channel + "ButtonBack");
        Global.SocialID = social;
        // Answers yes to the copy prompt; the confirmation has to be typed as lowercase yes, since
        // Yes leaves OK disabled.
        Do("click TitleVC/buttonOnline", "click MessageBoxVC(Clone)/buttonYes", "type CopySocialAccountVC(Clone)/Confirm Yes");
        Assert.Contains("[CopySocialAccountVC(Clone)/buttonOk] (disabled)", Screen());
        Do("type CopySocialAccountVC(Clone)/Confirm yes", "click CopySocialAccountVC(Clone)/buttonOk");
        // The device now holds the linked account's id instead of its own.
        Assert.Equal(linked_id, PlayerPrefs.GetString("CHECK_USER_ID"));
        Assert.Equal("SelectChannel", SceneManager.GetActiveScene().name);
    }

    /// <summary>A new account in the game with its tutorial over.</summary>
    void LoginPastTutorial(string company)
    {
        player.Start();
        LoginNewAccount(Nickname("ceo"), company);
        // Setting the index one before TUTORIAL_END and calling Next lets the tutorial manager
        // take its own last step.
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
    }

    [Fact]
    public void QuestRewardIsClaimedOnceItsObjectiveIsReached()
    {
        LoginPastTutorial("Quest Air");
        // Last month's passengers, as the monthly report leaves them.
        g.gl.UserHistory[0, 1, 0] = 60000;
        Do("click GameMain/GameMainVC/buttonUserInfomation", "click UserInfomationVC(Clone)/buttonQuest", "click QuestVC(Clone)/Tab1");
        // Accepting pays 100000, taking cash from the starting 600000 to 700000, and sets
        // QuestComplete[1] to 1.
        Do("click QuestVC(Clone)/Detail/buttonAccept");
        Assert.Equal(700000, g.gl.CompanyCash[0]);
        Assert.Equal(1, g.gl.QuestComplete[1]);
        // The next level needs 100,000 passengers.
        Assert.Contains("Objective not reached yet.", Screen());
        Assert.DoesNotContain("[QuestVC(Clone)/Detail/buttonAccept]", Screen());
    }

    [Fact]
    public void NoScreenStartsAPromotionAndTheRunningOnesAreListed()
    {
        LoginPastTutorial("Promo Air");
        int hub = g.gl.MainCity[0];
        g.gl.UserAirport[0, hub].used_slot = 4; // a route flies from the hub
        // The city panel and the airport keep their promotion buttons hidden.
        Do("city " + hub);
        Assert.DoesNotContain("buttonStartPromotion", Screen());
        // Even the hub's airport, opened from the city panel, has no promo button.
        Do("click GameMain/CityInfo/imageAirportInfoBg/buttonGoAirport", "wait 1");
        Assert.DoesNotContain("buttonPromo", Screen());

        // A promotion the account's data brings in is listed from the menu.
        g.gl.UserAirport[0, hub].promotion = 1;
        g.gl.UserAirport[0, hub].promotion_start_turn = 0;
        Do("click AirportUI/buttonBack", "wait 1", "click GameMain/GameMainVC/rectTrMenuGroup/ButtonPromotion");
        // Turn 0 shows as 1960.1, so the list reads the hub's name followed by since 1960.1.
        Assert.Contains(g.gl.City[hub].name + ": since 1960.1", Screen());
    }

    /// <summary>A request to the stand-in as another player's game sends it.</summary>
    static string[] Request(string php, string data)
    {
        using (var client = new HttpClient())
        {
            // Fields in data are joined with a backtick and a space, encoded with TGEncode and
            // sent as the tgl form value.
            var body = new StringContent("tgl=" + TGEncode.Encode(data), Encoding.UTF8, "application/x-www-form-urlencoded");
            // Blocks on the POST to the server's port under the AT5 path, then reads the whole
            // reply.
            string reply = client.PostAsync("http://127.0.0.1:" + Player.Server.Port + "/AT5/" + php, body).Result.Content.ReadAsStringAsync().Result;
            // The reply is split on the same backtick-space separator, so element 0 is its first
            // field, such as a status like message_send_ok.
            return System.Text.RegularExpressions.Regex.Split(reply, "` ");
        }
    }

    [Fact]
    public void DeclinedCodeShareRemovesTheRequestingRouteOnly()
    {
        LoginPastTutorial("Share Air");
        var gl = g.gl;
        // Three routes, the middle one waiting for a code-share with another player's route 12.
        gl.RouteNum[0] = 3;
        // Route idx values are 11, 12 and 13, and only the middle one is marked REQUEST.
        for (int i = 0; i < 3; i++) { gl.Route[0, i].idx = 11 + i; gl.Route[0, i].cs = i == 1 ? (int)GameValue.CODE_SHARE.REQUEST : 0; }
        gl.ResetRouteArrayIndex(0);
        string partner = Nickname("share");
        // Registers the partner directly; its first two reply fields are passed below in the
        // places this player's UserID and Passwd take in the message request.
        var account = Request("account/register_nickname.php", partner + "` ");
        // This player sends the partner the request for route 12.
        Assert.Equal("message_send_ok", Request("message/send_message.php", partner + "` Share route 12?` 2` 12` " + gl.UserID + "` " + gl.Passwd)[0]);
        // The partner declines for route 12, using its own two account fields.
        Assert.Equal("deny_code_share_ok", Request("alliance/deny_code_share.php", "12` " + account[0] + "` " + account[1])[0]);

        Do("click GameMain/GameMainVC/buttonUserInfomation", "click UserInfomationVC(Clone)/buttonMail");
        const string row = "MessageVC(Clone)/panel_rcv_message/List/rectTrScrollLayer/0/";
        Assert.Contains("Code-share declined", Screen());
        // Accepting the decline notice removes only the REQUEST route: the routes 11, 12, 13
        // become 11, 13, and the notice leaves the mail.
        Do("click " + row + "buttonAccept");
        Assert.Equal(2, gl.RouteNum[0]);
        Assert.Equal(11, gl.Route[0, 0].idx);
        Assert.Equal(13, gl.Route[0, 1].idx);
        Assert.Contains("No messages.", Screen());
    }
}
