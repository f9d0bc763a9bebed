#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.Inbox {

  /// <summary>
  /// Holder for reflection information.
  /// </summary>
  public static partial class InboxReflection {

    #region Descriptor
    /// <summary>File descriptor.</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static InboxReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            ua.ady.Nc(), ua.ady.ND(), ua.ady.Nd(), ua.ady.NE(), ua.ady.Ne(), ua.ady.NF(), ua.ady.Nf(), ua.ady.NG(), ua.ady.Ng(), ua.ady.NH(), ua.ady.Nh(), ua.ady.NI(), ua.ady.Ni(), ua.ady.NJ(), ua.ady.Nj(), ua.ady.NK(), ua.ady.Nk(), ua.ady.NL(), ua.ady.Nl(), ua.ady.NM(), ua.ady.Nm(), ua.ady.NN(), ua.ady.Nn(), ua.ady.NO(), ua.ady.No(), ua.ady.NP(), ua.ady.Np(), ua.ady.NQ(), ua.ady.Nq(), ua.ady.NR(), ua.ady.Nr(), ua.ady.NS(), ua.ady.Ns(), ua.ady.NT(), ua.ady.Nt(), ua.ady.NU(), ua.ady.Nu(), ua.ady.NV(), ua.ady.Nv(), ua.ady.NW(), ua.ady.Nw(), ua.ady.NX(), ua.ady.Nx(), ua.ady.NY()));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Ipc.Protos.Inbox.InboxMessageType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Inbox.InboxMessage), global::Ipc.Protos.Inbox.InboxMessage.Parser, new[]{ ua.ady.BT(), ua.ady.Ny(), ua.ady.NZ(), ua.ady.Nz(), ua.ady.nA() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Inbox.GetMessagesOverviewRequest), global::Ipc.Protos.Inbox.GetMessagesOverviewRequest.Parser, new[]{ ua.ady.na() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Inbox.GetMessagesOverviewResponse), global::Ipc.Protos.Inbox.GetMessagesOverviewResponse.Parser, new[]{ ua.ady.nB(), ua.ady.nb(), ua.ady.nC() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Inbox.GetMessagesRequest), global::Ipc.Protos.Inbox.GetMessagesRequest.Parser, new[]{ ua.ady.nc(), ua.ady.nD(), ua.ady.nd() }, new[]{ ua.ady.nc(), ua.ady.nD(), ua.ady.nd() }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.Inbox.MessageReadRequest), global::Ipc.Protos.Inbox.MessageReadRequest.Parser, new[]{ ua.ady.nE() }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
