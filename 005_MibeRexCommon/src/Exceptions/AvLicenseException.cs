using System;

namespace MibeRex.Common.Exceptions
{
    /// <summary>
    /// Represents errors happened during SDK operations.
    /// </summary>
    public class AvLicenseException : MibeRexException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AvLicenseException"/> class.
        /// </summary>
        public AvLicenseException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvLicenseException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public AvLicenseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvLicenseException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Inner exception.</param>
        public AvLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
