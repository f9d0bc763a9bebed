#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Rtconfig {

  /// <summary>Holder for reflection information of the real-time protection configurator service</summary>
  public static class RealTimeProtectionConfiguratorServiceReflection {
    #region Descriptor
    /// <summary>File descriptor of the real-time protection configurator service</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the same instance on every call.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first read of Descriptor, and guards it across
    /// threads. If decoding or building throws, the type stays unusable for the rest of the
    /// process.
    /// </summary>
    static RealTimeProtectionConfiguratorServiceReflection() {
      // The chunks form one serialized descriptor only when joined in this order, so editing or
      // reordering any of them corrupts it.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cjhjb21tYW5kcy9yZWFsX3RpbWVfcHJvdGVjdGlvbl9jb25maWd1cmF0b3Jf",
            "c2VydmljZS5wcm90bxIWcG9pbnR3aWxkLnNkay5ydGNvbmZpZxobZ29vZ2xl",
            "L3Byb3RvYnVmL2VtcHR5LnByb3RvGhVjb21tYW5kcy9jb21tb24ucHJvdG8a",
            "CmRhdGEucHJvdG8ywgkKJVJlYWxUaW1lUHJvdGVjdGlvbkNvbmZpZ3VyYXRv",
            "clNlcnZpY2USTQoSR2V0QXJjaGl2ZVNldHRpbmdzEhYuZ29vZ2xlLnByb3Rv",
            "YnVmLkVtcHR5Gh8ucG9pbnR3aWxkLnNkay5BcmNoaXZlc1NldHRpbmdzEk0K",
            "ElNldEFyY2hpdmVTZXR0aW5ncxIfLnBvaW50d2lsZC5zZGsuQXJjaGl2ZXNT",
            "ZXR0aW5ncxoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJkCiBHZXREZWZhdWx0",
            "RmlsdGVyZWRGaWxlRXh0ZW5zaW9ucxIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0",
            "eRooLnBvaW50d2lsZC5zZGsuY29tbW9uLlN0cmluZ0xpc3RSZXNwb25zZRJd",
            "ChlHZXRGaWx0ZXJlZEZpbGVFeHRlbnNpb25zEhYuZ29vZ2xlLnByb3RvYnVm",
            "LkVtcHR5GigucG9pbnR3aWxkLnNkay5jb21tb24uU3RyaW5nTGlzdFJlc3Bv",
            "bnNlEl0KHEdldEJlaGF2aW9yRGV0ZWN0aW9uc0VuYWJsZWQSFi5nb29nbGUu",
            "cHJvdG9idWYuRW1wdHkaJS5wb2ludHdpbGQuc2RrLmNvbW1vbi5Cb29sZWFu",
            "UmVzcG9uc2USXAocU2V0QmVoYXZpb3JEZXRlY3Rpb25zRW5hYmxlZBIkLnBv",
            "aW50d2lsZC5zZGsuY29tbW9uLkJvb2xlYW5SZXF1ZXN0GhYuZ29vZ2xlLnBy",
            "b3RvYnVmLkVtcHR5ElcKFkdldFVybENsb3VkU2NhbkVuYWJsZWQSFi5nb29n",
            "bGUucHJvdG9idWYuRW1wdHkaJS5wb2ludHdpbGQuc2RrLmNvbW1vbi5Cb29s",
            "ZWFuUmVzcG9uc2USVgoWU2V0VXJsQ2xvdWRTY2FuRW5hYmxlZBIkLnBvaW50",
            "d2lsZC5zZGsuY29tbW9uLkJvb2xlYW5SZXF1ZXN0GhYuZ29vZ2xlLnByb3Rv",
            "YnVmLkVtcHR5El4KHUdldFByb3RlY3Rpb25DbG91ZFNjYW5FbmFibGVkEhYu",
            "Z29vZ2xlLnByb3RvYnVmLkVtcHR5GiUucG9pbnR3aWxkLnNkay5jb21tb24u",
            "Qm9vbGVhblJlc3BvbnNlEl0KHVNldFByb3RlY3Rpb25DbG91ZFNjYW5FbmFi",
            "bGVkEiQucG9pbnR3aWxkLnNkay5jb21tb24uQm9vbGVhblJlcXVlc3QaFi5n",
            "b29nbGUucHJvdG9idWYuRW1wdHkSVQoUR2V0UXVhcmFudGluZUVuYWJsZWQS",
            "Fi5nb29nbGUucHJvdG9idWYuRW1wdHkaJS5wb2ludHdpbGQuc2RrLmNvbW1v",
            "bi5Cb29sZWFuUmVzcG9uc2USVAoUU2V0UXVhcmFudGluZUVuYWJsZWQSJC5w",
            "b2ludHdpbGQuc2RrLmNvbW1vbi5Cb29sZWFuUmVxdWVzdBoWLmdvb2dsZS5w",
            "cm90b2J1Zi5FbXB0eRJcChlTZXRGaWx0ZXJlZEZpbGVFeHRlbnNpb25zEicu",
            "cG9pbnR3aWxkLnNkay5jb21tb24uU3RyaW5nTGlzdFJlcXVlc3QaFi5nb29n",
            "bGUucHJvdG9idWYuRW1wdHliBnByb3RvMw=="));
      // Reading each dependency's Descriptor builds it first. The array must cover every file this
      // schema imports. The nulls declare no message types, enums or extensions here, so any
      // message added to this schema must be listed.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Torroren.Sdk.Common.CommonReflection.Descriptor, DataReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion
  }
}

#endregion Designer generated code
