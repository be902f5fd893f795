/*
 * Shows the wallet dialog. Each enable fetches the balance and withdrawal options and rebuilds one
 * item per option, with the first one preselected. When cash is at least 0.30, it pulses the
 * withdraw button and blinks a guide hand. Withdrawing first checks login status and runs WeChat
 * login if needed, then posts selectId. On success it refreshes the wallet and flies the dialog
 * shut. selectId is copied into each item, and updateItem redraws the items from the cached
 * mMyWalletData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MyWalletControl : MonoBehaviour {
	public Text redPaperNumber;
	public Text moneyNumber;
	public GameObject item,bg;
	public MyWalletData mMyWalletData;
	public int selectId;
	public bool isNewUser=false;
	public Image withdrawButton;

	public Image guideHand;
	public Sprite[] guideHands;
	/// <summary>
	/// Created in Start, so it is null during the first OnEnable, which Unity calls before Start;
	/// every use is therefore null-checked.
	/// </summary>
	Tweener tweener;
	public GameObject targetObj;
	Vector3 mDefaultPos;

	void Start(){
		tweener=withdrawButton.gameObject.GetComponent<RectTransform> ().DOScale (new Vector3 (1.1f, 1.1f, 1.1f), 1).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
		mDefaultPos = transform.position;
	}

	void OnEnable(){
		getMyWalletData ();
		if (tweener!=null) {
			tweener.Pause ();
		}
	}

	public void getMyWalletData () {
		HttpTool.Instance._Get<MyWalletData> (NetConfig.URL_LIST_WD, null, delegate(MyWalletData result) {
			if (result != null) {
				redPaperNumber.text = result.userCount + "";
				moneyNumber.text = "约" + result.cash + "元";
				// The first option becomes the default selection on every fetch, replacing any
				// earlier choice.
				selectId = result.list [0].id;
				for (int i = 0; i < bg.transform.childCount; i++) {
					// Destroy only takes effect at the end of the frame, so childCount does not
					// shrink during this loop and every old item is removed.
					Destroy (bg.transform.GetChild (i).gameObject);
				}
				for (int i = 0; i < result.list.Count; i++) {
					GameObject obj = Instantiate (item, bg.transform);
					obj.name = i + "";
					obj.GetComponent<MyWalletItemControl> ().selectId = selectId;
					obj.GetComponent<MyWalletItemControl> ().updateData (result.list [i]);
				}

				mMyWalletData = result;

				// The 0.30 threshold switches the pulse and the guide hand on or off together;
				// below it both stay paused or hidden.
				if (result.cash >= 0.30) {
					print ("DOPlay");
					if(tweener!=null){
						tweener.Play();
					}
					StartCoroutine ("showGuideHand");
					guideHand.gameObject.SetActive (true);

				} else {
					print ("DOPause");
					if (tweener!=null) {
						tweener.Pause ();
					}
					guideHand.gameObject.SetActive (false);
				}

			}
		}, delegate(string code, string mes) {
		});
	}

	/* 更新列表 */
	public void updateItem () {
		for (int i = 0; i < bg.transform.childCount; i++) {
			Destroy (bg.transform.GetChild (i).gameObject);
		}
		// Requires a successful fetch first, because it reads mMyWalletData. It passes the current
		// selectId so the items can redraw the selection.
		for (int i = 0; i < mMyWalletData.list.Count; i++) {
			GameObject obj = Instantiate (item, bg.transform);
			obj.name = i + "";
			obj.GetComponent<MyWalletItemControl> ().selectId = selectId;
			obj.GetComponent<MyWalletItemControl> ().updateData (mMyWalletData.list [i]);
		}
	}

	public void clickWithdrawDetails () {
		GameObject.Find ("music").GetComponent<MusicControl> ().playClickAudio ();
		GameObject.Find ("dialog").GetComponent<DialogControl> ().closeMyWallet ();
		GameObject.Find ("dialog").GetComponent<DialogControl> ().showWithdrawDetails ();
	}

	/* 判断是否可以提现 */
	public void isWxLogin () {
		EventUtils.OnEvent ("cash_click", "点击提现");
		GameObject.Find ("music").GetComponent<MusicControl> ().playClickAudio ();
		HttpTool.Instance._Get<MyWalletData> (NetConfig.URL_IS_WX_LOGIN, null, delegate(MyWalletData result) {
			if (result != null) {
				// Status 0 leads to the WeChat login page; after a successful login, home info is
				// reloaded and withdraw runs. Any other status goes straight to withdraw.
				if (result.status == 0) {
					/*跳转登陆*/
					WxLoginUtil.WxLogin.ShowWxLoginPage (delegate(bool wxLoginResult) {
						if (wxLoginResult) {
							GameObject.Find ("main").GetComponent<MainControl>().getHomeInfo(false,true);
							withdraw ();
							EventUtils.OnEvent ("user_login_success", "微信登录成功");
						}else{
							EventUtils.OnEvent ("user_login_success", "微信登录失败");
						}
					});
				} else {
					withdraw ();
				}
			}
		}, delegate(string code, string mes) {
			// When the server sends no message, the error code is shown as the toast instead.
			ToastPlugin.ToastHelper.ShowToast (string.IsNullOrEmpty (mes) ? code : mes, false);
		});
	}

	/* 请求提现 */
	public void withdraw () {
		Dictionary<string,object> paramterMap = new System.Collections.Generic.Dictionary<string,object> ();
		paramterMap.Add ("wdId", selectId);
		HttpTool.Instance._Post<MyWalletData> (NetConfig.URL_WD, paramterMap, delegate(MyWalletData result) {
			if (result != null) {
				// This event is logged for every successful withdrawal, not only a new user's
				// first one.
				EventUtils.OnEvent ("newUser_cashOut", "新用户完成引导提现");
				getMyWalletData ();
				close ();
				ToastPlugin.ToastHelper.ShowToast (result.reason, false);
			}
		}, delegate(string code, string mes) {
			ToastPlugin.ToastHelper.ShowToast (string.IsNullOrEmpty (mes) ? code : mes, false);
		});
	}

	/// <summary>
	/// Swaps between the two hand sprites every half second; the first swap, to sprite 1, comes
	/// after the first wait.
	/// </summary>
	IEnumerator showGuideHand () {
		bool status = true;
		while (true) {
			yield return new WaitForSeconds (0.5f);
			if (status) {
				guideHand.sprite = guideHands [1];
			} else {
				guideHand.sprite = guideHands [0];
			}
			status = !status;
		}
	}

	public void close(){

		// Over one second the dialog moves to targetObj while shrinking to 0.2. When the move
		// ends, the dialog is closed and restored.
		transform.DOMove (targetObj.transform.position, 1).SetEase(Ease.Linear).OnComplete(delegate{
			
			GameObject.Find ("dialog").GetComponent<DialogControl> ().closeMyWallet ();
			// mDefaultPos, taken in Start, puts the dialog back in its place for the next open.
			transform.position=mDefaultPos;
			// A zero-duration DOScale sets the scale back to 1 at once, so the next open starts at
			// full size.
			transform.DOScale(1,0).SetAutoKill();
		});
		
		transform.DOScale (0.2f, 1).SetEase(Ease.Linear);
		
	}


}
