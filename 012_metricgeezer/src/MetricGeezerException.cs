/*
 * Exception thrown for configuration, platform-detection and client-id failures, with the standard
 * constructor overloads.
 */
using System;

namespace metric_geezer
{
    [Serializable]
    public class MetricGeezerException : Exception
    {
        public MetricGeezerException() { }
        public MetricGeezerException(string message) : base(message) { }
        public MetricGeezerException(string message, Exception inner) : base(message, inner) { }
    }
}
