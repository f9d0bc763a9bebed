/*
 * Builds the protobuf file descriptor for one proto file, once per process, and exposes it through
 * a read-only property. The static constructor joins base64 chunks into one string and decodes it
 * to bytes. It then hands those bytes, with the descriptors of the files this one depends on, to
 * FromGeneratedCode. The runtime runs that constructor before any static member is used, so
 * readers of Descriptor see the built value.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Torroren.Sdk.Netguard {

  /// <summary>Holder for reflection information generated from commands/net_guard_service.proto</summary>
  public static class NetGuardServiceReflection {
    #region Descriptor
    /// <summary>File descriptor for commands/net_guard_service.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // If the static constructor threw, reading this raises TypeInitializationException instead
      // of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and never changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs at most once, and thread-safely, as guaranteed by the runtime for static constructors.
    /// </summary>
    static NetGuardServiceReflection() {
      // The chunks are concatenated in order with no separator before decoding, so reordering or
      // editing any chunk corrupts the base64 text or the serialized descriptor.
      string[] descriptorData = new string[] {
          "CiBjb21tYW5kcy9uZXRfZ3VhcmRfc2VydmljZS5wcm90bxIVdG9ycm9yZW4u",
          "c2RrLm5ldGd1YXJkGhVjb21tYW5kcy9jb21tb24ucHJvdG8aG2dvb2dsZS9w",
          "cm90b2J1Zi9lbXB0eS5wcm90bzLiCQoPTmV0R3VhcmRTZXJ2aWNlEkEKD1N0",
          "YXJ0UHJvdGVjdGlvbhIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRoWLmdvb2ds",
          "ZS5wcm90b2J1Zi5FbXB0eRJACg5TdG9wUHJvdGVjdGlvbhIWLmdvb2dsZS5w",
          "cm90b2J1Zi5FbXB0eRoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJICghJc0Fj",
          "dGl2ZRIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRokLnRvcnJvcmVuLnNkay5j",
          "b21tb24uQm9vbGVhblJlc3BvbnNlElcKFExpc3RQZXJtaXR0ZWREb21haW5z",
          "EhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GicudG9ycm9yZW4uc2RrLmNvbW1v",
          "bi5TdHJpbmdMaXN0UmVzcG9uc2USUAoSQWRkUGVybWl0dGVkRG9tYWluEiIu",
          "dG9ycm9yZW4uc2RrLmNvbW1vbi5Eb21haW5SZXF1ZXN0GhYuZ29vZ2xlLnBy",
          "b3RvYnVmLkVtcHR5ElMKFVJlbW92ZVBlcm1pdHRlZERvbWFpbhIiLnRvcnJv",
          "cmVuLnNkay5jb21tb24uRG9tYWluUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1",
          "Zi5FbXB0eRJUChFMaXN0UGVybWl0dGVkVXJscxIWLmdvb2dsZS5wcm90b2J1",
          "Zi5FbXB0eRonLnRvcnJvcmVuLnNkay5jb21tb24uU3RyaW5nTGlzdFJlc3Bv",
          "bnNlEkoKD0FkZFBlcm1pdHRlZFVybBIfLnRvcnJvcmVuLnNkay5jb21tb24u",
          "VXJsUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJNChJSZW1vdmVQ",
          "ZXJtaXR0ZWRVcmwSHy50b3Jyb3Jlbi5zZGsuY29tbW9uLlVybFJlcXVlc3Qa",
          "Fi5nb29nbGUucHJvdG9idWYuRW1wdHkSWAoYQ29uZmlndXJlRG9tYWluQmxv",
          "Y2tQYWdlEiQudG9ycm9yZW4uc2RrLmNvbW1vbi5GaWxlUGF0aFJlcXVlc3Qa",
          "Fi5nb29nbGUucHJvdG9idWYuRW1wdHkSWQoZQ29uZmlndXJlTWFsd2FyZUJs",
          "b2NrUGFnZRIkLnRvcnJvcmVuLnNkay5jb21tb24uRmlsZVBhdGhSZXF1ZXN0",
          "GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5EloKGkNvbmZpZ3VyZUNhdGVnb3J5",
          "QmxvY2tQYWdlEiQudG9ycm9yZW4uc2RrLmNvbW1vbi5GaWxlUGF0aFJlcXVl",
          "c3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSVwoYRW5hYmxlQmFja2VuZFVy",
          "bEFuYWx5c2lzEiMudG9ycm9yZW4uc2RrLmNvbW1vbi5Cb29sZWFuUmVxdWVz",
          "dBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJRChJTZXRUbHNQcm94eUVuYWJs",
          "ZWQSIy50b3Jyb3Jlbi5zZGsuY29tbW9uLkJvb2xlYW5SZXF1ZXN0GhYuZ29v",
          "Z2xlLnByb3RvYnVmLkVtcHR5ElIKEkdldFRsc1Byb3h5RW5hYmxlZBIWLmdv",
          "b2dsZS5wcm90b2J1Zi5FbXB0eRokLnRvcnJvcmVuLnNkay5jb21tb24uQm9v",
          "bGVhblJlc3BvbnNlYgZwcm90bzM="
      };
      // Reading each dependency's Descriptor first initializes that holder, so imported type
      // references can resolve. The GeneratedClrTypeInfo with three nulls registers no enums,
      // extensions or message classes for this file.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(string.Concat(descriptorData)),
          new pbr::FileDescriptor[] { global::Torroren.Sdk.Common.CommonReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion
  }
}

#endregion Designer generated code
