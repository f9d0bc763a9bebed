/*
 * Declares a contract that exposes a read-only translatable status text.
 */
using Utilizr.Globalisation;

namespace GUI.Controls
{
    public interface IConfirmationTick
    {
        ITranslatable StatusTextSent { get; }
    }
}
