/*
 * Generic confirm/cancel overlay. The caller supplies the title, message, button texts, optional
 * icons, an optional item list, a button colour and the actions to run. Both commands first hide
 * the overlay through the shared LightBoxInfo and then run their action, so a null action just
 * closes it. Construction itself makes the overlay visible. Locale notifications are wired only
 * while the control is loaded.
 */
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.WPF;
using Utilizr.WPF.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GUI.View.LightBox;
using ami = GUI.LangRes.Asl.View.LightBox.ConfirmLightBox;

public partial class ConfirmLightBox : UserControl, INotifyPropertyChanged
{
    public ITranslatable Title { get; }
    public List<string> Items { get; }

    public ITranslatable Message { get; }
    public ITranslatable CancelButtonText { get; }
    public ITranslatable ConfirmButtonText { get; }
    public string ConfirmButtonLeftIcon { get; }
    public string ConfirmButtonRightIcon { get; }

    public ConfirmButtonColour ConfirmButtonColour { get; }

    /// <summary>
    /// Lets the layout hide the icon slot when the icon string is null or empty.
    /// </summary>
    public bool HasLeftIcon => !string.IsNullOrEmpty(ConfirmButtonLeftIcon);
    public bool HasRightIcon => !string.IsNullOrEmpty(ConfirmButtonRightIcon);

    public ICommand ConfirmCommand { get; }

    public ICommand CancelCommand { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    private readonly Action _confirmAction;
    private readonly Action _cancelAction;
    private readonly LightBoxInfo _lightBoxInfo;
    /// <summary>
    /// Short form: no left or right icon, the general Cancel text, no cancel action, no item list
    /// and the Red colour.
    /// </summary>
    public ConfirmLightBox(ITranslatable title, ITranslatable message, ITranslatable confirmButtonText, Action confirmAction,
        LightBoxInfo lightBoxInfoContainer) : this(title, message, confirmButtonText, null, L.GENERAL.Cancel, confirmAction, null, lightBoxInfoContainer) { }
    
    /// <summary>
    /// Optional trailing parameters default to no item list, the Red colour and no right icon.
    /// </summary>
    public ConfirmLightBox(ITranslatable title, ITranslatable message, ITranslatable confirmButtonText, string confirmButtonLeftIcon, ITranslatable cancelButtonText, Action confirmAction, Action cancelAction, LightBoxInfo lightBoxInfoContainer, List<string> items = null, ConfirmButtonColour confirmButtonColour = ConfirmButtonColour.Red, string confirmButtonRightIcon = null)
    {
        InitializeComponent();
        LayoutRoot.DataContext = this;
        Title = title;
        Message = message;
        ConfirmButtonText = confirmButtonText;
        CancelButtonText = cancelButtonText;
        ConfirmButtonLeftIcon = confirmButtonLeftIcon;
        ConfirmButtonRightIcon = confirmButtonRightIcon;
        ConfirmButtonColour = confirmButtonColour;
        Items = items;
        _confirmAction = confirmAction;
        _cancelAction = cancelAction;
        _lightBoxInfo = lightBoxInfoContainer;
        ConfirmCommand = new RelayCommand(obj =>
        {
            _lightBoxInfo.Show = false;
            _confirmAction?.Invoke();
        });
        
        CancelCommand = new RelayCommand(obj =>
        {
            _lightBoxInfo.Show = false;
            _cancelAction?.Invoke();
        });

        _lightBoxInfo.View = this;
        _lightBoxInfo.Show = true;

        // Removing before adding leaves exactly one subscription even when Loaded fires more than
        // once.
        Loaded += (s, e) => { L.LocaleChanged -= OnLocaleChanged; L.LocaleChanged += OnLocaleChanged; };
        // Unloading detaches the static handler so that the locale event no longer holds a closed
        // overlay.
        Unloaded += (s, e) => L.LocaleChanged -= OnLocaleChanged;
    }

    private void OnLocaleChanged(object sender, EventArgs e)
    {
        OnPropertyChanged(nameof(Title), nameof(CancelButtonText), nameof(ConfirmButtonLeftIcon), nameof(Message));
    }

    /// <summary>
    /// Raises one notification per name, in the order given; an empty array raises none.
    /// </summary>
    protected virtual void OnPropertyChanged(params string[] properties)
    {
        foreach (var property in properties)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
