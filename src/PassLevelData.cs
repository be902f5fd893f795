/// <summary>
/// Reply to passing a level: the uuid of the pending pass packet.
/// </summary>
public class PassLevelData
{
    public string uuid;

    /// <summary>
    /// Reply to claiming a packet: the coupons given and the new balance.
    /// </summary>
    public class Receive
    {
        public int cash;
        public long balance;
    }
}
