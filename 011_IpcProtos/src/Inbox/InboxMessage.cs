using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using Google.Protobuf;
using Ipc.Protos.Inbox.Model;
using Newtonsoft.Json;
using Utilizr.Globalisation;
using Utilizr.Util;

namespace Ipc.Protos.Inbox;

[DebuggerDisplay("Id={Id}, TimestampUtc={TimestampUtc}, HasRead={HasRead}, IsNotification={IsNotification}, IsActivityLog={IsActivityLog}, ViewId={ViewId}")]
[DebuggerDisplay("{ToString(),nq}")]
public sealed class InboxMessage : IMessage<InboxMessage>, IBufferMessage
{
    private static readonly Dictionary<InboxMessageType, Type> _typeMap = new Dictionary<InboxMessageType, Type>
    {
        { InboxMessageType.AppUpdated, typeof(AppUpdateData) },
        { InboxMessageType.DataBreachFound, typeof(DataBreachAlertData) },
        { InboxMessageType.RealtimeDetection, typeof(RealTimeDetectionData) },
        { InboxMessageType.UninstallEvent, typeof(UninstalledAppData) },
        { InboxMessageType.MonthlyRoundupFree, typeof(MonthlyRoundUpData) },
        { InboxMessageType.MonthlyRoundupTrialExpired, typeof(MonthlyRoundUpData) },
        { InboxMessageType.TrialExpiredNowRoundup, typeof(MonthlyRoundUpData) },
        { InboxMessageType.MonthlyRoundupPaid, typeof(MonthlyRoundUpData) },
        { InboxMessageType.MonthlyRoundupPaidExpired, typeof(MonthlyRoundUpData) },
        { InboxMessageType.CleanUpScanComplete, typeof(CleanUpScanData) },
        { InboxMessageType.ScheduledCleanUpScanComplete, typeof(CleanUpScanData) },
        { InboxMessageType.OnDemandScanCompleteQuick, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteSystem, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteCustomFile, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteCustomFolder, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedQuick, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedSystem, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedCustomFile, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedCustomFolder, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteScheduledQuick, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteScheduledSystem, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteScheduledCustomFile, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanCompleteScheduledCustomFolder, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedScheduledQuick, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedScheduledSystem, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedScheduledCustomFile, typeof(OnDemandScanData) },
        { InboxMessageType.OnDemandScanStoppedScheduledCustomFolder, typeof(OnDemandScanData) },
    };

    public bool IsNotification => ViewId.IsNotification();

    public bool IsActivityLog => ViewId.IsActivityLog();

    public ITranslatable ThumbnailTitle => ViewId switch
    {
        InboxMessageType.OnDemandScanCompleteQuick
            or InboxMessageType.OnDemandScanCompleteSystem
            or InboxMessageType.OnDemandScanCompleteScheduledQuick
            or InboxMessageType.OnDemandScanCompleteScheduledSystem => L._I(ua.ady.mT()),
        InboxMessageType.OnDemandScanCompleteCustomFile
            or InboxMessageType.OnDemandScanCompleteScheduledCustomFile => L._I(ua.ady.mt()),
        InboxMessageType.OnDemandScanCompleteCustomFolder
            or InboxMessageType.OnDemandScanCompleteScheduledCustomFolder => L._I(ua.ady.mU()),
        InboxMessageType.OnDemandScanStoppedQuick
            or InboxMessageType.OnDemandScanStoppedSystem
            or InboxMessageType.OnDemandScanStoppedScheduledQuick
            or InboxMessageType.OnDemandScanStoppedScheduledSystem => L._I(ua.ady.mu()),
        InboxMessageType.OnDemandScanStoppedCustomFile
            or InboxMessageType.OnDemandScanStoppedScheduledCustomFile => L._I(ua.ady.mV()),
        InboxMessageType.OnDemandScanStoppedCustomFolder
            or InboxMessageType.OnDemandScanStoppedScheduledCustomFolder => L._I(ua.ady.mv()),
        InboxMessageType.MonthlyRoundupFree
            or InboxMessageType.MonthlyRoundupTrialExpired
            or InboxMessageType.MonthlyRoundupPaid
            or InboxMessageType.MonthlyRoundupPaidExpired => L._I(ua.ady.mW()),
        InboxMessageType.TrialExpiredNowRoundup => L._I(ua.ady.mw()),
        InboxMessageType.CleanUpScanComplete
            or InboxMessageType.ScheduledCleanUpScanComplete => L._I(ua.ady.mX()),
        InboxMessageType.RealtimeDetection => L._I(ua.ady.mx()),
        InboxMessageType.DataBreachFound => L._I(ua.ady.mY()),
        InboxMessageType.UninstallEvent => L._I(ua.ady.my()),
        InboxMessageType.AppUpdated => L._I(ua.ady.mZ()),
        _ => string.Empty.WrapAsTranslatable(),
    };

