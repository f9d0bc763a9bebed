using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Utilizr.Globalisation;

namespace Ipc.Protos.Browser;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class BrowserItemCategory : System.ComponentModel.INotifyPropertyChanged, IMessage<BrowserItemCategory>, IMessage, IEquatable<BrowserItemCategory>, IDeepCloneable<BrowserItemCategory>, IBufferMessage
{
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    public event BrowserItem.DeleteChangedDelegate? DeleteChanged;

    private bool _isPendingDelete = true;
    public bool IsPendingDelete
    {
        get => _isPendingDelete;
        set
        {
            var oldPendingDelete = _isPendingDelete;
            _isPendingDelete = value;
            OnPropertyChanged(nameof(IsPendingDelete));
            DeleteChanged?.Invoke(Category, oldPendingDelete, value);
        }
    }

    public string Icon =>
        Category switch
        {
            BrowserCategory.CachedItems => L.FontIcon.Browser.Cache,
            BrowserCategory.Cookies => L.FontIcon.Browser.Cookies,
            BrowserCategory.Downloads => L.FontIcon.Browser.Download,
            BrowserCategory.SavedLogins => L.FontIcon.Browser.Logins,
            _ => L.FontIcon.Browser.History
        };

    public ITranslatable CategoryText =>
        Category switch
        {
            BrowserCategory.CachedItems => L._I(L.Str.Cache, null),
            BrowserCategory.Cookies => L._I(L.Str.Cookies, null),
            BrowserCategory.Downloads => L._I(L.Str.Downloads, null),
            BrowserCategory.SavedLogins => L._I(L.Str.SavedLogins, null),
            BrowserCategory.History => L._I(L.Str.History, null),
            _ => string.Empty.WrapAsTranslatable()
        };

    public string CountText => $"{Count:N0}";

    public void InvalidateLocale()
    {
        OnPropertyChanged(nameof(CategoryText), nameof(CountText));
    }

