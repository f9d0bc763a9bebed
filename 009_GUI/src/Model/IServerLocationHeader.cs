/*
 * Extends IServerLocationWrapper with read-only header text and a settable ShowInList flag.
 */
using Ipc.Protos.Vpn;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public interface IServerLocationHeader : IServerLocationWrapper
    {
        ITranslatable HeaderText { get; }
        bool ShowInList { get; set; }
    }
}
