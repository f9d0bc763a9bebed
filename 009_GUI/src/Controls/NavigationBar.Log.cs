namespace GUI.Controls
{
    public partial class NavigationBar
    {
        /// <summary>
        /// nameof tracks renames of the class, so this text always matches the class name.
        /// </summary>
        private const string CLASSNAME = nameof(NavigationBar);
    }
}
