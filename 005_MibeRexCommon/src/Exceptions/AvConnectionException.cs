using System;

namespace MibeRex.Common.Exceptions
{
    /// <summary>
    /// Represents errors happened during SDK operations.
    /// </summary>
    public class AvConnectionException : MibeRexException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AvConnectionException"/> class.
        /// </summary>
        public AvConnectionException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvConnectionException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public AvConnectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvConnectionException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Inner exception.</param>
        public AvConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
