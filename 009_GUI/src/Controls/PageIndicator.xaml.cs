/*
 * A page indicator control. Setting Pages rebuilds Indexes as a list of page numbers for the XAML
 * to repeat over, and SelectedIndex marks the current page. LayoutRoot's DataContext is the
 * control itself, so bindings read these properties directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static ami.bol;

namespace GUI.Controls
{
    public partial class PageIndicator : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(uQ(), typeof(int), typeof(PageIndicator), new PropertyMetadata(0));
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set
            {
                // Unchanged values return early without notifying; values set through bindings
                // skip this setter and its PropertyChanged.
                if (SelectedIndex == value) return;
                SetValue(SelectedIndexProperty, value);
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        /// <summary>
        /// The change callback fires only when the value actually changes. With the default of 0,
        /// Indexes therefore stays null until Pages is first set to another value.
        /// </summary>
        public static readonly DependencyProperty PagesProperty = DependencyProperty.Register(uq(), typeof(int), typeof(PageIndicator), new PropertyMetadata(0, OnPageChanges));

        private static void OnPageChanges(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PageIndicator pageIndicator) return;
            pageIndicator.UpdatePageCount((int)e.NewValue);
        }

        public int Pages
        {
            get => (int)GetValue(PagesProperty);
            set
            {
                // Values set through bindings skip this setter's PropertyChanged but still reach
                // OnPageChanges, so Indexes is rebuilt either way.
                if (Pages == value) return;
                SetValue(PagesProperty, value);
                OnPropertyChanged(nameof(Pages));
            }
        }

        private List<int> _indexes;
        public List<int> Indexes
        {
            get => _indexes;
            set
            {
                // Equals on a List compares references, so a newly built list always notifies,
                // even when it holds the same numbers.
                if (Equals(_indexes, value)) return;
                _indexes = value;
                OnPropertyChanged(nameof(Indexes));
            }
        }

        public PageIndicator()
        {
            InitializeComponent();
            LayoutRoot.DataContext = this;
        }

        /// <summary>
        /// Builds zero-based indexes: 3 pages gives [0, 1, 2], and 0 gives an empty list. A
        /// negative count makes Enumerable.Range throw ArgumentOutOfRangeException.
        /// </summary>
        private void UpdatePageCount(int pageCount)
        {
            Indexes = Enumerable.Range(0, pageCount).ToList();
        }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var p in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
