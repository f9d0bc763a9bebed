namespace GUI.ViewModel.Settings
{
    public partial class AdvancedViewModel
    {
        /// <summary>
        /// The setting type the advanced page's changes are sent under.
        /// </summary>
        private const string MetricProduct = "Advanced";
    }
}
