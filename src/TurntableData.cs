using System.Collections.Generic;

/// <summary>
/// Lucky wheel configuration: draws left and the prizes in wheel order.
/// </summary>
public class TurntableData
{
    public int lotteryNum;
    public List<Turntable> turntables;

    public class Turntable
    {
        public int id;
        public int awardNum;
        public long balance;
    }
}
