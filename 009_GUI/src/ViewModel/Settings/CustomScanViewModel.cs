/*
 * Edits one custom scan definition (scan paths, archive flag, file-type filter and detection
 * action) against the last saved copy, and saves it to the service over IPC. BeforeUiShown runs
 * Refresh, which takes the first saved scan from ServiceState as the baseline (LastSavedScan) and
 * a clone of it as the edit buffer (_newCustomScan), then ReloadScanInformation pushes the buffer
 * into the bound fields. Each setting setter, and every add or remove of a path, calls
 * UnsavedChangesCheck, which rebuilds the buffer from the UI state and sets the flyout's
 * HasUnsavedChanged flag when it differs from the baseline. That flag is shared state: it also
 * stops Refresh from overwriting edits and makes BeforeUiRemoved offer a save-or-discard light
 * box. SaveScan promotes the buffer to baseline on success, and CancelChanges rebuilds the buffer
 * from the baseline.
 */
using GUI.Model;
using GUI.Util;
using GUI.View.LightBox;
using GUI.ViewModel.Navigation;
using HelperClient;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using L = Utilizr.Globalisation.L;
using ParentViewModel = Utilizr.WPF.ParentViewModel;

namespace GUI.ViewModel.Settings;

using System.Collections.Immutable;

/// <summary>
/// TLDR:  ViewModel for the Custom Scan screen.
/// 
/// This is loaded after CustomScanFlyoutMenuViewModel. When this is loaded, it makes the CustomScanFlyoutMenuViewModel
/// start monitoring for unsaved changes in this.
/// </summary>
public class CustomScanViewModel : ParentViewModel
{
    private ObservableCollection<CustomScanLocation> _allPaths;
    private bool _includeArchives;
    private AvFileTypesToScanWrapper _selectedAvFileTypesToScan;
    private VirusDetectedActionWrapper _selectedVirusDetectedAction;
    private bool _isSaving;
    /// <summary>
    /// Baseline scan, as last loaded from preferences or last saved successfully; null when no scan
    /// has been created yet.
    /// </summary>
    private CustomScanDetails _lastSavedScan;
    /// <summary>
    /// Edit buffer that UnsavedChangesCheck rewrites from the UI state and SaveScan sends; kept as
    /// a separate object from _lastSavedScan so edits never touch the baseline.
    /// </summary>
    private CustomScanDetails _newCustomScan;
    private bool _showReturnButton;
    private bool _resetScrollToTop;
    private readonly MainWindowViewModel _mainWindowViewModel;

