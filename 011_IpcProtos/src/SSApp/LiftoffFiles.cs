namespace Ipc.Protos.SSApp
{
    /// <summary>
    /// Icons of the add-on products, as paths relative to the app folder.
    /// </summary>
    internal static class LiftoffFiles
    {
        public const string VPNIconPath = "Assets/Liftoff/vpn.svg";
        public const string AdblockIconPath = "Assets/Liftoff/adblock.svg";
        public const string IdIconPath = "Assets/Liftoff/id.svg";
        public const string CleanerIconPath = "Assets/Liftoff/cleaner.svg";
        public const string ShieldIconPath = "Assets/Liftoff/shield.svg";
    }
}
