#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Ipc.Protos.SSApp {
  /// <summary>Holder for service descriptors</summary>
  public static partial class SSApp
  {
    /// <summary>
    /// All 57 handlers are bound in one pass. The serviceImpl == null test on every line lets a
    /// caller pass null and register the descriptors with null handlers, because building a
    /// delegate from an instance method group on a null reference throws NullReferenceException.
    /// AddMethod is generic, so each delegate's request and response type arguments must match its
    /// descriptor's, or the file does not compile; changing a message type means changing both.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, SSAppBase serviceImpl)
    {
      // Subscribe is server-streaming. Its handler receives one SubscribeRequest together with a
      // stream writer and a ServerCallContext, and it may write any number of SubscribeResponse
      // messages before its returned Task completes, instead of returning a single reply.
      serviceBinder.AddMethod(__Method_Subscribe, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Ipc.Protos.SSApp.SubscribeRequest, global::Ipc.Protos.SSApp.SubscribeResponse>(serviceImpl.Subscribe));
      // A unary handler takes a request and a ServerCallContext and returns a Task of one
      // response. GetAppState, GetPreferences and GetUiState each pair a request message of their
      // own with a response message of their own.
      serviceBinder.AddMethod(__Method_GetAppState, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.AppStateRequest, global::Ipc.Protos.SSApp.AppStateResponse>(serviceImpl.GetAppState));
      serviceBinder.AddMethod(__Method_GetPreferences, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.PreferencesRequest, global::Ipc.Protos.SSApp.PreferencesResponse>(serviceImpl.GetPreferences));
      serviceBinder.AddMethod(__Method_GetUiState, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.UiStateRequest, global::Ipc.Protos.SSApp.UiStateResponse>(serviceImpl.GetUiState));
      // Login and Signup take different request types but share LoginSignupResponse, so a change
      // to that message affects the replies of both RPCs.
      serviceBinder.AddMethod(__Method_Login, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.LoginRequest, global::Ipc.Protos.SSApp.LoginSignupResponse>(serviceImpl.Login));
      serviceBinder.AddMethod(__Method_Signup, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SignupRequest, global::Ipc.Protos.SSApp.LoginSignupResponse>(serviceImpl.Signup));
      serviceBinder.AddMethod(__Method_Logout, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.LogoutRequest, global::Ipc.Protos.SSApp.LogoutResponse>(serviceImpl.Logout));
      // These three RPCs take and return Empty: the request carries no fields, and the caller
      // learns only whether the call ended with an OK status or an error.
      serviceBinder.AddMethod(__Method_SuspendAccountPolling, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SuspendAccountPolling));
      serviceBinder.AddMethod(__Method_ResumeAccountPolling, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ResumeAccountPolling));
      serviceBinder.AddMethod(__Method_RefreshUserAccount, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.RefreshUserAccount));
      // Several setters from here on take a typed request but answer Empty, so the client gets no
      // data back, only the call's status.
      serviceBinder.AddMethod(__Method_SetPasswordVaultExported, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.PasswordVaultExportedStateRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetPasswordVaultExported));
      serviceBinder.AddMethod(__Method_SetBreachTimeStamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetBreachTimeStampRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetBreachTimeStamp));
      serviceBinder.AddMethod(__Method_SetReviewSubmitted, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetReviewSubmittedRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetReviewSubmitted));
      // LicenceStatus and MigratePasswordVaultUserAccount reverse that shape: they take no input
      // fields and return a typed response.
      serviceBinder.AddMethod(__Method_LicenceStatus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Ipc.Protos.SSApp.LicenceStatusResponse>(serviceImpl.LicenceStatus));
      serviceBinder.AddMethod(__Method_MigratePasswordVaultUserAccount, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Ipc.Protos.SSApp.MigratePasswordVaultUserAccountResponse>(serviceImpl.MigratePasswordVaultUserAccount));
      serviceBinder.AddMethod(__Method_SetUserLanguage, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetUserLanguageRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetUserLanguage));
      serviceBinder.AddMethod(__Method_SetUserVpnPreferences, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetUserVpnPreferencesRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetUserVpnPreferences));
      // SaveAdvancedSettings returns a response type of its own rather than Empty, unlike the
      // setter that follows it.
      serviceBinder.AddMethod(__Method_SaveAdvancedSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SaveAdvancedSettingsRequest, global::Ipc.Protos.SSApp.SaveAdvancedSettingsRespone>(serviceImpl.SaveAdvancedSettings));
      serviceBinder.AddMethod(__Method_SaveCleanUpScanSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SaveCleanUpScanSettingsRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SaveCleanUpScanSettings));
      // GenerateLogFiles is server-streaming: one GenerateLogFilesRequest can yield a sequence of
      // GenerateLogFilesResponse messages, which a client reads in turn until the stream ends.
      serviceBinder.AddMethod(__Method_GenerateLogFiles, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Ipc.Protos.SSApp.GenerateLogFilesRequest, global::Ipc.Protos.SSApp.GenerateLogFilesResponse>(serviceImpl.GenerateLogFiles));
      serviceBinder.AddMethod(__Method_PurchaseAddon, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.AddonPurchaseRequest, global::Ipc.Protos.SSApp.AddonPurchaseResponse>(serviceImpl.PurchaseAddon));
      serviceBinder.AddMethod(__Method_CheckLicenseEmail, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.CheckEmailLicenseRequest, global::Ipc.Protos.SSApp.CheckEmailLicenseResponse>(serviceImpl.CheckLicenseEmail));
      // AddAllowListItem is unary, but RemoveAllowListItem on the next line is server-streaming,
      // so a client cannot call both the same way: one awaits a single reply, the other reads a
      // stream.
      serviceBinder.AddMethod(__Method_AddAllowListItem, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.AddAllowListItemRequest, global::Ipc.Protos.SSApp.AddAllowListItemResponse>(serviceImpl.AddAllowListItem));
      serviceBinder.AddMethod(__Method_RemoveAllowListItem, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Ipc.Protos.SSApp.RemoveAllowListItemRequest, global::Ipc.Protos.SSApp.RemoveAllowListItemResponse>(serviceImpl.RemoveAllowListItem));
      serviceBinder.AddMethod(__Method_SetScanSchedules, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetScanSchedulesRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetScanSchedules));
      serviceBinder.AddMethod(__Method_UpdateGameModeSetting, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.UpdateGameModeSettingRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.UpdateGameModeSetting));
      serviceBinder.AddMethod(__Method_UpdateNotificationsSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.UpdateNotificationsSettingsRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.UpdateNotificationsSettings));
      serviceBinder.AddMethod(__Method_UpdatePasswordVaultSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.UpdatePasswordVaultSettingsRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.UpdatePasswordVaultSettings));
      serviceBinder.AddMethod(__Method_ConvertFreeAccountToEvaluation, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Ipc.Protos.SSApp.ConvertFreeAccountToEvaluationResponse>(serviceImpl.ConvertFreeAccountToEvaluation));
      // CheckForAppUpdate and WaitForEppInitialisation are both server-streaming. The second takes
      // Empty as its request, so its stream is opened with no input at all.
      serviceBinder.AddMethod(__Method_CheckForAppUpdate, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Ipc.Protos.SSApp.CheckForAppUpdateRequest, global::Ipc.Protos.SSApp.CheckForAppUpdateResponse>(serviceImpl.CheckForAppUpdate));
      serviceBinder.AddMethod(__Method_WaitForEppInitialisation, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Ipc.Protos.SSApp.WaitForEppInitialisationResponse>(serviceImpl.WaitForEppInitialisation));
      serviceBinder.AddMethod(__Method_SetRateWindowShown, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.RateWindowShownRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetRateWindowShown));
      // The request type here is LastQuarantineNotificationUtc, a name without the Request suffix
      // that nearby messages use. It must still match the descriptor's type argument exactly.
      serviceBinder.AddMethod(__Method_SetLastQuarantineNotificationTimestamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.LastQuarantineNotificationUtc, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetLastQuarantineNotificationTimestamp));
      serviceBinder.AddMethod(__Method_SetLastQuarantineViewedTimestamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetLastQuarantineViewedTimestampRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetLastQuarantineViewedTimestamp));
      // SetNotificationTimer and SetInboxTimer are Empty-to-Empty like the polling calls above, so
      // the request supplies no values for them.
      serviceBinder.AddMethod(__Method_SetNotificationTimer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetNotificationTimer));
      serviceBinder.AddMethod(__Method_SetInboxTimer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetInboxTimer));
      // RevertEvaluationTrialToFreeAccount takes Empty and returns a typed response, the same
      // shape as ConvertFreeAccountToEvaluation above.
      serviceBinder.AddMethod(__Method_RevertEvaluationTrialToFreeAccount, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Ipc.Protos.SSApp.RevertEvaluationTrialToFreeAccountResponse>(serviceImpl.RevertEvaluationTrialToFreeAccount));
      // CheckForNewDefinitions is the sixth and last server-streaming RPC here, and it starts from
      // an Empty request.
      serviceBinder.AddMethod(__Method_CheckForNewDefinitions, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Ipc.Protos.SSApp.CheckForNewDefinitionsResponse>(serviceImpl.CheckForNewDefinitions));
      serviceBinder.AddMethod(__Method_SetUserUiTheme, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetUserUiThemeRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetUserUiTheme));
      serviceBinder.AddMethod(__Method_SetScheduledScanDoneTimestamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SetScheduledScanDoneRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetScheduledScanDoneTimestamp));
      // SetShowOnceNotificationDone and SaveCustomScan are setters that return typed responses
      // instead of Empty, so their handlers must build and return a response message.
      serviceBinder.AddMethod(__Method_SetShowOnceNotificationDone, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.ShowOnceNotificationDoneRequest, global::Ipc.Protos.SSApp.ShowOnceNotificationDoneResponse>(serviceImpl.SetShowOnceNotificationDone));
      serviceBinder.AddMethod(__Method_SaveCustomScan, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.SaveCustomScanRequest, global::Ipc.Protos.SSApp.SaveCustomScanResponse>(serviceImpl.SaveCustomScan));
      serviceBinder.AddMethod(__Method_InstallBrowserExtensions, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.BrowserExtensionInstallRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.InstallBrowserExtensions));
      // SendVerifyLinkEmail returns a VerifyLinkEmailResponse, while
      // TriggerVerifyLinkEmailNotification on the next line is Empty-to-Empty.
      serviceBinder.AddMethod(__Method_SendVerifyLinkEmail, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.VerifyLinkEmailRequest, global::Ipc.Protos.SSApp.VerifyLinkEmailResponse>(serviceImpl.SendVerifyLinkEmail));
      serviceBinder.AddMethod(__Method_TriggerVerifyLinkEmailNotification, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.TriggerVerifyLinkEmailNotification));
      serviceBinder.AddMethod(__Method_EnableAutoRenewal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.EnableAutoRenewalRequest, global::Ipc.Protos.SSApp.EnableAutoRenewalResponse>(serviceImpl.EnableAutoRenewal));
      serviceBinder.AddMethod(__Method_CompleteSetupNotificationShown, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.CompleteSetupNotificationShown));
      // These three compliance RPCs take three different request messages but share
      // ComplianceTermsResponse, so all three handlers return the same type.
      serviceBinder.AddMethod(__Method_SendComplianceTermsShownRequest, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.ComplianceTermsShownRequest, global::Ipc.Protos.SSApp.ComplianceTermsResponse>(serviceImpl.SendComplianceTermsShownRequest));
      serviceBinder.AddMethod(__Method_SendComplianceTermsCheckedRequest, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.ComplianceTermsCheckedRequest, global::Ipc.Protos.SSApp.ComplianceTermsResponse>(serviceImpl.SendComplianceTermsCheckedRequest));
      serviceBinder.AddMethod(__Method_SendComplianceTermsSubmittedRequest, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.ComplianceSubmittedRequest, global::Ipc.Protos.SSApp.ComplianceTermsResponse>(serviceImpl.SendComplianceTermsSubmittedRequest));
      // SendCompleteSetupAppInstalled takes no input, whereas ReportAppInstall on the next line
      // carries an AppInstallRequest. Both answer Empty.
      serviceBinder.AddMethod(__Method_SendCompleteSetupAppInstalled, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SendCompleteSetupAppInstalled));
      serviceBinder.AddMethod(__Method_ReportAppInstall, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.AppInstallRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReportAppInstall));
      serviceBinder.AddMethod(__Method_DismissCompleteSetupProduct, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.DismissCompleteSetupProductRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DismissCompleteSetupProduct));
      // CrossBrandInstallAttempt and CrossBrandInstallSuccess use the same
      // CrossBrandInstallRequest type. They are told apart only by their descriptors and by the
      // handler methods bound to them.
      serviceBinder.AddMethod(__Method_CrossBrandInstallAttempt, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.CrossBrandInstallRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.CrossBrandInstallAttempt));
      serviceBinder.AddMethod(__Method_CrossBrandInstallSuccess, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.CrossBrandInstallRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.CrossBrandInstallSuccess));
      serviceBinder.AddMethod(__Method_SetCleanUpScanDone, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.CleanUpDoneRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetCleanUpScanDone));
      // PromoteTaskBarIcon is the final registration. An RPC that has a descriptor but no
      // AddMethod line here is never bound to this binder.
      serviceBinder.AddMethod(__Method_PromoteTaskBarIcon, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Ipc.Protos.SSApp.PromoteTaskbarIconRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.PromoteTaskBarIcon));
    }

  }
}
#endregion
