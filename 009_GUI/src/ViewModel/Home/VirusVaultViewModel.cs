/*
 * Lists the files the antivirus service holds in quarantine, and lets the user restore or delete
 * the selected ones. BeforeUiShown subscribes to the service's vault-invalidated event and calls
 * Refresh. Refresh streams the items over gRPC, rebuilds the newest-first list, reattaches the
 * selection handlers, computes NewCount and publishes a sorted collection view on the UI
 * dispatcher. Restore and Delete go through ShowConfirmLightBox, RestoreDelete, StartWork, a
 * bidirectional stream and RestoreDeleteFinished, with CurrentView switching from the list to a
 * progress view and back. Two static helpers let other code surface notifications for quarantine
 * events the user has not yet seen.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using AntivirusLibrary;
using Grpc.Core;
using Ipc.Protos.Antivirus;
using Ipc.Protos.SSApp;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using GUI.View.Home;
using GUI.View.LightBox;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using Utilizr.WPF.Util;
using MagicStrings = ami.bol;
using Antivirus = Ipc.Protos.Antivirus.Antivirus;
using VirusVaultList = GUI.View.Home.VirusVaultList;

namespace GUI.ViewModel.Home;

/// <summary>
/// Through IAvEngineDependantViewModel, the view model also lets a repair view temporarily replace
/// the vault view in its navigation item.
/// </summary>
public class VirusVaultViewModel : ParentViewModel, IVirusVaultViewModel, IAvEngineDependantViewModel
{
  
  /// <summary>
  /// Backing field for NewCount. NewCountText and ShowNewCountPill have no setters and derive from
  /// it, so they refresh only through the notifications the setter raises.
  /// </summary>
  private long _newCount;
  public ITranslatable NewCountText => L._IP(MagicStrings.ajQ(), MagicStrings.ajq(), () => NewCount, () => L.Args(NewCount));

  public long NewCount
  {
    get => _newCount;
    set
    {
      if (_newCount == value)
        return;
      _newCount = value;
      OnPropertyChanged(MagicStrings.ajR());
      OnPropertyChanged(MagicStrings.ajr());
      OnPropertyChanged(MagicStrings.ajS());
    }
  }

  /// <summary>
  /// Example: a NewCount of 0 hides the pill and a NewCount of 2 shows it.
  /// </summary>
  public bool ShowNewCountPill => NewCount > 0L;
  
  private ICollectionView _items;

  /// <summary>
  /// The grid is never handed an empty view. When no items exist, this holds a one-element view
  /// over the dummy item.
  /// </summary>
  public ICollectionView Items
  {
    get => _items;
    set
    {
      if (Equals(_items, value))
        return;
      _items = value;
      this.OnPropertyChanged(MagicStrings.s());
    }
  }
  
  private bool _isRefreshingVaultItems;

  public bool IsRefreshingVaultItems
  {
    get => _isRefreshingVaultItems;
    set
    {
      if (_isRefreshingVaultItems == value)
        return;
      _isRefreshingVaultItems = value;
      OnPropertyChanged(MagicStrings.ajs());
    }
  }
  
  /// <summary>
  /// Reads the real list rather than Items, so the dummy row never makes the vault look non-empty.
  /// </summary>
  public bool IsVaultEmpty => _quarantinedItems.Count < 1;
  public bool ButtonsEnabled => !IsVaultEmpty && _quarantinedItems.Any(p => p.IsSelected);

  /// <summary>
  /// This returns false for an empty list, even though All() alone would return true there.
  /// </summary>
  public bool AllChecked
  {
    get => _quarantinedItems.Count > 0 && _quarantinedItems.All(p => p.IsSelected);
    set
    {
      if (AllChecked == value)
        return;
      // Each item's selection is changed through BatchInvalidateSelection, and Items is then
      // refreshed so the grid redraws every checkbox at once.
      _quarantinedItems.ForEach(p => p.BatchInvalidateSelection(value));
      OnPropertyChanged(nameof(AllChecked), nameof(ButtonsEnabled));
      Items
        ?.Refresh();
      OnPropertyChanged(nameof(AllChecked));
    }
  }

  /// <summary>
  /// Restore and Delete share ShowConfirmLightBox, which a flag distinguishes; the two context-menu
  /// commands copy text from the clicked item.
  /// </summary>
  public ICommand RestoreCommand { get; }
  public ICommand DeleteCommand { get; }
  public ICommand ContextMenuPathCommand { get; }
  public ICommand ContextMenuFolderCommand { get; }

  /// <summary>
  /// Refresh reads this flag. When it is set and the last scan found malware or PUA, NewCount comes
  /// from the scan results instead of timestamps, and the flag is then cleared.
  /// </summary>
  private bool _isAfterScan;
  
  public bool IsAfterScan
  {
    get => _isAfterScan;
    set
    {
      if (_isAfterScan == value)
        return;
      _isAfterScan = value;
      OnPropertyChanged(MagicStrings.ajT());
    }
  }

  /// <summary>
  /// Holds either _virusVaultList or _virusVaultWorking. StartWork and ShowQuarantineList swap
  /// between the two.
  /// </summary>
  private LazyUI _currentView;
  
  public LazyUI CurrentView {
    get => _currentView;
    set
    {
      if (Equals(_currentView, value))
        return;
      _currentView = value;
      this.OnPropertyChanged(MagicStrings.cI());
    }
  }
  
  private ProgressViewModel _progressViewModel;
  
  /// <summary>
  /// Created on first access. StartWork casts the first segment's estimator to ProgressEstimator
  /// and reloads it, and RestoreDeleteFinished recolours the last segment. The command passed in is
  /// ShowQuarantineList, which brings back the list view.
  /// </summary>
  public ProgressViewModel ProgressViewModel => _progressViewModel ??= new ProgressViewModel
  (
    [
      new ScannerProgressBarSegment(MagicStrings.Tf(), new ScanProgressEstimator(), ScannersOverallColour.Blue, null, true, true), 
      new ScannerProgressBarSegment(MagicStrings.aG(), null, ScannersOverallColour.Blue, null, false, true)
    ],
    ScanSupportedActionButtons.None,
    false,
    true,
    new RelayCommand(ShowQuarantineList)
  )
  { NextText = L._I(MagicStrings.CH()) };

  /// <summary>
  /// Not readonly, because ShowQuarantineList replaces it with a fresh LazyUI.
  /// </summary>
  private LazyUI _virusVaultList;
  /// <summary>
  /// Kept newest-first. Every item in it has QuarantineItem_IsSelectedChanged attached, so each
  /// clear must detach the handlers first.
  /// </summary>
  private readonly List<QuarantinedItem> _quarantinedItems;
  private readonly LazyUI _virusVaultWorking;
  private readonly MainWindowViewModel _mainWindowViewModel;
  private readonly VirusVaultFlyoutMenuViewModel _virusVaultFlyoutMenuViewModel;
  private readonly AntivirusScanFlyoutMenuViewModel _antivirusScanFlyoutMenuViewModel;
  public ITranslatable HeaderText { get; } = L._I(MagicStrings.lV());
  public ITranslatable MessageText { get; } = L._I(MagicStrings.ajt(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
  public ITranslatable FileNameColumnHeader { get; } = L._I(MagicStrings.aim());
  public ITranslatable DetectionDateColumnHeader { get; } = L._I(MagicStrings.ajU());
  public ITranslatable CategoryColumnHeader { get; } = L._I(MagicStrings.aju());
  public ITranslatable OriginalLocationColumnHeader { get; } = L._I(MagicStrings.ajV());
  public ITranslatable RestoreButtonText { get; } = L._I(MagicStrings.ajv());
  public ITranslatable DeleteButtonText { get; } = L._I(MagicStrings.ajW());
  public ITranslatable EmptyVaultText { get; } = L._I(MagicStrings.ajw());
  public ITranslatable ContextMenuHeaderPathText { get; } = L._I(MagicStrings.ajX());
  public ITranslatable ContextMenuHeaderFolderText { get; } = L._I(MagicStrings.ajx());
  
  /// <summary>
  /// A placeholder row with empty-looking values and a zero timestamp. It is used only by
  /// SetDataGridDummyDataForVisualParentCrashWorkAround.
  /// </summary>
  private readonly QuarantinedItem _dummyDataGridQuarantinedItem;
  
  /// <summary>
  /// Both LazyUI views use this instance as their DataContext. Items is given the dummy row before
  /// any data arrives, and the locale handler re-raises every translatable property.
  /// </summary>
  public VirusVaultViewModel(
    MainWindowViewModel mainWindowViewModel,
    VirusVaultFlyoutMenuViewModel virusVaultFlyoutMenuViewMode,
    AntivirusScanFlyoutMenuViewModel antivirusScanFlyoutMenuViewModel)
  {
      _mainWindowViewModel = mainWindowViewModel;
      _virusVaultFlyoutMenuViewModel = virusVaultFlyoutMenuViewMode;
      _antivirusScanFlyoutMenuViewModel = antivirusScanFlyoutMenuViewModel;
      _quarantinedItems = new List<QuarantinedItem>();
      this.RestoreCommand = new RelayCommand((Action<object>) (obj => this.ShowConfirmLightBox(true)));
      this.DeleteCommand = new RelayCommand((Action<object>) (obj => this.ShowConfirmLightBox(false)));
      this.ContextMenuPathCommand = new RelayCommand(ContextMenuCopyPath);
      this.ContextMenuFolderCommand = new RelayCommand(ContextMenuCopyFolder);
      this._virusVaultList = new LazyUI((Func<UIElement>) (() => (UIElement) new VirusVaultList()
      {
        DataContext = (object) this
      }), (Type) null, (Action<UIElement>) null, (Action) null);
      this._virusVaultWorking = new LazyUI((Func<UIElement>) (() => (UIElement) new Controls.Progress()
      {
        DataContext = (object) this
      }), (Type) null, (Action<UIElement>) null, (Action) null);
      this.CurrentView = this._virusVaultList;
      _dummyDataGridQuarantinedItem = new QuarantinedItem(){
        Id = MagicStrings.g(),
        Category = MagicStrings.g(),
        Implementation = QuarantineImplementation.Win, 
        OriginalLocation = MagicStrings.g(), 
        QuarantinedTimestampUtc = 0L 
      };
      SetDataGridDummyDataForVisualParentCrashWorkAround();
      L.LocaleChanged += (s, e) =>
      {
        OnPropertyChanged(nameof(HeaderText), nameof(MessageText), nameof(FileNameColumnHeader), nameof(DetectionDateColumnHeader), nameof(CategoryColumnHeader), nameof(OriginalLocationColumnHeader), nameof(RestoreButtonText), nameof(DeleteButtonText), nameof(EmptyVaultText), nameof(ContextMenuHeaderPathText), nameof(ContextMenuHeaderFolderText), nameof(NewCountText));
        // The null-conditional skips the progress model if it has not been created yet, so a
        // locale change does not create it.
        _progressViewModel?.InvalidateLocale();
      };
    }

    // This is here to work around a known bug where the Dispatcher uses the parent control which in this case is a DataGrid to check
    // access and the DataGrid hasn't been added to the visual yet so it's parent is null (or something happens where it's thread changes or something)
    // and so the items are never processed and always get a timeout
    private void SetDataGridDummyDataForVisualParentCrashWorkAround()
    {
      Items = CollectionViewSource.GetDefaultView(new List<QuarantinedItem>() { _dummyDataGridQuarantinedItem });
    }

    /// <summary>
    /// Subscribes before the forced refresh, so an invalidation that arrives during the load is not
    /// missed. The refresh also updates NewCount and the last-viewed timestamp.
    /// </summary>
    public void BeforeUiShown()
    {
      IpcClients.VirusVaultInvalidated += IpcClients_VirusVaultInvalidated;
      Refresh(true, true, true);
    }

    /// <summary>
    /// Pairs with the subscription in BeforeUiShown. IsAfterScan is reset so the next opening
    /// counts new items by timestamp.
    /// </summary>
    public void BeforeUiRemoved()
    {
      IpcClients.VirusVaultInvalidated -= IpcClients_VirusVaultInvalidated;
      IsAfterScan = false;
    }

    /// <summary>
    /// Not forced, so the list reloads only while the vault menu item is active. It also leaves
    /// NewCount and the last-viewed timestamp alone.
    /// </summary>
    private void IpcClients_VirusVaultInvalidated(object sender, EventArgs e)
    {
      Refresh(false, false, true);
    }
    
    /// <summary>
    /// Call when the FE is able to read the items as we don't really want to keep showing the notification that the FE doesn't know about yet
    /// </summary>
    public static async void ServiceSetLastQuarantineNotificationTimestampAsync(string logCat)
    {
      // Because the method is async void, a caller cannot observe its exceptions. The catch logs
      // them instead.
      try
      {
        await IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient => 
          await ssAppClient.SetLastQuarantineNotificationTimestampAsync(new LastQuarantineNotificationUtc
          {
            LastShownTimestamp = DateTime.UtcNow.ToUnixTimestamp()
          }));
      }
      catch (Exception e)
      {
        Log.Exception(logCat, e, MagicStrings.g());
      }
    }
    
    /// <summary>
    /// Asks for items quarantined after LastQuarantineNotificationUtc, in chunks of 250. Error
    /// responses are logged and skipped, so items from the implementations that answered are still
    /// shown.
    /// </summary>
    public static async Task CheckForMissedNotifications(MainWindowViewModel mainVm)
    {
        try
        {
          List<QuarantinedItem> items = await IpcClients.InvokeAsync<Antivirus.AntivirusClient, List<QuarantinedItem>>(async antivirusClient =>
          {
            var quarantinedItemsWithNotifStateCall = antivirusClient.GetQuarantinedItems(new GetQuarantinedItemsRequest()
            {
              TimestampThreshold = ServiceState.UIState.LastQuarantineNotificationUtc,
              ChunkSize = 250
            });
            var result = new List<QuarantinedItem>();
            await foreach(var response in quarantinedItemsWithNotifStateCall.ResponseStream.ReadAllAsync())
            {
              if (response.UpdateCase == GetQuarantinedItemsResponse.UpdateOneofCase.ChunkedItems)
                result.AddRange(response.ChunkedItems.Items);
              else if (response.UpdateCase == GetQuarantinedItemsResponse.UpdateOneofCase.Error)
                Log.Error(MagicStrings.alA(), $"{MagicStrings.amc()}{response.Error.Implementation}{MagicStrings.po()}");
            }

            return result;
          });
          
          // With nothing new, neither the service timestamp nor the local UI state is touched.
          if (items.Count < 1)
            return;
          Log.Info(MagicStrings.alA(), $"{MagicStrings.ala()}{items.Count}{MagicStrings.alB()}");
          // MaxBy has at least one item here, because an empty list returned above.
          var newestItem = items.MaxBy(p => p.QuarantinedTimestampUtc);
          // Each item becomes a DetectedFile: the file name is the path and the category is the
          // malware name.
          mainVm.ShowThreatCallbackWindow(items.Select(s => new DetectedFile()
          {
            FilePath = s.FileName,
            MalwareName = s.Category
          }).ToList());
          ServiceSetLastQuarantineNotificationTimestampAsync(MagicStrings.alA());
          IpcClients.InvokeAsync<SSApp.SSAppClient>(async ssAppClient =>
          {
            // Stores the newest item's timestamp locally, so the next check asks only for later
            // items.
            ServiceState.UIState.LastQuarantineNotificationUtc = newestItem.QuarantinedTimestampUtc;
          });
        }
        catch (Exception e)
        {
          Log.Exception(MagicStrings.alA(), e, MagicStrings.alb());
        }
    }
    
    /// <summary>
    /// forceReload bypasses the visibility check, updateLastViewedTimestamp recomputes NewCount and
    /// records the view time, and showWarning controls the error light box.
    /// </summary>
    private async Task Refresh(bool forceReload = false, bool updateLastViewedTimestamp = false, bool showWarning = true)
    {
      // True only when the active navigation button's flyout has the vault item active. Any null
      // along that chain yields false.
      var isReportVisible = _mainWindowViewModel.ActiveNavigationButton?.FlyoutMenu?.ActiveMenuItem?.Equals(_virusVaultFlyoutMenuViewModel.NavigationBarMenuItem) ?? false;
      // Example: an invalidation while another page is open arrives with forceReload false and
      // isReportVisible false, so the method logs and returns without loading anything.
      if ((forceReload || isReportVisible) == false)
      {
        Log.Info(this.LogCat, $"{MagicStrings.alC()}{forceReload}{MagicStrings.alc()}{isReportVisible}");
        return;
      }

      try
      {
      IsRefreshingVaultItems = true;
      // When items are already loaded, the user can see them, so the service is told that
      // quarantine notifications have been shown.
      if (_quarantinedItems.Count > 0)
        ServiceSetLastQuarantineNotificationTimestampAsync(this.LogCat);
      await IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async antivirusClient =>
      {
        try 
        {
          List<QuarantineImplementation> failures = [];
          List<QuarantinedItem> items = [];
          
          // A threshold of 0 asks for the whole vault, not just items newer than a notification
          // timestamp.
          var quarantinedItemsCall = antivirusClient.GetQuarantinedItems(new GetQuarantinedItemsRequest { TimestampThreshold = 0, ChunkSize = 250 });
          await foreach (var response in quarantinedItemsCall.ResponseStream.ReadAllAsync())
          {
            if (response.UpdateCase == GetQuarantinedItemsResponse.UpdateOneofCase.Error)
              failures.Add(response.Error.Implementation);
            else if (response.UpdateCase == GetQuarantinedItemsResponse.UpdateOneofCase.ChunkedItems)
              items.AddRange(response.ChunkedItems.Items);
          }
          
          // Any failure from any implementation abandons the whole result, so the previously shown
          // list stays as it was. The light box is handed Refresh itself.
          if (failures.Count > 0)
          {
            Log.Info(LogCat, string.Concat(MagicStrings.amD(), string.Join(',', failures), MagicStrings.po()));
            if (showWarning)
              _mainWindowViewModel.ShowConfirmLightBoxQuarantineError(this.Refresh, true);
            return;
          }

          // Handlers come off the old items before the clear and go onto the new ones after it, so
          // only current items can raise selection changes.
          _quarantinedItems.ForEach(p => p.IsSelectedChanged -= QuarantineItem_IsSelectedChanged);
          _quarantinedItems.Clear();
          _quarantinedItems.AddRange(items.OrderByDescending(p => p.QuarantinedTimestampUtc));
          _quarantinedItems.ForEach(p => p.IsSelectedChanged += QuarantineItem_IsSelectedChanged);

          if (updateLastViewedTimestamp)
          {
            // Example: a scan that found 3 threats sets NewCount to 3 and clears IsAfterScan.
            // Otherwise, with item timestamps 100, 200 and 300 and a last-viewed value of 150,
            // NewCount becomes 2.
            if (IsAfterScan && _antivirusScanFlyoutMenuViewModel.AntivirusScanViewModel.ResultsViewModel?.Results.MalwareAndPuaCount > 0)
            {
              IsAfterScan = false;
              NewCount = _antivirusScanFlyoutMenuViewModel.AntivirusScanViewModel.ResultsViewModel.Results.MalwareAndPuaCount;
            }
            else 
              NewCount = _quarantinedItems.Count(p => p.QuarantinedTimestampUtc > ServiceState.UIState.LastQuarantineViewedUtc);
            
            try
            {
              // Records the current time as the last view, so the next count starts from now.
              IpcClients.InvokeAsync<SSApp.SSAppClient>(async app => await app.SetLastQuarantineViewedTimestampAsync(new SetLastQuarantineViewedTimestampRequest()
              {
                LastViewTimestampUtc = DateTime.UtcNow.ToUnixTimestamp()
              }));
            }
            catch(Exception ex)
            {
              Log.Exception(this.LogCat, ex, MagicStrings.amd());
            }
          }

          // This lambda may run off the UI thread, so the property notifications and the view
          // change go through the dispatcher.
          Application.Current.Dispatcher.SafeInvoke(() =>
          {
            this.OnPropertyChanged(nameof(IsVaultEmpty), nameof(ButtonsEnabled));
            // A non-empty list gets a descending-sorted default view over _quarantinedItems. An
            // empty one falls back to the dummy row.
            if (this._quarantinedItems.Count > 0)
            {
              var collectionViewSource = CollectionViewSource.GetDefaultView((object) this._quarantinedItems);
              collectionViewSource.SortDescriptions.Add(new SortDescription(MagicStrings.aLz(), ListSortDirection.Descending));
              this.Items = collectionViewSource;
            }
            else
              SetDataGridDummyDataForVisualParentCrashWorkAround();
          }, DispatcherPriority.Normal);
        }
        catch (Exception ex)
        {
          Log.Exception(this.LogCat, ex);
        }
      });
      }
      catch(Exception ex)
      {
        Log.Exception(this.LogCat, ex);
      }
      finally
      {
        // Runs on success, on failure and on the early return for failures, so the refreshing flag
        // never stays set. The visibility early return happens before the flag is set.
        IsRefreshingVaultItems = false;
      }
    }

    /// <summary>
    /// Raised per item, so AllChecked and ButtonsEnabled follow individual checkbox clicks.
    /// </summary>
    private void QuarantineItem_IsSelectedChanged(object sender, EventArgs e)
    {
      this.OnPropertyChanged(nameof (AllChecked), nameof (ButtonsEnabled));
    }

    private void ShowConfirmLightBox(bool isRestoreNotDelete)
    {
      // The selection is captured when the box opens, so the confirm action works on exactly these
      // items even if the list changes later.
      List<QuarantinedItem> selected = _quarantinedItems.Where(p => p.IsSelected).ToList();
      bool isSingle = selected.Count == 1;
      if (selected.Count < 1)
      {
        Log.Info(LogCat, $"{MagicStrings.ajY()}{isRestoreNotDelete}");
        return;
      }

      var lightBoxInfo = LightBoxInfo.Empty();
      // The titles and messages vary along two axes: restore or delete, and one item or several. A
      // single item is named by its file name; several are given as a count. Example: deleting 3
      // items uses the count-based delete texts with the argument 3.
      ITranslatable first = isRestoreNotDelete ? isSingle ? L._I(MagicStrings.aKA(), () => L.Args(selected.First().FileName)) : L._I(MagicStrings.ajz(), () => L.Args(selected.Count)) :
        isSingle ? L._I(MagicStrings.ajZ(), () => L.Args(selected.First().FileName)) : L._I(MagicStrings.ajy(), () => L.Args(selected.Count));
      ITranslatable first2 = isRestoreNotDelete ? isSingle ? L._I(MagicStrings.aKC(), () => L.Args(selected.First().FileName)) : L._I(MagicStrings.aKb(), () => L.Args(selected.Count)) :
        isSingle ? L._I(MagicStrings.aKB(), () => L.Args(selected.First().FileName)) : L._I(MagicStrings.aKa(), () => L.Args(selected.Count));
      ITranslatable message1 = isRestoreNotDelete ? L._I(MagicStrings.aKD(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName)) : L._I(MagicStrings.aKc(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName));
      ITranslatable confirmButtonText = isRestoreNotDelete ? L._I(MagicStrings.ajv()) : L._I(MagicStrings.Li());
      string mDeleteConfirmButtonTextAlt = isRestoreNotDelete ? MagicStrings.aKd() : MagicStrings.jb();
      ITranslatable cancelButtonText = L._I(MagicStrings.aI());
      // On confirm, RestoreDelete runs on the thread pool and any exception is logged. The
      // ConfirmLightBox is given lightBoxInfo, and it is that object that is then assigned to
      // CurrentLightBox.
      var confirmLightBox = new ConfirmLightBox(first, (first2.Translation + Environment.NewLine + Environment.NewLine + message1.Translation).WrapAsTranslatable(), confirmButtonText, mDeleteConfirmButtonTextAlt, cancelButtonText, () => Task.Run(async () =>
      {
        try
        { 
          await RestoreDelete(selected, isRestoreNotDelete);
        }
        catch (Exception ex)
        {
          Log.Exception(this.LogCat, ex);
        }
      }), null, lightBoxInfo, null, ConfirmButtonColour.Red, null);
      _mainWindowViewModel.CurrentLightBox = lightBoxInfo;
    }

    private async Task RestoreDelete(List<QuarantinedItem> items, bool isRestoreNotDelete)
    {
      var success = new List<QuarantinedItem>();
      var failure = new List<QuarantinedItem>();

      try
      {
        var action = isRestoreNotDelete ? MagicStrings.alD() : MagicStrings.ZG();
        Log.Info(LogCat, $"{MagicStrings.abb()}{action}{MagicStrings.ald()}{items.Count}{MagicStrings.alE()}");
        
        // An empty list still runs the finally block, so RestoreDeleteFinished and the metric see
        // zero successes and zero failures.
        if (items.Count < 1)
        {
          Log.Info(LogCat, $"{MagicStrings.ale()}{isRestoreNotDelete}");
          return;
        }
        
        // The list is emptied before the work starts; RestoreDeleteFinished calls Refresh
        // afterwards to load whatever the service still holds.
        _quarantinedItems.ForEach(p => p.IsSelectedChanged -= QuarantineItem_IsSelectedChanged);
        _quarantinedItems.Clear();

        // Must run after the empty check, because StartWork reads items.First().
        StartWork(items, isRestoreNotDelete);
        
        await Task.Run(async () =>
        {
          try
          {
            if (isRestoreNotDelete)
              await Restore(items, success, failure);
            else
              await Delete(items, success, failure);
          }
          catch (Exception ex)
          {
            Log.Exception(LogCat, ex);
          }
        });
      }
      catch (Exception ex)
      {
        Log.Exception(LogCat, ex);
      }
      finally
      {
        // Runs whether the work succeeded, failed or threw. The metric reports success and failure
        // counts under the action name.
        RestoreDeleteFinished(success, failure, isRestoreNotDelete);
        var action = isRestoreNotDelete
          ? MagicStrings.alD()
          : MagicStrings.ZG();
        var props = new Dictionary<string, object>
        {
          { MagicStrings.alF(), success.Count },
          { MagicStrings.alf(), failure.Count}
        };
        metric_geezer.MetricGeezer.Send(p => p.OnBehaviourInteract(MagicStrings.ff(), MagicStrings.Zf(), action, MagicStrings.g(), props));
      }
    }

    private void StartWork(List<QuarantinedItem> items, bool isRestoreNotDelete)
    {
      ProgressViewModel.TitleText = isRestoreNotDelete ? L._I(MagicStrings.aKe()) : L._I(MagicStrings.aKE());
      ProgressViewModel.MessageText = null;
      ProgressViewModel.RawValue = items.First().OriginalLocation;
      // The estimator is finished and cleared before new segments are added, so progress from an
      // earlier run does not carry over.
      var progressEstimator = (ProgressEstimator) ProgressViewModel.OverallProgressBarSegments[0].Estimator;
      progressEstimator.Finished();
      progressEstimator.ClearSegments();

      // The estimator gets items.Count uniform segments. Each response in Restore or Delete marks
      // one of them done.
      var progressEstimatorSegments = ProgressViewModel.CreateUniformEstimatorSegments(items.Count, 1000L);
      progressEstimator.AddSegments(progressEstimatorSegments);
      ProgressViewModel.Start();
      CurrentView = _virusVaultWorking;
    }

    /// <summary>
    /// Uses a bidirectional gRPC stream. Requests are written and responses are read at the same
    /// time, so results are consumed while items are still being sent.
    /// </summary>
    private async Task Restore(List<QuarantinedItem> items, List<QuarantinedItem> success, List<QuarantinedItem> failure)
    {
      this.ProgressViewModel.RawValue = items.FirstOrDefault()?.OriginalLocation;
      await IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async avClient =>
      {
        var call = avClient.RestoreQuarantinedItems();
        
        // Send a RestoreQuarantineItemRequest for each item, then CompleteAsync to indicate end of stream
        var sendTask = Task.Run(async () =>
        {
          foreach (QuarantinedItem item in items)
            await call.RequestStream.WriteAsync(new RestoreQuarantineItemRequest { Item = item, UserDesktopFolder = UserEnvironment.UserDesktopPath });
          Log.Info(LogCat, $"{MagicStrings.amE()}{items.Count.ToString(MagicStrings.aBx())}{MagicStrings.ame()}");
          // Completing the request stream tells the service that no more items follow.
          await call.RequestStream.CompleteAsync();
        });
        
        // Read streamed responses
        var receiveTask = Task.Run(async () =>
        {
          await foreach (var response in call.ResponseStream.ReadAllAsync())
          {
            // The success and failure lists are written only from this receive loop, one response
            // at a time.
            if (response.SuccessfullyRestored)
              success.Add(response.Item);
            else
              failure.Add(response.Item);
            
            ((ProgressEstimator) this.ProgressViewModel.OverallProgressBarCurrentItem.Estimator).SegmentDone();
            this.ProgressViewModel.RawValue = response.Item.OriginalLocation;
          }
        });
        
        // Returns only after all requests have been written and the response stream has ended.
        await Task.WhenAll(sendTask, receiveTask);
      });
    }

    /// <summary>
    /// Mirrors Restore on the delete stream; the requests carry only the item, and outcomes are
    /// judged by SuccessfullyDeleted.
    /// </summary>
    private async Task Delete(List<QuarantinedItem> items, List<QuarantinedItem> success, List<QuarantinedItem> failure)
    {
      this.ProgressViewModel.RawValue = items.FirstOrDefault()?.OriginalLocation;
      await IpcClients.InvokeAsync<Antivirus.AntivirusClient>(async avClient =>
      {
        var call = avClient.DeleteQuarantinedItems();
        
        var sendTask = Task.Run(async () =>
        {
          foreach (QuarantinedItem item in items)
            await call.RequestStream.WriteAsync(new DeleteQuarantineItemsRequest { Item = item });
          Log.Info(LogCat, $"{MagicStrings.amE()}{items.Count.ToString(MagicStrings.aBx())}{MagicStrings.amF()}");
          await call.RequestStream.CompleteAsync();
        });
        
        var receiveTask = Task.Run(async () =>
        {
          await foreach (var response in call.ResponseStream.ReadAllAsync())
          {
            if (response.SuccessfullyDeleted)
              success.Add(response.Item);
            else
              failure.Add(response.Item);
            
            ((ProgressEstimator) this.ProgressViewModel.OverallProgressBarCurrentItem.Estimator).SegmentDone();
            this.ProgressViewModel.RawValue = response.Item.OriginalLocation;
          }
        });
        
        await Task.WhenAll(sendTask, receiveTask);
      });
    }

    private void RestoreDeleteFinished(List<QuarantinedItem> success, List<QuarantinedItem> failure, bool isRestoreNotDelete)
    {
      // Any failure turns the final segment orange; otherwise it turns green. Its progress is then
      // forced to complete.
      ScannerProgressBarSegment last = ProgressViewModel.OverallProgressBarSegments.Last();
      last.ActiveColour = failure.Any() ? ScannersOverallColour.Orange: ScannersOverallColour.Green;
      last.ScanProgress = 1;
      
      ProgressViewModel.Next(true, false);
      // The message is chosen by restore or delete and takes the success count as its argument.
      ProgressViewModel.MessageText = isRestoreNotDelete ? L._IP(MagicStrings.aKG() ,MagicStrings.aKg(),() => success.Count, () => L.Args(success.Count))
        : L._IP(MagicStrings.aKF(), MagicStrings.aKf(), () => success.Count, () => L.Args(success.Count));
      ProgressViewModel.Finish();
      ProgressViewModel.ShowNextText = true;

      // Free or evaluation accounts are also sent to the upgrade page, tagged with an origin that
      // depends on the action.
      if (ServiceState.Account.IsFreeOrEvaluation)
        WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(false, SS_URL.UPGRADE, _virusVaultFlyoutMenuViewModel.NavigationBarMenuItem.AnalyticsViewName, isRestoreNotDelete ? MagicStrings.aKh() : MagicStrings.aKH()), isRestoreNotDelete ? SS_URL_ORIGIN.LIGHTBOX_DELETE_MALWARE_UPPER : SS_URL_ORIGIN.LIGHTBOX_LEAVE_MALWARE_UPPER);
      // Not forced, so the list reloads only if the vault page is still the active menu item.
      Refresh(false, true, true);
    }

    private void ContextMenuCopyPath(object parameter = null)
    {
      // Any parameter that is not a QuarantinedItem is ignored; clipboard exceptions are logged
      // rather than thrown.
      if (parameter is not QuarantinedItem item)
        return;
      try
      {
        Clipboard.SetText(item.OriginalLocation);
      }
      catch (Exception ex)
      {
        Log.Exception(LogCat, ex, MagicStrings.aKI());
      }

    }

    private void ContextMenuCopyFolder(object parameter = null)
    {
      if (parameter is not QuarantinedItem item)
        return;
      try
      {
        // Path.GetDirectoryName returns null for a root path, so an empty string is copied
        // instead. Example: a location of C:\Temp\a.exe copies C:\Temp.
        Clipboard.SetText(Path.GetDirectoryName(item.OriginalLocation) ?? string.Empty);
      }
      catch (Exception ex)
      {
        Log.Exception(LogCat, ex, MagicStrings.aKI());
      }

    }

    private void ShowQuarantineList(object parameter = null)
    {
      // A new LazyUI is built each time, so returning from the progress view creates a new list
      // control.
      _virusVaultList = new LazyUI((Func<UIElement>) (() => (UIElement)new VirusVaultList(){
        DataContext = this
      }
      ), (Type) null, (Action<UIElement>) null, (Action) null);
      this.CurrentView = this._virusVaultList;
      // The progress model is reset and its next text hidden, ready for the next StartWork.
      this.ProgressViewModel.Reset();
      this.ProgressViewModel.ShowNextText = false;
    }
    
    public void EnterRepairMode(LazyUI repairUi)
    {
      // The navigation item shows the supplied repair view instead of the vault container until
      // ExitRepairMode restores it.
      _virusVaultFlyoutMenuViewModel.NavigationBarMenuItem.View = repairUi;
    }

    public void ExitRepairMode()
    {
      _virusVaultFlyoutMenuViewModel.NavigationBarMenuItem.View = _virusVaultFlyoutMenuViewModel.VirusVaultContainerView;
    }
}
