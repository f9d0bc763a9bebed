/*
 * Models one segment of a scanner progress bar: its icon, colour, size flags, message and a
 * progress value. Progress can be set directly or follows an optional estimator, whose
 * PercentChanged events are copied into ScanProgress. Besides PropertyChanged, two plain events
 * tell listeners when progress or the active colour changes, without their having to watch
 * property names. Every setter ignores an unchanged value.
 */
using System.ComponentModel;
using AntivirusLibrary;
using GUI.Controls;
using Utilizr.Globalisation;
using Utilizr.Util;

namespace GUI.Model;

public class ScannerProgressBarSegment : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public event EventHandler? ScanProgressChanged;
    public event EventHandler? ActiveColourChanged;

    public ScannersOverallColour ActiveColour
    {
        get => _activeColour;
        set
        {
            if (_activeColour == value)
            {
                return;
            }

            // ActiveColourChanged fires before PropertyChanged for ActiveColour, so its handlers
            // run first, already seeing the new value.
            _activeColour = value;
            OnActiveColourChanged();
            OnPropertyChanged(nameof(ActiveColour));
        }
    }

    /// <summary>
    /// Keeps the colour passed to the constructor; having no setter, it stays fixed while
    /// ActiveColour changes.
    /// </summary>
    public ScannersOverallColour OriginalActiveColour { get; }

    public bool HasBar
    {
        get => _hasBar;
        set
        {
            if (_hasBar == value)
            {
                return;
            }
            _hasBar = value;
            OnPropertyChanged(nameof(HasBar));
        }
    }

    public string Icon
    {
        get => _icon;
        set
        {
            // Ordinal comparison, so icon strings differing only in case count as a change.
            if (string.Equals(_icon, value, StringComparison.Ordinal))
            {
                return;
            }
            _icon = value;
            OnPropertyChanged(nameof(Icon));
        }
    }

    public double ScanProgress
    {
        get => _scanProgress;
        set
        {
            // Exact double comparison: a repeated identical percentage raises no events, while 0.5
            // followed by 0.50000001 raises all three.
            if (_scanProgress == value)
            {
                return;
            }

            _scanProgress = value;
            OnPropertyChanged(nameof(ScanProgress));
            // Listeners bound to the name HasProgress are told to re-read it whenever progress
            // changes.
            OnPropertyChanged("HasProgress");
            // ScanProgressChanged fires last, after both property notifications.
            OnScanProgressChanged();
        }
    }

    public bool CanUseProgressAsOverviewPercentage
    {
        get => _canUseProgressAsOverviewPercentage;
        set
        {
            if (_canUseProgressAsOverviewPercentage == value)
            {
                return;
            }

            _canUseProgressAsOverviewPercentage = value;
            OnPropertyChanged(nameof(CanUseProgressAsOverviewPercentage));
        }
    }

    public ScanProgressEstimator? Estimator { get; }

    public bool IsLarge
    {
        get => _isLarge;
        set
        {
            if (_isLarge == value)
            {
                return;
            }

            _isLarge = value;
            OnPropertyChanged(nameof(IsLarge));
        }
    }

    public bool IsLargeAnimated
    {
        get => _isLargeAnimated;
        set
        {
            if (_isLargeAnimated == value)
            {
                return;
            }
            _isLargeAnimated = value;
            OnPropertyChanged(nameof(IsLargeAnimated));
        }
    }

    public bool IsFirst
    {
        get => _isFirst;
        set
        {
            if (_isFirst == value)
            {
                return;
            }
            _isFirst = value;
            OnPropertyChanged(nameof(IsFirst));
        }
    }

    public bool IsLast
    {
        get => _isLast;
        set
        {
            if (_isLast == value)
            {
                return;
            }
            _isLast = value;
            OnPropertyChanged(nameof(IsLast));
        }
    }

    /// <summary>
    /// Starts true, matching the constructor's default argument.
    /// </summary>
    private bool _canUseProgressAsOverviewPercentage = true;

    public ITranslatable? MessageText
    {
        get => _messageText;
        set
        {
            if (Equals(_messageText, value))
            {
                return;
            }
            _messageText = value;
            OnPropertyChanged(nameof(MessageText));
        }
    }

    private ScannersOverallColour _activeColour;
    private bool _hasBar;
    private string _icon;
    private double _scanProgress;
    private bool _isLarge;
    private bool _isLargeAnimated;
    private bool _isFirst;
    private bool _isLast;
    private ITranslatable? _messageText;
    
    public ScannerProgressBarSegment(string icon, ScanProgressEstimator? estimator = null, ScannersOverallColour activeColour = ScannersOverallColour.Blue, ITranslatable? messageText = null, bool hasBar = true, bool canUseProgressAsOverviewPercentage = true)
    {
        // Values go through the setters; the events they raise have no handlers yet, so nothing is
        // notified during construction.
        Icon = icon;
        HasBar = hasBar;
        CanUseProgressAsOverviewPercentage = canUseProgressAsOverviewPercentage;
        ActiveColour = activeColour;
        MessageText = messageText;
        // Set from the parameter, not from ActiveColour, which equals it at this point anyway.
        OriginalActiveColour = activeColour;

        Estimator = estimator;
        if (Estimator != null)
        {
            // The handler ignores the event arguments and reads Estimator.Percent, so an update
            // equal to the current progress raises nothing; because it captures this segment, the
            // estimator keeps the segment reachable while it is alive.
            Estimator.PercentChanged += (s, e) => ScanProgress = Estimator.Percent;
        }
    }

    protected virtual void OnScanProgressChanged()
    {
        ScanProgressChanged?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnActiveColourChanged()
    {
        ActiveColourChanged?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
