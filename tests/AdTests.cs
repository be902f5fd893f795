/*
 * Drives the game through Session, which runs the scenes frame by frame against a local game
 * server, and checks the ad flow through three records: the lines the game prints, the ad cache in
 * ZXADConfig, and the requests and reports the server collects. A test either starts from scene
 * "0" and waits for the main screen, or starts the default scene and acts at once. The setup hook
 * replaces a server ad slot before launch, so a splash chain can be made to fail entry by entry.
 * Ordering checks compare indexes in Session.Lines, so they depend on the order in which the
 * launch prints.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The launch, the ads and the analytics, from the launcher scene against the server stand-in.</summary>
public class AdTests
{
    /// <summary>
    /// Collects backup entries into the list that server.Ad takes as its last argument; with no
    /// arguments it gives an empty list.
    /// </summary>
    private static List<Dictionary<string, object>> Backups(params Dictionary<string, object>[] entries) { return entries.ToList(); }

    [Fact]
    public void LaunchAsksPermissionsInitialisesEachAdPlatformShowsTheSplashAndLoadsTheGame()
    {
        using var session = new Session("0");
        // Every later check reads output that the launch has already produced, within this run
        // limit of 5.
        Assert.True(session.RunUntil(() => Session.Shown("main"), 5));
        foreach (var line in new[] { "[permission] android.permission.READ_PHONE_STATE asked: granted", "[sdk] TTAD init 5001001",
            "[sdk] GDT init 1110001", "[sdk] TTAD initYLB ylb001", "[sdk] ZXHC init zx001 test=True" })
            Assert.True(session.Printed(line), line);
        var lines = session.Lines;
        // The first splash entry has an empty code id, hence the two spaces; InRange(failed, 0,
        // shown) requires its failure line to exist and to come before the backup entry is shown.
        int failed = lines.FindIndex(l => l.StartsWith("[ad] splash chuanshanjia  failed to load"));
        int shown = lines.FindIndex(l => l.StartsWith("[ad] splash shown: guangdiantong gdt_splash"));
        Assert.InRange(failed, 0, shown);
        // The splash must close before the game's Android config starts, so the game loads only
        // after the splash.
        Assert.True(lines.IndexOf("[ad] splash closed: guangdiantong gdt_splash") < lines.IndexOf("[sdk] AndroidConfig init"));
        Assert.True(Session.Shown("http") && Session.Shown("umeng"));
    }

    [Fact]
    public void SplashWhoseEntriesAllFailEndsWithTheLastErrorAndTheGameLoads()
    {
        // In the replaced chain the first entry and the first backup have empty code ids and the
        // second backup has a price of 0; no splash may be shown.
        using var session = new Session("0", setup: server => server.AdSlots["splash"] =
            () => server.Ad("splash", "chuanshanjia", "", 0, Backups(server.Ad("splash", "guangdiantong", "", 0), server.Ad("splash", "baidu", "bd_splash", 0))));
        Assert.True(session.RunUntil(() => Session.Shown("main"), 5));
        Assert.False(session.Printed("[ad] splash shown"));
        // Exactly two lines may report a splash failure, and the server must get a report carrying
        // error code -1 for an empty code id.
        Assert.Equal(2, session.Lines.Count(l => l.StartsWith("[ad] splash") && l.EndsWith("failed to load")));
        Assert.True(session.RunUntil(() => session.Server.Reports.Any(r => r.Contains("\"errorMsg\":\"codeId is empty\",\"errorCode\":\"-1\"")), 3));
    }

    [Fact]
    public void RewardVideoPlaysTheHigherPricedGroupRefillsItAndItsEntryPaysTheClaim()
    {
        using var session = new Session("0");
        session.RunUntil(() => Session.Shown("main"), 5);
        session.LoadRewardAd("reward_bubble");
        // The first group A load after InitAd tries the chain reversed: the empty youliangbao entry fails, then guangdiantong loads.
        Assert.Equal("gdt_reward_bubble", ZXADConfig.Instance.GetAdCache("reward_bubble", "A").codeId);
        // Group B is filled from its own chain with the code ending in _b.
        Assert.Equal("gdt_reward_bubble_b", ZXADConfig.Instance.GetAdCache("reward_bubble", "B").codeId);
        // The bubble and then the pass-level button play the cached video; the group B entry is
        // the one shown and the one named in the claim request.
        session.Tap("main/bubbleImages0");
        session.Tap("dialog/passLevel/button");
        Assert.True(session.Printed("[ad] reward video shown: guangdiantong gdt_reward_bubble_b (reward_bubble)"));
        Assert.Contains(session.Server.Requests, r => r.Contains("/common/receive?") && r.Contains("adCode=gdt_reward_bubble_b"));
        // After the play both groups hold the same codes again, so the played group has been
        // refilled with its entry.
        Assert.Equal("gdt_reward_bubble", ZXADConfig.Instance.GetAdCache("reward_bubble", "A").codeId);
        Assert.Equal("gdt_reward_bubble_b", ZXADConfig.Instance.GetAdCache("reward_bubble", "B").codeId);
        // The completion track report names the played slot and code.
        Assert.True(session.RunUntil(() => session.Server.Reports.Any(r => r.StartsWith("[track] /track/complete?slot=reward_bubble&code=gdt_reward_bubble_b")), 3));
    }

    [Fact]
    public void TiedPricesPlayGroupA()
    {
        using var session = new Session();
        // Both groups are priced 15: the tie plays A, and B keeps its entry.
        ZXADConfig.Instance.SetAdCache("reward_all", new AdEntity { adPlatform = "chuanshanjia", codeId = "tie_a", codePrice = 15 }, "A");
        ZXADConfig.Instance.SetAdCache("reward_all", new AdEntity { adPlatform = "guangdiantong", codeId = "tie_b", codePrice = 15 }, "B");
        AdEntity played = null;
        AdUtils.PlayRewardAd("reward_all", entity => played = entity);
        Assert.Equal("tie_a", played.codeId);
        Assert.Equal("tie_b", ZXADConfig.Instance.GetAdCache("reward_all", "B").codeId);
    }

    [Fact]
    public void DialogsShowAndCloseTheirCachedBannerAndAdEventsReachTheServer()
    {
        using var session = new Session();
        // The dialog is opened, dismissed and opened again before the banner line is checked; that
        // line names the dialog's slot.
        session.Tap("main/clockIn");
        session.Tap("dialog/everydayClockIn/dismiss");
        session.Tap("main/clockIn");
        Assert.True(session.Printed("[ad] banner shown: chuanshanjia csj_banner (clock_in)"));
        session.Tap("dialog/everydayClockIn/dismiss");
        Assert.True(session.Printed("[ad] banner closed: chuanshanjia csj_banner"));
        // The server must collect both a banner impression track and a JSON report with action
        // show for the clock_in slot.
        Assert.True(session.RunUntil(() => session.Server.Reports.Any(r => r.StartsWith("[track] /track/imp?slot=banner&code=csj_banner"))
            && session.Server.Reports.Any(r => r.Contains("\"action\":\"show\"") && r.Contains("\"slot\":\"clock_in\"")), 3));
        Assert.True(session.Printed("[umeng] event clock_in"));
    }
}
