using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Ipc.Protos.Inbox
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetMessagesOverviewRequest : IMessage<GetMessagesOverviewRequest>, IMessage, IEquatable<GetMessagesOverviewRequest>, IDeepCloneable<GetMessagesOverviewRequest>, IBufferMessage
    {
        private static readonly MessageParser<GetMessagesOverviewRequest> _parser = new MessageParser<GetMessagesOverviewRequest>(() => new GetMessagesOverviewRequest());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetMessagesOverviewRequest> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => InboxReflection.Descriptor.MessageTypes[1];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesOverviewRequest()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesOverviewRequest(GetMessagesOverviewRequest other) : this()
        {
            isStartup_ = other.isStartup_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesOverviewRequest Clone()
        {
            return new GetMessagesOverviewRequest(this);
        }

        public const int IsStartupFieldNumber = 1;
        private bool isStartup_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool IsStartup
        {
            get { return isStartup_; }
            set { isStartup_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as GetMessagesOverviewRequest);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetMessagesOverviewRequest other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (IsStartup != other.IsStartup) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (IsStartup) hash ^= IsStartup.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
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
            if (IsStartup)
            {
                output.WriteRawTag(8);
                output.WriteBool(IsStartup);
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
            if (IsStartup) size += 1 + 1;
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetMessagesOverviewRequest other)
        {
            if (other == null) return;
            if (other.IsStartup) IsStartup = other.IsStartup;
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
                if ((tag & 7) == 4) return;

                switch (tag)
                {
                    case 8:
                        IsStartup = input.ReadBool();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetMessagesOverviewResponse : IMessage<GetMessagesOverviewResponse>, IMessage, IEquatable<GetMessagesOverviewResponse>, IDeepCloneable<GetMessagesOverviewResponse>, IBufferMessage
    {
        private static readonly MessageParser<GetMessagesOverviewResponse> _parser = new MessageParser<GetMessagesOverviewResponse>(() => new GetMessagesOverviewResponse());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetMessagesOverviewResponse> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => InboxReflection.Descriptor.MessageTypes[2];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesOverviewResponse()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesOverviewResponse(GetMessagesOverviewResponse other) : this()
        {
            messageCount_ = other.messageCount_;
            messageUnreadCount_ = other.messageUnreadCount_;
            badgeCount_ = other.badgeCount_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesOverviewResponse Clone()
        {
            return new GetMessagesOverviewResponse(this);
        }

        public const int MessageCountFieldNumber = 1;
        private int messageCount_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int MessageCount
        {
            get { return messageCount_; }
            set { messageCount_ = value; }
        }

        public const int MessageUnreadCountFieldNumber = 2;
        private int messageUnreadCount_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int MessageUnreadCount
        {
            get { return messageUnreadCount_; }
            set { messageUnreadCount_ = value; }
        }

        public const int BadgeCountFieldNumber = 3;
        private int badgeCount_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int BadgeCount
        {
            get { return badgeCount_; }
            set { badgeCount_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as GetMessagesOverviewResponse);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetMessagesOverviewResponse other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (MessageCount != other.MessageCount) return false;
            if (MessageUnreadCount != other.MessageUnreadCount) return false;
            if (BadgeCount != other.BadgeCount) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (MessageCount != 0) hash ^= MessageCount.GetHashCode();
            if (MessageUnreadCount != 0) hash ^= MessageUnreadCount.GetHashCode();
            if (BadgeCount != 0) hash ^= BadgeCount.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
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
            if (MessageCount != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(MessageCount);
            }
            if (MessageUnreadCount != 0)
            {
                output.WriteRawTag(16);
                output.WriteInt32(MessageUnreadCount);
            }
            if (BadgeCount != 0)
            {
                output.WriteRawTag(24);
                output.WriteInt32(BadgeCount);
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
            if (MessageCount != 0) size += 1 + CodedOutputStream.ComputeInt32Size(MessageCount);
            if (MessageUnreadCount != 0) size += 1 + CodedOutputStream.ComputeInt32Size(MessageUnreadCount);
            if (BadgeCount != 0) size += 1 + CodedOutputStream.ComputeInt32Size(BadgeCount);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetMessagesOverviewResponse other)
        {
            if (other == null) return;
            if (other.MessageCount != 0) MessageCount = other.MessageCount;
            if (other.MessageUnreadCount != 0) MessageUnreadCount = other.MessageUnreadCount;
            if (other.BadgeCount != 0) BadgeCount = other.BadgeCount;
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
                if ((tag & 7) == 4) return;

                switch (tag)
                {
                    case 8:
                        MessageCount = input.ReadInt32();
                        break;
                    case 16:
                        MessageUnreadCount = input.ReadInt32();
                        break;
                    case 24:
                        BadgeCount = input.ReadInt32();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetMessagesRequest : IMessage<GetMessagesRequest>, IMessage, IEquatable<GetMessagesRequest>, IDeepCloneable<GetMessagesRequest>, IBufferMessage
    {
        private static readonly MessageParser<GetMessagesRequest> _parser = new MessageParser<GetMessagesRequest>(() => new GetMessagesRequest());

        private UnknownFieldSet _unknownFields;
        private int _hasBits0;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetMessagesRequest> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => InboxReflection.Descriptor.MessageTypes[3];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesRequest()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesRequest(GetMessagesRequest other) : this()
        {
            _hasBits0 = other._hasBits0;
            maxMessageCount_ = other.maxMessageCount_;
            oldestTimestampUtc_ = other.oldestTimestampUtc_;
            oldestMessageId_ = other.oldestMessageId_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMessagesRequest Clone()
        {
            return new GetMessagesRequest(this);
        }

        public const int MaxMessageCountFieldNumber = 1;
        private static readonly int MaxMessageCountDefaultValue = 0;
        private int maxMessageCount_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int MaxMessageCount
        {
            get { return (_hasBits0 & 1) != 0 ? maxMessageCount_ : MaxMessageCountDefaultValue; }
            set
            {
                _hasBits0 |= 1;
                maxMessageCount_ = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool HasMaxMessageCount => (_hasBits0 & 1) != 0;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void ClearMaxMessageCount()
        {
            _hasBits0 &= ~1;
        }

        public const int OldestTimestampUtcFieldNumber = 2;
        private static readonly long OldestTimestampUtcDefaultValue = 0L;
        private long oldestTimestampUtc_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public long OldestTimestampUtc
        {
            get { return (_hasBits0 & 2) != 0 ? oldestTimestampUtc_ : OldestTimestampUtcDefaultValue; }
            set
            {
                _hasBits0 |= 2;
                oldestTimestampUtc_ = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool HasOldestTimestampUtc => (_hasBits0 & 2) != 0;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void ClearOldestTimestampUtc()
        {
            _hasBits0 &= ~2;
        }

        public const int OldestMessageIdFieldNumber = 3;
        private static readonly int OldestMessageIdDefaultValue = 0;
        private int oldestMessageId_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int OldestMessageId
        {
            get { return (_hasBits0 & 4) != 0 ? oldestMessageId_ : OldestMessageIdDefaultValue; }
            set
            {
                _hasBits0 |= 4;
                oldestMessageId_ = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool HasOldestMessageId => (_hasBits0 & 4) != 0;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void ClearOldestMessageId()
        {
            _hasBits0 &= ~4;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as GetMessagesRequest);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetMessagesRequest other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (MaxMessageCount != other.MaxMessageCount) return false;
            if (OldestTimestampUtc != other.OldestTimestampUtc) return false;
            if (OldestMessageId != other.OldestMessageId) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (HasMaxMessageCount) hash ^= MaxMessageCount.GetHashCode();
            if (HasOldestTimestampUtc) hash ^= OldestTimestampUtc.GetHashCode();
            if (HasOldestMessageId) hash ^= OldestMessageId.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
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
            if (HasMaxMessageCount)
            {
                output.WriteRawTag(8);
                output.WriteInt32(MaxMessageCount);
            }
            if (HasOldestTimestampUtc)
            {
                output.WriteRawTag(16);
                output.WriteInt64(OldestTimestampUtc);
            }
            if (HasOldestMessageId)
            {
                output.WriteRawTag(24);
                output.WriteInt32(OldestMessageId);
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
            if (HasMaxMessageCount) size += 1 + CodedOutputStream.ComputeInt32Size(MaxMessageCount);
            if (HasOldestTimestampUtc) size += 1 + CodedOutputStream.ComputeInt64Size(OldestTimestampUtc);
            if (HasOldestMessageId) size += 1 + CodedOutputStream.ComputeInt32Size(OldestMessageId);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetMessagesRequest other)
        {
            if (other == null) return;
            if (other.HasMaxMessageCount) MaxMessageCount = other.MaxMessageCount;
            if (other.HasOldestTimestampUtc) OldestTimestampUtc = other.OldestTimestampUtc;
            if (other.HasOldestMessageId) OldestMessageId = other.OldestMessageId;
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
                if ((tag & 7) == 4) return;

                switch (tag)
                {
                    case 8:
                        MaxMessageCount = input.ReadInt32();
                        break;
                    case 16:
                        OldestTimestampUtc = input.ReadInt64();
                        break;
                    case 24:
                        OldestMessageId = input.ReadInt32();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
