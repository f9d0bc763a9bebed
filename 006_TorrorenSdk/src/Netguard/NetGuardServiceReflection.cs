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
      get { return descriptor; }
    }
    /// <summary>
    /// This is set only by the static constructor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first access to Descriptor.
    /// </summary>
    static NetGuardServiceReflection() {
      // These pieces must stay in this order and unchanged. Any edit breaks the base64 decode or
      // descriptor parsing, so the static constructor throws and the type becomes unusable.
      string[] descriptorData = new string[] {
          "CiBjb21tYW5kcy9uZXRfZ3VhcmRfc2VydmljZS5wcm90bxIWcG9pbnR3aWxk",
          "LnNkay5uZXRndWFyZBoVY29tbWFuZHMvY29tbW9uLnByb3RvGhtnb29nbGUv",
          "cHJvdG9idWYvZW1wdHkucHJvdG8y7wkKD05ldEd1YXJkU2VydmljZRJBCg9T",
          "dGFydFByb3RlY3Rpb24SFi5nb29nbGUucHJvdG9idWYuRW1wdHkaFi5nb29n",
          "bGUucHJvdG9idWYuRW1wdHkSQAoOU3RvcFByb3RlY3Rpb24SFi5nb29nbGUu",
          "cHJvdG9idWYuRW1wdHkaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSSQoISXNB",
          "Y3RpdmUSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaJS5wb2ludHdpbGQuc2Rr",
          "LmNvbW1vbi5Cb29sZWFuUmVzcG9uc2USWAoUTGlzdFBlcm1pdHRlZERvbWFp",
          "bnMSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaKC5wb2ludHdpbGQuc2RrLmNv",
          "bW1vbi5TdHJpbmdMaXN0UmVzcG9uc2USUQoSQWRkUGVybWl0dGVkRG9tYWlu",
          "EiMucG9pbnR3aWxkLnNkay5jb21tb24uRG9tYWluUmVxdWVzdBoWLmdvb2ds",
          "ZS5wcm90b2J1Zi5FbXB0eRJUChVSZW1vdmVQZXJtaXR0ZWREb21haW4SIy5w",
          "b2ludHdpbGQuc2RrLmNvbW1vbi5Eb21haW5SZXF1ZXN0GhYuZ29vZ2xlLnBy",
          "b3RvYnVmLkVtcHR5ElUKEUxpc3RQZXJtaXR0ZWRVcmxzEhYuZ29vZ2xlLnBy",
          "b3RvYnVmLkVtcHR5GigucG9pbnR3aWxkLnNkay5jb21tb24uU3RyaW5nTGlz",
          "dFJlc3BvbnNlEksKD0FkZFBlcm1pdHRlZFVybBIgLnBvaW50d2lsZC5zZGsu",
          "Y29tbW9uLlVybFJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSTgoS",
          "UmVtb3ZlUGVybWl0dGVkVXJsEiAucG9pbnR3aWxkLnNkay5jb21tb24uVXJs",
          "UmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJZChhDb25maWd1cmVE",
          "b21haW5CbG9ja1BhZ2USJS5wb2ludHdpbGQuc2RrLmNvbW1vbi5GaWxlUGF0",
          "aFJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSWgoZQ29uZmlndXJl",
          "TWFsd2FyZUJsb2NrUGFnZRIlLnBvaW50d2lsZC5zZGsuY29tbW9uLkZpbGVQ",
          "YXRoUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJbChpDb25maWd1",
          "cmVDYXRlZ29yeUJsb2NrUGFnZRIlLnBvaW50d2lsZC5zZGsuY29tbW9uLkZp",
          "bGVQYXRoUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJYChhFbmFi",
          "bGVCYWNrZW5kVXJsQW5hbHlzaXMSJC5wb2ludHdpbGQuc2RrLmNvbW1vbi5C",
          "b29sZWFuUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJSChJTZXRU",
          "bHNQcm94eUVuYWJsZWQSJC5wb2ludHdpbGQuc2RrLmNvbW1vbi5Cb29sZWFu",
          "UmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJTChJHZXRUbHNQcm94",
          "eUVuYWJsZWQSFi5nb29nbGUucHJvdG9idWYuRW1wdHkaJS5wb2ludHdpbGQu",
          "c2RrLmNvbW1vbi5Cb29sZWFuUmVzcG9uc2ViBnByb3RvMw=="
      };
      // The chunks are joined and base64-decoded into one serialized descriptor. The dependency
      // descriptors must be built before this one can resolve the types it refers to, and reading
      // their Descriptor properties here runs their static constructors first. The three nulls
      // mean this file registers no generated message or enum classes.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(string.Concat(descriptorData)),
          new pbr::FileDescriptor[] { global::Torroren.Sdk.Common.CommonReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion
  }
}

#endregion Designer generated code
