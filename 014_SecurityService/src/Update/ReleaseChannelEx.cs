using Ipc.Protos.SSApp;

namespace SecurityService.Update;

/// <summary>
/// Maps the user's release channel to the release stream name the versions API keys its items by.
/// </summary>
public static class ReleaseChannelEx
{
    /// <summary>
    /// Beta, internal, ppi and dev channels get their own stream; every other channel gets live.
    /// </summary>
    public static string ToReleaseStream(this ReleaseChannel releaseChannel)
    {
        string name = releaseChannel.ToString().ToUpperInvariant();
        if (name.Contains("BETA"))
            return UpdateManager.RELEASE_BETA;
        if (name.Contains("INTERNAL"))
            return UpdateManager.RELEASE_INTERNAL;
        if (name.Contains("PPI"))
            return UpdateManager.RELEASE_PPI;
        if (name.Contains("DEV"))
            return UpdateManager.RELEASE_DEV;
        return UpdateManager.RELEASE_LIVE;
    }
}
