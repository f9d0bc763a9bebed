using Ipc.Protos.SSApp;

namespace SecurityService.Update;

/// <summary>
/// Maps the user's release channel to the release stream name the versions API keys its items by.
/// </summary>
public static class ReleaseChannelEx
{
    /// <summary>
    /// The beta channel gets the beta stream; every other channel gets live.
    /// </summary>
    public static string ToReleaseStream(this ReleaseChannel releaseChannel)
        => releaseChannel == ReleaseChannel.Beta ? UpdateManager.RELEASE_BETA : UpdateManager.RELEASE_LIVE;
}
