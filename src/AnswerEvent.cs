/*
 * Runs a two-choice quiz round. It fetches a question, shows its two answers and picture, posts
 * the player's pick, and colours the chosen button by the verdict. The isAnswer flag locks both
 * buttons from the first tap until a new question arrives or recover() clears it. A right answer
 * asks the grid for a reward and fetches the next question one second later. A wrong answer or a
 * failed post opens the fail dialog, whose handlers call recover() or getQueastion().
 */
using System.Security.Policy;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System.Collections;

public class AnswerEvent : MonoBehaviour
{
	public Button m_btn_answer_one;
	public Button m_btn_answer_two;
	public Text m_btn_answer_tv_one;
	public Text m_btn_answer_tv_two;
	public Image m_img_answer;
	public Text m_answer_number;
	public Text m_answer_right_number;
	public Sprite[] btnBgSpriteArray;
	/// <summary>
	/// Stays null until the first fetch succeeds, so both click handlers ignore taps before then.
	/// </summary>
	private QueastionEntity questionEntity;
	private bool isAnswer = false;
	private void Awake ()
	{
				getQueastion ();
				m_btn_answer_one.GetComponent<Button> ().onClick.AddListener (delegate() {
						if (questionEntity != null && !isAnswer) {
								isAnswer = true;
								answer (1, questionEntity.answerList [0], questionEntity.questionId + "");
						}
				});
				m_btn_answer_two.GetComponent<Button> ().onClick.AddListener (delegate() {
						// The extra count check keeps answerList[1] from being read when the
						// question came with only one answer.
						if (questionEntity != null && !isAnswer && questionEntity.answerList.Count > 1) {
								isAnswer = true;
								answer (2, questionEntity.answerList [1], questionEntity.questionId + "");
						}
				});
		
		}

		
		public void getQueastion ()
	{
		// Sprite 0 is the neutral background; answerRight switches the chosen button to sprite 2
		// and answerError to sprite 3, so each fetch resets both colours.
		m_btn_answer_one.GetComponent<Image> ().sprite = btnBgSpriteArray [0];
		m_btn_answer_two.GetComponent<Image> ().sprite = btnBgSpriteArray [0];
		Debug.unityLogger.Log ("AnswerEvent", "请求题目列表");
				HttpTool.Instance._Get<QueastionEntity> (NetConfig.URL_QUESTION, null, delegate(QueastionEntity result) {
						// The lock is released only when a new question arrives; a failed fetch
						// keeps it and asks again a second later.
						isAnswer = false;
						questionEntity = result;
						Debug.unityLogger.Log ("AnswerEvent", result.answerList.Count);
						// With fewer than two answers the labels keep the previous question's
						// text, while the level and score lines below still update.
						if (!(result.answerList.Count < 2)) {
								Debug.unityLogger.Log ("AnswerEvent", result.answerList [0] ?? "");
								m_btn_answer_tv_one.text = result.answerList [0];
								m_btn_answer_tv_two.text = result.answerList [1];
						}
						m_answer_number.text = "第" + result.questionNo + "关";
						m_answer_right_number.text = "已答对" + result.correctNumber + "题";
						StartCoroutine (loadImg (result.imgURL));
				}, delegate(string code, string mes) {
						Debug.unityLogger.Log ("AnswerEvent", code + "  " + mes);
						StartCoroutine (nextQuestion ());
				});
		
		}
		
		IEnumerator loadImg (string url)
	{
				WWW www = new WWW (url);
				yield return www;
				// Only a successful download replaces the picture; on an error the previous
				// question's image stays visible.
				if (www != null && string.IsNullOrEmpty (www.error)) {
						Texture2D texture = www.texture;
						Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f));
						m_img_answer.GetComponent<Image> ().sprite = sprite;
				}
				www.Dispose ();
		}
		
		/// <summary>
		/// Position 1 colours the first button; any other value colours the second. The question id
		/// is sent as a string, built at the call sites.
		/// </summary>
		public void answer (int position, string answer, string questionId)
	{
				Dictionary<string,object> map = new Dictionary<string, object> ();
				map.Add ("answer", answer);
				map.Add ("questionId", questionId);
				HttpTool.Instance._Post<AnswerEntity> (NetConfig.URL_ANSWER, map, delegate(AnswerEntity result) {
						Debug.unityLogger.Log ("AnswerEvent", "回答题目：" + result.correct);
						if (result.correct == true) {
								answerRight (position, result);
						} else {
								Debug.unityLogger.Log ("AnswerEvent", "回答题目： false  dddd");
								answerError (position);
				
				
						}
			
				
				}, delegate(string code, string mes) {
						Debug.unityLogger.Log ("AnswerEvent", "回答题目： error");
						// A failed request is handled exactly like a wrong answer, so the player
						// sees the fail dialog either way.
						answerError (position);
			
				});
		
		
		}
		
		
		void
		answerRight (int position, AnswerEntity result)
	{
		if (position == 1) {
			m_btn_answer_one.GetComponent<Image> ().sprite = btnBgSpriteArray [2];
		} else {
			m_btn_answer_two.GetComponent<Image> ().sprite = btnBgSpriteArray [2];
		}
		// The next question is requested a second later, so the green highlight stays until then.
		GameObject.Find ("grid").GetComponent<Grid> ().getPassLevelReward (result.secretOrder);
		StartCoroutine (nextQuestion ());
		}
		
		/// <summary>
		/// Started by answerRight and by a failed fetch: fetches the next question after one second.
		/// </summary>
		IEnumerator nextQuestion ()
	{
				yield return new WaitForSeconds (1);
				getQueastion ();
		}
		
		void
		answerError (int position)
	{
		if (position == 1) {
			m_btn_answer_one.GetComponent<Image> ().sprite = btnBgSpriteArray [3];
		} else {
			m_btn_answer_two.GetComponent<Image> ().sprite = btnBgSpriteArray [3];
		}
		// isAnswer stays true here, so both buttons remain locked until the fail dialog calls
		// recover() or getQueastion().
		GameObject.Find ("dialog").GetComponent<DialogControl> ().showAnswerFial (true);
	}

/// <summary>
/// Clears the lock without fetching, so the player can answer the same question again.
/// </summary>
public void recover(){
		isAnswer = false;
	}
}
