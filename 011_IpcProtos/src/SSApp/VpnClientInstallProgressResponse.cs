namespace Ipc.Protos.SSApp
{
    public sealed partial class VpnClientInstallProgressResponse
    {
        /// <summary>
        /// this() runs the parameterless constructor first, so its set-up happens before Changed is
        /// assigned.
        /// </summary>
        public VpnClientInstallProgressResponse(VpnClientInstallProgressChanged changed) : this()
        {
            Changed = changed;
        }
    }
}
