// Stand-in for the vendor's VPN SDK (UnifiedSDK.*): the event data of the events the wrapper listens to.
using UnifiedSDK.Core.Model.Enums;

namespace UnifiedSDK.Core.Model.EventArgs
{
    public class StateChangedEventArgs : System.EventArgs
    {
        public OperationalState State { get; set; }
    }

    public class ErrorOccurredEventArgs : System.EventArgs
    {
        public SdkError Error { get; set; }
        public string Message { get; set; }
    }

    public class TrafficChangedEventArgs : System.EventArgs
    {
        public long Rx { get; set; }
        public long Tx { get; set; }
    }
}
