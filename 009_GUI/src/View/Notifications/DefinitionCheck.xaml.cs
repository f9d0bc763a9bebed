using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GUI.Util;
using Ipc.Protos.SSApp;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Extension;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Tray notification that asks the service to check for new virus definitions and shows how
    /// the check went.
    /// </summary>
    public partial class DefinitionCheck : UserControl, INotification, INotifyPropertyChanged
    {
        private const string LogCat = "DefinitionCheck";

        public event PropertyChangedEventHandler PropertyChanged;
        public event CloseNotificationDelegate Close;
        public event EventHandler Actioned;

        public string AnalyticsName { get; } = "definition_check";
        public string AnalyticsType { get; } = "definitions";
        public string AnalyticsSource { get; }
        public Dictionary<string, object> AnalyticsProperties { get; }

        /// <summary>
        /// Starts as Checking, so the notification reads as busy and checking before the first
        /// reply arrives.
        /// </summary>
        public VirusDefinitionState State { get; private set; } = VirusDefinitionState.Checking;

        /// <summary>
        /// These are the in-progress states; every other state is a final outcome and ends the busy
        /// display.
        /// </summary>
        public bool IsBusy => State is VirusDefinitionState.NotStarted or VirusDefinitionState.Checking
            or VirusDefinitionState.Received or VirusDefinitionState.Updating or VirusDefinitionState.Applying;

        public ITranslatable Title { get; } = L._I("Virus definitions");

        /// <summary>
        /// The default arm covers the in-progress states and any state not listed, so they all read
        /// as still checking.
        /// </summary>
        public ITranslatable Message => State switch
        {
            VirusDefinitionState.SuccessNoUpdate => L._I("Your virus definitions are up to date."),
            VirusDefinitionState.SuccessUpdatedDefintions => L._I("Your virus definitions have been updated."),
            VirusDefinitionState.NotInstalled => L._I("The antivirus engine is not installed."),
            VirusDefinitionState.Error or VirusDefinitionState.ErrorDownload or VirusDefinitionState.Unknown => L._I("The virus definitions could not be updated. Please try again later."),
            _ => L._I("Checking for new virus definitions..."),
        };

        public ICommand CloseCommand { get; }

        public DefinitionCheck(bool userInitiated)
        {
            AnalyticsSource = userInitiated ? "user" : "auto";
            AnalyticsProperties = new Dictionary<string, object> { { "user_initiated", userInitiated } };
            CloseCommand = new RelayCommand(obj => Close?.Invoke(false));

            InitializeComponent();
            // Set on LayoutRoot rather than on the control, so a DataContext given by the host is
            // left alone.
            LayoutRoot.DataContext = this;

            // Started only after the bindings exist, so the first state change reaches them. The
            // constructor cannot await, so the task is discarded; CheckAsync catches failures from
            // the call itself.
            _ = CheckAsync();
        }

        private async System.Threading.Tasks.Task CheckAsync()
        {
            try
            {
                await IpcClients.InvokeAsync<SSApp.SSAppClient>(async app =>
                {
                    // using disposes the streaming call when reading ends, including when it
                    // throws.
                    using var call = app.CheckForNewDefinitions(new Empty());
                    await foreach (var response in call.ResponseStream.ReadAllAsync())
                    {
                        // Each streamed state replaces the previous one; the last state the
                        // service sends is the one that stays.
                        SetState(response.DefinitionState);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(LogCat, ex, "Definition check failed");
                // Any failure, including a dropped stream, ends as Error so the notification stops
                // looking busy.
                SetState(VirusDefinitionState.Error);
            }
        }

        private void SetState(VirusDefinitionState state)
        {
            // Replies arrive off the UI thread, so State and its change events are set through the
            // dispatcher. With no Application, the update is dropped.
            Application.Current?.Dispatcher.SafeInvoke(() =>
            {
                State = state;
                // IsBusy and Message are derived from State, so they are raised together with it.
                OnPropertyChanged(nameof(State), nameof(IsBusy), nameof(Message));
            });
        }

        public void InvalidateLocale()
        {
            // Title and Message translate when read, so raising them re-renders both in the new
            // language.
            OnPropertyChanged(nameof(Title), nameof(Message));
        }

        public void InvalidateTheme()
        {
            header.InvalidateTheme();
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
