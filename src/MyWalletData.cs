using System.Collections.Generic;

/// <summary>
/// Wallet data: coupons, cash and withdraw options; the login check and the withdrawal answer
/// with status and reason.
/// </summary>
public class MyWalletData
{
    public int userCount;
    public double cash;
    public List<Withdraw> list;
    public int status;
    public string reason;

    public class Withdraw
    {
        public int id;
        public string cashStr;
        public string unit;
        public string text;
    }
}
