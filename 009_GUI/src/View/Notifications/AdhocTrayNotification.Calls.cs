using System;
using System.Collections.Generic;
using System.Windows;
using GUI.Model;
using Utilizr.Globalisation;

namespace GUI.View.Notifications
{
    // The class raises its own PropertyChanged; naming the interface here lets the bindings hear
    // it and keeps PropertyChanged.Fody from refusing the type's [AddINotifyPropertyChangedInterface].
    public partial class AdhocTrayNotification : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The form NotificationHelper builds its notifications with: machine and user name are
        /// the analytics type and source, translation2 is the message, the toast count is shown in
        /// the hero image's number badge at the given margins.
        /// </summary>
        public AdhocTrayNotification(string analyticsName,
            string machineName,
            string userName,
            ITranslatable title,
            ITranslatable translation2,
            ITranslatable buttonText = null,
            Action onClick = null,
            SwishTextColour swishTextColour = SwishTextColour.Green,
            string analyticsName2 = null,
            Dictionary<string, object> analyticsData = null,
            int maxToasts = 0,
            Thickness? margins = null)
            : this(analyticsName, machineName, userName, title, translation2, buttonText, onClick, null, null, swishTextColour, analyticsData, maxToasts, margins)
        {
        }
    }
}
