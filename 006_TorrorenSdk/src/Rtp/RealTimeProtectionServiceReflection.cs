/*
 * Builds a protobuf file descriptor once, at type initialization, from an embedded base64 byte
 * string, and exposes it through the static Descriptor property. The static constructor decodes
 * the bytes and passes them with the descriptors of the files they depend on to
 * FileDescriptor.FromGeneratedCode. Reading those dependency descriptors runs their own static
 * initialization first, so they are built before this one.
 */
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
      // The C# runtime runs the static constructor before this getter's first use, so the field is
      // already set here; if that constructor threw, any access raises TypeInitializationException
      // instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, in the static constructor below, and only read afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs at most once per application domain, and is thread-safe under the runtime's
    /// type-initialization rules.
    /// </summary>
    static RealTimeProtectionServiceReflection() {
      // The concatenated pieces form a single base64 text, split only to keep lines short; an
      // altered character makes FromBase64String throw a FormatException or yields bytes that fail
      // to parse below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Citjb21tYW5kcy9yZWFsX3RpbWVfcHJvdGVjdGlvbl9zZXJ2aWNlLnByb3Rv",
            "EhB0b3Jyb3Jlbi5zZGsucnRwGhVjb21tYW5kcy9jb21tb24ucHJvdG8aCmRh",
            "dGEucHJvdG8aG2dvb2dsZS9wcm90b2J1Zi9lbXB0eS5wcm90bzKPCwoZUmVh",
            "bFRpbWVQcm90ZWN0aW9uU2VydmljZRJTChNJc1Byb3RlY3Rpb25FbmFibGVk",
            "EhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiQudG9ycm9yZW4uc2RrLmNvbW1v",
            "bi5Cb29sZWFuUmVzcG9uc2USQwoRRGlzYWJsZVByb3RlY3Rpb24SFi5nb29n",
            "bGUucHJvdG9idWYuRW1wdHkaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSQgoQ",
            "RW5hYmxlUHJvdGVjdGlvbhIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRoWLmdv",
            "b2dsZS5wcm90b2J1Zi5FbXB0eRJMChJHZXRBcmNoaXZlU2V0dGluZ3MSFi5n",
            "b29nbGUucHJvdG9idWYuRW1wdHkaHi50b3Jyb3Jlbi5zZGsuQXJjaGl2ZXNT",
            "ZXR0aW5ncxJMChJTZXRBcmNoaXZlU2V0dGluZ3MSHi50b3Jyb3Jlbi5zZGsu",
            "QXJjaGl2ZXNTZXR0aW5ncxoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJjCiBH",
            "ZXREZWZhdWx0RmlsdGVyZWRGaWxlRXh0ZW5zaW9ucxIWLmdvb2dsZS5wcm90",
            "b2J1Zi5FbXB0eRonLnRvcnJvcmVuLnNkay5jb21tb24uU3RyaW5nTGlzdFJl",
            "c3BvbnNlElwKGUdldEZpbHRlcmVkRmlsZUV4dGVuc2lvbnMSFi5nb29nbGUu",
            "cHJvdG9idWYuRW1wdHkaJy50b3Jyb3Jlbi5zZGsuY29tbW9uLlN0cmluZ0xp",
            "c3RSZXNwb25zZRJbChlTZXRGaWx0ZXJlZEZpbGVFeHRlbnNpb25zEiYudG9y",
            "cm9yZW4uc2RrLmNvbW1vbi5TdHJpbmdMaXN0UmVxdWVzdBoWLmdvb2dsZS5w",
            "cm90b2J1Zi5FbXB0eRJcChxHZXRCZWhhdmlvckRldGVjdGlvbnNFbmFibGVk",
            "EhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiQudG9ycm9yZW4uc2RrLmNvbW1v",
            "bi5Cb29sZWFuUmVzcG9uc2USWwocU2V0QmVoYXZpb3JEZXRlY3Rpb25zRW5h",
            "YmxlZBIjLnRvcnJvcmVuLnNkay5jb21tb24uQm9vbGVhblJlcXVlc3QaFi5n",
            "b29nbGUucHJvdG9idWYuRW1wdHkSWAoYR2V0VXJsQmFja2VuZFNjYW5FbmFi",
            "bGVkEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiQudG9ycm9yZW4uc2RrLmNv",
            "bW1vbi5Cb29sZWFuUmVzcG9uc2USVwoYU2V0VXJsQmFja2VuZFNjYW5FbmFi",
            "bGVkEiMudG9ycm9yZW4uc2RrLmNvbW1vbi5Cb29sZWFuUmVxdWVzdBoWLmdv",
            "b2dsZS5wcm90b2J1Zi5FbXB0eRJfCh9HZXRQcm90ZWN0aW9uQmFja2VuZFNj",
            "YW5FbmFibGVkEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5GiQudG9ycm9yZW4u",
            "c2RrLmNvbW1vbi5Cb29sZWFuUmVzcG9uc2USXgofU2V0UHJvdGVjdGlvbkJh",
            "Y2tlbmRTY2FuRW5hYmxlZBIjLnRvcnJvcmVuLnNkay5jb21tb24uQm9vbGVh",
            "blJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSVAoUR2V0UXVhcmFu",
            "dGluZUVuYWJsZWQSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaJC50b3Jyb3Jl",
            "bi5zZGsuY29tbW9uLkJvb2xlYW5SZXNwb25zZRJTChRTZXRRdWFyYW50aW5l",
            "RW5hYmxlZBIjLnRvcnJvcmVuLnNkay5jb21tb24uQm9vbGVhblJlcXVlc3Qa",
            "Fi5nb29nbGUucHJvdG9idWYuRW1wdHliBnByb3RvMw=="));
      // Imports named inside the bytes are resolved against this dependency array. The three null
      // arguments attach no CLR message, enum or extension types to this descriptor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Torroren.Sdk.Common.CommonReflection.Descriptor, DataReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
}

#endregion Designer generated code
