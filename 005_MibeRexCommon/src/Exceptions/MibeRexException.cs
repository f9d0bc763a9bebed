using System;

namespace MibeRex.Common.Exceptions
{
    /// <summary>
    /// Represents errors happened during SDK operations.
    /// </summary>
    public class MibeRexException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MibeRexException"/> class.
        /// </summary>
        public MibeRexException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MibeRexException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public MibeRexException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MibeRexException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Inner exception.</param>
        public MibeRexException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
