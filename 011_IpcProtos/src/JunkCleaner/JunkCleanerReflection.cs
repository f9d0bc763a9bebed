/*
 * Builds the protobuf file descriptor for the junk cleaner enum and its twelve messages once, and
 * hands it out through Descriptor. The static constructor joins string pieces in a fixed order and
 * decodes them from Base64 into the serialized descriptor. It then pairs the descriptor's types
 * with the generated CLR classes by position. Each message class finds its own MessageDescriptor
 * by index in Descriptor.MessageTypes, so the class order below must keep matching the message
 * order in the descriptor bytes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace Ipc.Protos.JunkCleaner {
  /// <summary>Holder for reflection information of the junk cleaner messages.</summary>
  public static class JunkCleanerReflection {

    #region Descriptor
    /// <summary>File descriptor for the junk cleaner messages.</summary>
    public static pbr::FileDescriptor Descriptor {
      // C# runs the static constructor before this first access, so callers never see the field
      // unassigned unless that constructor threw.
      get { return descriptor; }
    }
    /// <summary>
    /// Written exactly once, in the static constructor; nothing else in this class assigns it.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this before the class is first used. If decoding or building the descriptor
    /// throws, that first access and every later one fail with a TypeInitializationException, and
    /// so does any message type that reads Descriptor.
    /// </summary>
    static JunkCleanerReflection() {
      // The call results are joined in exactly the listed order before Base64 decoding, so
      // reordering, adding or dropping one corrupts the descriptor bytes. The empty array means
      // this file imports no other descriptors. The type info lists the JunkCleanerType enum
      // first, then one entry per message with its parser and property names.
      // JunkCleanerScanSummary is the seventh entry, matching MessageTypes[6], and lists eight
      // property names for its eight fields; the two progress update entries also pass a
      // one-element oneof name list.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(
          string.Concat(
            ua.ady.Mc(), ua.ady.MD(), ua.ady.Md(), ua.ady.ME(), ua.ady.Me(), ua.ady.MF(), ua.ady.Mf(), ua.ady.MG(),
            ua.ady.Mg(), ua.ady.MH(), ua.ady.Mh(), ua.ady.MI(), ua.ady.Mi(), ua.ady.MJ(), ua.ady.Mj(), ua.ady.MK(),
            ua.ady.Mk(), ua.ady.ML(), ua.ady.Ml(), ua.ady.MM(), ua.ady.Mm(), ua.ady.MN(), ua.ady.Mn(), ua.ady.MO(),
            ua.ady.Mo(), ua.ady.MP(), ua.ady.Mp(), ua.ady.MQ(), ua.ady.Mq(), ua.ady.MR(), ua.ady.Mr(), ua.ady.MS(),
            ua.ady.Ms(), ua.ady.MT(), ua.ady.Mt(), ua.ady.MU(), ua.ady.Mu(), ua.ady.MV(), ua.ady.Mv(), ua.ady.MW(),
            ua.ady.Mw(), ua.ady.MX(), ua.ady.Mx(), ua.ady.MY(), ua.ady.My(), ua.ady.MZ(), ua.ady.Mz(), ua.ady.mA(),
            ua.ady.ma(), ua.ady.mB(), ua.ady.mb(), ua.ady.mC(), ua.ady.mc(), ua.ady.mD(), ua.ady.md(), ua.ady.mE())),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerItem), global::Ipc.Protos.JunkCleaner.JunkCleanerItem.Parser, new[]{ ua.ady.me(), ua.ady.mF(), ua.ady.Jo(), ua.ady.mf() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.StartJunkCleanerRequest), global::Ipc.Protos.JunkCleaner.StartJunkCleanerRequest.Parser, new[]{ ua.ady.CQ(), ua.ady.Cq() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerUser), global::Ipc.Protos.JunkCleaner.JunkCleanerUser.Parser, new[]{ ua.ady.mG(), ua.ady.mg(), ua.ady.Cr(), ua.ady.mH(), ua.ady.CR(), ua.ady.mh(), ua.ady.mI() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerScanProgressUpdate), global::Ipc.Protos.JunkCleaner.JunkCleanerScanProgressUpdate.Parser, new[]{ ua.ady.CQ(), ua.ady.mi(), ua.ady.mJ(), ua.ady.CT() }, new[]{ ua.ady.bB() }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerProgressFile), global::Ipc.Protos.JunkCleaner.JunkCleanerProgressFile.Parser, new[]{ ua.ady.mi(), ua.ady.me() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerProgressFileFound), global::Ipc.Protos.JunkCleaner.JunkCleanerProgressFileFound.Parser, new[]{ ua.ady.DH(), ua.ady.mj(), ua.ady.mK() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerScanSummary), global::Ipc.Protos.JunkCleaner.JunkCleanerScanSummary.Parser, new[]{ ua.ady.CQ(), ua.ady.mk(), ua.ady.mL(), ua.ady.ml(), ua.ady.mM(), ua.ady.CU(), ua.ady.Cu(), ua.ady.mm() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary), global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary.Parser, new[]{ ua.ady.mN(), ua.ady.mk(), ua.ady.mL(), ua.ady.ml(), ua.ady.mM() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.RemoveScanDetectionsRequest), global::Ipc.Protos.JunkCleaner.RemoveScanDetectionsRequest.Parser, new[]{ ua.ady.CQ(), ua.ady.mn() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerRemoveProgressUpdate), global::Ipc.Protos.JunkCleaner.JunkCleanerRemoveProgressUpdate.Parser, new[]{ ua.ady.CQ(), ua.ady.DH(), ua.ady.CT() }, new[]{ ua.ady.bB() }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerRemovalProgress), global::Ipc.Protos.JunkCleaner.JunkCleanerRemovalProgress.Parser, new[]{ ua.ady.DH(), ua.ady.mO(), ua.ady.mj(), ua.ady.mK(), ua.ady.mo(), ua.ady.mP(), ua.ady.mp() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.JunkCleaner.JunkCleanerRemovalSummary), global::Ipc.Protos.JunkCleaner.JunkCleanerRemovalSummary.Parser, new[]{ ua.ady.CQ(), ua.ady.mQ(), ua.ady.mq(), ua.ady.mR(), ua.ady.mr() }, null, null, null, null),
          }));
    }
    #endregion

  }

}

#endregion Designer generated code
