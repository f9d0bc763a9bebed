/*
 * Declares a contract with a settable translatable description and a method that returns the state
 * as a string.
 */
using Utilizr.Globalisation;

namespace GUI.Model
{
    public interface INarrattable
    {
        ITranslatable NarratorItemDescription { get; set; }
        string NarratorItemState();
    }
}
