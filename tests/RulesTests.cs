/*
 * Checks rules that need no server: the ad cache's keys by slot and group, the countdown format,
 * request signing and the AES round trip. The assembly attribute below turns off parallel runs for
 * every test class, because Session and these tests share static state such as
 * ZXADConfig.Instance, PlayerPrefs and environment variables.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's own rules that need no server.</summary>
public class RulesTests
{
    [Fact]
    public void AdCacheKeepsSlotsAndGroupsApart()
    {
        var cache = ZXADConfig.Instance;
        var plain = new AdEntity { codeId = "plain" };
        var a = new AdEntity { codeId = "a" };
        var b = new AdEntity { codeId = "b" };
        cache.SetAdCache("test_slot", plain);
        // Entries with groups A and B sit beside the entry without a group under the same slot,
        // and removing one leaves the others in place.
        cache.SetAdCache("test_slot", a, "A");
        cache.SetAdCache("test_slot", b, "B");
        Assert.Same(plain, cache.GetAdCache("test_slot"));
        Assert.Same(a, cache.GetAdCache("test_slot", "A"));
        Assert.Same(b, cache.GetAdCache("test_slot", "B"));
        Assert.Null(cache.GetAdCache("other_slot", "A"));
        cache.RemoveAdCache("test_slot", "A");
        Assert.Null(cache.GetAdCache("test_slot", "A"));
        Assert.Same(b, cache.GetAdCache("test_slot", "B"));
        Assert.Same(plain, cache.GetAdCache("test_slot"));
        // The last two removals leave test_slot empty in the shared singleton cache.
        cache.RemoveAdCache("test_slot");
        cache.RemoveAdCache("test_slot", "B");
        Assert.Null(cache.GetAdCache("test_slot"));
    }

    [Fact]
    public void CountdownIsMinutesAndSeconds()
    {
        // 125 seconds is 2 minutes and 5 seconds, and each part is padded to two digits.
        Assert.Equal("02:05", UnityUtil.getCountdown(125));
    }

    [Fact]
    public void SignatureIsDoubleSaltedMd5OfValuesSortedByKey()
    {
        var http = new HttpTool();
        // The same pairs, an int among strings, inserted in another order must sign the same, so
        // the key sort decides the order. Changing one value must change the result.
        var added = new Dictionary<string, object> { { "c", 2 }, { "a", "1" }, { "b", "x" } };
        var reordered = new Dictionary<string, object> { { "b", "x" }, { "c", 2 }, { "a", "1" } };
        Assert.Equal("a92319b1c84b53da", http.signParamsWithDict(added));
        Assert.Equal(http.signParamsWithDict(added), http.signParamsWithDict(reordered));
        reordered["a"] = "2";
        Assert.NotEqual(http.signParamsWithDict(added), http.signParamsWithDict(reordered));
    }

    [Fact]
    public void AesDecipherGivesBackWhatEncryptWasGiven()
    {
        string text = "激励视频_过关红包 — 恭喜获得";
        // The cipher text must differ from the input, and deciphering it must give back the exact
        // mixed-script string.
        string cipher = AESEncryption.AESEncrypt(text);
        Assert.NotEqual(text, cipher);
        Assert.Equal(text, AESEncryption.AESDecipher(cipher));
    }
}
