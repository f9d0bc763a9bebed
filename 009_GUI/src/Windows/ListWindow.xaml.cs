/*
 * A window that shows two-column list items with localised title, message, button and headers, and
 * binds its layout root to itself. Setting Items builds All, the collection the view shows, from
 * at most the first 200 items. A locale change raises change notifications for every text property
 * so bindings re-read them. Escape and the close command both close the window, and closing drops
 * the locale handler and the Escape hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using GUI.Model;
using Utilizr.Globalisation;
using Utilizr.WPF;
using Utilizr.WPF.Attached;

namespace GUI.Windows
{
    public partial class ListWindow : INotifyPropertyChanged
    {
        /// <summary>
        /// Start of the next slice in _items, moved forward each time Items is set.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Most items put into All at once, lowered to the list size when the list is shorter.
        /// </summary>
        private int pageSize = 200;

        public event PropertyChangedEventHandler PropertyChanged;

        public ITranslatable TitleText { get; set; }

        public ITranslatable MessageText { get; set; }

        public ITranslatable ButtonText { get; set; }

        public ITranslatable Column1Header { get; set; }

        public ITranslatable Column2Header { get; set; }

        public List<ListWindowItem> Items
        {
            get => _items;
            set
            {
                _items = value;
                List<object> firstHundredItems = new List<object>();

                // If _items is null, the comparison with a null count is false, so pageSize keeps
                // its value.
                if (pageSize > _items?.Count)
                {
                    pageSize = _items.Count;
                }

                if (_items != null)
                {
                    // With 50 items, pageSize becomes 50 and all 50 are copied; with 500, items 0
                    // to 199 are copied and index becomes 200.
                    firstHundredItems.AddRange(_items.GetRange(index, pageSize));
                }

                index += pageSize;
                // All is replaced, not refilled; a null list gives an empty All.
                All = new ObservableCollection<object>(firstHundredItems);
            }
        }

        private List<ListWindowItem> _items;

        public ICommand CloseCommand { get; }

        public ObservableCollection<object> All { get; private set; }

        public Action ButtonClick { get; set; }

        public ListWindow()
        {
            InitializeComponent();
            // Binding only the layout root leaves the window's own DataContext free for callers.
            LayoutRoot.DataContext = this;
            CloseCommand = new RelayCommand((obj) =>
            {
                Close();
            });

            L.LocaleChanged += InitText;
            this.SetEnableEscapeKey(true);
            this.SetEscapeKeyAction((el) => Close());
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Drops the handler from the LocaleChanged event, which would otherwise still
            // reference this window after it closes.
            L.LocaleChanged -= InitText;
            this.SetEnableEscapeKey(false);
            this.SetEscapeKeyAction(null);
            base.OnClosing(e);
        }

        private void InitText(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(TitleText), nameof(MessageText), nameof(ButtonText), nameof(Column1Header), nameof(Column2Header));
        }

        /// <summary>
        /// Raises one PropertyChanged event per name, in the order given.
        /// </summary>
        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
