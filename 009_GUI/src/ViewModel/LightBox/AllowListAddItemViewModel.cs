/*
 * Runs the first step of adding an allow list entry. The user picks an item type, types or browses
 * for a value, and presses Continue to open the confirmation lightbox. The option list is built
 * once and cached. Its first entry is a placeholder with no type, which keeps HasSelectedType
 * false until a real type is chosen. Browse writes the dialog result into the chosen option's
 * Value. Add hands that same option object to the confirmation view model, which validates and
 * sends it. InvalidateLocale cascades to the options and to any open confirmation view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GUI.Model;
using GUI.View.LightBox;
using GUI.ViewModel.Settings;
using Ipc.Protos.SSApp;
using Microsoft.Win32;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Util;
using Utilizr.WPF;
using Brand;
using Utilizr.WPF.Model;

namespace GUI.ViewModel.LightBox;

public class AllowListAddItemViewModel : ParentViewModel
{
    public ITranslatable Title { get; } = L._I("Allow from SmartScreen");
    public ITranslatable Message { get; } = L._I("Select the item type and specify the path, URL, or domain to allow.");
    public ITranslatable AddButtonText { get; } = L._I("Continue");
    public ITranslatable CancelButtonText { get; } = L._I("Cancel");
    public ITranslatable BrowseButtonText { get; } = L._I("Browse");
    /// <summary>
    /// Created on the first get and reused afterwards. The option objects, and any Value entered
    /// into them, therefore last as long as this view model.
    /// </summary>
    public IReadOnlyCollection<AllowListOption> AllOptions
    {
        get
        {
            if (_allOptions == null)
            {
                _allOptions = new List<AllowListOption>
                {
                    new AllowListOption
                    (
                        null,
                        L._I("Select item type"),
                        L._I("Select item type")
                    ),

                    new AllowListOption
                    (
                        AllowedItemType.File,
                        L._I("File"),
                        L._I("Allow files used with applications like {{user}}'s web browser, and to allow email attachments you can open locally.", () => L.Args(Environment.UserName))
                    ),
                    
                    new AllowListOption
                    (
                        AllowedItemType.Folder,
                        L._I("Folder"),
                        ("You can use this temporarily if an executable has been blocked, but it’s not a legitimate " +
                                                Loadable<Config>.Instance.BrandName).WrapAsTranslatable()),
                    
                    new AllowListOption
                    (
                        AllowedItemType.Website,
                        L._I("URL"),
                        (Loadable<Config>.Instance.BrandUrl).WrapAsTranslatable()),
                    
                    new AllowListOption
                    (
                        AllowedItemType.Process,
                        L._I("Executable"),
                        ("You can use this temporarily if an executable has been blocked, but it’s not a legitimate " +
                                                Loadable<Config>.Instance.BrandName + " program. " +
                                                Config.GuiExecutableName).WrapAsTranslatable())
                };
            }

            return _allOptions;
        }
    }

    private List<AllowListOption>? _allOptions;

    private AllowListOption _selectedAllowOption;
    public AllowListOption SelectedAllowOption
    {
        get => _selectedAllowOption;
        // Equal values return early. A real change also raises the two derived properties, because
        // both read SelectedAllowOption.
        set
        {
            if (Equals(_selectedAllowOption, value))
            {
                return;
            }
            _selectedAllowOption = value;
            OnPropertyChanged("IsBrowseButtonVisible");
            OnPropertyChanged("HasSelectedType");
            OnPropertyChanged("SelectedAllowOption");
        }
    }

    public ICommand AddCommand { get; }
    public ICommand BrowseCommand { get; }
    public ICommand CancelCommand { get; }

    private readonly MainWindowViewModel _mainViewModel;
    private readonly AllowListViewModel _allowedListViewModel;
    private AllowListAddConfirmViewModel? _currentConfirmVm;
    
    private bool _isAddingExclusion;
    public bool IsAddingExclusion
    {
        get { return _isAddingExclusion; }
        set
        {
            if (_isAddingExclusion == value)
            {
                return;
            }
            _isAddingExclusion = value;
            OnPropertyChanged("IsAddingExclusion");
        }
    }

    /// <summary>
    /// False for the placeholder option because its ItemType is null. True for any of the four real
    /// types.
    /// </summary>
    public bool HasSelectedType => SelectedAllowOption is { ItemType: not null };
    /// <summary>
    /// True for every option except Website, including the placeholder. For example, File shows
    /// Browse and URL hides it.
    /// </summary>
    public bool IsBrowseButtonVisible => SelectedAllowOption is not { ItemType: AllowedItemType.Website };

    public AllowListAddItemViewModel(MainWindowViewModel mainViewModel, AllowListViewModel allowListViewModel)
    {
        _mainViewModel = mainViewModel;
        _allowedListViewModel = allowListViewModel;
        // Starts on the placeholder option, so no type counts as selected until the user picks
        // one.
        SelectedAllowOption = AllOptions.First();
        
        AddCommand = new RelayCommand(Add);
        BrowseCommand = new RelayCommand(Browse);
        CancelCommand = new RelayCommand((obj) =>
        {
            _mainViewModel.CloseLightBox();
        });
    }

    public void InvalidateLocale()
    {
        // Refreshes each option's translated text, then this dialog's own labels, then the
        // confirmation dialog if one has been opened.
        AllOptions?.ForEach(p => p.InvalidateLocale());
        OnPropertyChanged("Title", "Message", "AddButtonText", "BrowseButtonText", "CancelButtonText");
        _currentConfirmVm?.InvalidateLocale();
    }

    /// <summary>
    /// No validation happens here; the confirmation view model checks the type and value when Add
    /// runs there. Each press creates a new confirmation view model and replaces the current
    /// lightbox with it.
    /// </summary>
    private void Add(object? parameter = null)
    {
        _currentConfirmVm = new AllowListAddConfirmViewModel(_mainViewModel, _allowedListViewModel, SelectedAllowOption);
        var lightBoxInfo = new LightBoxInfo(
            new AllowListAddConfirmLightBox() { DataContext = _currentConfirmVm },
            showCloseButton: true,
            canCloseOnBgClicked: true,
            preventNavigation: false);
        
        _mainViewModel.CurrentLightBox = lightBoxInfo;
    }

    private void Browse(object? parameter = null)
    {
        // The view passes the option to fill in. Any other parameter is ignored.
        if (parameter is not AllowListOption exclusionType)
        {
            return;
        }
        
        // File and Process use the file dialog, with Process limited to .exe files. Folder uses
        // the folder dialog. Website and the placeholder do nothing.
        if (exclusionType.ItemType is AllowedItemType.File or AllowedItemType.Process)
        {
            string? path = OpenFileDialog(exclusionType.ItemType == AllowedItemType.Process);
            // A cancelled dialog or a blank path leaves the existing Value untouched.
            if (!string.IsNullOrWhiteSpace(path))
            {
                exclusionType.Value = path;
            }
        }
        else if (exclusionType.ItemType == AllowedItemType.Folder)
        {
            string? folder = OpenFolderDialog();
            if (!string.IsNullOrWhiteSpace(folder))
            {
                exclusionType.Value = folder;
            }
        }
    }

    private string? OpenFolderDialog()
    {
        OpenFolderDialog dialog = new OpenFolderDialog()
        {
            AddToRecent = false,
            Multiselect = false,
            Title = L._("Select a folder to {{brand}}", args: Loadable<Config>.Instance.BrandDisplayName)
        };

        // ShowDialog returns a nullable bool. Anything other than true, such as cancelling, yields
        // null.
        bool? result = dialog.ShowDialog();
        if (result != true)
        {
            return null;
        }

        return dialog.FolderName;
    }

    private string? OpenFileDialog(bool filterToExecutables)
    {
        OpenFileDialog dialog = new OpenFileDialog()
        {
            AddToRecent = false,
            Multiselect = false,
            Title = filterToExecutables ? L._("Select an executable to {{brand}}", args: Loadable<Config>.Instance.BrandDisplayName) : L._("Select a file to {{brand}}", args: Loadable<Config>.Instance.BrandDisplayName),
        };
        
        // The filter follows the "description|pattern" format, so only .exe files are listed.
        // DefaultExt supplies the extension when the typed name has none.
        if (filterToExecutables)
        {
            dialog.DefaultExt = ".exe";
            dialog.Filter = L._("Executables") + "|*.exe";
        }
        
        bool? result = dialog.ShowDialog();
        if (result != true)
        {
            return null;
        }

        // FileName is the full path of the chosen file, and it becomes the option's Value.
        return dialog.FileName;
    }
}
