using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>HttpTool's signed requests and its handling of each kind of reply, against the server stand-in.</summary>
public class HttpLayerTests
{
    /// <summary>
    /// Stops when a callback runs, when the optional until condition holds, or after five seconds
    /// of real time. A call that ends any other way returns (default, null, null). The until hook
    /// lets a caller wait on a side effect, such as a printed toast, when neither callback is
    /// expected.
    /// </summary>
    private static (T data, string code, string message) Call<T>(Session session, bool post, string path, Dictionary<string, object> parameters = null, System.Func<bool> until = null)
    {
        T data = default(T);
        string code = null, message = null;
        bool done = false;
        if (post)
            HttpTool.Instance._Post<T>(path, parameters, d => { data = d; done = true; }, (c, m) => { code = c; message = m; done = true; });
        else
            HttpTool.Instance._Get<T>(path, parameters, d => { data = d; done = true; }, (c, m) => { code = c; message = m; done = true; });
        session.RunUntil(() => done || (until != null && until()), 5);
        return (data, code, message);
    }

    [Fact]
    public void GetAndPostReachTheirHandlersSignedAndGiveTheirData()
    {
        using var session = new Session();
        PlayerPrefs.SetString("carrier", "AT&T");
        var home = Call<HomeData>(session, false, NetConfig.URL_HOME_INFO).data;
        Assert.Equal(9, home.game.subPictures.Count);
        Assert.Equal(session.Server.Level, home.game.passage);
        // Request log entries hold the path and query, so the home fetch must carry a sign
        // parameter in its query string.
        Assert.Contains(session.Server.Requests, r => r.Contains("/rotate/picture/info?") && r.Contains("sign="));

        var question = Call<QueastionEntity>(session, false, NetConfig.URL_QUESTION).data;
        // questionId is sent as a string by joining it with an empty string. Because the answer is
        // the server's right one, the reply must be correct and its secret order must be one the
        // server recorded.
        var parameters = new Dictionary<string, object> { { "answer", session.Server.RightAnswer }, { "questionId", question.questionId + "" } };
        var answer = Call<AnswerEntity>(session, true, NetConfig.URL_ANSWER, parameters).data;
        Assert.True(answer.correct);
        Assert.Contains(answer.secretOrder, session.Server.SecretOrders);
    }

    [Fact]
    public void EncryptedReplyGivesTheSameDataAsThePlainOne()
    {
        double plainCash;
        // The plain session is disposed before the encrypted one is built, since each Session
        // points UNITY_WEB_HOST and engine output at its own server.
        using (var plain = new Session()) plainCash = Call<HomeData>(plain, false, NetConfig.URL_HOME_INFO).data.cash;
        using var session = new Session(encrypted: true);
        var (home, code, message) = Call<HomeData>(session, false, NetConfig.URL_HOME_INFO);
        // A null code shows the failure callback never ran, so the encrypted body was read as
        // successfully as the plain one.
        Assert.Null(code);
        Assert.Equal(plainCash, home.cash);
        Assert.Equal(9, home.game.subPictures.Count);
    }

    [Fact]
    public void SpecialStatusesToastOrOpenTheLoginPage()
    {
        using var session = new Session();
        // With the ready time a minute ahead, the reply leaves data and code null, so the wait
        // ends on the printed toast rather than on a callback.
        session.Server.OnlineReadyAt = System.DateTime.UtcNow.AddSeconds(60);
        var (data, code, _) = Call<OnlineRedPacketData>(session, false, NetConfig.URL_ONLINE_RED, until: () => session.Printed("[toast] 还未到领取时间"));
        Assert.True(session.Printed("[toast] 还未到领取时间"));
        Assert.Equal((null, null), (data, code));

        // The wait ends on the printed login line, since no callback result is checked here.
        PlayerPrefs.SetString("token", "expired-token");
        Call<HomeData>(session, false, NetConfig.URL_HOME_INFO, until: () => session.Printed("[wechat] login page opened"));
        Assert.True(session.Printed("[wechat] login page opened"));
    }

    [Fact]
    public void RefusalsAndBodiesThatAreNotJsonCallTheFailureCallback()
    {
        using var session = new Session();
        // Only the second claim on the same server is checked: it must be refused, and its code
        // and message reach the failure callback as the server sent them.
        Call<ClockInData>(session, false, NetConfig.URL_SIGN_RECEIVE);
        var (_, code, message) = Call<ClockInData>(session, false, NetConfig.URL_SIGN_RECEIVE);
        Assert.Equal(("400", "今日已签到"), (code, message));

        (_, code, _) = Call<HomeData>(session, false, "pictures/avatar.png");
        Assert.Equal("-2", code);
    }

    [Fact]
    public void EventsArriveAtTheReportServerDecrypted()
    {
        using var session = new Session();
        // OnEvent takes no callback, so the test polls the server's report log for the JSON action
        // and value pair, then checks the locally printed line.
        EventUtils.OnEvent("test_action", "测试值");
        Assert.True(session.RunUntil(() => session.Server.Reports.Exists(r => r.Contains("\"action\":\"test_action\",\"value\":\"测试值\"")), 5));
        Assert.True(session.Printed("[umeng] event test_action 测试值"));
    }
}
