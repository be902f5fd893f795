/*
 * Shows the piggy-bank red packet dialog: initData fills the amount, picks the button sprite from
 * isFirst, hides the close button for two seconds and shows a banner when banners are on.
 * clickButton claims the packet from the server when isFirst is 1, and otherwise closes the box or
 * shows a come-back-tomorrow toast; during the app-start sequence a close also hands control back
 * to MainControl.appStartDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ToastPlugin;

public class RedPacketMoneyBoxControl : MonoBehaviour
{
    public Text redPaperNumber; //零钱红包数值
    public Image button; // 按钮
    public Image dismiss; // 关闭按钮

    public int redPacketNumber; // 红包数
    public int isFirst; // 1：可领取，否则明日可领
    

    public Sprite[] buttonImages;

    private Coroutine showDismissControl; // 红包可领关闭按钮显示协程

    private bool isAppStart;

    public void initData(int redPacketNumber, int isFirst, bool isAppStart)
    {
        redPaperNumber.text = "" + redPacketNumber;
        this.redPacketNumber = redPacketNumber;
        this.isFirst = isFirst;
        this.isAppStart = isAppStart;
        
        // isFirst 0 shows buttonImages[1] and any other value buttonImages[0], while only 1 takes
        // the claim path in clickButton.
        if(isFirst == 0){
            button.sprite = buttonImages[1];
        }else {
            button.sprite = buttonImages[0];
        }

        dismiss.gameObject.SetActive(false);
        showDismissControl = StartCoroutine(showDismiss());
        if (MainControl.isBannerOpen)
        {
            AdManager.Instance.ShowCacheBannerAd("banner","red_packet_money_box");
            AdManager.Instance.LoadCacheBannerAd("banner");
        }
        
    }

    public void clickButton(bool isClose)
    {
        GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();
        if(isFirst == 1){
              // The claim path is the same whether isClose is true or false; on success it closes
              // the box and shows dialog type 7 with the local redPacketNumber and the balance
              // divided by 10000, so 25000 becomes 2.5.
              HttpTool.Instance._Get<HomeData>(NetConfig.URL_PIGGY_BANK_RED, null, result =>
            {
                GameObject.Find("dialog").GetComponent<DialogControl>().closeRedPacketMoneyBox();
                GameObject.Find("dialog").GetComponent<DialogControl>().showCongratulationsAcquire(redPacketNumber+"", (Math.Round((decimal)result.balance / 10000, 2))+"", 7,false);
            }, (code, mes) =>
            {
                // On failure the toast shows the message, or the code when the message is empty.
                ToastHelper.ShowToast(string.IsNullOrEmpty(mes) ? code : mes, false);
            });
        }else{
            if(isClose){
                GameObject.Find("dialog").GetComponent<DialogControl>().closeRedPacketMoneyBox();
            }else{
                ToastHelper.ShowToast("明日可领取", false);
            }
        }
        // Runs as soon as the request is sent, not after its reply, whenever a close happens in
        // the app-start flow.
        if(isAppStart && isClose){
            GameObject.Find("main").GetComponent<MainControl>().appStartDialog();
        }
    }

    // 红包可领关闭按钮显示协程
    IEnumerator showDismiss()
    {
        yield return new WaitForSeconds(2);
        dismiss.gameObject.SetActive(true);
        StopCoroutine(showDismissControl);
    }

}
