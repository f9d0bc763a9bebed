/*
 * Handles the account and preference side of AppState. The scheduled fetch starts a background
 * antivirus licence update. For a logged-in user it then checks that an email address is present:
 * a missing one is recovered from the API, and if that fails the user is logged out. It then
 * builds a list of API tasks, choosing each request from cached timestamps and flags, and hands
 * the unawaited tasks back to the caller. The language and theme setters save UserPreferences
 * through LiteDbManager before queueing a SubscribeResponse for clients. The polling methods only
 * set _accountPollingSuspended.
 */
using Google.Protobuf;
using Microsoft.AspNetCore.Authorization;
using metric_geezer;
using Newtonsoft.Json;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using Ipc.Protos.SSApp;
using SecurityService.Configuration.LocalDisk;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Util;
using Task = System.Threading.Tasks.Task;

namespace SecurityService
{
    public partial class AppState
    {
        #region Account

        /// <summary>
        /// Returns started tasks without awaiting them. An empty array means the user is not logged
        /// in or was just logged out. The licence update is never part of the result, so its
        /// failure shows up only in the log.
        /// </summary>
        public Task[] FetchApiCallForSchedule(bool forceFresh = false)
        {
            AnalyticsForSchedule();
            try
            {
                // The lambda catches its own exceptions; the outer try covers only the scheduling
                // of the work.
                Task.Run(() =>
                {
                    try
                    {
                        UpdateAvLicence(forceFresh);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(MethodInfo.GetCurrentMethod(), e);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }

            // The licence update is queued even when logged out, but every request below needs an
            // authenticated user.
            if (!IsLoggedIn)
                return [];

            if (string.IsNullOrEmpty(ApiCredentials.EmailAddress))
            {
                var recovedEmail = false;
                // Without a user id, recovery is skipped and the forced logout below follows.
                if (ApiCredentials.UserId is not null)
                {
                    try
                    {
                        RecoverEmailRequest request = new(ApiCredentials.Token().ToUnsecureString(), ApiCredentials.UserId);
                        // This call is synchronous and blocks the caller, unlike the ExecuteAsync
                        // calls later on. An exception or an empty address leaves recovedEmail
                        // false.
                        var response = APIClient.Execute(request);
                        recovedEmail = !string.IsNullOrEmpty(response.Result.EmailAddress);
                        if (recovedEmail)
                        {
                            // The recovered address goes to both the client and the stored
                            // credentials, and is then persisted so the next run skips recovery.
                            APIClient.EmailAddress = response.Result.EmailAddress;
                            ApiCredentials.EmailAddress = response.Result.EmailAddress;
                            LiteDbManager.Save(ApiCredentials);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e);
                    }
                }


                if (!recovedEmail)
                {
                    LogOut(false, L._("Forced logout due to failed credentials"));
                    return [];
                }
            }

            // Snapshot of the account state, used below only for the VPN check.
            var grpcAccount = Account.ToGrpcDto(ApiCredentials, AddonStatus);
            var responses = new List<Task>
            {
                APIClient.ExecuteAsync(new UserRequest
                {
                    ForceFresh = forceFresh
                }),
                APIClient.ExecuteAsync(new AddonsRequest()),
                APIClient.ExecuteAsync(new LicenseInformationRequest()),
                WebShieldApiClient.ExecuteAsync(new Api.WebShield.Requests.SafelistRequest(
                    UIState.WebshieldE3SafelistVersion
                )),
            };

            if (Loadable<Brand.Config>.Instance.IncludeSuiteMenu)
            {
                // include something for mobile apps

                var now = DateTime.UtcNow;
                // Each QR code is refetched when its stamp is at least 7 days old or its cached
                // string is empty. For example, 8 days old gives TotalDays 8 ≥ 7, so a request is
                // added; 3 days old and non-empty is skipped.
                if ((now - Account.MobileDownloadQrCodeAntivirusUpdatedUtc.ToDateTime(DateTimeKind.Utc)).TotalDays >= 7 ||
                    string.IsNullOrEmpty(Account.MobileAppDownloadQrCodeAntivirus))
                {
                    responses.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(
                        Loadable<Brand.Config>.Instance.BrandName,
                        MobileDownloadQrCodeApp.Antivirus
                    )));
                }

                if ((now - Account.MobileDownloadQrCodeAdblockUpdatedUtc.ToDateTime(DateTimeKind.Utc)).TotalDays >= 7 ||
                    string.IsNullOrEmpty(Account.MobileAppDownloadQrCodeAdblock))
                {
                    responses.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(
                        Loadable<Brand.Config>.Instance.AdlbockBrandName,
                        MobileDownloadQrCodeApp.Adblock
                    )));
                }

                if ((now - Account.MobileDownloadQrCodePasswordUpdatedUtc.ToDateTime(DateTimeKind.Utc)).TotalDays >= 7 ||
                    string.IsNullOrEmpty(Account.MobileAppDownloadQrCodePassword))
                {
                    responses.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(
                        Loadable<Brand.Config>.Instance.PasswordBrandName,
                        MobileDownloadQrCodeApp.Password
                    )));
                }

