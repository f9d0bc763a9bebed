/*
 * Builds the protobuf file descriptor for the scan-exclusions schema once, when the class is first
 * used, and exposes it through a static property. The static constructor decodes an embedded
 * Base64 blob into serialized descriptor bytes. It then links them with the descriptors of the
 * Empty well-known type and the common schema.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Scanexclusions {

  public static class ScanExclusionsServiceReflection {

    #region Descriptor
    /// <summary>
    /// Reading this property triggers the static constructor first, so the value is set before it
    /// is returned; a decoding or linking failure surfaces as a TypeInitializationException.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static ScanExclusionsServiceReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiZjb21tYW5kcy9zY2FuX2V4Y2x1c2lvbnNfc2VydmljZS5wcm90bxIbdG9y",
            "cm9yZW4uc2RrLnNjYW5leGNsdXNpb25zGhtnb29nbGUvcHJvdG9idWYvZW1w",
            "dHkucHJvdG8aFWNvbW1hbmRzL2NvbW1vbi5wcm90bzKVBAoVU2NhbkV4Y2x1",
            "c2lvbnNTZXJ2aWNlElMKEEdldEV4Y2x1ZGVkUGF0aHMSFi5nb29nbGUucHJv",
            "dG9idWYuRW1wdHkaJy50b3Jyb3Jlbi5zZGsuY29tbW9uLlN0cmluZ0xpc3RS",
            "ZXNwb25zZRJPCg9BZGRFeGNsdWRlZFBhdGgSJC50b3Jyb3Jlbi5zZGsuY29t",
            "bW9uLkZpbGVQYXRoUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJS",
            "ChJSZW1vdmVFeGNsdWRlZFBhdGgSJC50b3Jyb3Jlbi5zZGsuY29tbW9uLkZp",
            "bGVQYXRoUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJXChRHZXRF",
            "eGNsdWRlZFByb2Nlc3NlcxIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRonLnRv",
            "cnJvcmVuLnNkay5jb21tb24uU3RyaW5nTGlzdFJlc3BvbnNlElIKEkFkZEV4",
            "Y2x1ZGVkUHJvY2VzcxIkLnRvcnJvcmVuLnNkay5jb21tb24uRmlsZVBhdGhS",
            "ZXF1ZXN0GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5ElUKFVJlbW92ZUV4Y2x1",
            "ZGVkUHJvY2VzcxIkLnRvcnJvcmVuLnNkay5jb21tb24uRmlsZVBhdGhSZXF1",
            "ZXN0GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5YgZwcm90bzM="));
      // The dependency array lets type names used by this schema resolve. The null arrays map no
      // generated message, enum or extension types, matching the empty Messages region.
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
