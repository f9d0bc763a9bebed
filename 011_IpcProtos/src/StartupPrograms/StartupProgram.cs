using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Grpc.Core;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using Utilizr.Globalisation;

namespace Ipc.Protos.StartupPrograms
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class StartupProgram : INotifyPropertyChanged, IMessage<StartupProgram>, IEquatable<StartupProgram>, IDeepCloneable<StartupProgram>, IBufferMessage
    {
        ITranslatable _title = L._I("SP_ExecutableType");
        ITranslatable _enabled = L._I("Enabled");
        ITranslatable _disabled = L._I("Disabled");
        public event PropertyChangedEventHandler PropertyChanged;
        public string NarrationText { get; set; }
        public byte[] Icon { get; set; }

        public void RaiseIsEnabledPropertyChanged() => OnPropertyChanged(new string[] { "IsEnabled" });

        void OnPropertyChanged(params string[] propertyNames)
        {
            var stateText = IsEnabled ? _enabled.Translation : _disabled.Translation;
            NarrationText = _title.Translation + ": " + stateText;

            foreach (var propertyName in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static readonly MessageParser<StartupProgram> _parser = new MessageParser<StartupProgram>(() => new StartupProgram());
        private static readonly FieldCodec<StartupProgramData> _repeated_data_codec = FieldCodec.ForMessage(42, StartupProgramData.Parser);
        private UnknownFieldSet _unknownFields;

        public const int CertificateInfoFieldNumber = 1;
        private CertificateInfo certificateInfo_;

        public const int PublisherFieldNumber = 2;
        private string publisher_ = string.Empty;

        public const int NameFieldNumber = 3;
        private string name_ = string.Empty;

        public const int FriendlyNameFieldNumber = 4;
        private string friendlyName_ = string.Empty;

        public const int DataFieldNumber = 5;
        private readonly RepeatedField<StartupProgramData> data_ = new RepeatedField<StartupProgramData>();

        public const int IsEnabledFieldNumber = 6;
        private bool isEnabled_;

        public const int IsUpdatedFieldNumber = 7;
        private bool isUpdated_;

        public const int IconDataPathFieldNumber = 8;
        private string iconDataPath_ = string.Empty;

        public const int TooltipStringFieldNumber = 9;
        private string tooltipString_ = string.Empty;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<StartupProgram> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => StartupProgramsReflection.Descriptor.MessageTypes[2];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public StartupProgram()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public StartupProgram(StartupProgram other) : this()
        {
            certificateInfo_ = other.certificateInfo_ != null ? other.certificateInfo_.Clone() : null;
            publisher_ = other.publisher_;
            name_ = other.name_;
            friendlyName_ = other.friendlyName_;
            data_ = other.data_.Clone();
            isEnabled_ = other.isEnabled_;
            isUpdated_ = other.isUpdated_;
            iconDataPath_ = other.iconDataPath_;
            tooltipString_ = other.tooltipString_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public StartupProgram Clone() => new StartupProgram(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CertificateInfo CertificateInfo
        {
            get => certificateInfo_;
            set => certificateInfo_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Publisher
        {
            get => publisher_;
            set => publisher_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Name
        {
            get => name_;
            set => name_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string FriendlyName
        {
            get => friendlyName_;
            set => friendlyName_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<StartupProgramData> Data => data_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool IsEnabled
        {
            get => isEnabled_;
            set => isEnabled_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool IsUpdated
        {
            get => isUpdated_;
            set => isUpdated_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string IconDataPath
        {
            get => iconDataPath_;
            set => iconDataPath_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string TooltipString
        {
            get => tooltipString_;
            set => tooltipString_ = ProtoPreconditions.CheckNotNull(value, nameof(value));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other) => Equals(other as StartupProgram);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(StartupProgram other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(other, this))
                return true;
            if (!Equals(CertificateInfo, other.CertificateInfo))
                return false;
            if (Publisher != other.Publisher)
                return false;
            if (Name != other.Name)
                return false;
            if (FriendlyName != other.FriendlyName)
                return false;
            if (!data_.Equals(other.data_))
                return false;
            if (IsEnabled != other.IsEnabled)
                return false;
            if (IsUpdated != other.IsUpdated)
                return false;
            if (IconDataPath != other.IconDataPath)
                return false;
            if (TooltipString != other.TooltipString)
                return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (certificateInfo_ != null)
                hash ^= CertificateInfo.GetHashCode();
            if (Publisher.Length != 0)
                hash ^= Publisher.GetHashCode();
            if (Name.Length != 0)
                hash ^= Name.GetHashCode();
            if (FriendlyName.Length != 0)
                hash ^= FriendlyName.GetHashCode();
            hash ^= data_.GetHashCode();
            if (IsEnabled)
                hash ^= IsEnabled.GetHashCode();
            if (IsUpdated)
                hash ^= IsUpdated.GetHashCode();
            if (IconDataPath.Length != 0)
                hash ^= IconDataPath.GetHashCode();
            if (TooltipString.Length != 0)
                hash ^= TooltipString.GetHashCode();
            if (_unknownFields != null)
                hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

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
            if (certificateInfo_ != null)
            {
                output.WriteRawTag(10);
                output.WriteMessage(CertificateInfo);
            }
            if (Publisher.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Publisher);
            }
            if (Name.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Name);
            }
            if (FriendlyName.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(FriendlyName);
            }
            data_.WriteTo(ref output, _repeated_data_codec);
            if (IsEnabled)
            {
                output.WriteRawTag(48);
                output.WriteBool(IsEnabled);
            }
            if (IsUpdated)
            {
                output.WriteRawTag(56);
                output.WriteBool(IsUpdated);
            }
            if (IconDataPath.Length != 0)
            {
                output.WriteRawTag(66);
                output.WriteString(IconDataPath);
            }
            if (TooltipString.Length != 0)
            {
                output.WriteRawTag(74);
                output.WriteString(TooltipString);
            }
            if (_unknownFields != null)
                _unknownFields.WriteTo(ref output);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (certificateInfo_ != null)
                size += 1 + CodedOutputStream.ComputeMessageSize(CertificateInfo);
            if (Publisher.Length != 0)
                size += 1 + CodedOutputStream.ComputeStringSize(Publisher);
            if (Name.Length != 0)
                size += 1 + CodedOutputStream.ComputeStringSize(Name);
            if (FriendlyName.Length != 0)
                size += 1 + CodedOutputStream.ComputeStringSize(FriendlyName);
            size += data_.CalculateSize(_repeated_data_codec);
            if (IsEnabled)
                size += 1 + 1;
            if (IsUpdated)
                size += 1 + 1;
            if (IconDataPath.Length != 0)
                size += 1 + CodedOutputStream.ComputeStringSize(IconDataPath);
            if (TooltipString.Length != 0)
                size += 1 + CodedOutputStream.ComputeStringSize(TooltipString);
            if (_unknownFields != null)
                size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(StartupProgram other)
        {
            if (other == null)
                return;
            if (other.certificateInfo_ != null)
            {
                if (certificateInfo_ == null)
                    CertificateInfo = new CertificateInfo();
                CertificateInfo.MergeFrom(other.CertificateInfo);
            }
            if (other.Publisher.Length != 0)
                Publisher = other.Publisher;
            if (other.Name.Length != 0)
                Name = other.Name;
            if (other.FriendlyName.Length != 0)
                FriendlyName = other.FriendlyName;
            data_.Add(other.data_);
            if (other.IsEnabled)
                IsEnabled = other.IsEnabled;
            if (other.IsUpdated)
                IsUpdated = other.IsUpdated;
            if (other.IconDataPath.Length != 0)
                IconDataPath = other.IconDataPath;
            if (other.TooltipString.Length != 0)
                TooltipString = other.TooltipString;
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
                    return;

                switch (tag)
                {
                    case 10:
                        if (certificateInfo_ == null)
                            CertificateInfo = new CertificateInfo();
                        input.ReadMessage(CertificateInfo);
                        break;
                    case 18:
                        Publisher = input.ReadString();
                        break;
                    case 26:
                        Name = input.ReadString();
                        break;
                    case 34:
                        FriendlyName = input.ReadString();
                        break;
                    case 42:
                        data_.AddEntriesFrom(ref input, _repeated_data_codec);
                        break;
                    case 48:
                        IsEnabled = input.ReadBool();
                        break;
                    case 56:
                        IsUpdated = input.ReadBool();
                        break;
                    case 66:
                        IconDataPath = input.ReadString();
                        break;
                    case 74:
                        TooltipString = input.ReadString();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
