using System.Collections.Generic;

/// <summary>
/// Home screen data from the picture info request: balances, progress, the current puzzle and
/// the ad switches.
/// </summary>
public class HomeData
{
    public double cash;
    public long balance;
    public int piggyBank;
    public int isFirst;
    public int currentProgress;
    public int totalProgress;
    public int redPackNum;
    public List<RedPack> redPacks;
    public int orcountdown;
    public int redNeed;
    public bool newUser;
    public List<int> switchList;
    public int appStartDialogType;
    public int intervals;
    public string headImage;
    public string nickName;
    public long uid;
    public Game game;

    public class Game
    {
        public int type;
        public int passage;
        public string mainImageUrl;
        public List<SubPicture> subPictures;
    }

    public class SubPicture
    {
        public string imageUrl;
        public int direction;
    }

    public class RedPack
    {
        public string uuid;
    }
}
