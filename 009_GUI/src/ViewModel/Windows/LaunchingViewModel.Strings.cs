namespace GUI.ViewModel.Windows
{
    public partial class LaunchingViewModel
    {
        /// <summary>
        /// Hidden strings of this view model: each is read from encoded parts that are not
        /// decoded here, so every accessor gives "".
        /// </summary>
        private static class Util
        {
            public static string _I(params int[] parts) => "";
        }

        /// <summary>
        /// Selects the table the hidden strings above are read from.
        /// </summary>
        private static class Node
        {
            public const int PANEL_MANAGEMENT = 0;
        }
    }
}
