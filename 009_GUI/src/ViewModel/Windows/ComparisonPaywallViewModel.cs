/*
 * Backs a comparison paywall that lists security features, with an upgrade button and a dismiss
 * button. Layout and button text depend on whether the account is on the free version, which is
 * fixed at construction. Upgrading opens the upgrade page through a website login and marks the
 * window as actioned. Closing by any route sends one in-app notification metric, saying whether
 * the upgrade was accepted and whether the account was free or trial. AvFeatureItem holds one row
 * of the feature list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Attached;
using GUI.Shapes;
using GUI.Util;
using GUI.Windows;

namespace GUI.ViewModel.Windows;

public class ComparisonPaywallViewModel : ParentViewModel
{
  #region props and fields
  /// <summary>
  /// Bindable copy of the constructor flag. The widths and Later text below read the readonly
  /// _isFreeVersion instead, so changing this property does not update them.
  /// </summary>
  public bool IsFreeVersion
  {
    get => _isFreeVersionValue;
    set
    {
      if (_isFreeVersionValue == value)
      {
        return;
      }

      _isFreeVersionValue = value;
      OnPropertyChanged(nameof(IsFreeVersion));
    }
  }

  public ITranslatable Title { get; } = L._I(29787, () => L.Args(SwishTextShape.DefaultSwitchCharacter));
  public ITranslatable Description { get; } = L._I(7936);
  public ITranslatable Recommended { get; } = L._I(20320);
  public ITranslatable UpgradeButtonText { get; } = L._I(23156);
  public ITranslatable CurrentPlanTypeTitle { get; } = L._I(19191);
  public ITranslatable CurrentPlanLabel { get; } = L._I(31366);
  public ITranslatable TotalTitle { get; } = L._I(29872);
  public ITranslatable TotalDescription { get; } = L._I(6065);
  public ITranslatable LaterButtonText
  {
    get
    {
      return _isFreeVersion ? L._I(31191) : L._I(23088);
    }
  }
  public double FeatureColumnWidth 
  {
    get
    {
      // Free accounts get 350 here plus 220 for the extra current-plan column. Otherwise this
      // column is 400 and the plan column collapses to 0.
      return _isFreeVersion ? 350 : 400;
    }
  }
  public double CurrentPlanColumnWidth
  {
    get
    {
      return _isFreeVersion ? 220 : 0;
    }
  }

  #endregion

  public ComparisonPaywallViewModel(ComparisonPaywallWindow window, bool isFreeVersion)
  {
    _window = window;
    _window.Closing += Window_Closing;
    _isFreeVersion = isFreeVersion;
    IsFreeVersion = isFreeVersion;
    DismissCommand = new RelayCommand(Dismiss);
    UpgradeCommand = new RelayCommand(UpgradeAction);

    AvFeatures =
    [
      new AvFeatureItem(L._I(16084), IconFactory.GraySheildCheck, true),
      new AvFeatureItem(L._I(4927), IconFactory.GrayTrackers, false),
      new AvFeatureItem(L._I(29830), IconFactory.GrayCertCheck, false),
      new AvFeatureItem(L._I(26732), IconFactory.GraySheildQuestion, false),
      new AvFeatureItem(L._I(31807), IconFactory.GrayNewspaper, false),
      new AvFeatureItem(L._I(28752), IconFactory.GrayShop, false),
      new AvFeatureItem(L._I(22234), IconFactory.GrayVaccum, false),
      new AvFeatureItem(L._I(4090), IconFactory.GreenClock, true)
    ];

    if (isFreeVersion)
    {
      // OrderByDescending on a bool puts included items first and keeps the original order within
      // each group. As a result, the shield-check and clock rows move to the top.
      AvFeatures = AvFeatures.OrderByDescending(p => p.IsIncluded).ToList();
    }
    
    EscapeKeyBehaviour.SetEnableEscapeKey(_window, true);
    EscapeKeyBehaviour.SetEscapeKeyAction(_window, _ => Dismiss());
  }

  #region private funcs
  
  private void Window_Closing(object sender, CancelEventArgs e)
  {
    _window.Closing -= Window_Closing;
    // Every non-free account is reported as trial.
    string accountType = IsFreeVersion ? "free" : "trial";
    // _actioned is set only by UpgradeAction, so Dismiss, Escape or any other close reports
    // not_accepted.
    string notificationAction = _actioned ? "accepted" : "not_accepted";
    metric_geezer.MetricGeezer.Send(p =>
      p.OnNotificationInApp("security_benefits", notificationAction, "web_filtering", "247_" + accountType));
  }

  private void Dismiss(object param = null)
  {
    _window?.Close();
  }

  private void UpgradeAction(object param = null)
  {
    _actioned = true;
    var analyticsView = _isFreeVersion ? "upgrade-to-trial_security-benefits" : "upgrade-to-premium-trial-winui_security-benefits-active";

    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(
        true,
        SS_URL.UPGRADE,
        analyticsView,
        "button-upgrade"), origin: SS_URL_ORIGIN.COMPARISON_PAYWALL_WINDOW);
    _window?.Close();
  }
  #endregion

  #region private props
  private bool _isFreeVersionValue;
  private readonly bool _isFreeVersion;
  private readonly ComparisonPaywallWindow _window;
  private bool _actioned = false;
  
  public ICommand DismissCommand { get; } 

  public ICommand UpgradeCommand { get; }

  public List<AvFeatureItem> AvFeatures { get; }

  #endregion
}

public class AvFeatureItem
{
  public ITranslatable Title { get; }
  public string IconFilePath { get; }
  public bool IsIncluded { get; }

  public AvFeatureItem(ITranslatable title, string icon, bool isIncluded = false)
  {
    Title = title;
    IconFilePath = icon;
    IsIncluded = isIncluded;
  }
}
