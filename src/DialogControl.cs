/*
 * Opens and closes the game's popup dialogs, each a child object shown over a shared backdrop,
 * dialogBg, that the show methods turn on and every close method turns off. Show methods hand
 * their data to the dialog's own control component. Most close methods play a click sound through
 * the object named music, and several also close the banner ad. The reward methods play a rewarded
 * ad, claim the reward from the server with the ad's codeId, and then call
 * showCongratulationsAcquire, which stores the amounts and the new-user flag.
 * closeCongratulationsAcquire later reads those stored values to start the red packet fly-up
 * animation and, for a new user, to open the wallet two seconds later.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogControl : MonoBehaviour {

    /// <summary>
    /// Shared backdrop behind the popups; every close method turns it off, so closing one popup
    /// also hides it while another popup is still active.
    /// </summary>
    public GameObject dialogBg;
    public GameObject passLevel;
    public GameObject setting;
    public GameObject redPacketMoneyBox;
    public GameObject redPacketTurntable;
    public GameObject task;
    public GameObject everydayClockIn;
    public GameObject congratulationsAcquire;
    public GameObject withdrawDetails;
    public GameObject myWallet;
    public GameObject remind;
    public GameObject m_dialog_answer_fail;

    /// <summary>
    /// Set by showCongratulationsAcquire and read by closeCongratulationsAcquire and showMyWallet;
    /// it keeps its last value until the next congratulations dialog.
    /// </summary>
    public bool isNewUser = false;
    /// <summary>
    /// Copied from showRedPacketMoneyBox; a value of 1 makes closeRedPacketMoneyBox send the piggy
    /// bank reset request.
    /// </summary>
    public int isFirst;
    /// <summary>
    /// Sent as sid by receiveTaskReward; this class never sets it, so callers must assign it before
    /// that reward is claimed.
    /// </summary>
    public int taskSid;
    /// <summary>
    /// Kept so closeCongratulationsAcquire can pass the same amount to the fly-up animation; it is
    /// null until the first congratulations dialog.
    /// </summary>
    public string redPacketNumber;
    public string moneyNumber;
    // 红包出现的父节点 红包出现下落动画不一样
    public GameObject redPackList1;
    /// <summary>
    /// Shown only when closeCongratulationsAcquire gets animType 1, while redPackList1 is shown on
    /// every such close.
    /// </summary>
    public GameObject redPackList2;

    public void showAnswerFial(bool isShow)
    {
        // One flag drives both objects, so passing false hides the backdrop along with the failure
        // dialog.
        dialogBg.SetActive(isShow);
        m_dialog_answer_fail.SetActive(isShow);
    }

    /// <summary>
    /// 闯关成功弹窗
    /// </summary>
    public void showPassLevel(int titleType, int buttonType, bool isRefreshData, bool isHomeReceivePassLevel)
    {
        dialogBg.SetActive(true);
        passLevel.SetActive(true);
        passLevel.GetComponent<PassLevelControl>().initData(titleType, buttonType, isRefreshData, isHomeReceivePassLevel);
    }

    /// <summary>
    /// 关闭闯关成功弹窗
    /// </summary>
    public void closePassLevel()
    {
        dialogBg.SetActive(false);
        passLevel.SetActive(false);
    }

    /// <summary>
    /// 显示红包小金额弹窗
    /// </summary>
    public void showRedPacketMoneyBox(int redPacketNumber, int isFirst, bool isAppStart)
    {
        dialogBg.SetActive(true);
        redPacketMoneyBox.SetActive(true);
        redPacketMoneyBox.GetComponent<RedPacketMoneyBoxControl>().initData(redPacketNumber, isFirst, isAppStart);
        // Remembered so the close method can decide whether to send the reset request; the
        // parameter shadows the field, which is why this is used.
        this.isFirst = isFirst;
    }

    /// <summary>
    /// 关闭红包小金额弹窗
    /// </summary>
    public void closeRedPacketMoneyBox()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        // Only the first red packet asks the server to reset the piggy bank. Both handlers are
        // empty, so nothing on screen depends on the reply.
        if (isFirst == 1)
        {
		HttpTool.Instance._Get<HomeData>(NetConfig.URL_RESET_PIGGY_BANK, null, result => {
			}, (code, mes) => {
				});
        }
        AdManager.Instance.CloseBannerAd();
        dialogBg.SetActive(false);
        redPacketMoneyBox.SetActive(false);
    }

    /// <summary>
    /// 显示设置弹窗
    /// </summary>
    public void showSetting(string avatar, string nickname, string uid)
    {
        dialogBg.SetActive(true);
        setting.SetActive(true);
        setting.GetComponent<SettingControl>().setUserData(avatar, nickname, uid);
    }

    /// <summary>
    /// 关闭设置弹窗
    /// </summary>
    public void closeSetting()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(false);
        setting.SetActive(false);
    }

    /// <summary>
    /// 显示转盘弹窗
    /// </summary>
    public void showTurntable()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(true);
        redPacketTurntable.SetActive(true);
    }

    /// <summary>
    /// 关闭转盘弹窗
    /// </summary>
    public void closeTurntable()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        AdManager.Instance.CloseBannerAd();
        dialogBg.SetActive(false);
        redPacketTurntable.SetActive(false);
    }

    /// <summary>
    /// 显示任务弹窗
    /// </summary>
    public void showTask()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(true);
        task.SetActive(true);
        // Records the open through EventUtils, which posts it to the game server and also logs it
        // to the analytics SDK.
        EventUtils.OnEvent("taskList_click", "点击任务成就");
    }

    /// <summary>
    /// 关闭任务弹窗
    /// </summary>
    public void closeTask()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        AdManager.Instance.CloseBannerAd();
        dialogBg.SetActive(false);
        task.SetActive(false);
    }

    /// <summary>
    /// 显示每日打卡弹窗
    /// </summary>
    public void showClockIn()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(true);
        everydayClockIn.SetActive(true);
        EventUtils.OnEvent("sign_click", "点击每日签到");
    }

    /// <summary>
    /// 关闭每日打卡弹窗
    /// </summary>
    public void closeClockIn()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        AdManager.Instance.CloseBannerAd();
        dialogBg.SetActive(false);
        everydayClockIn.SetActive(false);
    }

    /// <summary>
    /// 恭喜获得
    /// position: 1 闯关红包  2 转盘滑块  3 打卡红包 4 任务红包  5 转盘红包
    /// </summary>
    public void showCongratulationsAcquire(string redPacketNumber, string moneyNumber, int position, bool isNewUser)
    {
        this.isNewUser = isNewUser;
        this.redPacketNumber = redPacketNumber;
        this.moneyNumber = moneyNumber;

        dialogBg.SetActive(true);
        congratulationsAcquire.SetActive(true);
        // The source kind is set on the component before updateData runs: this class passes 3 for
        // sign-in, 4 for task and 0 for achievement rewards.
        congratulationsAcquire.GetComponent<CongratulationsAcquireControl>().position = position;
        congratulationsAcquire.GetComponent<CongratulationsAcquireControl>().updateData(redPacketNumber, moneyNumber);
        // Plays the red packet sound when the dialog opens; the close method plays it again.
        GameObject.Find("music").GetComponent<MusicControl>().playGetRedPacketAudio();
    }

    /// <summary>
    /// 关闭恭喜获得
    /// </summary>
    public void closeCongratulationsAcquire(int animType)
    {
        Debug.unityLogger.Log("DialogControl", " 关闭恭喜获得");
        dialogBg.SetActive(false);
        congratulationsAcquire.SetActive(false);
        // redPackList1 is shown on every close and redPackList2 only for animType 1; for example,
        // animType 2 shows just the first list.
        redPackList1.SetActive(true);
        if (animType == 1)
        {
            redPackList2.SetActive(true);
        }
        // Uses the redPacketNumber stored by showCongratulationsAcquire, so that method must run
        // before this one.
        GameObject.Find("main").GetComponent<MainControl>().redPacketUpAnim(redPacketNumber, animType);
        GameObject.Find("music").GetComponent<MusicControl>().playGetRedPacketAudio();

        if (isNewUser)
        {
            // Started by method name; the coroutine reopens the backdrop and shows the wallet two
            // seconds after this close.
            StartCoroutine("newUserShowMyWallet");
        }
    }

    private IEnumerator newUserShowMyWallet()
    {
        // WaitForSeconds counts scaled game time, so a timeScale of 0 holds the wallet back.
        yield return new WaitForSeconds(2);
        dialogBg.SetActive(true);
        // Unlike showMyWallet, this path plays no click sound and does not copy isNewUser into
        // MyWalletControl.
        myWallet.SetActive(true);
        StopCoroutine("newUserShowMyWallet");
    }

    /// <summary>
    /// 显示明细弹窗
    /// </summary>
    public void showWithdrawDetails()
    {
        dialogBg.SetActive(true);
        withdrawDetails.SetActive(true);
    }

    /// <summary>
    /// 关闭明细弹窗
    /// </summary>
    public void closeWithdrawDetails()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(false);
        withdrawDetails.SetActive(false);
    }

    /// <summary>
    /// 显示我的钱包弹窗
    /// </summary>
    public void showMyWallet()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(true);
        myWallet.SetActive(true);
        // GameObject.Find only returns active objects, so this lookup must stay after the
        // SetActive call if my_wallet is that dialog or inside it.
        GameObject.Find("my_wallet").GetComponent<MyWalletControl>().isNewUser = isNewUser;
    }

    /// <summary>
    /// 关闭我的钱包弹窗
    /// </summary>
    public void closeMyWallet()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        dialogBg.SetActive(false);
        myWallet.SetActive(false);
        // Asks MainControl to fetch the home info again once the wallet is closed.
        GameObject.Find("main").GetComponent<MainControl>().getHomeInfo(false, true);
    }

    /// <summary>
    /// 显示提醒每日领取红包弹窗
    /// </summary>
    public void showRemind(string redPacketNumber)
    {
        dialogBg.SetActive(true);
        remind.SetActive(true);
        remind.GetComponent<RemindControl>().setData(redPacketNumber);
    }

    /// <summary>
    /// 关闭提醒每日领取红包弹窗
    /// </summary>
    public void closeRemind()
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        AdManager.Instance.CloseBannerAd();
        dialogBg.SetActive(false);
        remind.SetActive(false);
    }

    /// <summary>
    /// 领取每日签到奖励
    /// </summary>
    public void receiveClockInReward()
    {
        // The reward is claimed only when the ad callback returns an entity, and its codeId is
        // sent as adCode. When the claim fails, its error is shown as a toast and no dialog appears.
        AdUtils.PlayRewardAd("reward_all", (adEntity) =>
        {
            if (adEntity != null)
            {
                // Two analytics events are sent, one for the sign-in packet and the shared
                // reward_all count.
                EventUtils.OnEvent("reward_signPacket","激励视频_签到红包");
                EventUtils.OnEvent("reward_all", "激励视频_签到红包");
                Dictionary<string, object> context = new Dictionary<string, object>();
                context.Add("adCode", adEntity.codeId);
		HttpTool.Instance._Get<ClockInData>(NetConfig.URL_SIGN_RECEIVE, context, result => {
                    // The balance is divided by 10000 and rounded to two places, with midpoints
                    // going to even. For example, 12345 gives 1.2345 and then the string 1.23. The
                    // cash is shown as the packet amount with position 3.
                    GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.cash.ToString(), Math.Round(((decimal)result.balance / 10000), 2).ToString(), 3, false);
			}, (code, mes) => {
				// Shows the server message, or the error code when the message is null or empty.
				ToastPlugin.ToastHelper.ShowToast(string.IsNullOrEmpty(mes) ? code : mes, false);
				});
            }
        });
    }

    /// <summary>
    /// Plays a rewarded ad, then claims a task reward when taskType is 0 or an achievement reward
    /// for any other value, sending the ad codeId and taskSid.
    /// </summary>
    public void receiveTaskReward(int taskType)
    {
        AdUtils.PlayRewardAd("reward_all", (adEntity) =>
        {
             // If the ad returns no entity, nothing is requested and no dialog appears.
             if (adEntity != null)
            {
                EventUtils.OnEvent("reward_taskPacket", "激励视频_任务红包");
                EventUtils.OnEvent("reward_all", "激励视频_任务红包");
                Dictionary<string, object> context = new Dictionary<string, object>();
                context.Add("adCode", adEntity.codeId);
                // taskSid is read when the ad callback runs, not when this method is called, so it
                // must still hold the right id then.
                context.Add("sid", taskSid);
                if (taskType == 0)
                {
		    HttpTool.Instance._Get<ReceiveTaskRewardData>(NetConfig.URL_TASK_REWARD, context, result => {
                            // A null result skips the dialog with no message; only request errors
                            // reach the toast.
                            if (result != null)
                            {
                                // Coins become the packet amount and the balance gets the same
                                // divide-by-10000, two-place conversion as the sign-in reward;
                                // position 4 marks a task reward.
                                GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.coins.ToString(), Math.Round(((decimal)result.balance / 10000), 2).ToString(), 4, false);
                            }
			},  (code, mes) => {
				ToastPlugin.ToastHelper.ShowToast(string.IsNullOrEmpty(mes) ? code : mes, false);
			});
                }
                else
                {
		    HttpTool.Instance._Get<ReceiveTaskRewardData>(NetConfig.URL_ACHIEVEMENT_REWARD, context, result => {
                            if (result != null)
                            {
                            // Same conversion, but position 0 is passed for achievement rewards.
                            GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(result.coins.ToString(), Math.Round(((decimal)result.balance / 10000), 2).ToString(), 0, false);
                            }
                        },(code, mes) => {
				ToastPlugin.ToastHelper.ShowToast(string.IsNullOrEmpty(mes) ? code : mes, false);
			});
                }
            }
        });
    }
}
