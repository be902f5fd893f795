/// <summary>
/// An ad platform and the app id to initialise it with.
/// </summary>
public class AdIdConfig
{
    public string adPlatform;
    public string codeAppId;
}
