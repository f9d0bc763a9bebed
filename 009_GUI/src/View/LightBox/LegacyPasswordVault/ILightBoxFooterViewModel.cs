/*
 * Footer bindings for a lightbox: a primary button and an optional secondary one, each with
 * translatable text and a command, plus an enabled flag and a destructive-style flag.
 */
using System.Windows.Input;
using Utilizr.Globalisation;

namespace GUI.View.LightBox.LegacyPasswordVault;

public interface ILightBoxFooterViewModel
{
    bool IsDestructiveLightBoxButton { get; }

    ITranslatable LightBoxButtonText { get; }

    ICommand LightBoxButtonCommand { get; }

    bool LightBoxButtonsEnabled { get; }

    bool ShowLightBoxSecondaryButton { get; }

    ITranslatable LightBoxSecondaryButtonText { get; }

    ICommand LightBoxSecondaryButtonCommand { get; }
}
