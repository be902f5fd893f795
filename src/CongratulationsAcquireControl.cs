/*
 * Shows the reward-received dialog. updateData writes the amounts, starts the colour cycle and
 * light rotation, hides the close controls, reveals the top one after two seconds, and randomly
 * picks an ad layout. click closes the dialog, runs the follow-up chosen by position, refreshes
 * home info and resets position to -1. position is set from outside before the dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;

public class CongratulationsAcquireControl : MonoBehaviour {
	public Text red_packet_number;
	public Text money_number;
	public Image bgLight;
	public Image dismiss;
	public Image centerDismiss;
	public Image bottomDismiss;
	public int position = -1;
	/// <summary>
	/// 1 means a feed ad was shown and click must close it, 2 means an interstitial was played, and
	/// 0 means no ad.
	/// </summary>
	private int adType = 0;
	private Coroutine showDismissControl;

		/// <summary>
		/// Also starts endless color cycling each call, which is not stopped in this class, and
		/// replaces the endless rotation with a new one.
		/// </summary>
		public void updateData (string redPacketNumber, string moneyNumber)
	{
			
		red_packet_number.text = "红包券 ✖ " + redPacketNumber;
		money_number.text = "可提现" + moneyNumber + "元";
			// Started by name with the amount, so the colour cycle keeps showing it.
			StartCoroutine ("changeTextColor",moneyNumber);
		bgLight.transform.DOKill ();
		bgLight.transform.DORotate (new Vector3 (0, 0, -360), 15, RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1);

			dismiss.gameObject.SetActive (false);
			centerDismiss.gameObject.SetActive (false);
			bottomDismiss.gameObject.SetActive (false);
		showDismissControl = StartCoroutine (showDismiss ());



		System.Random rand = new System.Random ();
		// Next(1, 10) returns 1 to 9. Values 1 to 4 (four in nine) show the feed ad with the
		// bottom close control, 5 and 6 play an interstitial with the centre control, and 7 to 9
		// show only the bottom control. For example, ret = 5 takes the centre branch.
		int ret = rand.Next (1, 10);
		if (ret <= 4) {
			//展示bottomDismiss广告
			bottomDismiss.gameObject.SetActive (true);
			if (MainControl.isBigImageOpen) {
				AdManager.Instance.ShowCacheFeedAd ("bigimage", "pass_level");
				AdManager.Instance.LoadCacheFeedAd ("bigimage");
			}
			adType = 1;
		} else if (ret > 4 && ret < 7) {
			//展示centerDismiss广告
			centerDismiss.gameObject.SetActive (true);
			if (MainControl.isInterstitialOpen) {
				AdManager.Instance.PlayCacheInterstitialAd ("Interstitial", "pass_level");
				AdManager.Instance.LoadCacheInterstitialAd ("Interstitial");
			}
			adType = 2;
		} else {
			//展示bottomDismiss广告
			bottomDismiss.gameObject.SetActive (true);
			adType = 0;
		}
		}

	public void click(){
		GameObject.Find ("music").GetComponent<MusicControl> ().playClickAudio ();



		switch (adType) {
		case 1:
			AdManager.Instance.CloseFeedAd ();
			break;
		}

		// Only position 7 passes 0 to closeCongratulationsAcquire; every other position, including
		// -1, passes 1.
		if (position == 7) {
			GameObject.Find ("dialog").GetComponent<DialogControl> ().closeCongratulationsAcquire (0);
		} else {
			GameObject.Find ("dialog").GetComponent<DialogControl> ().closeCongratulationsAcquire (1);
		}
//		 * 0 日常任务     降级
//		 * 1 开宝箱    主页退出
//		       * 2 随机红包  主页退出
//		 * 3 签到      首页退出
//		       * 4 高级任务  主页退出
//		 * 5 应用启动弹窗
//		 * 6 幸运大转盘  首页退出
//		 * 7 过关红包  应用启动  弹出     主页进入广告退出  关闭后弹出应用进入广告弹窗
//		 * 8 在线红包  主页退出
//		 * 9 抖一抖   首页退出后弹出     主页进入广告退出


		switch (position) {
		// Positions 1, 2, 8 and any unlisted value add no follow-up; the home refresh below still
		// runs.
		case 0:
			GameObject.Find ("dialog").GetComponent<DialogControl> ().showTask ();
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			GameObject.Find ("dialog").GetComponent<DialogControl> ().showClockIn ();
			break;
		case 4:
			GameObject.Find ("dialog").GetComponent<DialogControl> ().showTask ();
			break;
		case 5:
			GameObject.Find ("main").GetComponent<MainControl> ().appStartDialogCount++;
			break;
		case 6:
			GameObject.Find ("dialog").GetComponent<DialogControl> ().showTurntable ();
			break;
		case 7:
			GameObject.Find ("main").GetComponent<MainControl> ().appStartDialog ();
			break;
		case 8:
			break;
		case 9: 
					GameObject.Find ("grid").GetComponent<Grid> ().isPassLevel ();
			
			break;
		}
		// This runs after every branch, so the home balances are always reloaded when this dialog
		// closes.
		GameObject.Find ("main").GetComponent<MainControl> ().getHomeInfo (false,false);
			// The reset keeps a stale position from triggering the same follow-up the next time
			// the dialog closes.
			position = -1;
		}
		
		IEnumerator showDismiss ()
	{
			yield return new WaitForSeconds(2);
			dismiss.gameObject.SetActive(true);
			StopCoroutine (showDismissControl);
		}

		IEnumerator changeTextColor (string moneyNumber)
	{
		// count steps 0, 1, 2 and back to 0, one step every half second, so the three colours
		// repeat every 1.5 seconds. The loop has no exit.
		int count = 0;
		while (true) {
			switch (count) {
			case 0:
				money_number.text = "<color=#ffa800>可提现" + moneyNumber + "元</color>";
				count = 1;
				break;
			case 1:
				money_number.text = "<color=#e1301d>可提现" + moneyNumber + "元</color>";
				count = 2;
				break;
			case 2:
				money_number.text = "<color=#95cb62>可提现" + moneyNumber + "元</color>";
				count = 0;
				break;
			}
			yield return new WaitForSeconds (0.5f);
		}
		
	}
}
