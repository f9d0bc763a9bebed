/*
 * A badge control that shows a number and exposes its size, corner radius and font size to its own
 * XAML, which binds to the control through LayoutRoot's DataContext. Each stored value is a
 * dependency property whose CLR setter also raises PropertyChanged. BadgeCornerRadius has no
 * storage of its own and is derived from BadgeSize.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using static ami.bol;

namespace GUI.Controls
{
    public partial class NumberBadge : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register(uO(), typeof(int), typeof(NumberBadge), new PropertyMetadata(0));
        public int Number
        {
            get => (int)GetValue(NumberProperty);
            set
            {
                // The early return skips both the store and the notification when the value is
                // unchanged. Values set through bindings or styles bypass this setter entirely.
                if (Number == value) return;
                SetValue(NumberProperty, value);
                OnPropertyChanged(nameof(Number));
            }
        }

        public static readonly DependencyProperty BadgeSizeProperty = DependencyProperty.Register(uo(), typeof(double), typeof(NumberBadge), new PropertyMetadata(16d, OnBadgeSizeChanged));

        /// <summary>
        /// Runs for every BadgeSize change, including changes that bypass the CLR setter, and
        /// raises PropertyChanged for one fixed name.
        /// </summary>
        private static void OnBadgeSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberBadge nb)
                nb.OnPropertyChanged(uN());
        }

        public double BadgeSize
        {
            get => (double)GetValue(BadgeSizeProperty);
            set
            {
                if (BadgeSize == value) return;
                SetValue(BadgeSizeProperty, value);
                // BadgeCornerRadius is announced along with BadgeSize because it is computed from
                // it.
                OnPropertyChanged(nameof(BadgeCornerRadius), nameof(BadgeSize));
            }
        }
        /// <summary>
        /// Half the size, so the default 16 gives a radius of 8.
        /// </summary>
        public double BadgeCornerRadius => BadgeSize / 2;

        public static readonly DependencyProperty NumberFontSizeProperty = DependencyProperty.Register(uP(), typeof(double), typeof(NumberBadge), new PropertyMetadata(11d));
        public double NumberFontSize
        {
            get => (double)GetValue(NumberFontSizeProperty);
            set
            {
                if (NumberFontSize == value) return;
                SetValue(NumberFontSizeProperty, value);
                OnPropertyChanged(nameof(NumberFontSize));
            }
        }

        public NumberBadge()
        {
            InitializeComponent();
            // Set in the constructor, so XAML bindings resolve against the badge as soon as it is
            // built.
            LayoutRoot.DataContext = this;
        }

        /// <summary>
        /// Raises one event per name, in the given order; with no names, nothing is raised.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach(var p in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
