/*
 * Holds the schema descriptor for a set of event messages and defines Event, the message that
 * carries one of them. A static constructor decodes the embedded schema once and ties each message
 * in it to its CLR type and parser. Event holds an optional Timestamp plus a payload oneof of 31
 * kinds, kept in two fields, payload_ and payloadCase_, which each payload setter, ClearPayload
 * and the parser update together. Bytes enter through MergeFrom and InternalMergeFrom, which
 * dispatch on wire tags, and leave through WriteTo and InternalWriteTo, whose byte count
 * CalculateSize must match. Clone, the copy constructor and MergeFrom(Event) copy or combine whole
 * messages.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  /// <summary>Holder for reflection information generated from Events.proto</summary>
  public static partial class EventsReflection {

    #region Descriptor
    /// <summary>File descriptor for Events.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field set by the static constructor. The runtime runs that constructor before
      // this getter is first used, so readers such as Event.Descriptor always see a built
      // descriptor; if building it failed, each access raises a type initialization error instead
      // of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Written exactly once, in the static constructor below, and only read afterwards;
    /// Event.Descriptor and the service descriptor both pick their entries out of it by position.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs on first access to this class. It decodes the schema bytes, resolves the types they
    /// refer to through the dependency descriptors, and binds each message of the schema to a CLR
    /// type and parser. The type info array pairs with the schema's messages by position, and
    /// Event.Descriptor relies on Event being entry 0, so the array has to follow the order in
    /// which the schema declares its messages.
    /// </summary>
    static EventsReflection() {
      // The pieces are joined and Base64-decoded into the serialized schema. They form valid data
      // only as a whole, so a single piece cannot be edited on its own without breaking the bytes
      // the descriptor is built from.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNldmVudHMvZXZlbnRzLnByb3RvEgx0b3Jyb3Jlbi5zZGsaCmRhdGEucHJv",
            "dG8aG2dvb2dsZS9wcm90b2J1Zi9lbXB0eS5wcm90bxofZ29vZ2xlL3Byb3Rv",
            "YnVmL3RpbWVzdGFtcC5wcm90byKMEgoFRXZlbnQSLQoJdGltZXN0YW1wGAEg",
            "ASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBI6Cg5zdGF0dXNfY2hh",
            "bmdlZBgCIAEoCzIgLnRvcnJvcmVuLnNkay5FdmVudFN0YXR1c0NoYW5nZWRI",
            "ABJCChJkb21haW5fYmxhY2tsaXN0ZWQYAyABKAsyJC50b3Jyb3Jlbi5zZGsu",
            "RXZlbnREb21haW5CbGFja2xpc3RlZEgAEjgKDWZpbGVfZGV0ZWN0ZWQYBCAB",
            "KAsyHy50b3Jyb3Jlbi5zZGsuRXZlbnRGaWxlRGV0ZWN0ZWRIABJQChp3ZWJf",
            "Y29udGVudF9jYXRlZ29yeV9tYXRjaBgFIAEoCzIqLnRvcnJvcmVuLnNkay5F",
            "dmVudFdlYkNvbnRlbnRDYXRlZ29yeU1hdGNoSAASRAoTaW52YWxpZF9jZXJ0",
            "aWZpY2F0ZRgGIAEoCzIlLnRvcnJvcmVuLnNkay5FdmVudEludmFsaWRDZXJ0",
            "aWZpY2F0ZUgAEkcKFXVwZGF0ZV9zdGF0dXNfY2hhbmdlZBgHIAEoCzImLnRv",
            "cnJvcmVuLnNkay5FdmVudFVwZGF0ZVN0YXR1c0NoYW5nZWRIABI8Cg91cGRh",
            "dGVfZmluaXNoZWQYCCABKAsyIS50b3Jyb3Jlbi5zZGsuRXZlbnRVcGRhdGVG",
            "aW5pc2hlZEgAEkMKE3NjYW5fc3RhdHVzX2NoYW5nZWQYCSABKAsyJC50b3Jy",
            "b3Jlbi5zZGsuRXZlbnRTY2FuU3RhdHVzQ2hhbmdlZEgAEkkKFnRvdGFsX2Zp",
            "bGVzX2NhbGN1bGF0ZWQYCiABKAsyJy50b3Jyb3Jlbi5zZGsuRXZlbnRUb3Rh",
            "bEZpbGVzQ2FsY3VsYXRlZEgAElQKHGN1cnJlbnRfc2Nhbm5lZF9maWxlX2No",
            "YW5nZWQYCyABKAsyLC50b3Jyb3Jlbi5zZGsuRXZlbnRDdXJyZW50U2Nhbm5l",
            "ZEZpbGVDaGFuZ2VkSAASQQoSZmlsZV9zY2FuX2ZpbmlzaGVkGAwgASgLMiMu",
            "dG9ycm9yZW4uc2RrLkV2ZW50RmlsZVNjYW5GaW5pc2hlZEgAEjgKDW1hbHdh",
            "cmVfZm91bmQYDSABKAsyHy50b3Jyb3Jlbi5zZGsuRXZlbnRNYWx3YXJlRm91",
            "bmRIABJGChRyZW1lZGlhdGlvbl9maW5pc2hlZBgOIAEoCzImLnRvcnJvcmVu",
            "LnNkay5FdmVudFJlbWVkaWF0aW9uRmluaXNoZWRIABJHChVzY2FuX3Nlc3Np",
            "b25fZmluaXNoZWQYDyABKAsyJi50b3Jyb3Jlbi5zZGsuRXZlbnRTY2FuU2Vz",
            "c2lvbkZpbmlzaGVkSAASYAoicmVhbHRpbWVfcHJvdGVjdGlvbl9zdGF0dXNf",
            "Y2hhbmdlZBgQIAEoCzIyLnRvcnJvcmVuLnNkay5FdmVudFJlYWxUaW1lUHJv",
            "dGVjdGlvblN0YXR1c0NoYW5nZWRIABI+ChBtYWx3YXJlX2RldGVjdGVkGBEg",
            "ASgLMiIudG9ycm9yZW4uc2RrLkV2ZW50TWFsd2FyZURldGVjdGVkSAASQwoT",
            "ZmlsZV9hY2Nlc3NfYmxvY2tlZBgSIAEoCzIkLnRvcnJvcmVuLnNkay5FdmVu",
            "dEZpbGVBY2Nlc3NCbG9ja2VkSAASVwodcmVhbHRpbWVfcmVtZWRpYXRpb25f",
            "ZmluaXNoZWQYEyABKAsyLi50b3Jyb3Jlbi5zZGsuRXZlbnRSZWFsVGltZVJl",
            "bWVkaWF0aW9uRmluaXNoZWRIABI4Cg1yZWJvb3RfbmVlZGVkGBQgASgLMh8u",
            "dG9ycm9yZW4uc2RrLkV2ZW50UmVib290TmVlZGVkSAASQgoSYmVoYXZpb3Jf",
            "ZGV0ZWN0aW9uGBUgASgLMiQudG9ycm9yZW4uc2RrLkV2ZW50QmVoYXZpb3JE",
            "ZXRlY3Rpb25IABI/ChFxdWlja19zY2FuX25lZWRlZBgWIAEoCzIiLnRvcnJv",
            "cmVuLnNkay5FdmVudFF1aWNrU2Nhbk5lZWRlZEgAEkcKFXF1YXJhbnRpbmVf",
            "aXRlbV9hZGRlZBgXIAEoCzImLnRvcnJvcmVuLnNkay5FdmVudFF1YXJhbnRp",
            "bmVJdGVtQWRkZWRIABJLChdxdWFyYW50aW5lX2l0ZW1fcmVtb3ZlZBgYIAEo",
            "CzIoLnRvcnJvcmVuLnNkay5FdmVudFF1YXJhbnRpbmVJdGVtUmVtb3ZlZEgA",
            "EjoKDndzY19yZWdpc3RlcmVkGBogASgLMiAudG9ycm9yZW4uc2RrLkV2ZW50",
            "V3NjUmVnaXN0ZXJlZEgAEksKG29uZGVtYW5kX3NjYW5wcm9ncmVzc19jb3Vu",
            "dBgbIAEoCzIkLnRvcnJvcmVuLnNkay5FdmVudFNjYW5Qcm9ncmVzc0NvdW50",
            "SAASUQoacmVhbHRpbWVfc2Nhbm5lZGZpbGVfY291bnQYHCABKAsyKy50b3Jy",
            "b3Jlbi5zZGsuRXZlbnRSZWFsVGltZVNjYW5uZWRGaWxlQ291bnRIABJdCiF0",
            "b3RhbF9maWxlc19jYWxjdWxhdGlvbl9jb21wbGV0ZWQYHSABKAsyMC50b3Jy",
            "b3Jlbi5zZGsuRXZlbnRUb3RhbEZpbGVzQ2FsY3VsYXRpb25GaW5pc2hlZEgA",
            "ElkKHnF1YXJhbnRpbmVfbWlncmF0aW9uX2NvbXBsZXRlZBgeIAEoCzIvLnRv",
            "cnJvcmVuLnNkay5FdmVudFF1YXJhbnRpbmVNaWdyYXRpb25Db21wbGV0ZWRI",
            "ABJXCh5leHRyYV9hdXRoX3VzZXJfc3RhdHVzX2NoYW5nZWQYHyABKAsyLS50",
            "b3Jyb3Jlbi5zZGsuRXZlbnRFeHRyYUF1dGhVc2VyU3RhdHVzQ2hhbmdlZEgA",
            "EkAKEWV4Y2x1c2lvbl91cGRhdGVkGCAgASgLMiMudG9ycm9yZW4uc2RrLkV2",
            "ZW50RXhjbHVzaW9uVXBkYXRlZEgAEjYKDHVwZGF0ZV9lcnJvchghIAEoCzIe",
            "LnRvcnJvcmVuLnNkay5FdmVudFVwZGF0ZUVycm9ySABCCQoHcGF5bG9hZCJE",
            "ChJFdmVudFN0YXR1c0NoYW5nZWQSLgoGc3RhdHVzGAEgASgOMh4udG9ycm9y",
            "ZW4uc2RrLlByb3RlY3Rpb25TdGF0dXMiTQoWRXZlbnREb21haW5CbGFja2xp",
            "c3RlZBIzCgRpbmZvGAEgASgLMiUudG9ycm9yZW4uc2RrLkluZm9PbkRvbWFp",
            "bkJsYWNrbGlzdGVkIkMKEUV2ZW50RmlsZURldGVjdGVkEi4KBGluZm8YASAB",
            "KAsyIC50b3Jyb3Jlbi5zZGsuSW5mb09uRmlsZURldGVjdGVkIlkKHEV2ZW50",
            "V2ViQ29udGVudENhdGVnb3J5TWF0Y2gSOQoEaW5mbxgBIAEoCzIrLnRvcnJv",
            "cmVuLnNkay5JbmZvT25XZWJDb250ZW50Q2F0ZWdvcnlNYXRjaCJPChdFdmVu",
            "dEludmFsaWRDZXJ0aWZpY2F0ZRI0CgRpbmZvGAEgASgLMiYudG9ycm9yZW4u",
            "c2RrLkluZm9PbkludmFsaWRDZXJ0aWZpY2F0ZSJJChhFdmVudFVwZGF0ZVN0",
            "YXR1c0NoYW5nZWQSLQoGc3RhdHVzGAEgASgLMh0udG9ycm9yZW4uc2RrLlVw",
            "ZGF0ZVN0YXR1c01zZyJBChNFdmVudFVwZGF0ZUZpbmlzaGVkEioKBnJlc3Vs",
            "dBgBIAEoDjIaLnRvcnJvcmVuLnNkay5VcGRhdGVSZXN1bHQiQgoWRXZlbnRT",
            "Y2FuU3RhdHVzQ2hhbmdlZBIoCgZzdGF0dXMYASABKA4yGC50b3Jyb3Jlbi5z",
            "ZGsuU2NhblN0YXR1cyIqChlFdmVudFRvdGFsRmlsZXNDYWxjdWxhdGVkEg0K",
            "BWNvdW50GAEgASgEIjMKIkV2ZW50VG90YWxGaWxlc0NhbGN1bGF0aW9uRmlu",
            "aXNoZWQSDQoFY291bnQYASABKAQiMwoeRXZlbnRDdXJyZW50U2Nhbm5lZEZp",
            "bGVDaGFuZ2VkEhEKCWZpbGVfcGF0aBgBIAEoCSJCChVFdmVudEZpbGVTY2Fu",
            "RmluaXNoZWQSKQoJZmlsZV9pdGVtGAEgASgLMhYudG9ycm9yZW4uc2RrLkZp",
            "bGVJdGVtIkQKEUV2ZW50TWFsd2FyZUZvdW5kEi8KDG1hbHdhcmVfaXRlbRgB",
            "IAEoCzIZLnRvcnJvcmVuLnNkay5NYWx3YXJlSXRlbSJTChhFdmVudFJlbWVk",
            "aWF0aW9uRmluaXNoZWQSNwoQcmVtZWRpYXRpb25faXRlbRgBIAEoCzIdLnRv",
            "cnJvcmVuLnNkay5SZW1lZGlhdGlvbkl0ZW0iTQoYRXZlbnRTY2FuU2Vzc2lv",
            "bkZpbmlzaGVkEjEKDnNjYW5fc3RhdGlzdGljGAEgASgLMhkudG9ycm9yZW4u",
            "c2RrLlNjYW5TdW1tYXJ5IlcKJEV2ZW50UmVhbFRpbWVQcm90ZWN0aW9uU3Rh",
            "dHVzQ2hhbmdlZBIvCgZzdGF0dXMYASABKA4yHy50b3Jyb3Jlbi5zZGsuT25B",
            "Y2Nlc3NTY2FuU3RhdGUiTQoURXZlbnRNYWx3YXJlRGV0ZWN0ZWQSNQoJc2Nh",
            "bl9pdGVtGAEgASgLMiIudG9ycm9yZW4uc2RrLk9uQWNjZXNzTWFsd2FyZUZv",
            "dW5kIlAKFkV2ZW50RmlsZUFjY2Vzc0Jsb2NrZWQSNgoLYWNjZXNzX2l0ZW0Y",
            "ASABKAsyIS50b3Jyb3Jlbi5zZGsuT25BY2Nlc3NGaWxlQmxvY2tlZCJbCiBF",
            "dmVudFJlYWxUaW1lUmVtZWRpYXRpb25GaW5pc2hlZBI3ChByZW1lZGlhdGlv",
            "bl9pdGVtGAEgASgLMh0udG9ycm9yZW4uc2RrLlJlbWVkaWF0aW9uSXRlbSIT",
            "ChFFdmVudFJlYm9vdE5lZWRlZCJSChZFdmVudEJlaGF2aW9yRGV0ZWN0aW9u",
            "EjgKCWRldGVjdGlvbhgBIAEoCzIlLnRvcnJvcmVuLnNkay5PbkFjY2Vzc0Jl",
            "aGF2aW91ckRldGVjdCIWChRFdmVudFF1aWNrU2Nhbk5lZWRlZCISChBFdmVu",
            "dFVwZGF0ZUVycm9yIkYKGEV2ZW50UXVhcmFudGluZUl0ZW1BZGRlZBIqCgRp",
            "dGVtGAEgASgLMhwudG9ycm9yZW4uc2RrLlF1YXJhbnRpbmVJdGVtIisKGkV2",
            "ZW50UXVhcmFudGluZUl0ZW1SZW1vdmVkEg0KBWluZGV4GAEgASgEIkMKEkV2",
            "ZW50V3NjUmVnaXN0ZXJlZBItCgVzdGF0ZRgBIAEoDjIeLnRvcnJvcmVuLnNk",
            "ay5Xc2NSZWdpc3RlclN0YXRlIicKFkV2ZW50U2NhblByb2dyZXNzQ291bnQS",
            "DQoFY291bnQYASABKAQiLgodRXZlbnRSZWFsVGltZVNjYW5uZWRGaWxlQ291",
            "bnQSDQoFY291bnQYASABKAQiaAohRXZlbnRRdWFyYW50aW5lTWlncmF0aW9u",
            "Q29tcGxldGVkEkMKEm1pZ3JhdGlvbl9yZXNwb25zZRgBIAEoCzInLnRvcnJv",
            "cmVuLnNkay5NaWdyYXRlUXVhcmFudGluZVJlc3BvbnNlIlQKH0V2ZW50RXh0",
            "cmFBdXRoVXNlclN0YXR1c0NoYW5nZWQSMQoGc3RhdHVzGAEgASgOMiEudG9y",
            "cm9yZW4uc2RrLkV4dHJhQXV0aFVzZXJTdGF0dXMirwEKFUV2ZW50RXhjbHVz",
            "aW9uVXBkYXRlZBItCgZhY3Rpb24YASABKA4yHS50b3Jyb3Jlbi5zZGsuRXhj",
            "bHVzaW9uQWN0aW9uEikKBHR5cGUYAiABKA4yGy50b3Jyb3Jlbi5zZGsuRXhj",
            "bHVzaW9uVHlwZRItCgZyZXN1bHQYAyABKA4yHS50b3Jyb3Jlbi5zZGsuRXhj",
            "bHVzaW9uUmVzdWx0Eg0KBXZhbHVlGAQgASgJIkUKE1Byb3RlY3Rpb25TdGF0",
            "dXNNc2cSLgoGc3RhdHVzGAEgASgOMh4udG9ycm9yZW4uc2RrLlByb3RlY3Rp",
            "b25TdGF0dXMiOQoNU2NhblN0YXR1c01zZxIoCgZzdGF0dXMYASABKA4yGC50",
            "b3Jyb3Jlbi5zZGsuU2NhblN0YXR1cyI9Cg9VcGRhdGVSZXN1bHRNc2cSKgoG",
            "cmVzdWx0GAEgASgOMhoudG9ycm9yZW4uc2RrLlVwZGF0ZVJlc3VsdCI8Cg9V",
            "cGRhdGVTdGF0dXNNc2cSFAoMY3VycmVudF9zdGVwGAEgASgFEhMKC3RvdGFs",
            "X3N0ZXBzGAIgASgFIiUKFFRvdGFsRmlsZXNDYWxjdWxhdGVkEg0KBWNvdW50",
            "GAEgASgEIicKEkN1cnJlbnRTY2FubmVkRmlsZRIRCglmaWxlX3BhdGgYASAB",
            "KAkiIgoSUXVhcmFudGluZUl0ZW1OYW1lEgwKBG5hbWUYASABKAkyVAoQRXZl",
            "bnRHcnBjU2VydmljZRJACg9TdWJzY3JpYmVFdmVudHMSFi5nb29nbGUucHJv",
            "dG9idWYuRW1wdHkaEy50b3Jyb3Jlbi5zZGsuRXZlbnQwATJNCgxFdmVudFNl",
            "cnZpY2USPQoMU3RyZWFtRXZlbnRzEhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5",
            "GhMudG9ycm9yZW4uc2RrLkV2ZW50MAFiBnByb3RvMw=="));
      // The Data, Empty and Timestamp file descriptors are passed as dependencies because this file
      // refers to their types. In the type info, the property names are matched to Event's fields
      // in declaration order, and "Payload" names its one oneof. Renaming a property without
      // changing this list breaks reflection over Event.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Torroren.Sdk.DataReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.Event), global::Torroren.Sdk.Event.Parser, new[]{ "Timestamp", "StatusChanged", "DomainBlacklisted", "FileDetected", "WebContentCategoryMatch", "InvalidCertificate", "UpdateStatusChanged", "UpdateFinished", "ScanStatusChanged", "TotalFilesCalculated", "CurrentScannedFileChanged", "FileScanFinished", "MalwareFound", "RemediationFinished", "ScanSessionFinished", "RealtimeProtectionStatusChanged", "MalwareDetected", "FileAccessBlocked", "RealtimeRemediationFinished", "RebootNeeded", "BehaviorDetection", "QuickScanNeeded", "QuarantineItemAdded", "QuarantineItemRemoved", "WscRegistered", "OndemandScanprogressCount", "RealtimeScannedfileCount", "TotalFilesCalculationCompleted", "QuarantineMigrationCompleted", "ExtraAuthUserStatusChanged", "ExclusionUpdated", "UpdateError" }, new[]{ "Payload" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventStatusChanged), global::Torroren.Sdk.EventStatusChanged.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventDomainBlacklisted), global::Torroren.Sdk.EventDomainBlacklisted.Parser, new[]{ "Info" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventFileDetected), global::Torroren.Sdk.EventFileDetected.Parser, new[]{ "Info" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventWebContentCategoryMatch), global::Torroren.Sdk.EventWebContentCategoryMatch.Parser, new[]{ "Info" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventInvalidCertificate), global::Torroren.Sdk.EventInvalidCertificate.Parser, new[]{ "Info" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventUpdateStatusChanged), global::Torroren.Sdk.EventUpdateStatusChanged.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventUpdateFinished), global::Torroren.Sdk.EventUpdateFinished.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventScanStatusChanged), global::Torroren.Sdk.EventScanStatusChanged.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventTotalFilesCalculated), global::Torroren.Sdk.EventTotalFilesCalculated.Parser, new[]{ "Count" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventTotalFilesCalculationFinished), global::Torroren.Sdk.EventTotalFilesCalculationFinished.Parser, new[]{ "Count" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventCurrentScannedFileChanged), global::Torroren.Sdk.EventCurrentScannedFileChanged.Parser, new[]{ "FilePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventFileScanFinished), global::Torroren.Sdk.EventFileScanFinished.Parser, new[]{ "FileItem" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventMalwareFound), global::Torroren.Sdk.EventMalwareFound.Parser, new[]{ "MalwareItem" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventRemediationFinished), global::Torroren.Sdk.EventRemediationFinished.Parser, new[]{ "RemediationItem" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventScanSessionFinished), global::Torroren.Sdk.EventScanSessionFinished.Parser, new[]{ "ScanStatistic" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventRealTimeProtectionStatusChanged), global::Torroren.Sdk.EventRealTimeProtectionStatusChanged.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventMalwareDetected), global::Torroren.Sdk.EventMalwareDetected.Parser, new[]{ "ScanItem" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventFileAccessBlocked), global::Torroren.Sdk.EventFileAccessBlocked.Parser, new[]{ "AccessItem" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventRealTimeRemediationFinished), global::Torroren.Sdk.EventRealTimeRemediationFinished.Parser, new[]{ "RemediationItem" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventRebootNeeded), global::Torroren.Sdk.EventRebootNeeded.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventBehaviorDetection), global::Torroren.Sdk.EventBehaviorDetection.Parser, new[]{ "Detection" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventQuickScanNeeded), global::Torroren.Sdk.EventQuickScanNeeded.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventUpdateError), global::Torroren.Sdk.EventUpdateError.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventQuarantineItemAdded), global::Torroren.Sdk.EventQuarantineItemAdded.Parser, new[]{ "Item" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventQuarantineItemRemoved), global::Torroren.Sdk.EventQuarantineItemRemoved.Parser, new[]{ "Index" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventWscRegistered), global::Torroren.Sdk.EventWscRegistered.Parser, new[]{ "State" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventScanProgressCount), global::Torroren.Sdk.EventScanProgressCount.Parser, new[]{ "Count" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventRealTimeScannedFileCount), global::Torroren.Sdk.EventRealTimeScannedFileCount.Parser, new[]{ "Count" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventQuarantineMigrationCompleted), global::Torroren.Sdk.EventQuarantineMigrationCompleted.Parser, new[]{ "MigrationResponse" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventExtraAuthUserStatusChanged), global::Torroren.Sdk.EventExtraAuthUserStatusChanged.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.EventExclusionUpdated), global::Torroren.Sdk.EventExclusionUpdated.Parser, new[]{ "Action", "Type", "Result", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.ProtectionStatusMsg), global::Torroren.Sdk.ProtectionStatusMsg.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.ScanStatusMsg), global::Torroren.Sdk.ScanStatusMsg.Parser, new[]{ "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.UpdateResultMsg), global::Torroren.Sdk.UpdateResultMsg.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.UpdateStatusMsg), global::Torroren.Sdk.UpdateStatusMsg.Parser, new[]{ "CurrentStep", "TotalSteps" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.TotalFilesCalculated), global::Torroren.Sdk.TotalFilesCalculated.Parser, new[]{ "Count" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.CurrentScannedFile), global::Torroren.Sdk.CurrentScannedFile.Parser, new[]{ "FilePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.QuarantineItemName), global::Torroren.Sdk.QuarantineItemName.Parser, new[]{ "Name" }, null, null, null, null)
          }));
    }
    #endregion

  }

  #region Messages
  /// <summary>
  /// Makes a debugger show each instance as its ToString text, the JSON diagnostic form, without
  /// surrounding quotes (the nq flag).
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class Event : pb::IMessage<Event>, pb::IBufferMessage
  {
    /// <summary>
    /// Shared by every caller of Event.Parser. The factory is called for each message parsed, so
    /// every parse starts from a fresh Event with no timestamp, a None payload and no unknown
    /// fields, and parsed instances share no state.
    /// </summary>
    private static readonly pb::MessageParser<Event> _parser = new pb::MessageParser<Event>(() => new Event());
    /// <summary>
    /// Collects any field whose tag has no case in InternalMergeFrom. It stays null until such a
    /// field is read; InternalWriteTo writes it back after the known fields, CalculateSize counts
    /// it, and Equals and GetHashCode include it, so two Events that differ only here are not
    /// equal.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Event> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Entry 0 of the file's message list is Event, matching the first element of the type info
      // array in the static constructor. The index holds only while Event is the first message the
      // schema declares.
      get { return global::Torroren.Sdk.EventsReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Lets code that has only an IMessage reach the same descriptor as the static property;
      // reflection-based tools such as the JSON formatter used by ToString read it this way.
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every field empty: timestamp_ null, payloadCase_ None, payload_ and _unknownFields
    /// null. Such an Event has CalculateSize 0, writes no bytes, equals any other empty Event and
    /// has hash 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Event() {
    }

    /// <summary>
    /// Deep copy used by Clone. Nothing of other is shared afterwards: the timestamp, the active
    /// payload and the unknown fields are each duplicated.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Event(Event other) : this() {
      // A missing timestamp stays missing; a present one is cloned, so changing the copy's
      // Timestamp.Seconds, say, leaves other unchanged.
      timestamp_ = other.timestamp_ != null ? other.timestamp_.Clone() : null;
      // Only the case set on other gets copied, because at most one payload exists. With other at
      // None no branch matches, and since the switch has no default branch the copy keeps the None
      // set by its field initializer.
      switch (other.PayloadCase) {
        case PayloadOneofCase.StatusChanged:
          // Going through the property rather than payload_ keeps payloadCase_ in step; the
          // sub-message is cloned, not shared, so the two Events can change independently.
          StatusChanged = other.StatusChanged.Clone();
          break;
        case PayloadOneofCase.DomainBlacklisted:
          DomainBlacklisted = other.DomainBlacklisted.Clone();
          break;
        case PayloadOneofCase.FileDetected:
          FileDetected = other.FileDetected.Clone();
          break;
        case PayloadOneofCase.WebContentCategoryMatch:
          WebContentCategoryMatch = other.WebContentCategoryMatch.Clone();
          break;
        case PayloadOneofCase.InvalidCertificate:
          InvalidCertificate = other.InvalidCertificate.Clone();
          break;
        case PayloadOneofCase.UpdateStatusChanged:
          UpdateStatusChanged = other.UpdateStatusChanged.Clone();
          break;
        case PayloadOneofCase.UpdateFinished:
          UpdateFinished = other.UpdateFinished.Clone();
          break;
        case PayloadOneofCase.ScanStatusChanged:
          ScanStatusChanged = other.ScanStatusChanged.Clone();
          break;
        case PayloadOneofCase.TotalFilesCalculated:
          TotalFilesCalculated = other.TotalFilesCalculated.Clone();
          break;
        case PayloadOneofCase.CurrentScannedFileChanged:
          CurrentScannedFileChanged = other.CurrentScannedFileChanged.Clone();
          break;
        case PayloadOneofCase.FileScanFinished:
          FileScanFinished = other.FileScanFinished.Clone();
          break;
        case PayloadOneofCase.MalwareFound:
          MalwareFound = other.MalwareFound.Clone();
          break;
        case PayloadOneofCase.RemediationFinished:
          RemediationFinished = other.RemediationFinished.Clone();
          break;
        case PayloadOneofCase.ScanSessionFinished:
          ScanSessionFinished = other.ScanSessionFinished.Clone();
          break;
        case PayloadOneofCase.RealtimeProtectionStatusChanged:
          RealtimeProtectionStatusChanged = other.RealtimeProtectionStatusChanged.Clone();
          break;
        case PayloadOneofCase.MalwareDetected:
          MalwareDetected = other.MalwareDetected.Clone();
          break;
        case PayloadOneofCase.FileAccessBlocked:
          FileAccessBlocked = other.FileAccessBlocked.Clone();
          break;
        case PayloadOneofCase.RealtimeRemediationFinished:
          RealtimeRemediationFinished = other.RealtimeRemediationFinished.Clone();
          break;
        case PayloadOneofCase.RebootNeeded:
          // EventRebootNeeded declares no fields, yet an instance is still needed: the setter
          // turns null into None, so the RebootNeeded case can only exist while a non-null object
          // is stored.
          RebootNeeded = other.RebootNeeded.Clone();
          break;
        case PayloadOneofCase.BehaviorDetection:
          BehaviorDetection = other.BehaviorDetection.Clone();
          break;
        case PayloadOneofCase.QuickScanNeeded:
          QuickScanNeeded = other.QuickScanNeeded.Clone();
          break;
        case PayloadOneofCase.QuarantineItemAdded:
          QuarantineItemAdded = other.QuarantineItemAdded.Clone();
          break;
        case PayloadOneofCase.QuarantineItemRemoved:
          QuarantineItemRemoved = other.QuarantineItemRemoved.Clone();
          break;
        case PayloadOneofCase.WscRegistered:
          WscRegistered = other.WscRegistered.Clone();
          break;
        case PayloadOneofCase.OndemandScanprogressCount:
          OndemandScanprogressCount = other.OndemandScanprogressCount.Clone();
          break;
        case PayloadOneofCase.RealtimeScannedfileCount:
          RealtimeScannedfileCount = other.RealtimeScannedfileCount.Clone();
          break;
        case PayloadOneofCase.TotalFilesCalculationCompleted:
          TotalFilesCalculationCompleted = other.TotalFilesCalculationCompleted.Clone();
          break;
        case PayloadOneofCase.QuarantineMigrationCompleted:
          QuarantineMigrationCompleted = other.QuarantineMigrationCompleted.Clone();
          break;
        case PayloadOneofCase.ExtraAuthUserStatusChanged:
          ExtraAuthUserStatusChanged = other.ExtraAuthUserStatusChanged.Clone();
          break;
        case PayloadOneofCase.ExclusionUpdated:
          ExclusionUpdated = other.ExclusionUpdated.Clone();
          break;
        case PayloadOneofCase.UpdateError:
          UpdateError = other.UpdateError.Clone();
          break;
      }

      // The unknown fields are cloned too; a null set on other yields null here, so an Event that
      // never met an unknown field keeps none.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Event Clone() {
      // Returns an independent deep copy through the copy constructor; mutating the result never
      // affects this instance.
      return new Event(this);
    }

    /// <summary>Field number for the "timestamp" field.</summary>
    public const int TimestampFieldNumber = 1;
    /// <summary>
    /// Kept outside the payload oneof, so a timestamp can be present together with any payload case
    /// or with none. Null means absent: InternalWriteTo, CalculateSize and GetHashCode all skip it.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp timestamp_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp Timestamp {
      // Returns the stored object itself, not a copy; changing its fields changes this Event.
      get { return timestamp_; }
      // The setter stores the reference as given, with no copy and no null check. Assigning null
      // removes the timestamp, and a Timestamp object assigned to two Events is shared by both.
      set {
        timestamp_ = value;
      }
    }

    /// <summary>Field number for the "status_changed" field.</summary>
    public const int StatusChangedFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventStatusChanged StatusChanged {
      // Returns the payload only when the case is StatusChanged and null for any other case, so
      // reading the property of the wrong kind never throws an invalid cast. Callers can test
      // PayloadCase first or compare the result with null.
      get { return payloadCase_ == PayloadOneofCase.StatusChanged ? (global::Torroren.Sdk.EventStatusChanged) payload_ : null; }
      // Setting any payload property replaces whatever payload was there. Assigning null clears
      // more than this kind: with FileDetected active, StatusChanged = null still sets payload_ to
      // null and the case to None, dropping the FileDetected payload.
      set {
        payload_ = value;
        // Case and object change together, which keeps the rule that payload_ is null exactly when
        // payloadCase_ is None.
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.StatusChanged;
      }
    }

    /// <summary>Field number for the "domain_blacklisted" field.</summary>
    public const int DomainBlacklistedFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventDomainBlacklisted DomainBlacklisted {
      // Field 3 with wire type 2 (length-delimited) gives tag 3 × 8 + 2 = 26, the value
      // InternalWriteTo writes before this payload and InternalMergeFrom matches to read it back.
      get { return payloadCase_ == PayloadOneofCase.DomainBlacklisted ? (global::Torroren.Sdk.EventDomainBlacklisted) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.DomainBlacklisted;
      }
    }

    /// <summary>Field number for the "file_detected" field.</summary>
    public const int FileDetectedFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventFileDetected FileDetected {
      // Field 4, tag 4 × 8 + 2 = 34. The cast cannot fail, because the case only becomes
      // FileDetected when the setter stores an EventFileDetected.
      get { return payloadCase_ == PayloadOneofCase.FileDetected ? (global::Torroren.Sdk.EventFileDetected) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.FileDetected;
      }
    }

    /// <summary>Field number for the "web_content_category_match" field.</summary>
    public const int WebContentCategoryMatchFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventWebContentCategoryMatch WebContentCategoryMatch {
      // Field 5, tag 42. Like every payload getter it returns null rather than a default instance,
      // so a chained read such as WebContentCategoryMatch.Info needs a null check whenever another
      // case may be set.
      get { return payloadCase_ == PayloadOneofCase.WebContentCategoryMatch ? (global::Torroren.Sdk.EventWebContentCategoryMatch) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.WebContentCategoryMatch;
      }
    }

    /// <summary>Field number for the "invalid_certificate" field.</summary>
    public const int InvalidCertificateFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventInvalidCertificate InvalidCertificate {
      // Field 6, tag 6 × 8 + 2 = 50.
      get { return payloadCase_ == PayloadOneofCase.InvalidCertificate ? (global::Torroren.Sdk.EventInvalidCertificate) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.InvalidCertificate;
      }
    }

    /// <summary>Field number for the "update_status_changed" field.</summary>
    public const int UpdateStatusChangedFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventUpdateStatusChanged UpdateStatusChanged {
      // Field 7, tag 58. The getter yields null whenever UpdateStatusChanged is not the active
      // case, including right after ClearPayload.
      get { return payloadCase_ == PayloadOneofCase.UpdateStatusChanged ? (global::Torroren.Sdk.EventUpdateStatusChanged) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.UpdateStatusChanged;
      }
    }

    /// <summary>Field number for the "update_finished" field.</summary>
    public const int UpdateFinishedFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventUpdateFinished UpdateFinished {
      // Field 8, tag 66. Tags below 128 fit in one varint byte, which is why CalculateSize adds 1
      // for this field.
      get { return payloadCase_ == PayloadOneofCase.UpdateFinished ? (global::Torroren.Sdk.EventUpdateFinished) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.UpdateFinished;
      }
    }

    /// <summary>Field number for the "scan_status_changed" field.</summary>
    public const int ScanStatusChangedFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventScanStatusChanged ScanStatusChanged {
      // Field 9, tag 9 × 8 + 2 = 74.
      get { return payloadCase_ == PayloadOneofCase.ScanStatusChanged ? (global::Torroren.Sdk.EventScanStatusChanged) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.ScanStatusChanged;
      }
    }

    /// <summary>Field number for the "total_files_calculated" field.</summary>
    public const int TotalFilesCalculatedFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventTotalFilesCalculated TotalFilesCalculated {
      // Field 10, tag 82. EventTotalFilesCalculated here and EventTotalFilesCalculationFinished
      // under TotalFilesCalculationCompleted are distinct types in distinct fields, so a receiver
      // tells them apart by PayloadCase.
      get { return payloadCase_ == PayloadOneofCase.TotalFilesCalculated ? (global::Torroren.Sdk.EventTotalFilesCalculated) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.TotalFilesCalculated;
      }
    }

    /// <summary>Field number for the "current_scanned_file_changed" field.</summary>
    public const int CurrentScannedFileChangedFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventCurrentScannedFileChanged CurrentScannedFileChanged {
      // Field 11, tag 11 × 8 + 2 = 90.
      get { return payloadCase_ == PayloadOneofCase.CurrentScannedFileChanged ? (global::Torroren.Sdk.EventCurrentScannedFileChanged) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.CurrentScannedFileChanged;
      }
    }

    /// <summary>Field number for the "file_scan_finished" field.</summary>
    public const int FileScanFinishedFieldNumber = 12;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventFileScanFinished FileScanFinished {
      // Field 12, tag 98.
      get { return payloadCase_ == PayloadOneofCase.FileScanFinished ? (global::Torroren.Sdk.EventFileScanFinished) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.FileScanFinished;
      }
    }

    /// <summary>Field number for the "malware_found" field.</summary>
    public const int MalwareFoundFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventMalwareFound MalwareFound {
      // Field 13, tag 106. Its type is EventMalwareFound; MalwareDetected (field 17) holds the
      // different type EventMalwareDetected.
      get { return payloadCase_ == PayloadOneofCase.MalwareFound ? (global::Torroren.Sdk.EventMalwareFound) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.MalwareFound;
      }
    }

    /// <summary>Field number for the "remediation_finished" field.</summary>
    public const int RemediationFinishedFieldNumber = 14;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventRemediationFinished RemediationFinished {
      // Field 14, tag 14 × 8 + 2 = 114.
      get { return payloadCase_ == PayloadOneofCase.RemediationFinished ? (global::Torroren.Sdk.EventRemediationFinished) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.RemediationFinished;
      }
    }

    /// <summary>Field number for the "scan_session_finished" field.</summary>
    public const int ScanSessionFinishedFieldNumber = 15;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventScanSessionFinished ScanSessionFinished {
      // Field 15, tag 122, the largest payload tag that still fits in one byte; from field 16 on
      // the tag needs two bytes.
      get { return payloadCase_ == PayloadOneofCase.ScanSessionFinished ? (global::Torroren.Sdk.EventScanSessionFinished) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.ScanSessionFinished;
      }
    }

    /// <summary>Field number for the "realtime_protection_status_changed" field.</summary>
    public const int RealtimeProtectionStatusChangedFieldNumber = 16;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventRealTimeProtectionStatusChanged RealtimeProtectionStatusChanged {
      // Field 16: 16 × 8 + 2 = 130 is above 127, so its varint form takes two bytes, 130 and 1
      // (the low seven bits, 2, plus the continuation bit 128, then 130 >> 7 = 1).
      // InternalMergeFrom still matches the decoded value 130.
      get { return payloadCase_ == PayloadOneofCase.RealtimeProtectionStatusChanged ? (global::Torroren.Sdk.EventRealTimeProtectionStatusChanged) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.RealtimeProtectionStatusChanged;
      }
    }

    /// <summary>Field number for the "malware_detected" field.</summary>
    public const int MalwareDetectedFieldNumber = 17;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventMalwareDetected MalwareDetected {
      // Field 17, tag 138, written as bytes 138 and 1; for any tag from 128 to 255 the first byte
      // equals the tag and the second is 1.
      get { return payloadCase_ == PayloadOneofCase.MalwareDetected ? (global::Torroren.Sdk.EventMalwareDetected) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.MalwareDetected;
      }
    }

    /// <summary>Field number for the "file_access_blocked" field.</summary>
    public const int FileAccessBlockedFieldNumber = 18;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventFileAccessBlocked FileAccessBlocked {
      // Field 18, tag 18 × 8 + 2 = 146, bytes 146 and 1.
      get { return payloadCase_ == PayloadOneofCase.FileAccessBlocked ? (global::Torroren.Sdk.EventFileAccessBlocked) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.FileAccessBlocked;
      }
    }

    /// <summary>Field number for the "realtime_remediation_finished" field.</summary>
    public const int RealtimeRemediationFinishedFieldNumber = 19;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventRealTimeRemediationFinished RealtimeRemediationFinished {
      // Field 19, tag 154, bytes 154 and 1.
      get { return payloadCase_ == PayloadOneofCase.RealtimeRemediationFinished ? (global::Torroren.Sdk.EventRealTimeRemediationFinished) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.RealtimeRemediationFinished;
      }
    }

    /// <summary>Field number for the "reboot_needed" field.</summary>
    public const int RebootNeededFieldNumber = 20;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventRebootNeeded RebootNeeded {
      // Field 20, tag 162. The type info lists no fields for EventRebootNeeded, so the presence of
      // this case is the whole of what it carries.
      get { return payloadCase_ == PayloadOneofCase.RebootNeeded ? (global::Torroren.Sdk.EventRebootNeeded) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.RebootNeeded;
      }
    }

    /// <summary>Field number for the "behavior_detection" field.</summary>
    public const int BehaviorDetectionFieldNumber = 21;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventBehaviorDetection BehaviorDetection {
      // Field 21, tag 21 × 8 + 2 = 170, bytes 170 and 1.
      get { return payloadCase_ == PayloadOneofCase.BehaviorDetection ? (global::Torroren.Sdk.EventBehaviorDetection) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.BehaviorDetection;
      }
    }

    /// <summary>Field number for the "quick_scan_needed" field.</summary>
    public const int QuickScanNeededFieldNumber = 22;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventQuickScanNeeded QuickScanNeeded {
      // Field 22, tag 178. Like RebootNeeded, its message type lists no fields in the type info
      // array.
      get { return payloadCase_ == PayloadOneofCase.QuickScanNeeded ? (global::Torroren.Sdk.EventQuickScanNeeded) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.QuickScanNeeded;
      }
    }

    /// <summary>Field number for the "quarantine_item_added" field.</summary>
    public const int QuarantineItemAddedFieldNumber = 23;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventQuarantineItemAdded QuarantineItemAdded {
      // Field 23, tag 23 × 8 + 2 = 186.
      get { return payloadCase_ == PayloadOneofCase.QuarantineItemAdded ? (global::Torroren.Sdk.EventQuarantineItemAdded) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.QuarantineItemAdded;
      }
    }

    /// <summary>Field number for the "quarantine_item_removed" field.</summary>
    public const int QuarantineItemRemovedFieldNumber = 24;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventQuarantineItemRemoved QuarantineItemRemoved {
      // Field 24, tag 194, bytes 194 and 1.
      get { return payloadCase_ == PayloadOneofCase.QuarantineItemRemoved ? (global::Torroren.Sdk.EventQuarantineItemRemoved) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.QuarantineItemRemoved;
      }
    }

    /// <summary>Field number for the "wsc_registered" field.</summary>
    public const int WscRegisteredFieldNumber = 26;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventWscRegistered WscRegistered {
      // Field 26, tag 26 × 8 + 2 = 210. No member of this message uses number 25, so a field 25
      // read from the wire (tag 202) takes the default branch in InternalMergeFrom and is kept as
      // an unknown field.
      get { return payloadCase_ == PayloadOneofCase.WscRegistered ? (global::Torroren.Sdk.EventWscRegistered) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.WscRegistered;
      }
    }

    /// <summary>Field number for the "ondemand_scanprogress_count" field.</summary>
    public const int OndemandScanprogressCountFieldNumber = 27;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventScanProgressCount OndemandScanprogressCount {
      // Field 27, tag 218; the object stored here is of type EventScanProgressCount, which the
      // getter casts to.
      get { return payloadCase_ == PayloadOneofCase.OndemandScanprogressCount ? (global::Torroren.Sdk.EventScanProgressCount) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.OndemandScanprogressCount;
      }
    }

    /// <summary>Field number for the "realtime_scannedfile_count" field.</summary>
    public const int RealtimeScannedfileCountFieldNumber = 28;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventRealTimeScannedFileCount RealtimeScannedfileCount {
      // Field 28, tag 28 × 8 + 2 = 226, bytes 226 and 1.
      get { return payloadCase_ == PayloadOneofCase.RealtimeScannedfileCount ? (global::Torroren.Sdk.EventRealTimeScannedFileCount) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.RealtimeScannedfileCount;
      }
    }

    /// <summary>Field number for the "total_files_calculation_completed" field.</summary>
    public const int TotalFilesCalculationCompletedFieldNumber = 29;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventTotalFilesCalculationFinished TotalFilesCalculationCompleted {
      // Field 29, tag 234. The property says Completed while its type says Finished; both names
      // refer to this one field.
      get { return payloadCase_ == PayloadOneofCase.TotalFilesCalculationCompleted ? (global::Torroren.Sdk.EventTotalFilesCalculationFinished) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.TotalFilesCalculationCompleted;
      }
    }

    /// <summary>Field number for the "quarantine_migration_completed" field.</summary>
    public const int QuarantineMigrationCompletedFieldNumber = 30;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventQuarantineMigrationCompleted QuarantineMigrationCompleted {
      // Field 30, tag 30 × 8 + 2 = 242.
      get { return payloadCase_ == PayloadOneofCase.QuarantineMigrationCompleted ? (global::Torroren.Sdk.EventQuarantineMigrationCompleted) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.QuarantineMigrationCompleted;
      }
    }

    /// <summary>Field number for the "extra_auth_user_status_changed" field.</summary>
    public const int ExtraAuthUserStatusChangedFieldNumber = 31;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventExtraAuthUserStatusChanged ExtraAuthUserStatusChanged {
      // Field 31, tag 250, the last payload tag below 256, so still bytes 250 and 1.
      get { return payloadCase_ == PayloadOneofCase.ExtraAuthUserStatusChanged ? (global::Torroren.Sdk.EventExtraAuthUserStatusChanged) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.ExtraAuthUserStatusChanged;
      }
    }

    /// <summary>Field number for the "exclusion_updated" field.</summary>
    public const int ExclusionUpdatedFieldNumber = 32;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventExclusionUpdated ExclusionUpdated {
      // Field 32, tag 258 is above 255, so the varint bytes become 130 and 2: 258 & 127 = 2 plus
      // the continuation bit 128 gives 130, and 258 >> 7 = 2.
      get { return payloadCase_ == PayloadOneofCase.ExclusionUpdated ? (global::Torroren.Sdk.EventExclusionUpdated) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.ExclusionUpdated;
      }
    }

    /// <summary>Field number for the "update_error" field.</summary>
    public const int UpdateErrorFieldNumber = 33;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torroren.Sdk.EventUpdateError UpdateError {
      // Field 33, tag 266: 266 & 127 = 10, plus 128 gives 138, and 266 >> 7 = 2, so the bytes are
      // 138 and 2.
      get { return payloadCase_ == PayloadOneofCase.UpdateError ? (global::Torroren.Sdk.EventUpdateError) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.UpdateError;
      }
    }

    /// <summary>
    /// Holds the one active payload, typed only through payloadCase_. Code reads it through the
    /// typed getters, which check the case before casting.
    /// </summary>
    private object payload_;
    /// <summary>Enum of possible cases for the "payload" oneof.</summary>
    public enum PayloadOneofCase {
      /// <summary>
      /// None (0) marks an empty payload; protobuf allows no field number 0, so it never collides
      /// with a real case.
      /// </summary>
      None = 0,
      /// <summary>
      /// Each value equals its payload's field number, so (int)PayloadCase gives the wire field
      /// number directly; the cases start at 2 because field 1 is the timestamp outside the oneof.
      /// </summary>
      StatusChanged = 2,
      DomainBlacklisted = 3,
      FileDetected = 4,
      WebContentCategoryMatch = 5,
      InvalidCertificate = 6,
      UpdateStatusChanged = 7,
      UpdateFinished = 8,
      ScanStatusChanged = 9,
      TotalFilesCalculated = 10,
      CurrentScannedFileChanged = 11,
      FileScanFinished = 12,
      MalwareFound = 13,
      RemediationFinished = 14,
      ScanSessionFinished = 15,
      RealtimeProtectionStatusChanged = 16,
      MalwareDetected = 17,
      FileAccessBlocked = 18,
      RealtimeRemediationFinished = 19,
      RebootNeeded = 20,
      BehaviorDetection = 21,
      QuickScanNeeded = 22,
      QuarantineItemAdded = 23,
      QuarantineItemRemoved = 24,
      /// <summary>
      /// The jump from 24 to 26 follows the field numbers; there is no case for 25.
      /// </summary>
      WscRegistered = 26,
      OndemandScanprogressCount = 27,
      RealtimeScannedfileCount = 28,
      TotalFilesCalculationCompleted = 29,
      QuarantineMigrationCompleted = 30,
      ExtraAuthUserStatusChanged = 31,
      ExclusionUpdated = 32,
      UpdateError = 33,
    }
    /// <summary>
    /// Starts at None, so a new or freshly parsed Event reports no payload until a case is set.
    /// </summary>
    private PayloadOneofCase payloadCase_ = PayloadOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PayloadOneofCase PayloadCase {
      // Read-only: the case changes only through a payload setter or ClearPayload, which keeps it
      // consistent with payload_. Switch on it to pick the matching typed getter.
      get { return payloadCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearPayload() {
      // Drops the payload whatever its case; the timestamp and unknown fields stay. Afterwards
      // every payload getter returns null and no payload bytes are written.
      payloadCase_ = PayloadOneofCase.None;
      payload_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast turns any non-Event argument, and null, into null, which the typed overload
      // then reports as not equal.
      return Equals(other as Event);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Event other) {
      // A null argument is never equal, even to an empty Event.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same reference is equal without walking the fields.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals handles null on either side: two missing timestamps are equal, while a
      // missing and a present one are not.
      if (!object.Equals(Timestamp, other.Timestamp)) return false;
      // Each payload getter yields null unless its case is active, so every getter but the active
      // one compares null with null. If the two Events hold different cases, the getter for one
      // side's case returns an object there and null on the other side, and a check fails.
      if (!object.Equals(StatusChanged, other.StatusChanged)) return false;
      if (!object.Equals(DomainBlacklisted, other.DomainBlacklisted)) return false;
      if (!object.Equals(FileDetected, other.FileDetected)) return false;
      if (!object.Equals(WebContentCategoryMatch, other.WebContentCategoryMatch)) return false;
      if (!object.Equals(InvalidCertificate, other.InvalidCertificate)) return false;
      if (!object.Equals(UpdateStatusChanged, other.UpdateStatusChanged)) return false;
      if (!object.Equals(UpdateFinished, other.UpdateFinished)) return false;
      if (!object.Equals(ScanStatusChanged, other.ScanStatusChanged)) return false;
      if (!object.Equals(TotalFilesCalculated, other.TotalFilesCalculated)) return false;
      if (!object.Equals(CurrentScannedFileChanged, other.CurrentScannedFileChanged)) return false;
      if (!object.Equals(FileScanFinished, other.FileScanFinished)) return false;
      if (!object.Equals(MalwareFound, other.MalwareFound)) return false;
      if (!object.Equals(RemediationFinished, other.RemediationFinished)) return false;
      if (!object.Equals(ScanSessionFinished, other.ScanSessionFinished)) return false;
      if (!object.Equals(RealtimeProtectionStatusChanged, other.RealtimeProtectionStatusChanged)) return false;
      if (!object.Equals(MalwareDetected, other.MalwareDetected)) return false;
      if (!object.Equals(FileAccessBlocked, other.FileAccessBlocked)) return false;
      if (!object.Equals(RealtimeRemediationFinished, other.RealtimeRemediationFinished)) return false;
      if (!object.Equals(RebootNeeded, other.RebootNeeded)) return false;
      if (!object.Equals(BehaviorDetection, other.BehaviorDetection)) return false;
      if (!object.Equals(QuickScanNeeded, other.QuickScanNeeded)) return false;
      if (!object.Equals(QuarantineItemAdded, other.QuarantineItemAdded)) return false;
      if (!object.Equals(QuarantineItemRemoved, other.QuarantineItemRemoved)) return false;
      if (!object.Equals(WscRegistered, other.WscRegistered)) return false;
      if (!object.Equals(OndemandScanprogressCount, other.OndemandScanprogressCount)) return false;
      if (!object.Equals(RealtimeScannedfileCount, other.RealtimeScannedfileCount)) return false;
      if (!object.Equals(TotalFilesCalculationCompleted, other.TotalFilesCalculationCompleted)) return false;
      if (!object.Equals(QuarantineMigrationCompleted, other.QuarantineMigrationCompleted)) return false;
      if (!object.Equals(ExtraAuthUserStatusChanged, other.ExtraAuthUserStatusChanged)) return false;
      if (!object.Equals(ExclusionUpdated, other.ExclusionUpdated)) return false;
      if (!object.Equals(UpdateError, other.UpdateError)) return false;
      // The case numbers are compared directly as well, after all payload getters have matched.
      if (PayloadCase != other.PayloadCase) return false;
      // Unknown fields count: two Events with equal known fields but different unrecognised fields
      // are not equal, while both null counts as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts from 1 and XORs in the hash of each present part, so absent parts leave the value
      // unchanged.
      int hash = 1;
      // Only a present timestamp contributes, mirroring Equals, where two missing timestamps
      // match.
      if (timestamp_ != null) hash ^= Timestamp.GetHashCode();
      // Only the active case adds its payload hash, so equal Events, which share the case and the
      // payload, get equal hashes.
      if (payloadCase_ == PayloadOneofCase.StatusChanged) hash ^= StatusChanged.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.DomainBlacklisted) hash ^= DomainBlacklisted.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.FileDetected) hash ^= FileDetected.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.WebContentCategoryMatch) hash ^= WebContentCategoryMatch.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.InvalidCertificate) hash ^= InvalidCertificate.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.UpdateStatusChanged) hash ^= UpdateStatusChanged.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.UpdateFinished) hash ^= UpdateFinished.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.ScanStatusChanged) hash ^= ScanStatusChanged.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.TotalFilesCalculated) hash ^= TotalFilesCalculated.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.CurrentScannedFileChanged) hash ^= CurrentScannedFileChanged.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.FileScanFinished) hash ^= FileScanFinished.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.MalwareFound) hash ^= MalwareFound.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.RemediationFinished) hash ^= RemediationFinished.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.ScanSessionFinished) hash ^= ScanSessionFinished.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.RealtimeProtectionStatusChanged) hash ^= RealtimeProtectionStatusChanged.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.MalwareDetected) hash ^= MalwareDetected.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.FileAccessBlocked) hash ^= FileAccessBlocked.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.RealtimeRemediationFinished) hash ^= RealtimeRemediationFinished.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.RebootNeeded) hash ^= RebootNeeded.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.BehaviorDetection) hash ^= BehaviorDetection.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.QuickScanNeeded) hash ^= QuickScanNeeded.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.QuarantineItemAdded) hash ^= QuarantineItemAdded.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.QuarantineItemRemoved) hash ^= QuarantineItemRemoved.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.WscRegistered) hash ^= WscRegistered.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.OndemandScanprogressCount) hash ^= OndemandScanprogressCount.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.RealtimeScannedfileCount) hash ^= RealtimeScannedfileCount.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.TotalFilesCalculationCompleted) hash ^= TotalFilesCalculationCompleted.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.QuarantineMigrationCompleted) hash ^= QuarantineMigrationCompleted.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.ExtraAuthUserStatusChanged) hash ^= ExtraAuthUserStatusChanged.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.ExclusionUpdated) hash ^= ExclusionUpdated.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.UpdateError) hash ^= UpdateError.GetHashCode();
      // The case number is mixed in as well: an empty Event ends at 1 ^ 0 = 1, and a RebootNeeded
      // payload adds its own hash and then XORs in 20.
      hash ^= (int) payloadCase_;
      // Unknown fields add to the hash only when present, matching their part in Equals.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON text through the library's diagnostic formatter; the DebuggerDisplay
      // attribute on this class shows the same text.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Hands the stream to the buffer-based writer, which calls InternalWriteTo below with a
      // WriteContext, so both paths produce the same bytes.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in field-number order: timestamp first, then the single active payload, then
      // unknown fields. Tag 10 is field 1 with wire type 2, and WriteMessage prefixes the nested
      // Timestamp with its length.
      if (timestamp_ != null) {
        output.WriteRawTag(10);
        output.WriteMessage(Timestamp);
      }
      // At most one of the payload branches runs, since payloadCase_ holds a single value; with
      // None, none of them writes anything.
      if (payloadCase_ == PayloadOneofCase.StatusChanged) {
        output.WriteRawTag(18);
        output.WriteMessage(StatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.DomainBlacklisted) {
        output.WriteRawTag(26);
        output.WriteMessage(DomainBlacklisted);
      }
      if (payloadCase_ == PayloadOneofCase.FileDetected) {
        output.WriteRawTag(34);
        output.WriteMessage(FileDetected);
      }
      if (payloadCase_ == PayloadOneofCase.WebContentCategoryMatch) {
        output.WriteRawTag(42);
        output.WriteMessage(WebContentCategoryMatch);
      }
      if (payloadCase_ == PayloadOneofCase.InvalidCertificate) {
        output.WriteRawTag(50);
        output.WriteMessage(InvalidCertificate);
      }
      if (payloadCase_ == PayloadOneofCase.UpdateStatusChanged) {
        output.WriteRawTag(58);
        output.WriteMessage(UpdateStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.UpdateFinished) {
        output.WriteRawTag(66);
        output.WriteMessage(UpdateFinished);
      }
      if (payloadCase_ == PayloadOneofCase.ScanStatusChanged) {
        output.WriteRawTag(74);
        output.WriteMessage(ScanStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.TotalFilesCalculated) {
        output.WriteRawTag(82);
        output.WriteMessage(TotalFilesCalculated);
      }
      if (payloadCase_ == PayloadOneofCase.CurrentScannedFileChanged) {
        output.WriteRawTag(90);
        output.WriteMessage(CurrentScannedFileChanged);
      }
      if (payloadCase_ == PayloadOneofCase.FileScanFinished) {
        output.WriteRawTag(98);
        output.WriteMessage(FileScanFinished);
      }
      if (payloadCase_ == PayloadOneofCase.MalwareFound) {
        output.WriteRawTag(106);
        output.WriteMessage(MalwareFound);
      }
      if (payloadCase_ == PayloadOneofCase.RemediationFinished) {
        output.WriteRawTag(114);
        output.WriteMessage(RemediationFinished);
      }
      if (payloadCase_ == PayloadOneofCase.ScanSessionFinished) {
        output.WriteRawTag(122);
        output.WriteMessage(ScanSessionFinished);
      }
      if (payloadCase_ == PayloadOneofCase.RealtimeProtectionStatusChanged) {
        // From field 16 the tag no longer fits in one byte, so WriteRawTag takes the two varint
        // bytes; 130 and 1 encode the tag value 130.
        output.WriteRawTag(130, 1);
        output.WriteMessage(RealtimeProtectionStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.MalwareDetected) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(MalwareDetected);
      }
      if (payloadCase_ == PayloadOneofCase.FileAccessBlocked) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(FileAccessBlocked);
      }
      if (payloadCase_ == PayloadOneofCase.RealtimeRemediationFinished) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(RealtimeRemediationFinished);
      }
      // When the EventRebootNeeded object carries nothing, this branch writes three bytes: 162 and
      // 1 for the tag, then a length of 0.
      if (payloadCase_ == PayloadOneofCase.RebootNeeded) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(RebootNeeded);
      }
      if (payloadCase_ == PayloadOneofCase.BehaviorDetection) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(BehaviorDetection);
      }
      if (payloadCase_ == PayloadOneofCase.QuickScanNeeded) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(QuickScanNeeded);
      }
      if (payloadCase_ == PayloadOneofCase.QuarantineItemAdded) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(QuarantineItemAdded);
      }
      if (payloadCase_ == PayloadOneofCase.QuarantineItemRemoved) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(QuarantineItemRemoved);
      }
      if (payloadCase_ == PayloadOneofCase.WscRegistered) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(WscRegistered);
      }
      if (payloadCase_ == PayloadOneofCase.OndemandScanprogressCount) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(OndemandScanprogressCount);
      }
      if (payloadCase_ == PayloadOneofCase.RealtimeScannedfileCount) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(RealtimeScannedfileCount);
      }
      if (payloadCase_ == PayloadOneofCase.TotalFilesCalculationCompleted) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(TotalFilesCalculationCompleted);
      }
      if (payloadCase_ == PayloadOneofCase.QuarantineMigrationCompleted) {
        output.WriteRawTag(242, 1);
        output.WriteMessage(QuarantineMigrationCompleted);
      }
      if (payloadCase_ == PayloadOneofCase.ExtraAuthUserStatusChanged) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(ExtraAuthUserStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.ExclusionUpdated) {
        // Field 32 uses tag bytes 130 and 2; the first byte is the same as field 16's, and only
        // the second byte tells the two apart.
        output.WriteRawTag(130, 2);
        output.WriteMessage(ExclusionUpdated);
      }
      if (payloadCase_ == PayloadOneofCase.UpdateError) {
        output.WriteRawTag(138, 2);
        output.WriteMessage(UpdateError);
      }
      // Unknown fields are appended last, so bytes that arrived in unrecognised fields go out
      // again when the Event is written, though after the known fields rather than in their first
      // position.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Counts exactly the bytes InternalWriteTo produces; the length prefix written for an Event
      // nested in another message comes from this value, so the two must change in step.
      int size = 0;
      if (timestamp_ != null) {
        // One byte for tag 10 plus ComputeMessageSize, which counts the nested length prefix and
        // the Timestamp's own bytes; a Timestamp of 10 bytes thus costs 1 + 1 + 10 = 12.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Timestamp);
      }
      if (payloadCase_ == PayloadOneofCase.StatusChanged) {
        // Payload fields 2 to 15 have one-byte tags (18 to 122), so each adds 1 before its message
        // size.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.DomainBlacklisted) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DomainBlacklisted);
      }
      if (payloadCase_ == PayloadOneofCase.FileDetected) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FileDetected);
      }
      if (payloadCase_ == PayloadOneofCase.WebContentCategoryMatch) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(WebContentCategoryMatch);
      }
      if (payloadCase_ == PayloadOneofCase.InvalidCertificate) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(InvalidCertificate);
      }
      if (payloadCase_ == PayloadOneofCase.UpdateStatusChanged) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UpdateStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.UpdateFinished) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UpdateFinished);
      }
      if (payloadCase_ == PayloadOneofCase.ScanStatusChanged) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ScanStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.TotalFilesCalculated) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TotalFilesCalculated);
      }
      if (payloadCase_ == PayloadOneofCase.CurrentScannedFileChanged) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(CurrentScannedFileChanged);
      }
      if (payloadCase_ == PayloadOneofCase.FileScanFinished) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FileScanFinished);
      }
      if (payloadCase_ == PayloadOneofCase.MalwareFound) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MalwareFound);
      }
      if (payloadCase_ == PayloadOneofCase.RemediationFinished) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RemediationFinished);
      }
      if (payloadCase_ == PayloadOneofCase.ScanSessionFinished) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ScanSessionFinished);
      }
      if (payloadCase_ == PayloadOneofCase.RealtimeProtectionStatusChanged) {
        // Two bytes for the tag from field 16 onward, as tag 130 needs two varint bytes; a
        // sub-message of size 0 here costs 2 + 1 = 3.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RealtimeProtectionStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.MalwareDetected) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MalwareDetected);
      }
      if (payloadCase_ == PayloadOneofCase.FileAccessBlocked) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FileAccessBlocked);
      }
      if (payloadCase_ == PayloadOneofCase.RealtimeRemediationFinished) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RealtimeRemediationFinished);
      }
      if (payloadCase_ == PayloadOneofCase.RebootNeeded) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RebootNeeded);
      }
      if (payloadCase_ == PayloadOneofCase.BehaviorDetection) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(BehaviorDetection);
      }
      if (payloadCase_ == PayloadOneofCase.QuickScanNeeded) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(QuickScanNeeded);
      }
      if (payloadCase_ == PayloadOneofCase.QuarantineItemAdded) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(QuarantineItemAdded);
      }
      if (payloadCase_ == PayloadOneofCase.QuarantineItemRemoved) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(QuarantineItemRemoved);
      }
      if (payloadCase_ == PayloadOneofCase.WscRegistered) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(WscRegistered);
      }
      if (payloadCase_ == PayloadOneofCase.OndemandScanprogressCount) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(OndemandScanprogressCount);
      }
      if (payloadCase_ == PayloadOneofCase.RealtimeScannedfileCount) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RealtimeScannedfileCount);
      }
      if (payloadCase_ == PayloadOneofCase.TotalFilesCalculationCompleted) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TotalFilesCalculationCompleted);
      }
      if (payloadCase_ == PayloadOneofCase.QuarantineMigrationCompleted) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(QuarantineMigrationCompleted);
      }
      if (payloadCase_ == PayloadOneofCase.ExtraAuthUserStatusChanged) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExtraAuthUserStatusChanged);
      }
      if (payloadCase_ == PayloadOneofCase.ExclusionUpdated) {
        // Still 2 for field 32: its tag 258 also encodes in two bytes, 130 and 2, as every tag up
        // to 16383 does.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExclusionUpdated);
      }
      if (payloadCase_ == PayloadOneofCase.UpdateError) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UpdateError);
      }
      if (_unknownFields != null) {
        // Unknown fields add their recorded size, so the total still matches what InternalWriteTo
        // appends.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Event other) {
      // Merging null returns at once instead of raising an error.
      if (other == null) {
        return;
      }
      // A timestamp in other is merged field by field into this one, after an empty Timestamp is
      // created if this has none. Without a timestamp in other, this one is kept as it is.
      if (other.timestamp_ != null) {
        if (timestamp_ == null) {
          // Assigned through the property so timestamp_ is non-null before MergeFrom below uses
          // it.
          Timestamp = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        Timestamp.MergeFrom(other.Timestamp);
      }
      // other's active payload decides the outcome. If this holds the same case, the payloads are
      // merged; if it holds a different case, the getter returns null, a fresh object is made and
      // the setter replaces the old payload. With other at None, this payload is left untouched.
      switch (other.PayloadCase) {
        case PayloadOneofCase.StatusChanged:
          // Null here means either no payload or a payload of another kind; in both cases the new
          // instance takes over the oneof.
          if (StatusChanged == null) {
            StatusChanged = new global::Torroren.Sdk.EventStatusChanged();
          }
          // Merges other's payload into this Event's own instance, so that instance is changed in
          // place and any reference held to it elsewhere sees the merged values.
          StatusChanged.MergeFrom(other.StatusChanged);
          break;
        case PayloadOneofCase.DomainBlacklisted:
          if (DomainBlacklisted == null) {
            DomainBlacklisted = new global::Torroren.Sdk.EventDomainBlacklisted();
          }
          DomainBlacklisted.MergeFrom(other.DomainBlacklisted);
          break;
        case PayloadOneofCase.FileDetected:
          if (FileDetected == null) {
            FileDetected = new global::Torroren.Sdk.EventFileDetected();
          }
          FileDetected.MergeFrom(other.FileDetected);
          break;
        case PayloadOneofCase.WebContentCategoryMatch:
          if (WebContentCategoryMatch == null) {
            WebContentCategoryMatch = new global::Torroren.Sdk.EventWebContentCategoryMatch();
          }
          WebContentCategoryMatch.MergeFrom(other.WebContentCategoryMatch);
          break;
        case PayloadOneofCase.InvalidCertificate:
          if (InvalidCertificate == null) {
            InvalidCertificate = new global::Torroren.Sdk.EventInvalidCertificate();
          }
          InvalidCertificate.MergeFrom(other.InvalidCertificate);
          break;
        case PayloadOneofCase.UpdateStatusChanged:
          if (UpdateStatusChanged == null) {
            UpdateStatusChanged = new global::Torroren.Sdk.EventUpdateStatusChanged();
          }
          UpdateStatusChanged.MergeFrom(other.UpdateStatusChanged);
          break;
        case PayloadOneofCase.UpdateFinished:
          if (UpdateFinished == null) {
            UpdateFinished = new global::Torroren.Sdk.EventUpdateFinished();
          }
          UpdateFinished.MergeFrom(other.UpdateFinished);
          break;
        case PayloadOneofCase.ScanStatusChanged:
          if (ScanStatusChanged == null) {
            ScanStatusChanged = new global::Torroren.Sdk.EventScanStatusChanged();
          }
          ScanStatusChanged.MergeFrom(other.ScanStatusChanged);
          break;
        case PayloadOneofCase.TotalFilesCalculated:
          if (TotalFilesCalculated == null) {
            TotalFilesCalculated = new global::Torroren.Sdk.EventTotalFilesCalculated();
          }
          TotalFilesCalculated.MergeFrom(other.TotalFilesCalculated);
          break;
        case PayloadOneofCase.CurrentScannedFileChanged:
          if (CurrentScannedFileChanged == null) {
            CurrentScannedFileChanged = new global::Torroren.Sdk.EventCurrentScannedFileChanged();
          }
          CurrentScannedFileChanged.MergeFrom(other.CurrentScannedFileChanged);
          break;
        case PayloadOneofCase.FileScanFinished:
          if (FileScanFinished == null) {
            FileScanFinished = new global::Torroren.Sdk.EventFileScanFinished();
          }
          FileScanFinished.MergeFrom(other.FileScanFinished);
          break;
        case PayloadOneofCase.MalwareFound:
          if (MalwareFound == null) {
            MalwareFound = new global::Torroren.Sdk.EventMalwareFound();
          }
          MalwareFound.MergeFrom(other.MalwareFound);
          break;
        case PayloadOneofCase.RemediationFinished:
          if (RemediationFinished == null) {
            RemediationFinished = new global::Torroren.Sdk.EventRemediationFinished();
          }
          RemediationFinished.MergeFrom(other.RemediationFinished);
          break;
        case PayloadOneofCase.ScanSessionFinished:
          if (ScanSessionFinished == null) {
            ScanSessionFinished = new global::Torroren.Sdk.EventScanSessionFinished();
          }
          ScanSessionFinished.MergeFrom(other.ScanSessionFinished);
          break;
        case PayloadOneofCase.RealtimeProtectionStatusChanged:
          if (RealtimeProtectionStatusChanged == null) {
            RealtimeProtectionStatusChanged = new global::Torroren.Sdk.EventRealTimeProtectionStatusChanged();
          }
          RealtimeProtectionStatusChanged.MergeFrom(other.RealtimeProtectionStatusChanged);
          break;
        case PayloadOneofCase.MalwareDetected:
          if (MalwareDetected == null) {
            MalwareDetected = new global::Torroren.Sdk.EventMalwareDetected();
          }
          MalwareDetected.MergeFrom(other.MalwareDetected);
          break;
        case PayloadOneofCase.FileAccessBlocked:
          if (FileAccessBlocked == null) {
            FileAccessBlocked = new global::Torroren.Sdk.EventFileAccessBlocked();
          }
          FileAccessBlocked.MergeFrom(other.FileAccessBlocked);
          break;
        case PayloadOneofCase.RealtimeRemediationFinished:
          if (RealtimeRemediationFinished == null) {
            RealtimeRemediationFinished = new global::Torroren.Sdk.EventRealTimeRemediationFinished();
          }
          RealtimeRemediationFinished.MergeFrom(other.RealtimeRemediationFinished);
          break;
        case PayloadOneofCase.RebootNeeded:
          if (RebootNeeded == null) {
            RebootNeeded = new global::Torroren.Sdk.EventRebootNeeded();
          }
          // Although EventRebootNeeded lists no fields, this merge still leaves the case at
          // RebootNeeded, replacing any other payload this Event held.
          RebootNeeded.MergeFrom(other.RebootNeeded);
          break;
        case PayloadOneofCase.BehaviorDetection:
          if (BehaviorDetection == null) {
            BehaviorDetection = new global::Torroren.Sdk.EventBehaviorDetection();
          }
          BehaviorDetection.MergeFrom(other.BehaviorDetection);
          break;
        case PayloadOneofCase.QuickScanNeeded:
          if (QuickScanNeeded == null) {
            QuickScanNeeded = new global::Torroren.Sdk.EventQuickScanNeeded();
          }
          QuickScanNeeded.MergeFrom(other.QuickScanNeeded);
          break;
        case PayloadOneofCase.QuarantineItemAdded:
          if (QuarantineItemAdded == null) {
            QuarantineItemAdded = new global::Torroren.Sdk.EventQuarantineItemAdded();
          }
          QuarantineItemAdded.MergeFrom(other.QuarantineItemAdded);
          break;
        case PayloadOneofCase.QuarantineItemRemoved:
          if (QuarantineItemRemoved == null) {
            QuarantineItemRemoved = new global::Torroren.Sdk.EventQuarantineItemRemoved();
          }
          QuarantineItemRemoved.MergeFrom(other.QuarantineItemRemoved);
          break;
        case PayloadOneofCase.WscRegistered:
          if (WscRegistered == null) {
            WscRegistered = new global::Torroren.Sdk.EventWscRegistered();
          }
          WscRegistered.MergeFrom(other.WscRegistered);
          break;
        case PayloadOneofCase.OndemandScanprogressCount:
          // The new instance has to be an EventScanProgressCount, the type the
          // OndemandScanprogressCount getter casts payload_ to.
          if (OndemandScanprogressCount == null) {
            OndemandScanprogressCount = new global::Torroren.Sdk.EventScanProgressCount();
          }
          OndemandScanprogressCount.MergeFrom(other.OndemandScanprogressCount);
          break;
        case PayloadOneofCase.RealtimeScannedfileCount:
          if (RealtimeScannedfileCount == null) {
            RealtimeScannedfileCount = new global::Torroren.Sdk.EventRealTimeScannedFileCount();
          }
          RealtimeScannedfileCount.MergeFrom(other.RealtimeScannedfileCount);
          break;
        case PayloadOneofCase.TotalFilesCalculationCompleted:
          if (TotalFilesCalculationCompleted == null) {
            TotalFilesCalculationCompleted = new global::Torroren.Sdk.EventTotalFilesCalculationFinished();
          }
          TotalFilesCalculationCompleted.MergeFrom(other.TotalFilesCalculationCompleted);
          break;
        case PayloadOneofCase.QuarantineMigrationCompleted:
          if (QuarantineMigrationCompleted == null) {
            QuarantineMigrationCompleted = new global::Torroren.Sdk.EventQuarantineMigrationCompleted();
          }
          QuarantineMigrationCompleted.MergeFrom(other.QuarantineMigrationCompleted);
          break;
        case PayloadOneofCase.ExtraAuthUserStatusChanged:
          if (ExtraAuthUserStatusChanged == null) {
            ExtraAuthUserStatusChanged = new global::Torroren.Sdk.EventExtraAuthUserStatusChanged();
          }
          ExtraAuthUserStatusChanged.MergeFrom(other.ExtraAuthUserStatusChanged);
          break;
        case PayloadOneofCase.ExclusionUpdated:
          if (ExclusionUpdated == null) {
            ExclusionUpdated = new global::Torroren.Sdk.EventExclusionUpdated();
          }
          ExclusionUpdated.MergeFrom(other.ExclusionUpdated);
          break;
        case PayloadOneofCase.UpdateError:
          if (UpdateError == null) {
            UpdateError = new global::Torroren.Sdk.EventUpdateError();
          }
          UpdateError.MergeFrom(other.UpdateError);
          break;
      }

      // Combines both unknown field sets; the result is null only when both inputs are null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Parses through the buffer-based reader, which calls InternalMergeFrom below. Fields read
      // are merged into what this Event already holds, not into a cleared instance.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      // ReadTag returns 0 at the end of the input, which ends the loop; each nonzero tag is the
      // field number times 8 plus the wire type.
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group, so this Event was being read as a group inside
        // another message; the loop returns and leaves the end marker to the caller.
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
            // Any tag without a case, including a known field number sent with an unexpected wire
            // type (field 2 as a varint gives tag 16, not 18), is kept in _unknownFields rather
            // than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A timestamp that appears twice is merged: the second occurrence fills in or
            // overrides fields of the first instead of replacing the object.
            if (timestamp_ == null) {
              Timestamp = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            // ReadMessage reads the length prefix and then merges that many bytes into the
            // existing Timestamp.
            input.ReadMessage(Timestamp);
            break;
          }
          case 18: {
            // A new object is built for each occurrence, filled first from any StatusChanged
            // already set and then from the input. Repeated occurrences of one payload field
            // therefore merge, while the stored instance is replaced rather than changed in place.
            global::Torroren.Sdk.EventStatusChanged subBuilder = new global::Torroren.Sdk.EventStatusChanged();
            if (payloadCase_ == PayloadOneofCase.StatusChanged) {
              // Copying the current payload first lets fields absent from the new bytes keep their
              // earlier values.
              subBuilder.MergeFrom(StatusChanged);
            }
            // ReadMessage reads the length and then only that many bytes into subBuilder; a length
            // that runs past the end of the input makes the parse fail.
            input.ReadMessage(subBuilder);
            // The setter switches the case to StatusChanged, so a later field of another payload
            // kind in the same bytes replaces this one: the last payload on the wire wins.
            StatusChanged = subBuilder;
            break;
          }
          case 26: {
            global::Torroren.Sdk.EventDomainBlacklisted subBuilder = new global::Torroren.Sdk.EventDomainBlacklisted();
            if (payloadCase_ == PayloadOneofCase.DomainBlacklisted) {
              subBuilder.MergeFrom(DomainBlacklisted);
            }
            input.ReadMessage(subBuilder);
            DomainBlacklisted = subBuilder;
            break;
          }
          case 34: {
            global::Torroren.Sdk.EventFileDetected subBuilder = new global::Torroren.Sdk.EventFileDetected();
            if (payloadCase_ == PayloadOneofCase.FileDetected) {
              subBuilder.MergeFrom(FileDetected);
            }
            input.ReadMessage(subBuilder);
            FileDetected = subBuilder;
            break;
          }
          case 42: {
            global::Torroren.Sdk.EventWebContentCategoryMatch subBuilder = new global::Torroren.Sdk.EventWebContentCategoryMatch();
            if (payloadCase_ == PayloadOneofCase.WebContentCategoryMatch) {
              subBuilder.MergeFrom(WebContentCategoryMatch);
            }
            input.ReadMessage(subBuilder);
            WebContentCategoryMatch = subBuilder;
            break;
          }
          case 50: {
            global::Torroren.Sdk.EventInvalidCertificate subBuilder = new global::Torroren.Sdk.EventInvalidCertificate();
            if (payloadCase_ == PayloadOneofCase.InvalidCertificate) {
              subBuilder.MergeFrom(InvalidCertificate);
            }
            input.ReadMessage(subBuilder);
            InvalidCertificate = subBuilder;
            break;
          }
          case 58: {
            global::Torroren.Sdk.EventUpdateStatusChanged subBuilder = new global::Torroren.Sdk.EventUpdateStatusChanged();
            if (payloadCase_ == PayloadOneofCase.UpdateStatusChanged) {
              subBuilder.MergeFrom(UpdateStatusChanged);
            }
            input.ReadMessage(subBuilder);
            UpdateStatusChanged = subBuilder;
            break;
          }
          case 66: {
            global::Torroren.Sdk.EventUpdateFinished subBuilder = new global::Torroren.Sdk.EventUpdateFinished();
            if (payloadCase_ == PayloadOneofCase.UpdateFinished) {
              subBuilder.MergeFrom(UpdateFinished);
            }
            input.ReadMessage(subBuilder);
            UpdateFinished = subBuilder;
            break;
          }
          case 74: {
            global::Torroren.Sdk.EventScanStatusChanged subBuilder = new global::Torroren.Sdk.EventScanStatusChanged();
            if (payloadCase_ == PayloadOneofCase.ScanStatusChanged) {
              subBuilder.MergeFrom(ScanStatusChanged);
            }
            input.ReadMessage(subBuilder);
            ScanStatusChanged = subBuilder;
            break;
          }
          case 82: {
            global::Torroren.Sdk.EventTotalFilesCalculated subBuilder = new global::Torroren.Sdk.EventTotalFilesCalculated();
            if (payloadCase_ == PayloadOneofCase.TotalFilesCalculated) {
              subBuilder.MergeFrom(TotalFilesCalculated);
            }
            input.ReadMessage(subBuilder);
            TotalFilesCalculated = subBuilder;
            break;
          }
          case 90: {
            global::Torroren.Sdk.EventCurrentScannedFileChanged subBuilder = new global::Torroren.Sdk.EventCurrentScannedFileChanged();
            if (payloadCase_ == PayloadOneofCase.CurrentScannedFileChanged) {
              subBuilder.MergeFrom(CurrentScannedFileChanged);
            }
            input.ReadMessage(subBuilder);
            CurrentScannedFileChanged = subBuilder;
            break;
          }
          case 98: {
            global::Torroren.Sdk.EventFileScanFinished subBuilder = new global::Torroren.Sdk.EventFileScanFinished();
            if (payloadCase_ == PayloadOneofCase.FileScanFinished) {
              subBuilder.MergeFrom(FileScanFinished);
            }
            input.ReadMessage(subBuilder);
            FileScanFinished = subBuilder;
            break;
          }
          case 106: {
            global::Torroren.Sdk.EventMalwareFound subBuilder = new global::Torroren.Sdk.EventMalwareFound();
            if (payloadCase_ == PayloadOneofCase.MalwareFound) {
              subBuilder.MergeFrom(MalwareFound);
            }
            input.ReadMessage(subBuilder);
            MalwareFound = subBuilder;
            break;
          }
          case 114: {
            global::Torroren.Sdk.EventRemediationFinished subBuilder = new global::Torroren.Sdk.EventRemediationFinished();
            if (payloadCase_ == PayloadOneofCase.RemediationFinished) {
              subBuilder.MergeFrom(RemediationFinished);
            }
            input.ReadMessage(subBuilder);
            RemediationFinished = subBuilder;
            break;
          }
          case 122: {
            global::Torroren.Sdk.EventScanSessionFinished subBuilder = new global::Torroren.Sdk.EventScanSessionFinished();
            if (payloadCase_ == PayloadOneofCase.ScanSessionFinished) {
              subBuilder.MergeFrom(ScanSessionFinished);
            }
            input.ReadMessage(subBuilder);
            ScanSessionFinished = subBuilder;
            break;
          }
          // Case 130 is the decoded two-byte tag of field 16 (bytes 130 and 1); ReadTag has
          // already combined the varint bytes, so the switch compares whole values.
          case 130: {
            global::Torroren.Sdk.EventRealTimeProtectionStatusChanged subBuilder = new global::Torroren.Sdk.EventRealTimeProtectionStatusChanged();
            if (payloadCase_ == PayloadOneofCase.RealtimeProtectionStatusChanged) {
              subBuilder.MergeFrom(RealtimeProtectionStatusChanged);
            }
            input.ReadMessage(subBuilder);
            RealtimeProtectionStatusChanged = subBuilder;
            break;
          }
          case 138: {
            global::Torroren.Sdk.EventMalwareDetected subBuilder = new global::Torroren.Sdk.EventMalwareDetected();
            if (payloadCase_ == PayloadOneofCase.MalwareDetected) {
              subBuilder.MergeFrom(MalwareDetected);
            }
            input.ReadMessage(subBuilder);
            MalwareDetected = subBuilder;
            break;
          }
          case 146: {
            global::Torroren.Sdk.EventFileAccessBlocked subBuilder = new global::Torroren.Sdk.EventFileAccessBlocked();
            if (payloadCase_ == PayloadOneofCase.FileAccessBlocked) {
              subBuilder.MergeFrom(FileAccessBlocked);
            }
            input.ReadMessage(subBuilder);
            FileAccessBlocked = subBuilder;
            break;
          }
          case 154: {
            global::Torroren.Sdk.EventRealTimeRemediationFinished subBuilder = new global::Torroren.Sdk.EventRealTimeRemediationFinished();
            if (payloadCase_ == PayloadOneofCase.RealtimeRemediationFinished) {
              subBuilder.MergeFrom(RealtimeRemediationFinished);
            }
            input.ReadMessage(subBuilder);
            RealtimeRemediationFinished = subBuilder;
            break;
          }
          // Tag 162, field 20: an empty length-delimited body still sets the RebootNeeded case,
          // because the setter receives the non-null subBuilder even when no bytes were read into
          // it.
          case 162: {
            global::Torroren.Sdk.EventRebootNeeded subBuilder = new global::Torroren.Sdk.EventRebootNeeded();
            if (payloadCase_ == PayloadOneofCase.RebootNeeded) {
              subBuilder.MergeFrom(RebootNeeded);
            }
            input.ReadMessage(subBuilder);
            RebootNeeded = subBuilder;
            break;
          }
          case 170: {
            global::Torroren.Sdk.EventBehaviorDetection subBuilder = new global::Torroren.Sdk.EventBehaviorDetection();
            if (payloadCase_ == PayloadOneofCase.BehaviorDetection) {
              subBuilder.MergeFrom(BehaviorDetection);
            }
            input.ReadMessage(subBuilder);
            BehaviorDetection = subBuilder;
            break;
          }
          case 178: {
            global::Torroren.Sdk.EventQuickScanNeeded subBuilder = new global::Torroren.Sdk.EventQuickScanNeeded();
            if (payloadCase_ == PayloadOneofCase.QuickScanNeeded) {
              subBuilder.MergeFrom(QuickScanNeeded);
            }
            input.ReadMessage(subBuilder);
            QuickScanNeeded = subBuilder;
            break;
          }
          case 186: {
            global::Torroren.Sdk.EventQuarantineItemAdded subBuilder = new global::Torroren.Sdk.EventQuarantineItemAdded();
            if (payloadCase_ == PayloadOneofCase.QuarantineItemAdded) {
              subBuilder.MergeFrom(QuarantineItemAdded);
            }
            input.ReadMessage(subBuilder);
            QuarantineItemAdded = subBuilder;
            break;
          }
          case 194: {
            global::Torroren.Sdk.EventQuarantineItemRemoved subBuilder = new global::Torroren.Sdk.EventQuarantineItemRemoved();
            if (payloadCase_ == PayloadOneofCase.QuarantineItemRemoved) {
              subBuilder.MergeFrom(QuarantineItemRemoved);
            }
            input.ReadMessage(subBuilder);
            QuarantineItemRemoved = subBuilder;
            break;
          }
          // Tag 210 is field 26; tag 202 for field 25 has no case and goes to the default branch.
          case 210: {
            global::Torroren.Sdk.EventWscRegistered subBuilder = new global::Torroren.Sdk.EventWscRegistered();
            if (payloadCase_ == PayloadOneofCase.WscRegistered) {
              subBuilder.MergeFrom(WscRegistered);
            }
            input.ReadMessage(subBuilder);
            WscRegistered = subBuilder;
            break;
          }
          case 218: {
            global::Torroren.Sdk.EventScanProgressCount subBuilder = new global::Torroren.Sdk.EventScanProgressCount();
            if (payloadCase_ == PayloadOneofCase.OndemandScanprogressCount) {
              subBuilder.MergeFrom(OndemandScanprogressCount);
            }
            input.ReadMessage(subBuilder);
            OndemandScanprogressCount = subBuilder;
            break;
          }
          case 226: {
            global::Torroren.Sdk.EventRealTimeScannedFileCount subBuilder = new global::Torroren.Sdk.EventRealTimeScannedFileCount();
            if (payloadCase_ == PayloadOneofCase.RealtimeScannedfileCount) {
              subBuilder.MergeFrom(RealtimeScannedfileCount);
            }
            input.ReadMessage(subBuilder);
            RealtimeScannedfileCount = subBuilder;
            break;
          }
          case 234: {
            global::Torroren.Sdk.EventTotalFilesCalculationFinished subBuilder = new global::Torroren.Sdk.EventTotalFilesCalculationFinished();
            if (payloadCase_ == PayloadOneofCase.TotalFilesCalculationCompleted) {
              subBuilder.MergeFrom(TotalFilesCalculationCompleted);
            }
            input.ReadMessage(subBuilder);
            TotalFilesCalculationCompleted = subBuilder;
            break;
          }
          case 242: {
            global::Torroren.Sdk.EventQuarantineMigrationCompleted subBuilder = new global::Torroren.Sdk.EventQuarantineMigrationCompleted();
            if (payloadCase_ == PayloadOneofCase.QuarantineMigrationCompleted) {
              subBuilder.MergeFrom(QuarantineMigrationCompleted);
            }
            input.ReadMessage(subBuilder);
            QuarantineMigrationCompleted = subBuilder;
            break;
          }
          case 250: {
            global::Torroren.Sdk.EventExtraAuthUserStatusChanged subBuilder = new global::Torroren.Sdk.EventExtraAuthUserStatusChanged();
            if (payloadCase_ == PayloadOneofCase.ExtraAuthUserStatusChanged) {
              subBuilder.MergeFrom(ExtraAuthUserStatusChanged);
            }
            input.ReadMessage(subBuilder);
            ExtraAuthUserStatusChanged = subBuilder;
            break;
          }
          // Tag 258 for field 32, which arrives as the bytes 130 and 2.
          case 258: {
            global::Torroren.Sdk.EventExclusionUpdated subBuilder = new global::Torroren.Sdk.EventExclusionUpdated();
            if (payloadCase_ == PayloadOneofCase.ExclusionUpdated) {
              subBuilder.MergeFrom(ExclusionUpdated);
            }
            input.ReadMessage(subBuilder);
            ExclusionUpdated = subBuilder;
            break;
          }
          // Tag 266 for field 33, the highest case here; tags of any larger field number have no
          // case and go to the unknown fields.
          case 266: {
            global::Torroren.Sdk.EventUpdateError subBuilder = new global::Torroren.Sdk.EventUpdateError();
            if (payloadCase_ == PayloadOneofCase.UpdateError) {
              subBuilder.MergeFrom(UpdateError);
            }
            input.ReadMessage(subBuilder);
            UpdateError = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
