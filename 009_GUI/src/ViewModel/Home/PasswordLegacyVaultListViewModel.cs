/*
 * Backs the unlocked legacy password vault screen: it holds list items wrapping vault entries,
 * exposes them through a sorted, filterable view, and turns row and toolbar commands into vault
 * calls, clipboard copies, browser launches or lightboxes on the shared PasswordViewModel. The
 * constructor wires the search filter, auto-lock hooks and locale refresh, so it must run before
 * any command or reload. ReloadAll and ClearAll fill or empty the list from the vault, and
 * AddEntry and RemoveEntry apply single changes. The add/edit, delete and change-master-password
 * view models it creates are kept only so a locale change can reach the one that is open.
 */
using GUI.View.LightBox.LegacyPasswordVault;
using GUI.ViewModel.LightBox;
using GUI.Win.Model;
using PasswordManager;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Model;
using Utilizr.WPF.Validation;

namespace GUI.ViewModel.Home
{
	public class PasswordLegacyVaultListViewModel : ParentViewModel
	{
		public ICommand LockCommand { get; }
		public ICommand ClearSearchCommand { get; }
		public ICommand AddCommand { get; }
		public ICommand ChangeMasterPwdCommand { get; }
		public ICommand SettingsCommand { get; }

		public ICommand EntryNavigateCommand { get; }
		public ICommand EntryViewCommand { get; }
		public ICommand EntryCopyUsernameCommand { get; }
		public ICommand EntryCopyPasswordCommand { get; }
		public ICommand EntryEditCommand { get; }
		public ICommand EntryDeleteCommand { get; }

