using MibeRex.Common;
using System;
using System.Collections.Generic;

namespace MibeRex.SelfProtection
{
    /// <summary>
    /// Fixed English texts for the known driver codes, with a hex fallback for any other value.
    /// </summary>
    internal static class SelfProtectionErrorMessages
    {
        private static readonly Dictionary<SelfProtectionResult, string> _messages = new Dictionary<SelfProtectionResult, string>
        {
            { SelfProtectionResult.SP_ERROR_SUCCESS,              "Operation completed successfully."                            },
            { SelfProtectionResult.SP_ERROR_INVALID_PERMISSIONS,  "Access denied - certificate not authorized."                  },
            { SelfProtectionResult.SP_ERROR_INVALID_PARAMETER,    "Invalid parameter provided."                                  },
            { SelfProtectionResult.SP_ERROR_BUFFER_TOO_SHORT,     "Buffer too small for the requested data."                     },
            { SelfProtectionResult.SP_ERROR_FILE_NOT_FOUND,       "Driver not found or not loaded."                              },
            { SelfProtectionResult.SP_ERROR_IO_ERROR,             "Device I/O error."                                            },
            { SelfProtectionResult.SP_ERROR_TRUST_FAILURE,        "File not signed or signature verification failed."            }
        };

        public static string GetErrorMessage(SelfProtectionResult code)
        {
            if (_messages.TryGetValue(code, out string message))
            {
                return message;
            }

            // Unknown codes show as eight hex digits, e.g. code 5 gives "Unknown error - code
            // 0x00000005.".
            return $"Unknown error - code 0x{(int)code:X8}.";
        }
    }
}