    public ITranslatable ThumbnailText =>
        ViewId is InboxMessageType.MonthlyRoundupFree
            or InboxMessageType.MonthlyRoundupTrialExpired
            or InboxMessageType.MonthlyRoundupPaid
            or InboxMessageType.TrialExpiredNowRoundup
            or InboxMessageType.MonthlyRoundupPaidExpired
            ? L._I(ua.ady.mz(), () => L.Args(Loadable<Brand.Config>.Instance.BrandDisplayName))
            : null;

    public string ThumbnailIcon => ViewId switch
    {
        InboxMessageType.MonthlyRoundupFree
            or InboxMessageType.MonthlyRoundupTrialExpired
            or InboxMessageType.MonthlyRoundupPaid
            or InboxMessageType.TrialExpiredNowRoundup
            or InboxMessageType.MonthlyRoundupPaidExpired
            or InboxMessageType.AppUpdated
            or InboxMessageType.RealtimeDetection => ua.ady.DB(),
        InboxMessageType.UninstallEvent => ua.ady.NA(),
        InboxMessageType.DataBreachFound => ua.ady.Na(),
        InboxMessageType.CleanUpScanComplete
            or InboxMessageType.ScheduledCleanUpScanComplete => ua.ady.NB(),
        _ => ua.ady.Nb(),
    };

    public static Type GetDataType(InboxMessageType inboxMessageType)
    {
        if (_typeMap.TryGetValue(inboxMessageType, out var dataType))
        {
            return dataType;
        }

        throw new InvalidOperationException($"{ua.ady.NC()}{inboxMessageType}");
    }

    public static T GetViewData<T>(InboxMessageType messageType, string viewDataJson)
    {
        var dataType = GetDataType(messageType);
        return (T)JsonConvert.DeserializeObject(viewDataJson, dataType);
    }

    public static byte[] CreateViewData<T>(T viewData)
    {
        var json = JsonConvert.SerializeObject(viewData);
        using var source = new MemoryStream(Encoding.UTF8.GetBytes(json));
        using var compressed = new MemoryStream();
        using (var gzip = new GZipStream(compressed, CompressionMode.Compress))
        {
            source.CopyTo(gzip);
            gzip.Flush();
        }
        return compressed.ToArray();
    }

    public T GetViewData<T>()
    {
        using var compressed = new MemoryStream(ViewData.ToByteArray());
        using var decompressed = new MemoryStream();
        using var gzip = new GZipStream(compressed, CompressionMode.Decompress);
        gzip.CopyTo(decompressed);
        var json = Encoding.UTF8.GetString(decompressed.ToArray());
        return GetViewData<T>(ViewId, json);
    }

