/*
 * Represents the 'Fastest server' entry in a server location list. It wraps one ServerLocation but
 * shows fixed text in place of the server's name. A locale refresh first notifies this entry's own
 * text and then goes on to the wrapped server.
 */
using System.ComponentModel;
using Ipc.Protos.Vpn;
using Utilizr.Globalisation;

namespace GUI.Model
{
    [System.Diagnostics.DebuggerDisplay("Server={Server.Id}")]
    public class ServerLocationWrapperFastest : IServerLocationInstance
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ServerLocation Server { get; }

        public ITranslatable Text { get; } = L._I("Fastest server");
        /// <summary>
        /// Prefixing a space puts this entry ahead of any server whose name starts with a letter or
        /// digit when values are sorted ascending by ordinal comparison.
        /// </summary>
        public string AscSortValue => " " + Server.DisplayName.Translation;
        public ITranslatable StateChangingText { get; } = L._I("Fastest server");
        public bool IsUpdatingFavouriteState { get; set; }
        public bool IsEnabled { get; } = true;

        public ServerLocationWrapperFastest(ServerLocation server)
        {
            Server = server;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Text), nameof(StateChangingText));
            Server.InvalidateLocale();
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
