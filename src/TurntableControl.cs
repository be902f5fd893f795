/*
 * Runs the lucky-wheel dialog. Each time it is enabled it reloads the server config with remaining
 * draws and the slot list, resets the wheel to 0 degrees and angle to 360, and hides the close
 * button for two seconds. A tap with draws left plays a reward ad, posts the ad code to the
 * lottery endpoint, finds the prize's index in the slot list and adds 60 degrees per index to
 * angle; startTurntable then spins the wheel 6 degrees per step until angle reaches 0, and
 * turntableStop closes the dialog and shows the prize. isClose is the idle flag that gates both
 * new spins and closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ToastPlugin;
using System;

public class TurntableControl : MonoBehaviour
{
    public Text turntableButtonText; // 转盘底部文本
    public Image turntableBg; // 转盘
    public Image turntableButton; // 转盘中间红色按钮
    public Image dismiss; // 关闭按钮

    /// <summary>
    /// Degrees still to spin; startTurntable counts it down to 0 in steps of 6.
    /// </summary>
    private int angle = 360; // 转盘动画给定的角度
    /// <summary>
    /// True while idle; startTurntable clears it so clickButton and close do nothing mid-spin, and
    /// OnEnable sets it again.
    /// </summary>
    private bool isClose = true; // 关闭按钮不能乱点  方式通知栏残留

    private List<TurntableData.Turntable> mTurntableList; // 转盘配置数据
    private TurntableData.Turntable mTurntableResult; // 转盘抽取结果数据

    private Coroutine startTurntableControl; // 转盘动画协程
    private int lotteryNum = 0; // 是否可以抽奖
    
    private Coroutine showDismissControl; // 红包可领关闭按钮显示协程
    public bool isAppStart;

    private void Start()
    {
        // Start runs once per object while OnEnable runs on every show; the endless yo-yo tween
        // pulses the center button between scale 1 and 1.1 every second.
        isAppStart = true;
         // 转盘中间按钮膨胀缩放
        turntableButton.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1f).SetEase(
            Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnEnable()
    {
        getTurntableData();
        dismiss.gameObject.SetActive(false);
        showDismissControl = StartCoroutine(showDismiss());
        if (MainControl.isBannerOpen) {
            AdManager.Instance.ShowCacheBannerAd("banner","turntable");
            AdManager.Instance.LoadCacheBannerAd("banner");
        }
        
        isClose = true;
    }

    // 获取转盘配置数据
    public void getTurntableData()
    {
        HttpTool.Instance._Get<TurntableData>(NetConfig.URL_TURNTABLE_CONFIG, null, result =>
        {
            lotteryNum = result.lotteryNum;
            turntableButtonText.text = "剩余次数：" + result.lotteryNum + "次";
            if(result.lotteryNum > 0){
                turntableButton.DORestart(true);
            }else{
                turntableButton.DOPause();
            }
            mTurntableList = result.turntables;
            // Resetting both the wheel and angle gives every spin the same starting pose, so a
            // prize at index i always ends 60·i degrees past one full turn.
            angle = 360;
            turntableBg.transform.eulerAngles = Vector3.zero;
        }, (code, mes) =>
        {
            ToastHelper.ShowToast(string.IsNullOrEmpty(mes) ? code : mes, false);
        });
    }

    public void clickButton()
    {
        // isClose is false while a spin turns, so a second tap can't start another one.
        if (!isClose)
        {
            return;
        }
        if(lotteryNum>0)
        {
            EventUtils.OnEvent("luck_click", "点击红包转盘");
            AdUtils.PlayRewardAd("reward_all", adEntity =>
            {
                // Only a non-null adEntity leads to the lottery request, which sends its codeId as
                // the ad code.
                if (adEntity != null)
                {
                    EventUtils.OnEvent("reward_turntable", "激励视频_转盘红包");
                    EventUtils.OnEvent("reward_all", "激励视频_转盘红包");
                     Dictionary<string, object> parameter = new Dictionary<string, object>();
                     parameter.Add("adCode", adEntity.codeId);
                    HttpTool.Instance._Post<TurntableData.Turntable>(NetConfig.URL_LOTTERY, parameter,
                        result =>
                        {
                            if (result != null)
                            {
                                // The prize is found by id in the slot list from the last config;
                                // index 2 makes angle 480, which is 80 steps of 6 degrees. An id
                                // not in the list starts no spin.
                                for (int i = 0; i < mTurntableList.Count; i++)
                                    {
                                        if (mTurntableList[i].id == result.id)
                                        {
                                            mTurntableResult = result;
                                            angle = angle + (60 * i);
                                            startTurntableControl = StartCoroutine(startTurntable());

                                            break;
                                        }
                                    }
                            }
                        }, (code, mes) =>
                        {
                            ToastHelper.ShowToast(string.IsNullOrEmpty(mes) ? code : mes, false);
                        });
                }
            });   
        }else{
            ToastHelper.ShowToast("今日已无抽奖机会", false);

        }
    }

    // 转盘动画3圈之内
    IEnumerator startTurntable()
    {
        isClose = false;
        GameObject.Find("music").GetComponent<MusicControl>().playTurntableAudio();
        // Because 360 and 60·i are multiples of 6, angle lands exactly on 0, the only value that
        // starts turntableStop; each step waits at least one frame.
        while (angle >= 0)
        {
            yield return new WaitForSeconds(0.00001f);
            if (angle > 0)
            {
                angle = angle - 6;
                turntableBg.gameObject.transform.Rotate(0, 0, -6);
            }
            else
            {
                StopCoroutine(startTurntableControl);
                // Started by its method name, so it runs as a separate coroutine from the one just
                // stopped.
                StartCoroutine("turntableStop");
            }
        }

        isClose = true;
    }

    //转盘停止
    IEnumerator turntableStop()
    {
        // Holds the final pose for a second, then closes the wheel and shows dialog type 6 with
        // the prize amount and the balance divided by 10000 and rounded to two places.
        yield return new WaitForSeconds(1);
        GameObject.Find("dialog").GetComponent<DialogControl>().closeTurntable();
        GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(mTurntableResult.awardNum+"", (Math.Round((decimal)mTurntableResult.balance / 10000, 2))+"", 6, false);

    }

    // 关闭按钮显示协程
    IEnumerator showDismiss()
    {
        yield return new WaitForSeconds(2);
        dismiss.gameObject.SetActive(true);
        StopCoroutine(showDismissControl);
    }

    public void close()
    {
        // Closes only when idle, but isAppStart is cleared on every call, including a tap during a
        // spin.
        if (isClose)
        {
            GameObject.Find("dialog").GetComponent<DialogControl>().closeTurntable();
        }
        if(isAppStart){
            isAppStart = false;
        }
    }
}
