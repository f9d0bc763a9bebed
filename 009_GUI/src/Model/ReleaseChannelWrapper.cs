/*
 * Wraps a release channel as a bindable, narratable option with a localized name fixed at
 * construction. The same name serves as the narrator description and, translated, as the narrator
 * state; InvalidateLocale asks listeners to re-read it.
 */
using System.ComponentModel;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using static GUI.Locale.LocaleText;

namespace GUI.Model;

public class ReleaseChannelWrapper : INotifyPropertyChanged, INarrattable
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public ReleaseChannel Channel { get; }
    public ITranslatable FriendlyName { get; }

    public ITranslatable? NarratorItemDescription
    {
        // The description read back is always the friendly name.
        get => FriendlyName;
        set
        {
            if (Equals(NarratorItemDescription, value))
            {
                return;
            }
            OnPropertyChanged(nameof(NarratorItemDescription));
        }
    }

    public ReleaseChannelWrapper(ReleaseChannel channel)
    {
        Channel = channel;
        // Only Stable maps to the stable label; every other channel value is labelled Beta.
        FriendlyName = channel == ReleaseChannel.Stable ? L._I(Onboarding.Stable) : L._I(Onboarding.Beta);
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(nameof(FriendlyName));
    }

    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public string? NarratorItemState()
    {
        return FriendlyName.Translation;
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
