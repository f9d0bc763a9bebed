/*
 * Base for an inbox message shown in the flyout. It wraps an InboxMessage and exposes its
 * thumbnail title, text, icon, creation time, category and read state. Read state changes in two
 * ways: setting HasRead from unread to read calls the mark-as-read callback with the message,
 * while MarkAsBatchRead flips the flag without it. CountForBadge combines the read state with a
 * per-view rule and a user preference. Derived classes supply View and may change the analytics
 * values through protected setters.
 */
using System;
using System.Diagnostics;
using GUI.Util;
using Ipc.Protos.Inbox;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Util;

namespace GUI.ViewModel.Navigation;

[DebuggerDisplay("CreatedUtc={CreatedUtc}, View={_message.ViewId}, Showing={ShowInFlyoutMenu}")]
public abstract class NavigationBarFlyoutMenuItemInboxEntryViewModel : ParentViewModel, INavigationBarFlyoutInboxMenuItemEntry, INavigationBarFlyoutInboxMenuItem, INavigationBarFlyoutMenuItem, IAnalyticsTrackView
{
	protected readonly InboxMessage _message;

	protected readonly Action<InboxMessage>? _markAsReadCallback;

	/// <summary>
	/// Cache for CreatedLocal, filled on first read and never cleared, so InvalidateCreated only
	/// makes bindings read the same value again.
	/// </summary>
	private DateTime? _createdLocalSafe;

	private bool _hasRead;

	private bool _isActive;

	private InboxMessageColour _messageColour = InboxMessageColour.Green;

	private bool _showInFlyoutMenu = true;

	private bool _isEnabled = true;

	private LazyUI _view;

	private string _analyticsViewName;

	private string _analyticsViewFeatureType = Resources.ANALYTICS_VIEW_FEATURE_TYPE_CORE;

	public string Icon => _message.ThumbnailIcon;

	public ITranslatable Title
	{
		get
		{
			if (InboxTimestampHelper.SHOW_DEBUG_VALUES)
			{
				return $"{_message.ThumbnailTitle.Translation}{Environment.NewLine}CreatedLocal: {CreatedLocal.ToString(Resources.SETTINGS_DEBUGGING_NOTIFICATIONS_CREATED_DATE_FORMAT)}{Environment.NewLine}CreatedUtc: {CreatedLocal.ToUniversalTime().ToString(Resources.SETTINGS_DEBUGGING_NOTIFICATIONS_CREATED_DATE_FORMAT)}".WrapAsTranslatable();
			}
			return _message.ThumbnailTitle;
		}
	}

	public ITranslatable? Text => _message.ThumbnailText;

	public DateTime CreatedLocal
	{
		get
		{
			if (_createdLocalSafe.HasValue)
			{
				return _createdLocalSafe.Value;
			}
			DateTime value = _message.TimestampUtc.ToDateTime(DateTimeKind.Utc).ToLocalTime();
			// A message stamped at exactly local midnight is moved one second later, so its time
			// of day is never zero. For example, 00:00:00 becomes 00:00:01.
			_createdLocalSafe = ((value.TimeOfDay == TimeSpan.Zero) ? value.AddSeconds(1.0) : value);
			return _createdLocalSafe.Value;
		}
	}

	/// <summary>
	/// Date and time are formatted separately with the current language culture and then placed
	/// into the timestamp format.
	/// </summary>
	public ITranslatable CreatedLocalHeader => L._I(Resources.TIMESTAMP_NORMAL_FORMAT, () => L.Args(CreatedLocal.ToString(Resources.DATE_FORMAT_NORMAL, L.CurrentLanguageCulture), CreatedLocal.ToString(Resources.TIMESTAMP_FORMAT_NORMAL, L.CurrentLanguageCulture)));

	public InboxMessageCategory MessageType
	{
		get
		{
			if (!_message.IsActivityLog)
			{
				return InboxMessageCategory.Notification;
			}
			return InboxMessageCategory.ActivityLog;
		}
	}

	public InboxMessageColour MessageColour
	{
		get
		{
			return _messageColour;
		}
		set
		{
			if (_messageColour != value)
			{
				_messageColour = value;
				OnPropertyChanged("MessageColour");
			}
		}
	}

	public bool HasRead
	{
		get
		{
			return _hasRead;
		}
		set
		{
			// Only the false-to-true transition triggers the callback. Notifications are raised on
			// every set, even when the value is unchanged.
			bool becameRead = !_hasRead && value;
			_hasRead = value;
			OnPropertyChanged("HasRead", "CountForBadge");
			if (becameRead)
			{
				_markAsReadCallback?.Invoke(_message);
			}
		}
	}

	public bool CountForBadge => !HasRead && IncludeMessageTypeInBadgeCount;

	public bool IncludeMessageTypeInBadgeCount
	{
		get
		{
			// Read on every access. A change of this preference does not by itself notify
			// CountForBadge.
			bool showBadgeSecurityRoundup = ServiceState.UserPreferences.Notifications.ShowBadgeSecurityRoundup;
			return _message.ViewId.IncludeInBadgeCount(showBadgeSecurityRoundup);
		}
	}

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

	public LazyUI View
	{
		get
		{
			return _view;
		}
		protected set
		{
			if (!object.Equals(_view, value))
			{
				_view = value;
				OnPropertyChanged("View");
			}
		}
	}

	public string AnalyticsViewName
	{
		get
		{
			return _analyticsViewName;
		}
		protected set
		{
			if (!string.Equals(_analyticsViewName, value, StringComparison.Ordinal))
			{
				_analyticsViewName = value;
				OnPropertyChanged("AnalyticsViewName");
			}
		}
	}

	public string AnalyticsViewFeatureType
	{
		get
		{
			return _analyticsViewFeatureType;
		}
		protected set
		{
			if (!string.Equals(_analyticsViewFeatureType, value, StringComparison.Ordinal))
			{
				_analyticsViewFeatureType = value;
				OnPropertyChanged("AnalyticsViewFeatureType");
			}
		}
	}

	public static bool IsNavigableByKeyboard { get; } = true;

	public NavigationBarFlyoutMenuItemInboxEntryViewModel(InboxMessage message, Action<InboxMessage>? markAsReadCallback, string analyticsViewFeatureType = "core")
	{
		_message = message;
		_markAsReadCallback = markAsReadCallback;
		// The initial read state is copied straight into the field, so an already read message
		// does not invoke the callback.
		_hasRead = message.HasRead;
		// The analytics name is the inbox prefix followed by the view id in lower snake case.
		AnalyticsViewName = Resources.ANALYTICS_VIEW_NAME_INBOX + _message.ViewId.ToLowerSnakeCase();
		AnalyticsViewFeatureType = analyticsViewFeatureType;
	}

	/// <summary>
	/// Sets the read flag without calling _markAsReadCallback, while raising the same notifications
	/// as the HasRead setter.
	/// </summary>
	public void MarkAsBatchRead()
	{
		_hasRead = true;
		OnPropertyChanged("HasRead", "CountForBadge");
	}

	public void InvalidateCreated()
	{
		OnPropertyChanged("CreatedLocal");
	}

	public virtual void InvalidateLocale()
	{
		// CreatedLocalHeader uses culture-dependent formats, so it is refreshed along with the
		// text.
		OnPropertyChanged("Title", "Text", "CreatedLocal", "CreatedLocalHeader");
	}

	public override string? ToString()
	{
		return Title.Translation;
	}
}
