namespace SecurityService.Update;

internal static class Extensions
{
    /// <summary>
    /// No user SID: registry keys the updater opens are read machine-wide. Also passed as the
    /// (empty) message of the updater's exception logs.
    /// </summary>
    public const string BN = null;
}
