using System;

namespace MibeRex.Common.Exceptions
{
    /// <summary>
    /// Represents errors happened during SDK operations.
    /// </summary>
    public class AvCommunicationException : MibeRexException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AvCommunicationException"/> class.
        /// </summary>
        public AvCommunicationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvCommunicationException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public AvCommunicationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvCommunicationException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Inner exception.</param>
        public AvCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
