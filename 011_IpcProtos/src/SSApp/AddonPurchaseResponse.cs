/*
 * Defines a protobuf message with nine fields (a flag, a 64-bit integer, three doubles and four
 * strings) and the code that moves them to and from the protobuf binary wire format. Writing goes
 * from WriteTo to the output stream, which calls back into InternalWriteTo. Parsing goes from
 * Parser or MergeFrom(CodedInputStream) through ReadRawMessage and back into InternalMergeFrom.
 * CalculateSize must count exactly the bytes InternalWriteTo emits, and both skip every field that
 * holds its default value. Input the parser does not recognise is kept in _unknownFields, so it
 * survives copying, merging and re-serialization.
 */
using System;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace Ipc.Protos.SSApp
{
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class AddonPurchaseResponse : pb::IMessage<AddonPurchaseResponse>, pb::IMessage, IEquatable<AddonPurchaseResponse>, pb::IDeepCloneable<AddonPurchaseResponse>, pb::IBufferMessage
    {
        /// <summary>
        /// The factory builds a fresh instance for each parse, so parsed messages never share
        /// state.
        /// </summary>
        private static readonly pb::MessageParser<AddonPurchaseResponse> _parser = new pb::MessageParser<AddonPurchaseResponse>(() => new AddonPurchaseResponse());
        /// <summary>
        /// Holds input whose tags InternalMergeFrom does not handle. It stays null until such input
        /// is seen, which is why every use checks for null or goes through UnknownFieldSet helpers.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// The read and write code uses hard-coded wire tags rather than these constants, so
        /// renumbering a constant alone changes nothing on the wire.
        /// </summary>
        public const int ResultFieldNumber = 1;
        private bool result_;
        public const int OrderIdFieldNumber = 2;
        private long orderId_;
        public const int PriceFieldNumber = 3;
        private double price_;
        public const int VatFieldNumber = 4;
        private double vat_;
        public const int TotalPriceFieldNumber = 5;
        private double totalPrice_;
        public const int Descriptor_FieldNumber = 6;
        private string descriptor_ = ua.ady.D();
        public const int SupportLinkFieldNumber = 7;
        private string supportLink_ = ua.ady.D();
        public const int SupportMailLinkFieldNumber = 8;
        private string supportMailLink_ = ua.ady.D();
        public const int LiveChatLinkFieldNumber = 9;
        private string liveChatLink_ = ua.ady.D();

        /// <summary>
        /// When SupportMailLink begins with the text from ua.ady.Df(), ignoring case, this returns
        /// it minus a fixed first seven characters. Otherwise it returns the value unchanged, or an
        /// empty string if it is null. For example, a matching 20-character value yields its last
        /// 13 characters. This is not a field, so it is never serialized, compared or cloned.
        /// </summary>
        public string SupportMailLinkSafe => SupportMailLink?.StartsWith(ua.ady.Df(), StringComparison.OrdinalIgnoreCase) == true ? SupportMailLink[7..] : SupportMailLink ?? string.Empty;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<AddonPurchaseResponse> Parser => _parser;

        /// <summary>
        /// Takes entry 18 of the message types listed by SSAppReflection; the index must match that
        /// list's order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor => SSAppReflection.Descriptor.MessageTypes[18];

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AddonPurchaseResponse()
        {
        }

        /// <summary>
        /// Used by Clone. Scalars and strings are assigned directly, which is enough because
        /// strings are immutable. The unknown-field set is cloned so the copy and the original do
        /// not share it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AddonPurchaseResponse(AddonPurchaseResponse other) : this()
        {
            result_ = other.result_;
            orderId_ = other.orderId_;
            price_ = other.price_;
            vat_ = other.vat_;
            totalPrice_ = other.totalPrice_;
            descriptor_ = other.descriptor_;
            supportLink_ = other.supportLink_;
            supportMailLink_ = other.supportMailLink_;
            liveChatLink_ = other.liveChatLink_;
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AddonPurchaseResponse Clone()
        {
            return new AddonPurchaseResponse(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Result
        {
            get { return result_; }
            set { result_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public long OrderId
        {
            get { return orderId_; }
            set { orderId_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public double Price
        {
            get { return price_; }
            set { price_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public double Vat
        {
            get { return vat_; }
            set { vat_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public double TotalPrice
        {
            get { return totalPrice_; }
            set { totalPrice_ = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string Descriptor_
        {
            get { return descriptor_; }
            // Each string setter throws ArgumentNullException on null, so the Length checks in the
            // methods below never meet a null set through a property.
            set { descriptor_ = pb::ProtoPreconditions.CheckNotNull(value, ua.ady.X()); }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string SupportLink
        {
            get { return supportLink_; }
            set { supportLink_ = pb::ProtoPreconditions.CheckNotNull(value, ua.ady.X()); }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string SupportMailLink
        {
            get { return supportMailLink_; }
            set { supportMailLink_ = pb::ProtoPreconditions.CheckNotNull(value, ua.ady.X()); }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string LiveChatLink
        {
            get { return liveChatLink_; }
            set { liveChatLink_ = pb::ProtoPreconditions.CheckNotNull(value, ua.ady.X()); }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            // Null and objects of other types both fail the as cast and reach the typed overload
            // as null, which returns false.
            return Equals(other as AddonPurchaseResponse);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(AddonPurchaseResponse other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (Result != other.Result) return false;
            if (OrderId != other.OrderId) return false;
            // Doubles are compared by bit pattern, so NaN values with identical bits count as
            // equal, while 0.0 and -0.0 do not.
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Price, other.Price)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Vat, other.Vat)) return false;
            if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(TotalPrice, other.TotalPrice)) return false;
            if (Descriptor_ != other.Descriptor_) return false;
            if (SupportLink != other.SupportLink) return false;
            if (SupportMailLink != other.SupportMailLink) return false;
            if (LiveChatLink != other.LiveChatLink) return false;
            // Unknown fields take part in equality, so messages with identical known fields but
            // different unrecognised input are unequal.
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // Starts at 1 and XORs in the hash of each non-default field, so defaults contribute
            // nothing. For example, with only OrderId set the result is 1 ^ OrderId.GetHashCode().
            int hash = 1;
            if (Result) hash ^= Result.GetHashCode();
            if (OrderId != 0L) hash ^= OrderId.GetHashCode();
            if (Price != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Price);
            if (Vat != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Vat);
            if (TotalPrice != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(TotalPrice);
            if (Descriptor_.Length != 0) hash ^= Descriptor_.GetHashCode();
            if (SupportLink.Length != 0) hash ^= SupportLink.GetHashCode();
            if (SupportMailLink.Length != 0) hash ^= SupportMailLink.GetHashCode();
            if (LiveChatLink.Length != 0) hash ^= LiveChatLink.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // The stream calls back into InternalWriteTo below.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            // Fields are written in field-number order, and each only when it is non-default. Each
            // tag is the field number shifted left three bits, ORed with the wire type. So 8 is
            // field 1 as a varint, 25 is 3<<3|1 for a fixed 64-bit double, and 50 is 6<<3|2 for a
            // length-prefixed string.
            if (Result)
            {
                output.WriteRawTag(8);
                output.WriteBool(Result);
            }
            if (OrderId != 0L)
            {
                output.WriteRawTag(16);
                output.WriteInt64(OrderId);
            }
            if (Price != 0D)
            {
                output.WriteRawTag(25);
                output.WriteDouble(Price);
            }
            if (Vat != 0D)
            {
                output.WriteRawTag(33);
                output.WriteDouble(Vat);
            }
            if (TotalPrice != 0D)
            {
                output.WriteRawTag(41);
                output.WriteDouble(TotalPrice);
            }
            if (Descriptor_.Length != 0)
            {
                output.WriteRawTag(50);
                output.WriteString(Descriptor_);
            }
            if (SupportLink.Length != 0)
            {
                output.WriteRawTag(58);
                output.WriteString(SupportLink);
            }
            if (SupportMailLink.Length != 0)
            {
                output.WriteRawTag(66);
                output.WriteString(SupportMailLink);
            }
            if (LiveChatLink.Length != 0)
            {
                output.WriteRawTag(74);
                output.WriteString(LiveChatLink);
            }
            // Unknown fields go last, re-emitted as they were read.
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            // This must stay in step with InternalWriteTo. Every tag fits in one byte because all
            // field numbers are below 16, hence the leading 1 in each term. A bool adds one byte
            // and a double a fixed eight, so a message with only Result and Price set measures 2 +
            // 9 = 11 bytes.
            int size = 0;
            if (Result) size += 1 + 1;
            // The varint length depends on the value, and a negative int64 always takes ten bytes.
            if (OrderId != 0L) size += 1 + pb::CodedOutputStream.ComputeInt64Size(OrderId);
            if (Price != 0D) size += 1 + 8;
            if (Vat != 0D) size += 1 + 8;
            if (TotalPrice != 0D) size += 1 + 8;
            // ComputeStringSize counts the UTF-8 byte length plus its length prefix, not the
            // character count.
            if (Descriptor_.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(Descriptor_);
            if (SupportLink.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(SupportLink);
            if (SupportMailLink.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(SupportMailLink);
            if (LiveChatLink.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(LiveChatLink);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(AddonPurchaseResponse other)
        {
            // Follows proto3 merge rules: only non-default values in other overwrite this message,
            // so a merge cannot reset a field to false, zero or an empty string. A null other is
            // ignored.
            if (other == null) return;
            if (other.Result) Result = other.Result;
            if (other.OrderId != 0L) OrderId = other.OrderId;
            if (other.Price != 0D) Price = other.Price;
            if (other.Vat != 0D) Vat = other.Vat;
            if (other.TotalPrice != 0D) TotalPrice = other.TotalPrice;
            if (other.Descriptor_.Length != 0) Descriptor_ = other.Descriptor_;
            if (other.SupportLink.Length != 0) SupportLink = other.SupportLink;
            if (other.SupportMailLink.Length != 0) SupportMailLink = other.SupportMailLink;
            if (other.LiveChatLink.Length != 0) LiveChatLink = other.LiveChatLink;
            // Unknown fields from both messages are combined rather than replaced.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input)
        {
            // The stream calls back into InternalMergeFrom below.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            // ReadTag returns 0 at the end of input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                // Wire type 4 marks the end of a group. Returning here leaves that marker for the
                // enclosing group's parser.
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    // Any tag not listed is stored as an unknown field instead of failing. This
                    // includes a known field number arriving with an unexpected wire type.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        // A field number that repeats overwrites the earlier value, so the last
                        // occurrence in the input wins.
                        Result = input.ReadBool();
                        break;
                    case 16:
                        OrderId = input.ReadInt64();
                        break;
                    case 25:
                        Price = input.ReadDouble();
                        break;
                    case 33:
                        Vat = input.ReadDouble();
                        break;
                    case 41:
                        TotalPrice = input.ReadDouble();
                        break;
                    case 50:
                        Descriptor_ = input.ReadString();
                        break;
                    case 58:
                        SupportLink = input.ReadString();
                        break;
                    case 66:
                        SupportMailLink = input.ReadString();
                        break;
                    case 74:
                        LiveChatLink = input.ReadString();
                        break;
                }
            }
        }
    }
}
