/// <summary>
/// One check-in day (status 0 later, 1 can be signed, 2 signed), and the signing reward.
/// </summary>
public class ClockInData
{
    public int status;
    public int cash;
    public long balance;
}