                if ((now - Account.MobileDownloadQrCodeDriveUpdatedUtc.ToDateTime(DateTimeKind.Utc)).TotalDays >= 7 ||
                    string.IsNullOrEmpty(Account.MobileAppDownloadQrCodeDrive))
                {
                    responses.Add(APIClient.ExecuteAsync(new MobileDownloadQrCodeRequest(
                        Loadable<Brand.Config>.Instance.DriveBrandName,
                        MobileDownloadQrCodeApp.Drive
                    )));
                }
            }

            // Time left until SSO expiry, which is negative once expired.
            var ssoExpiryTimeLog = ApiCredentials.SSOExpiryTimestamp.ToDateTime(DateTimeKind.Utc) - DateTime.UtcNow;
            // AutoLogin is requested when under an hour remains (expiry included) or over a day
            // remains. For example, 30 minutes left gives 0.5 < 1, so it is requested; 12 hours
            // left matches neither test and is skipped.
            if (ssoExpiryTimeLog.TotalHours < 1 || ssoExpiryTimeLog.TotalDays > 1)
            {
                responses.Add(APIClient.ExecuteAsync(new AutoLoginRequest()));
            }

            if (grpcAccount.HasVpnAndNotExpired)
            {
                // Fresh VPN credentials are requested when the JWT or carrier id is empty, or when
                // the last update is more than 24 hours old.
                if (string.IsNullOrEmpty(ApiCredentials.PangoJwt) ||
                    string.IsNullOrEmpty(ApiCredentials.PangoCarriedId) ||
                    ApiCredentials.PangoCredentialsUpdatedUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) <
                    DateTime.UtcNow)
                {
                    responses.Add(VpnServiceProvider.RequestFreshVpnCredentials());
                }

                // Server fetch tasks are added for every account with an unexpired VPN, whether or
                // not credentials were refreshed.
                responses.AddRange(VpnServiceProvider.FetchServersForSchedule());
            }

            if (Account.ElsaToConfigured != null)
            {
                // Update TP configuration 
                responses.Add(APIClient.ExecuteAsync(new ElsaToRequest()));
            }

            // The renewal hash is refetched only while auto-renewal is marked disabled (timestamp
            // above zero) and the stored hash is over a day old.
            if (Account.AutoRenewalDisabledTimestamp > 0 &&
                Account.AutoRenewalHashUpdatedUtc.ToDateTime(DateTimeKind.Utc).AddDays(1) < DateTime.UtcNow)
            {
                responses.Add(APIClient.ExecuteAsync(new DorveNia.Api.Requests.AutoRenewalHashRequest()));
            }

            responses.Add(APIClient.ExecuteAsync(new DataBreachSubscribedEmailsRequest()));

            // Records when the requests were started, not when they finish; they may still be
            // running or may fail.
            _lastFetchedApiCallsForSchedule = DateTime.UtcNow;
            responses.Add(RefreshTrialDetails());

            return responses.ToArray();
        }

        /// <summary>
        /// Returns a completed task unless the account is a free-scan trial whose trial stamp is at
        /// least 24 hours old. For example, a stamp from 10 hours ago plus 24 hours lies 14 hours
        /// ahead, so nothing is fetched.
        /// </summary>
        private Task RefreshTrialDetails()
        {
            var account = Account.ToGrpcDto(ApiCredentials, AddonStatus);
            if (!account.IsFreeScanTrial)
                return Task.CompletedTask;

            var trialLastFetched = Account.UserTrialTimestamp.ToDateTime(DateTimeKind.Utc).AddHours(24);
            if (trialLastFetched > DateTime.UtcNow)
                return Task.CompletedTask;


            return APIClient.ExecuteAsync(new UserTrialLengthRequest());
        }

        public void SuspendAccountPolling()
        {
            Logger.Info(MethodInfo.GetCurrentMethod());
            _accountPollingSuspended = true;
        }

        public void ResumeAccountPolling()
        {
            Logger.Info(MethodInfo.GetCurrentMethod());
            _accountPollingSuspended = false;
        }

        #endregion

        #region Preferences

        /// <summary>
        /// The tag comes from the argument, then from the saved preference, then from the current
        /// UI culture. If reading the culture throws, the empty tag is still saved and applied.
        /// Saving happens before L.SetLanguage and before HasSetLanguage is set, so an exception
        /// from the save leaves the language unchanged.
        /// </summary>
        public async Task SetLanguage(string? ieftLanguage = null, bool pushToClient = true)
        {
            var tag = ieftLanguage ?? UserPreferences.IetfLanguage;
            if (string.IsNullOrEmpty(tag))
            {
                try
                {
                    tag = CultureInfo.CurrentUICulture.IetfLanguageTag;
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                }
            }

            UserPreferences.IetfLanguage = tag;
            await LiteDbManager.SaveAsync(UserPreferences);
            Log.Info($"Setting Lang to {tag}");
            L.SetLanguage(tag);

            HasSetLanguage = true;

            // When pushToClient is false, the language is applied locally but no subscription
            // update is queued.
            if (!pushToClient)
                return;

            // Trigger a update for the languages
            OnQueueSubscriptionResponse(new SubscribeResponse
            {
                NewLanguage = new CurrentLanguage
                {
                    IetfLanguage = tag
                }
            });
        }

        public async Task UpdateTheme(Ipc.Protos.SSApp.UITheme uiTheme)
        {
            // Any value other than Light or Dark, including unrecognised ones, is stored as
            // Automatic.
            var theme = uiTheme switch
            {
                Ipc.Protos.SSApp.UITheme.Light => Configuration.LocalDisk.UITheme.Light,
                Ipc.Protos.SSApp.UITheme.Dark => Configuration.LocalDisk.UITheme.Dark,
                _ => Configuration.LocalDisk.UITheme.Automatic,
            };

            UserPreferences.Theme = theme;
            // If the save throws, no notification is queued.
            await LiteDbManager.SaveAsync(UserPreferences);

            // The notification echoes the original IPC value rather than the mapped one, so an
            // unrecognised value is sent on unchanged even though Automatic is stored.
            var response = new SubscribeResponse
            {
                NewTheme = uiTheme,
            };
            OnQueueSubscriptionResponse(response);
        }

        #endregion
    }
}
