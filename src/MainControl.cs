/*
 * Drives the home screen. Start asks the server for home, bubble and task data through HttpTool
 * callbacks, and it also starts endless coroutines that bob the bubbles and spin the turntable.
 * getHomeInfo is the hub: it refreshes cash, piggy bank, the progress bar, the centre and bottom
 * red-packet buttons, the puzzle level and the static ad-switch flags, then stores the result in
 * mHomeData for the click and reward handlers to read. Reward methods play a rewarded ad, send its
 * codeId to the server, show a congratulations dialog and then fetch home or bubble data again.
 * Countdowns run as coroutines whose handles sit in fields, so a refresh can stop the old timer
 * before starting a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds the UI references assigned in the Inspector, the last server snapshot, and the coroutine
/// handles and counters that the home-screen timers share.
/// </summary>
public class MainControl : MonoBehaviour
{
    public Text tvCash;
    public Text redPacketMoenyBoxNumber;
    public Text tvLevel;
    public Text redPacketBottomText;
    public Text redPacketCenterTag;
    public Text redPacketAddText;
    public Text redPacketMoneyBoxAddText;
    public RawImage bgMoveAnim;
    /// <summary>
    /// Grows by 0.0001 every frame in Update, so the scroll speed depends on frame rate. At 60 fps
    /// the texture moves 0.006 of its width per second, so one full width takes about 167 seconds.
    /// </summary>
    private float bgMoveAnimX = 0f;
    public RawImage targetImage;
    public Image redPacketMoneyBox;
    public Image redPacketCenter; 
    public Image task;
    public Image taskTagBg;
    public Image clockIn;
    public Image clockInBg;
    public Image turntable;
    public Image turntableBg;
    public Image redPacketBottom;
    public Image receiveRedPacketPb;
    public Image withdrawImage;
    public Image[] bubbleImages;
    public HomeData mHomeData;
    /// <summary>
    /// Replaced on each successful getBubbleList. Entry i belongs to bubbleImages[i].
    /// </summary>
    private List<BubbleData> bubbleList = new List<BubbleData>();
    public int bubbleAnimDistance = 0;
    /// <summary>
    /// Set by clickBubble and read later by receiveBubbleReward, so a bubble must be clicked before
    /// its reward is claimed.
    /// </summary>
    private int clickBubblePosition;
    private Coroutine countdownControl;
    /// <summary>
    /// Seconds left until the bottom online red packet can be claimed. Zero or less means it is
    /// claimable, and clickRedPacketBottom and appStartDialog both check for that.
    /// </summary>
    private int redPacketBottomCountDownNumber;
    public Sprite[] bottomCountDownRedPacketImages;
    private Coroutine bottoButtonAnimCoroutine;
    private Coroutine bubbleCountdownControl;
    private Coroutine targetImageControl;
    /// <summary>
    /// Keeps repeated home refreshes from starting a second sprite animation on the bottom button
    /// while one is already running.
    /// </summary>
    private bool isPlayRedPacketBottomCoroutine = false;
    /// <summary>
    /// Step counter for the start-up dialogs. Step 0 shows the piggy-bank dialog and step 1 may
    /// show the online red-packet dialog; at 2 or more nothing happens. New users are set to 3,
    /// which skips both steps.
    /// </summary>
    public int appStartDialogCount = 0;
    public bool firstHomeInfo = true;
    /// <summary>
    /// These flags are static, so any class can read them without a MainControl reference. Each
    /// home refresh sets them from switchList.
    /// </summary>
    public static bool isBigImageOpen;
    public static bool isBannerOpen;
    public static bool isInterstitialOpen;
    private void Awake()
    {
        // Awake runs before Start, so this native static init is called before any of the requests
        // that Start sends.
        var unityClass = new AndroidJavaClass("com.unity.adcommon.unity.AndroidConfig");
        unityClass.CallStatic("init");
        EventUtils.OnEvent("tab_imp", "切换tab");
    }
    void Start()
    {
        getHomeInfo(true, false);
        getBubbleList();
        getEverydayTaskList();
        StartCoroutine(bubbleAnim());
        StartCoroutine(BottomTurnTableButtonAnim(turntableBg, 120));
        // Created paused. With Yoyo and -1 loops it pulses between scale 1 and 1.1 every second,
        // for as long as it runs. getHomeInfo plays it when cash reaches 0.3 and pauses it
        // otherwise.
        withdrawTweener = withdrawImage.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1).SetEase(Ease.Linear).
            SetLoops(-1, LoopType.Yoyo);
        withdrawTweener.Pause();
    }
    void Update()
    {
        bgMoveAnimX += 0.0001f;
        bgMoveAnim.uvRect = new Rect(bgMoveAnimX, 0, 1, 1);
    }
    /// <summary>
    /// With isUpdateReceiveRedPacket true, the whole red-packet and puzzle block is skipped, so
    /// isUpdatePicturePuzzle only matters when that flag is false. clickReceiveRedPacket passes
    /// (false, true) so it refreshes only cash, progress and the switches.
    /// </summary>
    public void getHomeInfo(bool isUpdatePicturePuzzle, bool isUpdateReceiveRedPacket)
    {
        HttpTool.Instance._Get<HomeData>(NetConfig.URL_HOME_INFO, null, (result) =>
        {
            Debug.unityLogger.Log("MainControl", "获取首页数据");
            tvCash.text = result.cash + "元";
            if(result.cash >= 0.3)
            {
                withdrawTweener.Play();
            } else
            {
                withdrawTweener.Pause();
            }
            redPacketMoenyBoxNumber.text = result.piggyBank + "";
            // The ratio is rounded to two places in decimal. For example, 7 of 9 gives 0.777...,
            // shown as 0.78. A totalProgress of 0 makes the decimal division throw, which ends the
            // callback before the later fields are set.
            receiveRedPacketPb.fillAmount = (float)Math.Round((decimal)result.currentProgress / (decimal)result.totalProgress, 2);
            if (!isUpdateReceiveRedPacket)
            {
                if (result.redPackNum > 0)
                {
                    redPacketCenterTag.text = result.redPackNum + "";
                    redPacketCenter.gameObject.SetActive(true);
                } else
                {
                    redPacketCenter.gameObject.SetActive(false);
                }
                if (result.orcountdown > 0)
                {
                    // The old timer is stopped first so that two coroutines never decrement the
                    // same counter.
                    if (countdownControl != null)
                    {
                        StopCoroutine(countdownControl);
                    }
                    redPacketBottomCountDownNumber = result.orcountdown;
                    countdownControl = StartCoroutine(IEStickTimer());
                    // Stops the frame animation while counting down and clears the flag so the
                    // else branch can restart it. The animation only restarts on a later refresh
                    // that reports a zero countdown, not when IEStickTimer reaches zero.
                    if (bottoButtonAnimCoroutine != null)
                    {
                        StopCoroutine(bottoButtonAnimCoroutine);
                        isPlayRedPacketBottomCoroutine = false;
                    }
                }
                else
                {
                    redPacketBottomText.text = "可领取";
                    redPacketBottomCountDownNumber = 0;
                    if (!isPlayRedPacketBottomCoroutine)
                    {
                        isPlayRedPacketBottomCoroutine = true;
                        // Cycles the bottom button sprites at 30 frames per second.
                        bottoButtonAnimCoroutine = StartCoroutine(BottoButtonAnim(redPacketBottom, bottomCountDownRedPacketImages, 30));
                    }
                }
                if (isUpdatePicturePuzzle)
                {
                    tvLevel.text = "关卡：" + result.game.passage;
                    // Stops any earlier image download so a slow one cannot overwrite the new
                    // level's picture.
                    if (targetImageControl != null)
                        StopCoroutine(targetImageControl);
                    targetImageControl = StartCoroutine(setUrlImage(targetImage, result.game.mainImageUrl));
                    GameObject.Find("grid").GetComponent<Grid>().initPicturePuzzleData(result);
                }
            }
            // Index meanings: [0] big image, [1] interstitial, [3] reward-video countdown seconds
            // and [4] banner. The list needs at least five entries or the indexing throws.
            if (result.switchList[0] == 0)
            {
                isBigImageOpen = false;
            }
            else
            {
                isBigImageOpen = true;
            }
            if (result.switchList[1] == 0)
            {
                isInterstitialOpen = false;
            }
            else
            {
                isInterstitialOpen = true;
            }
            // A new reward countdown is only started once the previous one has finished, so
            // refreshes never stack these coroutines. It is started by name because
            // rewardCountDown stops itself by name.
            if (rewardVideoCountDown <= 0)
            {
                rewardVideoCountDown = result.switchList[3];
                StartCoroutine("rewardCountDown");
            }
            if (result.switchList[4] == 0)
            {
                isBannerOpen = false;
            }
            else
            {
                isBannerOpen = true;
            }
            // Stored only after the UI updates. Handlers that read mHomeData see the previous
            // snapshot until then, and nothing before the first successful response.
            mHomeData = result;
            if(result.newUser)
            {
                appStartDialogCount = 3;
            } else
            {
                // firstHomeInfo lets only the first successful response for an existing user start
                // the dialog sequence at step 0.
                if (firstHomeInfo)
                {
                    firstHomeInfo = false;
                    appStartDialog();
                }
            }
        }, (code, mes) =>
        {
        });
    }
    /// <summary>
    /// Each call runs at most one step and advances the counter. Step 1 always advances the
    /// counter, even when the dialog is not scheduled because appStartDialogType is not 1 or the
    /// bottom countdown is still running.
    /// </summary>
    public void appStartDialog()
    {
        if (appStartDialogCount == 0)
        {
            GameObject.Find("dialog").GetComponent<DialogControl>().showRedPacketMoneyBox(mHomeData.piggyBank, mHomeData.isFirst, true);
            appStartDialogCount++;
        } else if (appStartDialogCount == 1)
        {
            if (mHomeData.appStartDialogType == 1)
            {
                if(redPacketBottomCountDownNumber <= 0)
                {
                    StartCoroutine("appStartPopupOnlineRedPacketDialog", mHomeData.intervals);
                }
            }
            appStartDialogCount++;
        }
    }
    IEnumerator appStartPopupOnlineRedPacketDialog(float intervals)
    {
        // Waits mHomeData.intervals seconds, then opens the same dialog that clickRedPacketBottom
        // opens.
        yield return new WaitForSeconds(intervals);
        GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(5, 1, false, false);
        StopCoroutine("appStartPopupOnlineRedPacketDialog");
    }
    public static bool isRewardVideoOpen = false;
    /// <summary>
    /// Loaded from switchList[3]. isRewardVideoOpen turns true when this reaches zero and is never
    /// set back to false here.
    /// </summary>
    public int rewardVideoCountDown;
    IEnumerator rewardCountDown()
    {
        // Counts down once per second; a value of 30 opens reward video after about 30 seconds. A
        // starting value of 0 or less skips the loop and sets the flag at once.
        while (rewardVideoCountDown > 0)
        {
            // 暂停 1s
            yield return new WaitForSeconds(1);
            rewardVideoCountDown--;
        }
        isRewardVideoOpen = true;
        StopCoroutine("rewardCountDown");
    }
    public void getBubbleList()
    {
        HttpTool.Instance._Get<List<BubbleData>>(NetConfig.URL_BUBBLE_INFO, null, (result) =>
        {
            if (result != null)
            {
                // Starts at the sentinel 100000 and keeps the smallest positive countDownSecond.
                // Bubbles still counting down are hidden and ready ones are shown. Example: [0,
                // 45, 20] shows bubble 0, hides bubbles 1 and 2, and sets a 20-second timer. When
                // it fires the list is fetched again, and bubble 2 returns if the server reports
                // 0. The result must not be longer than bubbleImages.
                int countDown = 100000;
                for (int i = 0; i < result.Count; i++)
                {
                    if(result[i].countDownSecond > 0)
                    {
                        if(countDown > result[i].countDownSecond)
                        {
                            countDown = result[i].countDownSecond;
                        }
                        bubbleImages[i].gameObject.SetActive(false);
                    } else
                    {
                        bubbleImages[i].gameObject.SetActive(true);
                    }
                }
                // When every bubble is ready, the loop leaves the sentinel in place and no timer
                // is started.
                if (countDown > 0 && countDown < 100000)
                {
                    if (bubbleCountdownControl != null)
                    {
                        StopCoroutine(bubbleCountdownControl);
                    }
                    bubbleCountdownControl = StartCoroutine(IEBubbleTimer(countDown));
                }
                bubbleList = result;
            }
        }, (code, mes) =>
        {
        });
    }
    public void getEverydayTaskList()
    {
        HttpTool.Instance._Get<List<TaskData>>(NetConfig.URL_TASK_LIST, null, (result) =>
        {

        }, (code, mes) =>
        {
        });
    }
    public void clickSetting()
    {
        GameObject.Find("dialog").GetComponent<DialogControl>().showSetting(mHomeData.headImage, mHomeData.nickName, mHomeData.uid + "");
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        EventUtils.OnEvent("set_click", "点击设置");
    }
    public void clickRedPacketMoneyBox()
    {
        // Quick press feedback: scales up to 1.1 in 0.1 seconds, then back to 1 in another 0.1
        // seconds.
        redPacketMoneyBox.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.1f).SetEase(Ease.Linear).OnComplete(() => {
            redPacketMoneyBox.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.Linear);
        });
        // Uses 0 and false where the start-up call passes isFirst and true.
        GameObject.Find("dialog").GetComponent<DialogControl>().showRedPacketMoneyBox(mHomeData.piggyBank, 0, false);
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        EventUtils.OnEvent("piggyBank_click", "点击红包存钱罐");
    }
    public void clickBubble(int position)
    {
        // Positions beyond the current list are ignored, so clicks on bubbles the server did not
        // return do nothing.
        if (position < bubbleList.Count)
        {
            GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
            clickBubblePosition = position;
            GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(2, 1, false, false);
            GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        }
    }
    public void receiveBubbleReward()
    {
        AdUtils.PlayRewardAd("reward_bubble", adEntity =>
        {
            // A null ad result means no reward is requested. The bubble is taken from
            // clickBubblePosition as it stands when the ad finishes.
            if (adEntity != null)
            {
                EventUtils.OnEvent("reward_bubble", "激励视频_气泡红包");
                EventUtils.OnEvent("reward_all", "激励视频_气泡红包");
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("count", bubbleList[clickBubblePosition].coins);
                dict.Add("id", bubbleList[clickBubblePosition].id);
                dict.Add("adCode", adEntity.codeId);
                dict.Add("type", "0");
                HttpTool.Instance._Post<BubbleData>(NetConfig.URL_BUBBLE_RECEIVE, dict, (result) =>
                {
                    if (result != null)
                    {
                        // The balance is divided by 10000 and rounded to two places; for example,
                        // 12345 is shown as 1.23. The bubble list is then fetched again so the
                        // claimed bubble can hide and restart its timer.
                        GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash + "", Math.Round((decimal)result.balance / 10000, 2) + "", 2, false);
                        getBubbleList();
                    }
                }, (code, mes) =>
                {
                });
            }
        });
    }
    public void clickRedPacketCenter()
    {
        GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(1, 1, false, true);
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
    }
    public void receivePassLevel()
    {
        AdUtils.PlayRewardAd("reward_all", adEntity =>
        {
            if (adEntity != null)
            {
                EventUtils.OnEvent("reward_levelsPacket", "激励视频_过关红包");
                EventUtils.OnEvent("reward_all", "激励视频_过关红包");
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("adCode", adEntity.codeId);
                // Claims the first entry of mHomeData.redPacks, so that list must hold at least
                // one item when this runs.
                dict.Add("uuid", mHomeData.redPacks[0].uuid);
                HttpTool.Instance._Get<PassLevelData.Receive>(NetConfig.URL_PICTURE_PASSRED, dict, (result) => 
                {
                    GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash + "", Math.Round((decimal)result.balance / 10000, 2) + "", 1, false);
                    // Refreshes through the object named main rather than this instance.
                    GameObject.Find("main").GetComponent<MainControl>().getHomeInfo(true, false);
                }, (code, mes) =>
                {
                });
            }
        });
    }
    public void receiveOnlineRedPacketReward()
    {
        AdUtils.PlayRewardAd("reward_all", adEntity =>
        {
            if (adEntity != null)
            {
                EventUtils.OnEvent("reward_onlinePacket", "激励视频_在线红包");
                EventUtils.OnEvent("reward_all", "激励视频_在线红包");
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("adCode", adEntity.codeId);
                HttpTool.Instance._Get<OnlineRedPacketData>(NetConfig.URL_ONLINE_RED, dict, (result) =>
                {
                    if (result != null)
                    {
                        GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash + "", Math.Round((decimal)result.balance / 10000, 2) + "", 5, false);
                        // A full refresh picks up the new bottom countdown and restarts
                        // IEStickTimer.
                        getHomeInfo(true, false);
                    }
                }, (code, mes) =>
                {
                });
            }
        });
    }
    public void clickTurntable()
    {
        GameObject.Find("dialog").GetComponent<DialogControl>().showTurntable();
        EventUtils.OnEvent("sign_click", "点击每日签到");
    }
    public void clickRedPacketBottom()
    {
        // The dialog opens only once the countdown has finished, but the click event is logged on
        // every press.
        if (redPacketBottomCountDownNumber <= 0)
        {
            GameObject.Find("dialog").GetComponent<DialogControl>().showPassLevel(5, 1, false, false);
            GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        }
        EventUtils.OnEvent("onlinePacket_click", "点击在线红包");
    }
    /// <summary>
    /// flyPrefab copies are created under tweenRoot and fly from tweenStartPos to tweenEndPos when
    /// the progress bar fills.
    /// </summary>
    [SerializeField]
    private GameObject flyPrefab;
    [SerializeField]
    private Transform tweenRoot;
    [SerializeField]
    private Transform tweenStartPos;   
    [SerializeField]
    private Transform tweenEndPos;
    [SerializeField]
    private ParticleSystem clickParticle;
    public void clickReceiveRedPacket()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        tweenStartPos.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.1f).SetEase(Ease.Linear).OnComplete(() => {
            tweenStartPos.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.Linear);
        });
        // Stopping first makes a repeat click restart the particle effect from the beginning.
        if (clickParticle.isPlaying)
        {
            clickParticle.Stop();
        }
        clickParticle.Play();
        HttpTool.Instance._Get<ClickRedPacketData> (NetConfig.URL_CLICK_RED, null, (result) =>
        {
            if (result.type == 1)
            {
                GameObject.Find("dialog").GetComponent<DialogControl>().showRemind(result.cash + "");
                GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
            } 
            // Checks the snapshot from before this click. At 9 of 10, for example, this click
            // fills the bar, so the flying packets play before the refresh.
            if (mHomeData.currentProgress >= mHomeData.totalProgress - 1)
            {
                StartCoroutine("OnCreateBottomReceiveRedPacketFlys");
            }
            getHomeInfo(false, true);
        }, (code, mes) =>
        {
        });
        
    }
    /// <summary>
    /// Every 0.05 seconds each bubble moves 0.01 units. Direction flips after 100 steps, so each
    /// leg covers about 1 unit in about 5 seconds.
    /// </summary>
    IEnumerator bubbleAnim()
    {
        bool direction = true;
        while (true)
        {
            // 暂停 0.05 秒
            yield return new WaitForSeconds(0.05f);
            if (bubbleAnimDistance < 100)
            {
                bubbleAnimDistance++;
            } else
            {
                bubbleAnimDistance = 0;
                direction = !direction;
            }
            if (direction)
            {
                for (int i = 0; i < bubbleImages.Length; i++)
                {
                    bubbleImages[i].gameObject.transform.Translate(0, 0.01f, 0);
                }
            } else
            {
                for (int i = 0; i < bubbleImages.Length; i++)
                {
                    bubbleImages[i].gameObject.transform.Translate(0, -0.01f, 0);
                }
            }
        }
    }
    /// <summary>
    /// Waits until the earliest bubble should be ready, then fetches the list again; that fetch may
    /// schedule the next timer.
    /// </summary>
    IEnumerator IEBubbleTimer(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        getBubbleList();
        StopCoroutine(bubbleCountdownControl);
    }
    IEnumerator IEStickTimer()
    {
        // Each second it decrements the counter and shows the formatted time. Starting from 3, the
        // ticks show 2, 1 and 0, and a fourth tick writes the ready label and stops the coroutine
        // through countdownControl.
        while (redPacketBottomCountDownNumber >= 0)
        {
            // 暂停 1s
            yield return new WaitForSeconds(1);
            if (redPacketBottomCountDownNumber <= 0)
            {
                redPacketBottomText.text = "可领取";
                StopCoroutine(countdownControl);
            }
            else
            {
                redPacketBottomCountDownNumber--;
                redPacketBottomText.text = UnityUtil.getCountdown(redPacketBottomCountDownNumber);
            }
        }
    }
    /// <summary>
    /// When i reaches the array length, one tick is spent resetting without changing the sprite, so
    /// the last frame stays up for two ticks. An empty array never sets a sprite.
    /// </summary>
    IEnumerator BottoButtonAnim(Image image, Sprite[] images, float fps)
    {
        int i = 0;
        while (true)
        {
            if (i < images.Length)
            {
                image.sprite = images[i];
                i++;
            } else
            {
                i = 0;
            }
            yield return new WaitForSeconds(1/fps);
        }
    }
    IEnumerator BottomTurnTableButtonAnim(Image image, float fps)
    {
        while (true)
        {
            // Turns 2 degrees per tick at 120 ticks per second, about 240 degrees per second.
            image.gameObject.transform.Rotate(new Vector3(0, 0, -2));
            yield return new WaitForSeconds(1 / fps);
        }

    }
    IEnumerator OnCreateBottomReceiveRedPacketFlys()
    {
        EventUtils.OnEvent("getPacket_click", "点击【领红包】（进度满了上报）");
        // Creates three copies 0.2 seconds apart. Each flies to the end position in 2 seconds and
        // destroys itself when its tween completes.
        int count = 3;
        for (int i = 0; i < count; i++)
        {
            var go = Instantiate(flyPrefab, Vector3.zero, Quaternion.identity, tweenRoot);
            go.transform.position = tweenStartPos.position;
            go.transform.DOMove(tweenEndPos.position, 2).OnComplete(() => Destroy(go));
            yield return new WaitForSeconds(0.2f);
        }
        StopCoroutine("OnCreateBottomReceiveRedPacketFlys");
    }
    Tweener withdrawTweener;
    public void redPacketUpAnim(string redPacket, int animType)
    {
        // A zero-duration tween snaps the label back to its start position before each run.
        redPacketAddText.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-35, -59), 0).SetEase(Ease.Linear);
        redPacketAddText.text = "+" + redPacket;
        redPacketAddText.gameObject.SetActive(true);
        // Rises 59 units while fading to transparent over one second. On completion it hides the
        // label and sets alpha back to 1, so the next call starts visible.
        redPacketAddText.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-35, 0), 1).SetEase(Ease.Linear).OnComplete(() => {
            redPacketAddText.gameObject.SetActive(false);
            redPacketAddText.gameObject.GetComponent<Text>().DOFade(1, 0).SetEase(Ease.Linear);
        });
        redPacketAddText.gameObject.GetComponent<Text>().DOFade(0, 1).SetEase(Ease.Linear);
        // animType 1 also plays the same rise for the money-box label, with a fixed "+10" text.
        if (animType == 1)
        {
            redPacketMoneyBoxAddText.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-35, -59), 0).SetEase(Ease.Linear);
            redPacketMoneyBoxAddText.text = "+10";
            redPacketMoneyBoxAddText.gameObject.SetActive(true);
            redPacketMoneyBoxAddText.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-35, 0), 1).SetEase(Ease.Linear).OnComplete(() => {
                redPacketMoneyBoxAddText.gameObject.SetActive(false);
                redPacketMoneyBoxAddText.gameObject.GetComponent<Text>().DOFade(1, 0).SetEase(Ease.Linear);
            });
            redPacketMoneyBoxAddText.gameObject.GetComponent<Text>().DOFade(0, 1).SetEase(Ease.Linear);
        }
    }
    IEnumerator setUrlImage(RawImage image, string url)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        // On failure it only logs the error, leaving the previous texture in place.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            image.texture = DownloadHandlerTexture.GetContent(www);
        }
        www.Dispose();
    }
}
