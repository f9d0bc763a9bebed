/*
 * Builds a protobuf file descriptor once, on first use of the class: the static constructor
 * decodes an embedded serialized descriptor, links it to two dependency descriptors, and stores it
 * for the Descriptor property to return.
 */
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
    /// <summary>
    /// Assigned only in the static constructor, so Descriptor always returns that same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor => descriptor;
    static ProductInfoServiceReflection() {
      byte[] x = global::System.Convert.FromBase64String(
            "CiNjb21tYW5kcy9wcm9kdWN0X2luZm9fc2VydmljZS5wcm90bxIRdG9ycm9y" +
            "ZW4uc2RrLmluZm8aFWNvbW1hbmRzL2NvbW1vbi5wcm90bxobZ29vZ2xlL3By" +
            "b3RvYnVmL2VtcHR5LnByb3RvYgZwcm90bzM=");
      // The dependency descriptors are passed in so that references inside the decoded bytes can
      // resolve.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(x, new pbr::FileDescriptor[] { global::Torroren.Sdk.Common.CommonReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor },
          new pbr::GeneratedClrTypeInfo(null, null, null));
    }
    #endregion

  }
}

#endregion Designer generated code
