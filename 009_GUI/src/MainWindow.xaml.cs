/*
 * Code-behind for the main window. It keeps track of DPI changes so the window redraws at the
 * right scale, passes window state and visibility changes to the shared view model, and turns
 * every close request into a hide. Once the view model raises AppNowReady, extra handlers tell
 * SSApp over IPC to suspend or resume account polling as the window is minimized, hidden or shown.
 * A hook on window messages reapplies the UI theme when the system color set changes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Threading.Tasks;
using GUI.ViewModel;
using static Ipc.Protos.SSApp.SSApp;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Win32;
using GUI.Util;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI
{
	public partial class MainWindow : Window
	{
		private readonly MainWindowViewModel _mainWindowViewModel;
		/// <summary>
		/// Last seen pixels-per-inch pair. It starts at zero, so the first real DPI that is
		/// reported counts as a change.
		/// </summary>
		private Point _dpiData = new(0, 0);
		/// <summary>
		/// Set on every DPI change and cleared after a redraw on the next visibility change, so a
		/// window that was hidden during the change is repainted later.
		/// </summary>
		private bool _dpiChanged;

		public bool ReadyToShow { get; private set; }

		public MainWindow()
		{
			Loaded += (s, e) => CapsLockHelper.Initialise();

			// Needs to be before InitializeComponent, so that right size windows are produced in many situations
			DpiChanged += (s, e) =>
			{
				// Acts only when either axis differs. For example, moving from a 96 to a 144 PPI
				// monitor stores both values and flags a redraw.
				if (_dpiData.X != (double)e.NewDpi.PixelsPerInchX
				    || _dpiData.Y != (double)e.NewDpi.PixelsPerInchY)
				{
					_dpiData.X = e.NewDpi.PixelsPerInchX;
					_dpiData.Y = e.NewDpi.PixelsPerInchY;
					_dpiChanged = true;

					// A hidden window skips the redraw here, and the flag makes IsVisibleChanged
					// do it instead.
					if (IsVisible)
					{
						InvalidateVisual();
					}
				}
			};

			InitializeComponent();
			DataContext = _mainWindowViewModel = MainWindowViewModel.Instance;
			// The polling handlers need the SSApp client, so they are attached only after the app
			// reports it is ready.
			_mainWindowViewModel.AppNowReady += SetupNowConnected;

			StateChanged += (sender, args) =>
			{
				_mainWindowViewModel.RaiseWindowStateChanged(WindowState);
			};

			IsVisibleChanged += (sender, args) =>
			{
				_mainWindowViewModel.RaiseWindowVisibilityChanged(IsVisible);

				if (_dpiChanged)
				{
					InvalidateVisual();
					_dpiChanged = false;
				}
			};

			// The close is always cancelled, so the process keeps running. Onboarding can keep the
			// window open as it is; otherwise the view model hides it.
			Closing += (s, e) =>
			{
				// If closed externally, cancel it and hide the window instead
				if (MainWindowViewModel.Instance.OnboardingScanViewModel?.KeepWindowOpen() ?? false)
				{
					Log.Info("Cancelling main window close...");
					e.Cancel = true;
					return;
				}

				e.Cancel = true;
				_mainWindowViewModel.IsMainWindowVisible = false;
			};

			ReadyToShow = true;
		}

		private void SetupNowConnected()
		{
			StateChanged += (sender, args) =>
			{
				// WindowState is captured here, before the IPC call, so the async callback uses
				// the state as it was when the event fired.
				var state = WindowState;

				try
				{
					IpcClients.InvokeAsync<SSAppClient>(async ssAppClient =>
					{
						// Let SSApp know when not to poll for account updates
						if (state == WindowState.Minimized)
						{
							await ssAppClient.SuspendAccountPollingAsync(new Empty());
						}
						else if (ServiceState.IsLoggedIn)
						{
							await ssAppClient.RefreshUserAccountAsync(new Empty());
							await ssAppClient.ResumeAccountPollingAsync(new Empty());
						}
					});
				}
				catch (Exception ex)
				{
					Log.Exception("AppNowReady", ex, "Gui");
				}
			};

			IsVisibleChanged += (sender, args) =>
			{
				bool visibility = IsVisible;

				try
				{
					// Unlike the state handler, this one suspends polling whenever the window is
					// hidden or the user is logged out.
					IpcClients.InvokeAsync<SSAppClient>(async ssAppClient =>
					{
						// Let SSApp know when not to poll for account updates
						if (visibility && ServiceState.IsLoggedIn)
						{
							await ssAppClient.RefreshUserAccountAsync(new Empty());
							await ssAppClient.ResumeAccountPollingAsync(new Empty());
						}
						else
						{
							await ssAppClient.SuspendAccountPollingAsync(new Empty());
						}
					});
				}
				catch (Exception ex)
				{
					Log.Exception("AppNowReady", ex, "Gui");
				}
			};
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			// The hook is added only when the window is backed by a Win32 HwndSource.
			if (PresentationSource.FromVisual(this) is HwndSource source)
			{
				source.AddHook(WndProc);
			}

			Dispatcher.SafeBeginInvoke(() =>
			{
				Icon = ResourceHelper.GetIconSource("/ArgonIcon.png");
			});
		}

		private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
		{
			// Windows sends WM_SETTINGCHANGE with lParam "ImmersiveColorSet" when the light/dark
			// or accent colors change. The theme is reapplied on a background task.
			if (msg == NativeMethods.WM_SETTINGCHANGE
				&& wParam == nint.Zero
				&& Marshal.PtrToStringUni(lParam) == "ImmersiveColorSet")
			{
				Task.Run(() => MainWindowViewModel.SetUiTheme(null, true));
			}

			// handled is left false, so the message still goes on to normal processing.
			return nint.Zero;
		}
	}
}
