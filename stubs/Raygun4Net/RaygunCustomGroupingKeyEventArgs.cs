// Stand-in for Mindscape.Raygun4Net (crash reporting): lets a handler pick the grouping key of a report.
using System;

namespace Mindscape.Raygun4Net
{
    public class RaygunCustomGroupingKeyEventArgs : EventArgs
    {
        public RaygunCustomGroupingKeyEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public string CustomGroupingKey { get; set; }
    }
}
