/*
 * Shows the not-enough-disk-space install error and offers to free space by running a junk scan,
 * deleting what it finds and then retrying. The primary button runs `Clean`, which always calls
 * the retry callback passed to the constructor when it finishes. The secondary button first
 * retries through that same callback. After `ErrorStillOccurring` has been called, the secondary
 * button instead opens a help link and sends a support metric. Title, message and button texts are
 * computed from `IsCleaning` and from the count of previous attempts, so each change to either
 * raises change notifications for the texts that depend on it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GUI.Controls;
using GUI.Model;
using GUI.Util;
using GUI.ViewModel.Home;
using Ipc.Protos;
using Ipc.Protos.Antivirus;
using Ipc.Protos.JunkCleaner;
using Utilizr;
using Utilizr.Globalisation;
using Utilizr.Globalisation.Extensions;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.ViewModel
{
    public class OutOfDiskSpaceErrorViewModel : ParentViewModel, IAvEngineErrorViewModel
    {
        public bool IsRestartError { get; }
        public QualeRaInstallError CurrentError { get; } = QualeRaInstallError.NotEnoughDiskSpace;

        /// <summary>
        /// Nullable so the secondary command can fall back to the contact-support link and report
        /// in its metric whether a knowledge base link was present.
        /// </summary>
        public SS_URL? KnowledgeBaseHelpLink { get; } = SS_URL.KB_EPP_SDK_DISK_SPACE;

        public double ButtonIconWidth
        {
            get => _buttonIconWidth; set
            {
                // Setters in this class return early on equal values so bindings are not notified
                // of non-changes.
                if (_buttonIconWidth == value)
                {
                    return;
                }

                _buttonIconWidth = value;
                OnPropertyChanged(nameof(ButtonIconWidth));
            }
        }

        public double ButtonIconHeight
        {
            get => _buttonIconHeight; set
            {
                if (_buttonIconHeight == value)
                {
                    return;
                }

                _buttonIconHeight = value;
                OnPropertyChanged(nameof(ButtonIconHeight));
            }
        }

        public string ButtonIcon
        {
            get => _buttonIcon; set
            {
                if (string.Equals(_buttonIcon, value))
                {
                    return;
                }

                _buttonIcon = value;
                OnPropertyChanged(nameof(ButtonIcon));
            }
        }

        public double ButtonHelpInfoIconWidth
        {
            get => _buttonHelpInfoIconWidth;
            set
            {
                if (_buttonHelpInfoIconWidth == value)
                {
                    return;
                }

                _buttonHelpInfoIconWidth = value;
                OnPropertyChanged(nameof(ButtonHelpInfoIconWidth));
            }
        }

        public double ButtonHelpInfoIconHeight
        {
            get => _buttonHelpInfoIconHeight;
            set
            {
                if (_buttonHelpInfoIconHeight == value)
                {
                    return;
                }

                _buttonHelpInfoIconHeight = value;
                OnPropertyChanged(nameof(ButtonHelpInfoIconHeight));
            }
        }

        public string ButtonHelpInfoIcon
        {
            get => _buttonHelpInfoIcon; set
            {
                if (string.Equals(_buttonHelpInfoIcon, value))
                {
                    return;
                }

                _buttonHelpInfoIcon = value;
                OnPropertyChanged(nameof(ButtonHelpInfoIcon));
            }
        }

        public LazyUI ButtonsUI { get; }

        /// <summary>
        /// The title depends only on whether cleaning is in progress.
        /// </summary>
        public ITranslatable TitleText
        {
            get
            {
                if (IsCleaning)
                {
                    return L.I(OWEB.GUI_0141dd90545c46e2aff77ebcd7b4a336);
                }
                else
                {
                    return L.I(OWEB.GUI_38b35b6d167e4ae1b70bfad0043464ab);
                }
            }
        }
        public ITranslatable MessageText
        {
            get
            {
                // Cleaning takes precedence: during a second attempt the cleaning message shows,
                // not the repeated-failure message.
                if (IsCleaning)
                {
                    return L.I(OWEB.GUI_99fc7a9b475a4da494981be09003c8d5, () => L.Args(Brand.Config.Instance.BrandDisplayName));
                }
                if (HasAlreadyAttemptedCleanUpPreviously)
                {
                    return L.I(OWEB.GUI_d65d031ef6394a9ca541074825b36311);
                }

                // The line break is passed as a format argument so the translated text can split
                // across lines.
                return L.I(OWEB.GUI_9ea57b0c928b44fe931d4f7b14849155, () => L.Args(Environment.NewLine));
            }
        }

        public ITranslatable PrimaryButtonText {
            get
            {
                if (IsCleaning)
                {
                    return L.I(OWEB.GUI_33f32f604b4c41af942952ab1e3cd136);
                }
                if (HasAlreadyAttemptedCleanUpPreviously)
                {
                    return L.I(OWEB.GUI_111e2e871a1f40bbae98707c78823dfe);
                }

                return L.I(OWEB.GUI_b83eeafceb1841f68dc93ede7ca71f48);
            }
        }
        /// <summary>
        /// Depends only on the attempt count, which is why the `IsCleaning` setter does not raise a
        /// change for it.
        /// </summary>
        public ITranslatable SecondaryButtonText
        {
            get
            {
                if (HasAlreadyAttemptedCleanUpPreviously)
                {
                    return L.I(OEVT.BTN_CONTACT_SUPPORT);
                }

                return L.I(OEVT.CANCEL);
            }
        }

        // We need this since the underlying error is often transient.
        private int _previousCleanAttempts;

        public bool IsCleaning
        {
            get => _isCleaning;
            set
            {
                if (_isCleaning == value)
                {
                    return;
                }

                // Raises changes for every text that reads `IsCleaning`, as well as for the flag
                // itself.
                _isCleaning = value;
                OnPropertyChanged(nameof(TitleText));
                OnPropertyChanged(nameof(MessageText));
                OnPropertyChanged(nameof(PrimaryButtonText));
                OnPropertyChanged(nameof(IsCleaning));
            }
        }
        private bool _isCleaning;

        public bool HasCleanUpRan
        {
            get => _hasCleanUpRan;
            set
            {
                if (_hasCleanUpRan == value)
                {
                    return;
                }

                _hasCleanUpRan = value;
                OnPropertyChanged(nameof(HasCleanUpRan));
            }
        }
        private bool _hasCleanUpRan;

        /// <summary>
        /// Becomes true after the first `ErrorStillOccurring` call, for example when the count goes
        /// from 0 to 1.
        /// </summary>
        public bool HasAlreadyAttemptedCleanUpPreviously => this._previousCleanAttempts > 0;

        public ICommand PrimaryButtonClickCommand { get; }
        public ICommand SecondaryButtonClickCommand
        {
            get
            {
                return _secondaryButtonClickCommand;
            }
            set
            {
                if (Equals(_secondaryButtonClickCommand, value))
                {
                    return;
                }

                _secondaryButtonClickCommand = value;
                OnPropertyChanged(nameof(SecondaryButtonClickCommand));
            }
        }
        private ICommand _secondaryButtonClickCommand;


        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly System.Action<IAvEngineErrorViewModel> _retryAction;

        private double _buttonIconWidth = 24;
        private double _buttonIconHeight = 24;
        private string _buttonIcon = FONT_AWESOME.info_circle;
        private double _buttonHelpInfoIconWidth = 24;
        private double _buttonHelpInfoIconHeight = 24;
        private string _buttonHelpInfoIcon = FONT_AWESOME.external_link;

        public OutOfDiskSpaceErrorViewModel(MainWindowViewModel mainVm, Action<IAvEngineErrorViewModel> retryAction)
        {
            this._mainWindowViewModel = mainVm;
            this._retryAction = retryAction;

            // `Clean` returns a `Task` that is not awaited here, so it catches and logs its own
            // exceptions rather than letting them escape unobserved.
            PrimaryButtonClickCommand = new RelayCommand(obj =>
            {
                Clean(obj);
            });
            SecondaryButtonClickCommand = new RelayCommand(obj =>
            {
                if (HasAlreadyAttemptedCleanUpPreviously)
                {
                    // The knowledge base link is used when set; otherwise the contact-support link
                    // is used.
                    SS_URL urlKey = KnowledgeBaseHelpLink ?? SS_URL.CONTACT_SUPPORT;
                    WebLinks.LoginToWebsiteAsync(new WebAnalyticsInfo(true, urlKey));
                    var metricProps = new Dictionary<string, object> { { MetricCons.CategoryNames.KnowledgeBaseLaunched, KnowledgeBaseHelpLink != null } };
                    metric_geezer.MetricGeezer.Send(p => p.OnBehaviourSupport(
                        MetricCons.ClickNames.DiskSpace,
                        MetricCons.PageNames.DiskSpace,
                        metricProps));
                }
                else
                {
                    // Before any failed attempt, this button hands control back through the same
                    // retry callback that `Clean` uses.
                    retryAction(this);
                }

            });


            // Built on first use, with this view model as `DataContext` so the buttons bind to the
            // commands and texts above.
            ButtonsUI = new LazyUI(() => new SdkErrorDiskSpaceCleanUpButtons { DataContext= this });
        }

        /// <summary>
        /// Called when a retry still hits the error. It bumps the attempt count and raises every
        /// property derived from it, so the message, both button labels and the secondary button's
        /// behaviour all change together.
        /// </summary>
        public void ErrorStillOccurring()
        {
            _previousCleanAttempts++;

            OnPropertyChanged([
                nameof(HasAlreadyAttemptedCleanUpPreviously),
                nameof(TitleText),
                nameof(MessageText),
                nameof(PrimaryButtonText),
                nameof(SecondaryButtonText)
            ]);
        }

        /// <summary>
        /// Raises changes for all texts without touching state, so bindings re-read them.
        /// </summary>
        public void InitText()
        {
            OnPropertyChanged([
                nameof(TitleText),
                nameof(MessageText),
                nameof(SecondaryButtonText),
                nameof(PrimaryButtonText)
            ]);
        }

        /// <summary>
        /// Sets `IsCleaning` for the duration, runs a junk scan segment into a fresh results
        /// object, deletes the found junk, and then always hands back to the retry callback.
        /// </summary>
        async Task Clean(object parameter = null)
        {
            try
            {
                IsCleaning = true;

                var results = new CleanUpResults();
                Log.Info(LogCat, "Running CleanUpScanScanning segment");
                await CleanUpScanScanningViewModel.DoJunkScanSegment(results, LogCat);

                var jvm = results.CreateJunkViewModel(_mainWindowViewModel, false);
                // Deletion runs only when the summary, the found categories and the junk view
                // model all exist; otherwise it goes straight to the `finally` block and retries
                // anyway.
                if (results.JunkCleanerSummary != null && results.JunkCleanerFound != null && jvm != null)
                {
                    JunkCleanerScanSummary summary = results.JunkCleanerSummary;
                    Log.Info(LogCat, $"JunkCleaner found {summary.FoundCount.ToStringDefault()} files to delete ({ByteConverter.ToBytesString(summary.FoundBytes, 0, false)}).");
                    foreach (var (cleanerType, category) in results.JunkCleanerFound)
                    {
                        // Every found category is marked for deletion except the `CompleteUser`
                        // one.
                        if (cleanerType != JunkCleanerType.CompleteUser)
                        {
                            category.IsDeletePending = true;
                        }
                    }

                    // Forces removal to be allowed for the install case; the caller re-checks disk
                    // space through the retry callback.
                    await jvm.RemoveFiles(forceAllowForSdkInstall: true);
                }
            }
            catch (Exception ex)
            {
                // Logged rather than rethrown, because nothing awaits this task and the retry in
                // `finally` still has to run.
                Log.Exception(LogCat, ex);
            }
            finally
            {
                // Runs on success and on failure. It records that cleanup ran, clears the cleaning
                // state so texts revert, and invokes the retry so the caller can check again
                // whether the error persists.
                HasCleanUpRan = true;
                IsCleaning = false;
                _retryAction(this);
            }
        } }
}
