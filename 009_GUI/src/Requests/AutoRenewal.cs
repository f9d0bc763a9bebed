namespace GUI.Requests
{
    public static class AutoRenewal
    {
        /// <summary>
        /// Locations the agreed terms of an auto-renewal are recorded under.
        /// </summary>
        public static class AgreementKeys
        {
            public const string AutoRenewalEnableWindow = "win_auto_renewal_enable_window";
        }
    }
}
