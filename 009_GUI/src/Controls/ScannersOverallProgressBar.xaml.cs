using Utilizr.Logging;
using Utilizr.WPF.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace GUI.Controls
{
    /// <summary>
    /// A progress-bar designed to show animated progress of scanners.
    /// 
    /// The indicators are set via the "Items" property as a List of "ScannerProgressBarSegment" objects.
    /// the ScannerProgressBarSegment class should NOT raise property changed events.
    /// the "IsFirst" "IsLarge" and "IsLast" properties will be set via the OnItemsChanged method so this class should set those attributes.
    /// 
    /// CurrentIndex is used to select which item in the "Items" list is currently running.
    /// 
    /// </summary>
    public partial class ScannersOverallProgressBar : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event RoutedEventHandler AnimateIndexChanged
        {
            add { AddHandler(AnimateIndexChangedEvent, value); }
            remove { RemoveHandler(AnimateIndexChangedEvent, value); }
        }
        public event RoutedEventHandler ResetSlide
        {
            add { AddHandler(ResetSlideEvent, value); }
            remove { RemoveHandler(ResetSlideEvent, value); }
        }

        public static readonly RoutedEvent AnimateIndexChangedEvent = EventManager.RegisterRoutedEvent("AnimateIndexChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScannersOverallProgressBar));
        public static readonly RoutedEvent ResetSlideEvent = EventManager.RegisterRoutedEvent("ResetSlide", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScannersOverallProgressBar));


        #region setup dependency properties

        /// <summary>
        /// When the value changes, the for-loop has to run on the UI thread,
        /// otherwise this method throws.
        /// </summary>
        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // A null value, or any value that is not this list type, leaves the segment flags
            // unchanged.
            var segments = e.NewValue as List<Model.ScannerProgressBarSegment>;
            if (null == segments)
            {
                return;
            }
         
                // Segment flags are reset so the first segment starts large and the last one is
                // marked, whatever flags the list arrived with.
                Application.Current.Dispatcher.SafeInvoke(() =>
           {
              // Changes made to the same list instance later are not seen, because the callback
              // runs only when a different list is assigned.
              for (int i = 0; i < segments.Count; i++)
              {
                  segments[i].IsFirst = (i == 0);
                  segments[i].IsLarge = (i == 0);
                  segments[i].IsLargeAnimated = false;
                  segments[i].IsLast = (i == (segments.Count - 1));
              }
          });
        }

        public List<Model.ScannerProgressBarSegment> Items
        {
            get { return (List<Model.ScannerProgressBarSegment>)GetValue(ItemsProperty); }
            set
            {
                if (object.Equals(Items, value))
                    return;

                SetValue(ItemsProperty, value);

                OnPropertyChanged("Items");
            }
        }

        public static readonly DependencyProperty ItemsProperty =
                DependencyProperty.Register("Items", typeof(List<Model.ScannerProgressBarSegment>), typeof(ScannersOverallProgressBar), new PropertyMetadata(null, new PropertyChangedCallback(OnItemsChanged)));

        #endregion

        /// <summary>
        /// Changing the index raises a routed event to animate the appearance of the currently animated progress segment. This event is handled within the xaml.
        /// </summary>
        private static void OnCurrentIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressBar = d as ScannersOverallProgressBar;
            if (null == progressBar)
            {
                return;
            }

            
             Application.Current.Dispatcher.SafeInvoke(() =>
               {
                 // The routed event is raised on the items control so storyboard triggers in the
                 // XAML can animate the new segment.
                 progressBar?.itemsControl.RaiseEvent(new RoutedEventArgs(AnimateIndexChangedEvent));
                 var index = (Int32)e.NewValue;
                 var oldIndex = (Int32)e.OldValue;

                 // An index outside the list only changes the sizes of the previous segment;
                 // before any list is assigned, no segment changes.
                 if (index >= 0 && index < progressBar.Items?.Count)
                 {
                     // Index 0 is shown large without animation; any later segment grows through
                     // the animated flag instead.
                     if (index == 0)
                     {
                         // make newly first item large, set animated false to avoid persistence behaviour.
                         progressBar.Items[index].IsLarge = true;
                         progressBar.Items[index].IsLargeAnimated = false;

                         // only raise if progressing from a different value
                         if (oldIndex > 0)
                         {
                             // animate back to start position (first item large) using storyboard trigger
                             progressBar?.itemsControl.RaiseEvent(new RoutedEventArgs(ResetSlideEvent));
                         }
                     }
                     else
                     {
                         progressBar.Items[index].IsLarge = false;
                         progressBar.Items[index].IsLargeAnimated = true;
                     }
                 }

                 // restore previous index to small
                 // The old index may lie past the end of a shorter list assigned since.
                 if(oldIndex>=0 && oldIndex < progressBar.Items?.Count)
                 {
                     progressBar.Items[oldIndex].IsLarge = false;
                     progressBar.Items[oldIndex].IsLargeAnimated = false;
                 }
             });
        }
        public int CurrentIndex
        {
            get { return (int)GetValue(CurrentIndexProperty); }
            set
            {
                // Setting an equal index returns early, so the callback and the PropertyChanged
                // event do not fire again.
                if (CurrentIndex == value)
                    return;

                SetValue(CurrentIndexProperty, value);

                OnPropertyChanged("CurrentIndex");
            }
        }

        public static readonly DependencyProperty CurrentIndexProperty =
                DependencyProperty.Register("CurrentIndex", typeof(int), typeof(ScannersOverallProgressBar), new PropertyMetadata(0, new PropertyChangedCallback(OnCurrentIndexChanged)));

        
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set
            {
                if (this.Progress == value)
                    return;

                SetValue(ProgressProperty, value);

                OnPropertyChanged("Progress");
            }
        }

        public static readonly DependencyProperty ProgressProperty =
                DependencyProperty.Register("Progress", typeof(double), typeof(ScannersOverallProgressBar), new PropertyMetadata((Double)0.0));

        public ScannersOverallProgressBar()
        {
            InitializeComponent();
            // Only LayoutRoot binds to this control, so the control's own DataContext stays
            // whatever its parent provides.
            LayoutRoot.DataContext = this;
        }

        /// <summary>
        /// Raises one event for each name, and does nothing when there are no subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
