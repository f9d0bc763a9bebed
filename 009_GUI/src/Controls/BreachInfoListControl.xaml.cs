/*
 * Provides a list control for data-breach results. Its dependency properties carry a navigation
 * command, a show-previous-breaches command, a flag to reset scrolling to the top, a list of
 * ListCollectionView items, whether previous breaches are shown, and one current item. None of the
 * properties has a change callback, so the class only stores the values. The inner Grid's data
 * context is set to the control, so its content binds to them.
 */
using GUI.ViewModel.Home;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Utilizr.WPF;

namespace GUI.Controls
{
	/// <summary>
	/// Interaction logic for BreachInfoListControl.xaml
	/// </summary>
	public partial class BreachInfoListControl : UserControl
	{
		/// <summary>
		/// Both commands default to null; this class never executes them itself.
		/// </summary>
		public static readonly DependencyProperty NavigationCommandProperty =
			DependencyProperty.Register(nameof(NavigationCommand), typeof(ICommand), typeof(BreachInfoListControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ToggleShowPreviousBreachesCommandProperty =
            DependencyProperty.Register(nameof(ToggleShowPreviousBreachesCommand), typeof(ICommand), typeof(BreachInfoListControl), new PropertyMetadata(null));
        /// <summary>
        /// Only stored here; no code in this class reads the flag or scrolls anything.
        /// </summary>
        public static readonly DependencyProperty ResetScrollViewerToTopProperty =
            DependencyProperty.Register(nameof(ResetScrollViewerToTop), typeof(bool), typeof(BreachInfoListControl), new PropertyMetadata(false));
        /// <summary>
        /// Items is a plain List, not an observable collection. A binding only notices when the
        /// whole list is replaced; adding to the existing list raises no change.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(nameof(Items), typeof(List<ListCollectionView>), typeof(BreachInfoListControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowingPreviousBreachesProperty =
            DependencyProperty.Register(nameof(ShowingPreviousBreaches), typeof(bool), typeof(BreachInfoListControl), new PropertyMetadata(false));
        /// <summary>
        /// Holds one result through the IDataBreachResultBase interface and defaults to null.
        /// </summary>
        public static readonly DependencyProperty ItemProperty =
           DependencyProperty.Register(nameof(Item), typeof(IDataBreachResultBase), typeof(BreachInfoListControl), new PropertyMetadata(null));

        public ICommand NavigationCommand
		{
			get { return (ICommand)GetValue(NavigationCommandProperty); }
			set { SetValue(NavigationCommandProperty, value); }
		}
        public ICommand ToggleShowPreviousBreachesCommand
        {
            get { return (ICommand)GetValue(ToggleShowPreviousBreachesCommandProperty); }
            set { SetValue(ToggleShowPreviousBreachesCommandProperty, value); }
        }
        public bool ResetScrollViewerToTop
        {
            get { return (bool)GetValue(ResetScrollViewerToTopProperty); }
            set { SetValue(ResetScrollViewerToTopProperty, value); }
        }
        public List<ListCollectionView> Items
        {
            get { return (List<ListCollectionView>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        public bool ShowingPreviousBreaches
        {
            get { return (bool)GetValue(ShowingPreviousBreachesProperty); }
            set { SetValue(ShowingPreviousBreachesProperty, value); }
        }
        public IDataBreachResultBase Item
        {
            get { return (IDataBreachResultBase)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        public BreachInfoListControl()
		{
			InitializeComponent();
            // Setting DataContext on the inner Grid rather than on the control keeps the control's
            // own DataContext inherited from its host. A host's bindings on these properties
            // therefore resolve against the host's data.
            Grid.DataContext = this;
        }
    }
}