    private static readonly MessageParser<InboxMessage> _parser = new MessageParser<InboxMessage>(() => new InboxMessage());
    private UnknownFieldSet _unknownFields;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageParser<InboxMessage> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
    {
        get { return InboxReflection.Descriptor.MessageTypes[0]; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public InboxMessage()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public InboxMessage(InboxMessage other) : this()
    {
        id_ = other.id_;
        timestampUtc_ = other.timestampUtc_;
        viewId_ = other.viewId_;
        hasRead_ = other.hasRead_;
        viewData_ = other.viewData_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public InboxMessage Clone()
    {
        return new InboxMessage(this);
    }

    public const int IdFieldNumber = 1;
    private int id_;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int Id
    {
        get { return id_; }
        set { id_ = value; }
    }

    public const int TimestampUtcFieldNumber = 2;
    private long timestampUtc_;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public long TimestampUtc
    {
        get { return timestampUtc_; }
        set { timestampUtc_ = value; }
    }

    public const int ViewIdFieldNumber = 3;
    private InboxMessageType viewId_;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public InboxMessageType ViewId
    {
        get { return viewId_; }
        set { viewId_ = value; }
    }

    public const int HasReadFieldNumber = 4;
    private bool hasRead_;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool HasRead
    {
        get { return hasRead_; }
        set { hasRead_ = value; }
    }

    public const int ViewDataFieldNumber = 5;
    private ByteString viewData_ = ByteString.Empty;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public ByteString ViewData
    {
        get { return viewData_; }
        set { viewData_ = ProtoPreconditions.CheckNotNull(value, ua.ady.X()); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as InboxMessage);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(InboxMessage other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (Id != other.Id) return false;
        if (TimestampUtc != other.TimestampUtc) return false;
        if (ViewId != other.ViewId) return false;
        if (HasRead != other.HasRead) return false;
        if (ViewData != other.ViewData) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (Id != 0) hash ^= Id.GetHashCode();
        if (TimestampUtc != 0L) hash ^= TimestampUtc.GetHashCode();
        if (ViewId != 0) hash ^= ViewId.GetHashCode();
        if (HasRead != false) hash ^= HasRead.GetHashCode();
        if (ViewData.Length != 0) hash ^= ViewData.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (Id != 0)
        {
            output.WriteRawTag(8);
            output.WriteInt32(Id);
        }
        if (TimestampUtc != 0L)
        {
            output.WriteRawTag(16);
            output.WriteInt64(TimestampUtc);
        }
        if (ViewId != 0)
        {
            output.WriteRawTag(24);
            output.WriteEnum((int)ViewId);
        }
        if (HasRead != false)
        {
            output.WriteRawTag(32);
            output.WriteBool(HasRead);
        }
        if (ViewData.Length != 0)
        {
            output.WriteRawTag(42);
            output.WriteBytes(ViewData);
        }
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        int size = 0;
        if (Id != 0)
        {
            size += 1 + CodedOutputStream.ComputeInt32Size(Id);
        }
        if (TimestampUtc != 0L)
        {
            size += 1 + CodedOutputStream.ComputeInt64Size(TimestampUtc);
        }
        if (ViewId != 0)
        {
            size += 1 + CodedOutputStream.ComputeEnumSize((int)ViewId);
        }
        if (HasRead != false)
        {
            size += 1 + 1;
        }
        if (ViewData.Length != 0)
        {
            size += 1 + CodedOutputStream.ComputeBytesSize(ViewData);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(InboxMessage other)
    {
        if (other == null)
        {
            return;
        }
        if (other.Id != 0)
        {
            Id = other.Id;
        }
        if (other.TimestampUtc != 0L)
        {
            TimestampUtc = other.TimestampUtc;
        }
        if (other.ViewId != 0)
        {
            ViewId = other.ViewId;
        }
        if (other.HasRead != false)
        {
            HasRead = other.HasRead;
        }
        if (other.ViewData.Length != 0)
        {
            ViewData = other.ViewData;
        }
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            if ((tag & 7) == 4)
            {
                return;
            }
            switch (tag)
            {
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 8:
                    Id = input.ReadInt32();
                    break;
                case 16:
                    TimestampUtc = input.ReadInt64();
                    break;
                case 24:
                    ViewId = (InboxMessageType)input.ReadEnum();
                    break;
                case 32:
                    HasRead = input.ReadBool();
                    break;
                case 42:
                    ViewData = input.ReadBytes();
                    break;
            }
        }
    }
}
