/*
 * Extends IServerLocationWrapper with a ServerLocation, translatable state-changing text, and a
 * settable IsUpdatingFavouriteState flag.
 */
using Ipc.Protos.Vpn;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public interface IServerLocationInstance : IServerLocationWrapper
    {
        ServerLocation Server { get; }
        ITranslatable StateChangingText { get; }
        bool IsUpdatingFavouriteState { get; set; }
    }
}
