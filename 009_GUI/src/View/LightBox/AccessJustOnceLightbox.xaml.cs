/*
 * Shows an overlay asking the user to confirm access to a single URL, and reports the answer
 * through callbacks. The constructor wires both commands and then makes the overlay visible
 * through the shared LightBoxInfo, so it appears as soon as it is built. Confirm logs the URL,
 * hides the overlay, runs the confirm action and then the dispose callback; cancel hides it and
 * runs only the dispose callback. Locale changes re-raise binding notifications until Dispose
 * detaches the handler.
 */
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GUI.View.LightBox;
using ami = GUI.LangRes.Asl.View.LightBox.AccessJustOnceLightbox;

public partial class AccessJustOnceLightbox : UserControl, INotifyPropertyChanged, IDisposable
{
    #region Locales
    public ITranslatable Title { get; } = (ami.Title);
    public ITranslatable Description2 { get; } = ami.Description2;
    public string ConfirmButtonIcon { get; } = ami.ConfirmButtonIcon;
    public string Graphic { get; } = ami.Graphic;
    public ITranslatable CancelButton { get; } = L.GENERAL.Cancel;
    public ITranslatable ContinueButton { get; } = ami.ContinueButton;
    public ITranslatable ConfirmButtonText { get; }
    /// <summary>
    /// Rebuilt on every read, so after a locale change notification the text comes back in the new
    /// language with _url wrapped between the bold span markers.
    /// </summary>
    public ITranslatable Description1 => ami.Description1("<span class=\"bold\">", "</span>", this._url , "<span class=\"bold\">", "</span>");
    #endregion
    private readonly Action _confirmAction;
    private readonly Action _onDispose;
    private readonly LightBoxInfo _lightBoxInfo;
    private readonly string _url = string.Empty;
    public ICommand ConfirmCommand { get; }
    public ICommand CancelCommand { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    public AccessJustOnceLightbox(Action confirmAction, Action onDispose, LightBoxInfo lightBoxInfoContainer, string url)
    {
        InitializeComponent();
        // Bindings in the layout resolve against the properties and commands of this control.
        LayoutRoot.DataContext = this;
        _confirmAction = confirmAction;
        _onDispose = onDispose;
        _lightBoxInfo = lightBoxInfoContainer;
        _url = url;
        ConfirmCommand = new RelayCommand(obj =>
        {
            Log.Info("[AccessJustOnce]: User resolved by allowlist confirm lightbox: " + _url);
            // The overlay is hidden before any callback runs, so it is already closed if a
            // callback throws.
            _lightBoxInfo.Show = false;
            _confirmAction?.Invoke();
            _onDispose?.Invoke();
        });
        CancelCommand = new RelayCommand(obj =>
        {
            _lightBoxInfo.Show = false;
            _onDispose?.Invoke();
        });

        // View is assigned before Show is set, so whatever reacts to Show finds this control
        // already in place.
        _lightBoxInfo.View = this;
        _lightBoxInfo.Show = true;

        // The static event holds a reference to this control until Dispose removes the handler.
        L.LocaleChanged += LocaleChange;
    }

    private void LocaleChange(object sender, EventArgs e)
    {
        OnPropertyChanged(nameof(Title), nameof(Description1), nameof(Description2), nameof(CancelButton), nameof(ContinueButton));
    }

    /// <summary>
    /// Raises one notification per name, so one locale change refreshes several bindings; an empty
    /// array raises none.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] properties)
    {
        foreach (var property in properties)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }

    public void Dispose()
    {
        L.LocaleChanged -= LocaleChange;
        _onDispose?.Invoke();
    }
}
