#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk.Rtp {

  /// <summary>Holder for reflection information generated from commands/real_time_protection_service.proto</summary>
  public static partial class RealTimeProtectionServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for commands/real_time_protection_service.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Clients and service binding code use this descriptor to look up the service and its
      // methods by name.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, so it is never null once Descriptor is read.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The static constructor runs once, before first access to Descriptor, and the runtime
    /// serializes it across threads, so the descriptor is built only once. An exception here
    /// surfaces as TypeInitializationException on every later access.
    /// </summary>
    static RealTimeProtectionServiceReflection() {
      // The Base64 text is a serialized FileDescriptorProto and must stay byte-for-byte intact;
      // any edit breaks decoding or descriptor building when the class initializes.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Citjb21tYW5kcy9yZWFsX3RpbWVfcHJvdGVjdGlvbl9zZXJ2aWNlLnByb3Rv",
            "EhFwb2ludHdpbGQuc2RrLnJ0cBoVY29tbWFuZHMvY29tbW9uLnByb3RvGgpk",
            "YXRhLnByb3RvGhtnb29nbGUvcHJvdG9idWYvZW1wdHkucHJvdG8ynQsKGVJl",
            "YWxUaW1lUHJvdGVjdGlvblNlcnZpY2USVAoTSXNQcm90ZWN0aW9uRW5hYmxl",
            "ZBIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRolLnBvaW50d2lsZC5zZGsuY29t",
            "bW9uLkJvb2xlYW5SZXNwb25zZRJDChFEaXNhYmxlUHJvdGVjdGlvbhIWLmdv",
            "b2dsZS5wcm90b2J1Zi5FbXB0eRoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJC",
            "ChBFbmFibGVQcm90ZWN0aW9uEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GhYu",
            "Z29vZ2xlLnByb3RvYnVmLkVtcHR5Ek0KEkdldEFyY2hpdmVTZXR0aW5ncxIW",
            "Lmdvb2dsZS5wcm90b2J1Zi5FbXB0eRofLnBvaW50d2lsZC5zZGsuQXJjaGl2",
            "ZXNTZXR0aW5ncxJNChJTZXRBcmNoaXZlU2V0dGluZ3MSHy5wb2ludHdpbGQu",
            "c2RrLkFyY2hpdmVzU2V0dGluZ3MaFi5nb29nbGUucHJvdG9idWYuRW1wdHkS",
            "ZAogR2V0RGVmYXVsdEZpbHRlcmVkRmlsZUV4dGVuc2lvbnMSFi5nb29nbGUu",
            "cHJvdG9idWYuRW1wdHkaKC5wb2ludHdpbGQuc2RrLmNvbW1vbi5TdHJpbmdM",
            "aXN0UmVzcG9uc2USXQoZR2V0RmlsdGVyZWRGaWxlRXh0ZW5zaW9ucxIWLmdv",
            "b2dsZS5wcm90b2J1Zi5FbXB0eRooLnBvaW50d2lsZC5zZGsuY29tbW9uLlN0",
            "cmluZ0xpc3RSZXNwb25zZRJcChlTZXRGaWx0ZXJlZEZpbGVFeHRlbnNpb25z",
            "EicucG9pbnR3aWxkLnNkay5jb21tb24uU3RyaW5nTGlzdFJlcXVlc3QaFi5n",
            "b29nbGUucHJvdG9idWYuRW1wdHkSXQocR2V0QmVoYXZpb3JEZXRlY3Rpb25z",
            "RW5hYmxlZBIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRolLnBvaW50d2lsZC5z",
            "ZGsuY29tbW9uLkJvb2xlYW5SZXNwb25zZRJcChxTZXRCZWhhdmlvckRldGVj",
            "dGlvbnNFbmFibGVkEiQucG9pbnR3aWxkLnNkay5jb21tb24uQm9vbGVhblJl",
            "cXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSWQoYR2V0VXJsQmFja2Vu",
            "ZFNjYW5FbmFibGVkEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiUucG9pbnR3",
            "aWxkLnNkay5jb21tb24uQm9vbGVhblJlc3BvbnNlElgKGFNldFVybEJhY2tl",
            "bmRTY2FuRW5hYmxlZBIkLnBvaW50d2lsZC5zZGsuY29tbW9uLkJvb2xlYW5S",
            "ZXF1ZXN0GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5EmAKH0dldFByb3RlY3Rp",
            "b25CYWNrZW5kU2NhbkVuYWJsZWQSFi5nb29nbGUucHJvdG9idWYuRW1wdHka",
            "JS5wb2ludHdpbGQuc2RrLmNvbW1vbi5Cb29sZWFuUmVzcG9uc2USXwofU2V0",
            "UHJvdGVjdGlvbkJhY2tlbmRTY2FuRW5hYmxlZBIkLnBvaW50d2lsZC5zZGsu",
            "Y29tbW9uLkJvb2xlYW5SZXF1ZXN0GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5",
            "ElUKFEdldFF1YXJhbnRpbmVFbmFibGVkEhYuZ29vZ2xlLnByb3RvYnVmLkVt",
            "cHR5GiUucG9pbnR3aWxkLnNkay5jb21tb24uQm9vbGVhblJlc3BvbnNlElQK",
            "FFNldFF1YXJhbnRpbmVFbmFibGVkEiQucG9pbnR3aWxkLnNkay5jb21tb24u",
            "Qm9vbGVhblJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHliBnByb3Rv",
            "Mw=="));
      // The dependency array must list the imported files' descriptors in the same order as the
      // serialized descriptor declares its imports, since the library resolves each import by
      // position. Reading those Descriptor properties runs their static constructors first, so
      // common and data types are built before this file. The GeneratedClrTypeInfo gets null for
      // enums, extensions and messages, so this file maps no generated CLR message or enum types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Torroren.Sdk.Common.CommonReflection.Descriptor, DataReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
}

#endregion Designer generated code
