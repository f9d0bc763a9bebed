using Ipc.Protos.Vpn;

namespace GUI.Model
{
    /// <summary>
    /// Pairs a transport protocol with its translatable label so a list can bind both the value and
    /// its localized text.
    /// </summary>
    public class TransportLayerProtocolWrapper
    {
        public TransportLayerProtocol Protocol { get; }
        public Utilizr.Globalisation.ITranslatable Translatable { get; }
        /// <summary>
        /// Read on every access, so a locale change shows without rebuilding the wrapper.
        /// </summary>
        public string Translation => Translatable.Translation;

        public TransportLayerProtocolWrapper(TransportLayerProtocol protocol, Utilizr.Globalisation.ITranslatable translatable)
        {
            Protocol = protocol;
            Translatable = translatable;
        }
    }
}
