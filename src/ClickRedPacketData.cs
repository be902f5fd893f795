/// <summary>
/// Reply to a tap on the collect button: type 1 when the progress bar filled and paid cash.
/// </summary>
public class ClickRedPacketData
{
    public int type;
    public int cash;
}
