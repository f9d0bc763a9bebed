/*
 * Describes an optional inbox message banner: a visibility flag, an icon, translatable text, and a
 * button's label and command.
 */
using System.Windows.Input;
using Utilizr.Globalisation;

namespace GUI.View.Inbox.Messages;

public interface IInboxMessageBanner
{
    bool ShowBanner { get; }
    string BannerIcon { get; }
    ITranslatable BannerText { get; }
    ITranslatable BannerButtonText { get; }
    ICommand BannerCommand { get; }
}
