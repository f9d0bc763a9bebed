/*
 * Maps SelfProtectionResult codes to fixed English messages, and falls back to a hexadecimal code
 * string for any value that has no entry.
 */
using MibeRex.Common;
using System;
using System.Collections.Generic;

namespace MibeRex.SelfProtection
{
    internal static class SelfProtectionErrorMessages
    {
        /// <summary>
        /// Filled once during static initialization and only read afterwards; lookups for values
        /// not listed here use the fallback in GetErrorMessage.
        /// </summary>
        private static readonly Dictionary<SelfProtectionResult, string> _messages = new Dictionary<SelfProtectionResult, string>
        {
            { SelfProtectionResult.Success, "Operation completed successfully."                            },
            { SelfProtectionResult.AccessDenied, "Access denied - certificate not authorized."                  },
            { SelfProtectionResult.InvalidParameter, "Invalid parameter provided."                                  },
            { SelfProtectionResult.BufferTooSmall, "Buffer too small for the requested data."                     },
            { SelfProtectionResult.NotFound, "Driver not found or not loaded."                              },
            { SelfProtectionResult.IoDeviceError, "Device I/O error."                                            },
            { SelfProtectionResult.NotSigned, "File not signed or signature verification failed."            }
        };

        public static string GetErrorMessage(SelfProtectionResult code)
        {
            if (_messages.TryGetValue(code, out string message))
            {
                return message;
            }

            // X8 pads to eight hex digits, so code 255 gives 0x000000FF, and a negative code such
            // as -1 gives 0xFFFFFFFF.
            return $"Unknown error - code 0x{(int)code:X8}.";
        }
    }
}
