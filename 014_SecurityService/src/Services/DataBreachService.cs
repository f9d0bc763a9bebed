/*
 * Handles data-breach lookups and monitoring subscriptions for email addresses through the app's
 * API client. The outcome is mirrored in the local account's list of subscribed emails. CheckEmail
 * fetches and filters breaches and reports the previous scan time and the address's monitor state.
 * It then stores the new scan time and persists the UI state. SubscribeEmail and UnsubscribeEmail
 * map the API result, or the kind of failure, onto a MonitorState. They push an updated list
 * through ManuallyUpdateSubscribedDatabreachEmails when the address ends up monitored or
 * unmonitored respectively. Only CheckEmail turns failures into an RpcException; the other two log
 * them and return a state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Ipc.Interceptors;
using Ipc.Protos.DataBreach;
using SecurityService.Configuration;
using SecurityService.Configuration.LocalDisk;
using DorveNia.Api;
using DorveNia.Api.Requests;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Log = Utilizr.Logging.Log;
using Utilizr.Rest.Client;

namespace SecurityService.Services
{
    public class DataBreachService : DataBreach.DataBreachBase
    {
        private const string _logCat = "databreach-service";
        private readonly IAppStateProvider _appStateProvider;

        public DataBreachService(IAppStateProvider appStateProvider)
        {
            _appStateProvider = appStateProvider;
        }

        public override async Task<CheckEmailResponse> CheckEmail(CheckEmailRequest request, ServerCallContext context)
        {
            var response = new CheckEmailResponse();
            try
            {
                var requestObject = new DataBreachRequest(request.Email, request.Language);
                // The API result's breaches are mapped to DTOs and passed through DataBreachFilter
                // before they reach the client.
                var items = (await _appStateProvider.AppState.APIClient.ExecuteAsync(requestObject))
                    .Result
                    .Breaches
                    .Select(p => p.ToDto());

                response.Breaches.AddRange(DataBreachFilter.FilterBreaches(items));

                // Reads the previous scan time before it is overwritten below, so the client sees
                // when the address was last checked; with no earlier scan, ts keeps its type's
                // default value.
                _appStateProvider.AppState.UIState.DataBreachScans.TryGetValue(request.Email, out var ts);
                response.LastScanTimestamp = ts;

                var subscribedEmails = _appStateProvider.AppState.Account.GetBreachSubscribedEmails();
                // The address comparison ignores case, and entries with a null Email never match.
                if (subscribedEmails.Any(p => p.Email?.Equals(request.Email, StringComparison.OrdinalIgnoreCase) ?? false))
                {
                    response.MonitorState = MonitorState.Subscribed;
                    // A subscribed address with no verification stamp is reported as Unverified;
                    // for example, SubscribeEmail records a null stamp for an address other than
                    // the signed-in one.
                    if (string.IsNullOrEmpty(subscribedEmails.Where(p => p.Email == request.Email).ToList().FirstOrDefault()?.SubscriptionVerified))
                    {
                        response.MonitorState = MonitorState.Unverified;
                    }
                }
                else
                {
                    response.MonitorState = MonitorState.Unsubscribed;
                }

                // The new scan time is stored as a Unix timestamp keyed by the address exactly as
                // the client sent it.
                _appStateProvider.AppState.UIState.DataBreachScans[request.Email] = DateTime.UtcNow.ToUnixTimestamp();
                LiteDbManager.Save(_appStateProvider.AppState.UIState, true);

                AppState.NotifyDataBreachScanPreformed();
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
                // The exception is logged and converted into an RpcException, so the client sees
                // the call fail rather than receive a partial response.
                throw MetadataKeys.CreateRpcException(e, true);
            }

            return response;
        }

        public override async Task<SubscribeEmailResponse> SubscribeEmail(SubscribeEmailRequest request, ServerCallContext context)
        {
            var result = new SubscribeEmailResponse();
            try
            {
                var requestObject = new DataBreachSubscribeRequest(request.Email);
                var response = await _appStateProvider.AppState.APIClient.ExecuteAsync(requestObject);

                // Success gives Subscribed only when the address is not anonymous and matches the
                // API client's own EmailAddress, ignoring case. A null client address counts as a
                // mismatch and yields Unverified. Any unsuccessful result gives Unsubscribed.
                result.State = response.Result.Success switch
                {
                    true when Ipc.Protos.SSApp.Account.IsAnonymousEmail(request.Email) ||
                              !(_appStateProvider.AppState.APIClient.EmailAddress?.Equals(request.Email, StringComparison.OrdinalIgnoreCase) ?? false) => MonitorState.Unverified,
                    true => MonitorState.Subscribed,
                    _ => MonitorState.Unsubscribed
                };
            }
            catch (ApiException apiEx)
            {
                // Status 5 maps to Unsubscribed; any other API status leaves the address
                // Unverified, so it is still recorded locally below.
                Log.Exception(_logCat, apiEx, Telemetry.AppName);
                // We'll check what the status to see if we allow, otherwise deny
                result.State = apiEx.StatusCode == 5 ? MonitorState.Unsubscribed : MonitorState.Unverified;
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
                // Non-API failures count as Unsubscribed, so nothing is recorded locally.
                result.State = MonitorState.Unsubscribed;
            }

            if (result.State != MonitorState.Unsubscribed)
            {
                var list = _appStateProvider.AppState.Account.GetBreachSubscribedEmails();
                // An address already in the list, compared ignoring case, is not added again; the
                // list is still pushed back as it is.
                if (!list.Any(p => p.Email?.Equals(request.Email, StringComparison.OrdinalIgnoreCase) ?? false))
                {
                    // SubscriptionVerified is stamped with the current UTC time in the API date
                    // format and the current language culture only for Subscribed. Unverified
                    // entries keep null, which CheckEmail later reports as Unverified.
                    list.Add(new DataBreachSubscribedEmailItem()
                    {
                        Email = request.Email,
                        MostRecentBreachUtc = request.MostRecentBreachTimestampUtc,
                        SubscriptionVerified = result.State == MonitorState.Subscribed ? DateTime.UtcNow.ToString(AppState.API_DATE_TIME_FORMAT, L.CurrentLanguageCulture) : null
                    });
                }

                _appStateProvider.AppState.ManuallyUpdateSubscribedDatabreachEmails(list);
            }

            return result;
        }

        public override async Task<UnsubscribeEmailResponse> UnsubscribeEmail(UnsubscribeEmailRequest request, ServerCallContext context)
        {
            var result = new UnsubscribeEmailResponse();
            var currentList = _appStateProvider.AppState.Account.GetBreachSubscribedEmails();
            // Looked up before the API call so its verification stamp can decide the state when
            // the call does not succeed.
            var currentEmail = currentList.FirstOrDefault(p => p?.Email?.Equals(request.Email, StringComparison.OrdinalIgnoreCase) ?? false);
            try
            {
                var requestObject = new DataBreachUnsubscribeRequest(request.Email);
                var response = await _appStateProvider.AppState.APIClient.ExecuteAsync(requestObject);
                // A successful call means Unsubscribed. An unsuccessful one gives Unverified when
                // the entry has no verification stamp or no entry exists, and Unsubscribed
                // otherwise.
                result.State = response.Result.Success switch
                {
                    true => MonitorState.Unsubscribed,
                    _ => string.IsNullOrEmpty(currentEmail?.SubscriptionVerified) ? MonitorState.Unverified : MonitorState.Unsubscribed
                };
            }
            catch (ApiException apiEx)
            {
                if (apiEx.StatusCode == 404)
                {
                    // Account was not subscribed anyway, so we're done here
                    result.State = MonitorState.Unsubscribed;
                }
                else
                {
                    // Other API errors are only logged, leaving State at the value a new response
                    // starts with.
                    Log.Exception(_logCat, apiEx, Telemetry.AppName);
                }
            }
            catch (Exception e)
            {
                Log.Exception(_logCat, e, Telemetry.AppName);
                // Non-API failures keep the address's earlier standing: Subscribed if it had a
                // verification stamp, otherwise Unverified.
                result.State = string.IsNullOrEmpty(currentEmail?.SubscriptionVerified) ? MonitorState.Unverified : MonitorState.Subscribed;
            }

            if (result.State == MonitorState.Unsubscribed)
            {
                // The local entry is removed only for Unsubscribed, and the list is pushed even
                // when no matching entry existed.
                if (currentEmail != null) currentList.Remove(currentEmail);
                _appStateProvider.AppState.ManuallyUpdateSubscribedDatabreachEmails(currentList);
            }

            return result;
        }
    }
}
