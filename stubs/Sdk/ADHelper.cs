// Stand-in for the project's ad SDK wrapper (Tencent ads): the ad service is not rebuilt.
/// <summary>
/// TGInit starts the ad SDK; here there is nothing to start.
/// </summary>
public static class ADHelper
{
    public static void TGInit()
    {
    }
}
