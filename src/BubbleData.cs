/// <summary>
/// One home bubble: its coins and the seconds until it can be claimed; the claim's reward.
/// </summary>
public class BubbleData
{
    public int id;
    public int coins;
    public int countDownSecond;
    public int cash;
    public long balance;
}
