/*
 * Builds the protobuf file descriptor for the real-time protection configurator service once, from
 * embedded serialized bytes and the descriptors of the files it imports, and exposes it through a
 * read-only property.
 */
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
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this static constructor once, before the first read of Descriptor, so the
    /// property always sees the built descriptor.
    /// </summary>
    static RealTimeProtectionConfiguratorServiceReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cjhjb21tYW5kcy9yZWFsX3RpbWVfcHJvdGVjdGlvbl9jb25maWd1cmF0b3Jf",
            "c2VydmljZS5wcm90bxIVdG9ycm9yZW4uc2RrLnJ0Y29uZmlnGhtnb29nbGUv",
            "cHJvdG9idWYvZW1wdHkucHJvdG8aFWNvbW1hbmRzL2NvbW1vbi5wcm90bxoK",
            "ZGF0YS5wcm90b2IGcHJvdG8z"));
      // Reading each dependency's Descriptor here triggers that file's own initialization first;
      // the null type info means this file maps no messages, enums or extensions to CLR types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Torroren.Sdk.Common.CommonReflection.Descriptor, DataReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion
  }
}

#endregion Designer generated code
