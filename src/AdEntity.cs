using System.Collections.Generic;

/// <summary>
/// One ad slot entry from the ad server, with its backups, its B group and tracking URLs.
/// </summary>
public class AdEntity
{
    public string slotName;
    public string actionName;
    public string adPlatform;
    public string codeId;
    public string reqId;
    public string codeGroup;
    public int codePrice;
    public List<AdEntity> backups;
    public AdEntity bgroup;
    public List<string> pullsucc_tracking;
    public List<string> pullfail_tracking;
    public List<string> imp_tracking;
    public List<string> showfail_tracking;
    public List<string> playcomplete_trackings;
    public List<string> clk_tracking;
}
