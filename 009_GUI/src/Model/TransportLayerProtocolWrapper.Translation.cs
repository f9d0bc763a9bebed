using Ipc.Protos.Vpn;

namespace GUI.Model
{
    /// <summary>
    /// Pairs a transport protocol with its translatable label so a list can bind both the value and
    /// its localized text.
    /// </summary>
    public partial class TransportLayerProtocolWrapper
    {
        public Utilizr.Globalisation.ITranslatable Translatable => Description;
        /// <summary>
        /// Read on every access, so a locale change shows without rebuilding the wrapper.
        /// </summary>
        public string Translation => Translatable.Translation;
    }
}
