/*
 * Wraps a single ServerLocation as a list entry, taking its sort key from the server and building
 * a country-and-city label on demand. InvalidateLocale notifies the label change first and then
 * asks the server to refresh its own text.
 */
using System.ComponentModel;
using System.Diagnostics;
using Ipc.Protos.Vpn;
using PropertyChanged;
using Utilizr.Globalisation;

namespace GUI.Model
{
    [DebuggerDisplay("Server={Server.Id}")]
    [AddINotifyPropertyChangedInterface]
    public class ServerLocationWrapperInstance : IServerLocationInstance, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public ServerLocation Server { get; }

        /// <summary>
        /// With no city the label is just the country, for example 'France'. With country France
        /// and city Paris, '{0} - {1}' formats to 'France - Paris'. The label is rebuilt on every
        /// read.
        /// </summary>
        public ITranslatable StateChangingText => string.IsNullOrEmpty(Server.City)
            ? Server.Country.WrapAsTranslatable()
            : L._I("{0} - {1}", () => L.Args(Server.Country, Server.City));

        public string AscSortValue => Server.SortAscValue;
        public bool IsUpdatingFavouriteState { get; set; }
        public bool IsEnabled { get; } = true;

        public ServerLocationWrapperInstance(ServerLocation server)
        {
            Server = server;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(StateChangingText));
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
