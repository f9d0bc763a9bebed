/*
 * A UserControl that opens the external Trustpilot page through a command, provided AllowWebsite
 * is true. The constructor binds the inner Border to this object and builds the command; the
 * command reads AllowWebsite and AnalyticsViewName each time it runs. Title is a dependency
 * property, and the other properties are plain fields. Each setter raises PropertyChanged only
 * when the value actually changes. InvalidateTheme raises a change for StarImage so bindings read
 * it again after a theme switch.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Utilizr.WPF;

namespace GUI.Controls;

public partial class Trustpilot : UserControl, INotifyPropertyChanged
{
    private bool _allowWebsite = true;
    private string _analyticsViewName;

    public Trustpilot()
    {
        InitializeComponent();

        Border.DataContext = this;

        // The lambda ignores its parameter. It is checked on every invocation, so toggling
        // AllowWebsite later takes effect without rebuilding the command.
        GoToTrustPilotSiteCommand = new RelayCommand(obj =>
        {
            if (!AllowWebsite)
            {
                return;
            }

            // If no view name is set, analytics are recorded under "info". The origin and action
            // are fixed to NOT_SPECIFIED and NONE.
            GUI.Util.WebLinks.GoToWebsite(new Util.WebAnalyticsInfo(
                    true,
                    GUI.Util.SS_URL.EXTERNAL_TRUSTPILOT,
                    AnalyticsViewName ?? "info",
                    "",
                    null),
                GUI.Util.SS_URL_ORIGIN.NOT_SPECIFIED,
                GUI.Util.SS_URL_ACTION.NONE);
        });
    }

    #region Properties

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title),
            typeof(string),
            typeof(Trustpilot),
            new PropertyMetadata(null));

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set
        {
            // The equality check stops duplicate notifications when the same string is assigned
            // again. Like the other wrappers, it runs only for assignments made in code, not for
            // binding writes.
            if (Title == value)
            {
                return;
            }
            SetValue(TitleProperty, value);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
        }
    }

    public bool AllowWebsite
    {
        get => _allowWebsite;
        set
        {
            if (_allowWebsite == value)
            {
                return;
            }
            _allowWebsite = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllowWebsite)));
        }
    }

    public string AnalyticsViewName
    {
        get => _analyticsViewName;
        set
        {
            // The comparison is ordinal, so strings that differ only in case count as a change.
            // Two nulls compare equal and raise nothing.
            if (string.Equals(_analyticsViewName, value, StringComparison.Ordinal))
            {
                return;
            }
            _analyticsViewName = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(AnalyticsViewName)));
        }
    }

    public string StarImage { get; } = "";

    public System.Windows.Input.ICommand GoToTrustPilotSiteCommand { get; }
    
    #endregion
    
    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raises one event per name, in the order given. An empty array raises nothing.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        PropertyChanged?.Invoke(this, eventArgs);
    }

    #endregion
    #region ThemeDependant Members

    /// <summary>
    /// Re-announcing StarImage makes bound elements fetch the value again even though it has not
    /// changed.
    /// </summary>
    internal void InvalidateTheme()
    {
        OnPropertyChanged(nameof(StarImage));
    }

    #endregion
}
