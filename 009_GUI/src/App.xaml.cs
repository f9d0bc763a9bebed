using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Brand;
using GUI.Util;
using GUI.ViewModel;
using Ipc.Protos.SSApp;
using static SecurityService.SSApp;
using Utilizr.Info;
using Utilizr.Logging;
using Utilizr.Util;
using Utilizr.Win;
using Utilizr.WPF;
using Utilizr.WPF.Util;
using Utilizr.WPF.Extension;
using HelperClient;
using metric_geezer;
using SecurityService.Util;

namespace GUI
{
	public partial class App
	{
		/// <summary>
		/// Runs in the constructor, before OnStartup has set up logging.
		/// </summary>
		public App()
		{
			Switches.CheckForAdmin();
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			Brand.TestDiscoverabilityHack.Prevent();
			string logName = "\\main.log";
			string dir = "gui";

			// If started with --uninstall-confirm, use a separate log directory
			if (Switches.IsUninstallConfirm)
			{
				dir = "uninstall-confirm";
			}

			try
			{
				// For example "gui\main.log" under the log directory, or
				// "uninstall-confirm\main.log" when confirming an uninstall.
				SetupLogging(dir + logName);
			}
			catch (UnauthorizedAccessException)
			{
				// Fall back to a uniquely named log directory
				SetupLogging($"{dir}_{Environment.TickCount64}{logName}");
			}

			// Handle uncaught exceptions
			AppDomain.CurrentDomain.UnhandledException += CrashHandler.HandleCrash;

			// Set a default frame rate based on the performance of the hardware
			WpfSpec.SetDefaultFrameRateForSystemSpec();

			// exiting is good time to do cleanup
			Exit += OnExit;

			var args = Environment.GetCommandLineArgs();
			var combinedParameters = string.Join(" ", args);
			Log.Info("Execution Parameters: " + combinedParameters);

			var switches = Switches.Instance;
			// Initialize Analytics
			AnalyticsHelper.InitForUnauth(AnalyticsProcess.GUI);

			// Blocks until all three settings singletons have loaded, before any window is chosen.
			PreLoadables();

			Switches.CheckForWSCRenewal();

			// Uninstall-confirm and IPC-retry launches skip the running-app check.
			if (!Switches.IsUninstallConfirm && !Switches.IsIpcErrorRetry)
			{
				switches.CheckForRunningApp();
			}

			GuaranteeLanguage();

			// Make sure we open on the correct theme
			MainWindowViewModel.SetUiTheme(null, false);

			try
			{
				// Handle which startup window is to be shown
				if (Switches.IsUninstallConfirm)
				{
					Log.Info(nameof(OnStartup), "Initializing Uninstall Confirm Window");
					// Replaces the App.xaml StartupUri, so this window opens instead of
					// MainWindow.
					StartupUri = new Uri("Windows/UninstallConfirmWindow.xaml", UriKind.Relative);
				}
				else
				{
					if (Switches.IsInstalled)
					{
						MetricGeezer.Send(p => p.OnLifeInstall("Gui", null));
					}

					Log.Info(nameof(OnStartup), "Initializing Main Window");
					StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
				}
			}
			catch (Exception ex)
			{
				Log.Exception($"Error occurred in {nameof(OnStartup)}", ex, "Gui");

				// Rethrown after logging, so startup stops instead of going on without a window.
				throw;
			}

			base.OnStartup(e);
		}

#pragma warning disable CA1822
		/// <summary>
		/// Load failures are only logged here. Startup continues.
		/// </summary>
		private void PreLoadables()
		{
			try
			{
				// This  just loads the singletons so that any unexpected errors can be caught before the window is initialized.
				Task.WhenAll(
					Task.Run(() => Console.WriteLine(Loadable<CachedSettings>.Instance)),
					Task.Run(() => Console.WriteLine(Loadable<ScanStoredSwitches>.Instance)),
					Task.Run(() => Console.WriteLine(Loadable<WebshieldStoredSwitches>.Instance))
				).Wait();
			}
			catch (Exception ex)
			{
				Log.Exception($"Error occurred in {nameof(OnStartup)}", ex, "Gui");
			}
		}
#pragma warning restore CA1822

		/// <summary>
		/// The saved setting comes first, then the Windows UI language. If both fail, the current
		/// language is left as it is.
		/// </summary>
		private void GuaranteeLanguage()
		{
			string language = null;
			try
			{
				var cached = Loadable<CachedSettings>.Load("Gui");
				language = cached.Language;
			}
			catch (Exception ex)
			{
				Log.Exception(nameof(GuaranteeLanguage), ex, "Exception while getting SSApp's language config");
			}

			// Use windows language as a fallback
			if (language == null)
			{
				try
				{
					language = System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag;
				}
				catch (Exception ex)
				{
					Log.Exception(nameof(GuaranteeLanguage), ex, "Exception while getting system language");
				}
			}

			// If language is not null, we are guaranteed to have at least one at this point
			if (language != null)
			{
				Log.Info(nameof(GuaranteeLanguage), $"Language: {language}");
				Utilizr.Globalisation.L.SetLanguage(language);
			}
		}

		/// <summary>
		/// Checks SingletonCreated first, so exiting never creates the view model just to close the
		/// tray icon.
		/// </summary>
		private void OnExit(object sender, ExitEventArgs e)
		{
			try
			{
				if (MainWindowViewModel.SingletonCreated)
				{
					MainWindowViewModel.Instance.TrayIcon.ExitApp(false);
				}
			}
			catch (Exception ex)
			{
				Log.Exception($"Exception in {nameof(OnExit)}", ex, "Gui");
			}
		}

		/// <summary>
		/// The root and app name must be set before LogDirectory is read. An empty brand name
		/// throws, and OnStartup does not catch that.
		/// </summary>
		private void SetupLogging(string logName = "main.log")
		{
			AppInfo.DirectoryRoot = AppInfoRoot.ProgramData;
			AppInfo.AppName = Loadable<Config>.Instance.BrandName;

			if (string.IsNullOrEmpty(AppInfo.AppName))
			{
				throw new InvalidOperationException($"AppName is null or empty. brand.config is found: {File.Exists(Config.FilePath)}");
			}

			Log.BasicConfigure(Path.Combine(AppInfo.LogDirectory, logName));
		}
	}
}
