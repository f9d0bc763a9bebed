/*
 * Defines a protocol-buffer message that carries a startup-program scan summary: the found count,
 * an error flag, the scan duration and the number of enabled entries. The same object also serves
 * as an overview item for the UI, raising property-change notifications and building localized
 * text from those fields. Bytes come in through Parser and InternalMergeFrom, which switches on
 * each tag. WriteTo and CalculateSize walk the same four fields in field-number order. The static
 * reflection class builds the file descriptor once; StartupProgramSummary.Descriptor reads entry 7
 * of it, so the order of message types registered there matters.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

#pragma warning disable CS0612, CS3016, CS1591, CS0618, CS0169, CS0067
#pragma warning disable IL2035, IL2026, IL2060, IL2070, IL2062, IL2072, IL2111, IL2057, IL2067, IL2075
#region Designer generated code
namespace Ipc.Protos.StartupPrograms {

  /// <summary>
  /// Only Found, Error, ScanDurationSeconds, NumberOfStartupEnabled and unknown fields go on the
  /// wire. Actioned, EnabledCount and ExclamationIcon are kept only in memory: they are not
  /// serialized, copied, merged, compared or hashed.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class StartupProgramSummary : IMultiScannerOverviewItem, global::System.ComponentModel.INotifyPropertyChanged, pb::IMessage<StartupProgramSummary>, pb::IBufferMessage {
    /// <summary>
    /// Backing store for ExclamationIcon, kept separate so the setter can raise PropertyChanged.
    /// </summary>
    private MultiScannerItemExclamationType _exclamationIcon;
    /// <summary>
    /// Holds tags this type does not recognise, so re-serializing keeps them. It stays null until
    /// the first unknown field is read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public bool IsLargeIcon { get; }

    public bool HasResults {
      // Only a strictly positive count counts as results. Found = 3 gives true, while 0 or any
      // negative value gives false.
      get { return Found > 0L; }
    }

    /// <summary>
    /// In-memory state only. Setting it sends GenerateMessage to its first branch whatever
    /// NumberOfStartupEnabled holds.
    /// </summary>
    public bool Actioned { get; set; }

    public long EnabledCount { get; set; }

    public global::Utilizr.Globalisation.ITranslatable NarratorDescription {
      // Built again by GenerateMessage(true) on every read, so it reflects Actioned and
      // NumberOfStartupEnabled at the moment of the get.
      get { return GenerateMessage(true); }
    }

    public global::Utilizr.Globalisation.ITranslatable Title { get; }

    public global::Utilizr.Globalisation.ITranslatable Message {
      get { return GenerateMessage(false); }
    }

    public MultiScannerItemExclamationType ExclamationIcon {
      get { return _exclamationIcon; }
      set {
        _exclamationIcon = value;
        // The event fires after the new value is stored, so handlers read the updated icon. It
        // fires even when the value is unchanged.
        OnPropertyChanged(ua.ady.tr());
      }
    }

    public bool CanBeActioned { get; } = true;

    public int PriorityIndex { get; } = 3;

    public string Icon { get; } = ua.ady.tW();

    public global::Utilizr.Globalisation.ITranslatable ParentTitle { get; } = global::Utilizr.Globalisation.L._I(ua.ady.tw(),
        () => global::Utilizr.Globalisation.L.Args(global::Utilizr.Util.Loadable<global::Brand.Config>.Instance.BrandDisplayName));

    public void InvalidateLocale() {
      // Raises four separate PropertyChanged events, one per name and in this order, so bound
      // views re-read their text after a locale change.
      OnPropertyChanged(ua.ady.tS(), ua.ady.JS(), ua.ady.ip(), ua.ady.ts());
    }

    /// <summary>
    /// Picks one of two formats. When isHumanReadable is true, all three format arguments take the
    /// same value from ua.ady.D(); when false, each takes its own value. For example, Actioned
    /// false and NumberOfStartupEnabled 5 take the _IP path, with 5 passed as the count and as the
    /// fourth argument. NumberOfStartupEnabled 0 takes the _I path with three arguments.
    /// </summary>
    private global::Utilizr.Globalisation.ITranslatable GenerateMessage(bool isHumanReadable) {
      string fmtArg0 = isHumanReadable ? ua.ady.D() : ua.ady.tT();
      string fmtArg1 = isHumanReadable ? ua.ady.D() : ua.ady.tt();
      string fmtArg2 = isHumanReadable ? ua.ady.D() : ua.ady.tU();
      // A negative count also lands here, since only values of 1 or more reach the count-based
      // branch.
      if (Actioned || NumberOfStartupEnabled < 1L) {
        return global::Utilizr.Globalisation.L._I(ua.ady.tu(),
            () => global::Utilizr.Globalisation.L.Args(fmtArg0, fmtArg1, fmtArg2));
      }
      // These lambdas read NumberOfStartupEnabled each time they are invoked, not when
      // GenerateMessage runs.
      return global::Utilizr.Globalisation.L._IP(ua.ady.tV(), ua.ady.tv(),
          () => NumberOfStartupEnabled,
          () => global::Utilizr.Globalisation.L.Args(fmtArg0, fmtArg1, fmtArg2, NumberOfStartupEnabled));
    }

    private void OnPropertyChanged(params string[] propertyNames) {
      // The null-conditional invoke makes this a no-op when nothing is subscribed. Each name
      // produces its own event.
      foreach (string propertyName in propertyNames) {
        PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// A single shared parser whose factory supplies an empty instance for every parse.
    /// </summary>
    private static readonly pb::MessageParser<StartupProgramSummary> _parser = new pb::MessageParser<StartupProgramSummary>(() => new StartupProgramSummary());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<StartupProgramSummary> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 7 must match the position of StartupProgramSummary in the type list built by
      // StartupProgramsReflection's static constructor.
      get { return global::Ipc.Protos.StartupPrograms.StartupProgramsReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public StartupProgramSummary() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public StartupProgramSummary(StartupProgramSummary other) : this() {
      // Copies only the wire fields. Actioned, EnabledCount, ExclamationIcon and PropertyChanged
      // subscribers are not carried over, so a clone starts with the default UI state.
      found_ = other.found_;
      error_ = other.error_;
      scanDurationSeconds_ = other.scanDurationSeconds_;
      numberOfStartupEnabled_ = other.numberOfStartupEnabled_;
      // Clones the unknown-field set so later merges into the copy cannot change the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public StartupProgramSummary Clone() {
      return new StartupProgramSummary(this);
    }

    /// <summary>Field number for the "found" field.</summary>
    public const int FoundFieldNumber = 1;
    /// <summary>
    /// Zero is the default, and a zero value is never written to the wire.
    /// </summary>
    private long found_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long Found {
      get { return found_; }
      set {
        found_ = value;
      }
    }

    /// <summary>Field number for the "error" field.</summary>
    public const int ErrorFieldNumber = 2;
    private bool error_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Error {
      get { return error_; }
      set {
        error_ = value;
      }
    }

    /// <summary>Field number for the "scan_duration_seconds" field.</summary>
    public const int ScanDurationSecondsFieldNumber = 3;
    private ulong scanDurationSeconds_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public ulong ScanDurationSeconds {
      get { return scanDurationSeconds_; }
      set {
        scanDurationSeconds_ = value;
      }
    }

    /// <summary>Field number for the "number_of_startup_enabled" field.</summary>
    public const int NumberOfStartupEnabledFieldNumber = 4;
    private long numberOfStartupEnabled_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public long NumberOfStartupEnabled {
      get { return numberOfStartupEnabled_; }
      set {
        numberOfStartupEnabled_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The `as` cast turns any other type into null, which the typed overload treats as unequal.
      return Equals(other as StartupProgramSummary);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(StartupProgramSummary other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Found != other.Found) return false;
      if (Error != other.Error) return false;
      if (ScanDurationSeconds != other.ScanDurationSeconds) return false;
      if (NumberOfStartupEnabled != other.NumberOfStartupEnabled) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Fields at their default are skipped, which keeps the hash consistent with Equals for
      // default-valued instances.
      int hash = 1;
      if (Found != 0L) hash ^= Found.GetHashCode();
      if (Error != false) hash ^= Error.GetHashCode();
      if (ScanDurationSeconds != 0UL) hash ^= ScanDurationSeconds.GetHashCode();
      if (NumberOfStartupEnabled != 0L) hash ^= NumberOfStartupEnabled.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON, which DebuggerDisplay uses for the debugger view.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes back into InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag equals field number times 8 plus wire type 0 (varint): field 1 gives 8, 2 gives
      // 16, 3 gives 24 and 4 gives 32. Default values are omitted, so an all-default message
      // writes nothing except any unknown fields.
      if (Found != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(Found);
      }
      if (Error != false) {
        output.WriteRawTag(16);
        output.WriteBool(Error);
      }
      if (ScanDurationSeconds != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(ScanDurationSeconds);
      }
      if (NumberOfStartupEnabled != 0L) {
        output.WriteRawTag(32);
        output.WriteInt64(NumberOfStartupEnabled);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Must agree byte for byte with InternalWriteTo. Each present field costs one tag byte plus
      // its varint. Found = 300 adds 1 + 2 = 3 bytes, a true Error adds 2, and a negative int64
      // takes a 10-byte varint.
      int size = 0;
      if (Found != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Found);
      }
      if (Error != false) {
        size += 1 + 1;
      }
      if (ScanDurationSeconds != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ScanDurationSeconds);
      }
      if (NumberOfStartupEnabled != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(NumberOfStartupEnabled);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(StartupProgramSummary other) {
      // A null source leaves this instance unchanged. Only non-default source values overwrite, so
      // a merge can never reset a field back to 0 or false.
      if (other == null) {
        return;
      }
      if (other.Found != 0L) {
        Found = other.Found;
      }
      if (other.Error != false) {
        Error = other.Error;
      }
      if (other.ScanDurationSeconds != 0UL) {
        ScanDurationSeconds = other.ScanDurationSeconds;
      }
      if (other.NumberOfStartupEnabled != 0L) {
        NumberOfStartupEnabled = other.NumberOfStartupEnabled;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives InternalMergeFrom with a parse context over the stream.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at end of input, which ends the loop normally.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not matched below ends up here, including a known field number sent with
            // another wire type (such as tag 10, field 1 length-delimited), and is kept rather
            // than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // When a field appears more than once, the later value overwrites the earlier one.
            Found = input.ReadInt64();
            break;
          }
          case 16: {
            Error = input.ReadBool();
            break;
          }
          case 24: {
            ScanDurationSeconds = input.ReadUInt64();
            break;
          }
          case 32: {
            NumberOfStartupEnabled = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Owns the file descriptor shared by every message and enum in this namespace.
  /// </summary>
  public static class StartupProgramsReflection {

    #region Descriptor
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first access to Descriptor. It joins the string pieces, decodes them
    /// from Base64 into the serialized descriptor, and builds the FileDescriptor from those bytes.
    /// </summary>
    static StartupProgramsReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(string.Concat(
          ua.ady.bM(), ua.ady.bm(), ua.ady.bN(), ua.ady.bn(), ua.ady.bO(), ua.ady.bo(), ua.ady.bP(), ua.ady.bp(), ua.ady.bQ(), ua.ady.bq(), ua.ady.bR(), ua.ady.br(), ua.ady.bS(), ua.ady.bs(), ua.ady.bT(), ua.ady.bt(), ua.ady.bU(), ua.ady.bu(), ua.ady.bV(), ua.ady.bv(), ua.ady.bW(), ua.ady.bw(), ua.ady.bX(), ua.ady.bx(), ua.ady.bY(), ua.ady.by(), ua.ady.bZ(), ua.ady.bz(), ua.ady.CA(), ua.ady.Ca(), ua.ady.CB(), ua.ady.Cb(), ua.ady.CC(), ua.ady.Cc(), ua.ady.CD(), ua.ady.Cd(), ua.ady.CE(), ua.ady.Ce(), ua.ady.CF(), ua.ady.Cf(), ua.ady.CG(), ua.ady.Cg(), ua.ady.CH(), ua.ady.Ch(), ua.ady.CI(), ua.ady.Ci()));
      // The empty array declares no dependencies on other descriptor files. Three enums and ten
      // message types are registered, each message with its parser and property names.
      // StartupProgramProgressUpdate also passes one oneof name. The order of the message entries
      // fixes the MessageTypes indexes that each Descriptor getter uses.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Ipc.Protos.StartupPrograms.StartupProgramType), typeof(global::Ipc.Protos.StartupPrograms.RegistryViewType), typeof(global::Ipc.Protos.StartupPrograms.RegistryValueKind), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.CertificateInfo), global::Ipc.Protos.StartupPrograms.CertificateInfo.Parser, new[]{ ua.ady.CJ(), ua.ady.Cj() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramData), global::Ipc.Protos.StartupPrograms.StartupProgramData.Parser, new[]{ ua.ady.CK(), ua.ady.Ck(), ua.ady.CL(), ua.ady.Cl(), ua.ady.CM(), ua.ady.Cm() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgram), global::Ipc.Protos.StartupPrograms.StartupProgram.Parser, new[]{ ua.ady.CN(), ua.ady.Cj(), ua.ady.Cn(), ua.ady.CO(), ua.ady.CK(), ua.ady.BQ(), ua.ady.Co(), ua.ady.CP(), ua.ady.Cp() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartStartupProgramScanRequest), global::Ipc.Protos.StartupPrograms.StartStartupProgramScanRequest.Parser, new[]{ ua.ady.CQ(), ua.ady.Cq() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramUser), global::Ipc.Protos.StartupPrograms.StartupProgramUser.Parser, new[]{ ua.ady.CR(), ua.ady.Cr() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramProgressUpdate), global::Ipc.Protos.StartupPrograms.StartupProgramProgressUpdate.Parser, new[]{ ua.ady.CS(), ua.ady.Cs(), ua.ady.CT() }, new[]{ ua.ady.bB() }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramScanProgress), global::Ipc.Protos.StartupPrograms.StartupProgramScanProgress.Parser, new[]{ ua.ady.Ct() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramSummary), global::Ipc.Protos.StartupPrograms.StartupProgramSummary.Parser, new[]{ ua.ady.Cs(), ua.ady.CU(), ua.ady.Cu(), ua.ady.CV() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramChangeStateRquest), global::Ipc.Protos.StartupPrograms.StartupProgramChangeStateRquest.Parser, new[]{ ua.ady.Cv(), ua.ady.CW(), ua.ady.CR() }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ipc.Protos.StartupPrograms.StartupProgramChangeStateResponse), global::Ipc.Protos.StartupPrograms.StartupProgramChangeStateResponse.Parser, new[]{ ua.ady.Cv(), ua.ady.Cw() }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
