using System;
using System.Security;

namespace Ipc.Protos.SSApp
{
    public sealed partial class LoginRequest
    {
        /// <summary>
        /// The pass phrase with which the app encrypts a password for the service and the service
        /// decrypts it. Both run on the same machine with this same assembly, so it is built from
        /// the assembly's name and the machine's name.
        /// </summary>
        public static SecureString Phrase()
        {
            var phrase = new SecureString();
            foreach (char c in typeof(LoginRequest).Assembly.GetName().Name + "|" + Environment.MachineName)
            {
                phrase.AppendChar(c);
            }
            phrase.MakeReadOnly();
            return phrase;
        }
    }
}
