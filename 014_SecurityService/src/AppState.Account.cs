/*
 * Keeps the service's cached account in step with the account API and drives sign-in, sign-up and
 * antivirus licence handling for the partial AppState class. Each API response reaches
 * APIClientOnResponseReceived. While logged in, it copies user and plan fields into the persisted
 * ApiCredentials, Account and AddonStatus records and compares gRPC account snapshots taken before
 * and after. It then raises one event per detected transition, followed by a combined
 * OnAccountDataUpdated with the accumulated flags. Login, CreateAccount and CreateAnonymousAccount
 * talk to the API, store credentials under API_CLIENT_LOCK, then call OnLoggedIn and
 * PostLoginSetup, and report failures through SendErrorReport. UpdateAvLicence fetches, persists,
 * writes to disk and applies the antivirus licence in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utilizr.Async;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;
using Utilizr.Rest.Client;
using Utilizr.Util;
using AntivirusLibrary;
using metric_geezer;
using SecurityService.Configuration;
using SecurityService.Configuration.IpcDtoHelpers;
using SecurityService.Util;
using DorveNia.Api;
using DorveNia.Api.Requests;
using IpcProtoAccount = Ipc.Protos.SSApp.Account;
using DomainAccount = SecurityService.Configuration.LocalDisk.Account;
using DomainApiCredentials = SecurityService.Configuration.LocalDisk.ApiCredentials;
using DomainAddonStatus = SecurityService.Configuration.LocalDisk.AddonStatus;
using DomainUIState = SecurityService.Configuration.LocalDisk.UIState;
using DomainUserPreferences = SecurityService.Configuration.LocalDisk.UserPreferences;
using DomainInstallOptions = SecurityService.Configuration.LocalDisk.InstallOptions;
using DomainAvLicenceKey = SecurityService.Configuration.LocalDisk.AvLicenceKey;
using Ipc.Protos.SSApp;

namespace SecurityService
{
    public partial class AppState
    {
        /// <summary>
        /// Handler for API responses. It does nothing while logged out or for the three request
        /// types that carry no account data, and stops with an info log if User or Plan is missing.
        /// Otherwise it refreshes the cached account fields and fires change events found by
        /// comparing state before and after.
        /// </summary>
        private void APIClientOnResponseReceived(object response, Type requestType)
        {
            // The cast assumes the response implements IBaseResponse; otherwise it throws
            // InvalidCastException before any check below.
            var baseResponse = (IBaseResponse)response;
            var data = baseResponse.IData;
            
            if (!IsLoggedIn)
                return;

            // There are some requests that are not sensitive to whether the user is logged in or not, ignore them
            if (requestType == typeof(AccountChallengeRequest) || requestType == typeof(VersionRequest) || requestType == typeof(UserLastUpdateRequest))
                return;

            if (data.User == null)
            {
                Log.Info("Data.User data.Plan is null. Unable to update", "response: {0}", requestType.Name);
                return;
            }

            if (data.Plan == null)
            {
                Log.Info("Data.Plan data.Plan is null. Unable to update", "response: {0}", requestType.Name);
                return;
            }

            var updateType = AccountUpdateType.Data;

            // Compared before ApiCredentials.UserId is overwritten, so the event handlers learn
            // whether this response belongs to the previously stored user; a stored id that
            // differs from data.User.Id gives false.
            var sameUserAsLastRequest = ApiCredentials.UserId == data.User.Id;
            ApiCredentials.UserId = data.User.Id;

            // An empty email is logged and the stored address is kept rather than cleared.
            if (!string.IsNullOrEmpty(data.User.Email))
                ApiCredentials.EmailAddress = data.User.Email;
            else
                Log.Error("Email response from the API was null or empty", "");

            LiteDbManager.Save(ApiCredentials, true);

            // Snapshot of the account as the gRPC DTO, built before the Account assignments below
            // so the later comparison with newProto can detect transitions; it must stay above
            // them. The credentials passed in already carry the new user id and email.
            var prevProto = Account.ToGrpcDto(ApiCredentials, AddonStatus);
            var prevPaid = prevProto.IsPaid;
            var prevFreeScanTrial = prevProto.IsFreeScanTrial;
            var prevEvaluationTrial = prevProto.IsEvaluationTrial;
            var prevExpiredPaidUser = prevProto.IsExpiredPaidUser;
            var prevExpiredEvaluation = prevProto.IsExpiredEvaluation;
            
            // These three flags are transitions computed now. They are true only when the stored
            // account was not device-licenced and the response says it is, when the stored
            // ElsaToConfigured differs from TpwConfigured, and when the stored auto-renew-disabled
            // timestamp differs from the response's, with a null date counting as 0.
            var prevAccountDeviceLicenced = !prevProto.IsDeviceLicenced && data.User.IsLicenced;
            var prevIsTpwConfigured = Account.ElsaToConfigured != data.User.TpwConfigured;
            var prevAutoRenewState = Account.AutoRenewalDisabledTimestamp != (data.Plan.AutoRenewDisabled?.ToUnixTimestamp() ?? 0L);
            
            // Kept so that a change in either value can trigger the VPN component refresh further
            // down.
            var prevFeatures = prevProto.IsOriginalBrandVpn;
            var vpnUpsellActive = prevProto.VpnUpsellActive;
            
            Account.DisplayEmail = data.User.DisplayEmail;
            Account.PlanName = data.Plan.Name;
            Account.PlanCode = data.Plan.PlanCode;
            Account.DiscountPercentage = (int)data.Plan.DiscountPercentage;
            
            Account.PlanExpires = data.Plan.Expiry.ToUnixTimestamp();
            Account.IsDeviceLicenced = data.User.IsLicenced;
            Account.PreRenewalEligible = data.Plan.PreRenewalEligible;
            Account.PreRenewalDiscount = (int)data.Plan.PreRenewalDiscount;
            Account.MobileInstalled = data.Plan.MobileInstalled;
            Account.IsChildAccount = data.User.IsChildAccount;
            Account.ChildAccountCount = data.User.ChildAccountCount;
            Account.ChildDomain = data.User.ChildDomain;
            Account.NotificationId = data.User.NotificationId;
            Account.ElsaToConfigured = data.User.TpwConfigured;
            Account.EmailBouncedPendingUpdate = data.User.EmailBouncedPendingUpdate;
            Account.AccountCreatedTimestamp = data.User.Created.ToUnixTimestamp();
            Account.Country = data.User.Country;
            Account.AutoRenewalDisabledTimestamp = data.Plan.AutoRenewDisabled?.ToUnixTimestamp() ?? 0L;
            
            Account.AntivirusUpsellActive = data.Plan.TotalAvUpsellActive;
            Account.AntivirusUpsellExpired = data.Plan.TotalAvUpsellExpired;
            Account.AntivirusUpsellExpiryTimestamp = data.Plan.TotalAvUpsellExpiry;
            Account.PasswordExtensionUpsellActive = data.Plan.ElsaToUpsellActive;
            Account.PasswordExtensionUpsellExpired = data.Plan.ElsaToUpsellExpired;
            Account.TotalCleanerUpsellActive = data.Plan.TotalCleanerUpsellActive;
            Account.TotalCleanerUpsellExpired = data.Plan.TotalCleanerUpsellExpired;
            Account.TotalDriveUpsellActive = data.Plan.TotalDriveUpsellActive;
            Account.TotalDriveUpsellExpired = data.Plan.TotalDriveUpsellExpired;

            Account.VpnDiscountPercentage = (int)data.Plan.VpnDiscountPercentage;
            Account.VpnIsUpsellForBrand = data.Plan.VpnIsUpsell;
            Account.VpnUpsellActive = data.Plan.VpnUpsellActive;
            Account.VpnUpsellExpired = data.Plan.VpnUpsellExpired;

            Account.AdBlockDiscountPercentage = (int)data.Plan.AdblockDiscountPercentage;
            Account.AdBlockIsUpsellForBrand = data.Plan.AdblockIsUpsell;
            Account.AdBlockUpsellActive = data.Plan.AdblockUpsellActive;
            Account.AdBlockUpsellExpired = data.Plan.AdblockUpsellExpired;

            Account.PwdVaultDiscountPercentage = (int)data.Plan.PwdVaultDiscountPercentage;
            Account.PwdVaultIsUpsellForBrand = data.Plan.PwdVaultIsUpsell;
            Account.PwdVaultUpsellActive = data.Plan.PwdVaultUpsellActive;
            Account.PwdVaultUpsellExpired = data.Plan.PwdVaultUpsellExpired;

            Account.IdProtectDiscountPercentage = (int)data.Plan.IdProDiscount;
            Account.IdProtectIsUpsellForBrand = data.Plan.IdProIsUpsell;
            Account.IdProtectUpsellActive = data.Plan.IdProUpsellActive;
            Account.IdProtectUpsellExpired = data.Plan.IdProUpsellExpired;

            // Merge notification is flagged only for a group user who is not yet verified.
            Account.NotifyMergeUser = data.User.GroupUser && !data.User.Verified;

            // The account record is saved before any of the events below fires.
            LiteDbManager.Save(Account, true);

            // Addon plan codes are applied only when the response carries a list and the addon
            // record already has an id. Duplicates are removed first, so a list such as A, A, B is
            // stored as A, B.
            if (data.Plan.ActiveAddonPlanCodes != null && AddonStatus.AddonStatusId != null)
            {
                // Dodgy temp fix for deduplicating array
                data.Plan.ActiveAddonPlanCodes = data.Plan.ActiveAddonPlanCodes.Distinct().ToArray();

                AddonStatus.SetActivePlanCodes(data.Plan.ActiveAddonPlanCodes);
                LiteDbManager.Save(AddonStatus, true);
            }

            // Rebuilt after all updates; each boolean below compares it with the saved prev
            // values. For example, prevPaid false and IsPaid true sets accountUpgradedToPaid,
            // while prevExpiredPaidUser true with a paid, unexpired new state sets
            // reactivateFromPaidToPaid; if the expired state did not count as paid, both are set
            // together.
            var newProto = Account.ToGrpcDto(ApiCredentials, AddonStatus);
            
            bool accountUpgradedToPaid = !prevPaid && newProto.IsPaid;
            bool reactivateFromPaidToPaid = prevExpiredPaidUser && newProto.IsPaid && !newProto.IsExpiredPaidUser;

            // A type change is any flip of the free-scan trial, evaluation trial or paid flag. The
            // expiry flags fire only on the false-to-true edge, so an account that was already
            // expired does not raise them again on later responses.
            bool accountTypeChanged = prevFreeScanTrial != newProto.IsFreeScanTrial || prevEvaluationTrial != newProto.IsEvaluationTrial || prevPaid != newProto.IsPaid;
            bool switchedFreeToTrial = prevFreeScanTrial && newProto.IsEvaluationTrial;
            bool expiredTrial = !prevExpiredEvaluation && newProto.IsExpiredEvaluation;
            bool expiredPaid = !prevExpiredPaidUser && newProto.IsExpiredPaidUser;

            // Analytics receive the new status on every processed response, not only on changes.
            AnalyticsHelper.SetUserStatus(ApiCredentials.IsLoggedIn, newProto);

            // The trial start estimate is recorded once per user id. Later responses for the same
            // user find AccountBecameTrialId already equal and skip the write, while a different
            // evaluation-trial user overwrites it.
            if (newProto.IsEvaluationTrial && UIState.AccountBecameTrialId != data.User.Id)
            {
                UIState.AcccountBecameTrialEstimateUtc = DateTime.UtcNow.ToUnixTimestamp();
                UIState.AccountBecameTrialId = data.User.Id;
                LiteDbManager.Save(UIState, true);
            }
            
            // Each detected transition adds its flag to updateType and raises its own event, in
            // the fixed order below, before the combined OnAccountDataUpdated call.
            if (accountUpgradedToPaid)
            {
                updateType |= AccountUpdateType.UpgradedToPaid;
                OnAccountUpgradedToPaid(sameUserAsLastRequest, prevFreeScanTrial, prevEvaluationTrial);
            }
            
            if (reactivateFromPaidToPaid)
            {
                updateType |= AccountUpdateType.Reactivated;
                OnAccountReactivated(sameUserAsLastRequest);
            }
            
            if (accountTypeChanged)
            {
                updateType |= AccountUpdateType.TypeChanged;
                OnAccountTypeChanged(accountUpgradedToPaid);
            }
            
            if (switchedFreeToTrial)
            {
                // Subtracting the current UTC time from the plan expiry gives the remaining trial
                // as a TimeSpan, which is negative if the expiry has passed.
                var secondsLeftOnTrial = data.Plan.Expiry - DateTime.UtcNow;
                // Cast to int is clipping the decimal off rather than rounding, make sure user gets their full trial length
                var daysLeftOnTrialPrecise = Math.Round(secondsLeftOnTrial.TotalDays, 0);
                
                updateType |= AccountUpdateType.SwitchedFreeToTrial;
                
                // Math.Round rounds midpoints to even by default, so 6.7 days gives 7, 6.3 gives 6
                // and exactly 6.5 gives 6; Convert.ToInt32 then receives a whole number.
                OnAccountSwitchedFreeToTrial(sameUserAsLastRequest, Convert.ToInt32(daysLeftOnTrialPrecise));
            }
            
            if (prevAccountDeviceLicenced)
            {
                updateType |= AccountUpdateType.DeviceLicenced;
                // The handler is told whether the account type or paid state also changed in this
                // same response.
                OnDeviceLicenced(accountTypeChanged, accountUpgradedToPaid);
            }

            if (prevIsTpwConfigured)
            {
                updateType |= AccountUpdateType.ElsaToConfigure;
                OnElsaToConfigureChanged();
            }
            
            // Trial and paid expiry share one Expired flag but raise separate events, and both
            // events run if both edges occur in the same response.
            if (expiredTrial || expiredPaid)
            {
                updateType |= AccountUpdateType.Expired;
                if (expiredTrial)
                {
                    OnAccountExpiredTrial(sameUserAsLastRequest);
                }
                
                if (expiredPaid)
                {
                    OnAccountExpiredPaid(sameUserAsLastRequest);
                }
            }
            
            // The handler receives true when a non-zero disabled timestamp is now stored and false
            // when it went back to 0.
            if (prevAutoRenewState)
            {
                updateType |= AccountUpdateType.AutoRenewalState;
                // Account.AutoRenewalDisabledTimestamp can be 0 if never set
                OnAutoRenewalStateChanged(Account.AutoRenewalDisabledTimestamp > 0);
            }

            // If the original brand VPN product or the vpn Upsell changes, tell the GUI to refresh VPN
            if ((vpnUpsellActive != newProto.VpnUpsellActive || prevFeatures != newProto.IsOriginalBrandVpn) && newProto.HasVpn)
            {
                // Only raised when the new account has VPN; an upsell or original-brand change for
                // an account without VPN is ignored.
                OnVpnComponentSetupRequired();
            }

            // Raised for every response that got this far, with at least the Data flag, after all
            // the specific events.
            OnAccountDataUpdated(updateType);
            
            // Update API Translations for UI to be able to use
            PopulateApiTranslations(baseResponse.IData.I18n);

            // Runs last, after translations, on every processed response; the registry value
            // itself is written only the first time.
            SaveTrialExpiresInfo();
        }

        /// <summary>
        /// Registers server-supplied strings with the localisation layer. The outer key is the
        /// language and the inner dictionary maps message keys to text, so a "de" entry holding key
        /// k registers k for "de"; null input registers nothing.
        /// </summary>
        private void PopulateApiTranslations(Dictionary<string, Dictionary<string, string>> apiTranslations)
        {
            if (apiTranslations == null)
            {
                return;
            }

            foreach (var supportedLanguage in apiTranslations)
            {
                foreach (var msgTranslatedPair in supportedLanguage.Value)
                {
                    L.AddCustomTranslation(msgTranslatedPair.Key, supportedLanguage.Key, msgTranslatedPair.Value);
                }
            }
        }

        /// <summary>
        /// Records the current UTC Unix time under TrialExpires in the current user's app key, but
        /// only once. If the value already exists the method returns, and if the key is missing it
        /// is created. Any registry failure is logged and swallowed, so the account update that
        /// calls this is not interrupted.
        /// </summary>
        private void SaveTrialExpiresInfo()
        {
            try
            {
                var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(DomainAccount.AppRegistrySubkeyPath, true);
                if (rk != null)
                {
                    if (rk.GetValueNames().Contains("TrialExpires"))
                    {
                        rk.Close();
                        return;
                    }
                }
                else
                {
                    rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(DomainAccount.AppRegistrySubkeyPath);
                }

                rk.SetValue("TrialExpires", DateTime.UtcNow.ToUnixTimestamp(), Microsoft.Win32.RegistryValueKind.DWord);
                rk.Close();
            }
            catch (Exception ex)
            {
                Log.Exception(nameof(AppState), ex, "Writing to Registry");
            }
        }

        /// <summary>
        /// Applies the cloud-scanning choice to the antivirus engine first, then mirrors it into
        /// UserPreferences. The save is started without being awaited. It then queues a preferences
        /// refresh and a subscription response carrying the recomputed antivirus enable state.
        /// </summary>
        public void SetCloudScanningAllComponents(bool isEnabledRealtime, bool isEnabledWebShield, bool isEnabledOnDemand, bool waitForAnyEppUpdates)
        {
            Antivirus.SetCloudScanning(isEnabledRealtime, isEnabledWebShield, isEnabledOnDemand, waitForAnyEppUpdates);
            UserPreferences.EnableCloudScanningRealtime = isEnabledRealtime;
            UserPreferences.EnableCloudScanningWebShield = isEnabledWebShield;
            UserPreferences.EnableCloudScanningOnDemand = isEnabledOnDemand;
            LiteDbManager.SaveAsync(UserPreferences);
            
            OnQueueUserPreferencesInvalidated(false);

            OnQueueSubscriptionResponse(new SubscribeResponse{AntivirusEnableState = AvStateHelper.GetAntivirusEnableState(this)}, false);
        }

        /// <summary>
        /// Signs in with a one-off token; success means the response carried a non-empty ApiToken.
        /// Any exception is logged, reported as a failed login and turned into a false return, so
        /// callers never see it. Unlike Login, no email or password is stored here.
        /// </summary>
        public async Task<bool> TokenLogin(string token)
        {
            var isLoggedIn = false;
            try
            {
                var tokenRequest = new AuthTokenRequest(token);
                var tokenAuthResponse = await APIClient.ExecuteAsync(tokenRequest);
                isLoggedIn = !string.IsNullOrEmpty(tokenAuthResponse?.Result?.ApiToken);
                if (isLoggedIn)
                {
                    // The first argument is false, as in Login; only CreateAccount passes true.
                    // The GUI event is queued here.
                    OnLoggedIn(false, true);
                    PostLoginSetup();
                    MetricGeezer.Send(p => p.OnAccountLogin(true, MetricHelper.METRIC_ANALYTIC_SOURCE, null));
                }
            }
            catch (Exception e)
            {
                Log.Exception(nameof(AppState), e, MetricHelper.METRIC_ANALYTIC_SOURCE);
                SendErrorReport(e, true, MetricHelper.METRIC_ANALYTIC_SOURCE);
            }
            return isLoggedIn;
        }
        
        // Queue Gui Event: Set to False for when Client starts up and account.LogOut(false,false) is called. In every other case, this should be true, 
        // as notifications of logging out are rare, GUI only requires to log IN when new account
        public async Task Login(string email, string pwd, bool queueEventToGui = true)
        {
            // The client's email is switched before the requests so they go out under the new
            // address. The previous value is kept to restore it on failure and to let UIState
            // decide whether the user changed.
            var previousEmailAddress = APIClient.EmailAddress;
            APIClient.EmailAddress = email;

            var props = new Dictionary<string, object>
            {
                { MetricHelper.METRIC_IS_SIGNING_UP, false }
            };
            
            try
            {
                // Login takes two steps: a key is fetched first and used to encrypt the email and
                // password for the auth request. A missing key is turned into an exception so it
                // follows the same restore-and-report path as an API failure.
                var keyResponse = await APIClient.ExecuteAsync(new AuthKeyRequest());
                if (string.IsNullOrEmpty(keyResponse?.Result?.Key))
                {
                    throw new Exception("Login Key missing from response");
                }

                var authRequest = new AuthEncRequest();
                authRequest.GenerateEncryptedPayload(email, pwd, keyResponse.Result.Key);

                await APIClient.ExecuteAsync(authRequest);
            }
            catch (Exception e)
            {
                Log.Exception(nameof(AppState), e, MetricHelper.METRIC_ANALYTIC_SOURCE);
                APIClient.EmailAddress = previousEmailAddress;

                SendErrorReport(e, true, MetricHelper.METRIC_ANALYTIC_SOURCE, additionalProperties: props);
                // Rethrown after restoring and reporting, so the caller still sees the failure.
                throw;
            }

            // Credentials are stored only after both requests succeed, under the lock shared with
            // CreateAccount, so a failed login here leaves the stored account unchanged.
            lock (API_CLIENT_LOCK)
            {
                UIState.CheckToResetForNewUser(email, previousEmailAddress);
                ApiCredentials.EmailAddress = email;
                ApiCredentials.Pwd(pwd);
                LiteDbManager.SaveAsync(ApiCredentials);
            }
            
            // The post-login steps run in this order: logged-in event, setup, then the success
            // metric with the same props marking it as a login rather than a signup.
            OnLoggedIn(false, queueEventToGui);
            PostLoginSetup();
            
            MetricGeezer.Send(p => p.OnAccountLogin(true, MetricHelper.METRIC_ANALYTIC_SOURCE, props));
        }
        
        /// <summary>
        /// Registers a new account after obtaining a challenge token, then stores credentials and
        /// raises the login and AccountCreated events. A 409 response is treated as an existing
        /// account and passed to Login with the same email and password; in that case
        /// AccountCreated is not raised.
        /// </summary>
        public async Task CreateAccount(string name, string email, string pwd, bool requestTrial, int requestTrialLength = 7, bool sendAnalyticsAccountCreated = true, bool queueEventToGui = true)
        {
            var previousClientEmailAddress = APIClient.EmailAddress;
            lock (API_CLIENT_LOCK)
            {
                APIClient.EmailAddress = email;
            }

            // A missing challenge token aborts sign-up with an exception before any account
            // request is sent.
            var preAccountChallengeResponse = await APIClient.ExecuteAsync(new AccountChallengeRequest());
            if (string.IsNullOrEmpty(preAccountChallengeResponse?.Result?.ChallengeToken))
            {
                throw new Exception("ChallengeToken missing from response");
            }
            
            var regKey = string.Empty;
            try
            {
                // An optional RegisterKey value under the brand's machine-wide key is sent with
                // the request; a missing key, a missing value or a read error leaves it empty.
                using var rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey($@"SOFTWARE\{Brand.Config.Instance.BrandName}");
                regKey = rk?.GetValue("RegisterKey", null)?.ToString() ?? string.Empty;
            }
            catch
            {
                // Ignored
            }

            // The request language comes from the current thread's culture tag, for example en-US.
            var regRequest = new CreateAccountRequest(new CreateAccountDto(name, email, pwd, preAccountChallengeResponse.Result.ChallengeToken, Thread.CurrentThread.CurrentCulture.IetfLanguageTag, null, requestTrial, requestTrialLength, null, regKey));
            var expiry = 0L;
            try
            {
                var response = await APIClient.ExecuteAsync(regRequest);
                // The plan expiry, as Unix seconds, is kept only to pass on in the AccountCreated
                // event arguments.
                expiry = response.Data.Plan.Expiry.ToUnixTimestamp();
            }
            catch (Exception ex)
            {
                Log.Exception(nameof(AppState), ex, MetricHelper.METRIC_ANALYTIC_SOURCE);
                // The client email is restored before the 409 check; on a 409, Login then sets it
                // again to the same address.
                APIClient.EmailAddress = previousClientEmailAddress;

                if (ex is ApiException { StatusCode: 409 })
                {
                    await Login(email, pwd, queueEventToGui);
                    return;
                }

                SendErrorReport(ex, false, MetricHelper.METRIC_ANALYTIC_SOURCE_USER);
                throw;
            }

            lock (API_CLIENT_LOCK)
            {
                UIState.CheckToResetForNewUser(email, previousClientEmailAddress);
                
                ApiCredentials.EmailAddress = email;
                ApiCredentials.Pwd(pwd);
                LiteDbManager.SaveAsync(ApiCredentials);
            }

            OnLoggedIn(true, queueEventToGui);
            PostLoginSetup();

            if (sendAnalyticsAccountCreated)
            {
                MetricGeezer.Send(p => p.OnAccountSignup(MetricHelper.METRIC_ANALYTIC_SOURCE_USER, true, MetricHelper.METRIC_ANALYTIC_SOURCE, null));
            }
            
            AccountCreated?.Invoke(this, new CreateAccountEventArgs(requestTrial, requestTrialLength, expiry));
        }
        
        /// <summary>
        /// Creates an account with a random email and password, using trial settings from the
        /// install options. Each failure retries by recursion: attempt goes from 0 to 1, then 1 to
        /// 2, and the third failure takes it to 3, which reports and rethrows. At most three
        /// sign-ups are tried.
        /// </summary>
        public async Task CreateAnonymousAccount(int attempt = 0)
        {
            // The email is a GUID without hyphens, an underscore, the Unix time and the fixed
            // auto-signup domain, so each attempt uses a fresh address.
            var randomEmail = $"{Guid.NewGuid().ToString().Replace("-", string.Empty)}_{DateTime.UtcNow.ToUnixTimestamp()}{IpcProtoAccount.AutoSignupEmailDomain}";
            var randomPwd = Guid.NewGuid().ToString();
            var randomName = MetricHelper.METRIC_ANONYMOUS;

            try
            {
                // CreateAccount's own signup metric is suppressed so this success is recorded
                // once, with the auto source.
                await CreateAccount(randomName, randomEmail, randomPwd, Loadable<DomainInstallOptions>.Instance.ShouldRequestTrial(), Loadable<DomainInstallOptions>.Instance.RequestTrialLength, sendAnalyticsAccountCreated: false);
                MetricGeezer.Send(p => p.OnAccountSignup(MetricHelper.METRIC_ANALYTIC_SOURCE_AUTO, true, MetricHelper.METRIC_ANALYTIC_SOURCE, null));
            }
            catch (Exception ex)
            {
                attempt++;
                Log.Exception(nameof(AppState), ex, $"Failed to create anonymous account, #{attempt}, err: ");
                if (attempt >= 3)
                {
                    SendErrorReport(ex, false, MetricHelper.METRIC_ANALYTIC_SOURCE_AUTO);
                    throw;
                }
                await CreateAnonymousAccount(attempt);
            }
        }

        /// <summary>
        /// Sends a failed login or signup metric, and throws ArgumentException for a signup report
        /// with an empty type. API failures are tagged as request failures with their HTTP status
        /// code; any other exception is tagged as a possible bug with its type name. A dictionary
        /// passed in, such as Login's props, is changed in place.
        /// </summary>
        private void SendErrorReport(Exception ex, bool isLoginNotSignup, string type = "", IDictionary<string, object> additionalProperties = null)
        {
            if (!isLoginNotSignup && string.IsNullOrEmpty(type))
            {
                throw new ArgumentException($"Expecting short string 'type' (anonymous, user, etc) when logging signup attempt failure: '{type}'");
            }

            var metricIssue = MetricHelper.METRIC_POSSIBLE_BUG;
            
            additionalProperties ??= new Dictionary<string, object>();
            
            if (ex is ApiException apiEx)
            {
                metricIssue = MetricHelper.METRIC_API_REQUEST_FAILED;
                
                additionalProperties[MetricHelper.METRIC_STATUS_CODE] = apiEx.StatusCode;
            }
            else
            {
                additionalProperties[MetricHelper.METRIC_EX_TYPE] = ex.GetType().Name;
            }
            
            MetricGeezer.Send(p => isLoginNotSignup ? p.OnAccountLogin(false, metricIssue, additionalProperties) : p.OnAccountSignup(type, false, metricIssue, additionalProperties));
        }
        
        /// <summary>
        /// Refreshes the antivirus licence from the API when needed, writes its key to the licence
        /// file and, if flagged, applies it to the engine. A fetch happens when forced, when no key
        /// is stored, when the stored expiry is earlier than now (a missing licence counts as
        /// expiry 0) or when the last update is over 24 hours old; an update 25 hours ago triggers
        /// it.
        /// </summary>
        public void UpdateAvLicence(bool forceFetch = false, bool readOnly = false, bool applyNewLicence = true)
        {
            var hasUpdateBeenAwaiting = (DateTime.UtcNow - AvLicence.UpdatedUtc.ToDateTime(DateTimeKind.Utc)).TotalHours > 24;
            var hasExpired = (AvLicence.QualeRaLicence?.Expires ?? 0) < DateTime.UtcNow.ToUnixTimestamp();
            var licenceIsMissing = AvLicence.QualeRaLicence?.Key == null;
            
            Log.Info(nameof(AppState), "readOnly: {0}, force: {1}, update: {2}, install: {3}", readOnly, forceFetch, applyNewLicence, Loadable<QualeRaInstallState>.Instance.QualeRaLicenceAppliedOnce);

            if (hasUpdateBeenAwaiting || hasExpired || licenceIsMissing || forceFetch)
            {
                Log.Info(nameof(AppState), "issuingReq: {0}, expired: {1}, waitingLongerThan24Hours: {2}", licenceIsMissing, hasExpired, hasUpdateBeenAwaiting);
                // An empty server answer leaves the stored licence untouched and skips both the
                // file write and the apply steps.
                var resp = APIClient.Execute(new AvPwLicenceRequest()).Result.Desererialise();
                if (resp?.WindowsKey == null)
                {
                    Log.Error(nameof(AppState), "Server returned no licence");
                    return;
                }

                // A change is detected by comparing key bytes. With no stored key the comparison
                // is against an empty array, so any non-empty new key counts as updated.
                var wasUpdated = !(AvLicence.QualeRaLicence?.Key ?? Array.Empty<byte>()).SequenceEqual(resp.WindowsKey.Key);
                AvLicence.QualeRaLicence = new DomainAvLicenceKey(resp.WindowsKey);
                AvLicence.UpdatedUtc = DateTime.UtcNow.ToUnixTimestamp();
                // The pending flag is only ever set here, never cleared: it turns on when the key
                // changed and a licence has been applied before. It is cleared only after
                // ApplyLicence succeeds below.
                AvLicence.QualeRaLicenceUpdatePending |= wasUpdated && Loadable<QualeRaInstallState>.Instance.QualeRaLicenceAppliedOnce;
                LiteDbManager.Save(AvLicence, true);
                Log.Info(nameof(AppState), "QualeRaLicenceUpdatePending: {0}, wasUpdated: {1}", AvLicence.QualeRaLicenceUpdatePending, wasUpdated);
            }

            // readOnly stops after the fetch, leaving the licence file and the engine as they
            // were.
            if (readOnly)
                return;

            // Keep retrying it if it fails the first time
            var retries = 3;
            // Up to four writes are tried, with retries counting 3, 2, 1, 0 and a one-second pause
            // after each failure. At 0 the exception filter no longer matches, so the fourth
            // failure propagates to the caller.
            while (retries >= 0)
            {
                try
                {
                    File.WriteAllBytes(QualeRaHelper.LicenceFilePath, AvLicence.QualeRaLicence.Key);
                    Log.Info(nameof(AppState), "Wrote the licence file");
                    break;
                }
                catch (Exception e) when (retries > 0)
                {
                    retries--;
                    Log.Exception(nameof(AppState), e, "Failed to write licence file. Will retry.");
                    Sleeper.Sleep(1000);
                }
            }
            
            // After a successful apply, the flag is cleared and saved and the antivirus is
            // re-initialised; a failed apply leaves the flag set for the next call.
            if (applyNewLicence && AvLicence.QualeRaLicenceUpdatePending)
            {
                Log.Info(nameof(AppState), "Updating Av licence");
                
                if (Antivirus.ApplyLicence())
                {
                    AvLicence.QualeRaLicenceUpdatePending = false;
                    LiteDbManager.Save(AvLicence, true);
                    InitialiseAntivirusAsync(false);
                }
            }
        }
        
        /// <summary>
        /// Asks the API to send the account-merge verification link, with the primary-address and
        /// resend choices and the brand name. Returns the response status, or false after logging
        /// if the request throws.
        /// </summary>
        public async Task<bool> SendMergeAccounts(bool sendToPrimary, bool resendVerification)
        {
            try
            {
                return await Task.FromResult((await APIClient.ExecuteAsync(new SendVerifyLinkRequest(sendToPrimary, resendVerification, Loadable<Brand.Config>.Instance.BrandName))).Result.Status);
            }
            catch (Exception e)
            {
                Log.Exception(e, MetricHelper.METRIC_ANALYTIC_SOURCE);
                return await Task.FromResult(false);
            }
        }
    }
}