    /// <summary>
    /// This is the title which changes depending if there are created custom scans
    /// </summary>
    public ITranslatable Title => HasCreatedCustomScan ? L._I(ami.bol.gg()) : L._I(ami.bol.gG());
    /// <summary>
    /// True only when there is at least one path and every path is pending removal; for example,
    /// three paths with two marked gives false, so an empty list never shows as checked.
    /// </summary>
    public bool AllChecked
    {
        get => HasPaths
               && AllPaths?.All(p => p.IsRemovePending) == true;
        set
        {
            // Compares against the computed value, so setting true when all entries are already
            // marked does nothing.
            if (AllChecked == value)
            {
                return;
            }

            // Marks or unmarks every entry in one go, which is how the header checkbox selects all
            // paths for RemoveSelected.
            AllPaths?.ForEach(p => p.IsRemovePending = value);
            OnPropertyChanged(nameof(AllChecked));
        }
    }
    public bool AnyChecked => AllPaths?.Any(p => p.IsRemovePending) == true;
    public bool HasPaths => AllPaths?.Any() == true;
    /// <summary>
    /// Lets the view turn off path controls while a save is in flight, and while the list is empty.
    /// </summary>
    public bool HasPathsAndNotSaving => HasPaths && IsSaving == false;
    public ObservableCollection<CustomScanLocation> AllPaths
    {
        get => _allPaths;
        set
        {
            if (Equals(_allPaths, value))
            {
                return;
            }

            // The dependent flags read this collection, so each one is raised again after the
            // swap.
            _allPaths = value;
            OnPropertyChanged(nameof(AllChecked));
            OnPropertyChanged(nameof(AnyChecked));
            OnPropertyChanged(nameof(HasPaths));
            OnPropertyChanged(nameof(HasPathsAndNotSaving));
            OnPropertyChanged(nameof(AllPaths));
        }
    }
    public bool IncludeArchives
    {
        get => _includeArchives;
        set
        {
            if (_includeArchives == value)
            {
                return;
            }
            // The metric is sent before the field is updated, so the last argument still holds the
            // old value while the one before it holds the new value.
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), (value ? ami.bol.hF() : ami.bol.he()), ami.bol.aAe(), value ? ami.bol.GU() : ami.bol.Gt(), (_includeArchives ? ami.bol.GU() : ami.bol.Gt())));

            _includeArchives = value;
            OnPropertyChanged(nameof(ArchivesToggleNarration));
            OnPropertyChanged(nameof(IncludeArchives));
            // Called on every change, so the buffer and the unsaved flag stay in step with the
            // toggle.
            UnsavedChangesCheck();
        }
    }
    public ITranslatable ToggleState(bool state)
        => state ? L._I(ami.bol.gk()) : L._I(ami.bol.gK());
    /// <summary>
    /// Built from the archives label, a separator from ami.bol.c() and the current toggle state,
    /// and raised again by the IncludeArchives setter so it tracks the toggle.
    /// </summary>
    public string ArchivesToggleNarration
        => $"{ArchivesText.Translation}{ami.bol.c()}{ToggleState(IncludeArchives)}";
    public AvFileTypesToScanWrapper SelectedAvFileTypesToScan
    {
        get => _selectedAvFileTypesToScan;
        set
        {
            if (Equals(_selectedAvFileTypesToScan, value))
            {
                return;
            }
            // Interpolating a null wrapper yields an empty string, so the metric call does not
            // fail when there was no previous selection.
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAF(), ami.bol.aAf(), $"{value?.FileTypesToScan}".ToLowerInvariant(), $"{_selectedAvFileTypesToScan?.FileTypesToScan}".ToLowerInvariant()));

            _selectedAvFileTypesToScan = value;
            OnPropertyChanged(nameof(SelectedAvFileTypesToScan));
            UnsavedChangesCheck();
        }
    }
    /// <summary>
    /// One wrapper per defined AvFileTypesToScan value, built once in the constructor;
    /// ReloadScanInformation selects from this list by value.
    /// </summary>
    public List<AvFileTypesToScanWrapper> AvFileTypesToScanSource { get; }
    public VirusDetectedActionWrapper SelectedVirusDetectedAction
    {
        get => _selectedVirusDetectedAction;
        set
        {
            if (Equals(_selectedVirusDetectedAction, value))
            {
                return;
            }
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAF(), ami.bol.aAG(), $"{value?.Action}".ToLowerInvariant(), $"{_selectedVirusDetectedAction?.Action}".ToLowerInvariant()));

            _selectedVirusDetectedAction = value;
            OnPropertyChanged(nameof(SelectedVirusDetectedAction));
            UnsavedChangesCheck();
        }
    }
    public List<VirusDetectedActionWrapper> VirusDetectedActionSource { get; }
    public ICommand AddFolderCommand { get; }
    public ICommand AddFileCommand { get; }
    public ICommand RemoveCommand { get; }
    public ICommand CancelCommand { get; }
    public ICommand SaveCommand { get; }
    public ICommand ReturnToAntivirusScanCommand { get; }

    /// <summary>
    /// Raises HasPathsAndNotSaving as well, because that flag depends on this one.
    /// </summary>
    public bool IsSaving
    {
        get => _isSaving;
        set
        {
            if (_isSaving == value)
            {
                return;
            }
            _isSaving = value;
            OnPropertyChanged(nameof(HasPathsAndNotSaving));
            OnPropertyChanged(nameof(IsSaving));
        }
    }
    public bool HasCreatedCustomScan
        => LastSavedScan != null;
    /// <summary>
    /// The setter is private: only Refresh and a successful SaveScan change the baseline, and each
    /// change also raises Title and HasCreatedCustomScan, which are derived from it.
    /// </summary>
    public CustomScanDetails LastSavedScan
    {
        get => _lastSavedScan;
        private set
        {
            if (Equals(_lastSavedScan, value))
            {
                return;
            }
            _lastSavedScan = value;
            OnPropertyChanged(nameof(LastSavedScan));
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(HasCreatedCustomScan));
        }
    }
    /// <summary>
    /// When true, a successful save or a cancel also navigates back to the antivirus scan view;
    /// this class only ever clears it.
    /// </summary>
    public bool ShowReturnButton
    {
        get => _showReturnButton;
        set
        {
            if (_showReturnButton == value)
            {
                return;
            }
            _showReturnButton = value;
            OnPropertyChanged(nameof(ShowReturnButton));
        }
    }
    /// <summary>
    /// Set true on show and false on removal, so the next show changes the value again and raises a
    /// notification; the setter ignores assignments of the same value.
    /// </summary>
    public bool ResetScrollToTop
    {
        get => _resetScrollToTop;
        set
        {
            if (_resetScrollToTop == value)
            {
                return;
            }
            _resetScrollToTop = value;
            OnPropertyChanged(nameof(ResetScrollToTop));
        }
    }
    public CustomScanFlyoutMenuViewModel FlyoutMenuViewModel { get; }
    public ITranslatable BannerText { get; } = L._I(ami.bol.go(), () => L.Args(Brand.Config.Instance.BrandDisplayName));
    public ITranslatable SelectionTitle { get; } = L._I(ami.bol.gP());
    public ITranslatable PathColumnHeader { get; } = L._I(ami.bol.gp());
    public ITranslatable AddFoldersButtonText { get; } = L._I(ami.bol.gQ());
    public ITranslatable AddFilesButtonText { get; } = L._I(ami.bol.gq());
    public ITranslatable RemoveButtonText { get; } = L._I(ami.bol.gR());
    public ITranslatable FileAndFolderOptionsTitle { get; } = L._I(ami.bol.gr());
    public ITranslatable FileTypesText { get; } = L._I(ami.bol.gS());
    public ITranslatable ArchivesText { get; } = L._I(ami.bol.gs());
    public ITranslatable DetectionTitle { get; } = L._I(ami.bol.gT());
    public ITranslatable VirusDetectedText { get; } = L._I(ami.bol.gt());
    public ITranslatable CancelButtonText { get; } = L._I(ami.bol.aI());
    public ITranslatable SaveButtonText { get; } = L._I(ami.bol.gU());


    public CustomScanViewModel(MainWindowViewModel mainWindowViewModel, CustomScanFlyoutMenuViewModel customScanFlyoutMenuViewModel)
    {
        _mainWindowViewModel = mainWindowViewModel;
        FlyoutMenuViewModel = customScanFlyoutMenuViewModel;

        // Every enum value gets a wrapper, so the First lookups in ReloadScanInformation find a
        // match for any defined value that a scan holds.
        AvFileTypesToScanSource = Enum.GetValues<AvFileTypesToScan>()
                                      .Select(p => new AvFileTypesToScanWrapper(p, FileTypesText))
                                      .ToList();
        VirusDetectedActionSource = Enum.GetValues<VirusDetectedAction>()
                                        .Select(p => new VirusDetectedActionWrapper(p, VirusDetectedText))
                                        .ToList();

        AddFolderCommand = new RelayCommand(AddFolder);
        AddFileCommand = new RelayCommand(AddFiles);
        RemoveCommand = new RelayCommand(RemoveSelected);
        SaveCommand = new RelayCommand(async _ => await SaveScan());
        CancelCommand = new RelayCommand(CancelChanges);
        ReturnToAntivirusScanCommand = new RelayCommand(BackToAntivirusScan);

        // On a locale change, every text property is raised again and each wrapper is told to
        // refresh its own label.
        L.LocaleChanged += (_, _) =>
        {
            OnPropertyChanged(new[]
            {
                nameof(Title),
                nameof(BannerText),
                nameof(SelectionTitle),
                nameof(PathColumnHeader),
                nameof(AddFoldersButtonText),
                nameof(AddFilesButtonText),
                nameof(RemoveButtonText),
                nameof(FileAndFolderOptionsTitle),
                nameof(FileTypesText),
                nameof(ArchivesText),
                nameof(DetectionTitle),
                nameof(VirusDetectedText),
                nameof(CancelButtonText),
                nameof(SaveButtonText)
            });

            AvFileTypesToScanSource.ForEach(p => p.InvalidateLocale());
            VirusDetectedActionSource.ForEach(p => p.InvalidateLocale());
        };
    }
    /// <summary>
    /// Subscribes to preference updates only while the screen is shown; BeforeUiRemoved removes the
    /// same handler.
    /// </summary>
    public void BeforeUiShown()
    {
        ResetScrollToTop = true;

        Refresh();

        ServiceState.UserPreferencesUpdated += ServiceState_UserPreferencesUpdated;
    }
    public void BeforeUiRemoved()
    {
        // Runs before the unsubscribe, so a user with pending edits is offered save or discard
        // while the screen is being removed.
        ShowUnsavedChangesWarningLightboxCheck();

        ServiceState.UserPreferencesUpdated -= ServiceState_UserPreferencesUpdated;
        ShowReturnButton = false;
        ResetScrollToTop = false;
    }
    private void ServiceState_UserPreferencesUpdated(UserPreferences userPreferences)
    {
        Refresh();
    }
    /// <summary>
    /// Reloads the baseline and the buffer from ServiceState when the screen opens and whenever
    /// preferences update.
    /// </summary>
    private void Refresh()
    {
        // When edits are pending, a preferences update must not replace them, so the reload is
        // skipped completely.
        if (FlyoutMenuViewModel.NavigationBarMenuItem.HasUnsavedChanged)
        {
            //do nothing, they have unsaved changes
            return;
        }
        Application.Current.Dispatcher.SafeInvoke(() =>
        {
            // Only the first saved scan is used; SaveScan keeps the Saved list at exactly one
            // entry.
            LastSavedScan = ServiceState.UserPreferences.CustomScans.Saved.FirstOrDefault();
            // With no saved scan, the buffer starts from NewDefault, and UnsavedChangesCheck
            // compares against NewDefault too, so an untouched screen reports no unsaved changes.
            _newCustomScan = LastSavedScan?.Clone() ?? CustomScanDetails.NewDefault();
            ReloadScanInformation(_newCustomScan);
        }, DispatcherPriority.Normal);
    }
    /// <summary>
    /// Writes the backing fields directly instead of using the setters, so loading sends no
    /// setting-change metrics and does not run UnsavedChangesCheck; the matching notifications are
    /// raised by hand below.
    /// </summary>
    private void ReloadScanInformation(CustomScanDetails scan)
    {
        _includeArchives = scan.IncludeArchive;
        // First throws if the scan holds a value with no wrapper, that is, one outside the enum's
        // defined values.
        _selectedAvFileTypesToScan = AvFileTypesToScanSource.First(p => p.FileTypesToScan == scan.FilesToScan);
        _selectedVirusDetectedAction = VirusDetectedActionSource.First(p => p.Action == scan.DetectionAction);
        // Handlers are detached from the old entries before the collection is replaced, so old
        // entries no longer trigger checkbox refreshes.
        _allPaths?.ForEach(path => path.IsRemovePendingChanged -= Entry_IsRemovePendingChanged);
        _allPaths = new ObservableCollection<CustomScanLocation>();
        // Files are added before folders, so the list shows every file first, whatever order they
        // were added in.
        _allPaths.AddRange(scan.Files.Select(p => new CustomScanLocation(p, CustomScanLocationType.File)));
        _allPaths.AddRange(scan.Folders.Select(p => new CustomScanLocation(p, CustomScanLocationType.Folder)));
        _allPaths.ForEach(path => path.IsRemovePendingChanged += Entry_IsRemovePendingChanged);
        // The loaded state is the buffer itself, so it counts as saved until the next edit.
        FlyoutMenuViewModel.NavigationBarMenuItem.HasUnsavedChanged = false;
        OnPropertyChanged(new[]
        {
            nameof(SelectedAvFileTypesToScan),
            nameof(SelectedVirusDetectedAction),
            nameof(IncludeArchives),
            nameof(AllPaths)
        });
        InvalidateCheckboxes();
    }
    /// <summary>
    /// Rebuilds the whole buffer from the current UI state and compares it with the baseline; for
    /// example, adding one folder and then removing it leaves the buffer equal to the baseline, and
    /// the flag clears again.
    /// </summary>
    private void UnsavedChangesCheck()
    {
        _newCustomScan ??= CustomScanDetails.NewDefault();

        _newCustomScan.IncludeArchive = IncludeArchives;
        if (SelectedAvFileTypesToScan != null)
        {
            _newCustomScan.FilesToScan = SelectedAvFileTypesToScan.FileTypesToScan;
        }
        if (SelectedVirusDetectedAction != null)
        {
            _newCustomScan.DetectionAction = SelectedVirusDetectedAction.Action;
        }
        _newCustomScan.Files.Clear();
        _newCustomScan.Files.AddRange(AllPaths?.Where(p => p.LocationType == CustomScanLocationType.File)?.Select(p => p.Location));
        _newCustomScan.Folders.Clear();
        _newCustomScan.Folders.AddRange(AllPaths?.Where(p => p.LocationType == CustomScanLocationType.Folder)?.Select(p => p.Location));

        // Comparing against NewDefault when nothing is saved means a first-time user who only
        // opens the screen is not flagged as having unsaved changes.
        var previousScan = LastSavedScan ?? CustomScanDetails.NewDefault(); //if they don't have a scan it becomes the new default
        FlyoutMenuViewModel.NavigationBarMenuItem.HasUnsavedChanged = _newCustomScan.IsSameScan(previousScan) == false;
    }
    /// <summary>
    /// Sends the edit buffer to the service, and only on a success response makes it the new
    /// baseline; exceptions are logged rather than thrown.
    /// </summary>
    private async Task SaveScan(object parameter = null)
    {
        try
        {
            // Raises HasPathsAndNotSaving, so the view can disable path editing while the call
            // runs.
            IsSaving = true;
            var response = await IpcClients.InvokeAsync<SSApp.SSAppClient, SaveCustomScanResponse>(async ssApp => await ssApp.SaveCustomScanAsync(new SaveCustomScanRequest { NewOrEditedScan = _newCustomScan }));
            if (response.Success)
            {
                //save was successful, now make that the saved preference as well
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    LastSavedScan = _newCustomScan;
                    // The edit buffer becomes a fresh clone of the saved scan, so later edits do
                    // not change the baseline; the Saved list below receives the baseline.
                    _newCustomScan = LastSavedScan.Clone();
                    // Also clears HasUnsavedChanged, so leaving the screen after a save shows no
                    // warning.
                    ReloadScanInformation(_newCustomScan);
                    // The shared preferences are replaced with the one saved scan, so a later
                    // Refresh reads this scan back through FirstOrDefault.
                    ServiceState.UserPreferences.CustomScans.Saved.Clear();
                    ServiceState.UserPreferences.CustomScans.Saved.Add(LastSavedScan);
                    if (ShowReturnButton)
                    {
                        BackToAntivirusScan();
                    }
                }, DispatcherPriority.Normal);
            }

            // Sent after the call returns, whether or not the response reported success.
            metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(ami.bol.ff(), ami.bol.aAC(), ami.bol.aAc()));
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
        finally
        {
            // Runs on success, failure and exception alike, so the saving state is always
            // released.
            IsSaving = false;
        }
    }
    /// <summary>
    /// Throws away the edits by cloning the baseline into a new buffer; the reload clears the
    /// unsaved flag, and the return button, if shown, also navigates back.
    /// </summary>
    private void CancelChanges(object parameter = null)
    {
        //cancel button was clicked, so make the reloaded information the new saved one
        var lastSavedScan = LastSavedScan ?? CustomScanDetails.NewDefault(); //this shouldn't get used... here to prevent potential errors
        _newCustomScan = lastSavedScan.Clone();
        ReloadScanInformation(_newCustomScan);
        if (ShowReturnButton)
        {
            BackToAntivirusScan();
        }

        metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(ami.bol.ff(), ami.bol.aAC(), ami.bol.aAD()));
    }
    private void AddFolder(object parameter = null)
    {
        try
        {
            var dialog = new OpenFolderDialog()
            {
                AddToRecent = false,
                Multiselect = false,
                Title = L._(ami.bol.gu())
            };

            // ShowDialog returns a nullable bool, so this catches both an explicit cancel and a
            // null result.
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            // Multiselect is off, so exactly one folder is added for each dialog.
            AddLocation(dialog.FolderName, CustomScanLocationType.Folder);
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAd(), ami.bol.gv(), ami.bol.g(), ami.bol.g()));
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
    }
    private void AddFiles(object parameter = null)
    {
        try
        {
            var dialog = new OpenFileDialog()
            {
                AddToRecent = false,
                Multiselect = false,
                Title = L._(ami.bol.gV())
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            AddLocation(dialog.FileName, CustomScanLocationType.File);
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAd(), ami.bol.gW(), ami.bol.g(), ami.bol.g()));
        }
        catch (Exception ex)
        {
            Log.Exception(LogCat, ex);
        }
    }
    /// <summary>
    /// Removes every entry marked for removal, detaches its handler and sends one metric per entry,
    /// naming the file or folder setting by the entry's type.
    /// </summary>
    private void RemoveSelected(object parameter = null)
    {
#pragma warning disable CA1851
        // ToList takes a snapshot, so entries can be removed from AllPaths while this loop runs;
        // it is null only when AllPaths is null.
        var toRemove = AllPaths?.Where(p => p.IsRemovePending)?.ToList();
        if (toRemove == null)
        {
            return;
        }
        foreach (var entry in toRemove)
        {
            entry.IsRemovePendingChanged -= Entry_IsRemovePendingChanged;
            AllPaths?.Remove(entry);

            var settingName = entry.LocationType is CustomScanLocationType.File ? ami.bol.gW() : ami.bol.gv();
            metric_geezer.MetricGeezer.Send(p => p.OnSettingChange(ami.bol.OJ(), ami.bol.aAE(), settingName, ami.bol.g(), ami.bol.g()));
        }
#pragma warning restore CA1851
        // Refreshes the select-all state after the removals, then rebuilds the buffer so the
        // unsaved flag reflects them.
        InvalidateCheckboxes();
        UnsavedChangesCheck();
    }
    /// <summary>
    /// Adds one file or folder path unless it is empty, the list has not been loaded yet, or the
    /// path is already present.
    /// </summary>
    private void AddLocation(string location, CustomScanLocationType type)
    {
        if (string.IsNullOrEmpty(location))
        {
            return;
        }

        if (AllPaths == null)
        {
            Log.Info(LogCat, ami.bol.gw());
            return;
        }
        // The duplicate check ignores case and covers files and folders together, so adding
        // "C:\Data" as a folder after "c:\data" was added as a file is skipped.
        if (AllPaths.Any(p => location.Equals(p.Location, StringComparison.OrdinalIgnoreCase)))
        {
            //its already added
            return;
        }

        var entry = new CustomScanLocation(location, type);
        AllPaths.Add(entry);
        InvalidateCheckboxes();
        // Subscribing lets each later check or uncheck of this entry refresh the select-all and
        // any-checked bindings.
        entry.IsRemovePendingChanged += Entry_IsRemovePendingChanged;
        UnsavedChangesCheck();
    }
    private void Entry_IsRemovePendingChanged(object sender, EventArgs e)
    {
        InvalidateCheckboxes();
    }
    /// <summary>
    /// Raises every property derived from the path list and its removal marks, after any add,
    /// remove or check change.
    /// </summary>
    private void InvalidateCheckboxes()
    {
        OnPropertyChanged(new[]
        {
            nameof(HasPaths),
            nameof(HasPathsAndNotSaving),
            nameof(AllChecked),
            nameof(AnyChecked)
        });
    }
    /// <summary>
    /// Offers a save-or-discard prompt only while HasUnsavedChanged is set; one callback awaits
    /// SaveScan and the other calls CancelChanges.
    /// </summary>
    public void ShowUnsavedChangesWarningLightboxCheck()
    {
        if (FlyoutMenuViewModel.NavigationBarMenuItem.HasUnsavedChanged)
        {
            LightBoxInfo lightBoxInfo = LightBoxInfo.Empty();
            new ConfirmLightBox(
                L._I(ami.bol.gX()),
                L._I(ami.bol.gx()),
                L._I(ami.bol.gU()),
                ami.bol.aG(),
                L._I(ami.bol.gY()),
                async () =>
                {
                    await SaveScan();
                },
                () =>
                {
                    CancelChanges();
                },
                lightBoxInfo,
                null,
                ConfirmButtonColour.Green,
                null);
            // The same lightBoxInfo that was handed to ConfirmLightBox is set as the main window's
            // current light box.
            _mainWindowViewModel.CurrentLightBox = lightBoxInfo;
        }
    }
    /// <summary>
    /// Switches the main window to the home view with its antivirus scan flyout, and hides the
    /// return button, which is shown only on the way into this screen.
    /// </summary>
    private void BackToAntivirusScan(object parameter = null)
    {
        _mainWindowViewModel.UpdateView(true, _mainWindowViewModel.HomeViewModel, _mainWindowViewModel.HomeViewModel.AntivirusScanFlyoutMenuViewModel);
        ShowReturnButton = false;
    }
}
