namespace GUI.Windows
{
    public partial class InAppPurchaseWindow
    {
        // Keys of the texts shown while an order is pending (looked up in the language resources).
        public const string OrderPendingSubheaderText = "InAppPurchase_OrderPending_Subheader";
        public const string OrderPendingBottomText = "InAppPurchase_OrderPending_Bottom";

        /// <summary>
        /// Put in front of the support address to open a new e-mail to it.
        /// </summary>
        public const string EmailSupportLinkPrefix = "mailto:";
    }
}
