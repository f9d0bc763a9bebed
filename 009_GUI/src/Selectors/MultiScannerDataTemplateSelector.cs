/*
 * Picks the Summary template for items implementing IMultiScannerSummaryResultsViewModel, and the
 * Actionable template for every other item, including null.
 */
using System.Windows;
using System.Windows.Controls;
using GUI.ViewModel.Home;

namespace GUI.Selectors
{
    public class MultiScannerDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates must be assigned before selection runs, because SelectTemplate returns
        /// them unchecked.
        /// </summary>
        public DataTemplate Summary { get; set; } = null!;
        public DataTemplate Actionable { get; set; } = null!;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is IMultiScannerSummaryResultsViewModel)
            {
                return Summary;
            }

            return Actionable;
        }
    }
}
