/*
 * Shows a row of clickable stars, with one StarRatingItem per star in StarObjects, and sizes that
 * list to the Count dependency property. The hover handlers push the hovered star's index into
 * every item. A click or an arrow key stores the chosen index in SelectedRatingIndex, and then
 * UpdateStarSelection copies it to SelectedIndex and to every item. Each item works out from those
 * indices whether its own star is drawn filled, so the control holds the indices and the items
 * hold the per-star display state.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Utilizr.WPF;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for StarRating.xaml
    /// </summary>
    public partial class StarRating : UserControl, INotifyPropertyChanged
    {
        #region Ctor
        public StarRating()
        {
            InitializeComponent();
            // Bindings under LayoutRoot resolve against the control itself, so they reach
            // StarObjects, StarClickCommand and the rating properties.
            LayoutRoot.DataContext = this;
            // The list must exist before InvalidateCount runs, because that method reads
            // StarObjects.Count.
            StarObjects = new ObservableCollection<StarRatingItem>();
            // The command parameter is expected to be a StarRatingItem, and StarClick ignores
            // anything else.
            StarClickCommand = new RelayCommand(StarClick);
            // The default Count of 5 from the metadata raises no change callback, so this call
            // builds the first five items.
            InvalidateCount();
        }
        #endregion Ctor

        #region Test
        /// <summary>
        /// Grows or shrinks StarObjects until its length equals Count, adding and removing only at
        /// the end so item indices stay 0 to Count - 1 in order.
        /// </summary>
        private void InvalidateCount()
        {
            if(StarObjects.Count == Count)
                return;

            if(StarObjects.Count > Count)
            {
                var nbRemoveStars = StarObjects.Count - Count;

                // The Any check stops the loop once the list is empty, which matters when Count is
                // negative.
                while(StarObjects.Any() && nbRemoveStars > 0)
                {
                    StarObjects.RemoveAt(StarObjects.Count - 1);
                    nbRemoveStars--;
                }
            }
            else
            {
                var initial = StarObjects.Count;
                // For example, with 3 items and Count 5, add is 2 and the new items get indices 3
                // and 4.
                var add = Count - StarObjects.Count;
                for(int i = 0; i < add; i++)
                {
                    StarObjects.Add(new StarRatingItem(initial + i));
                }
            }
        }
        #endregion Test

        #region Layout
        /// <summary>
        /// Gives every item the hovered star's index, so stars up to and including it draw filled
        /// while the pointer is over them.
        /// </summary>
        private void ListViewItemImage_MouseEnter(object sender, MouseEventArgs e)
        {
            var image = sender as Image;
            if(image == null) return;

            var item = image.DataContext as StarRatingItem;
            if(item == null) return;

            MouseOverRatingIndex = item.Index;

            IsMouseOverStar = true;

            foreach(var i in this.StarObjects)
            {
                i.MouseOverRatingIndex = item.Index;
            }
        }

        /// <summary>
        /// Resets every item's hover index to -1 so ShowFilled falls back to the selected rating;
        /// the control's own MouseOverRatingIndex keeps its last value.
        /// </summary>
        private void ListView_MouseLeave(object sender, MouseEventArgs e)
        {
            this.IsMouseOverStar = false;
            foreach(var i in this.StarObjects)
            {
                i.ClearMouseOver();
            }
        }
        #endregion Layout

        #region INotifyPropertyChanged
        #region OnPropertyChanged
        /// <summary>
        /// Called when a property value changes
        /// </summary>
        /// <param name="propertyNames">optional list of property names that changed.</param>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach(var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// INotifyPropertyChanged implementation.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion OnPropertyChanged
        #endregion INotifyPropertyChanged

        #region Dependency properties
        /// <summary>
        /// Each change to Count reruns InvalidateCount through the static callback below, and the
        /// default is 5 stars.
        /// </summary>
        private static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(StarRating), new PropertyMetadata(5, InvalidateCount));
        public int Count
        {
            get => (int)this.GetValue(CountProperty);
            set
            {
                if(Count == value)
                    return;

                this.SetValue(CountProperty, value);
                OnPropertyChanged(nameof(Count));
            }
        }

        /// <summary>
        /// Routes the dependency property callback to the instance so the star list follows the new
        /// Count.
        /// </summary>
        private static void InvalidateCount(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var iso = d as StarRating;
            if(iso == null)
                return;

            iso.InvalidateCount();
        }

        /// <summary>
        /// This is the zero-based index of the chosen star, default 0, and items only see it once
        /// UpdateStarSelection runs.
        /// </summary>
        public static readonly DependencyProperty SelectedRatingIndexProperty = DependencyProperty.Register("SelectedRatingIndex", typeof(int), typeof(StarRating), new PropertyMetadata(0));
        public int SelectedRatingIndex
        {
            get => (int)this.GetValue(SelectedRatingIndexProperty);
            set
            {
                if(SelectedRatingIndex == value)
                    return;

                this.SetValue(SelectedRatingIndexProperty, value);
                OnPropertyChanged(nameof(SelectedRatingIndex));
            }
        }

        /// <summary>
        /// UpdateStarSelection writes this mirror of SelectedRatingIndex, so it stays -1 until the
        /// first click or key release.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(StarRating), new PropertyMetadata(-1));
        public int SelectedIndex
        {
            get => (int)this.GetValue(SelectedIndexProperty);
            set
            {
                if(SelectedIndex == value)
                    return;

                this.SetValue(SelectedIndexProperty, value);
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }
        #endregion Dependency properties

        #region Properties
        private ObservableCollection<StarRatingItem> _starObjects;
        public ObservableCollection<StarRatingItem> StarObjects
        {
            get => _starObjects;
            private set
            {
                if(Equals(_starObjects, value))
                    return;

                _starObjects = value;
                OnPropertyChanged(nameof(StarObjects));
            }
        }

        public ICommand StarClickCommand { get; }

        private bool _isMouseOverStar;
        public bool IsMouseOverStar
        {
            get => _isMouseOverStar;
            set
            {
                if(_isMouseOverStar == value)
                    return;

                _isMouseOverStar = value;
                OnPropertyChanged(nameof(IsMouseOverStar));
            }
        }

        private int _mouseOverRatingIndex;
        public int MouseOverRatingIndex
        {
            get => _mouseOverRatingIndex;
            set
            {
                if(_mouseOverRatingIndex == value)
                    return;

                _mouseOverRatingIndex = value;
                OnPropertyChanged(nameof(MouseOverRatingIndex));
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// SetCurrentValue changes the value without replacing a binding on SelectedRatingIndex; it
        /// skips the CLR setter, so the dependency property system sends the notification rather
        /// than OnPropertyChanged.
        /// </summary>
        private void StarClick(object parameter = null)
        {
            var ratingItem = parameter as StarRatingItem;
            if(ratingItem == null)
                return;

            this.SetCurrentValue(StarRating.SelectedRatingIndexProperty, ratingItem.Index);
            this.UpdateStarSelection();
        }

        /// <summary>
        /// Up and Right raise the rating and Left and Down lower it, clamped to 0 through Count -
        /// 1; with Count 5 and index 4, Right leaves it at 4. The selection is pushed to the items
        /// on every key release, even for other keys.
        /// </summary>
        private void Image_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if(sender != null)
            {
                if(e.Key == Key.Up || e.Key == Key.Right)
                {
                    if(this.SelectedRatingIndex < this.Count - 1)
                    {
                        this.SetCurrentValue(SelectedRatingIndexProperty, this.SelectedRatingIndex + 1);
                    }
                }
                else if(e.Key == Key.Left || e.Key == Key.Down)
                {
                    if(this.SelectedRatingIndex > 0)
                    {
                        this.SetCurrentValue(SelectedRatingIndexProperty, this.SelectedRatingIndex - 1);
                    }
                }

                this.UpdateStarSelection();
            }
        }

        /// <summary>
        /// Copies the selected rating into SelectedIndex through its setter, so PropertyChanged
        /// fires, and into each item so its ShowFilled is read again.
        /// </summary>
        private void UpdateStarSelection()
        {
            this.SelectedIndex = this.SelectedRatingIndex;
            foreach(var starObject in this.StarObjects)
            {
                starObject.SelectedRatingIndex = this.SelectedRatingIndex;
            }
        }
        #endregion Methods
    }
}
