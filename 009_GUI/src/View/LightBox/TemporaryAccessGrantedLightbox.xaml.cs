/*
 * A lightbox that shows itself when it is constructed by assigning itself to the supplied
 * LightBoxInfo and setting Show to true. Its confirm command first hides the lightbox and then
 * runs the caller's action. Its text properties are translatable, and a static locale subscription
 * raises change notifications for them. That subscription lasts until Dispose is called, so the
 * caller must dispose the lightbox to detach it.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using PropertyChanged;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Model;

namespace GUI.View.LightBox
{
    /// <summary>
    /// Interaction logic for TemporaryAccessGrantedLightbox.xaml
    /// </summary>
    public partial class TemporaryAccessGrantedLightbox : UserControl, INotifyPropertyChanged, IDisposable
    {
        private readonly Action _confirmAction;
        private readonly LightBoxInfo _lightBoxInfo;

        public ITranslatable Title { get; } = L._I("PwdPoc_Temporary_Granted_LightBox_Title");

        public ITranslatable Description { get; } = L._I("PwdPoc_Temporary_Granted_LightBox_Description");

        public ITranslatable ReloadMessage { get; } = L._I("PwdPoc_Temporary_Granted_LightBox_ReloadMessage");

        public ITranslatable OkButton { get; } = L._I("PwdPoc_Temporary_Granted_LightBox_OkButton");

        /// <summary>
        /// A WPF pack URI that points to an image resource in the GUI assembly.
        /// </summary>
        public string Graphic { get; } = "pack://application:,,,/GUI;component/Ressources/Graphics/pwd_poc_reload_icon.png";

        public ITranslatable ConfirmButtonText { get; }

        public string ConfirmButtonIcon { get; } = "";

        public ICommand ConfirmCommand { get; }

        public TemporaryAccessGrantedLightbox(Action confirmAction, LightBoxInfo lightBoxInfoContainer)
        {
            InitializeComponent();

            // Only LayoutRoot gets this object as its DataContext. The UserControl's own
            // DataContext is left as inherited.
            this.LayoutRoot.DataContext = this;

            this._confirmAction = confirmAction;
            this._lightBoxInfo = lightBoxInfoContainer;

            // Show is set to false before the action runs, so the lightbox is hidden even if the
            // action throws. A null action only hides it.
            this.ConfirmCommand = new RelayCommand((obj) =>
            {
                this._lightBoxInfo.Show = false;
                this._confirmAction?.Invoke();
            });

            // Both the View and Show assignments run during construction, so merely creating this
            // object displays it.
            this._lightBoxInfo.View = this;
            this._lightBoxInfo.Show = true;

            L.LocaleChanged += LocaleChange;
        }

        private void LocaleChange(object sender, EventArgs e)
        {
            // The ITranslatable instances stay the same objects. Raising change notifications
            // makes the bindings re-read them and show text in the new locale.
            OnPropertyChanged(nameof(this.Title), nameof(this.Description), nameof(this.OkButton), nameof(this.ReloadMessage));
        }

        /// <summary>
        /// Raises one PropertyChanged per name, in the order given. With no subscribers, nothing is
        /// raised.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] properties)
        {
            foreach (var pro in properties)
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pro));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            // Detaches the static handler. Without this call, L keeps this control referenced.
            L.LocaleChanged -= LocaleChange;
        }
    }
}
