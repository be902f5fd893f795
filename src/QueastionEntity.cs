using System.Collections.Generic;

/// <summary>
/// Question payload fetched by AnswerEvent, which uses its id, picture, first two answers and
/// progress counters.
/// </summary>
public class QueastionEntity{
	public int questionId;
	public string imgURL;
	public List<string> answerList;
	public int questionNo;
	public int correctNumber;
	public int continuousCorrectNum;
	public int continuousCorrectPer;
	public string correctAnswer;
	public string correctRewardText;
}
