// Stand-in for the project's ad SDK wrapper (Tencent ads): the ad service is not rebuilt.
/// <summary>
/// TGInit starts the ad SDK; here it only notes that it was called.
/// </summary>
public static class ADHelper
{
    /// <summary>
    /// Stand-in only: true once TGInit was called.
    /// </summary>
    public static bool initialized;

    public static void TGInit()
    {
        initialized = true;
    }
}
