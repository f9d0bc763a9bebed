#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Scanexclusions {

  /// <summary>
  /// Registers the schema of the scan-exclusions service so gRPC calls can be described at run
  /// time; it declares no message types of its own, only a service over shared request and response
  /// types.
  /// </summary>
  public static class ScanExclusionsServiceReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static ScanExclusionsServiceReflection() {
      // The bytes are a serialized file descriptor and must stay byte-for-byte intact; any change
      // breaks parsing when this type is first touched.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZjb21tYW5kcy9zY2FuX2V4Y2x1c2lvbnNfc2VydmljZS5wcm90bxIccG9p",
            "bnR3aWxkLnNkay5zY2FuZXhjbHVzaW9ucxobZ29vZ2xlL3Byb3RvYnVmL2Vt",
            "cHR5LnByb3RvGhVjb21tYW5kcy9jb21tb24ucHJvdG8ymwQKFVNjYW5FeGNs",
            "dXNpb25zU2VydmljZRJUChBHZXRFeGNsdWRlZFBhdGhzEhYuZ29vZ2xlLnBy",
            "b3RvYnVmLkVtcHR5GigucG9pbnR3aWxkLnNkay5jb21tb24uU3RyaW5nTGlz",
            "dFJlc3BvbnNlElAKD0FkZEV4Y2x1ZGVkUGF0aBIlLnBvaW50d2lsZC5zZGsu",
            "Y29tbW9uLkZpbGVQYXRoUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0",
            "eRJTChJSZW1vdmVFeGNsdWRlZFBhdGgSJS5wb2ludHdpbGQuc2RrLmNvbW1v",
            "bi5GaWxlUGF0aFJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSWAoU",
            "R2V0RXhjbHVkZWRQcm9jZXNzZXMSFi5nb29nbGUucHJvdG9idWYuRW1wdHka",
            "KC5wb2ludHdpbGQuc2RrLmNvbW1vbi5TdHJpbmdMaXN0UmVzcG9uc2USUwoS",
            "QWRkRXhjbHVkZWRQcm9jZXNzEiUucG9pbnR3aWxkLnNkay5jb21tb24uRmls",
            "ZVBhdGhSZXF1ZXN0GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5ElYKFVJlbW92",
            "ZUV4Y2x1ZGVkUHJvY2VzcxIlLnBvaW50d2lsZC5zZGsuY29tbW9uLkZpbGVQ",
            "YXRoUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eWIGcHJvdG8z"));
      // Dependencies must be passed in the order the schema imports them, and their descriptors
      // are built first; the three nulls mean no generated classes, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Torroren.Sdk.Common.CommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
#region Messages
#endregion

}

#endregion Designer generated code
#pragma warning restore 1591, 0612, 3021, 8981
