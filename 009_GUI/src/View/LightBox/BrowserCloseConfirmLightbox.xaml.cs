/*
 * Asks the user to confirm closing a list of browsers, letting each entry be toggled on or off.
 * The constructor binds the layout to itself, wires three commands and then makes the overlay
 * visible through the shared LightBoxInfo. ToggleKillState flips KillProcess on the
 * CloseBrowserConfirm passed as the command parameter. Confirm hides the overlay before running
 * the caller's action, which can then read those flags from the same list.
 */
using GUI.LangRes.Asl.View.LightBox;
using GUI.Model;
using Brand;
using System.Windows.Controls;
using System.Windows.Input;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.Util;
using Utilizr.WPF.Model;
using System.Collections.Generic;
using System;

namespace GUI.View.LightBox
{
    using ami = GUI.LangRes.Asl.View.LightBox.BrowserCloseConfirmLightbox;
    public partial class BrowserCloseConfirmLightbox : UserControl
    {
        public List<CloseBrowserConfirm> Browsers { get; }
        public ICommand ConfirmCommand { get; }
        public ICommand CancelCommand { get; }
        public ITranslatable Title { get; } = ami.Title;
        /// <summary>
        /// The brand display name is read once, at construction, so the message is not rebuilt for
        /// later changes.
        /// </summary>
        public ITranslatable Message { get; } = ami.Message(Loadable<Config>.Instance.BrandDisplayName);
        public ICommand ToggleKillState { get; }
        public ITranslatable CancelButtonText { get; } = L.GENERAL.Cancel;
        public ITranslatable ConfirmButtonText { get; } = ami.CloseNowAndReconnectVpn;
        public string ConfirmButtonIcon { get; } = ami.CloseIcon;

        private readonly Action _confirmAction;
        private readonly LightBoxInfo _lightBoxInfo;

        public BrowserCloseConfirmLightbox(List<CloseBrowserConfirm> browsers, Action confirmAction, LightBoxInfo lightBoxInfoContainer)
        {
            InitializeComponent();
            LayoutRoot.DataContext = this;
            // The list is stored by reference, so toggles made here are seen through the caller's
            // own list.
            Browsers = browsers;
            _confirmAction = confirmAction;
            _lightBoxInfo = lightBoxInfoContainer;
            ConfirmCommand = new RelayCommand(obj =>
            {
                _lightBoxInfo.Show = false;
                _confirmAction?.Invoke();
            });

            CancelCommand = new RelayCommand(obj =>
            {
                _lightBoxInfo.Show = false;
            });

            ToggleKillState = new RelayCommand(obj =>
            {
                // Any parameter that is not a CloseBrowserConfirm, null included, is ignored.
                if (obj is not CloseBrowserConfirm browser)
                    return;

                browser.KillProcess = !browser.KillProcess;
            });

            // View is set before Show, so the overlay appears with this content as soon as
            // construction finishes.
            _lightBoxInfo.View = this;
            _lightBoxInfo.Show = true;
        }
    }
}
