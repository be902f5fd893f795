/// <summary>
/// Reward for a task or an achievement.
/// </summary>
public class ReceiveTaskRewardData
{
    public int coins;
    public long balance;
}
