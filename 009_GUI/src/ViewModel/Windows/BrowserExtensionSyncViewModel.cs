/*
 * Backs a prompt that offers to sync browser extensions; its message differs for paid and unpaid
 * accounts. Sync sets WasActioned to true, opens the extension-sync page through a website login
 * with analytics tags, then closes the window. Decline sets WasActioned to false and closes.
 * Escape closes without touching WasActioned. The locale subscription made in the constructor
 * lasts until Dispose is called.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using GUI.Util;
using GUI.Windows;

namespace GUI.ViewModel.Windows;

public class BrowserExtensionSyncViewModel : ParentViewModel, IDisposable
{
  #region props and fields

  private readonly BrowserExtensionSyncWindow _window;

  /// <summary>
  /// Recomputed on every read, so a locale notification also picks up the account's current paid
  /// state.
  /// </summary>
  public ITranslatable Message => ServiceState.Account.IsPaid
    ? L._I(24171)
    : L._I(20758);
  public ITranslatable Header { get; } = L._I(4379);
  public ITranslatable ButtonSyncText { get; } = L._I(23489);

  public ITranslatable ButtonNoThanksText { get; } = L._I(21861);
  /// <summary>
  /// Shared analytics view name, also sent with the sync button event.
  /// </summary>
  public static string AnalyticsViewName { get; } = "browserExtensionSyncWindow";

  private bool _wasActioned;

  public bool WasActioned
  {
    get => _wasActioned;
    set
    {
      if(_wasActioned == value)
      {
        return;
      }

      _wasActioned = value;
      OnPropertyChanged(nameof(WasActioned));
    }
  }

  #endregion

  #region commands

  public ICommand SyncCommand { get; }

  public ICommand DeclineCommand { get; }

  #endregion

  public BrowserExtensionSyncViewModel(BrowserExtensionSyncWindow syncWindow)
  {
    _window = syncWindow;
    SyncCommand = new RelayCommand(SyncBrowserExtensions);
    DeclineCommand = new RelayCommand(Decline);
    L.LocaleChanged += InvalidateLocale;
    EscapeKeyBehaviour.SetEnableEscapeKey(syncWindow, true);
    EscapeKeyBehaviour.SetEscapeKeyAction(syncWindow, _ => syncWindow.Close());
  }

  private void InvalidateLocale(object sender, EventArgs e)
  {
    OnPropertyChanged(nameof(Header), nameof(ButtonSyncText), nameof(ButtonNoThanksText), nameof(Message));
  }

  private void SyncBrowserExtensions(object parameter)
  {
    WasActioned = true;
    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(
        true,
        SS_URL.SYNC_EXTENSIONS,
        AnalyticsViewName,
        "button-sync"), origin: SS_URL_ORIGIN.EXTENSION_SYNC_WINDOW);

    _window.Close();

  }

  private void Decline(object obj)
  {
    WasActioned = false;
    _window.Close();
  }

  public void Dispose()
  {
    L.LocaleChanged -= InvalidateLocale;
  }
}