    private void OnPropertyChanged(params string[] propertyNames)
    {
        foreach(var propertyName in propertyNames)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    private static readonly MessageParser<BrowserItemCategory> _parser = new MessageParser<BrowserItemCategory>(() => new BrowserItemCategory());
    private UnknownFieldSet _unknownFields;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageParser<BrowserItemCategory> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageDescriptor Descriptor => BrowserCleanerReflection.Descriptor.MessageTypes[12];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    MessageDescriptor IMessage.Descriptor => Descriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public BrowserItemCategory()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public BrowserItemCategory(BrowserItemCategory other) : this()
    {
        browser_ = other.browser_;
        category_ = other.category_;
        count_ = other.count_;
        switch (other.DetailsCase)
        {
            case DetailsOneofCase.HistoryWrapper:
                HistoryWrapper = other.HistoryWrapper.Clone();
                break;
            case DetailsOneofCase.CookiesWrapper:
                CookiesWrapper = other.CookiesWrapper.Clone();
                break;
            case DetailsOneofCase.CacheWrapper:
                CacheWrapper = other.CacheWrapper.Clone();
                break;
            case DetailsOneofCase.DownloadsWrapper:
                DownloadsWrapper = other.DownloadsWrapper.Clone();
                break;
            case DetailsOneofCase.LoginsWrapper:
                LoginsWrapper = other.LoginsWrapper.Clone();
                break;
        }
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public BrowserItemCategory Clone()
    {
        return new BrowserItemCategory(this);
    }

    public const int BrowserFieldNumber = 1;
    private Browser browser_;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public Browser Browser
    {
        get => browser_;
        set => browser_ = value;
    }

    public const int CategoryFieldNumber = 2;
    private BrowserCategory category_;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public BrowserCategory Category
    {
        get => category_;
        set => category_ = value;
    }

    public const int CountFieldNumber = 3;
    private long count_;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public long Count
    {
        get => count_;
        set => count_ = value;
    }

    public const int HistoryWrapperFieldNumber = 4;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public HistoryInfoWrapper HistoryWrapper
    {
        get => detailsCase_ == DetailsOneofCase.HistoryWrapper ? (HistoryInfoWrapper)details_ : null;
        set
        {
            details_ = value;
            detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.HistoryWrapper;
        }
    }

    public const int CookiesWrapperFieldNumber = 5;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public CookieInfoWrapper CookiesWrapper
    {
        get => detailsCase_ == DetailsOneofCase.CookiesWrapper ? (CookieInfoWrapper)details_ : null;
        set
        {
            details_ = value;
            detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.CookiesWrapper;
        }
    }

    public const int CacheWrapperFieldNumber = 6;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public CacheWrapper CacheWrapper
    {
        get => detailsCase_ == DetailsOneofCase.CacheWrapper ? (CacheWrapper)details_ : null;
        set
        {
            details_ = value;
            detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.CacheWrapper;
        }
    }

    public const int DownloadsWrapperFieldNumber = 7;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DownloadWrapper DownloadsWrapper
    {
        get => detailsCase_ == DetailsOneofCase.DownloadsWrapper ? (DownloadWrapper)details_ : null;
        set
        {
            details_ = value;
            detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.DownloadsWrapper;
        }
    }

    public const int LoginsWrapperFieldNumber = 8;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LoginInfoWrapper LoginsWrapper
    {
        get => detailsCase_ == DetailsOneofCase.LoginsWrapper ? (LoginInfoWrapper)details_ : null;
        set
        {
            details_ = value;
            detailsCase_ = value == null ? DetailsOneofCase.None : DetailsOneofCase.LoginsWrapper;
        }
    }

    private object details_;

    public enum DetailsOneofCase
    {
        None = 0,
        HistoryWrapper = 4,
        CookiesWrapper = 5,
        CacheWrapper = 6,
        DownloadsWrapper = 7,
        LoginsWrapper = 8,
    }

    private DetailsOneofCase detailsCase_ = DetailsOneofCase.None;
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DetailsOneofCase DetailsCase => detailsCase_;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void ClearDetails()
    {
        detailsCase_ = DetailsOneofCase.None;
        details_ = null;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as BrowserItemCategory);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(BrowserItemCategory other)
    {
        if (ReferenceEquals(other, null))
            return false;
        if (ReferenceEquals(other, this))
            return true;
        if (Browser != other.Browser) return false;
        if (Category != other.Category) return false;
        if (Count != other.Count) return false;
        if (!object.Equals(HistoryWrapper, other.HistoryWrapper)) return false;
        if (!object.Equals(CookiesWrapper, other.CookiesWrapper)) return false;
        if (!object.Equals(CacheWrapper, other.CacheWrapper)) return false;
        if (!object.Equals(DownloadsWrapper, other.DownloadsWrapper)) return false;
        if (!object.Equals(LoginsWrapper, other.LoginsWrapper)) return false;
        if (DetailsCase != other.DetailsCase) return false;
        return object.Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (Browser != default(Browser)) hash ^= Browser.GetHashCode();
        if (Category != default(BrowserCategory)) hash ^= Category.GetHashCode();
        if (Count != 0L) hash ^= Count.GetHashCode();
        if (detailsCase_ == DetailsOneofCase.HistoryWrapper) hash ^= HistoryWrapper.GetHashCode();
        if (detailsCase_ == DetailsOneofCase.CookiesWrapper) hash ^= CookiesWrapper.GetHashCode();
        if (detailsCase_ == DetailsOneofCase.CacheWrapper) hash ^= CacheWrapper.GetHashCode();
        if (detailsCase_ == DetailsOneofCase.DownloadsWrapper) hash ^= DownloadsWrapper.GetHashCode();
        if (detailsCase_ == DetailsOneofCase.LoginsWrapper) hash ^= LoginsWrapper.GetHashCode();
        hash ^= (int)detailsCase_;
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
        if (Browser != default(Browser))
        {
            output.WriteRawTag(8);
            output.WriteEnum((int)Browser);
        }
        if (Category != default(BrowserCategory))
        {
            output.WriteRawTag(16);
            output.WriteEnum((int)Category);
        }
        if (Count != 0L)
        {
            output.WriteRawTag(24);
            output.WriteInt64(Count);
        }
        if (detailsCase_ == DetailsOneofCase.HistoryWrapper)
        {
            output.WriteRawTag(34);
            output.WriteMessage(HistoryWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.CookiesWrapper)
        {
            output.WriteRawTag(42);
            output.WriteMessage(CookiesWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.CacheWrapper)
        {
            output.WriteRawTag(50);
            output.WriteMessage(CacheWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.DownloadsWrapper)
        {
            output.WriteRawTag(58);
            output.WriteMessage(DownloadsWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.LoginsWrapper)
        {
            output.WriteRawTag(66);
            output.WriteMessage(LoginsWrapper);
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
        if (Browser != default(Browser))
        {
            size += 1 + CodedOutputStream.ComputeEnumSize((int)Browser);
        }
        if (Category != default(BrowserCategory))
        {
            size += 1 + CodedOutputStream.ComputeEnumSize((int)Category);
        }
        if (Count != 0L)
        {
            size += 1 + CodedOutputStream.ComputeInt64Size(Count);
        }
        if (detailsCase_ == DetailsOneofCase.HistoryWrapper)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(HistoryWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.CookiesWrapper)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(CookiesWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.CacheWrapper)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(CacheWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.DownloadsWrapper)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(DownloadsWrapper);
        }
        if (detailsCase_ == DetailsOneofCase.LoginsWrapper)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(LoginsWrapper);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(BrowserItemCategory other)
    {
        if (other == null)
        {
            return;
        }
        if (other.Browser != default(Browser))
        {
            Browser = other.Browser;
        }
        if (other.Category != default(BrowserCategory))
        {
            Category = other.Category;
        }
        if (other.Count != 0L)
        {
            Count = other.Count;
        }
        switch (other.DetailsCase)
        {
            case DetailsOneofCase.HistoryWrapper:
                if (HistoryWrapper == null)
                {
                    HistoryWrapper = new HistoryInfoWrapper();
                }
                HistoryWrapper.MergeFrom(other.HistoryWrapper);
                break;
            case DetailsOneofCase.CookiesWrapper:
                if (CookiesWrapper == null)
                {
                    CookiesWrapper = new CookieInfoWrapper();
                }
                CookiesWrapper.MergeFrom(other.CookiesWrapper);
                break;
            case DetailsOneofCase.CacheWrapper:
                if (CacheWrapper == null)
                {
                    CacheWrapper = new CacheWrapper();
                }
                CacheWrapper.MergeFrom(other.CacheWrapper);
                break;
            case DetailsOneofCase.DownloadsWrapper:
                if (DownloadsWrapper == null)
                {
                    DownloadsWrapper = new DownloadWrapper();
                }
                DownloadsWrapper.MergeFrom(other.DownloadsWrapper);
                break;
            case DetailsOneofCase.LoginsWrapper:
                if (LoginsWrapper == null)
                {
                    LoginsWrapper = new LoginInfoWrapper();
                }
                LoginsWrapper.MergeFrom(other.LoginsWrapper);
                break;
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
                case 8:
                    Browser = (Browser)input.ReadEnum();
                    break;
                case 16:
                    Category = (BrowserCategory)input.ReadEnum();
                    break;
                case 24:
                    Count = input.ReadInt64();
                    break;
                case 34:
                {
                    var subBuilder = new HistoryInfoWrapper();
                    if (detailsCase_ == DetailsOneofCase.HistoryWrapper)
                    {
                        subBuilder.MergeFrom(HistoryWrapper);
                    }
                    input.ReadMessage(subBuilder);
                    HistoryWrapper = subBuilder;
                    break;
                }
                case 42:
                {
                    var subBuilder = new CookieInfoWrapper();
                    if (detailsCase_ == DetailsOneofCase.CookiesWrapper)
                    {
                        subBuilder.MergeFrom(CookiesWrapper);
                    }
                    input.ReadMessage(subBuilder);
                    CookiesWrapper = subBuilder;
                    break;
                }
                case 50:
                {
                    var subBuilder = new CacheWrapper();
                    if (detailsCase_ == DetailsOneofCase.CacheWrapper)
                    {
                        subBuilder.MergeFrom(CacheWrapper);
                    }
                    input.ReadMessage(subBuilder);
                    CacheWrapper = subBuilder;
                    break;
                }
                case 58:
                {
                    var subBuilder = new DownloadWrapper();
                    if (detailsCase_ == DetailsOneofCase.DownloadsWrapper)
                    {
                        subBuilder.MergeFrom(DownloadsWrapper);
                    }
                    input.ReadMessage(subBuilder);
                    DownloadsWrapper = subBuilder;
                    break;
                }
                case 66:
                {
                    var subBuilder = new LoginInfoWrapper();
                    if (detailsCase_ == DetailsOneofCase.LoginsWrapper)
                    {
                        subBuilder.MergeFrom(LoginsWrapper);
                    }
                    input.ReadMessage(subBuilder);
                    LoginsWrapper = subBuilder;
                    break;
                }
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}
