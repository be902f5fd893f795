/*
 * Plays the home screen and its dialogs through Session taps and reads the results from the scene:
 * shown objects, sprite names, texts, positions and the game server's state. A tap takes a path
 * under the scene root and an optional time to run after it, which waits out animations such as
 * the wheel spin or a dialog flying away. Many rewards are paid only through a reward video, so
 * those tests call LoadRewardAd first; tests without it check what happens when no video is ready.
 * Server fields set in the setup hook or between taps (balance, level, draws left, pending
 * packets) steer what the dialogs show.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The dialogs and home buttons, tapped through the player's scenes.</summary>
public class DialogTests
{
    /// <summary>
    /// Gives the name of the sprite on the Image at a path; the tests tell dialog states apart by
    /// these names, such as titleImages3 for the check-in title.
    /// </summary>
    private static string Sprite(string path) { return Session.Find(path).GetComponent<Image>().sprite.name; }

    [Fact]
    public void CheckInSignsTodayOnlyAfterItsRewardVideo()
    {
        using var session = new Session();
        session.Tap("main/clockIn");
        // Day one is selectable, day two not yet, and the button carries its unsigned sprite.
        Assert.True(Session.Shown("dialog/everydayClockIn/selectArray0"));
        Assert.False(Session.Shown("dialog/everydayClockIn/selectArray1"));
        Assert.Equal("buttonArray0", Sprite("dialog/everydayClockIn/sign_button"));
        // Signing goes through the pass-level dialog with the check-in title.
        session.Tap("dialog/everydayClockIn/sign_button");
        Assert.Equal("titleImages3", Sprite("dialog/passLevel/title"));
        // No reward ad was loaded in this session, and this first tap must neither sign the day
        // nor show a reward.
        session.Tap("dialog/passLevel/button");
        Assert.False(session.Server.SignedToday);
        Assert.False(Session.Shown("dialog/congratulationsAcquire"));

        // The same round a second time signs the day and pays 200 coupons.
        session.Tap("main/clockIn");
        session.Tap("dialog/everydayClockIn/sign_button");
        session.Tap("dialog/passLevel/button");
        Assert.True(session.Server.SignedToday);
        Assert.Equal("红包券 ✖ 200", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        session.Tap("dialog/congratulationsAcquire/dismiss");
        // Once dismissed, day one is shaded and the button switches to its signed sprite.
        Assert.True(Session.Shown("dialog/everydayClockIn/shadeArray0"));
        Assert.Equal("buttonArray1", Sprite("dialog/everydayClockIn/sign_button"));
    }

    [Fact]
    public void WheelSpinsToThePrizeTheServerDrewAndToastsWhenNoDrawIsLeft()
    {
        using var session = new Session();
        session.LoadRewardAd();
        session.Tap("main/turntable");
        var wheel = Session.Find("dialog/redPacketTurntable/turntableBg").transform;
        // The wheel opens with three draws left.
        Assert.Equal("剩余次数：3次", Session.Text("dialog/redPacketTurntable/turntableButtonText"));
        for (int draw = 0; draw < 2; draw++)
        {
            if (draw > 0) session.Tap("dialog/congratulationsAcquire/dismiss");
            // The drawn prize is found from the balance increase, as its index in Server.Prizes.
            long balance = session.Server.Balance;
            session.Tap("dialog/redPacketTurntable/turntableButton", 6);
            int prize = session.Server.Prizes.ToList().IndexOf((int)(session.Server.Balance - balance));
            // Each prize index sits 60 degrees further back from zero: index 2 expects 240, and
            // the angle is first folded into 0 to 360, so a z of -120 also gives 240; compared to
            // one decimal place.
            Assert.Equal((360 - 60 * prize) % 360, (wheel.eulerAngles.z % 360 + 360) % 360, 1);
            Assert.False(Session.Shown("dialog/redPacketTurntable"));
            // The congratulations dialog repeats the drawn amount.
            Assert.Equal("红包券 ✖ " + session.Server.Prizes[prize], Session.Text("dialog/congratulationsAcquire/red_packet_number"));
            // The colour cycle of an earlier, closed dialog writes no other amount.
            for (int i = 0; i < 15; i++, session.Run(0.1f))
                Assert.Contains("可提现" + System.Math.Round((decimal)session.Server.Balance / 10000, 2) + "元", Session.Text("dialog/congratulationsAcquire/money_number"));
        }

        // With the server's draws set to zero before the dismissal, the wheel text then reads 0
        // and a tap only toasts that no draw is left today.
        session.Server.LotteryLeft = 0;
        session.Tap("dialog/congratulationsAcquire/dismiss");
        Assert.Equal("剩余次数：0次", Session.Text("dialog/redPacketTurntable/turntableButtonText"));
        session.Tap("dialog/redPacketTurntable/turntableButton");
        Assert.True(session.Printed("[toast] 今日已无抽奖机会"));
    }

    [Fact]
    public void WalletWithdrawsTheSelectedOptionThroughTheLoginCheckAndFliesBackToItsPlace()
    {
        // A balance of 5000 units shows as about 0.5 yuan.
        using var session = new Session(setup: server => server.Balance = 5000);
        session.Tap("main/withdrawImage");
        Assert.Equal("约0.5元", Session.Text("dialog/my_wallet/moneyNumber"));
        // Four withdrawal options, the first one selected.
        Assert.Equal(4, Session.Find("dialog/my_wallet/bg").transform.childCount);
        Assert.Equal("bgImages1", Sprite("dialog/my_wallet/bg/0/myWalletItem"));
        // Selecting the second option moves the selected sprite onto it.
        session.Tap("dialog/my_wallet/bg/1");
        Assert.Equal("bgImages1", Sprite("dialog/my_wallet/bg/1/myWalletItem"));
        Assert.Equal("bgImages0", Sprite("dialog/my_wallet/bg/0/myWalletItem"));
        // Withdrawing runs the login check first; the selected option costs 5 yuan, so 0.5 yuan is
        // 4.5 short, and the wallet closes anyway.
        session.Tap("dialog/my_wallet/withdrawButton", 2);
        Assert.True(session.Printed("[wechat] login page opened"));
        Assert.True(session.Printed("[toast] 余额不足，还差4.5元"));
        Assert.False(Session.Shown("dialog/my_wallet"));

        session.Tap("main/withdrawImage");
        // Reopened, the wallet is back at the centre and at full scale after flying away.
        Assert.Equal(new Vector3(360, 640, 0), Session.Find("dialog/my_wallet").transform.position);
        Assert.Equal(Vector3.one, Session.Find("dialog/my_wallet").transform.localScale);
        // Without choosing an option, this withdrawal takes 0.3 yuan, which is 3000 units, leaving
        // 2000.
        session.Tap("dialog/my_wallet/withdrawButton", 2);
        Assert.True(session.Printed("[toast] 提现成功，0.3元将在24小时内到账"));
        Assert.Equal(2000, session.Server.Balance);

        session.Tap("main/withdrawImage");
        // The details button replaces the wallet with the withdrawal history.
        session.Tap("dialog/my_wallet/details");
        Assert.True(Session.Shown("dialog/withdrawDetails"));
        Assert.False(Session.Shown("dialog/my_wallet"));
    }

    [Fact]
    public void PiggyBankPaysOnceFromTheStartUpDialogThenWaitsForTomorrow()
    {
        // A returning user gets the piggy bank dialog at start-up instead of the guide hand.
        using var session = new Session(returningUser: true);
        Assert.False(Session.Shown("grid/guideHand"));
        Assert.Equal("buttonImages0", Sprite("dialog/redPacketMoneyBox/button"));
        // The ready button pays the 50 in the bank, empties it and marks today claimed.
        session.Tap("dialog/redPacketMoneyBox/button");
        Assert.Equal("红包券 ✖ 50", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        Assert.True(session.Server.PiggyClaimedToday);
        Assert.Equal(0, session.Server.PiggyBank);
        session.Tap("dialog/congratulationsAcquire/dismiss");
        // Reopened from home, the button shows its waiting sprite and a tap only toasts that it
        // can be claimed tomorrow.
        session.Tap("main/redPacketMoneyBox");
        Assert.Equal("buttonImages1", Sprite("dialog/redPacketMoneyBox/button"));
        session.Tap("dialog/redPacketMoneyBox/button");
        Assert.True(session.Printed("[toast] 明日可领取"));
    }

    [Fact]
    public void ReadyBubblePaysAndHidesUntilItsWaitIsOver()
    {
        using var session = new Session();
        session.LoadRewardAd("reward_bubble");
        // Bubble 1 opens the pass-level dialog with the bubble title and pays 50; afterwards it
        // hides while bubble 0 stays.
        session.Tap("main/bubbleImages1");
        Assert.Equal("titleImages2", Sprite("dialog/passLevel/title"));
        session.Tap("dialog/passLevel/button");
        Assert.Equal("红包券 ✖ 50", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        Assert.False(Session.Shown("main/bubbleImages1"));
        Assert.True(Session.Shown("main/bubbleImages0"));
    }

    [Fact]
    public void OnlinePacketPaysThenCountsDown()
    {
        using var session = new Session();
        session.LoadRewardAd();
        session.Tap("main/redPacketBottom");
        Assert.Equal("titleImages5", Sprite("dialog/passLevel/title"));
        // The online packet pays 150 after 2.5 s of run time; its countdown text must then match
        // 01:55 to 01:59, and a tap during the countdown opens no dialog.
        session.Tap("dialog/passLevel/button", 2.5f);
        Assert.Equal("红包券 ✖ 150", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        Assert.Matches("^01:5[5-9]$", Session.Text("main/redPacketBottomText"));
        session.Tap("main/redPacketBottom");
        Assert.False(Session.Shown("dialog/passLevel"));
    }

    [Fact]
    public void StartUpPopsTheOnlinePacketAfterItsInterval()
    {
        using var session = new Session(returningUser: true);
        // Once the piggy bank is dismissed nothing pops at once; within 20 s of run time the
        // online packet dialog opens by itself.
        session.Tap("dialog/redPacketMoneyBox/dismiss");
        Assert.False(Session.Shown("dialog/passLevel"));
        session.Run(20);
        Assert.True(Session.Shown("dialog/passLevel"));
        Assert.Equal("titleImages5", Sprite("dialog/passLevel/title"));
    }

    [Fact]
    public void TapToCollectFillsTheBarThenFliesPacketsAndReminds()
    {
        using var session = new Session();
        // Each of the first four taps adds a fifth to the bar (0.2, 0.4, 0.6, 0.8, compared to two
        // places) and flies no packet yet.
        for (int i = 1; i <= 4; i++)
        {
            session.Tap("main/tweenStartPos");
            Assert.Equal(i / 5f, Session.Find("main/receiveRedPacketPb").GetComponent<Image>().fillAmount, 2);
        }
        Assert.False(Session.Shown("main/tweenRoot/flyPrefab(Clone)"));
        // The fifth tap fills the bar: three packets fly under tweenRoot and a reminder shows 500,
        // at first without its close button.
        session.Tap("main/tweenStartPos", 0.5f);
        Assert.Equal(3, Session.Find("main/tweenRoot").transform.childCount);
        Assert.Equal("✖ 500", Session.Text("dialog/remind/redPaperNumber"));
        Assert.False(Session.Shown("dialog/remind/dismiss"));
        // Two seconds later the packets are gone; closing the reminder empties the bar to 0.
        session.Run(2);
        Assert.Equal(0, Session.Find("main/tweenRoot").transform.childCount);
        session.Tap("dialog/remind/dismiss");
        Assert.False(Session.Shown("dialog/remind"));
        Assert.Equal(0f, Session.Find("main/receiveRedPacketPb").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void PendingPassPacketIsClaimedFromHome()
    {
        // One pending pass packet on the server shows as the count 1 on the home packet.
        using var session = new Session(setup: server => server.PendingPacks.Add("pending-uuid"));
        Assert.Equal("1", Session.Text("main/redPacketCenter/redPacketCenterTag"));
        session.LoadRewardAd();
        session.Tap("main/redPacketCenter");
        Assert.Equal("titleImages1", Sprite("dialog/passLevel/title"));
        // Claiming with a loaded ad pays 320, clears the server list and hides the home packet.
        session.Tap("dialog/passLevel/button");
        Assert.Empty(session.Server.PendingPacks);
        Assert.Equal("红包券 ✖ 320", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        Assert.False(Session.Shown("main/redPacketCenter"));
    }

    [Fact]
    public void SettingsShowTheProfileAndOpenTheAgreementPages()
    {
        using var session = new Session();
        session.Tap("main/setting");
        // Nickname and number come from profile 10001; the avatar check reads the texture's text
        // form, which gives the file name and size.
        Assert.Equal("昵称：玩家10001", Session.Text("dialog/setting/settingNickname"));
        Assert.Equal("编号：10001", Session.Text("dialog/setting/settingNumber"));
        Assert.Equal("avatar.png 96x96", Session.Find("dialog/setting/settingAvatar").GetComponent<RawImage>().texture.ToString());
        // Both agreement pages are opened as URLs.
        session.Tap("dialog/setting/user");
        session.Tap("dialog/setting/private");
        Assert.True(session.Printed("[open url] https://legal.example/user.html"));
        Assert.True(session.Printed("[open url] https://legal.example/privacy.html"));
        session.Tap("dialog/setting/dismiss");
        Assert.False(Session.Shown("dialog/setting"));
    }

    [Fact]
    public void CongratulationsKeepTheAmountFlyPacketsAndShowTheWalletToANewUser()
    {
        using var session = new Session();
        session.LoadRewardAd();
        string right = session.Server.RightAnswer;
        // Taps whichever answer button carries the server's right answer.
        session.Tap(Session.Text("answer/m_btn_answer_tv_one") == right ? "answer/m_btn_answer_one" : "answer/m_btn_answer_two");
        // A right answer opens the pass-level dialog with title 6.
        Assert.Equal("titleImages6", Sprite("dialog/passLevel/title"));
        session.Tap("dialog/passLevel/button", 0.3f);
        // For 2 seconds after the claim, the withdrawable text stays at 0.29 yuan.
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains("可提现0.29元", Session.Text("dialog/congratulationsAcquire/money_number"));
            session.Run(0.5f);
        }
        // At least one of the two dismiss buttons must be visible.
        Assert.Contains(new[] { "bottomDismiss", "centerDismiss" }, d => Session.Shown("dialog/congratulationsAcquire/" + d));
        // Dismissing sets two packet lists flying; after 2.5 s both are hidden, a packet rests at
        // (100, 1220), and a new user sees the wallet.
        session.Tap("dialog/congratulationsAcquire/dismiss", 0.05f);
        Assert.True(Session.Shown("dialog/redPackList1") && Session.Shown("dialog/redPackList2"));
        var packet = Session.Find("dialog/redPackList1").transform.GetChild(0);
        session.Run(2.5f);
        Assert.False(Session.Shown("dialog/redPackList1") || Session.Shown("dialog/redPackList2"));
        Assert.Equal(new Vector3(100, 1220, 0), packet.position);
        Assert.True(Session.Shown("dialog/my_wallet"));
    }

    [Fact]
    public void PassLevelDialogCloseRules()
    {
        using (var first = new Session())
        {
            // This session loads no reward ad: the bubble's dialog is closed by whichever dismiss
            // button shows, and a right answer then opens title 6 with no close button of any
            // kind.
            first.Tap("main/bubbleImages1", 0.3f);
            first.Tap(Session.Shown("dialog/passLevel/centerDismiss") ? "dialog/passLevel/centerDismiss" : "dialog/passLevel/bottomDismiss", 0.1f);
            first.Tap(Session.Text("answer/m_btn_answer_tv_one") == first.Server.RightAnswer ? "answer/m_btn_answer_one" : "answer/m_btn_answer_two", 2.6f);
            Assert.Equal("titleImages6", Sprite("dialog/passLevel/title"));
            Assert.DoesNotContain(new[] { "dismiss", "centerDismiss", "bottomDismiss" }, d => Session.Shown("dialog/passLevel/" + d));
        }
        // At level 3 a right answer opens the pass packet dialog, title 1, which can be dismissed.
        using var session = new Session(setup: server => server.Level = 3);
        string right = session.Server.RightAnswer;
        session.Tap(Session.Text("answer/m_btn_answer_tv_one") == right ? "answer/m_btn_answer_one" : "answer/m_btn_answer_two", 2.5f);
        Assert.Equal("titleImages1", Sprite("dialog/passLevel/title"));
        Assert.True(Session.Shown("dialog/passLevel/dismiss"));
        // Dismissing flies the dialog off the centre, hides it a second later and keeps the packet
        // pending, shown as 1 on home.
        session.Tap("dialog/passLevel/dismiss", 0.5f);
        Assert.NotEqual(new Vector3(360, 640, 0), Session.Find("dialog/passLevel").transform.position);
        session.Run(1);
        Assert.False(Session.Shown("dialog/passLevel"));
        Assert.Equal("1", Session.Text("main/redPacketCenter/redPacketCenterTag"));

        session.LoadRewardAd();
        // Three times, with an ad loaded, the home packet reopens the dialog at the centre and a
        // dismissal keeps the packet pending.
        for (int close = 0; close < 3; close++)
        {
            session.Tap("main/redPacketCenter", 2.5f);
            Assert.Equal(new Vector3(360, 640, 0), Session.Find("dialog/passLevel").transform.position);
            session.Tap("dialog/passLevel/dismiss", 2);
        }
        // After 30 s more, the same dismissal claims the packet: the server list empties and the
        // congratulations dialog shows.
        session.Run(30);
        session.Tap("main/redPacketCenter", 2.5f);
        session.Tap("dialog/passLevel/dismiss");
        Assert.Empty(session.Server.PendingPacks);
        Assert.True(Session.Shown("dialog/congratulationsAcquire"));
    }

    [Fact]
    public void TaskAndAchievementRewardsReturnToTheTaskDialog()
    {
        using var session = new Session();
        session.LoadRewardAd();
        session.Tap("main/task");
        // The task reward pays 100 and the achievement reward 300, and each congratulations
        // dismissal returns to the task dialog.
        session.Tap("dialog/task/taskReward");
        Assert.Equal("红包券 ✖ 100", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        session.Tap("dialog/congratulationsAcquire/dismiss");
        Assert.True(Session.Shown("dialog/task"));
        session.Tap("dialog/task/achievementReward");
        Assert.Equal("红包券 ✖ 300", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
        session.Tap("dialog/congratulationsAcquire/dismiss");
        Assert.True(Session.Shown("dialog/task"));
        Assert.True(session.Printed("[umeng] event taskList_click 点击任务成就"));
    }

    [Fact]
    public void ResizeAdaptsTheCanvasAndTheCamera()
    {
        using var session = new Session();
        // Host commands act on the running scene; the short run lets the adaptation see the new
        // size.
        Host.Command("resize 1080 1440", null);
        session.Run(0.1f);
        // A 1080x1440 screen (ratio 0.75) gives camera size 3.75 and matches width (0); 1080x2400
        // (ratio 0.45) gives 2.8125 and matches height (1); both compared to three places.
        Assert.Equal(3.75f, Session.Find("Main Camera").GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(0f, Session.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
        Host.Command("resize 1080 2400", null);
        session.Run(0.1f);
        Assert.Equal(2.8125f, Session.Find("Main Camera").GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(1f, Session.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
        // A resize without a height and a wait with a non-number still return true, and the
        // command usage is printed.
        Assert.True(Host.Command("resize 1080", null) && Host.Command("wait x", null));
        Assert.True(session.Printed("commands: show, tap PATH-OR-LABEL"));
    }

    [Fact]
    public void UmengHearsPauseResumeAndQuit()
    {
        using var session = new Session("0");
        Host.Command("pause", null);
        Host.Command("resume", null);
        // Unlike the other commands, quit returns false; the analytics hears pause, resume and the
        // process kill.
        Assert.False(Host.Command("quit", null));
        Assert.True(session.Printed("[umeng] onPause") && session.Printed("[umeng] onResume") && session.Printed("[umeng] onKillProcess"));
    }

    [Fact]
    public void EntryMenuAsksTheEngineForEachScene()
    {
        using var session = new Session("Entry");
        // The Entry scene draws three GUI labels; tapping each asks the engine for a scene, two of
        // them under names that differ from their labels, and the engine reports each scene as not
        // loadable.
        Assert.Equal(new[] { "AnalyticsEntry", "Push", "Social" }, GUI.Labels);
        foreach (var label in GUI.Labels.ToList())
        {
            Host.Tap(label);
            session.Run(0.1f);
        }
        Assert.True(session.Printed("Scene 'AnalyticsEntry' couldn't be loaded"));
        Assert.True(session.Printed("Scene 'PushDemo' couldn't be loaded"));
        Assert.True(session.Printed("Scene 'SocialDemo' couldn't be loaded"));
    }
}
