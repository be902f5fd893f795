/*
 * Handles the two choices in the wrong-answer dialog. One plays a reward ad and, once it finishes,
 * closes the dialog and unlocks the same question. The other closes the dialog and loads a new
 * question at once.
 */
using UnityEngine;

public class AnswerFailEvent : MonoBehaviour {
		public void recover ()
	{
		// Everything in the callback runs only after the ad reports completion, so the answer
		// buttons stay locked while it plays.
		AdUtils.PlayRewardAd ("recover", delegate(AdEntity adEntity) {
			
			EventUtils.OnEvent("reward_levelsPacket", "激励视频_过关红包");
			EventUtils.OnEvent("reward_all", "激励视频_过关红包");
			GameObject.Find ("dialog").GetComponent<DialogControl> ().showAnswerFial (false);
			GameObject.Find ("answer").GetComponent<AnswerEvent> ().recover();
		}
		);
	}

	public void giveUp(){
		GameObject.Find("dialog").GetComponent<DialogControl>().showAnswerFial(false);
		GameObject.Find ("answer").GetComponent<AnswerEvent> ().getQueastion();
	}
}
