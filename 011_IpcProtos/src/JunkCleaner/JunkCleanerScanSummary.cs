/*
 * Defines a protobuf message that carries the totals of one junk cleaner scan plus a list of
 * per-scanner summaries, and lets the same object act as an item in the multi-scanner overview UI.
 * The protobuf half has seven scalar fields and the repeated list, and only those are serialized,
 * sized, parsed, merged, cloned, compared and hashed. The UI half adds state outside the wire
 * format: Actioned, RemovedCount and RemovedCountBytes select which message text is built, and
 * PropertyChanged lets bindings refresh.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.JunkCleaner {
#region Messages
    
    /// <summary>
    /// The debugger shows the instance through ToString, which renders only the protobuf fields as
    /// diagnostic JSON.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class JunkCleanerScanSummary : pb::IMessage<JunkCleanerScanSummary>
        , pb::IMessage
        , IMultiScannerOverviewItem
        , global::System.ComponentModel.INotifyPropertyChanged
        , global::System.IEquatable<JunkCleanerScanSummary>
        , pb::IDeepCloneable<JunkCleanerScanSummary>
        , pb::IBufferMessage
    {
        public bool IsLargeIcon { get; }

        /// <summary>
        /// Raised only through OnPropertyChanged, which InvalidateLocale and the ExclamationIcon
        /// setter call; the protobuf setters and Actioned, RemovedCount and RemovedCountBytes raise
        /// nothing.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public bool CanBeActioned { get; } = true;
        public int PriorityIndex { get; } = 1;
        public string Icon { get; } = ua.ady.NA();

        /// <summary>
        /// Built once when the instance is created; its argument lambda reads BrandDisplayName from
        /// the Brand.Config instance each time the lambda runs.
        /// </summary>
        public Utilizr.Globalisation.ITranslatable ParentTitle { get; } = Utilizr.Globalisation.L._I(ua.ady.UA(), () => Utilizr.Globalisation.L.Args(Utilizr.Util.Loadable<Brand.Config>.Instance.BrandDisplayName));

        /// <summary>
        /// True only for a positive FoundCount; zero or a negative count gives false.
        /// </summary>
        public bool HasResults => FoundCount > 0;
        /// <summary>
        /// These are not protobuf fields: they are neither serialized nor copied by Clone, and
        /// Equals and GetHashCode ignore them, so a parsed or cloned summary starts with Actioned
        /// false and zero removal counts.
        /// </summary>
        public bool Actioned { get; set; }
        public long RemovedCount { get; set; }
        public long RemovedCountBytes { get; set; }
        /// <summary>
        /// Recomputed on every read, so it follows the current Actioned flag and counts; this
        /// narrator variant passes true to GenerateMessage, while Message passes false.
        /// </summary>
        public Utilizr.Globalisation.ITranslatable NarratorDescription => GenerateMessage(true);
        public Utilizr.Globalisation.ITranslatable Title { get; }
        public Utilizr.Globalisation.ITranslatable Message => GenerateMessage(false);
        /// <summary>
        /// Backing field for ExclamationIcon; like the other UI state it is not serialized, cloned
        /// or compared.
        /// </summary>
        private MultiScannerItemExclamationType _exclamationIcon;

        /// <summary>
        /// Raises PropertyChanged once for each of the four names passed, in that order, so
        /// bindings read those properties again.
        /// </summary>
        public void InvalidateLocale()
        {
            OnPropertyChanged(ua.ady.tS(), ua.ady.JS(), ua.ady.ip(), ua.ady.ts());
        }

        public MultiScannerItemExclamationType ExclamationIcon
        {
            get { return _exclamationIcon; }
            set
            {
                _exclamationIcon = value;
                // The event fires after the store, so a handler reading ExclamationIcon sees the
                // new value; it fires even when the value is unchanged.
                OnPropertyChanged(ua.ady.tr());
            }
        }

        /// <summary>
        /// Chooses one of four texts. After removal (Actioned true) it reports RemovedCount when
        /// RemovedCountBytes is below 1, and the byte total otherwise. Before removal it reports
        /// FoundCount when FoundBytes is below 1 but FoundCount is positive, and the FoundBytes
        /// total in every other case. For example, FoundCount 12 with FoundBytes 0 takes the count
        /// branch with 12, while FoundCount 0 with FoundBytes 0 falls to the last branch with a
        /// FoundBytes total of 0. Values are read inside lambdas, so they are taken whenever those
        /// lambdas run, not when this method returns.
        /// </summary>
        private Utilizr.Globalisation.ITranslatable GenerateMessage(bool isHumanReadable)
        {
            // Each of the three leading format arguments takes one value for the narrator variant
            // and a different one for the displayed variant; the count or byte text always comes
            // fourth.
            string fmtArg0 = isHumanReadable ? ua.ady.D() : ua.ady.tT();
            string fmtArg1 = isHumanReadable ? ua.ady.D() : ua.ady.tt();
            string fmtArg2 = isHumanReadable ? ua.ady.D() : ua.ady.tU();
            if (Actioned)
            {
                if (RemovedCountBytes < 1)
                {
                    // The count branches pass the count twice: once in its own lambda and once as
                    // the fourth format argument.
                    return Utilizr.Globalisation.L._IP(ua.ady.tX(), ua.ady.tx(), () => RemovedCount, () => Utilizr.Globalisation.L.Args(fmtArg0, fmtArg1, fmtArg2, RemovedCount));
                }
                else
                {
                    return Utilizr.Globalisation.L._I(ua.ady.tY(), () => Utilizr.Globalisation.L.Args(fmtArg0, fmtArg1, fmtArg2, Utilizr.Globalisation.Extensions.ByteConverter.ToBytesString(RemovedCountBytes, 0, false)));
                }
            }
            else if (FoundBytes < 1 && FoundCount > 0)
            {
                return Utilizr.Globalisation.L._IP(ua.ady.ty(), ua.ady.tZ(), () => FoundCount, () => Utilizr.Globalisation.L.Args(fmtArg0, fmtArg1, fmtArg2, FoundCount));
            }
            else
            {
                return Utilizr.Globalisation.L._I(ua.ady.tz(), () => Utilizr.Globalisation.L.Args(fmtArg0, fmtArg1, fmtArg2, Utilizr.Globalisation.Extensions.ByteConverter.ToBytesString(FoundBytes, 0, false)));
            }
        }

        /// <summary>
        /// Each name gets its own event args object; with no handlers attached the null-conditional
        /// call does nothing.
        /// </summary>
        private void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>Field number for the "scanner_id" field.</summary>
        public const int ScannerIdFieldNumber = 1;
        private string scannerId_ = global::ua.ady.D();
        
        /// <summary>Field number for the "scanned_count" field.</summary>
        public const int ScannedCountFieldNumber = 2;
        private long scannedCount_;
        
        /// <summary>Field number for the "scanned_bytes" field.</summary>
        public const int ScannedBytesFieldNumber = 3;
        private long scannedBytes_;
        
        /// <summary>Field number for the "found_count" field.</summary>
        public const int FoundCountFieldNumber = 4;
        private long foundCount_;
        
        /// <summary>Field number for the "found_bytes" field.</summary>
        public const int FoundBytesFieldNumber = 5;
        private long foundBytes_;

        /// <summary>Field number for the "error" field.</summary>
        public const int ErrorFieldNumber = 6;
        private bool error_;

        /// <summary>Field number for the "scan_duration_seconds" field.</summary>
        public const int ScanDurationSecondsFieldNumber = 7;
        private ulong scanDurationSeconds_;
        
        /// <summary>Field number for the "individual_scanners_summary" field.</summary>
        public const int IndividualScannersSummaryFieldNumber = 8;
        /// <summary>
        /// The codec writes and reads each element under tag 66, which is field 8 shifted left
        /// three bits (64) plus wire type 2 for length-delimited data.
        /// </summary>
        private static readonly pb::FieldCodec<global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary> _repeated_individualScannersSummary_codec
            = pb::FieldCodec.ForMessage(66, global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary.Parser);
        /// <summary>
        /// Readonly and exposed only through a getter, so callers change the list in place; parsing
        /// and MergeFrom append to it rather than replace it.
        /// </summary>
        private readonly pbc::RepeatedField<global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary> individualScannersSummary_ = new pbc::RepeatedField<global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary>();


        /// <summary>
        /// The factory gives each parse a fresh empty instance, so parsed messages share no state.
        /// </summary>
        private static readonly pb::MessageParser<JunkCleanerScanSummary> _parser = new pb::MessageParser<JunkCleanerScanSummary>(() => new JunkCleanerScanSummary());
        /// <summary>
        /// Stays null until an unrecognised tag is read or merged in; hashing, sizing and writing
        /// check for null first, and writing sends these bytes back out unchanged.
        /// </summary>
        private pb::UnknownFieldSet? _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<JunkCleanerScanSummary> Parser {
            get { return _parser; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
            // Index 6 relies on the message order in the descriptor built by
            // JunkCleanerReflection, where this is the seventh message.
            get { return global::Ipc.Protos.JunkCleaner.JunkCleanerReflection.Descriptor.MessageTypes[6]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public JunkCleanerScanSummary() {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public JunkCleanerScanSummary(JunkCleanerScanSummary other) : this() {
            // Strings are immutable, so copying the ScannerId reference is enough; the list and
            // unknown fields are cloned so the copy can change without touching the source.
            scannerId_ = other.scannerId_;
            scannedCount_ = other.scannedCount_;
            scannedBytes_ = other.scannedBytes_;
            foundCount_ = other.foundCount_;
            foundBytes_ = other.foundBytes_;
            error_ = other.error_;
            scanDurationSeconds_ = other.scanDurationSeconds_;
            individualScannersSummary_ = other.individualScannersSummary_.Clone();
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public JunkCleanerScanSummary Clone() {
            return new JunkCleanerScanSummary(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ScannerId {
            get { return scannerId_; }
            set {
                // Throws ArgumentNullException for null, so a null can't be set through this
                // property.
                scannerId_ = pb::ProtoPreconditions.CheckNotNull(value, ua.ady.X());
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long ScannedCount {
            get { return scannedCount_; }
            set {
                scannedCount_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long ScannedBytes {
            get { return scannedBytes_; }
            set {
                scannedBytes_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long FoundCount {
            get { return foundCount_; }
            set {
                foundCount_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long FoundBytes {
            get { return foundBytes_; }
            set {
                foundBytes_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Error {
            get { return error_; }
            set {
                error_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ulong ScanDurationSeconds {
            get { return scanDurationSeconds_; }
            set {
                scanDurationSeconds_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public pbc::RepeatedField<global::Ipc.Protos.JunkCleaner.JunkCleanerScannerSummary> IndividualScannersSummary {
            // There is no setter; change the contents with Clear and Add, because the field can be
            // reassigned only in the constructors.
            get { return individualScannersSummary_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other) {
            return Equals(other as JunkCleanerScanSummary);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(JunkCleanerScanSummary? other) {
            // Null is never equal and the same reference always is, so the field-by-field
            // comparison runs only for two distinct instances.
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (ScannerId != other.ScannerId) return false;
            if (ScannedCount != other.ScannedCount) return false;
            if (ScannedBytes != other.ScannedBytes) return false;
            if (FoundCount != other.FoundCount) return false;
            if (FoundBytes != other.FoundBytes) return false;
            if (Error != other.Error) return false;
            if (ScanDurationSeconds != other.ScanDurationSeconds) return false;
            // The repeated field compares element by element in order, so the same summaries in a
            // different order make the messages unequal.
            if(!individualScannersSummary_.Equals(other.individualScannersSummary_)) return false;
            // The static object Equals treats two null unknown-field sets as equal, so messages
            // that never saw unknown tags still compare equal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode() {
            // Starts at 1 and XORs in only non-default fields, the same fields Equals compares, so
            // equal messages hash alike.
            int hash = 1;
            if (ScannerId.Length != 0) hash ^= ScannerId.GetHashCode();
            if (ScannedCount != 0L) hash ^= ScannedCount.GetHashCode();
            if (ScannedBytes != 0L) hash ^= ScannedBytes.GetHashCode();
            if (FoundCount != 0L) hash ^= FoundCount.GetHashCode();
            if (FoundBytes != 0L) hash ^= FoundBytes.GetHashCode();
            if (Error != false) hash ^= Error.GetHashCode();
            if (ScanDurationSeconds != 0UL) hash ^= ScanDurationSeconds.GetHashCode();
            hash ^= individualScannersSummary_.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output) {
            // Delegates to InternalWriteTo through the buffer-based writer.
            output.WriteRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
            // Each scalar is written only when it differs from its proto3 default, so a default
            // field costs no bytes.
            if (ScannerId.Length != 0) {
                // Tag 10 is field 1 (8) plus wire type 2; the numeric fields use wire type 0,
                // giving 16, 24, 32, 40, 48 and 56 for fields 2 to 7.
                output.WriteRawTag(10);
                output.WriteString(ScannerId);
            }
            if (ScannedCount != 0L) {
                output.WriteRawTag(16);
                output.WriteInt64(ScannedCount);
            }
            if (ScannedBytes != 0L) {
                output.WriteRawTag(24);
                output.WriteInt64(ScannedBytes);
            }
            if (FoundCount != 0L) {
                output.WriteRawTag(32);
                output.WriteInt64(FoundCount);
            }
            if (FoundBytes != 0L) {
                output.WriteRawTag(40);
                output.WriteInt64(FoundBytes);
            }
            if (Error != false) {
                output.WriteRawTag(48);
                output.WriteBool(Error);
            }
            if (ScanDurationSeconds != 0UL) {
                output.WriteRawTag(56);
                output.WriteUInt64(ScanDurationSeconds);
            }
            // Each list element is written as its own tag-66 record after the scalars, and unknown
            // fields go last so bytes this class did not recognise are passed on.
            individualScannersSummary_.WriteTo(ref output, _repeated_individualScannersSummary_codec);
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize() {
            // Must count exactly what InternalWriteTo writes. Every field number is below 16, so
            // each tag takes one byte.
            int size = 0;
            if (ScannerId.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(ScannerId);
            }
            if (ScannedCount != 0L) {
                // For example, ScannedCount 300 needs a two-byte varint, adding 3 bytes; any
                // negative int64 takes the full 10 varint bytes.
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(ScannedCount);
            }
            if (ScannedBytes != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(ScannedBytes);
            }
            if (FoundCount != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(FoundCount);
            }
            if (FoundBytes != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(FoundBytes);
            }
            if (Error != false) {
                size += 1 + 1;
            }
            if (ScanDurationSeconds != 0UL) {
                size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ScanDurationSeconds);
            }
            size += individualScannersSummary_.CalculateSize(_repeated_individualScannersSummary_codec);
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(JunkCleanerScanSummary? other) {
            if (other == null) {
                return;
            }
            // Only non-default values from other overwrite this message, so a merge never resets a
            // field to zero, false or an empty ScannerId; merging FoundCount 0 into a message with
            // FoundCount 7 leaves 7.
            if (other.ScannerId.Length != 0) {
                ScannerId = other.ScannerId;
            }
            if (other.ScannedCount != 0L) {
                ScannedCount = other.ScannedCount;
            }
            if (other.ScannedBytes != 0L) {
                ScannedBytes = other.ScannedBytes;
            }
            if (other.FoundCount != 0L) {
                FoundCount = other.FoundCount;
            }
            if (other.FoundBytes != 0L) {
                FoundBytes = other.FoundBytes;
            }
            if (other.Error != false) {
                Error = other.Error;
            }
            if (other.ScanDurationSeconds != 0UL) {
                ScanDurationSeconds = other.ScanDurationSeconds;
            }
            // The list is appended to, not replaced, so merging the same summary twice duplicates
            // its entries.
            individualScannersSummary_.Add(other.individualScannersSummary_);
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input) {
            // Delegates to InternalMergeFrom through the buffer-based reader; existing values stay
            // unless the input sets them.
            input.ReadRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop; a scalar field seen
            // more than once is set again, so its last value wins.
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 ends a group; returning lets the enclosing parser continue when this
                // message was read inside a group.
                if ((tag & 7) == 4)
                {
                    // Abort on any end group tag.
                    return;
                }
                switch (tag)
                {
                    // Any tag not listed, including a known field number sent with an unexpected
                    // wire type, is kept in _unknownFields instead of being dropped.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10: {
                        // Goes through the ScannerId setter, so its null check also applies to
                        // parsed values.
                        ScannerId = input.ReadString();
                        break;
                    }
                    case 16: {
                        ScannedCount = input.ReadInt64();
                        break;
                    }
                    case 24: {
                        ScannedBytes = input.ReadInt64();
                        break;
                    }
                    case 32: {
                        FoundCount = input.ReadInt64();
                        break;
                    }
                    case 40: {
                        FoundBytes = input.ReadInt64();
                        break;
                    }
                    case 48: {
                        Error = input.ReadBool();
                        break;
                    }
                    case 56: {
                        ScanDurationSeconds = input.ReadUInt64();
                        break;
                    }
                    // Each tag-66 occurrence adds a parsed JunkCleanerScannerSummary to the list.
                    case 66: {
                        individualScannersSummary_.AddEntriesFrom(ref input, _repeated_individualScannersSummary_codec);
                        break;
                    }
                }
            }
        }

    }
    
#endregion

}

#endregion Designer generated code
