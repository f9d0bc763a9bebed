#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Info {

  /// <summary>Holder for reflection information generated from commands/product_info_service.proto</summary>
  public static class ProductInfoServiceReflection {

    #region Descriptor
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor => descriptor;
    /// <summary>
    /// The runtime runs this static constructor once, before the first read of Descriptor, so
    /// callers never see the field unset.
    /// </summary>
    static ProductInfoServiceReflection() {
      // The embedded bytes are the serialized file descriptor; a malformed string makes
      // FromBase64String throw, which fails the type's initialization.
      byte[] x = global::System.Convert.FromBase64String(
            "CiNjb21tYW5kcy9wcm9kdWN0X2luZm9fc2VydmljZS5wcm90bxIScG9pbnR3" +
            "aWxkLnNkay5pbmZvGhVjb21tYW5kcy9jb21tb24ucHJvdG8aG2dvb2dsZS9w" +
            "cm90b2J1Zi9lbXB0eS5wcm90bzK/AwoZUHJvZHVjdEluZm9ybWF0aW9uU2Vy" +
            "dmljZRJOCg1HZXRFcHBWZXJzaW9uEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5" +
            "GiUucG9pbnR3aWxkLnNkay5jb21tb24uVmVyc2lvblJlc3BvbnNlElIKEUdl" +
            "dFByb2R1Y3RWZXJzaW9uEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiUucG9p" +
            "bnR3aWxkLnNkay5jb21tb24uVmVyc2lvblJlc3BvbnNlElMKEkdldERhdGFi" +
            "YXNlVmVyc2lvbhIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRolLnBvaW50d2ls" +
            "ZC5zZGsuY29tbW9uLlZlcnNpb25SZXNwb25zZRJQCg5HZXRQdWJsaXNoRGF0" +
            "ZRIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRomLnBvaW50d2lsZC5zZGsuY29t" +
            "bW9uLkRhdGVUaW1lUmVzcG9uc2USVwoVR2V0TGFzdExpdmVVcGRhdGVEYXRl" +
            "EhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiYucG9pbnR3aWxkLnNkay5jb21t" +
            "b24uRGF0ZVRpbWVSZXNwb25zZWIGcHJvdG8z");
      // The imported descriptors must be passed here so that types this schema references resolve;
      // reading them first initializes those holders. The null type info means no generated
      // message or enum types are attached to this file.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(x, new pbr::FileDescriptor[] { global::Torroren.Sdk.Common.CommonReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
}

#endregion Designer generated code
