using System.Collections.Generic;

/// <summary>
/// The ad cache: one loaded entry per slot name, and per group A or B for the video kinds.
/// </summary>
public class ZXADConfig
{
    private static readonly ZXADConfig instance = new ZXADConfig();
    private readonly Dictionary<string, AdEntity> cache = new Dictionary<string, AdEntity>();

    public static ZXADConfig Instance
    {
        get { return instance; }
    }

    public void SetAdCache(string slotName, AdEntity entity, string group = "")
    {
        cache[slotName + "|" + group] = entity;
    }

    public AdEntity GetAdCache(string slotName, string group = "")
    {
        AdEntity entity;
        return cache.TryGetValue(slotName + "|" + group, out entity) ? entity : null;
    }

    public void RemoveAdCache(string slotName, string group = "")
    {
        cache.Remove(slotName + "|" + group);
    }
}
