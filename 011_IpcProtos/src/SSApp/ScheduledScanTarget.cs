using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Ipc.Protos.Antivirus;
using Utilizr.Extensions;

namespace Ipc.Protos.SSApp {
  [DebuggerDisplay("{ToString(),nq}")]
  public sealed class ScheduledScanTarget : IMessage<ScheduledScanTarget>, IMessage, IEquatable<ScheduledScanTarget>, IDeepCloneable<ScheduledScanTarget>, IBufferMessage {

    private static readonly MessageParser<ScheduledScanTarget> _parser = new MessageParser<ScheduledScanTarget>(() => new ScheduledScanTarget());
    private UnknownFieldSet _unknownFields;

    public const int PreviousTargetLocalTimeFieldNumber = 1;
    private long previousTargetLocalTime_;
    public const int CurrentTargetLocalTimeFieldNumber = 2;
    private long currentTargetLocalTime_;
    public const int FutureTargetLocalTimeFieldNumber = 3;
    private long futureTargetLocalTime_;
    public const int ScanTypeFieldNumber = 4;
    private ScheduleScanType scanType_;

    public bool CurrentTargetScanStarted { get; set; }

    public DateTime NextScanDateTime { get {
        return (CurrentTargetScanStarted
          ? FutureTargetLocalTime.ToDateTime(DateTimeKind.Local)
          : CurrentTargetLocalTime.ToDateTime(DateTimeKind.Local));
      }
    }
    public OnDemandScanType GetOnDemandScanType() {
      return ScanType == ScheduleScanType.AntivirusScan
        ? OnDemandScanType.Quick
        : OnDemandScanType.System;
    }

    public bool HasValidTargets { get {
        return (PreviousTargetLocalTime > 0 &&
          PreviousTargetLocalTime < long.MaxValue &&
          CurrentTargetLocalTime > 0 &&
          CurrentTargetLocalTime < long.MaxValue &&
          FutureTargetLocalTime > 0 &&
          FutureTargetLocalTime < long.MaxValue
        );
      }
    }

    public static ScheduledScanTarget ScanDisabled(ScheduleScanType scanType) {
      var target = new ScheduledScanTarget();

      target.ScanType = scanType;
      target.PreviousTargetLocalTime = long.MaxValue;
      target.CurrentTargetLocalTime = long.MaxValue;
      target.FutureTargetLocalTime = long.MaxValue;

      return target;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageParser<ScheduledScanTarget> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageDescriptor Descriptor {
      get { return SSAppReflection.Descriptor.MessageTypes[52]; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    MessageDescriptor IMessage.Descriptor {
      get { return Descriptor; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public ScheduledScanTarget() {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public ScheduledScanTarget(ScheduledScanTarget other) : this() {
      previousTargetLocalTime_ = other.previousTargetLocalTime_;
      currentTargetLocalTime_ = other.currentTargetLocalTime_;
      futureTargetLocalTime_ = other.futureTargetLocalTime_;
      scanType_ = other.scanType_;
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public ScheduledScanTarget Clone() {
      return new ScheduledScanTarget(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public long PreviousTargetLocalTime {
      get { return previousTargetLocalTime_; }
      set { previousTargetLocalTime_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public long CurrentTargetLocalTime {
      get { return currentTargetLocalTime_; }
      set { currentTargetLocalTime_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public long FutureTargetLocalTime {
      get { return futureTargetLocalTime_; }
      set { futureTargetLocalTime_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public ScheduleScanType ScanType {
      get { return scanType_; }
      set { scanType_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as ScheduledScanTarget);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(ScheduledScanTarget other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (PreviousTargetLocalTime != other.PreviousTargetLocalTime) return false;
      if (CurrentTargetLocalTime != other.CurrentTargetLocalTime) return false;
      if (FutureTargetLocalTime != other.FutureTargetLocalTime) return false;
      if (ScanType != other.ScanType) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (PreviousTargetLocalTime != 0L) hash ^= PreviousTargetLocalTime.GetHashCode();
      if (CurrentTargetLocalTime != 0L) hash ^= CurrentTargetLocalTime.GetHashCode();
      if (FutureTargetLocalTime != 0L) hash ^= FutureTargetLocalTime.GetHashCode();
      if (ScanType != default(ScheduleScanType)) hash ^= ScanType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override string ToString() {
      return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output) {
      if (PreviousTargetLocalTime != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(PreviousTargetLocalTime);
      }
      if (CurrentTargetLocalTime != 0L) {
        output.WriteRawTag(16);
        output.WriteInt64(CurrentTargetLocalTime);
      }
      if (FutureTargetLocalTime != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(FutureTargetLocalTime);
      }
      if (ScanType != default(ScheduleScanType)) {
        output.WriteRawTag(32);
        output.WriteEnum((int) ScanType);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (PreviousTargetLocalTime != 0L) {
        size += 1 + CodedOutputStream.ComputeInt64Size(PreviousTargetLocalTime);
      }
      if (CurrentTargetLocalTime != 0L) {
        size += 1 + CodedOutputStream.ComputeInt64Size(CurrentTargetLocalTime);
      }
      if (FutureTargetLocalTime != 0L) {
        size += 1 + CodedOutputStream.ComputeInt64Size(FutureTargetLocalTime);
      }
      if (ScanType != default(ScheduleScanType)) {
        size += 1 + CodedOutputStream.ComputeEnumSize((int) ScanType);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(ScheduledScanTarget other) {
      if (other == null) {
        return;
      }
      if (other.PreviousTargetLocalTime != 0L) {
        PreviousTargetLocalTime = other.PreviousTargetLocalTime;
      }
      if (other.CurrentTargetLocalTime != 0L) {
        CurrentTargetLocalTime = other.CurrentTargetLocalTime;
      }
      if (other.FutureTargetLocalTime != 0L) {
        FutureTargetLocalTime = other.FutureTargetLocalTime;
      }
      if (other.ScanType != default(ScheduleScanType)) {
        ScanType = other.ScanType;
      }
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
          return;
        }
        switch (tag) {
          default:
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            PreviousTargetLocalTime = input.ReadInt64();
            break;
          }
          case 16: {
            CurrentTargetLocalTime = input.ReadInt64();
            break;
          }
          case 24: {
            FutureTargetLocalTime = input.ReadInt64();
            break;
          }
          case 32: {
            ScanType = (ScheduleScanType) input.ReadEnum();
            break;
          }
        }
      }
    }
  }
}
