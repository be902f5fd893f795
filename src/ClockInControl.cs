/*
 * Drives the daily check-in dialog. Each time it is shown, it fetches the sign-in list, sets each
 * day's slot by status, and pulses the sign button while a day can still be claimed. The top close
 * control appears two seconds later. sign() only acts once the list has shown a status-1 day; it
 * then closes this dialog and opens the pass-level dialog with title 3 and button 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class ClockInControl : MonoBehaviour
{

	public Image sign_button;
	public Image dismiss;
	public Image[] selectArray;
	public Image[] shadeArray;
	public Image[] tagArray;
	public Sprite[] buttonArray;
	/// <summary>
	/// True means no day is open to claim. It starts true and is reset at each fetch, so sign()
	/// does nothing until a list with a status-1 entry has arrived.
	/// </summary>
	bool isTodaySign = true;
		Coroutine showDismissControl;
		//弹窗后开启协程执行一次
		void OnEnable ()
	{
			getClockInList ();

			dismiss.gameObject.SetActive(false);
			showDismissControl = StartCoroutine (showDismiss ());

		if (MainControl.isBannerOpen) {
			//展示banner广告
			AdManager.Instance.ShowCacheBannerAd ("banner", "clock_in");	
			AdManager.Instance.LoadCacheBannerAd ("banner");
		}
					
		}

		public void getClockInList ()
	{
		isTodaySign = true;
		HttpTool.Instance._Get<List<ClockInData>> (NetConfig.URL_SIGN_LIST, null, delegate(List<ClockInData> result) {
			
			if (result != null) {
				// Slot i is matched to list entry i by position, so the three image arrays must be
				// at least as long as the list.
				for (int i = 0; i < result.Count; i++) {
					// Status 0 shows a plain slot, 1 marks the claimable day and enables signing,
					// and 2 adds the shade and tag of a claimed day. Any other status leaves that
					// slot as it was.
					switch (result [i].status) {
					case 0:
						shadeArray [i].gameObject.SetActive (false);
						tagArray [i].gameObject.SetActive (false);
						selectArray [i].gameObject.SetActive (false);
						break;
					case 1:
						shadeArray [i].gameObject.SetActive (false);
						tagArray [i].gameObject.SetActive (false);
						selectArray [i].gameObject.SetActive (true);
						isTodaySign = false;
						break;
					case 2:
						shadeArray [i].gameObject.SetActive (true);
						tagArray [i].gameObject.SetActive (true);
						selectArray [i].gameObject.SetActive (false);
						break;
					}
				}
				if (isTodaySign) {
					sign_button.sprite = buttonArray [1];
					// DOKill before the new DOScale stops a second endless pulse from stacking on
					// the first when the dialog is reopened.
					sign_button.gameObject.GetComponent<RectTransform> ().DOPause ();
				} else {
					sign_button.sprite = buttonArray [0];
					sign_button.gameObject.GetComponent<RectTransform> ().DOKill ();
					sign_button.gameObject.GetComponent<RectTransform> ().DOScale (new Vector3 (1.1f, 1.1f, 1.1f), 1).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
				}
			}
		}, delegate(string code, string mes) {
			
		});
		
	}

		public void sign ()
	{
				if (!isTodaySign) {
			EventUtils.OnEvent("signButton_click", "点击签到按钮");
						GameObject.Find ("music").GetComponent<MusicControl> ().playClickAudio ();
						GameObject.Find ("dialog").GetComponent<DialogControl> ().closeClockIn ();
						GameObject.Find ("dialog").GetComponent<DialogControl> ().showPassLevel (3, 1, false, false);
				}
		}

		
		IEnumerator showDismiss ()
	{
			yield return new WaitForSeconds(2);
			dismiss.gameObject.SetActive(true);
			StopCoroutine (showDismissControl);
		}
}
