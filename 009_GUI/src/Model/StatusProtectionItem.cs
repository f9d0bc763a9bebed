/*
 * Models one protection feature on a status screen: its name, description and state, plus the
 * action that switches it on. SetCurrentState sets the state, and the toggle text, icon, info icon
 * and narrator text follow from it. TurnOnComponent runs the supplied enable action while a flag
 * blocks overlapping runs. The weaver attribute raises notifications for the settable properties.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Utilizr.Globalisation;
using Utilizr.Logging;
using PropertyChanged;
using GUI.ViewModel;

namespace GUI.Model
{
    [AddINotifyPropertyChangedInterface]
    public class StatusProtectionItem : INotifyPropertyChanged, IRestrictedViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With the constructor defaults only AllowedOnTrial is true; the other three stay false
        /// unless passed in.
        /// </summary>
        public bool AllowedOnFree { get; }
        public bool AllowedOnTrial { get; }
        public bool AllowedOnExpiredTrial { get; }
        public bool AllowedOnExpiredPaid { get; }

        public ITranslatable ProtectionName { get; }
        public ITranslatable Description { get; set; }
        public string NarratorText { get; private set; }
        /// <summary>
        /// Enabled and PartiallyEnabled both offer 'Disable'; Unknown, Disabled and Expired offer
        /// 'Enable'.
        /// </summary>
        public ITranslatable ToggleText => EnableState == StatusProtectionItemState.Enabled ||
            EnableState == StatusProtectionItemState.PartiallyEnabled ?
            L._I("Disable") : L._I("Enable");
        public string ToggleIcon => EnableState == StatusProtectionItemState.Enabled ||
            EnableState == StatusProtectionItemState.PartiallyEnabled
            ? ImageNames.X : ImageNames.Check;
        public ITranslatable PartialTooltipText { get; set; }
        public bool ShowInfoIcon => EnableState == StatusProtectionItemState.PartiallyEnabled;

        public StatusProtectionItemState EnableState { get; private set; } = StatusProtectionItemState.Unknown;

        public bool IsAttemptingToEnable { get; set; }
        private readonly Func<Task<bool>> _turnOnComponent;

        public StatusProtectionItem(ITranslatable protectionName, ITranslatable description, ITranslatable partialTooltipText, Func<Task<bool>> turnOnComponent, bool allowedOnFree = false, bool allowedOnTrial = true, bool allowedOnExpiredTrial = false, bool allowedOnExpiredPaid = false)
        {
            ProtectionName = protectionName;
            Description = description;
            PartialTooltipText = partialTooltipText;

            _turnOnComponent = turnOnComponent;

            AllowedOnFree = allowedOnFree;
            AllowedOnTrial = allowedOnTrial;
            AllowedOnExpiredTrial = allowedOnExpiredTrial;
            AllowedOnExpiredPaid = allowedOnExpiredPaid;
        }

        /// <summary>
        /// isExpired is read only when isEnabled is false. For example, (true, false, false) gives
        /// PartiallyEnabled, so the toggle reads 'Disable', the icon is X and the info icon shows.
        /// (false, true) gives Expired, with 'Enable' and Check.
        /// </summary>
        public void SetCurrentState(
            bool isEnabled, bool isExpired, bool fullyEnabled = true)
        {
            if (isEnabled && fullyEnabled)
            {
                EnableState = StatusProtectionItemState.Enabled;
            }
            else if (isEnabled && !fullyEnabled)
            {
                EnableState = StatusProtectionItemState.PartiallyEnabled;
            }
            else
            {
                EnableState = isExpired? 
                    StatusProtectionItemState.Expired : StatusProtectionItemState.Disabled;
            }

            // Stores a snapshot of the description and toggle label in the current language, such
            // as the description followed by ', Disable'.
            NarratorText = Description.Translation + ", " + ToggleText.Translation;
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(EnableState), nameof(ToggleText), nameof(PartialTooltipText), nameof(NarratorText));
        }

        public async Task TurnOnComponent()
        {
            // A call made while an earlier one is still running returns at once without invoking
            // the action.
            if (IsAttemptingToEnable) return;
            try
            {
                IsAttemptingToEnable = true;
                await _turnOnComponent();
            }
            catch (Exception ex)
            {
                // Failures are logged with the protection's English name and are not rethrown. The
                // finally block clears the flag either way, so later attempts can run.
                Log.Exception("Error occured on attempt to enable protection", ex, ProtectionName.English);
            }
            finally
            {
                IsAttemptingToEnable = false;
            }
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
