/*
 * Drives a reward dialog shared by several features. initData picks the title and button sprites
 * by index, stores the flags that closing and claiming read later, starts the button pulse, picks
 * a random ad layout, reveals the top close control after two seconds, and spins the light.
 * closeClick closes by titleType; after enough plain closes, and when reward video is enabled, it
 * claims instead. buttonClick closes the dialog and sends the claim to the grid, main or dialog
 * controller chosen by buttonType and titleType.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class PassLevelControl : MonoBehaviour
{
	public Image light;
	public Image title;
	public Image button;
	public Image dismiss;
	public Image centerDismiss;
	public Image bottomDismiss;
	public Sprite[] titleImages;
	public Sprite[] buttonImages;
	/// <summary>
	/// 1 means a feed ad is showing and must be closed on exit, 2 means an interstitial was played,
	/// and 0 means no ad.
	/// </summary>
	private  int adType = 0;
	/*
	 * 0 日常任务     降级
	 * 1 开宝箱    主页退出
	 * 2 随机红包  主页退出
	 * 3 签到      首页退出
	 * 4 高级任务  主页退出
	 * 5 应用启动弹窗
	 * 6 幸运大转盘  首页退出
	 * 7 过关红包  应用启动  弹出     主页进入广告退出  关闭后弹出应用进入广告弹窗
	 * 8 在线红包  主页退出
	 * 9 抖一抖   首页退出后弹出     主页进入广告退出
	 */
	public int titleType;
	public int buttonType;
	public bool isRefreshData;
	public bool isHomeReceivePassLevel;
	Coroutine showDismissControl;
	public GameObject targetObj;
	Vector3 mDefaultPos;


		void Start(){
		mDefaultPos = transform.position;
	}
	public void initData (int titleType, int buttonType, bool isRefreshData, bool isHomeReceivePassLevel)
	{
		
		// Both values are used directly as array indexes, so they must be within titleImages and
		// buttonImages.
		title.sprite = titleImages [titleType];
		button.sprite = buttonImages [buttonType];
		this.titleType = titleType;
		this.buttonType = buttonType;
		this.isRefreshData = isRefreshData;
		this.isHomeReceivePassLevel = isHomeReceivePassLevel;

		StartCoroutine (ButtonAnim (button, 30));

		dismiss.gameObject.SetActive (false);
		centerDismiss.gameObject.SetActive (false);
		bottomDismiss.gameObject.SetActive (false);


		System.Random rand = new System.Random ();
		// Same split as the reward-received dialog: rolls 1 to 4 of 9 show the feed ad, 5 to 6 the
		// interstitial, and 7 to 9 no ad.
		int ret = rand.Next (1, 10);
		if (ret <= 4) {
			//展示bottomDismiss广告
			bottomDismiss.gameObject.SetActive (true);
			if (MainControl.isBigImageOpen) {
				AdManager.Instance.ShowCacheFeedAd ("bigimage", "pass_level");
				AdManager.Instance.LoadCacheFeedAd ("bigimage");
			}
			adType = 1;
		} else if (ret > 4 && ret< 7) {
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

		// With title 6, all three close controls stay hidden and the timed reveal is not started.
		if (titleType != 6) {
			showDismissControl = StartCoroutine (showDismiss ());
		} else {
			dismiss.gameObject.SetActive (false);
			centerDismiss.gameObject.SetActive (false);
			bottomDismiss.gameObject.SetActive (false);
		}
		light.transform.DOKill ();
		light.transform.DORotate (new Vector3 (0, 0, -360), 15, RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1);
	}
	
	/// <summary>
	/// Moves the scale by 0.01 per tick, waiting 1/fps seconds between ticks. At 30 fps, going from
	/// 1 down to about 0.9 takes roughly ten ticks, about a third of a second, and then the
	/// direction flips and the scale grows back to 1.
	/// </summary>
	IEnumerator ButtonAnim (Image image, float fps)
	{
		bool clockWise = true;
		float currentScale = 1f;
		while (true) {
			if (clockWise) {
				if (currentScale > 0.9f) {
					currentScale -= 0.01f;
				} else {
					clockWise = !clockWise;
				}
			} else {
				if (currentScale < 1f) {
					currentScale += 0.01f;
				} else {
					clockWise = !clockWise;
				}
			}
			
			image.gameObject.transform.localScale = new Vector3 (currentScale, currentScale, 1);
			yield return new WaitForSeconds (1 / fps);
		}
	}

    public int closeCount = 0;
	public void closeClick ()
	{
	    // closeCount is not reset by initData, so it carries across dialogs. After three plain
	    // closes it reaches 3, and the fourth call then claims through buttonClick if reward video
	    // is enabled. buttonClick resets it to 0.
	    if (closeCount > 2 && MainControl.isRewardVideoOpen) {
	        buttonClick();
	    } else {
	        closeCount++;
            GameObject.Find("music").GetComponent<MusicControl>().playClickAudio();

            switch (adType) {
                case 1:
                    AdManager.Instance.CloseFeedAd();
                    break;
            }

            // Title 1 refreshes home data only when isRefreshData was set, hides the close
            // controls, and animates the dialog toward targetObj before closing it.
            if (titleType == 1) {
                if (isRefreshData) {
                    //isRefreshData 主页进行判断关闭
                    GameObject.Find("main").GetComponent<MainControl>().getHomeInfo(true, false);
                }

                dismiss.gameObject.SetActive(false);
                centerDismiss.gameObject.SetActive(false);
                bottomDismiss.gameObject.SetActive(false);

                transform.DOMove(targetObj.transform.position, 1).SetEase(Ease.Linear).OnComplete(delegate {

                    GameObject.Find("dialog").GetComponent<DialogControl>().closePassLevel();
                    // mDefaultPos, taken in Start, returns the dialog to its place after the
                    // fly-away animation.
                    transform.position = mDefaultPos;
                    transform.DOScale(1, 0).SetAutoKill();
                });

                transform.DOScale(0.2f, 1).SetEase(Ease.Linear);

            } else if (titleType == 7) {
                // Title 7 has the grid check the level state before the dialog closes.
                GameObject.Find("grid").GetComponent<Grid>().isPassLevel();
                GameObject.Find("dialog").GetComponent<DialogControl>().closePassLevel();

            } else {
                GameObject.Find("dialog").GetComponent<DialogControl>().closePassLevel();
            }
	    }
	}
	
	public void buttonClick ()
	{
	    closeCount = 0;
		// The dialog is closed before the claim is sent, so the claim handlers run with it already
		// hidden.
		GameObject.Find ("dialog").GetComponent<DialogControl> ().closePassLevel (); 

		/*sbuttonFlag默认状态0领奖 1再来一次*/
		if (buttonType == 0) {
			//答题页领奖
			GameObject.Find ("grid").GetComponent<Grid> ().receivePassLevel (false, false);
		} else {
			/*titleFlag无特别定义，主要业务逻辑 
			 * 0日常任务
			 * 1幸运红包--翻牌
			 * 2开宝箱
			 * 3签到
			 * 4高级任务
			 * 5在线红包
			 * 6转盘，领取大奖
			 *     7抖一抖重置
			 */
			switch (titleType) {
			// Title 0 passes 1 to receiveTaskReward and title 4 passes 0; titles outside 0 to 7
			// claim nothing.
			case 0:
				GameObject.Find ("dialog").GetComponent<DialogControl> ().receiveTaskReward (1);
				break;
			case 1:
				// The flag from initData decides whether the main controller or the grid handles
				// this claim.
				if (isHomeReceivePassLevel) {
					GameObject.Find ("main").GetComponent<MainControl> ().receivePassLevel ();
				} else {
					GameObject.Find ("grid").GetComponent<Grid> ().receivePassLevel (true, false);
				}
				break;
			case 2:
				GameObject.Find ("main").GetComponent<MainControl> ().receiveBubbleReward ();
				break;
			case 3:
				GameObject.Find ("dialog").GetComponent<DialogControl> ().receiveClockInReward ();
				break;
			case 4:
				GameObject.Find ("dialog").GetComponent<DialogControl> ().receiveTaskReward (0);
				break;
			case 5:
				GameObject.Find ("main").GetComponent<MainControl> ().receiveOnlineRedPacketReward ();
				break;
			case 6:
				GameObject.Find ("grid").GetComponent<Grid> ().receivePassLevel (true, true);
				break;
			case 7:
				GameObject.Find ("grid").GetComponent<Grid> ().getPinpinReward ();
				break;
			}

		}

		// The feed ad is closed after the claim has been sent, whichever branch ran.
		if (adType == 1) {
			AdManager.Instance.CloseFeedAd ();
		}
	}

	IEnumerator showDismiss ()
	{
		yield return new WaitForSeconds (2);
		dismiss.gameObject.SetActive (true);
		StopCoroutine (showDismissControl);
	}
}
