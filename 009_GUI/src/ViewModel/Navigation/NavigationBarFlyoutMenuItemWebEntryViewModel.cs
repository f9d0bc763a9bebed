/*
 * Represents a flyout entry that opens a website instead of showing a view. OpenWebPageCommand and
 * the Enter key both run OpenWebPage. It starts the website login with the entry's analytics info
 * and origin, then calls the optional linkClicked callback. The default menu does not keep such an
 * entry active when an earlier view entry exists.
 */
using System;
using System.Windows.Input;
using GUI.Util;
using Utilizr.Globalisation;
using Utilizr.WPF;

namespace GUI.ViewModel.Navigation;

public class NavigationBarFlyoutMenuItemWebEntryViewModel : ParentViewModel, INavigationBarDefaultFlyoutMenuItemWebEntry, INavigationBarFlyoutDefaultMenuItem, INavigationBarFlyoutMenuItem
{
	private readonly Action? _linkClicked;

	private bool _isActive;

	private bool _isEnabled = true;

	private bool _showInFlyoutMenu = true;

	public string IconPrimary { get; }

	public ITranslatable Text { get; }

	public string IconSecondary { get; }

	public WebAnalyticsInfo WebAnalyticsInfo { get; }

	public SS_URL_ORIGIN Origin { get; }

	public bool IsActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			if (_isActive != value)
			{
				_isActive = value;
				OnPropertyChanged("IsActive");
			}
		}
	}

	public bool IsEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			if (_isEnabled != value)
			{
				_isEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}
	}

	public bool ShowInFlyoutMenu
	{
		get
		{
			return _showInFlyoutMenu;
		}
		set
		{
			if (_showInFlyoutMenu != value)
			{
				_showInFlyoutMenu = value;
				OnPropertyChanged("ShowInFlyoutMenu");
			}
		}
	}

	/// <summary>
	/// Enter runs the same command as a click.
	/// </summary>
	public ICommand EnterKeyPressedCommand => OpenWebPageCommand;

	public ICommand OpenWebPageCommand { get; }

	/// <summary>
	/// Without an explicit secondary icon the website icon is used, and the origin defaults to
	/// NOT_SPECIFIED.
	/// </summary>
	public NavigationBarFlyoutMenuItemWebEntryViewModel(string icon, ITranslatable text, WebAnalyticsInfo webAnalyticsInfo, SS_URL_ORIGIN origin = SS_URL_ORIGIN.NOT_SPECIFIED, string secondaryIcon = "navigation-menu-item-website-icon.svg", Action? linkClicked = null)
	{
		IconPrimary = icon;
		Text = text;
		WebAnalyticsInfo = webAnalyticsInfo;
		Origin = origin;
		IconSecondary = secondaryIcon;
		_linkClicked = linkClicked;
		OpenWebPageCommand = new RelayCommand(OpenWebPage);
		L.LocaleChanged += delegate
		{
			OnPropertyChanged("Text");
		};
	}

	private void OpenWebPage(object? parameter = null)
	{
		// The call's result is not awaited, so _linkClicked runs as soon as the call returns.
		WebLinks.LoginToWebsiteAsync(WebAnalyticsInfo, Origin, SS_URL_ACTION.NONE);
		_linkClicked?.Invoke();
	}
}
