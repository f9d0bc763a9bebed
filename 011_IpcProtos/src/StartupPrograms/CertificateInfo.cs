using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Grpc.Core;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Utilizr.Globalisation;
using Utilizr.Win.FileSystem;

namespace Ipc.Protos.StartupPrograms
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class CertificateInfo : IMessage<CertificateInfo>, IEquatable<CertificateInfo>, IDeepCloneable<CertificateInfo>, IBufferMessage
    {
        private static readonly MessageParser<CertificateInfo> _parser = new MessageParser<CertificateInfo>(() => new CertificateInfo());
        private UnknownFieldSet _unknownFields;

        public const int IsSignedFieldNumber = 1;
        private bool isSigned_;

        public const int PublisherFieldNumber = 2;
        private string publisher_ = string.Empty;

        public CertificateInfo(string file)
        {
            if (file.ToLower().EndsWith(".lnk"))
                file = ShortcutHelper.GetTargetPath(file);

            try
            {
                var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(file));

                SetInfo(cert);
            }
            catch (Exception)
            {
                SetDefaults();
            }
        }

        void SetDefaults()
        {
            Publisher = L._M("Unknown");
        }

        void SetInfo(X509Certificate2 X509)
        {
            IsSigned = true;

            var subjectSplit = X509.Subject.Split(',');
            foreach (var elem in subjectSplit.Select(s => s.Trim()))
            {
                if (elem.StartsWith("O="))
                {
                    Publisher = IsSigned ? elem.Replace("O=", string.Empty) : "Unknown";
                    return;
                }
            }

            SetDefaults();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<CertificateInfo> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => StartupProgramsReflection.Descriptor.MessageTypes[0];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CertificateInfo()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CertificateInfo(CertificateInfo other) : this()
        {
            isSigned_ = other.isSigned_;
            publisher_ = other.publisher_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public CertificateInfo Clone() => new CertificateInfo(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool IsSigned
        {
            get => isSigned_;
            set => isSigned_ = value;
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
        public override bool Equals(object other) => Equals(other as CertificateInfo);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(CertificateInfo other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(other, this))
                return true;
            if (IsSigned != other.IsSigned)
                return false;
            if (Publisher != other.Publisher)
                return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (IsSigned)
                hash ^= IsSigned.GetHashCode();
            if (Publisher.Length != 0)
                hash ^= Publisher.GetHashCode();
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
            if (IsSigned)
            {
                output.WriteRawTag(8);
                output.WriteBool(IsSigned);
            }
            if (Publisher.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Publisher);
            }
            if (_unknownFields != null)
                _unknownFields.WriteTo(ref output);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (IsSigned)
                size += 1 + 1;
            if (Publisher.Length != 0)
                size += 1 + CodedOutputStream.ComputeStringSize(Publisher);
            if (_unknownFields != null)
                size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CertificateInfo other)
        {
            if (other == null)
                return;
            if (other.IsSigned)
                IsSigned = other.IsSigned;
            if (other.Publisher.Length != 0)
                Publisher = other.Publisher;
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
                    case 8:
                        IsSigned = input.ReadBool();
                        break;
                    case 18:
                        Publisher = input.ReadString();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
