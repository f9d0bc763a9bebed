/*
 * Holds fixed display data for one additional licence entry: a translatable name and description,
 * an icon string, a URL and a tracking source name. None of the values can change after
 * construction. InvalidateLocale only tells bound views to re-read Name and Description, so they
 * pick up new translations after a language switch.
 */
using System.ComponentModel;
using GUI.Util;
using Utilizr.Globalisation;

namespace GUI.Model
{
    public class AdditionalLicenceInfo : INotifyPropertyChanged
    {
     public ITranslatable Name { get;}
     public ITranslatable Description { get;}
     public string Icon { get;}
        public SS_URL Url { get;}
     public string AnalyticsTrackingSourceName { get;}

        public event PropertyChangedEventHandler PropertyChanged;

        public AdditionalLicenceInfo(ITranslatable name, ITranslatable description, string icon, SS_URL url, string analyticsTrackingSourceName)
        {
            Name = name;
            Description = description;
            Icon = icon;
            Url = url;
            AnalyticsTrackingSourceName = analyticsTrackingSourceName;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Name), nameof(Description));
        }

        /// <summary>
        /// Raises one PropertyChanged event per name, in the order given. When nothing is
        /// subscribed, the null-conditional call does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var item in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(item));
            }
        }
    }
}
