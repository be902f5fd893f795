// Stand-in for the game's server: the game API, the ad API, the report API and the pictures,
// bound to 127.0.0.1. One user, kept in memory; every reply is computed from that state and the
// request's parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class GameServer : IDisposable
{
    private class Refusal : Exception
    {
        public readonly int Status;
        public Refusal(int status, string message) : base(message) { Status = status; }
    }

    public class Tile { public int direction { get; set; } }

    private readonly HttpListener listener = new HttpListener();
    private readonly object gate = new object();
    private readonly Random random = new Random(7);
    private readonly bool encrypted;
    private readonly DateTime day = DateTime.UtcNow.Date;
    private string host;

    public readonly int Port;
    /// <summary>What the report API and the tracking URLs received, decrypted.</summary>
    public readonly List<string> Reports = new List<string>();
    public readonly List<string> Requests = new List<string>();
    public Action<string> Output = Console.WriteLine;

    // The one user: coupons and balance are in 1/10000 yuan.
    public long Coupons = 2600, Balance = 2600;
    public bool NewUser;
    public int Level = 1, PiggyBank = 50, Progress, TotalProgress = 5, LotteryLeft = 3, RightAnswers, QuestionNo;
    public bool PiggyClaimedToday;
    public readonly HashSet<int> SignedDays = new HashSet<int>();
    public bool SignedToday { get { return SignedDays.Contains(Today); } }
    public List<Tile> Tiles;
    public readonly List<string> PendingPacks = new List<string>();
    public readonly HashSet<string> SecretOrders = new HashSet<string>();
    public DateTime OnlineReadyAt = DateTime.UtcNow;
    public readonly DateTime[] BubbleReadyAt;
    public readonly int[] BubbleCoins = { 30, 50, 80, 120 };
    public readonly int[] Prizes = { 50, 100, 200, 500, 1000, 2000 };
    public readonly string[] WithdrawYuan = { "0.3", "5", "20", "50" };
    public readonly HashSet<string> ClaimedTasks = new HashSet<string>();
    public int QuestionId;
    public string RightAnswer;
    /// <summary>Ad slots: slot name → the entry the ad API gives for it.</summary>
    public readonly Dictionary<string, Func<Dictionary<string, object>>> AdSlots = new Dictionary<string, Func<Dictionary<string, object>>>();

    private static readonly (string picture, string[] answers)[] Questions =
    {
        ("apple", new[] { "apple", "banana" }), ("cat", new[] { "dog", "cat" }),
        ("car", new[] { "car", "bike" }), ("sun", new[] { "moon", "sun" }),
    };

    public GameServer(int port, bool encrypted = false, bool returningUser = false)
    {
        Port = port;
        this.encrypted = encrypted;
        NewUser = !returningUser;
        BubbleReadyAt = new[] { DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow.AddSeconds(30), DateTime.UtcNow.AddSeconds(60) };
        NewPuzzle();
        AdSlots["splash"] = () => Ad("splash", "chuanshanjia", "", 0, Backups(Ad("splash", "guangdiantong", "gdt_splash", 0), Ad("splash", "zxhc", "zxhc_splash", 0)));
        AdSlots["banner"] = () => Ad("banner", "chuanshanjia", "csj_banner", 0, Backups(Ad("banner", "guangdiantong", "gdt_banner", 0)));
        AdSlots["bigimage"] = () => Ad("bigimage", "zxhc", "", 0, Backups(Ad("bigimage", "chuanshanjia", "csj_feed", 0)));
        AdSlots["Interstitial"] = () => Ad("Interstitial", "guangdiantong", "gdt_interstitial", 0, Backups(Ad("Interstitial", "chuanshanjia", "csj_interstitial", 0)));
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        listener.BeginGetContext(Accept, null);
    }

    public void Dispose() { try { listener.Close(); } catch (ObjectDisposedException) { } }

    private void Accept(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = listener.EndGetContext(result); listener.BeginGetContext(Accept, null); }
        catch (Exception) { return; }
        try { Handle(context); }
        catch (Exception e) { Output("[server] " + e); }
        finally { context.Response.Close(); }
    }

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath;
        var query = request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => request.QueryString[k]);
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        host = request.Url.Authority;
        lock (gate) Requests.Add(path + request.Url.Query);
        if (path.StartsWith("/pictures/"))
        {
            Write(context, "image/png", Png(path));
            return;
        }
        if (path.StartsWith("/track/") || path.Contains("logCollection/"))
        {
            string line = path.StartsWith("/track/") ? "[track] " + path + request.Url.Query : "[report] " + Json(JsonDocument.Parse(AESEncryption.AESDecipher(body)).RootElement);
            lock (gate) Reports.Add(line);
            Output(line);
            Write(context, "application/json", Encoding.UTF8.GetBytes("{\"status\":200,\"msg\":\"\"}"));
            return;
        }
        string reply;
        try
        {
            object data;
            lock (gate) data = Answer(path, query);
            reply = Json(new Dictionary<string, object> { { "status", 200 }, { "msg", "" }, { "result", new Dictionary<string, object> { { "data", data } } } });
            if (encrypted)
                reply = Json(new Dictionary<string, object> { { "status", 200 }, { "msg", "" }, { "security", "SECURITY" }, { "enc", Encrypt(reply) } });
        }
        catch (Refusal refusal)
        {
            reply = Json(new Dictionary<string, object> { { "status", refusal.Status }, { "msg", refusal.Message } });
        }
        catch (KeyNotFoundException missing)
        {
            context.Response.StatusCode = 404;
            reply = Json(new Dictionary<string, object> { { "status", 404 }, { "msg", missing.Message } });
        }
        Write(context, "application/json", Encoding.UTF8.GetBytes(reply));
    }

    private static void Write(HttpListenerContext context, string type, byte[] bytes)
    {
        context.Response.ContentType = type;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    public static string Json(object value)
    {
        return JsonSerializer.Serialize(value, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }

    /// <summary>The encrypted form, as EncryptHelper.DeCode reads it with HttpTool's key and IV.</summary>
    private static string Encrypt(string text)
    {
        using var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("YOUR_AES_KEY".PadRight(16, '\0'));
        aes.IV = Encoding.UTF8.GetBytes("YOUR_AES_IV".PadRight(16, '\0'));
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
    }

    private object Answer(string path, Dictionary<string, string> q)
    {
        CheckSignature(q);
        string token = q.GetValueOrDefault("token", "");
        if (token != "") throw new Refusal(101, "登录已失效");
        string name = path.Substring(path.LastIndexOf('/') + 1);
        switch (name)
        {
            case "info": return Home();
            case "pass": return Pass(q.GetValueOrDefault("secretOrder"));
            case "passRed":
                if (!PendingPacks.Remove(q.GetValueOrDefault("uuid", ""))) throw new Refusal(400, "红包已领取");
                return Reward(300 + Level * 20, "cash");
            case "taskList": return new[] { new object(), new object() };
            case "taskReward": return Task("task", q, 100);
            case "achievementReward": return Task("achievement", q, 300);
            case "bubbleInfo":
                return Enumerable.Range(0, 4).Select(i => new { id = i + 1, coins = BubbleCoins[i], countDownSecond = SecondsUntil(BubbleReadyAt[i]) }).ToList();
            case "receive": return Bubble(int.Parse(q.GetValueOrDefault("id", "0")) - 1);
            case "signList": return Enumerable.Range(0, 7).Select(i => new { status = SignedDays.Contains(i) ? 2 : i == Today ? 1 : 0 }).ToList();
            case "signReceive":
                if (!SignedDays.Add(Today)) throw new Refusal(400, "今日已签到");
                return Reward(200, "cash");
            case "list_wd":
                return new { userCount = Coupons, cash = Yuan(Balance), list = WithdrawYuan.Select((y, i) => new { id = i + 1, cashStr = y, unit = "元", text = i == 0 ? "新人专享" : "" }).ToList() };
            case "wd": return Withdraw(int.Parse(q.GetValueOrDefault("wdId", "0")));
            case "resetPiggyBank": PiggyBank = 0; return Home();
            case "piggyBankRed":
                if (PiggyClaimedToday || PiggyBank == 0) throw new Refusal(400, "明日可领取");
                PiggyClaimedToday = true;
                Pay(PiggyBank);
                return Home();
            case "turntable_config":
                return new { lotteryNum = LotteryLeft, turntables = Prizes.Select((p, i) => new { id = i + 1, awardNum = p }).ToList() };
            case "lottery":
                if (LotteryLeft <= 0) throw new Refusal(400, "今日已无抽奖机会");
                LotteryLeft--;
                int prize = random.Next(Prizes.Length);
                Pay(Prizes[prize]);
                return new { id = prize + 1, awardNum = Prizes[prize], balance = Balance };
            case "onlineRed":
                if (SecondsUntil(OnlineReadyAt) > 0) throw new Refusal(105, "还未到领取时间");
                OnlineReadyAt = DateTime.UtcNow.AddSeconds(120);
                return Reward(150, "cash");
            case "clickRed":
                if (++Progress < TotalProgress) return new { type = 0, cash = 0 };
                Progress = 0;
                Pay(500);
                return new { type = 1, cash = 500 };
            case "isWxLogin": return new { status = 0 };
            case "completeTheNoviceGuide": NewUser = false; return Home();
            case "targetRed": return Reward(100, "cash");
            case "question": return Question();
            case "answer": return Reply(q.GetValueOrDefault("questionId"), q.GetValueOrDefault("answer"));
            case "adAppIds":
                return new[] { ("chuanshanjia", "5001001"), ("guangdiantong", "1110001"), ("youliangbao", "ylb001"), ("zxhc", "zx001") }
                    .Select(p => new { adPlatform = p.Item1, codeAppId = p.Item2 }).ToList();
            case "ads": return new List<object> { AdEntry(q.GetValueOrDefault("slotName", "")) };
        }
        throw new KeyNotFoundException("no such path: " + path);
    }

    private void CheckSignature(Dictionary<string, string> q)
    {
        var signed = q.Where(p => p.Key != "sign").ToDictionary(p => p.Key, p => (object)p.Value);
        if (new HttpTool().signParamsWithDict(signed) != q.GetValueOrDefault("sign")) throw new Refusal(403, "签名错误");
    }

    private int Today { get { return (DateTime.UtcNow.Date - day).Days % 7; } }
    private static int SecondsUntil(DateTime at) { return Math.Max(0, (int)Math.Ceiling((at - DateTime.UtcNow).TotalSeconds)); }
    private static double Yuan(long amount) { return Math.Round(amount / 10000.0, 2); }
    private string Url(string path) { return "http://" + host + path; }

    /// <summary>A reward adds its coupons to the coupons, the balance and the piggy bank.</summary>
    private void Pay(int coupons)
    {
        Coupons += coupons;
        Balance += coupons;
        PiggyBank += 10;
    }

    private object Reward(int coupons, string field)
    {
        Pay(coupons);
        return new Dictionary<string, object> { { field, coupons }, { "balance", Balance } };
    }

    private object Home()
    {
        return new
        {
            cash = Yuan(Balance), balance = Balance, piggyBank = PiggyBank, isFirst = PiggyClaimedToday || PiggyBank == 0 ? 0 : 1,
            currentProgress = Progress, totalProgress = TotalProgress, redPackNum = PendingPacks.Count,
            redPacks = PendingPacks.Select(u => new { uuid = u }).ToList(), orcountdown = SecondsUntil(OnlineReadyAt),
            redNeed = 8, newUser = NewUser, switchList = new[] { 1, 1, 0, 30, 1 }, appStartDialogType = 1, intervals = 20,
            headImage = Url("/pictures/avatar.png"), nickName = "玩家10001", uid = 10001,
            game = new { type = (Level - 1) % 3 + 1, passage = Level, mainImageUrl = Url("/pictures/puzzle/" + Level + "/main.png"), subPictures = Tiles.Select((t, i) => new { imageUrl = Url("/pictures/puzzle/" + Level + "/tile" + i + ".png"), t.direction }) },
        };
    }

    private void NewPuzzle()
    {
        var rand = new Random(Level * 7919);
        Tiles = Enumerable.Range(0, 9).Select(i => new Tile { direction = rand.Next(4) }).ToList();
        if (Tiles.All(t => t.direction == 0)) Tiles[rand.Next(9)].direction = 1 + rand.Next(3);
    }

    private object Pass(string secretOrder)
    {
        if (secretOrder != null && !SecretOrders.Remove(secretOrder)) throw new Refusal(400, "无效的过关凭证");
        if (secretOrder == null)
        {
            Level++;
            NewPuzzle();
        }
        string uuid = Guid.NewGuid().ToString("N");
        PendingPacks.Add(uuid);
        return new { uuid };
    }

    private object Task(string kind, Dictionary<string, string> q, int coupons)
    {
        if (!ClaimedTasks.Add(kind + q.GetValueOrDefault("sid", ""))) throw new Refusal(400, "奖励已领取");
        return Reward(coupons, "coins");
    }

    private object Bubble(int index)
    {
        if (index < 0 || index >= BubbleReadyAt.Length || SecondsUntil(BubbleReadyAt[index]) > 0) throw new Refusal(400, "气泡还未到领取时间");
        BubbleReadyAt[index] = DateTime.UtcNow.AddSeconds(60);
        return Reward(BubbleCoins[index], "cash");
    }

    private object Withdraw(int id)
    {
        if (id < 1 || id > WithdrawYuan.Length) throw new Refusal(400, "没有这个提现档位");
        long amount = (long)(decimal.Parse(WithdrawYuan[id - 1], System.Globalization.CultureInfo.InvariantCulture) * 10000);
        if (amount > Balance)
            return new { status = 0, reason = "余额不足，还差" + Yuan(amount - Balance) + "元" };
        Balance -= amount;
        return new { status = 1, reason = "提现成功，" + WithdrawYuan[id - 1] + "元将在24小时内到账" };
    }

    private object Question()
    {
        var (picture, answers) = Questions[random.Next(Questions.Length)];
        QuestionId++;
        QuestionNo++;
        RightAnswer = picture;
        return new { questionId = QuestionId, imgURL = Url("/pictures/quiz/" + picture + ".png"), answerList = answers, questionNo = QuestionNo, correctNumber = RightAnswers };
    }

    private object Reply(string questionId, string answer)
    {
        if (questionId != QuestionId.ToString()) throw new Refusal(400, "题目已过期");
        if (answer != RightAnswer) return new { correct = false, secretOrder = "" };
        RightAnswers++;
        RightAnswer = null;
        string order = Guid.NewGuid().ToString("N");
        SecretOrders.Add(order);
        return new { correct = true, secretOrder = order };
    }

    private Dictionary<string, object> AdEntry(string slot)
    {
        if (AdSlots.TryGetValue(slot, out var entry)) return entry();
        // Reward video slots: group A with backups, and a B group with higher prices.
        var b = Ad(slot, "guangdiantong", "gdt_" + slot + "_b", 15, Backups(Ad(slot, "chuanshanjia", "csj_" + slot + "_b", 9)));
        b["codeGroup"] = "B";
        var a = Ad(slot, "chuanshanjia", "csj_" + slot, 12, Backups(Ad(slot, "guangdiantong", "gdt_" + slot, 10), Ad(slot, "youliangbao", "", 8)));
        a["bgroup"] = b;
        return a;
    }

    private static List<Dictionary<string, object>> Backups(params Dictionary<string, object>[] entries) { return entries.ToList(); }

    public Dictionary<string, object> Ad(string slot, string platform, string codeId, int price, List<Dictionary<string, object>> backups = null)
    {
        List<string> Track(string what) { return new List<string> { Url("/track/" + what + "?slot=" + slot + "&code=" + codeId) }; }
        return new Dictionary<string, object>
        {
            { "slotName", slot }, { "adPlatform", platform }, { "codeId", codeId }, { "codePrice", price }, { "codeGroup", "A" },
            { "reqId", Guid.NewGuid().ToString("N") }, { "backups", backups ?? new List<Dictionary<string, object>>() },
            { "pullsucc_tracking", Track("pullsucc") }, { "pullfail_tracking", Track("pullfail") }, { "imp_tracking", Track("imp") },
            { "showfail_tracking", Track("showfail") }, { "playcomplete_trackings", Track("complete") }, { "clk_tracking", Track("click") },
        };
    }

    /// <summary>A blank PNG, sized by what the picture is: tiles, the whole puzzle, the avatar, a quiz picture.</summary>
    public static byte[] Png(string path)
    {
        int width = path.Contains("/tile") ? 120 : path.Contains("/quiz/") ? 320 : path.Contains("avatar") ? 96 : 360;
        int height = path.Contains("/quiz/") ? 240 : width;
        using var pixels = new MemoryStream();
        using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3]);
        using var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        void Chunk(string type, byte[] data)
        {
            byte[] head = Encoding.ASCII.GetBytes(type);
            png.Write(BigEndian(data.Length));
            png.Write(head);
            png.Write(data);
            png.Write(BigEndian((int)Crc(head.Concat(data).ToArray())));
        }
        Chunk("IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
        Chunk("IDAT", pixels.ToArray());
        Chunk("IEND", new byte[0]);
        return png.ToArray();
    }

    private static byte[] BigEndian(int value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }

    private static uint Crc(byte[] data)
    {
        uint crc = 0xffffffff;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }
}
