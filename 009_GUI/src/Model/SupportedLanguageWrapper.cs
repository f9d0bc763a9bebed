/*
 * Wraps a SupportedLanguage so that it can be bound in a WPF list and read by a narrator. The
 * static factory copies the name, native name and IETF tag of each source language into a new
 * wrapper. The narrator state is the language's native name, and the narrator description is a
 * fixed translatable text.
 */
using System.Collections.Generic;
using System.Linq;
using Utilizr;
using Ipc.Protos.SSApp;
using Ipc.Protos.Vpn;
using Utilizr.Logging;
using Utilizr.Globalisation;
using Utilizr.Info;
using System.Security.Principal;
using System.Windows;
using System.ComponentModel;
using Ipc.Protos.Browser;
using Ipc.Protos;
using Ipc;
using GUI.Util;
using System.Windows.Controls;
using System.Security.Cryptography;

namespace GUI.Model
{
    public class SupportedLanguageWrapper : SupportedLanguage, INarrattable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable NarratorItemDescription
        {
            get => _narratorItemDescription;
            set
            {
                if (Equals(_narratorItemDescription, value))
                    return;
                _narratorItemDescription = value;
                OnPropertyChanged(nameof(NarratorItemDescription));
            }
        }
        /// <summary>
        /// Default narrator description; the setter notifies only when a different value is
        /// assigned.
        /// </summary>
        private ITranslatable _narratorItemDescription = "The language option:".L();

        public SupportedLanguageWrapper(string name, string nativeName, string ietfLanguageTag) : base(name, nativeName, ietfLanguageTag)
        {

        }

        public void InvalidateLocale()
        {
            // Raises a change under the name NarratorItemState so that bindings refresh the
            // narrator text after a locale switch.
            OnPropertyChanged(nameof(NarratorItemState));
        }

        public string NarratorItemState()
        {
            return NativeName;
        }

        public override string ToString()
        {
            // Returns an empty string, so rendering that relies on ToString shows nothing, and
            // visible text has to come from bound members.
            return string.Empty;
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Select is lazy, so new wrappers are created each time the result is enumerated, and two
        /// enumerations give separate instances.
        /// </summary>
        public static IEnumerable<SupportedLanguageWrapper> FromSupportedLanguageCollection(ICollection<SupportedLanguage> supportedLanguages) => supportedLanguages.Select(s => new SupportedLanguageWrapper(s.Name, s.NativeName, s.IetfLanguageTag));
    }
}
