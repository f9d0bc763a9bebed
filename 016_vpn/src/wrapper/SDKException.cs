/*
 * Exception types for SDK failures. SDKException is the base and PangoSDKException adds the SDK's
 * response code. FromMethodResponse picks the unauthorised or not-initialised subclass from the
 * response result and otherwise returns the general type.
 */
using System;
using UnifiedSDK.Core.RPC;
using UnifiedSDK.Core.Model.Enums;

namespace vpn.wrapper
{
    [Serializable]
    public class PangoSDKNotInitialisedException : PangoSDKException
    {
        public PangoSDKNotInitialisedException()
        {
        }

        public PangoSDKNotInitialisedException(string message) : base(message)
        {
        }

        public PangoSDKNotInitialisedException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    [Serializable]
    internal class PangoSDKNotAuthorizedException : PangoSDKException
    {
        public PangoSDKNotAuthorizedException()
        {
        }

        public PangoSDKNotAuthorizedException(string message) : base(message)
        {
        }

        public PangoSDKNotAuthorizedException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    [Serializable]
    public class PangoSDKException : SDKException
    {
        /// <summary>
        /// The private setter means only FromMethodResponse fills this; instances built with the
        /// constructors keep the default value.
        /// </summary>
        public ResponseResult ResponseCode { get; private set; }

        public PangoSDKException() { }
        public PangoSDKException(string message) : base(message) { }
        public PangoSDKException(string message, System.Exception inner) : base(message, inner) { }

        public static PangoSDKException FromMethodResponse(MethodResponse response)
        {
            // The message has the form "[Result]:Message", combining the result name and the SDK's
            // text.
            var message = $"[{response.Result}]:{response.Message}";
            switch(response.Result)
            {
                // Unlike the other branches, this one passes no message text, so only the response
                // code carries the detail.
                case ResponseResult.UNAUTHORIZED : return new PangoSDKNotAuthorizedException { ResponseCode = response.Result };
                case ResponseResult.SDK_NOT_INITIALIZED: return new PangoSDKNotInitialisedException(message) { ResponseCode = response.Result };
                default: return new PangoSDKException(message) { ResponseCode = response.Result };
            }
        }
    }

    [Serializable]
    public class SDKException : Exception
    {
        public SDKException() { }
        public SDKException(string message) : base(message) { }
        public SDKException(string message, System.Exception inner) : base(message, inner) { }
    }
}
