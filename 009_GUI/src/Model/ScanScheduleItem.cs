/*
 * Holds one scheduled scan's settings for binding. Each setter ignores an unchanged value;
 * otherwise it raises PropertyChanged for itself, then ScheduleInvalidated, then a notification
 * for the narrator state name. It builds its own lists of day and period choices, one wrapper per
 * enum value, and pushes its description down to them for narration.
 */
using Ipc.Protos.SSApp;
using System.ComponentModel;
using Utilizr.Globalisation;
using static GUI.Locale.LocaleText;

namespace GUI.Model
{
    public class ScanScheduleItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after any change to ScanType, Enabled, RepeatWeeks, RepeatDay or RepeatHour,
        /// never for Description.
        /// </summary>
        public event EventHandler? ScheduleInvalidated;
        public event PropertyChangedEventHandler? PropertyChanged;
        
        private ScheduleScanType _scanType;
        private bool _enabled;
        private int _repeatWeeks;
        private int _repeatDay;
        private int _repeatHour;
        private ITranslatable? _description;
        
        public ITranslatable? Description
        {
            get => _description;
            set
            {
                if (Equals(_description, value))
                {
                    return;
                }

                // An unchanged value has already returned above, so children keep their narrator
                // description until a different one arrives; a null value is pushed down too and
                // replaces their defaults.
                _description = value;
                OnPropertyChanged(nameof(Description));

                // Propagate the description to child items so their narration is updated
                foreach (var day in RepeatDaySource)
                {
                    day.NarratorItemDescription = value;
                }
                foreach (var period in RepeatPeriodSource)
                {
                    period.NarratorItemDescription = value;
                }
            }
        }
        
        /// <summary>
        /// For example, RepeatWeeks 0 disables the day selector and 1 enables it; negative values
        /// also disable it.
        /// </summary>
        public bool IsDaySelectorEnabled => RepeatWeeks > 0;

        /// <summary>
        /// Created per instance with one wrapper for each ScheduledDayOfWeek value; the list cannot
        /// be replaced, only its items changed.
        /// </summary>
        public List<ScheduledDayOfWeekWrapper> RepeatDaySource { get; } = Enum.GetValues<ScheduledDayOfWeek>()
            .Select(p => new ScheduledDayOfWeekWrapper(p)).ToList();

        public List<ScheduledPeriodWrapper> RepeatPeriodSource { get; } = Enum.GetValues<ScheduledPeriod>()
            .Select(p => new ScheduledPeriodWrapper(p)).ToList();

        public ScanScheduleItem()
        {
        }

        public override string ToString()
        {
            return string.Empty;
        }
        
        public ScheduleScanType ScanType
        {
            get => _scanType;
            set
            {
                if (_scanType == value)
                {
                    return;
                }

                _scanType = value;
                OnPropertyChanged(nameof(ScanType));
                ScheduleInvalidated?.Invoke(this, new());
                // nameof keeps only the last identifier, so this raises PropertyChanged for the
                // name ScheduleNarratorItemState on this item.
                OnPropertyChanged(nameof(Schedule.Info.ScheduleNarratorItemState));
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
                ScheduleInvalidated?.Invoke(this, new());
                OnPropertyChanged(nameof(Schedule.Info.ScheduleNarratorItemState));
            }
        }

        public int RepeatWeeks
        {
            get => _repeatWeeks;
            set
            {
                if (_repeatWeeks == value)
                {
                    return;
                }
                _repeatWeeks = value;
                // IsDaySelectorEnabled depends on RepeatWeeks, so it is announced first.
                OnPropertyChanged(nameof(IsDaySelectorEnabled));
                OnPropertyChanged(nameof(RepeatWeeks));
                ScheduleInvalidated?.Invoke(this, new());
                // Raises the names Info and ScheduleNarratorItemState, since nameof yields only
                // the last identifier of each expression.
                OnPropertyChanged(nameof(Delayed.Info), nameof(Schedule.Info.ScheduleNarratorItemState));
            }
        }

        public int RepeatDay
        {
            get => _repeatDay;
            set
            {
                if (_repeatDay == value)
                {
                    return;
                }
                _repeatDay = value;
                OnPropertyChanged(nameof(RepeatDay));
                ScheduleInvalidated?.Invoke(this, new());
                OnPropertyChanged(nameof(Schedule.Info.ScheduleNarratorItemState));
            }
        }

        public int RepeatHour
        {
            get => _repeatHour;
            set
            {
                if (_repeatHour == value)
                {
                    return;
                }
                _repeatHour = value;
                OnPropertyChanged(nameof(RepeatHour));
                ScheduleInvalidated?.Invoke(this, new());
                OnPropertyChanged(nameof(Schedule.Info.ScheduleNarratorItemState));
            }
        }

        /// <summary>
        /// Only Description is announced; the day wrappers subscribe to locale changes themselves.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(nameof(Description));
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
