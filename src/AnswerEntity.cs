/// <summary>
/// Holds the server's verdict on one submitted answer, plus the secretOrder string that answerRight
/// hands to the grid's reward call.
/// </summary>
public class AnswerEntity{
	public bool correct;
	public string secretOrder;
}
