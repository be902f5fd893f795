/// <summary>
/// Reward for the online packet.
/// </summary>
public class OnlineRedPacketData
{
    public int cash;
    public long balance;
}
