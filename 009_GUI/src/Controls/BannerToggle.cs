/*
 * Provides a toggle banner whose dependency properties hold the icon, title, subtitle, colour,
 * toggle state, enabled flag and a pre-toggle check delegate. Its CLR wrappers neither compare
 * values nor raise change notifications. The inner Border's data context is set to the control, so
 * its content binds to these properties. As in Banner, the corner radius is reset to half the
 * control's height after load and on every resize.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Utilizr.WPF.Controls;
using Toggle = Utilizr.WPF.Controls.Toggle;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for BannerToggle.xaml
    /// </summary>
    public partial class BannerToggle : UserControl, IComponentConnector
    {
        /// <summary>
        /// The default of 50 is replaced by RecalulateCornerRadius once the control loads.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(BannerToggle), new PropertyMetadata(new CornerRadius(50)));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(string), typeof(BannerToggle), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(BannerToggle), new PropertyMetadata(null));
        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register(nameof(SubTitle), typeof(string), typeof(BannerToggle), new PropertyMetadata(null));
        /// <summary>
        /// Banner colour defaults to White; the toggle defaults to off and enabled.
        /// </summary>
        public static readonly DependencyProperty BannerColourProperty = DependencyProperty.Register(nameof(BannerColour), typeof(BannerToggleColour), typeof(BannerToggle), new PropertyMetadata(BannerToggleColour.White));
        public static readonly DependencyProperty IsToggledProperty = DependencyProperty.Register(nameof(IsToggled), typeof(bool), typeof(BannerToggle), new PropertyMetadata(false));
        public static readonly DependencyProperty IsToggleEnabledProperty = DependencyProperty.Register(nameof(IsToggleEnabled), typeof(bool), typeof(BannerToggle), new PropertyMetadata(true));
        /// <summary>
        /// Defaults to null. This class only stores the delegate and never invokes it itself.
        /// </summary>
        public static readonly DependencyProperty PreToggledCheckDelegateProperty = DependencyProperty.Register(nameof(PreToggledCheckDelegate), typeof(Toggle.PreToggledCheckDelegate), typeof(BannerToggle), new PropertyMetadata(null));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }
        public BannerToggleColour BannerColour
        {
            get { return (BannerToggleColour)GetValue(BannerColourProperty); }
            set { SetValue(BannerColourProperty, value); }
        }
        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            // Writes go straight to the dependency property with no change callback, so nothing in
            // this class reacts to the toggle state.
            set { SetValue(IsToggledProperty, value); }
        }
        public bool IsToggleEnabled
        {
            get { return (bool)GetValue(IsToggleEnabledProperty); }
            set { SetValue(IsToggleEnabledProperty, value); }
        }
        public Toggle.PreToggledCheckDelegate PreToggledCheckDelegate
        {
            get { return (Toggle.PreToggledCheckDelegate)GetValue(PreToggledCheckDelegateProperty); }
            set { SetValue(PreToggledCheckDelegateProperty, value); }
        }

        public BannerToggle()
        {
            InitializeComponent();
            // Scoping the data context to the inner Border leaves the control's own DataContext
            // inherited from its host.
            Border.DataContext = this;

            Loaded += (s, e) =>
            {
                RecalulateCornerRadius();
            };
            SizeChanged += (s, e) =>
            {
                RecalulateCornerRadius();
            };
        }
        private void RecalulateCornerRadius()
        {
            // Example: an ActualHeight of 44 gives a radius of 22. Before layout the radius falls
            // back to MinHeight/2.
            var radius = ActualHeight > 0
                ? ActualHeight / 2
                : MinHeight / 2;

            // SetCurrentValue overrides the effective value while keeping any binding on
            // CornerRadius in place.
            SetCurrentValue(CornerRadiusProperty, new CornerRadius(radius));
        }
    }
}
