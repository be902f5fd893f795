using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The home screen, the puzzle and the quiz, tapped through the player's game scene.</summary>
public class PlayTests
{
    /// <summary>
    /// Brings a tile's z angle into [0, 360) so it can be compared with server directions. For
    /// example, -90 gives ((-90 % 360) + 360) % 360 = 270.
    /// </summary>
    private static float Rotation(int tile) { return ((Session.Find("grid/gridArray" + tile).transform.eulerAngles.z % 360) + 360) % 360; }
    /// <summary>
    /// Sprite names tell dialog titles and answer button states apart.
    /// </summary>
    private static string Sprite(string path) { return Session.Find(path).GetComponent<Image>().sprite.name; }

    [Fact]
    public void HomeScreenShowsTheServersCashLevelPuzzleAndBubbles()
    {
        using var session = new Session();
        var server = session.Server;
        Assert.Equal("0.26元", Session.Text("main/tvCash"));
        Assert.Equal("关卡：1", Session.Text("main/tvLevel"));
        Assert.Equal("50", Session.Text("main/redPacketMoenyBoxNumber"));
        Assert.Equal("可领取", Session.Text("main/redPacketBottomText"));
        for (int i = 0; i < 9; i++)
        {
            Assert.Equal("tile" + i + ".png", Session.Find("grid/gridArray" + i).GetComponent<RawImage>().texture.name);
            // Each tile starts turned back by a quarter turn per direction step: direction 1 gives
            // (360 - 90) % 360 = 270, and direction 0 gives 0.
            Assert.Equal((360 - server.Tiles[i].direction * 90) % 360, Rotation(i));
        }
        Assert.True(Session.Shown("main/bubbleImages0") && Session.Shown("main/bubbleImages1"));
        Assert.False(Session.Shown("main/bubbleImages2") || Session.Shown("main/bubbleImages3"));
        // Session cleared both flags before the scene loaded, so these must be set by the scene's
        // start.
        Assert.True(MainControl.isBannerOpen && MainControl.isBigImageOpen);
        Assert.True(Session.Shown("grid/guideHand"));
        Assert.False(Session.Shown("dialog/redPacketMoneyBox"));
    }

    [Fact]
    public void PuzzleTurnsTilesPaysThePuzzlePacketAndPassesTheLevel()
    {
        using var session = new Session();
        var server = session.Server;
        float before = Rotation(0);
        session.Tap("grid/gridArray0");
        // Each tap adds 270 after normalising, so a tile at 0 goes to 270, and one at 270 goes to
        // 180.
        Assert.Equal((before + 270) % 360, Rotation(0));
        Assert.True(session.Printed("[sound] picturePuzzleItemAudio") && session.Printed("[vibrate]"));
        // The first tap hides the guide hand and also clears the server's new-user flag.
        Assert.False(Session.Shown("grid/guideHand"));
        Assert.False(server.NewUser);

        long balance = server.Balance;
        bool puzzlePacketPaid = false;
        // Each tile needs at most three taps to come upright. The puzzle packet's pass dialog
        // (titleImages7) can appear along the way, and its reward dialog must be dismissed before
        // tapping goes on.
        for (int tile = 0; tile < 9; tile++)
            while (Rotation(tile) != 0)
            {
                session.Tap("grid/gridArray" + tile);
                if (Session.Shown("dialog/passLevel") && Sprite("dialog/passLevel/title") == "titleImages7")
                {
                    session.Tap("dialog/passLevel/button");
                    Assert.Equal("红包券 ✖ 100", Session.Text("dialog/congratulationsAcquire/red_packet_number"));
                    session.Tap("dialog/congratulationsAcquire/dismiss", 3);
                    puzzlePacketPaid = true;
                }
            }
        Assert.True(puzzlePacketPaid);
        // After the last tile is upright, the level pass dialog (titleImages6) appears, with the
        // server already at level 2 and one pack pending.
        Assert.True(session.RunUntil(() => Session.Shown("dialog/passLevel")));
        Assert.Equal("titleImages6", Sprite("dialog/passLevel/title"));
        Assert.Equal(2, server.Level);
        Assert.Single(server.PendingPacks);
        // A settle of 0 returns right after the tap, so the next steps run while the new puzzle's
        // tiles are still being laid out.
        session.Tap("dialog/passLevel/button", 0);
        Assert.True(session.RunUntil(() => Session.Text("main/tvLevel") == "关卡：2"));
        // A tap while the new puzzle's tiles are still being laid out is ignored.
        int late = Enumerable.Range(1, 8).Last(i => server.Tiles[i].direction != 0);
        Host.Tap("grid/gridArray" + late);
        session.Run(2);
        Assert.Equal((360 - server.Tiles[late].direction * 90) % 360, Rotation(late));
        Assert.Empty(server.PendingPacks);
        Assert.True(Session.Shown("dialog/congratulationsAcquire"));
        // The puzzle packet adds 100, and paying the pending pack adds 340, which also empties
        // PendingPacks.
        Assert.Equal(balance + 100 + 340, server.Balance);
        Assert.Equal("关卡：2", Session.Text("main/tvLevel"));
        Assert.Contains(server.Requests, r => r.StartsWith("/pictures/puzzle/2/main.png"));
    }

