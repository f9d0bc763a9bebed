using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Ipc.Protos.Enums;
using Utilizr;
using Utilizr.Async;
using Utilizr.Logging;
using Utilizr.Globalisation;
using Brand;

namespace Ipc.Protos.SSApp
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class Addon : INotifyPropertyChanged, IMessage<Addon>, IEquatable<Addon>, IDeepCloneable<Addon>, IBufferMessage
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public char CurrencySymbol
        {
            get
            {
                return Currency.ToLowerInvariant() switch
                {
                    "eur" => '€',
                    "gbp" => '£',
                    "usd" or "cad" or "aud" => '$',
                    _ => '$'
                };
            }
        }

        public ITranslatable TermNounText
        {
            get
            {
                if (Term == (int)Term_of_Product.MONTH)
                    return "Monthly"._I();

                if (Term == (int)Term_of_Product.LIFETIME)
                    return "Lifetime"._I();

                if (Term == (int)Term_of_Product.YEAR)
                    return "Yearly"._I();

                return "{{Term}} month"._IP("{{Term}} months", () => Term, () => L.Args(Term));
            }
        }

        public ITranslatable TermAdjectiveText
        {
            get
            {
                if (Term == (int)Term_of_Product.MONTH)
                    return "Monthly..."._I();

                if (Term == (int)Term_of_Product.LIFETIME)
                    return "Lifetime"._I();

                if (Term == (int)Term_of_Product.YEAR)
                    return "Yearly..."._I();

                return "{{Term}} month"._IP("{{Term}} months", () => Term, () => L.Args(Term));
            }
        }

        public AddonActiveState ActiveState
        {
            get
            {
                if (IsExpired)
                    return AddonActiveState.EXPIRED;

                if (UserHasAddon)
                    return AddonActiveState.ACTIVE;

                return AddonActiveState.UPGRADE;
            }
        }
        
        public bool CanShowInMyServices => !String.IsNullOrEmpty(UIName.Translation) && !String.IsNullOrEmpty(UIDescription.Translation) && !String.IsNullOrEmpty(SVGIconPath);

        public ITranslatable UIName
        {
            get
            {
                return RealPlanCode switch
                {
                    "VPN_B" or "DT_VPN" => Config.Instance.VpnBrandDisplayName.WrapAsTranslatable(),
                    "BLK_B" => Config.Instance.AdblockBrandDisplayName.WrapAsTranslatable(),
                    "PSW_B" or "DT_PSW" => Config.Instance.PasswordBrandDisplayName.WrapAsTranslatable(),
                    "IDD_B" => Config.Instance.IdentityBrandDisplayName.WrapAsTranslatable(),
                    "MCU_B" => Config.Instance.CleanerBrandDisplayName.WrapAsTranslatable(),
                    "DAIKIN" => Config.Instance.DriveBrandDisplayName.WrapAsTranslatable(),
                    "HPYSLMBR" => "M2M Optimum Upgrade"._I(),
                    "OPLARE" or "DT_OPLARE" or "HC_SB_MW" or "DT_FUNDLE" => "Edge Protection"._I(),
                    "DT_IDD" => "Utilizr IDP"._I(),
                    "BUNDLE" => Config.Instance.BrandDisplayName.WrapAsTranslatable(),
                    _ => "".WrapAsTranslatable()
                };
            }
        }

        public ITranslatable UIDescription
        {
            get
            {
               ITranslatable _antivirusDesc = "Best Free Antivirus: Protect against viruses and malware"._I();
               ITranslatable _passwordDesc = "PW: Store your passwords safely"._I();
                return RealPlanCode switch
                {
                    "DT_OPLARE" => _antivirusDesc,
                    "HC_SB_MW" => _antivirusDesc,
                    "DT_FUNDLE" => _antivirusDesc,
                    "OPLARE" => _antivirusDesc,
                    "DT_PSW" => _passwordDesc,
                    "PSW_B" => _passwordDesc,
                    "HPYSLMBR" => "HappySlasher: A browser extension to help you get the most out of online deals and sales"._I(() => L.Args(Config.Instance.BrandDisplayName)),
                    "DT_IDD" => "Utilizr IDP: ID protection"._I(),
                    "BUNDLE" => "Protect your online privacy"._I(),
                    "MCU_B" => "Cleaner: Boost your device and find storage space"._I(),
                    "DAIKIN" => "Utilizr Drive: Protect your cloud storage"._I(),
                    "VPN_B" or "DT_VPN" => "VPN: Protect and encrypt your internet connection"._I(),
                    "BLK_B" => "Protect your online privacy"._I(),
                    "IDD_B" => "IDP: ID protection"._I(),
                    _ => "".WrapAsTranslatable()
                };
            }
        }

        public string SVGIconPath
        {
            get
            {
                switch (RealPlanCode)
                {
                    case "VPN_B" or "DT_VPN":
                        return LiftoffFiles.VPNIconPath;
                    case "BLK_B":
                        return LiftoffFiles.AdblockIconPath;
                    case "DT_PSW" or "PSW_B":
                    case "IDD_B":
                    case "DT_IDD":
                        return LiftoffFiles.IdIconPath;
                    case "MCU_B":
                        return LiftoffFiles.CleanerIconPath;
                    case "HPYSLMBR" or "BUNDLE":
                    case "DAIKIN":
                    case "DT_OPLARE" or "HC_SB_MW" or "DT_FUNDLE" or "OPLARE":
                        return LiftoffFiles.ShieldIconPath;
                }
                return String.Empty;
            }
        }

        public void InvalidateLocale()
        {
            OnPropertyChanged("TermNounText", "TermAdjectiveText", "UIName", "UIDescription");
        }

        void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var e in propertyNames)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(e));
        }

        private static readonly MessageParser<Addon> _parser = new MessageParser<Addon>(() => new Addon());
        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<Addon> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => SSAppReflection.Descriptor.MessageTypes[30];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Addon()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Addon(Addon other) : this()
        {
            addonKey_ = other.addonKey_;
            realPlanCode_ = other.realPlanCode_;
            name_ = other.name_;
            description_ = other.description_;
            term_ = other.term_;
            discount_ = other.discount_;
            currency_ = other.currency_;
            price_ = other.price_;
            regularPrice_ = other.regularPrice_;
            userHasAddon_ = other.userHasAddon_;
            userCanBuy_ = other.userCanBuy_;
            isExpired_ = other.isExpired_;
            tier_ = other.tier_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Addon Clone()
        {
            return new Addon(this);
        }

        public const int AddonKeyFieldNumber = 1;
        private string addonKey_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string AddonKey
        {
            get { return addonKey_; }
            set { addonKey_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int RealPlanCodeFieldNumber = 2;
        private string realPlanCode_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string RealPlanCode
        {
            get { return realPlanCode_; }
            set { realPlanCode_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int NameFieldNumber = 3;
        private string name_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Name
        {
            get { return name_; }
            set { name_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int DescriptionFieldNumber = 4;
        private string description_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Description
        {
            get { return description_; }
            set { description_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int TermFieldNumber = 5;
        private int term_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Term
        {
            get { return term_; }
            set { term_ = value; }
        }

        public const int DiscountFieldNumber = 6;
        private int discount_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Discount
        {
            get { return discount_; }
            set { discount_ = value; }
        }

        public const int CurrencyFieldNumber = 7;
        private string currency_ = "";
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Currency
        {
            get { return currency_; }
            set { currency_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        public const int PriceFieldNumber = 8;
        private double price_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double Price
        {
            get { return price_; }
            set { price_ = value; }
        }

        public const int RegularPriceFieldNumber = 9;
        private double regularPrice_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public double RegularPrice
        {
            get { return regularPrice_; }
            set { regularPrice_ = value; }
        }

        public const int UserHasAddonFieldNumber = 10;
        private bool userHasAddon_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool UserHasAddon
        {
            get { return userHasAddon_; }
            set { userHasAddon_ = value; }
        }

        public const int UserCanBuyFieldNumber = 11;
        private bool userCanBuy_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool UserCanBuy
        {
            get { return userCanBuy_; }
            set { userCanBuy_ = value; }
        }

        public const int IsExpiredFieldNumber = 12;
        private bool isExpired_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool IsExpired
        {
            get { return isExpired_; }
            set { isExpired_ = value; }
        }

        public const int TierFieldNumber = 13;
        private int tier_;
        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int Tier
        {
            get { return tier_; }
            set { tier_ = value; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as Addon);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(Addon other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(other, this))
                return true;
            if (AddonKey != other.AddonKey) return false;
            if (RealPlanCode != other.RealPlanCode) return false;
            if (Name != other.Name) return false;
            if (Description != other.Description) return false;
            if (Term != other.Term) return false;
            if (Discount != other.Discount) return false;
            if (Currency != other.Currency) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(Price, other.Price)) return false;
            if (!ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(RegularPrice, other.RegularPrice)) return false;
            if (UserHasAddon != other.UserHasAddon) return false;
            if (UserCanBuy != other.UserCanBuy) return false;
            if (IsExpired != other.IsExpired) return false;
            if (Tier != other.Tier) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (AddonKey.Length != 0) hash ^= AddonKey.GetHashCode();
            if (RealPlanCode.Length != 0) hash ^= RealPlanCode.GetHashCode();
            if (Name.Length != 0) hash ^= Name.GetHashCode();
            if (Description.Length != 0) hash ^= Description.GetHashCode();
            if (Term != 0) hash ^= Term.GetHashCode();
            if (Discount != 0) hash ^= Discount.GetHashCode();
            if (Currency.Length != 0) hash ^= Currency.GetHashCode();
            if (Price != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(Price);
            if (RegularPrice != 0D) hash ^= ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(RegularPrice);
            if (UserHasAddon) hash ^= UserHasAddon.GetHashCode();
            if (UserCanBuy) hash ^= UserCanBuy.GetHashCode();
            if (IsExpired) hash ^= IsExpired.GetHashCode();
            if (Tier != 0) hash ^= Tier.GetHashCode();
            if (_unknownFields != null)
                hash ^= _unknownFields.GetHashCode();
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
            if (AddonKey.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(AddonKey);
            }
            if (RealPlanCode.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(RealPlanCode);
            }
            if (Name.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Name);
            }
            if (Description.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(Description);
            }
            if (Term != 0)
            {
                output.WriteRawTag(40);
                output.WriteInt32(Term);
            }
            if (Discount != 0)
            {
                output.WriteRawTag(48);
                output.WriteInt32(Discount);
            }
            if (Currency.Length != 0)
            {
                output.WriteRawTag(58);
                output.WriteString(Currency);
            }
            if (Price != 0D)
            {
                output.WriteRawTag(65);
                output.WriteDouble(Price);
            }
            if (RegularPrice != 0D)
            {
                output.WriteRawTag(73);
                output.WriteDouble(RegularPrice);
            }
            if (UserHasAddon)
            {
                output.WriteRawTag(80);
                output.WriteBool(UserHasAddon);
            }
            if (UserCanBuy)
            {
                output.WriteRawTag(88);
                output.WriteBool(UserCanBuy);
            }
            if (IsExpired)
            {
                output.WriteRawTag(96);
                output.WriteBool(IsExpired);
            }
            if (Tier != 0)
            {
                output.WriteRawTag(104);
                output.WriteInt32(Tier);
            }
            if (_unknownFields != null)
                _unknownFields.WriteTo(ref output);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (AddonKey.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(AddonKey);
            if (RealPlanCode.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(RealPlanCode);
            if (Name.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Name);
            if (Description.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Description);
            if (Term != 0) size += 1 + CodedOutputStream.ComputeInt32Size(Term);
            if (Discount != 0) size += 1 + CodedOutputStream.ComputeInt32Size(Discount);
            if (Currency.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Currency);
            if (Price != 0D) size += 1 + 8;
            if (RegularPrice != 0D) size += 1 + 8;
            if (UserHasAddon) size += 1 + 1;
            if (UserCanBuy) size += 1 + 1;
            if (IsExpired) size += 1 + 1;
            if (Tier != 0) size += 1 + CodedOutputStream.ComputeInt32Size(Tier);
            if (_unknownFields != null)
                size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(Addon other)
        {
            if (other == null)
                return;
            if (other.AddonKey.Length != 0) AddonKey = other.AddonKey;
            if (other.RealPlanCode.Length != 0) RealPlanCode = other.RealPlanCode;
            if (other.Name.Length != 0) Name = other.Name;
            if (other.Description.Length != 0) Description = other.Description;
            if (other.Term != 0) Term = other.Term;
            if (other.Discount != 0) Discount = other.Discount;
            if (other.Currency.Length != 0) Currency = other.Currency;
            if (other.Price != 0D) Price = other.Price;
            if (other.RegularPrice != 0D) RegularPrice = other.RegularPrice;
            if (other.UserHasAddon) UserHasAddon = other.UserHasAddon;
            if (other.UserCanBuy) UserCanBuy = other.UserCanBuy;
            if (other.IsExpired) IsExpired = other.IsExpired;
            if (other.Tier != 0) Tier = other.Tier;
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
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        AddonKey = input.ReadString();
                        break;
                    case 18:
                        RealPlanCode = input.ReadString();
                        break;
                    case 26:
                        Name = input.ReadString();
                        break;
                    case 34:
                        Description = input.ReadString();
                        break;
                    case 40:
                        Term = input.ReadInt32();
                        break;
                    case 48:
                        Discount = input.ReadInt32();
                        break;
                    case 58:
                        Currency = input.ReadString();
                        break;
                    case 65:
                        Price = input.ReadDouble();
                        break;
                    case 73:
                        RegularPrice = input.ReadDouble();
                        break;
                    case 80:
                        UserHasAddon = input.ReadBool();
                        break;
                    case 88:
                        UserCanBuy = input.ReadBool();
                        break;
                    case 96:
                        IsExpired = input.ReadBool();
                        break;
                    case 104:
                        Tier = input.ReadInt32();
                        break;
                }
            }
        }
    }
}
