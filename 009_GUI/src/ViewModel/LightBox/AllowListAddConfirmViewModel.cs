/*
 * Runs the confirmation step for adding an allow list entry. The user either cancels or confirms.
 * Add checks the selected option, cleans website values, and sends a one-item add request over
 * IPC. It then switches back to the UI dispatcher. On success it reloads the allow list and closes
 * the lightbox. On failure it shows an error lightbox whose retry puts this lightbox back and runs
 * Add again. IsSavingEntry is true while a save is in flight, and InvalidateLocale passes language
 * changes on to the current error view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GUI.Model;
using GUI.Util;
using GUI.View.LightBox;
using GUI.ViewModel.Settings;
using Ipc.Protos.SSApp;
using static Ipc.Protos.SSApp.SSApp;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Model;
using Utilizr.WPF.Extension;

namespace GUI.ViewModel.LightBox;

public class AllowListAddConfirmViewModel : ParentViewModel
{
    public ITranslatable Title { get; } = L._I("Are you sure you want to allow this?");
    public ITranslatable AddButtonText { get; } = L._I("Confirm");
    public ITranslatable CancelButtonText { get; } = L._I("Cancel");
    public ITranslatable LearnMoreButtonText { get; } = L._I("Learn more");
    /// <summary>
    /// Built on every get, so the property change raised by InvalidateLocale returns text in the
    /// current language. The three example names are joined into the translation key and also
    /// passed as arguments.
    /// </summary>
    public string Message
    {
        get
        {
            string s1 = "Surfshark";;
            string s2 = "Twingate";;
            string s3 = "Gmail";;

            return L._("Policies and allow lists for this item will be removed. Administrative controls and privacy may be compromised (" + s1 + ", "
                       + s2 + " and " + s3 + ", for example). You can only reverse this setting with the admin password.", args: [s1, s2, s3]);
        }
    }

    public ICommand LearnMoreCommand { get; }
    public ICommand CancelCommand { get; }
    public ICommand AddCommand { get; }
    
    private bool _isSavingEntry;

    /// <summary>
    /// Raises a change only when the value actually changes. Add sets it to true at the start and
    /// back to false on the UI thread in its finally block.
    /// </summary>
    public bool IsSavingEntry
    {
        get { return _isSavingEntry; }
        set
        {
            if (_isSavingEntry == value)
            {
                return;
            }
            _isSavingEntry = value;
            OnPropertyChanged("IsSavingEntry");
        }
    }
    
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly AllowListViewModel _allowListViewModel;
    /// <summary>
    /// This is the option object chosen in the add-item dialog. Its ItemType and Value are what get
    /// sent.
    /// </summary>
    private readonly AllowListOption _selectedExclusion;
    
    /// <summary>
    /// Kept so that InvalidateLocale can reach the error lightbox. A new instance replaces it after
    /// each failed attempt.
    /// </summary>
    private AllowListAddFailureViewModel? _currentFailureVm;

    public AllowListAddConfirmViewModel(MainWindowViewModel mainWindowViewModel, AllowListViewModel allowListViewModel, AllowListOption selectedExclusion)
    {
        _mainWindowViewModel = mainWindowViewModel;
        _allowListViewModel = allowListViewModel;
        _selectedExclusion = selectedExclusion;
        LearnMoreCommand = new RelayCommand(DoLearnMore);
        CancelCommand = new RelayCommand((obj) => _mainWindowViewModel.CloseLightBox());
        // The command does not observe the Task returned by Add. Add reports its own outcome
        // through its finally block.
        AddCommand = new RelayCommand((obj) => Add(obj));
    }

    internal void InvalidateLocale()
    {
        OnPropertyChanged("Title", "Message", "AddButtonText", "CancelButtonText");
        _currentFailureVm?.InvalidateLocale();
    }

    private async Task Add(object? parameter)
    {
        IsSavingEntry = true;
        // Both are declared outside the try so the finally block can read them. allowListItem
        // stays null when validation throws before the IPC callback runs, so the error view model
        // gets a null name.
        bool failedToAdd = false;
        AllowListItem? allowListItem = null;
        try
        {
            // Both checks throw into the catch below. A missing type or an empty value therefore
            // ends in the error lightbox rather than escaping.
            if (!_selectedExclusion.ItemType.HasValue)
            {
                throw new InvalidOperationException("There is no ItemType set.");
            }

            if (string.IsNullOrEmpty(_selectedExclusion.Value))
            {
                throw new InvalidOperationException("ItemType has not been set.");
            }

            string validatedValue = _selectedExclusion.Value;

            // Only Website values are passed through SantiseUrl. File, folder and process paths
            // are sent exactly as entered.
            if (_selectedExclusion.ItemType == AllowedItemType.Website)
            {
                validatedValue = AllowListItem.SantiseUrl(validatedValue);
            }

            // Because of ConfigureAwait(false), the code after this await may run off the UI
            // thread. That is why the finally block goes through the dispatcher.
            await IpcClients.InvokeAsync(async (SSAppClient ssAppClient) =>
            {
                List<AllowListItem> listItems = new List<AllowListItem>();

                allowListItem = new AllowListItem()
                {
                    Name = validatedValue,
                    Type = _selectedExclusion.ItemType.Value,
                    Internal = false
                };
                
                Log.Info(LogCat, $"Adding item ItemType={allowListItem.Type} and value={allowListItem.Name} to allow list.");

                listItems.Add(allowListItem);
                
                AddAllowListItemRequest addAllowListItemRequest = new AddAllowListItemRequest();
                addAllowListItemRequest.AllowListItems.AddRange(listItems);
                await ssAppClient.AddAllowListItemAsync(addAllowListItemRequest);
            }).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            failedToAdd = true;
            Log.Exception(LogCat, e, "Failed to add item to allow list");
        }
        finally
        {
            // Runs on both the success and the failure path. Every UI-bound change is marshalled
            // to the dispatcher.
            Application.Current.Dispatcher.SafeInvoke(
                () =>
                {
                    IsSavingEntry = false;
                    if (failedToAdd)
                    {
                        // Captures the confirmation lightbox before the error lightbox replaces
                        // it. Retry can then restore it and rerun Add with the same selection.
                        LightBoxInfo? cached = _mainWindowViewModel.CurrentLightBox;
                        _currentFailureVm = new AllowListAddFailureViewModel(_mainWindowViewModel, allowListItem?.Name, (obj) =>
                        {
                            _mainWindowViewModel.CurrentLightBox = cached;
                            Add(obj);
                        });

                        var lightBoxInfo = new LightBoxInfo(
                            new AllowListAddFailureLightBox { DataContext = _currentFailureVm },
                            showCloseButton: true,
                            canCloseOnBgClicked: true,
                            preventNavigation: false);
                        _mainWindowViewModel.CurrentLightBox = lightBoxInfo;
                    }
                    else
                    {
                        // The added item and a reason string go to the reload before the lightbox
                        // closes.
                        _allowListViewModel.ReloadOffUiThread(allowListItem, "SmartScreen Allow List updated");
                        _mainWindowViewModel.CloseLightBox();
                    }
                });
        }
        
    }

    /// <summary>
    /// Opens the knowledge base article through WebLinks and marks the visit as user-initiated. The
    /// call is not awaited.
    /// </summary>
    private void DoLearnMore(object? parameter = null)
    {
        WebLinks.LoginToWebsiteAsync(
            new WebAnalyticsInfo(userInitiated: true, SS_URL.KB_ALLOW_LIST_RISK, "KB Allow List Addition", "kb-allow-list-addition", null),
            SS_URL_ORIGIN.ALLOW_LIST_CONFIRM,
            SS_URL_ACTION.NONE);
    }
}