    [Fact]
    public void RightAnswerPaysThroughItsSecretOrderAndTheNextQuestionComesASecondLater()
    {
        using var session = new Session();
        var server = session.Server;
        string right = server.RightAnswer;
        // The right answer may be on either button, so the button is chosen by its text.
        string button = Session.Text("answer/m_btn_answer_tv_one") == right ? "answer/m_btn_answer_one" : "answer/m_btn_answer_two";
        Host.Tap(button);
        Assert.True(session.RunUntil(() => Session.Shown("dialog/passLevel"), 5));
        Thread.Sleep(300);
        session.Run(0.1f);
        // btnBgSpriteArray2 marks the tapped button as right. The question number, level and
        // secret orders have not moved yet while the pack is still pending.
        Assert.Equal("btnBgSpriteArray2", Sprite(button));
        Assert.Equal("第1关", Session.Text("answer/m_answer_number"));
        Assert.Equal(1, server.Level);
        Assert.Single(server.PendingPacks);
        Assert.Empty(server.SecretOrders);
        // The next question's fetch fails; it is asked for again a second later.
        string host = System.Environment.GetEnvironmentVariable("UNITY_WEB_HOST");
        System.Environment.SetEnvironmentVariable("UNITY_WEB_HOST", "127.0.0.1:1");
        session.Run(1.2f);
        Assert.Equal("第1关", Session.Text("answer/m_answer_number"));
        // The host is restored before the retry a second later, so that retry reaches the server.
        System.Environment.SetEnvironmentVariable("UNITY_WEB_HOST", host);
        session.Run(1.2f);
        Assert.Equal("第2关", Session.Text("answer/m_answer_number"));
        Assert.Equal("已答对1题", Session.Text("answer/m_answer_right_number"));
    }

    [Fact]
    public void WrongAnswerOpensTheFailDialogToRecoverOrGiveUp()
    {
        using var session = new Session();
        var server = session.Server;
        // Picks whichever button does not hold the right answer; rightButton is then the other
        // one.
        string wrongButton = Session.Text("answer/m_btn_answer_tv_one") == server.RightAnswer ? "answer/m_btn_answer_two" : "answer/m_btn_answer_one";
        string rightButton = wrongButton.EndsWith("one") ? "answer/m_btn_answer_two" : "answer/m_btn_answer_one";
        session.Tap(wrongButton);
        Assert.True(Session.Shown("dialog/m_dialog_answer_fail"));
        Assert.Equal("btnBgSpriteArray3", Sprite(wrongButton));

        // Recover closes the fail dialog and keeps the same question, so the right button can
        // still be tapped and counted.
        session.Tap("dialog/m_dialog_answer_fail/recover");
        Assert.False(Session.Shown("dialog/m_dialog_answer_fail"));
        session.Tap(rightButton);
        Assert.Equal(1, server.RightAnswers);

        session.Run(1.5f);
        // Waits for the pass dialog, then dismisses it with a short settle before the next
        // question's buttons are read.
        session.Tap("dialog/passLevel/dismiss", 0.1f);
        wrongButton = Session.Text("answer/m_btn_answer_tv_one") == server.RightAnswer ? "answer/m_btn_answer_two" : "answer/m_btn_answer_one";
        // Giving up must move both the server and the screen one question past this number.
        int question = server.QuestionNo;
        session.Tap(wrongButton);
        session.Tap("dialog/m_dialog_answer_fail/giveUp");
        Assert.False(Session.Shown("dialog/m_dialog_answer_fail"));
        Assert.Equal(question + 1, server.QuestionNo);
        Assert.Equal("第" + (question + 1) + "关", Session.Text("answer/m_answer_number"));
    }
}
