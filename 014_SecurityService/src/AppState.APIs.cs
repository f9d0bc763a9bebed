/*
 * Connects API client events to locally persisted state. A shared response handler runs under a
 * lock. Per-request completion hooks copy response fields into ApiCredentials, Account,
 * AddonStatus or UIState and save them through LiteDbManager. Some hooks also push account changes
 * to subscribers. Authentication errors trigger a single logout at a time. A WebShield safelist
 * hook merges server-sent names into the user's allowed items and reapplies exclusions once
 * antivirus is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using Brand;
using Ipc.Protos.SSApp;
using SecurityService.Configuration.IpcDtoHelpers;
using SystemTools;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr;
using Utilizr.Extensions;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Win.Extensions;
using VPN;
using static SecurityService.Configuration.LiteDbManager;
using Account = SecurityService.Configuration.LocalDisk.Account;
using ApiCredentials = SecurityService.Configuration.LocalDisk.ApiCredentials;
using LiteDbManager = SecurityService.Configuration.LiteDbManager;
using UIState = SecurityService.Configuration.LocalDisk.UIState;
using UserPreferences = SecurityService.Configuration.LocalDisk.UserPreferences;
using Api.WebShield.Requests;
using Requests = DorveNia.Api.Requests;

namespace SecurityService;

public partial class AppState
{
  private void SetupApiHooks()
  {
    APIClient.ResponseReceived += (response, requestType) =>
    {
      // The lock stops concurrent responses from running APIClientOnResponseReceived at the same
      // time. Any exception is logged and swallowed, so it does not escape the event handler.
      lock (ANY_RESPONSE_HANDLER_LOCK)
      {
        try
        {
          APIClientOnResponseReceived(response, requestType);
        }
        catch (Exception ex)
        {
          Log.Exception(ex);
        }
      }
    };

    APIClient.AddCustomRequestCompleteHook<AuthEncRequest, BaseResponse<AuthEncResponse>>((request, response) =>
    {
      Log.Info($"Hook for request: {request.Endpoint}");
      // The three authentication hooks take the token from a differently named response field
      // (Token, AuthToken, ApiToken) but pass it, with the user, to the same UpdateUserFields.
      UpdateUserFields(response.Result.Token, response.Data.User);
    });

    APIClient.AddCustomRequestCompleteHook<CreateAccountRequest, BaseResponse<CreateAccountResponse>>((request, response) =>
    {
      Log.Info($"Hook for request: {request.Endpoint}");
      UpdateUserFields(response.Result.AuthToken, response.Data.User);
    });

    APIClient.AddCustomRequestCompleteHook<AuthTokenRequest, BaseResponse<AuthTokenResponse>>((request, response) =>
    {
      Log.Info($"Hook for request: {request.Endpoint}");
      UpdateUserFields(response.Result.ApiToken, response.Data.User);
    });

    APIClient.AddCustomRequestCompleteHook<AutoLoginRequest, BaseResponse<AutoLoginResponse>>((request, response) =>
    {
      ApiCredentials.SSOQueryParam = response.Result.UrlQuery;
      ApiCredentials.SSOToken(response.Result.Token);
      // The expiry is the current Unix timestamp plus the TTL, capped at 86400. A TTL of
      // int.MaxValue gives now + 86400, and a TTL of 3600 gives now + 3600.
      ApiCredentials.SSOExpiryTimestamp = DateTime.UtcNow.ToUnixTimestamp() +
        Math.Min(response.Result.Ttl, 86400); // seems some are sent MaxInt

      LiteDbManager.Save(ApiCredentials);
    });

    APIClient.AddCustomRequestCompleteHook<LicenseInformationRequest, BaseResponse<LicenseInformationResponse>>((request, response) =>
    {
      // When the result is null, the hook returns early and the stored license counts keep their
      // previous values.
      if (response.Result == null)
      {
        Log.Error(AppStateLc.APIClient_LicenseInformationRequestCompleteHook + " Licensed money response result is null, skipping hook processing...");
        return;
      }

      ApiCredentials.TotalLicenses = response.Result.TotalLicenses;
      ApiCredentials.UsedLicenses = response.Result.UsedLicenses;
      ApiCredentials.HasUnlimitedLicenses = response.Result.HasUnlimitedLicenses;
      LiteDbManager.Save(ApiCredentials);
    });

    APIClient.AddCustomRequestCompleteHook<AddonsRequest, BaseResponse<AddonsResponse>>((request, response) =>
    {
      AddonStatus.SetAddons(response.Result);
      LiteDbManager.Save(AddonStatus);
    });

    APIClient.AddCustomRequestCompleteHook<PangoVpnRequest, BaseResponse<PangoVpnResponse>>((request, response) =>
    {
      ApiCredentials.PangoCarriedId = response.Result.CarrierId;
      ApiCredentials.PangoJwt = response.Result.Data;
      ApiCredentials.PangoCredentialsUpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
      LiteDbManager.Save(ApiCredentials);
    });

    APIClient.AddCustomRequestCompleteHook<UserTrialLengthRequest, BaseResponse<UserTrialLengthResponse>>((request, response) =>
    {
      // The trial timestamp records when the trial length was fetched, not when the trial started.
      Account.UserTrialTimestamp = DateTime.UtcNow.ToUnixTimestamp();
      Account.EvaluationLength = response.Data.Response.Days;
      LiteDbManager.Save(Account);
    });

    APIClient.AddCustomRequestCompleteHook<SplitTestRequest, BaseResponse<SplitTestResponse>>((request, response) =>
    {
      // The response and UIState name these flags differently, for example SmartScan becomes
      // Onboarding and Lightbox becomes Window. Each value is copied across as is.
      UIState.SplitTest.ShowOnboardingScanProgressCookieTrayNotification = response.Data.Response.ShowSmartScanProgressCookieTrayNotification;
      UIState.SplitTest.ShowSmartScanProgressMalwareTrayNotification = response.Data.Response.ShowSmartScanProgressMalwareTrayNotification;
      UIState.SplitTest.ShowPostOnboardingScanWindow = response.Data.Response.ShowPostSmartScanLightbox;
      UIState.SplitTest.ShowTrialUserRatingWindow = response.Data.Response.ShowTrialUserRateUsLightbox;
      UIState.SplitTest.ShowFreeUserRatingWindow = response.Data.Response.ShowFreeUserRateUsLightbox;
      UIState.SplitTest.ShowVpnAddonRatingWindow = response.Data.Response.ShowVpnAddonRateUsLightbox;
      LiteDbManager.Save(UIState);
    });

    APIClient.AddCustomRequestCompleteHook<MobileDownloadQrCodeRequest, BaseResponse<MobileDownloadQrCodeResponse>>((request, response) =>
    {
      // This branch runs only when the result is non-null and the Base64 string is non-empty.
      // Otherwise nothing is stored or published. An App value other than the four checked below
      // changes no field, but Account is still saved and the update is still published.
      if (response.Result is { QrCodeBase64: { Length: > 0 } qrcode })
      {
        if (request.App == MobileDownloadQrCodeApp.Antivirus)
        {
          Account.MobileAppDownloadQrCodeAntivirus = response.Result.SanitizeQrCode();
          Account.MobileDownloadQrCodeAntivirusUpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
        }

        if (request.App == MobileDownloadQrCodeApp.Adblock)
        {
          Account.MobileAppDownloadQrCodeAdblock = response.Result.SanitizeQrCode();
          Account.MobileDownloadQrCodeAdblockUpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
        }

        if (request.App == MobileDownloadQrCodeApp.Password)
        {
          Account.MobileAppDownloadQrCodePassword = response.Result.SanitizeQrCode();
          Account.MobileDownloadQrCodePasswordUpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
        }

        if (request.App == MobileDownloadQrCodeApp.Drive)
        {
          Account.MobileAppDownloadQrCodeDrive = response.Result.SanitizeQrCode();
          Account.MobileDownloadQrCodeDriveUpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
        }

        // A failed save is only logged, so subscribers still receive the updated in-memory
        // account.
        try
        {
          LiteDbManager.Save(Account);
        }
        catch (Exception ex)
        {
          Log.Exception(ex);
        }

        var response2 = new SubscribeResponse
        {
          AccountDataUpdated = new AccountUpdate
          {
            Account = Account.ToGrpcDto(ApiCredentials, AddonStatus)
          }
        };
        response2.AccountDataUpdated.UpdateType.Add(Ipc.Protos.SSApp.AccountUpdateType.Generic);
        // Subscribers get a Generic account update built from the current Account, ApiCredentials
        // and AddonStatus.
        OnQueueSubscriptionResponse(response2, false);
      }
    });

    APIClient.AddCustomRequestCompleteHook<ElsaToRequest, BaseResponse<ElsaToResponse>>((request, response) =>
    {
      // A missing purchase date is stored as 0.
      Account.ElsaToPurchased = response.Result.Purchased.HasValue
        ? response.Result.Purchased.Value.ToUnixTimestamp()
        : 0;
      LiteDbManager.Save(Account);
    });

    APIClient.AddCustomRequestCompleteHook<DataBreachSubscribedEmailsRequest, BaseResponse<DataBreachSubscribedEmailsResponse>>((request, response) =>
    {
      Account.SetBreachSubscribedEmails(response.Result.SubscribedEmails);
      LiteDbManager.Save(Account);
      OnAccountDataUpdated(AccountUpdateType.Data);
    });

    APIClient.AddCustomRequestCompleteHook<AutoRenewalHashRequest, BaseResponse<AutoRenewalHashResponse>>((request, response) =>
    {
      Account.AutoRenewalHash = response.Result.Hash;
      Account.AutoRenewalHashUpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
      LiteDbManager.Save(Account);
      OnAccountDataUpdated(AccountUpdateType.Data);
    });

    APIClient.AddCustomRequestCompleteHook<AutoRenewalEnableRequest, BaseResponse<AutoRenewalEnableResponse>>((request, response) =>
    {
      // The disabled timestamp is reset and the state change raised only when the server reports
      // success.
      if (!response.Result.Result) return;

      Account.AutoRenewalDisabledTimestamp = 0;
      LiteDbManager.Save(Account);
      OnAutoRenewalStateChanged(false);
    });

    APIClient.AddCustomRequestCompleteHook<UserTrialRevertRequest, BaseResponse<UserTrialRevertResponse>>((request, response) =>
    {
      if (!response.Result.Result) return;

      UIState.TrialRevertedOnce = true;
      // SaveAsync is not awaited, so the hook returns before the save finishes.
      LiteDbManager.SaveAsync(UIState);
    });

    APIClient.AuthenticationError += async (statusCode, description) =>
    {
      // WaitOne(0) does not block. If another authentication error already holds the mutex, this
      // one is dropped, so overlapping errors cause at most one logout at a time. The finally
      // block releases the mutex only on the path where it was acquired.
      if (!_authMutex.WaitOne(0, false))
        return;

      try
      {
        if (IsLoggedIn)
          await LogOut(false, description);
      }
      finally
      {
        _authMutex.ReleaseMutex();
      }
    };

    WebShieldApiClient.AddCustomRequestCompleteHook<SafelistRequest, SafelistResponse>((request, response) =>
    {
      // The hook waits up to 600000 ms (10 minutes) for antivirus readiness. On timeout the
      // safelist response is discarded without any merge.
      if (!_avReady.SafeWaitOne(600000))
      {
        Log.Error("Processing safelist request timed out, skipping handling response to prevent deadlock.");
        return;
      }

      var version = response.Data.Version;
      // The merge changes the in-memory allowed items even when WebShield is unavailable. The
      // exclusions are reapplied only when antivirus is initialised and WebShield exists.
      MergeSafelistDataToAllowedItems(response.Data);

      if (AntivirusInitialisedNonBlocking && Antivirus?.WebShield != null)
      {
        try
        {
          if (Antivirus.WebShield.ReapplyExclusionSettings(UserPreferences.ToGrpcDto(true)))
          {
            // UIState and UserPreferences are saved here only when the reapply returns true and
            // the version has changed. Otherwise the merged items are not persisted by this hook.
            if (version != UIState.WebshieldE3SafelistVersion)
            {
              UIState.WebshieldE3SafelistVersion = version;
              LiteDbManager.Save(UIState);
              LiteDbManager.Save(UserPreferences);
            }
          }
        }
        catch (Exception ex)
        {
          Log.Exception("Error applying safelist to WebShield", ex);
        }
      }
    });
  }

  /// <summary>
  /// The merge runs in three steps. Internal items named in Remove are flagged. Names in Add that
  /// match no existing item are appended. If Clear is set, every internal item is flagged,
  /// including the ones just added. Items are only flagged with RequiresDeletion; none are removed
  /// from the list here.
  /// </summary>
  private void MergeSafelistDataToAllowedItems(SafelistData? received)
  {
    if (received is null)
      return;
    var items = UserPreferences.AllowedItems;
    // Only internal items can be flagged by Remove. For example, with items a (internal) and b
    // (user) and Remove [a, b], only a is flagged.
    items.Where(x => x.Internal && received.Remove.Any(y => x.Name == y)).ForEach(z => z.RequiresDeletion = true);
    // The duplicate check compares against all items, user and internal alike. With Add [b, c], b
    // is skipped because it already exists, and c is appended as an internal File entry.
    items.AddRange(received.Add.Where(x => !items.Any(y => y.Name == x)).Select(x => new Configuration.LocalDisk.AllowedItem
      { Name = x, Type = AllowedItemType.File, Internal = true }));
    if (received.Clear)
      items.Where(x => x.Internal).ForEach(z => z.RequiresDeletion = true);
  }
}
