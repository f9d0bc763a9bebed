/*
 * Drives the legacy vault unlock screen. Each keystroke in the password box resets the right/wrong
 * state and swings a dial angle for animation. UnlockCommand validates that the password is not
 * empty, then unlocks the vault off the UI thread with the user's auto-lock timeout, guarded so
 * only one unlock runs at a time. Success or a wrong password is reported through
 * EnteredCorrectPwd, EnteredWrongPwd and the validator. The password is cleared and the parent
 * PasswordViewModel is asked to update its view afterwards, and the vault's Locked event refreshes
 * IsUnlocked.
 */
using GUI.ViewModel.LightBox;
using PasswordManager;
using System;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Validation;

namespace GUI.ViewModel.Home
{
	public class PasswordLegacyVaultUnlockViewModel : ParentViewModel
	{
		public int UnlockedAnimationDurationMS => 1000;
		private SecureString _password;

		public ITranslatable MessageText => L.I(Strings.pwVaultMessage, () => L.Args(ButtonText.Translation));

		public SecureString Password
		{
			get => _password;
			set
			{
				// Only a non-empty value that differs from the current one resets the outcome
				// flags and moves the dial. Setting null or an empty value just stores it.
				if (value?.Length > 0 && value != Password)
				{
					EnteredCorrectPwd = false;
					EnteredWrongPwd = false;

					// fake turning a dial per char entry
					TurnDial(value.Length);
				}

				_password = value;
				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => Password));
			}
		}

		private bool _isPasswordVisible;
		public bool IsPasswordVisible
		{
			get => _isPasswordVisible;
			set
			{
				if (_isPasswordVisible == value) return;
				_isPasswordVisible = value;
				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => IsPasswordVisible));
			}
		}

		private bool _isUnlocking;
		public bool IsUnlocking
		{
			get => _isUnlocking;
			set
			{
				if (_isUnlocking == value) return;
				_isUnlocking = value;
				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => IsUnlocking));
			}
		}

		private bool _enteredWrongPwd;
		public bool EnteredWrongPwd
		{
			get => _enteredWrongPwd;
			set
			{
				if (_enteredWrongPwd == value) return;
				_enteredWrongPwd = value;
				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => EnteredWrongPwd));
			}
		}

		private bool _enteredCorrectPwd;
		public bool EnteredCorrectPwd
		{
			get => _enteredCorrectPwd;
			set
			{
				if (_enteredCorrectPwd == value) return;
				_enteredCorrectPwd = value;
				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => EnteredCorrectPwd));
			}
		}

		private double _keyPressAngle;
		public double KeyPressAngle
		{
			get => _keyPressAngle;
			set
			{
				if (_keyPressAngle == value) return;
				_keyPressAngle = value;
				OnPropertyChanged(PropertyExtractor.GetPropertyName(() => KeyPressAngle));
			}
		}

		public bool IsUnlocked => !PwdManager.IsLocked;

		public ITranslatable HeaderText { get; } = L.I(Strings.pwVaultTitle);
		public ITranslatable WatermarkText { get; } = L.I(Strings.masterPwdWatermark);
		public ITranslatable ButtonText { get; } = L.I(Strings.unlockButton); 
		public System.Windows.Input.ICommand UnlockCommand { get; }

		
		private Validater _passwordValidater;
		public Validater PasswordValidater
		{
			get => _passwordValidater;
			set
			{
				if (Equals(_passwordValidater, value)) return;
				_passwordValidater = value;
				OnPropertyChanged(nameof(PasswordValidater));
			}
		}


		private readonly PasswordViewModel _passwordViewModel;
		private readonly MainWindowViewModel _mainWindowViewModel;
		public PasswordLegacyVaultUnlockViewModel(PasswordViewModel passwordViewModel, MainWindowViewModel mainWindowViewModel)
		{
			_passwordViewModel = passwordViewModel;
			_mainWindowViewModel = mainWindowViewModel;
			// The Task from Unlock is not awaited here, so the command returns at once and all
			// outcomes are reported through properties.
			UnlockCommand = new RelayCommand(obj => { Unlock(obj); });

			L.LocaleChanged += (s, e) => OnPropertyChanged(
				nameof(MessageText),
				nameof(HeaderText),
				nameof(WatermarkText),
				nameof(ButtonText));

			// Locked can be raised from any thread, so the IsUnlocked notification is marshalled
			// to the dispatcher.
			PwdManager.Locked += (s, e) =>
			{
				Application.Current.Dispatcher.SafeInvoke(() =>
				{
					OnPropertyChanged(nameof(IsUnlocked));
				}, System.Windows.Threading.DispatcherPriority.Loaded);
			};
		}

		private async Task Unlock(object parameter = null)
		{
			EnteredWrongPwd = false;
			EnteredCorrectPwd = false;
			IsPasswordVisible = false;

			// A copy is unlocked with, so clearing Password afterwards cannot alter the value the
			// vault is using. With no password entered, nothing else happens.
			var pwd = Password?.Copy();
			if (pwd == null) return;

			PasswordValidater = new Validater(input =>
			{
				var validity = new ValidationResult { IsValid = !string.IsNullOrEmpty(input) };
				if (!validity.IsValid)
				{
					validity.Messages.Add(L.I(LocalisedStrings.PasswordVault_PasswordVaultValidateNotEmpty));
				}
				return validity;
			});

			// The plain text exists only inside this block, long enough for the validator to check
			// it.
			using (var pinnedStr = new PinnedString(pwd, ex => Log.Exception(LogCat, ex)))
			{
				if (!PasswordValidater.Validate(pinnedStr.String).IsValid)
				{
					return;
				}
			}

			// Guard taken after validation: a second call made while an unlock is running returns
			// here.
			lock (this)
			{
				if (IsUnlocking) return;
				IsUnlocking = true;
			}

			try
			{
				long autoLockMs = GUI.Util.ServiceState.UserPreferences.PasswordVaultPreferences.AutoLockTimeoutMs;
				await Task.Run(() =>
				{
					// Throws InvalidCredentialException for a wrong master password, and the catch
					// below turns it into validation feedback.
					PwdManager.Unlock(pwd, autoLockMs);
				}).ConfigureAwait(true);

				// if it doesn't throw, it's yielded us success
				EnteredCorrectPwd = true;

				// hide so streamers can't see it going away.
				await Task.Run(() =>
				{
					Sleeper.Sleep(UnlockedAnimationDurationMS);
					Application.Current.Dispatcher.SafeInvoke(() =>
					{
						Password = null;
					}, System.Windows.Threading.DispatcherPriority.Loaded);
				}).ConfigureAwait(true);
			}
			catch (System.Security.Authentication.InvalidCredentialException icEx)
			{
				Application.Current.Dispatcher.SafeInvoke(() =>
				{
					// The validator is swapped for one that always fails with the vault's message,
					// and Validate(null) forces that message to show.
					PasswordValidater = new Validater(input => new ValidationResult { IsValid = false, Messages = { icEx.Message.WrapAsTranslatable() } });
					PasswordValidater.Validate(null);
					EnteredWrongPwd = true;
				}, System.Windows.Threading.DispatcherPriority.Loaded);
			}
			catch (Exception ex)
			{
				Log.Exception(LogCat, ex);
				// Any other failure is logged and shown as a generic error with the exception
				// message on a new line.
				var msg = L.I(LocalisedStrings.General_SomethingWentWrongTryAgainMessageX, () => L.Args(Environment.NewLine, ex.Message));
				_mainWindowViewModel.ShowAdhocErrorLightbox(msg, L.I(Strings.problem));
			}
			finally
			{
				lock (this)
				{
					// Runs on every path. The view update comes before Password is cleared, as the
					// line's own note requires.
					Application.Current.Dispatcher.SafeInvoke(() =>
					{
						IsUnlocking = false;
						_passwordViewModel.UpdateView(false);
						Password = null; // done after the application has responded to IsUnlocked to prevent an extra unlock screen display flicker
						OnPropertyChanged(nameof(IsUnlocked));
					}, System.Windows.Threading.DispatcherPriority.Loaded);
				}
			}
		}

		private void TurnDial(int length)
		{
			// fake turning a dial per char entry
			double delta = GetRandom(0, 180);
			// The dial direction alternates with the character count: length 3 adds a random 0–180
			// degrees, and length 4 subtracts one.
			if (length % 2 != 0)
			{
				KeyPressAngle += delta;
			}
			else
			{
				KeyPressAngle -= delta;
			}
		}

		private System.Random _random;
		private double GetRandom(double min, double max)
		{
			// Created on first use, seeded from the tick count. With NextDouble 0.5, min 0 and max
			// 180, the result is 90.
			if (_random == null) _random = new System.Random(Environment.TickCount);

			// to the 15th decimal place
			return ((double)_random.NextDouble()) * (max - min) + min;
		}
	}
}
