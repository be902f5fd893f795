// The host's part: builds in code the scenes' objects that the scripts need, with every public
// field the code reads filled and every handler a person can press on a Button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>How many items each array field holds: as many as the code indexes.</summary>
    private static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
    {
        { "btnBgSpriteArray", 4 }, { "picturePuzzleBgArray", 3 }, { "gridArray", 9 }, { "bubbleImages", 4 },
        { "bottomCountDownRedPacketImages", 4 }, { "titleImages", 8 }, { "buttonImages", 2 }, { "buttonArray", 2 },
        { "selectArray", 7 }, { "shadeArray", 7 }, { "tagArray", 7 }, { "guideHands", 2 }, { "bgImages", 2 }, { "redPackList", 5 },
    };

    public static void Register()
    {
        EngineHost.RegisterScene(0, "launcher", BuildLauncher);
        EngineHost.RegisterScene(1, "game", BuildGame);
        EngineHost.RegisterScene(2, "Entry", () => new GameObject("Entry").AddComponent<Entry>());
    }

    private static void BuildLauncher()
    {
        var http = new GameObject("http");
        http.AddComponent<HttpTool>();
        http.AddComponent<NetConfig>();
        new GameObject("permission").AddComponent<PremissTest>();
        new GameObject("umeng").AddComponent<UmengAndroidLifeCycleCallBack>();
    }

    private static void BuildGame()
    {
        // Started here directly, the game still needs the launcher's network object.
        if (GameObject.Find("http") == null)
        {
            var http = new GameObject("http");
            http.AddComponent<HttpTool>();
            http.AddComponent<NetConfig>();
        }
        new GameObject("Canvas").AddComponent<AdaptationCanvas>();
        new GameObject("Main Camera").AddComponent<AdaptationCamera2D>();
        var musicObject = new GameObject("music");
        musicObject.AddComponent<AudioSource>();
        Fill(musicObject.AddComponent<MusicControl>());

        var dialogObject = new GameObject("dialog");
        var dialog = dialogObject.AddComponent<DialogControl>();
        var mainObject = new GameObject("main");
        var main = mainObject.AddComponent<MainControl>();
        var gridObject = new GameObject("grid");
        var grid = gridObject.AddComponent<Grid>();
        var answerObject = new GameObject("answer");
        var answer = answerObject.AddComponent<AnswerEvent>();

        // Home screen.
        var flyPrefab = EngineHost.Prefab("flyPrefab", go => go.AddComponent<Image>().sprite = new Sprite("flyRedPacket"));
        typeof(MainControl).GetField("flyPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, flyPrefab);
        Fill(main);
        Wire(Child(mainObject, "setting"), main, "clickSetting");
        Wire(main.redPacketMoneyBox.gameObject, main, "clickRedPacketMoneyBox");
        for (int i = 0; i < main.bubbleImages.Length; i++) Wire(main.bubbleImages[i].gameObject, main, "clickBubble", i);
        Wire(main.redPacketCenter.gameObject, main, "clickRedPacketCenter");
        Wire(main.turntable.gameObject, main, "clickTurntable");
        Wire(main.redPacketBottom.gameObject, main, "clickRedPacketBottom");
        Wire(Find(mainObject, "tweenStartPos"), main, "clickReceiveRedPacket");
        Wire(main.task.gameObject, dialog, "showTask");
        Wire(main.clockIn.gameObject, dialog, "showClockIn");
        Wire(main.withdrawImage.gameObject, dialog, "showMyWallet");
        Place(main.tvCash, 100, 1220);
        Place(main.redPacketMoneyBox, 620, 1220);
        Place(main.withdrawImage, 620, 1100);
        Place(main.redPacketCenter, 360, 900);
        main.redPacketCenterTag.transform.SetParent(main.redPacketCenter.transform);
        Place(Find(mainObject, "tweenStartPos").transform, 360, 200);
        Place(Find(mainObject, "tweenEndPos").transform, 100, 1220);
        main.redPacketAddText.gameObject.SetActive(false);
        main.redPacketMoneyBoxAddText.gameObject.SetActive(false);
        main.redPacketCenter.gameObject.SetActive(false);

        // Puzzle and quiz.
        Fill(grid);
        for (int i = 0; i < grid.gridArray.Length; i++) Wire(grid.gridArray[i].gameObject, grid, "itemClick", i);
        grid.guideLayout.gameObject.SetActive(false);
        grid.guideHand.gameObject.SetActive(false);
        foreach (var name in new[] { "m_btn_answer_one", "m_btn_answer_two" })
        {
            var button = Child(answerObject, name);
            button.AddComponent<Image>();
            typeof(AnswerEvent).GetField(name).SetValue(answer, button.AddComponent<Button>());
        }
        Fill(answer);

        // Dialogs, each under "dialog" and hidden until shown.
        var passLevel = Dialog<PassLevelControl>(dialogObject, "passLevel", c =>
        {
            Wire(c.button.gameObject, c, "buttonClick");
            foreach (var d in new[] { c.dismiss, c.centerDismiss, c.bottomDismiss }) Wire(d.gameObject, c, "closeClick");
        }, c => c.targetObj = main.redPacketCenter.gameObject);
        var setting = Dialog<SettingControl>(dialogObject, "setting", c =>
        {
            Wire(Child(c.gameObject, "dismiss"), dialog, "closeSetting");
            Wire(Child(c.gameObject, "user"), c, "clickUser");
            Wire(Child(c.gameObject, "private"), c, "clickPrivate");
        });
        var moneyBox = Dialog<RedPacketMoneyBoxControl>(dialogObject, "redPacketMoneyBox", c =>
        {
            Wire(c.button.gameObject, c, "clickButton", false);
            Wire(c.dismiss.gameObject, c, "clickButton", true);
        });
        var turntable = Dialog<TurntableControl>(dialogObject, "redPacketTurntable", c =>
        {
            Wire(c.turntableButton.gameObject, c, "clickButton");
            Wire(c.dismiss.gameObject, c, "close");
        });
        var task = Child(dialogObject, "task", false);
        Wire(Child(task, "dismiss"), dialog, "closeTask");
        Wire(Child(task, "taskReward"), dialog, "receiveTaskReward", 0);
        Wire(Child(task, "achievementReward"), dialog, "receiveTaskReward", 1);
        var clockIn = Dialog<ClockInControl>(dialogObject, "everydayClockIn", c =>
        {
            Wire(c.sign_button.gameObject, c, "sign");
            Wire(c.dismiss.gameObject, dialog, "closeClockIn");
        });
        var congratulations = Dialog<CongratulationsAcquireControl>(dialogObject, "congratulationsAcquire", c =>
        {
            foreach (var d in new[] { c.dismiss, c.centerDismiss, c.bottomDismiss }) Wire(d.gameObject, c, "click");
        });
        var details = Child(dialogObject, "withdrawDetails", false);
        Wire(Child(details, "dismiss"), dialog, "closeWithdrawDetails");
        var wallet = Dialog<MyWalletControl>(dialogObject, "my_wallet", c =>
        {
            Wire(c.withdrawButton.gameObject, c, "isWxLogin");
            Wire(Child(c.gameObject, "details"), c, "clickWithdrawDetails");
            Wire(Child(c.gameObject, "dismiss"), c, "close");
            c.guideHand.gameObject.SetActive(false);
        }, c =>
        {
            c.targetObj = main.withdrawImage.gameObject;
            c.item = EngineHost.Prefab("item", go =>
            {
                var item = go.AddComponent<MyWalletItemControl>();
                Fill(item);
                Wire(go, item, "itemClick");
            });
        });
        var remind = Dialog<RemindControl>(dialogObject, "remind", c => Wire(c.dismiss.gameObject, dialog, "closeRemind"));
        var fail = Child(dialogObject, "m_dialog_answer_fail", false);
        var failEvent = fail.AddComponent<AnswerFailEvent>();
        Wire(Child(fail, "recover"), failEvent, "recover");
        Wire(Child(fail, "giveUp"), failEvent, "giveUp");
        dialog.passLevel = passLevel;
        dialog.setting = setting;
        dialog.redPacketMoneyBox = moneyBox;
        dialog.redPacketTurntable = turntable;
        dialog.task = task;
        dialog.everydayClockIn = clockIn;
        dialog.congratulationsAcquire = congratulations;
        dialog.withdrawDetails = details;
        dialog.myWallet = wallet;
        dialog.remind = remind;
        dialog.m_dialog_answer_fail = fail;
        dialog.dialogBg = Child(dialogObject, "dialogBg", false);
        dialog.redPackList1 = FlyingPackets(dialogObject, "redPackList1", main.tvCash.gameObject);
        dialog.redPackList2 = FlyingPackets(dialogObject, "redPackList2", main.redPacketMoneyBox.gameObject);
        remind.GetComponent<RemindControl>().dismiss.gameObject.SetActive(false);
        foreach (Transform child in dialogObject.transform) Place(child, 360, 640);
    }

    private static void Place(Component c, float x, float y) { c.transform.position = new Vector3(x, y, 0); }

    private static GameObject FlyingPackets(GameObject dialog, string name, GameObject target)
    {
        var list = Child(dialog, name, false);
        var anim = list.AddComponent<FlyRedPackListAnim>();
        Fill(anim);
        foreach (var packet in anim.redPackList)
        {
            var fly = packet.AddComponent<flyRedPackAnim>();
            fly.targetObj = target;
            fly.parentObj = list;
            packet.SetActive(false);
        }
        anim.redPackList.Last().GetComponent<flyRedPackAnim>().IsEnd = true;
        return list;
    }

    private static GameObject Dialog<T>(GameObject parent, string name, Action<T> wire, Action<T> prepare = null) where T : Component
    {
        var go = Child(parent, name, false);
        var control = go.AddComponent<T>();
        prepare?.Invoke(control);
        Fill(control);
        wire(control);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = Find(parent, name) ?? new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    private static GameObject Find(GameObject parent, string name)
    {
        foreach (Transform child in parent.transform) if (child.gameObject.name == name) return child.gameObject;
        return null;
    }

    /// <summary>Puts a handler on the object's Button, as a scene wires it.</summary>
    private static void Wire(GameObject go, UnityEngine.Object target, string method, params object[] args)
    {
        var button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        button.onClick.AddPersistentListener(target, method, args);
    }

    /// <summary>
    /// Fills each empty field the scripts read with an object of its type named after the field;
    /// arrays hold items named after the field and their index.
    /// </summary>
    public static void Fill(Component owner)
    {
        foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
            if (field.GetValue(owner) != null) continue;
            Type type = field.FieldType;
            if (type.IsArray && Make(owner, type.GetElementType(), field.Name + "0") != null)
            {
                var array = Array.CreateInstance(type.GetElementType(), lengths[field.Name]);
                for (int i = 0; i < array.Length; i++) array.SetValue(Make(owner, type.GetElementType(), field.Name + i), i);
                field.SetValue(owner, array);
            }
            else if (!type.IsArray) field.SetValue(owner, Make(owner, type, field.Name));
        }
    }

    private static object Make(Component owner, Type type, string name)
    {
        if (type == typeof(Sprite)) return new Sprite(name);
        if (type == typeof(AudioClip)) return new AudioClip(name);
        if (type == typeof(GameObject)) return Child(owner.gameObject, name);
        if (type == typeof(Transform)) return Child(owner.gameObject, name).transform;
        if (typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            var go = Child(owner.gameObject, name);
            return go.GetComponent(type) ?? go.AddComponent(type);
        }
        return null;
    }
}
