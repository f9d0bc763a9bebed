/*
 * Wraps a vault timeout in milliseconds as a bindable, narratable list item whose display and
 * narrator state are a duration text derived from that number. Setting the timeout or calling
 * InvalidateLocale notifies listeners that the text has to be recomputed.
 */
using System.ComponentModel;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;

namespace GUI.Model;

public class PasswordVaultTimeoutWrapper : INotifyPropertyChanged, INarrattable
{
    private long _vaultTimeoutMs;
    private ITranslatable? _narratorItemDescription;

    public event PropertyChangedEventHandler? PropertyChanged;

    public long VaultTimeoutMs
    {
        get => _vaultTimeoutMs;
        set
        {
            if (_vaultTimeoutMs == value)
            {
                return;
            }

            _vaultTimeoutMs = value;
            // VaultTimeoutText is derived from the milliseconds, so it is announced together with
            // the value; setting the same value raises neither.
            OnPropertyChanged(nameof(VaultTimeoutText), nameof(VaultTimeoutMs));
        }
    }

    public string? VaultTimeoutText  => VaultTimeoutMs.ToDurationFromMilliseconds();

    public ITranslatable? NarratorItemDescription
    {
        get => _narratorItemDescription;
        set
        {
            if (Equals(_narratorItemDescription, value))
            {
                return;
            }

            _narratorItemDescription = value;
            OnPropertyChanged(nameof(NarratorItemDescription));
        }
    }

    public PasswordVaultTimeoutWrapper(long timeoutMs)
    {
        VaultTimeoutMs = timeoutMs;
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(nameof(VaultTimeoutText));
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
        // A null duration text is narrated as an empty string.
        return VaultTimeoutText ?? string.Empty;
    }
    
    /// <summary>
    /// Returns an empty string, so ToString fallbacks show no text.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
