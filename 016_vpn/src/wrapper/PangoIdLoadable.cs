using Utilizr.Util;

namespace vpn.wrapper
{
    /// <summary>
    /// The device id handed to the SDK, kept so it stays the same across runs.
    /// </summary>
    public class PangoIdLoadable : Loadable<PangoIdLoadable>
    {
        public string UniqueId { get; set; }

        /// <summary>
        /// 2 once the SDK data of an older id has been deleted or marked for deletion.
        /// </summary>
        public int Version { get; set; }
    }
}
