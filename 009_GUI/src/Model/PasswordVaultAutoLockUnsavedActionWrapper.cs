/*
 * Wraps a password-vault auto-lock action value as a bindable, narratable list item. The value is
 * turned into localized text on each read of ActionText, which also serves as the narrator state.
 * Changing Action or calling InvalidateLocale raises change notifications so listeners re-read the
 * text.
 */
using System.ComponentModel;
using GUI.Locale;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;

namespace GUI.Model;

public class PasswordVaultAutoLockUnsavedActionWrapper : INotifyPropertyChanged, INarrattable
{
    private PasswordVaultAutoLockUnsavedAction _action;
    private ITranslatable? _narratorItemDescription;

    public event PropertyChangedEventHandler? PropertyChanged;

    public PasswordVaultAutoLockUnsavedAction Action
    {
        get => _action;
        set
        {
            if (_action == value)
            {
                return;
            }

            _action = value;
            // ActionText is computed from Action, so it has to be announced whenever Action
            // changes; setting the same value raises neither.
            OnPropertyChanged(nameof(ActionText), nameof(Action));
        }
    }

    /// <summary>
    /// Save and Discard get localized labels; any other enum value shows an empty text.
    /// </summary>
    public ITranslatable ActionText => Action switch
    {
        PasswordVaultAutoLockUnsavedAction.Save => L._I(LocaleText.Onboarding.DoNotLockYourAccountNSave),
        PasswordVaultAutoLockUnsavedAction.Discard => L._I(LocaleText.Onboarding.DoNotLockYourAccountNDontSave),
        _ => string.Empty.WrapAsTranslatable()
    };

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

    public PasswordVaultAutoLockUnsavedActionWrapper(PasswordVaultAutoLockUnsavedAction action)
    {
        Action = action;
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(nameof(ActionText));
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
        return ActionText.Translation;
    }

    /// <summary>
    /// Returns an empty string, so anything that falls back to ToString shows no text for this
    /// item.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
