using System.Collections.Generic;
using Utilizr.Globalisation;

namespace GUI.View.Notifications
{
    /// <summary>
    /// Tray notification telling the user that their accounts were merged under one e-mail
    /// address.
    /// </summary>
    public class MergeUsersEmailTrayNotification : AdhocTrayNotification
    {
        public MergeUsersEmailTrayNotification(bool userInitiated)
            : base("merge_users_email", "account", userInitiated ? "user" : "service",
                L._I("Your accounts have been merged"),
                L._I("Check your e-mail for the details of your merged account."),
                L._I("OK"),
                analyticsProperties: new Dictionary<string, object> { { "user_initiated", userInitiated } })
        {
        }
    }
}