		private string _searchTerm;
		public string SearchTerm
		{
			get => _searchTerm;
			// The filter is reassigned on every real change of text, because assigning Filter
			// makes the view re-run the predicate, which reads _searchTerm. Going from null to ""
			// changes nothing visible, so changedString is false and the view is left as it is.
			// Clearing to empty drops the filter entirely so every entry shows.
			set
			{
				if (_searchTerm == value) return;
				bool changedString = !string.IsNullOrEmpty(_searchTerm) || !string.IsNullOrEmpty(value);
				_searchTerm = value;
				if (changedString)
				{
					PasswordEntriesCollection.Filter = string.IsNullOrEmpty(_searchTerm) ? null : _searchPredicate;
				}

				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => SearchTerm));
			}
		}

		public ITranslatable SearchWatermarkText { get; } = L.I(Strings.helpSearch);
		public ITranslatable UnlockedLabel { get; } = L.I(Strings.unlocked);
		public ITranslatable LockButtonText { get; } = L.I(Strings.lockButton);
		public ITranslatable ViewToolTip { get; } = L.I(Strings.view);
		public ITranslatable CopyToolTip { get; } = L.I(Strings.copy);
		public ITranslatable EditToolTip { get; } = L.I(Strings.edit);
		public ITranslatable DeleteToolTip { get; } = L.I(Strings.delete);
		public ITranslatable AddToolTip { get; } = L.I(Strings.addEntryTooltip);
		public ITranslatable ChangeMasterPasswordToolTip { get; } = L.I(Strings.changeMasterPassword);
		public ITranslatable SettingsToolTip { get; } = L.I(Strings.settings);
		public ITranslatable HelpToolTip { get; } = L.I(Strings.help);


		private readonly PasswordViewModel _passwordViewModel;
		private readonly MainWindowViewModel _mainWindowViewModel;
		public ObservableCollection<PasswordVaultListItem> PasswordEntries { get; }
		public ListCollectionView PasswordEntriesCollection { get; }
		private PasswordLegacyVaultChangeMasterPasswordViewModel _changeMasterPasswordViewModel;
		private PasswordLegacyVaultAddEditViewModel _currentAddEditViewModel;
		private PasswordLegacyVaultDeleteViewModel _deleteViewModel;
		private readonly Predicate<object> _searchPredicate;
		public PasswordLegacyVaultListViewModel(PasswordViewModel passwordViewModel, MainWindowViewModel mainWindowViewModel)
		{
			_passwordViewModel = passwordViewModel;
			_mainWindowViewModel = mainWindowViewModel;
			PasswordEntries = new ObservableCollection<PasswordVaultListItem>();
			PasswordEntriesCollection = new ListCollectionView(PasswordEntries);
			// nameof yields only "Title", so each list item is sorted by a property of that name
			// found on the item itself, in ascending order.
			PasswordEntriesCollection.SortDescriptions.Add(new SortDescription(nameof(PasswordVaultListItem.PwdEntry.Title), ListSortDirection.Ascending));

			LockCommand = new RelayCommand(LockVault);
			ClearSearchCommand = new RelayCommand(ClearSearch);
			AddCommand = new RelayCommand(CreateNewEntry);
			ChangeMasterPwdCommand = new RelayCommand(ChangeMasterPassword);
			SettingsCommand = new RelayCommand(ShowPwdVaultSettings);

			EntryNavigateCommand = new RelayCommand(NavigateToEntrySite);
			EntryViewCommand = new RelayCommand(ViewEntryPassword);
			EntryCopyUsernameCommand = new RelayCommand(CopyUsernameToClipboard);
			EntryCopyPasswordCommand = new RelayCommand(CopyEntryPasswordToClipboard);
			EntryEditCommand = new RelayCommand(EditEntry);
			EntryDeleteCommand = new RelayCommand(DeleteEntry);

			// Case-insensitive substring match on title, URL or username, so the term "MAIL"
			// matches a title "Gmail". A null URL or username counts as no match, while the title
			// is used without a null check.
			_searchPredicate = entry =>
			{
				if (string.IsNullOrEmpty(_searchTerm)) return true;
				var pwdEntry = (PasswordVaultListItem)entry;
				if(pwdEntry == null) return false;
				var realEntry = pwdEntry.PwdEntry;
				string term = _searchTerm.ToLowerInvariant();
				if (realEntry.Title.ToLowerInvariant().Contains(term)) return true;
				if (realEntry.Url?.ToLowerInvariant()?.Contains(term) == true) return true;
				if (realEntry.Username?.ToLowerInvariant()?.Contains(term) == true) return true;
				return false;
			};

			// With the LOCK preference the vault may auto-lock even with unsaved edits. Otherwise
			// it may lock only while PasswordViewModel reports no unsaved changes.
			PasswordManager.PwdAutoLock.CanLockCheck += (s, e) =>
			{
				if (GUI.Util.ServiceState.UserPreferences.PasswordVaultPreferences.UnsavedAction == Ipc.Protos.SSApp.PasswordVaultAutoLockUnsavedAction.LOCK)
				{
					e.InLockableState = true;
					return;
				}

				e.InLockableState = !_passwordViewModel.DirtyFlag;
			};

			// No warning is shown when notifications are off or when the user will be prompted.
			// The warning says when unsaved changes will be discarded, since under LOCK the lock goes
			// ahead over them.
			PasswordManager.PwdAutoLock.ShowWarning += (s, e) =>
			{
				if (!GUI.Util.ServiceState.UserPreferences.Notifications.PasswordVaultAutoLock) return;
				if (GUI.Util.ServiceState.UserPreferences.PasswordVaultPreferences.UnsavedAction == Ipc.Protos.SSApp.PasswordVaultAutoLockUnsavedAction.PROMPT) return;

				bool unsavedChangesWillBeDiscarded = _passwordViewModel.DirtyFlag && GUI.Util.ServiceState.UserPreferences.PasswordVaultPreferences.UnsavedAction == Ipc.Protos.SSApp.PasswordVaultAutoLockUnsavedAction.LOCK;
				_mainWindowViewModel.Notifications.ShowPasswordVaultLockWarning(discardedChanges: unsavedChangesWillBeDiscarded);
			};

			// The labels are recreated on read only after this raise, so bound text refreshes.
			// Each list item and any open lightbox view model is told to re-translate as well.
			L.LocaleChanged += (s, e) =>
			{
				OnPropertyChanged(
					nameof(SearchWatermarkText),
					nameof(UnlockedLabel),
					nameof(LockButtonText),
					nameof(ViewToolTip),
					nameof(CopyToolTip),
					nameof(EditToolTip),
					nameof(DeleteToolTip),
					nameof(AddToolTip),
					nameof(ChangeMasterPasswordToolTip),
					nameof(SettingsToolTip),
					nameof(HelpToolTip)
				);

				PasswordEntries.ForEach(p => p.InvalidateLocale());
				_currentAddEditViewModel?.InvalidateLocale();
				_deleteViewModel?.InvalidateLocale();
				_changeMasterPasswordViewModel?.InvalidateLocale();
			};

		}


		/*
		 * Command actions.
		 */

		private void LockVault(object parameter = null)
		{
			// Lock failures are logged and swallowed, so the command never throws into the UI.
			try
			{
				PwdManager.Lock();
			}
			catch (Exception ex)
			{
				Log.Exception(LogCat, ex);
			}
		}

		private void ClearSearch(object parameter = null)
		{
			SearchTerm = null;
		}

		private void CreateNewEntry(object parameter = null)
		{
			// The vault supplies a fresh entry, and isEditing false makes the lightbox treat it as
			// a new one.
			ShowAddEditLightBox(PwdManager.CreateNewEntry(), isEditing: false);
		}

		private void ChangeMasterPassword(object parameter = null)
		{
			// Kept in a field only so LocaleChanged can re-translate it while it is shown.
			_changeMasterPasswordViewModel = new PasswordLegacyVaultChangeMasterPasswordViewModel(_passwordViewModel);
			var changeMasterPw = new ChangePasswordView(_changeMasterPasswordViewModel);

			_passwordViewModel.CurrentLightBox = new LightBoxInfo(changeMasterPw);
		}

		private void ShowPwdVaultSettings(object parameter = null)
		{
			// Switches the main window to the settings page with the password-vault flyout item
			// selected.
			_mainWindowViewModel.UpdateView<ViewModel.Navigation.INavigationBarDefaultFlyoutMenuItemViewEntry>(
				updateNavigationBar: true,
				navBarButtonProvider: _mainWindowViewModel.SettingsViewModel,
				navBarFlyoutMenuItemProvider: _mainWindowViewModel.SettingsViewModel.PasswordVaultFlyoutMenuViewModel);
		}

		internal void NavigateToEntrySite(object parameter = null)
		{
			var pwEntry = parameter as PasswordVaultListItem;
			if (pwEntry == null) return;
			string url = null;
			try
			{
				url = pwEntry.PwdEntry.Url;
				if (!url.StartsWith("http:", StringComparison.OrdinalIgnoreCase) &&
					!url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
				{
					url = "https://" + url.TrimStart('.');
				}

				// UseShellExecute hands the URL to the shell, which opens the default browser.
				Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				Log.Exception(LogCat, ex, "URL: " + url);
			}
		}

		private void ViewEntryPassword(object parameter = null)
		{
			var pwEntry = parameter as PasswordVaultListItem;
			if (pwEntry == null) return;
			// Toggles display, so a second click hides the password again.
			pwEntry.IsPasswordShown = !pwEntry.IsPasswordShown;
		}

		internal void CopyUsernameToClipboard(object parameter = null)
		{
			var pwEntry = parameter as PasswordVaultListItem;
			if (pwEntry == null) return;

			// Entries with no username copy nothing, and the clipboard keeps its previous content.
			if (pwEntry.PwdEntry.Username == null) return;
			Clipboard.SetDataObject(pwEntry.PwdEntry.Username);
		}

		internal void CopyEntryPasswordToClipboard(object parameter = null)
		{
			var pwEntry = parameter as PasswordVaultListItem;
			if (pwEntry == null) return;

			// The secure password is disposed once the copy is done, but the clipboard receives a
			// plain string.
			using(var pwd = PasswordManager.PwdManager.GetPasswordForEntry(pwEntry.PwdEntry))
			{
				Clipboard.SetDataObject(pwd.ToUnsecureString());
			}
		}

		internal void EditEntry(object parameter = null)
		{
			var pwEntry = parameter as PasswordVaultListItem;
			if (pwEntry == null) return;

			// Edits the existing PwdEntry object rather than a copy made here.
			ShowAddEditLightBox(pwEntry.PwdEntry, true);
		}

		private void ShowAddEditLightBox(PasswordManager.PwdEntry entry, bool isEditing)
		{
			_currentAddEditViewModel = new PasswordLegacyVaultAddEditViewModel(_passwordViewModel, entry, isEditing);
			var addEdit = new AddEditView(_currentAddEditViewModel);

			_passwordViewModel.CurrentLightBox = new LightBoxInfo(addEdit);
		}

		internal void DeleteEntry(object parameter = null)
		{
			var pwEntry = parameter as PasswordVaultListItem;
			if (pwEntry == null) return;

			_deleteViewModel = new PasswordLegacyVaultDeleteViewModel(_passwordViewModel, pwEntry);
			// This view is built without a constructor argument, so the view model goes in through
			// DataContext.
			var view = new DeleteView { DataContext = _deleteViewModel };
			_passwordViewModel.CurrentLightBox = new LightBoxInfo(view);
		}


		/*
		 * Programmatic actions.
		 */

		public void ReloadAll()
		{
			// Entries are read from the vault and wrapped on a worker thread. Only the swap into
			// the bound collection runs on the dispatcher, at Loaded priority.
			Task.Run(() =>
			{
				var entries = PwdManager.All().Select(p => new PasswordVaultListItem(p)).ToList();
				Application.Current.Dispatcher.SafeInvoke(() =>
				{
					lock (PasswordEntries)
					{
						PasswordEntries.Clear();
						PasswordEntries.AddRange(entries);
					}
				}, System.Windows.Threading.DispatcherPriority.Loaded);
			});
		}

		public void ClearAll()
		{
			lock (PasswordEntries)
			{
				// The clear itself is dispatched at Loaded priority, and the lock covers only that
				// dispatch call.
				Application.Current.Dispatcher.SafeInvoke(PasswordEntries.Clear, System.Windows.Threading.DispatcherPriority.Loaded);
			}
		}

		public void AddEntry(PwdEntry entry)
		{
			lock (PasswordEntries)
			{
				// A PwdEntry that is already wrapped in the list is not added a second time.
				if (!PasswordEntries.Any(p => p.PwdEntry == entry))
				{
					PasswordEntries.Add(new PasswordVaultListItem(entry));
				}
			}
		}

		public void RemoveEntry(PasswordVaultListItem item)
		{
			lock (PasswordEntries)
			{
				// An item not in the list is ignored.
				var found = PasswordEntries.FirstOrDefault(p => p == item);
				if (found == null) return;
				PasswordEntries.Remove(found);
			}
		}
	}
}
