/*
 * Holds one subscription update as a protobuf message whose single oneof, "update", carries at
 * most one of 31 members: thirty message types and one enum (NewTheme). Every member shares two
 * fields, the object slot update_ and the discriminator updateCase_. Each getter, setter, clear,
 * copy, equality, hash, size, write and parse step reads or writes that same pair, so setting any
 * member replaces whatever was there before. Data enters through the typed setters, through
 * MergeFrom from another instance, or through InternalMergeFrom decoding wire tags. It leaves
 * through InternalWriteTo, which emits only the active member and then any unknown fields.
 * CalculateSize must count exactly the bytes InternalWriteTo writes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ipc.Protos.SSApp {

  #region Messages

    /// <summary>
    /// The debugger shows the JSON text from ToString. Implementing IBufferMessage lets the
    /// protobuf runtime call the ref-context InternalWriteTo and InternalMergeFrom below directly
    /// when writing or parsing.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class SubscribeResponse : pb::IMessage<SubscribeResponse>
        , pb::IBufferMessage
    {
      /// <summary>
      /// One parser instance serves all callers. Its factory lambda builds a fresh empty
      /// SubscribeResponse for every parse, so parsed results never share state.
      /// </summary>
      private static readonly pb::MessageParser<SubscribeResponse> _parser = new pb::MessageParser<SubscribeResponse>(() => new SubscribeResponse());
      /// <summary>
      /// Fields whose tag matches no case in InternalMergeFrom are kept here through the default
      /// branch. It stays null until the first such field arrives, which is why Equals,
      /// GetHashCode, CalculateSize and InternalWriteTo all check for null. Those fields are
      /// written back after the known member, so unrecognized data survives a parse-and-write round
      /// trip.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      /// <summary>
      /// Static access to the shared parser, so callers can parse without first building an
      /// instance.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<SubscribeResponse> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        // Index 20 selects this message from the file descriptor's ordered list of message types.
        // It must stay equal to this type's position in that list, or reflection and JSON
        // formatting would describe a different message.
        get { return global::Ipc.Protos.SSApp.SSAppReflection.Descriptor.MessageTypes[20]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        // Forwards the interface member to the static Descriptor, so code that holds only an
        // IMessage gets the same descriptor object.
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public SubscribeResponse() {
      }

      /// <summary>
      /// Copy constructor used by Clone. It chains to the empty constructor first, so a source
      /// whose case is None matches no branch and yields an empty copy.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public SubscribeResponse(SubscribeResponse other) : this() {
        // Only the source's active member is copied. Message members go through their own Clone,
        // so later edits to the copy's member do not reach the source. For example, a source
        // holding HeartBeat gives a copy whose HeartBeat is a separate Empty with UpdateCase
        // HeartBeat.
        switch (other.UpdateCase) {
          case UpdateOneofCase.Connected:
            Connected = other.Connected.Clone();
            break;
          case UpdateOneofCase.NewInboxMessages:
            NewInboxMessages = other.NewInboxMessages.Clone();
            break;
          case UpdateOneofCase.RefreshInboxBadgeCount:
            RefreshInboxBadgeCount = other.RefreshInboxBadgeCount.Clone();
            break;
          case UpdateOneofCase.Notification:
            Notification = other.Notification.Clone();
            break;
          case UpdateOneofCase.FilesBlocked:
            FilesBlocked = other.FilesBlocked.Clone();
            break;
          case UpdateOneofCase.UrlBlocked:
            UrlBlocked = other.UrlBlocked.Clone();
            break;
          case UpdateOneofCase.LoginOrSignup:
            LoginOrSignup = other.LoginOrSignup.Clone();
            break;
          case UpdateOneofCase.LoggedOut:
            LoggedOut = other.LoggedOut.Clone();
            break;
          case UpdateOneofCase.AccountDataUpdated:
            AccountDataUpdated = other.AccountDataUpdated.Clone();
            break;
          case UpdateOneofCase.HeartBeat:
            HeartBeat = other.HeartBeat.Clone();
            break;
          case UpdateOneofCase.ScheduledScanDue:
            ScheduledScanDue = other.ScheduledScanDue.Clone();
            break;
          case UpdateOneofCase.ScheduledScanTargetChanged:
            ScheduledScanTargetChanged = other.ScheduledScanTargetChanged.Clone();
            break;
          case UpdateOneofCase.NewLanguage:
            NewLanguage = other.NewLanguage.Clone();
            break;
          case UpdateOneofCase.NewTheme:
            // NewTheme is an enum value, not a message, so plain assignment already copies it and
            // no Clone exists or is needed.
            NewTheme = other.NewTheme;
            break;
          case UpdateOneofCase.VpnComponentInstalled:
            VpnComponentInstalled = other.VpnComponentInstalled.Clone();
            break;
          case UpdateOneofCase.VpnServerList:
            VpnServerList = other.VpnServerList.Clone();
            break;
          case UpdateOneofCase.AntivirusEnableState:
            AntivirusEnableState = other.AntivirusEnableState.Clone();
            break;
          case UpdateOneofCase.AntivirusVersionInfo:
            AntivirusVersionInfo = other.AntivirusVersionInfo.Clone();
            break;
          case UpdateOneofCase.AntivirusScanOverview:
            AntivirusScanOverview = other.AntivirusScanOverview.Clone();
            break;
          case UpdateOneofCase.AntivirusFullState:
            AntivirusFullState = other.AntivirusFullState.Clone();
            break;
          case UpdateOneofCase.AutoAppUpdateStarted:
            AutoAppUpdateStarted = other.AutoAppUpdateStarted.Clone();
            break;
          case UpdateOneofCase.AntivirusBroken:
            AntivirusBroken = other.AntivirusBroken.Clone();
            break;
          case UpdateOneofCase.AntivirusRepaired:
            AntivirusRepaired = other.AntivirusRepaired.Clone();
            break;
          case UpdateOneofCase.AntivirusRepairedRebootNeeded:
            AntivirusRepairedRebootNeeded = other.AntivirusRepairedRebootNeeded.Clone();
            break;
          case UpdateOneofCase.GameModeStateChange:
            GameModeStateChange = other.GameModeStateChange.Clone();
            break;
          case UpdateOneofCase.VirusVaultInvalidated:
            VirusVaultInvalidated = other.VirusVaultInvalidated.Clone();
            break;
          case UpdateOneofCase.UiStateUpdated:
            UiStateUpdated = other.UiStateUpdated.Clone();
            break;
          case UpdateOneofCase.UserPreferencesUpdated:
            UserPreferencesUpdated = other.UserPreferencesUpdated.Clone();
            break;
          case UpdateOneofCase.DataBreachScanResult:
            DataBreachScanResult = other.DataBreachScanResult.Clone();
            break;
          case UpdateOneofCase.ApplicationUpdateBackground:
            ApplicationUpdateBackground = other.ApplicationUpdateBackground.Clone();
            break;
          case UpdateOneofCase.VpnInstallProgressChanged:
            VpnInstallProgressChanged = other.VpnInstallProgressChanged.Clone();
            break;
        }

        // Unknown fields are copied as well. The static Clone is handed the source set even when
        // it is null.
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public SubscribeResponse Clone() {
        // Clone goes through the copy constructor, so it copies only the active member plus the
        // unknown fields.
        return new SubscribeResponse(this);
      }

      /// <summary>Field number for the "connected" field.</summary>
      public const int ConnectedFieldNumber = 1;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty Connected {
        // Returns null unless Connected is the active case. Every other member getter follows the
        // same rule, and Equals, MergeFrom and the parser depend on that null. Connected is a
        // well-known Empty with no fields, so its presence alone is the signal. Its wire tag is
        // 10, which is field 1 shifted left by 3 plus wire type 2 (length-delimited).
        get { return updateCase_ == UpdateOneofCase.Connected ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          // Assigning null sets the case to None whichever member was active. So writing Connected
          // = null while HeartBeat is set drops HeartBeat too, because both share update_.
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.Connected;
        }
      }

      /// <summary>Field number for the "new_inbox_messages" field.</summary>
      public const int NewInboxMessagesFieldNumber = 2;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.InboxResponse NewInboxMessages {
        // Gives the InboxResponse only while the case is NewInboxMessages; under any other case
        // the conditional returns null instead of attempting the cast. Field 2 gives tag 2<<3|2 =
        // 18.
        get { return updateCase_ == UpdateOneofCase.NewInboxMessages ? (global::Ipc.Protos.SSApp.InboxResponse) update_ : null; }
        set {
          update_ = value;
          // A non-null value makes NewInboxMessages the active case and overwrites whatever
          // update_ held before; there is no second slot to keep the old member.
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.NewInboxMessages;
        }
      }

      /// <summary>Field number for the "refresh_inbox_badge_count" field.</summary>
      public const int RefreshInboxBadgeCountFieldNumber = 3;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.Inbox.GetMessagesOverviewResponse RefreshInboxBadgeCount {
        // Field 3 has tag 26 (3<<3|2). The stored object is shared by reference, not copied, so
        // changes made through the returned GetMessagesOverviewResponse show up in this message.
        get { return updateCase_ == UpdateOneofCase.RefreshInboxBadgeCount ? (global::Ipc.Protos.Inbox.GetMessagesOverviewResponse) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.RefreshInboxBadgeCount;
        }
      }

      /// <summary>Field number for the "notification" field.</summary>
      public const int NotificationFieldNumber = 4;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.ToastNotification Notification {
        // Field 4 gives tag 34. The getter returns null under any other case, so a null check here
        // also tells whether Notification is the active member.
        get { return updateCase_ == UpdateOneofCase.Notification ? (global::Ipc.Protos.SSApp.ToastNotification) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.Notification;
        }
      }

      /// <summary>Field number for the "files_blocked" field.</summary>
      public const int FilesBlockedFieldNumber = 5;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.DetectedFiles FilesBlocked {
        // Field 5 gives tag 42. The DetectedFiles object is returned only while FilesBlocked is
        // active.
        get { return updateCase_ == UpdateOneofCase.FilesBlocked ? (global::Ipc.Protos.SSApp.DetectedFiles) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.FilesBlocked;
        }
      }

      /// <summary>Field number for the "url_blocked" field.</summary>
      public const int UrlBlockedFieldNumber = 6;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.DetectedUrl UrlBlocked {
        // Field 6 gives tag 50 (6<<3|2). The DetectedUrl is returned only while UrlBlocked is the
        // case.
        get { return updateCase_ == UpdateOneofCase.UrlBlocked ? (global::Ipc.Protos.SSApp.DetectedUrl) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.UrlBlocked;
        }
      }

      /// <summary>Field number for the "login_or_signup" field.</summary>
      public const int LoginOrSignupFieldNumber = 7;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.LoginSignupResponse LoginOrSignup {
        // Field 7 gives tag 58. Assigning this property replaces any other active update, for
        // example a pending Notification.
        get { return updateCase_ == UpdateOneofCase.LoginOrSignup ? (global::Ipc.Protos.SSApp.LoginSignupResponse) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.LoginOrSignup;
        }
      }

      /// <summary>Field number for the "logged_out" field.</summary>
      public const int LoggedOutFieldNumber = 8;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.LogoutResponse LoggedOut {
        // Field 8 gives tag 66. The LogoutResponse is returned only while LoggedOut is active, and
        // null otherwise.
        get { return updateCase_ == UpdateOneofCase.LoggedOut ? (global::Ipc.Protos.SSApp.LogoutResponse) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.LoggedOut;
        }
      }

      /// <summary>Field number for the "account_data_updated" field.</summary>
      public const int AccountDataUpdatedFieldNumber = 9;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.AccountUpdate AccountDataUpdated {
        // Field 9 gives tag 74 (9<<3|2). The AccountUpdate is returned only under the
        // AccountDataUpdated case.
        get { return updateCase_ == UpdateOneofCase.AccountDataUpdated ? (global::Ipc.Protos.SSApp.AccountUpdate) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AccountDataUpdated;
        }
      }

      /// <summary>Field number for the "heart_beat" field.</summary>
      public const int HeartBeatFieldNumber = 10;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty HeartBeat {
        // HeartBeat is another Empty-typed member: field 10, tag 82. It differs from Connected,
        // which also holds an Empty, only by its case and field number.
        get { return updateCase_ == UpdateOneofCase.HeartBeat ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.HeartBeat;
        }
      }

      /// <summary>Field number for the "scheduled_scan_due" field.</summary>
      public const int ScheduledScanDueFieldNumber = 11;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.ScheduledScanDue ScheduledScanDue {
        // Field 11 gives tag 90. The property and the member type share the name ScheduledScanDue,
        // so full type names are used inside the class to tell them apart.
        get { return updateCase_ == UpdateOneofCase.ScheduledScanDue ? (global::Ipc.Protos.SSApp.ScheduledScanDue) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.ScheduledScanDue;
        }
      }

      /// <summary>Field number for the "scheduled_scan_target_changed" field.</summary>
      public const int ScheduledScanTargetChangedFieldNumber = 12;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.ScheduledScanTarget ScheduledScanTargetChanged {
        // Field 12 gives tag 98 (12<<3|2). The ScheduledScanTarget is returned only while
        // ScheduledScanTargetChanged is active.
        get { return updateCase_ == UpdateOneofCase.ScheduledScanTargetChanged ? (global::Ipc.Protos.SSApp.ScheduledScanTarget) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.ScheduledScanTargetChanged;
        }
      }

      /// <summary>Field number for the "new_language" field.</summary>
      public const int NewLanguageFieldNumber = 13;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.CurrentLanguage NewLanguage {
        // Field 13 gives tag 106. The CurrentLanguage is returned only under the NewLanguage case,
        // and null otherwise.
        get { return updateCase_ == UpdateOneofCase.NewLanguage ? (global::Ipc.Protos.SSApp.CurrentLanguage) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.NewLanguage;
        }
      }

      /// <summary>Field number for the "new_theme" field.</summary>
      public const int NewThemeFieldNumber = 14;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.UITheme NewTheme {
        // An enum cannot be null, so when NewTheme is not active the getter returns UITheme.Light.
        // Reading Light therefore does not show whether a theme was set; HasNewTheme does. Field
        // 14 uses wire type 0 (varint), so its tag is 14<<3|0 = 112.
        get { return HasNewTheme ? (global::Ipc.Protos.SSApp.UITheme) update_ : global::Ipc.Protos.SSApp.UITheme.Light; }
        set {
          update_ = value;
          // Unlike the message setters, this one never falls back to None. Any value, Light
          // included, makes NewTheme the active case and drops whatever member was set before.
          updateCase_ = UpdateOneofCase.NewTheme;
        }
      }
      /// <summary>Gets whether the "new_theme" field is set</summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool HasNewTheme {
        // The enum member's presence test, used by InternalWriteTo, CalculateSize and GetHashCode
        // where the other members rely on their getter's null.
        get { return updateCase_ == UpdateOneofCase.NewTheme; }
      }
      /// <summary>Clears the value of the oneof if it's currently set to "new_theme"</summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void ClearNewTheme() {
        // Clears only when NewTheme is the active case. If another member holds the oneof, that
        // member is left untouched.
        if (HasNewTheme) {
          ClearUpdate();
        }
      }

      /// <summary>Field number for the "vpn_component_installed" field.</summary>
      public const int VpnComponentInstalledFieldNumber = 15;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty VpnComponentInstalled {
        // Field 15 gives tag 15<<3|2 = 122. That is the last tag below 128, so it is the last one
        // that fits in a single byte.
        get { return updateCase_ == UpdateOneofCase.VpnComponentInstalled ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.VpnComponentInstalled;
        }
      }

      /// <summary>Field number for the "vpn_server_list" field.</summary>
      public const int VpnServerListFieldNumber = 16;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.Vpn.CurrentServerListResponse VpnServerList {
        // Field 16 gives tag 130. From here on every tag needs two varint bytes, which is why both
        // the writer and the sizer switch to a two-byte tag for fields 16 to 31.
        get { return updateCase_ == UpdateOneofCase.VpnServerList ? (global::Ipc.Protos.Vpn.CurrentServerListResponse) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.VpnServerList;
        }
      }

      /// <summary>Field number for the "antivirus_enable_state" field.</summary>
      public const int AntivirusEnableStateFieldNumber = 17;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.Antivirus.AntivirusEnableState AntivirusEnableState {
        // Field 17 gives tag 138. The AntivirusEnableState is returned only while its own case is
        // active.
        get { return updateCase_ == UpdateOneofCase.AntivirusEnableState ? (global::Ipc.Protos.Antivirus.AntivirusEnableState) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusEnableState;
        }
      }

      /// <summary>Field number for the "antivirus_version_info" field.</summary>
      public const int AntivirusVersionInfoFieldNumber = 18;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.Antivirus.AntivirusVersionInfo AntivirusVersionInfo {
        // Field 18 gives tag 146 (18<<3|2). The AntivirusVersionInfo is returned only under the
        // AntivirusVersionInfo case.
        get { return updateCase_ == UpdateOneofCase.AntivirusVersionInfo ? (global::Ipc.Protos.Antivirus.AntivirusVersionInfo) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusVersionInfo;
        }
      }

      /// <summary>Field number for the "antivirus_scan_overview" field.</summary>
      public const int AntivirusScanOverviewFieldNumber = 19;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.Antivirus.AntivirusScanOverview AntivirusScanOverview {
        // Field 19 gives tag 154. The AntivirusScanOverview is null whenever a different member or
        // None is active.
        get { return updateCase_ == UpdateOneofCase.AntivirusScanOverview ? (global::Ipc.Protos.Antivirus.AntivirusScanOverview) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusScanOverview;
        }
      }

      /// <summary>Field number for the "antivirus_full_state" field.</summary>
      public const int AntivirusFullStateFieldNumber = 20;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.Antivirus.AntivirusFullState AntivirusFullState {
        // Field 20 gives tag 162. The AntivirusFullState is returned only under its case, like the
        // other antivirus members.
        get { return updateCase_ == UpdateOneofCase.AntivirusFullState ? (global::Ipc.Protos.Antivirus.AntivirusFullState) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusFullState;
        }
      }

      /// <summary>Field number for the "auto_app_update_started" field.</summary>
      public const int AutoAppUpdateStartedFieldNumber = 21;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty AutoAppUpdateStarted {
        // An Empty-typed member with field 21 and tag 170. Only its presence carries meaning.
        get { return updateCase_ == UpdateOneofCase.AutoAppUpdateStarted ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AutoAppUpdateStarted;
        }
      }

      /// <summary>Field number for the "antivirus_broken" field.</summary>
      public const int AntivirusBrokenFieldNumber = 22;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty AntivirusBroken {
        // An Empty-typed member with field 22 and tag 178 (22<<3|2).
        get { return updateCase_ == UpdateOneofCase.AntivirusBroken ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusBroken;
        }
      }

      /// <summary>Field number for the "antivirus_repaired" field.</summary>
      public const int AntivirusRepairedFieldNumber = 23;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty AntivirusRepaired {
        // An Empty-typed member with field 23 and tag 186. Setting it replaces AntivirusBroken if
        // that was the active case.
        get { return updateCase_ == UpdateOneofCase.AntivirusRepaired ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusRepaired;
        }
      }

      /// <summary>Field number for the "antivirus_repaired_reboot_needed" field.</summary>
      public const int AntivirusRepairedRebootNeededFieldNumber = 24;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty AntivirusRepairedRebootNeeded {
        // An Empty-typed member with field 24 and tag 194.
        get { return updateCase_ == UpdateOneofCase.AntivirusRepairedRebootNeeded ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.AntivirusRepairedRebootNeeded;
        }
      }

      /// <summary>Field number for the "game_mode_state_change" field.</summary>
      public const int GameModeStateChangeFieldNumber = 25;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.GameModeStateChange GameModeStateChange {
        // Field 25 gives tag 202. The GameModeStateChange is returned only while its case is
        // active.
        get { return updateCase_ == UpdateOneofCase.GameModeStateChange ? (global::Ipc.Protos.SSApp.GameModeStateChange) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.GameModeStateChange;
        }
      }

      /// <summary>Field number for the "virus_vault_invalidated" field.</summary>
      public const int VirusVaultInvalidatedFieldNumber = 26;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty VirusVaultInvalidated {
        // An Empty-typed member with field 26 and tag 210 (26<<3|2).
        get { return updateCase_ == UpdateOneofCase.VirusVaultInvalidated ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.VirusVaultInvalidated;
        }
      }

      /// <summary>Field number for the "ui_state_updated" field.</summary>
      public const int UiStateUpdatedFieldNumber = 27;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.UIState UiStateUpdated {
        // Field 27 gives tag 218. The UIState is returned only under the UiStateUpdated case.
        get { return updateCase_ == UpdateOneofCase.UiStateUpdated ? (global::Ipc.Protos.SSApp.UIState) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.UiStateUpdated;
        }
      }

      /// <summary>Field number for the "user_preferences_updated" field.</summary>
      public const int UserPreferencesUpdatedFieldNumber = 28;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.UserPreferences UserPreferencesUpdated {
        // Field 28 gives tag 226. The UserPreferences object is returned only while
        // UserPreferencesUpdated is active.
        get { return updateCase_ == UpdateOneofCase.UserPreferencesUpdated ? (global::Ipc.Protos.SSApp.UserPreferences) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.UserPreferencesUpdated;
        }
      }

      /// <summary>Field number for the "data_breach_scan_result" field.</summary>
      public const int DataBreachScanResultFieldNumber = 29;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty DataBreachScanResult {
        // Typed as Empty despite its name, so this member carries no data beyond being the active
        // case. Field 29 gives tag 234.
        get { return updateCase_ == UpdateOneofCase.DataBreachScanResult ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.DataBreachScanResult;
        }
      }

      /// <summary>Field number for the "application_update_background" field.</summary>
      public const int ApplicationUpdateBackgroundFieldNumber = 30;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Google.Protobuf.WellKnownTypes.Empty ApplicationUpdateBackground {
        // An Empty-typed member with field 30 and tag 242 (30<<3|2).
        get { return updateCase_ == UpdateOneofCase.ApplicationUpdateBackground ? (global::Google.Protobuf.WellKnownTypes.Empty) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.ApplicationUpdateBackground;
        }
      }

      /// <summary>Field number for the "vpn_install_progress_changed" field.</summary>
      public const int VpnInstallProgressChangedFieldNumber = 31;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public global::Ipc.Protos.SSApp.VpnClientInstallProgressResponse VpnInstallProgressChanged {
        // Field 31 gives tag 250, the highest in this message. Its two wire bytes are 250, 1.
        get { return updateCase_ == UpdateOneofCase.VpnInstallProgressChanged ? (global::Ipc.Protos.SSApp.VpnClientInstallProgressResponse) update_ : null; }
        set {
          update_ = value;
          updateCase_ = value == null ? UpdateOneofCase.None : UpdateOneofCase.VpnInstallProgressChanged;
        }
      }

      /// <summary>
      /// One slot shared by all 31 members. updateCase_ records which type it holds, and each
      /// getter casts only when the case matches.
      /// </summary>
      private object update_;
      /// <summary>Enum of possible cases for the "update" oneof.</summary>
      public enum UpdateOneofCase {
        /// <summary>
        /// None is 0 and means no member is set. Every other value equals the field number of its
        /// member, which is why GetHashCode can fold the case in as an int.
        /// </summary>
        None = 0,
        Connected = 1,
        NewInboxMessages = 2,
        RefreshInboxBadgeCount = 3,
        Notification = 4,
        FilesBlocked = 5,
        UrlBlocked = 6,
        LoginOrSignup = 7,
        LoggedOut = 8,
        AccountDataUpdated = 9,
        HeartBeat = 10,
        ScheduledScanDue = 11,
        ScheduledScanTargetChanged = 12,
        NewLanguage = 13,
        NewTheme = 14,
        VpnComponentInstalled = 15,
        VpnServerList = 16,
        AntivirusEnableState = 17,
        AntivirusVersionInfo = 18,
        AntivirusScanOverview = 19,
        AntivirusFullState = 20,
        AutoAppUpdateStarted = 21,
        AntivirusBroken = 22,
        AntivirusRepaired = 23,
        AntivirusRepairedRebootNeeded = 24,
        GameModeStateChange = 25,
        VirusVaultInvalidated = 26,
        UiStateUpdated = 27,
        UserPreferencesUpdated = 28,
        DataBreachScanResult = 29,
        ApplicationUpdateBackground = 30,
        VpnInstallProgressChanged = 31,
      }
      /// <summary>
      /// Starts as None, so a new instance has no active member. It always changes together with
      /// update_, through the setters, the clears and the parser.
      /// </summary>
      private UpdateOneofCase updateCase_ = UpdateOneofCase.None;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateOneofCase UpdateCase {
        // Read-only view of the discriminator. Callers switch on it to learn which single getter
        // will return a value.
        get { return updateCase_; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void ClearUpdate() {
        // Both fields are reset together, so every getter reports absent and the slot no longer
        // keeps the old member's object alive.
        updateCase_ = UpdateOneofCase.None;
        update_ = null;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object other) {
        // The as-cast turns any non-SubscribeResponse argument into null, which the typed overload
        // answers with false.
        return Equals(other as SubscribeResponse);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(SubscribeResponse other) {
        // A null argument is never equal. The reference check that follows skips the
        // member-by-member work when comparing an instance with itself.
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // Every getter yields null, or Light for NewTheme, unless its case is active. So these
        // comparisons in effect compare only the active members. object.Equals treats two nulls as
        // equal and otherwise calls the member's own value equality.
        if (!object.Equals(Connected, other.Connected)) return false;
        if (!object.Equals(NewInboxMessages, other.NewInboxMessages)) return false;
        if (!object.Equals(RefreshInboxBadgeCount, other.RefreshInboxBadgeCount)) return false;
        if (!object.Equals(Notification, other.Notification)) return false;
        if (!object.Equals(FilesBlocked, other.FilesBlocked)) return false;
        if (!object.Equals(UrlBlocked, other.UrlBlocked)) return false;
        if (!object.Equals(LoginOrSignup, other.LoginOrSignup)) return false;
        if (!object.Equals(LoggedOut, other.LoggedOut)) return false;
        if (!object.Equals(AccountDataUpdated, other.AccountDataUpdated)) return false;
        if (!object.Equals(HeartBeat, other.HeartBeat)) return false;
        if (!object.Equals(ScheduledScanDue, other.ScheduledScanDue)) return false;
        if (!object.Equals(ScheduledScanTargetChanged, other.ScheduledScanTargetChanged)) return false;
        if (!object.Equals(NewLanguage, other.NewLanguage)) return false;
        // The enum is compared with != because its getter never returns null.
        if (NewTheme != other.NewTheme) return false;
        if (!object.Equals(VpnComponentInstalled, other.VpnComponentInstalled)) return false;
        if (!object.Equals(VpnServerList, other.VpnServerList)) return false;
        if (!object.Equals(AntivirusEnableState, other.AntivirusEnableState)) return false;
        if (!object.Equals(AntivirusVersionInfo, other.AntivirusVersionInfo)) return false;
        if (!object.Equals(AntivirusScanOverview, other.AntivirusScanOverview)) return false;
        if (!object.Equals(AntivirusFullState, other.AntivirusFullState)) return false;
        if (!object.Equals(AutoAppUpdateStarted, other.AutoAppUpdateStarted)) return false;
        if (!object.Equals(AntivirusBroken, other.AntivirusBroken)) return false;
        if (!object.Equals(AntivirusRepaired, other.AntivirusRepaired)) return false;
        if (!object.Equals(AntivirusRepairedRebootNeeded, other.AntivirusRepairedRebootNeeded)) return false;
        if (!object.Equals(GameModeStateChange, other.GameModeStateChange)) return false;
        if (!object.Equals(VirusVaultInvalidated, other.VirusVaultInvalidated)) return false;
        if (!object.Equals(UiStateUpdated, other.UiStateUpdated)) return false;
        if (!object.Equals(UserPreferencesUpdated, other.UserPreferencesUpdated)) return false;
        if (!object.Equals(DataBreachScanResult, other.DataBreachScanResult)) return false;
        if (!object.Equals(ApplicationUpdateBackground, other.ApplicationUpdateBackground)) return false;
        if (!object.Equals(VpnInstallProgressChanged, other.VpnInstallProgressChanged)) return false;
        // This check catches what the getter comparisons cannot. A message with NewTheme
        // explicitly set to Light and an empty message both read Light and null everywhere, and
        // only their UpdateCase values (14 against 0) differ.
        if (UpdateCase != other.UpdateCase) return false;
        // Unknown fields are compared last; two null sets count as equal.
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        // The hash starts at 1. Each following line adds a member only when its case is active, so
        // at most one of them runs.
        int hash = 1;
        // Traced for a message holding only HeartBeat: hash = 1 ^ HeartBeat.GetHashCode(), then 10
        // is XORed in below. Two Equals-equal messages follow the same steps and get the same
        // value.
        if (updateCase_ == UpdateOneofCase.Connected) hash ^= Connected.GetHashCode();
        if (updateCase_ == UpdateOneofCase.NewInboxMessages) hash ^= NewInboxMessages.GetHashCode();
        if (updateCase_ == UpdateOneofCase.RefreshInboxBadgeCount) hash ^= RefreshInboxBadgeCount.GetHashCode();
        if (updateCase_ == UpdateOneofCase.Notification) hash ^= Notification.GetHashCode();
        if (updateCase_ == UpdateOneofCase.FilesBlocked) hash ^= FilesBlocked.GetHashCode();
        if (updateCase_ == UpdateOneofCase.UrlBlocked) hash ^= UrlBlocked.GetHashCode();
        if (updateCase_ == UpdateOneofCase.LoginOrSignup) hash ^= LoginOrSignup.GetHashCode();
        if (updateCase_ == UpdateOneofCase.LoggedOut) hash ^= LoggedOut.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AccountDataUpdated) hash ^= AccountDataUpdated.GetHashCode();
        if (updateCase_ == UpdateOneofCase.HeartBeat) hash ^= HeartBeat.GetHashCode();
        if (updateCase_ == UpdateOneofCase.ScheduledScanDue) hash ^= ScheduledScanDue.GetHashCode();
        if (updateCase_ == UpdateOneofCase.ScheduledScanTargetChanged) hash ^= ScheduledScanTargetChanged.GetHashCode();
        if (updateCase_ == UpdateOneofCase.NewLanguage) hash ^= NewLanguage.GetHashCode();
        // HasNewTheme is used here because the getter's fallback Light would otherwise hash the
        // same as an explicit Light.
        if (HasNewTheme) hash ^= NewTheme.GetHashCode();
        if (updateCase_ == UpdateOneofCase.VpnComponentInstalled) hash ^= VpnComponentInstalled.GetHashCode();
        if (updateCase_ == UpdateOneofCase.VpnServerList) hash ^= VpnServerList.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusEnableState) hash ^= AntivirusEnableState.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusVersionInfo) hash ^= AntivirusVersionInfo.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusScanOverview) hash ^= AntivirusScanOverview.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusFullState) hash ^= AntivirusFullState.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AutoAppUpdateStarted) hash ^= AutoAppUpdateStarted.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusBroken) hash ^= AntivirusBroken.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusRepaired) hash ^= AntivirusRepaired.GetHashCode();
        if (updateCase_ == UpdateOneofCase.AntivirusRepairedRebootNeeded) hash ^= AntivirusRepairedRebootNeeded.GetHashCode();
        if (updateCase_ == UpdateOneofCase.GameModeStateChange) hash ^= GameModeStateChange.GetHashCode();
        if (updateCase_ == UpdateOneofCase.VirusVaultInvalidated) hash ^= VirusVaultInvalidated.GetHashCode();
        if (updateCase_ == UpdateOneofCase.UiStateUpdated) hash ^= UiStateUpdated.GetHashCode();
        if (updateCase_ == UpdateOneofCase.UserPreferencesUpdated) hash ^= UserPreferencesUpdated.GetHashCode();
        if (updateCase_ == UpdateOneofCase.DataBreachScanResult) hash ^= DataBreachScanResult.GetHashCode();
        if (updateCase_ == UpdateOneofCase.ApplicationUpdateBackground) hash ^= ApplicationUpdateBackground.GetHashCode();
        if (updateCase_ == UpdateOneofCase.VpnInstallProgressChanged) hash ^= VpnInstallProgressChanged.GetHashCode();
        // The case number is always folded in, even for None (0, which changes nothing). Equal
        // member values held under different cases, such as two Empty members, therefore still
        // hash apart by their case numbers.
        hash ^= (int) updateCase_;
        // Unknown fields count toward the hash only when present, which matches Equals treating a
        // null set as equal only to another null set.
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override string ToString() {
        // Gives the runtime's diagnostic JSON rendering. DebuggerDisplay uses it as well.
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void WriteTo(pb::CodedOutputStream output) {
        // WriteRawMessage passes control to InternalWriteTo below through the IBufferMessage
        // interface, so all encoding logic lives in one place.
        output.WriteRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        // Each member block writes its precomputed tag and then the length-prefixed body. Since
        // updateCase_ holds one value, at most one block writes. A message with nothing set and no
        // unknown fields writes zero bytes.
        if (updateCase_ == UpdateOneofCase.Connected) {
          // Tag 10 is field 1 with wire type 2, so a Connected holding an Empty with no fields
          // encodes as the two bytes 10, 0.
          output.WriteRawTag(10);
          output.WriteMessage(Connected);
        }
        if (updateCase_ == UpdateOneofCase.NewInboxMessages) {
          output.WriteRawTag(18);
          output.WriteMessage(NewInboxMessages);
        }
        if (updateCase_ == UpdateOneofCase.RefreshInboxBadgeCount) {
          output.WriteRawTag(26);
          output.WriteMessage(RefreshInboxBadgeCount);
        }
        if (updateCase_ == UpdateOneofCase.Notification) {
          output.WriteRawTag(34);
          output.WriteMessage(Notification);
        }
        if (updateCase_ == UpdateOneofCase.FilesBlocked) {
          output.WriteRawTag(42);
          output.WriteMessage(FilesBlocked);
        }
        if (updateCase_ == UpdateOneofCase.UrlBlocked) {
          output.WriteRawTag(50);
          output.WriteMessage(UrlBlocked);
        }
        if (updateCase_ == UpdateOneofCase.LoginOrSignup) {
          output.WriteRawTag(58);
          output.WriteMessage(LoginOrSignup);
        }
        if (updateCase_ == UpdateOneofCase.LoggedOut) {
          output.WriteRawTag(66);
          output.WriteMessage(LoggedOut);
        }
        if (updateCase_ == UpdateOneofCase.AccountDataUpdated) {
          output.WriteRawTag(74);
          output.WriteMessage(AccountDataUpdated);
        }
        if (updateCase_ == UpdateOneofCase.HeartBeat) {
          output.WriteRawTag(82);
          output.WriteMessage(HeartBeat);
        }
        if (updateCase_ == UpdateOneofCase.ScheduledScanDue) {
          output.WriteRawTag(90);
          output.WriteMessage(ScheduledScanDue);
        }
        if (updateCase_ == UpdateOneofCase.ScheduledScanTargetChanged) {
          output.WriteRawTag(98);
          output.WriteMessage(ScheduledScanTargetChanged);
        }
        if (updateCase_ == UpdateOneofCase.NewLanguage) {
          output.WriteRawTag(106);
          output.WriteMessage(NewLanguage);
        }
        if (HasNewTheme) {
          // Tag 112 is field 14 with wire type 0. The enum goes out as its integer value in varint
          // form, not as a length-delimited body.
          output.WriteRawTag(112);
          output.WriteEnum((int) NewTheme);
        }
        if (updateCase_ == UpdateOneofCase.VpnComponentInstalled) {
          // Tag 122 for field 15 still fits one byte because it is below 128.
          output.WriteRawTag(122);
          output.WriteMessage(VpnComponentInstalled);
        }
        if (updateCase_ == UpdateOneofCase.VpnServerList) {
          // Field 16 yields tag 130. As a varint that is the low seven bits (2) with the
          // continuation bit set, giving byte 130, followed by the remaining 1. That produces the
          // pair 130, 1.
          output.WriteRawTag(130, 1);
          output.WriteMessage(VpnServerList);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusEnableState) {
          // Each later field adds 8 to the first tag byte while the second stays 1: field 17 is
          // 138, 1, and field 31 ends at 250, 1.
          output.WriteRawTag(138, 1);
          output.WriteMessage(AntivirusEnableState);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusVersionInfo) {
          output.WriteRawTag(146, 1);
          output.WriteMessage(AntivirusVersionInfo);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusScanOverview) {
          output.WriteRawTag(154, 1);
          output.WriteMessage(AntivirusScanOverview);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusFullState) {
          output.WriteRawTag(162, 1);
          output.WriteMessage(AntivirusFullState);
        }
        if (updateCase_ == UpdateOneofCase.AutoAppUpdateStarted) {
          output.WriteRawTag(170, 1);
          output.WriteMessage(AutoAppUpdateStarted);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusBroken) {
          output.WriteRawTag(178, 1);
          output.WriteMessage(AntivirusBroken);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusRepaired) {
          output.WriteRawTag(186, 1);
          output.WriteMessage(AntivirusRepaired);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusRepairedRebootNeeded) {
          output.WriteRawTag(194, 1);
          output.WriteMessage(AntivirusRepairedRebootNeeded);
        }
        if (updateCase_ == UpdateOneofCase.GameModeStateChange) {
          output.WriteRawTag(202, 1);
          output.WriteMessage(GameModeStateChange);
        }
        if (updateCase_ == UpdateOneofCase.VirusVaultInvalidated) {
          output.WriteRawTag(210, 1);
          output.WriteMessage(VirusVaultInvalidated);
        }
        if (updateCase_ == UpdateOneofCase.UiStateUpdated) {
          output.WriteRawTag(218, 1);
          output.WriteMessage(UiStateUpdated);
        }
        if (updateCase_ == UpdateOneofCase.UserPreferencesUpdated) {
          output.WriteRawTag(226, 1);
          output.WriteMessage(UserPreferencesUpdated);
        }
        if (updateCase_ == UpdateOneofCase.DataBreachScanResult) {
          output.WriteRawTag(234, 1);
          output.WriteMessage(DataBreachScanResult);
        }
        if (updateCase_ == UpdateOneofCase.ApplicationUpdateBackground) {
          output.WriteRawTag(242, 1);
          output.WriteMessage(ApplicationUpdateBackground);
        }
        if (updateCase_ == UpdateOneofCase.VpnInstallProgressChanged) {
          output.WriteRawTag(250, 1);
          output.WriteMessage(VpnInstallProgressChanged);
        }
        // Unknown fields are written after the known member, so anything read under an
        // unrecognized tag is sent on unchanged.
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        // The total must equal exactly the bytes InternalWriteTo produces, because the runtime
        // uses it for length prefixes and buffer sizing. Any change to one method needs the
        // matching change in the other.
        int size = 0;
        if (updateCase_ == UpdateOneofCase.Connected) {
          // The 1 is the single tag byte. ComputeMessageSize adds the body length together with
          // its varint length prefix, so an Empty with no fields costs 1 + 1 = 2 bytes.
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(Connected);
        }
        if (updateCase_ == UpdateOneofCase.NewInboxMessages) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(NewInboxMessages);
        }
        if (updateCase_ == UpdateOneofCase.RefreshInboxBadgeCount) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(RefreshInboxBadgeCount);
        }
        if (updateCase_ == UpdateOneofCase.Notification) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(Notification);
        }
        if (updateCase_ == UpdateOneofCase.FilesBlocked) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(FilesBlocked);
        }
        if (updateCase_ == UpdateOneofCase.UrlBlocked) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(UrlBlocked);
        }
        if (updateCase_ == UpdateOneofCase.LoginOrSignup) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoginOrSignup);
        }
        if (updateCase_ == UpdateOneofCase.LoggedOut) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoggedOut);
        }
        if (updateCase_ == UpdateOneofCase.AccountDataUpdated) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(AccountDataUpdated);
        }
        if (updateCase_ == UpdateOneofCase.HeartBeat) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(HeartBeat);
        }
        if (updateCase_ == UpdateOneofCase.ScheduledScanDue) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(ScheduledScanDue);
        }
        if (updateCase_ == UpdateOneofCase.ScheduledScanTargetChanged) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(ScheduledScanTargetChanged);
        }
        if (updateCase_ == UpdateOneofCase.NewLanguage) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(NewLanguage);
        }
        if (HasNewTheme) {
          // The enum has no length prefix, so its size is the tag byte plus the varint size of its
          // integer value.
          size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) NewTheme);
        }
        if (updateCase_ == UpdateOneofCase.VpnComponentInstalled) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(VpnComponentInstalled);
        }
        if (updateCase_ == UpdateOneofCase.VpnServerList) {
          // From field 16 on the constant becomes 2 to match the two tag bytes written above, for
          // example 130, 1.
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(VpnServerList);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusEnableState) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusEnableState);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusVersionInfo) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusVersionInfo);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusScanOverview) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusScanOverview);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusFullState) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusFullState);
        }
        if (updateCase_ == UpdateOneofCase.AutoAppUpdateStarted) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AutoAppUpdateStarted);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusBroken) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusBroken);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusRepaired) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusRepaired);
        }
        if (updateCase_ == UpdateOneofCase.AntivirusRepairedRebootNeeded) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(AntivirusRepairedRebootNeeded);
        }
        if (updateCase_ == UpdateOneofCase.GameModeStateChange) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(GameModeStateChange);
        }
        if (updateCase_ == UpdateOneofCase.VirusVaultInvalidated) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(VirusVaultInvalidated);
        }
        if (updateCase_ == UpdateOneofCase.UiStateUpdated) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(UiStateUpdated);
        }
        if (updateCase_ == UpdateOneofCase.UserPreferencesUpdated) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserPreferencesUpdated);
        }
        if (updateCase_ == UpdateOneofCase.DataBreachScanResult) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(DataBreachScanResult);
        }
        if (updateCase_ == UpdateOneofCase.ApplicationUpdateBackground) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(ApplicationUpdateBackground);
        }
        if (updateCase_ == UpdateOneofCase.VpnInstallProgressChanged) {
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(VpnInstallProgressChanged);
        }
        if (_unknownFields != null) {
          // Unknown fields report their own encoded size, which is added only when the set exists.
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(SubscribeResponse other) {
        // Merging from null leaves this message unchanged.
        if (other == null) {
          return;
        }
        // Only the other message's active member is merged. If its case is None, no branch runs
        // and only the unknown fields below are merged.
        switch (other.UpdateCase) {
          case UpdateOneofCase.Connected:
            // The getter returns null when this message holds a different member or nothing, so a
            // fresh Empty is created and assigned, which sets the case. For example, merging a
            // Connected message into one holding HeartBeat replaces HeartBeat with Connected.
            if (Connected == null) {
              Connected = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            // When both messages already hold Connected, the merge goes into this message's
            // existing instance in place rather than replacing it.
            Connected.MergeFrom(other.Connected);
            break;
          case UpdateOneofCase.NewInboxMessages:
            // The same replace-or-merge rule applies. A differing case in this message is
            // discarded, and an existing InboxResponse is merged into field by field.
            if (NewInboxMessages == null) {
              NewInboxMessages = new global::Ipc.Protos.SSApp.InboxResponse();
            }
            NewInboxMessages.MergeFrom(other.NewInboxMessages);
            break;
          case UpdateOneofCase.RefreshInboxBadgeCount:
            if (RefreshInboxBadgeCount == null) {
              RefreshInboxBadgeCount = new global::Ipc.Protos.Inbox.GetMessagesOverviewResponse();
            }
            RefreshInboxBadgeCount.MergeFrom(other.RefreshInboxBadgeCount);
            break;
          case UpdateOneofCase.Notification:
            if (Notification == null) {
              Notification = new global::Ipc.Protos.SSApp.ToastNotification();
            }
            Notification.MergeFrom(other.Notification);
            break;
          case UpdateOneofCase.FilesBlocked:
            if (FilesBlocked == null) {
              FilesBlocked = new global::Ipc.Protos.SSApp.DetectedFiles();
            }
            FilesBlocked.MergeFrom(other.FilesBlocked);
            break;
          case UpdateOneofCase.UrlBlocked:
            if (UrlBlocked == null) {
              UrlBlocked = new global::Ipc.Protos.SSApp.DetectedUrl();
            }
            UrlBlocked.MergeFrom(other.UrlBlocked);
            break;
          case UpdateOneofCase.LoginOrSignup:
            if (LoginOrSignup == null) {
              LoginOrSignup = new global::Ipc.Protos.SSApp.LoginSignupResponse();
            }
            LoginOrSignup.MergeFrom(other.LoginOrSignup);
            break;
          case UpdateOneofCase.LoggedOut:
            if (LoggedOut == null) {
              LoggedOut = new global::Ipc.Protos.SSApp.LogoutResponse();
            }
            LoggedOut.MergeFrom(other.LoggedOut);
            break;
          case UpdateOneofCase.AccountDataUpdated:
            if (AccountDataUpdated == null) {
              AccountDataUpdated = new global::Ipc.Protos.SSApp.AccountUpdate();
            }
            AccountDataUpdated.MergeFrom(other.AccountDataUpdated);
            break;
          case UpdateOneofCase.HeartBeat:
            if (HeartBeat == null) {
              HeartBeat = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            HeartBeat.MergeFrom(other.HeartBeat);
            break;
          case UpdateOneofCase.ScheduledScanDue:
            if (ScheduledScanDue == null) {
              ScheduledScanDue = new global::Ipc.Protos.SSApp.ScheduledScanDue();
            }
            ScheduledScanDue.MergeFrom(other.ScheduledScanDue);
            break;
          case UpdateOneofCase.ScheduledScanTargetChanged:
            if (ScheduledScanTargetChanged == null) {
              ScheduledScanTargetChanged = new global::Ipc.Protos.SSApp.ScheduledScanTarget();
            }
            ScheduledScanTargetChanged.MergeFrom(other.ScheduledScanTargetChanged);
            break;
          case UpdateOneofCase.NewLanguage:
            if (NewLanguage == null) {
              NewLanguage = new global::Ipc.Protos.SSApp.CurrentLanguage();
            }
            NewLanguage.MergeFrom(other.NewLanguage);
            break;
          case UpdateOneofCase.NewTheme:
            // The enum has nothing to merge into, so the other message's theme simply overwrites
            // this one and makes NewTheme the active case.
            NewTheme = other.NewTheme;
            break;
          case UpdateOneofCase.VpnComponentInstalled:
            if (VpnComponentInstalled == null) {
              VpnComponentInstalled = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            VpnComponentInstalled.MergeFrom(other.VpnComponentInstalled);
            break;
          case UpdateOneofCase.VpnServerList:
            // Covers the first two-byte-tag member. Merge behaviour does not depend on tag width,
            // so the pattern is the same as for the single-byte fields.
            if (VpnServerList == null) {
              VpnServerList = new global::Ipc.Protos.Vpn.CurrentServerListResponse();
            }
            VpnServerList.MergeFrom(other.VpnServerList);
            break;
          case UpdateOneofCase.AntivirusEnableState:
            if (AntivirusEnableState == null) {
              AntivirusEnableState = new global::Ipc.Protos.Antivirus.AntivirusEnableState();
            }
            AntivirusEnableState.MergeFrom(other.AntivirusEnableState);
            break;
          case UpdateOneofCase.AntivirusVersionInfo:
            if (AntivirusVersionInfo == null) {
              AntivirusVersionInfo = new global::Ipc.Protos.Antivirus.AntivirusVersionInfo();
            }
            AntivirusVersionInfo.MergeFrom(other.AntivirusVersionInfo);
            break;
          case UpdateOneofCase.AntivirusScanOverview:
            if (AntivirusScanOverview == null) {
              AntivirusScanOverview = new global::Ipc.Protos.Antivirus.AntivirusScanOverview();
            }
            AntivirusScanOverview.MergeFrom(other.AntivirusScanOverview);
            break;
          case UpdateOneofCase.AntivirusFullState:
            if (AntivirusFullState == null) {
              AntivirusFullState = new global::Ipc.Protos.Antivirus.AntivirusFullState();
            }
            AntivirusFullState.MergeFrom(other.AntivirusFullState);
            break;
          case UpdateOneofCase.AutoAppUpdateStarted:
            if (AutoAppUpdateStarted == null) {
              AutoAppUpdateStarted = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            AutoAppUpdateStarted.MergeFrom(other.AutoAppUpdateStarted);
            break;
          case UpdateOneofCase.AntivirusBroken:
            if (AntivirusBroken == null) {
              AntivirusBroken = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            AntivirusBroken.MergeFrom(other.AntivirusBroken);
            break;
          case UpdateOneofCase.AntivirusRepaired:
            if (AntivirusRepaired == null) {
              AntivirusRepaired = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            AntivirusRepaired.MergeFrom(other.AntivirusRepaired);
            break;
          case UpdateOneofCase.AntivirusRepairedRebootNeeded:
            if (AntivirusRepairedRebootNeeded == null) {
              AntivirusRepairedRebootNeeded = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            AntivirusRepairedRebootNeeded.MergeFrom(other.AntivirusRepairedRebootNeeded);
            break;
          case UpdateOneofCase.GameModeStateChange:
            if (GameModeStateChange == null) {
              GameModeStateChange = new global::Ipc.Protos.SSApp.GameModeStateChange();
            }
            GameModeStateChange.MergeFrom(other.GameModeStateChange);
            break;
          case UpdateOneofCase.VirusVaultInvalidated:
            if (VirusVaultInvalidated == null) {
              VirusVaultInvalidated = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            VirusVaultInvalidated.MergeFrom(other.VirusVaultInvalidated);
            break;
          case UpdateOneofCase.UiStateUpdated:
            if (UiStateUpdated == null) {
              UiStateUpdated = new global::Ipc.Protos.SSApp.UIState();
            }
            UiStateUpdated.MergeFrom(other.UiStateUpdated);
            break;
          case UpdateOneofCase.UserPreferencesUpdated:
            if (UserPreferencesUpdated == null) {
              UserPreferencesUpdated = new global::Ipc.Protos.SSApp.UserPreferences();
            }
            UserPreferencesUpdated.MergeFrom(other.UserPreferencesUpdated);
            break;
          case UpdateOneofCase.DataBreachScanResult:
            if (DataBreachScanResult == null) {
              DataBreachScanResult = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            DataBreachScanResult.MergeFrom(other.DataBreachScanResult);
            break;
          case UpdateOneofCase.ApplicationUpdateBackground:
            if (ApplicationUpdateBackground == null) {
              ApplicationUpdateBackground = new global::Google.Protobuf.WellKnownTypes.Empty();
            }
            ApplicationUpdateBackground.MergeFrom(other.ApplicationUpdateBackground);
            break;
          case UpdateOneofCase.VpnInstallProgressChanged:
            if (VpnInstallProgressChanged == null) {
              VpnInstallProgressChanged = new global::Ipc.Protos.SSApp.VpnClientInstallProgressResponse();
            }
            VpnInstallProgressChanged.MergeFrom(other.VpnInstallProgressChanged);
            break;
        }

        // Unknown fields from both sides are combined; the static MergeFrom copes with either side
        // being null.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        // Decoding is appended to the current contents rather than starting from empty.
        // ReadRawMessage passes control to InternalMergeFrom below.
        input.ReadRawMessage(this);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
        // loop. Every nonzero tag is either handled by one case or stored as unknown.
        while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          // The switch matches whole tags, field number and wire type together. So field 1
          // arriving as a varint has tag 8, not 10, and falls to default to be kept as unknown.
          switch(tag) {
            default: {
              // Any unrecognized tag, including a known field number with an unexpected wire type,
              // is read and appended to the unknown set rather than dropped.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            }
            case 10: {
              // A new builder is used for each occurrence. If Connected is already active, its
              // contents are merged in first, so repeated occurrences of the same field
              // accumulate.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.Connected) {
                subBuilder.MergeFrom(Connected);
              }
              // ReadMessage reads the length prefix and then decodes exactly that many bytes into
              // the builder.
              input.ReadMessage(subBuilder);
              // Assigning through the setter makes Connected the active case. When several
              // different oneof fields appear in one input, the last one read wins.
              Connected = subBuilder;
              break;
            }
            case 18: {
              // Tag 18 is field 2. The same builder pattern applies: merge the existing member if
              // it is active, read, then assign, which drops any other member.
              global::Ipc.Protos.SSApp.InboxResponse subBuilder = new global::Ipc.Protos.SSApp.InboxResponse();
              if (updateCase_ == UpdateOneofCase.NewInboxMessages) {
                subBuilder.MergeFrom(NewInboxMessages);
              }
              input.ReadMessage(subBuilder);
              NewInboxMessages = subBuilder;
              break;
            }
            case 26: {
              // Tag 26 is field 3. Decoding into a new builder leaves the previously assigned
              // object untouched, and the assignment then swaps in the builder.
              global::Ipc.Protos.Inbox.GetMessagesOverviewResponse subBuilder = new global::Ipc.Protos.Inbox.GetMessagesOverviewResponse();
              if (updateCase_ == UpdateOneofCase.RefreshInboxBadgeCount) {
                subBuilder.MergeFrom(RefreshInboxBadgeCount);
              }
              input.ReadMessage(subBuilder);
              RefreshInboxBadgeCount = subBuilder;
              break;
            }
            case 34: {
              // Tag 34 is field 4. A second Notification in the same input merges onto the first,
              // because the case is already Notification.
              global::Ipc.Protos.SSApp.ToastNotification subBuilder = new global::Ipc.Protos.SSApp.ToastNotification();
              if (updateCase_ == UpdateOneofCase.Notification) {
                subBuilder.MergeFrom(Notification);
              }
              input.ReadMessage(subBuilder);
              Notification = subBuilder;
              break;
            }
            case 42: {
              // Tag 42 is field 5. Decodes a DetectedFiles and makes FilesBlocked the active
              // member.
              global::Ipc.Protos.SSApp.DetectedFiles subBuilder = new global::Ipc.Protos.SSApp.DetectedFiles();
              if (updateCase_ == UpdateOneofCase.FilesBlocked) {
                subBuilder.MergeFrom(FilesBlocked);
              }
              input.ReadMessage(subBuilder);
              FilesBlocked = subBuilder;
              break;
            }
            case 50: {
              // Tag 50 is field 6. Decodes a DetectedUrl and makes UrlBlocked the active member.
              global::Ipc.Protos.SSApp.DetectedUrl subBuilder = new global::Ipc.Protos.SSApp.DetectedUrl();
              if (updateCase_ == UpdateOneofCase.UrlBlocked) {
                subBuilder.MergeFrom(UrlBlocked);
              }
              input.ReadMessage(subBuilder);
              UrlBlocked = subBuilder;
              break;
            }
            case 58: {
              // Tag 58 is field 7. If, say, FilesBlocked was active before this tag, it is dropped
              // when LoginOrSignup is assigned.
              global::Ipc.Protos.SSApp.LoginSignupResponse subBuilder = new global::Ipc.Protos.SSApp.LoginSignupResponse();
              if (updateCase_ == UpdateOneofCase.LoginOrSignup) {
                subBuilder.MergeFrom(LoginOrSignup);
              }
              input.ReadMessage(subBuilder);
              LoginOrSignup = subBuilder;
              break;
            }
            case 66: {
              // Tag 66 is field 8. Decodes a LogoutResponse under the LoggedOut case.
              global::Ipc.Protos.SSApp.LogoutResponse subBuilder = new global::Ipc.Protos.SSApp.LogoutResponse();
              if (updateCase_ == UpdateOneofCase.LoggedOut) {
                subBuilder.MergeFrom(LoggedOut);
              }
              input.ReadMessage(subBuilder);
              LoggedOut = subBuilder;
              break;
            }
            case 74: {
              // Tag 74 is field 9. Decodes an AccountUpdate under the AccountDataUpdated case.
              global::Ipc.Protos.SSApp.AccountUpdate subBuilder = new global::Ipc.Protos.SSApp.AccountUpdate();
              if (updateCase_ == UpdateOneofCase.AccountDataUpdated) {
                subBuilder.MergeFrom(AccountDataUpdated);
              }
              input.ReadMessage(subBuilder);
              AccountDataUpdated = subBuilder;
              break;
            }
            case 82: {
              // Tag 82 is field 10. Merging into an Empty has no fields to combine, so this branch
              // in effect only marks HeartBeat as present.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.HeartBeat) {
                subBuilder.MergeFrom(HeartBeat);
              }
              input.ReadMessage(subBuilder);
              HeartBeat = subBuilder;
              break;
            }
            case 90: {
              // Tag 90 is field 11. Decodes a ScheduledScanDue message under the case of the same
              // name.
              global::Ipc.Protos.SSApp.ScheduledScanDue subBuilder = new global::Ipc.Protos.SSApp.ScheduledScanDue();
              if (updateCase_ == UpdateOneofCase.ScheduledScanDue) {
                subBuilder.MergeFrom(ScheduledScanDue);
              }
              input.ReadMessage(subBuilder);
              ScheduledScanDue = subBuilder;
              break;
            }
            case 98: {
              // Tag 98 is field 12. Decodes a ScheduledScanTarget under the
              // ScheduledScanTargetChanged case.
              global::Ipc.Protos.SSApp.ScheduledScanTarget subBuilder = new global::Ipc.Protos.SSApp.ScheduledScanTarget();
              if (updateCase_ == UpdateOneofCase.ScheduledScanTargetChanged) {
                subBuilder.MergeFrom(ScheduledScanTargetChanged);
              }
              input.ReadMessage(subBuilder);
              ScheduledScanTargetChanged = subBuilder;
              break;
            }
            case 106: {
              // Tag 106 is field 13. Decodes a CurrentLanguage under the NewLanguage case.
              global::Ipc.Protos.SSApp.CurrentLanguage subBuilder = new global::Ipc.Protos.SSApp.CurrentLanguage();
              if (updateCase_ == UpdateOneofCase.NewLanguage) {
                subBuilder.MergeFrom(NewLanguage);
              }
              input.ReadMessage(subBuilder);
              NewLanguage = subBuilder;
              break;
            }
            case 112: {
              // The enum is read as its raw integer and boxed into update_, with no check that the
              // number belongs to UITheme. A later tag 112 overwrites it rather than merging, and
              // the NewTheme getter's cast turns the stored number back into UITheme.
              update_ = input.ReadEnum();
              updateCase_ = UpdateOneofCase.NewTheme;
              break;
            }
            case 122: {
              // Tag 122 is field 15, the last single-byte tag handled here.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.VpnComponentInstalled) {
                subBuilder.MergeFrom(VpnComponentInstalled);
              }
              input.ReadMessage(subBuilder);
              VpnComponentInstalled = subBuilder;
              break;
            }
            case 130: {
              // ReadTag decodes the varint bytes 130, 1 as 2 + 1*128 = 130, so this case matches
              // the two-byte tag that InternalWriteTo emits for field 16.
              global::Ipc.Protos.Vpn.CurrentServerListResponse subBuilder = new global::Ipc.Protos.Vpn.CurrentServerListResponse();
              if (updateCase_ == UpdateOneofCase.VpnServerList) {
                subBuilder.MergeFrom(VpnServerList);
              }
              input.ReadMessage(subBuilder);
              VpnServerList = subBuilder;
              break;
            }
            case 138: {
              // Tag 138 comes from the bytes 138, 1 and is field 17 with wire type 2.
              global::Ipc.Protos.Antivirus.AntivirusEnableState subBuilder = new global::Ipc.Protos.Antivirus.AntivirusEnableState();
              if (updateCase_ == UpdateOneofCase.AntivirusEnableState) {
                subBuilder.MergeFrom(AntivirusEnableState);
              }
              input.ReadMessage(subBuilder);
              AntivirusEnableState = subBuilder;
              break;
            }
            case 146: {
              // Tag 146 is field 18. Decodes an AntivirusVersionInfo under its own case.
              global::Ipc.Protos.Antivirus.AntivirusVersionInfo subBuilder = new global::Ipc.Protos.Antivirus.AntivirusVersionInfo();
              if (updateCase_ == UpdateOneofCase.AntivirusVersionInfo) {
                subBuilder.MergeFrom(AntivirusVersionInfo);
              }
              input.ReadMessage(subBuilder);
              AntivirusVersionInfo = subBuilder;
              break;
            }
            case 154: {
              // Tag 154 is field 19. Decodes an AntivirusScanOverview under its own case.
              global::Ipc.Protos.Antivirus.AntivirusScanOverview subBuilder = new global::Ipc.Protos.Antivirus.AntivirusScanOverview();
              if (updateCase_ == UpdateOneofCase.AntivirusScanOverview) {
                subBuilder.MergeFrom(AntivirusScanOverview);
              }
              input.ReadMessage(subBuilder);
              AntivirusScanOverview = subBuilder;
              break;
            }
            case 162: {
              // Tag 162 is field 20. Decodes an AntivirusFullState, merging into the current one
              // when that case is already active.
              global::Ipc.Protos.Antivirus.AntivirusFullState subBuilder = new global::Ipc.Protos.Antivirus.AntivirusFullState();
              if (updateCase_ == UpdateOneofCase.AntivirusFullState) {
                subBuilder.MergeFrom(AntivirusFullState);
              }
              input.ReadMessage(subBuilder);
              AntivirusFullState = subBuilder;
              break;
            }
            case 170: {
              // Tag 170 is field 21, an Empty whose presence alone selects AutoAppUpdateStarted.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.AutoAppUpdateStarted) {
                subBuilder.MergeFrom(AutoAppUpdateStarted);
              }
              input.ReadMessage(subBuilder);
              AutoAppUpdateStarted = subBuilder;
              break;
            }
            case 178: {
              // Tag 178 is field 22, an Empty whose presence selects AntivirusBroken.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.AntivirusBroken) {
                subBuilder.MergeFrom(AntivirusBroken);
              }
              input.ReadMessage(subBuilder);
              AntivirusBroken = subBuilder;
              break;
            }
            case 186: {
              // Tag 186 is field 23, an Empty whose presence selects AntivirusRepaired.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.AntivirusRepaired) {
                subBuilder.MergeFrom(AntivirusRepaired);
              }
              input.ReadMessage(subBuilder);
              AntivirusRepaired = subBuilder;
              break;
            }
            case 194: {
              // Tag 194 is field 24, an Empty whose presence selects
              // AntivirusRepairedRebootNeeded.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.AntivirusRepairedRebootNeeded) {
                subBuilder.MergeFrom(AntivirusRepairedRebootNeeded);
              }
              input.ReadMessage(subBuilder);
              AntivirusRepairedRebootNeeded = subBuilder;
              break;
            }
            case 202: {
              // Tag 202 is field 25. Decodes a GameModeStateChange under its own case.
              global::Ipc.Protos.SSApp.GameModeStateChange subBuilder = new global::Ipc.Protos.SSApp.GameModeStateChange();
              if (updateCase_ == UpdateOneofCase.GameModeStateChange) {
                subBuilder.MergeFrom(GameModeStateChange);
              }
              input.ReadMessage(subBuilder);
              GameModeStateChange = subBuilder;
              break;
            }
            case 210: {
              // Tag 210 is field 26, an Empty whose presence selects VirusVaultInvalidated.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.VirusVaultInvalidated) {
                subBuilder.MergeFrom(VirusVaultInvalidated);
              }
              input.ReadMessage(subBuilder);
              VirusVaultInvalidated = subBuilder;
              break;
            }
            case 218: {
              // Tag 218 is field 27. Decodes a UIState under the UiStateUpdated case.
              global::Ipc.Protos.SSApp.UIState subBuilder = new global::Ipc.Protos.SSApp.UIState();
              if (updateCase_ == UpdateOneofCase.UiStateUpdated) {
                subBuilder.MergeFrom(UiStateUpdated);
              }
              input.ReadMessage(subBuilder);
              UiStateUpdated = subBuilder;
              break;
            }
            case 226: {
              // Tag 226 is field 28. Decodes a UserPreferences message under the
              // UserPreferencesUpdated case.
              global::Ipc.Protos.SSApp.UserPreferences subBuilder = new global::Ipc.Protos.SSApp.UserPreferences();
              if (updateCase_ == UpdateOneofCase.UserPreferencesUpdated) {
                subBuilder.MergeFrom(UserPreferencesUpdated);
              }
              input.ReadMessage(subBuilder);
              UserPreferencesUpdated = subBuilder;
              break;
            }
            case 234: {
              // Tag 234 is field 29, decoded into an Empty like the other presence-only members.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.DataBreachScanResult) {
                subBuilder.MergeFrom(DataBreachScanResult);
              }
              input.ReadMessage(subBuilder);
              DataBreachScanResult = subBuilder;
              break;
            }
            case 242: {
              // Tag 242 is field 30, an Empty whose presence selects ApplicationUpdateBackground.
              global::Google.Protobuf.WellKnownTypes.Empty subBuilder = new global::Google.Protobuf.WellKnownTypes.Empty();
              if (updateCase_ == UpdateOneofCase.ApplicationUpdateBackground) {
                subBuilder.MergeFrom(ApplicationUpdateBackground);
              }
              input.ReadMessage(subBuilder);
              ApplicationUpdateBackground = subBuilder;
              break;
            }
            case 250: {
              // Tag 250 is field 31, the highest known field. Any tag above this, such as 258 for
              // a field 32 (bytes 130, 2), goes to the default branch and is kept as unknown.
              global::Ipc.Protos.SSApp.VpnClientInstallProgressResponse subBuilder = new global::Ipc.Protos.SSApp.VpnClientInstallProgressResponse();
              if (updateCase_ == UpdateOneofCase.VpnInstallProgressChanged) {
                subBuilder.MergeFrom(VpnInstallProgressChanged);
              }
              input.ReadMessage(subBuilder);
              VpnInstallProgressChanged = subBuilder;
              break;
            }
          }
        }
      }

    }

  #endregion

}

#endregion Designer generated code
