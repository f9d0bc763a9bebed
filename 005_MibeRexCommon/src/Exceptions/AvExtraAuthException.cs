using System;

namespace MibeRex.Common.Exceptions
{
    /// <summary>
    /// Represents errors happened during SDK operations.
    /// </summary>
    public class AvExtraAuthException : MibeRexException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AvExtraAuthException"/> class.
        /// </summary>
        public AvExtraAuthException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvExtraAuthException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public AvExtraAuthException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvExtraAuthException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Inner exception.</param>
        public AvExtraAuthException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
