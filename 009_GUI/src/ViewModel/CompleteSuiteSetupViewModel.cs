/*
 * Backs the complete-setup screen, which lists the user's suite products and shows an
 * installed-of-available count. The product list is filtered once at construction from the suite
 * home view model, while the counts are read from SuiteState on every access. InvalidateProducts
 * refreshes the count bindings through the application dispatcher, and InvalidateLocale refreshes
 * the translated texts. The exit command reports true to the done callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GUI.Model;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel;

public class CompleteSuiteSetupViewModel : ParentViewModel
{
    public ITranslatable TitleText { get; } = L._I(Translation.Base.CompleteSetup_Title);

    public ITranslatable SubtitleText { get; } = L._I(Translation.Base.CompleteSetup_TitleMessage);

    public ITranslatable Message { get; } = L._I(Translation.Base.CompleteSetup_Message);

    public ITranslatable ExitCompleteSetupButtonText { get; } = L._I(Translation.Base.CompleteSetup_Finished);

    /// <summary>
    /// Formatted from the live counts. For example, 3 installed and 5 available fill the two
    /// arguments with 3 and 5.
    /// </summary>
    public ITranslatable InstalledText => L._I(Translation.Base.Suite_InstalledToAppInstalled, () => L.Args(Installed, Available));

    public ICommand ExitCompleteSetupCommand { get; }

    public int Installed => SuiteState.InstalledCount;

    public int Available => SuiteState.InstallableCount;

    public List<CompleteSetupSuiteItem> AllProducts { get; }

    public CompleteSuiteSetupViewModel(MainWindowViewModel mainWindowViewModel, Action<bool> doneCallback)
    {
        var suiteHomeViewModel = mainWindowViewModel.StoreViewModel.SuiteHomeFlyoutMenuViewModel.SuiteHomeViewModel;
        // Keeps products that are included in the user's suite, have not been dismissed and are
        // not in SuiteState.InstallingNotSupported. This class builds the list only here, so later
        // invalidation updates the counts but not the list.
        AllProducts = suiteHomeViewModel.AllProducts
                                        .Where(p => p is { IncludedInUsersSuite: true, HasBeenDismissed: false } && !SuiteState.InstallingNotSupported.Contains(p.Product))
                                        .ToList();

        // A null callback makes the command do nothing.
        ExitCompleteSetupCommand = new RelayCommand(_ => doneCallback?.Invoke(true));
    }

    public void InvalidateProducts()
    {
        // Marshalled to the UI dispatcher so that callers on other threads can request the
        // refresh.
        Application.Current.Dispatcher.SafeInvoke(() =>
                                                   {
                                                       OnPropertyChanged(nameof(Installed),
                                                                         nameof(Available),
                                                                         nameof(InstalledText));
                                                   }, DispatcherPriority.Normal);
    }

    public void InvalidateLocale()
    {
        OnPropertyChanged(nameof(TitleText), nameof(SubtitleText), nameof(Message), nameof(ExitCompleteSetupButtonText), nameof(InstalledText));
    }
}
