namespace GUI.ViewModel.Windows
{
    /// <summary>
    /// Chooses which retention offer the uninstall survey shows, based on the user's licence state.
    /// </summary>
    public enum UninstallOfferType
    {
        /// <summary>
        /// User is on free version and user is on trial mode
        /// so we got to offer a free trial extension
        /// </summary>
        FreeUserEvaluationTrial,
        /// <summary>
        /// User is evaluation user who was offered 1$ discount
        /// so we show thrid survey which will show "discount already
        /// applied" or "do you want to apply 1$ to that account"
        /// </summary>
        EvaluationUserOneDollarDiscount
    }
}
