// Stand-in for the account backend (sign-in service) that 002_DorveNiaApi's SSApiClient calls,
// and for the web shield backend that 014's WebShieldApiClient calls.
// An HTTP server on 127.0.0.1 that creates accounts (kept in a JSON file), checks their passwords
// on sign-in, signs requests in with the account token, and answers every purchase and licence
// question as unpaid/refused.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AccountApi;

public sealed class AccountApiServer : IDisposable
{
    public const string WrongCredentialsMessage = "Incorrect email or password.";
    public const string AccountExistsMessage = "An account with this email address already exists.";

    private readonly HttpListener _listener = new HttpListener();
    private readonly AccountStore _store;
    private readonly HashSet<string> _challenges = new HashSet<string>();
    private readonly object _lock = new object();
    private Task _loop;

    /// <summary>
    /// The key handed out for sign-in; the client encrypts the credentials with it.
    /// </summary>
    public string LoginKey { get; } = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

    public string BaseUrl { get; }

    public AccountApiServer(int port, string accountsFile)
    {
        BaseUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(BaseUrl);
        _store = new AccountStore(accountsFile);
    }

    public void Start()
    {
        _listener.Start();
        _loop = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                _ = Task.Run(() => Handle(ctx));
            }
        });
    }

    public void Dispose()
    {
        if (_listener.IsListening)
            _listener.Stop();
        _listener.Close();
    }

    private void Handle(HttpListenerContext ctx)
    {
        Reply reply;
        try
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            var path = ctx.Request.Url!.AbsolutePath.Trim('/');
            lock (_lock)
                reply = Route(ctx.Request.HttpMethod, path, body, ctx.Request.Headers, ctx.Request.QueryString);
        }
        catch (Exception ex)
        {
            reply = Reply.Error(HttpStatusCode.InternalServerError, ex.Message);
        }

        var bytes = Encoding.UTF8.GetBytes(reply.Envelope.ToJsonString());
        ctx.Response.StatusCode = (int)reply.Status;
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    /// <summary>
    /// The client's base address may end in "/v1" and its endpoints start with "v1/", and the
    /// endpoints it cannot read are empty (so those requests reach the base address): the route is
    /// the path without its leading "v1" segments, and requests to the base are told apart by
    /// method and body. The query is read by the web shield's safelist only.
    /// </summary>
    private Reply Route(string method, string path, string body, System.Collections.Specialized.NameValueCollection headers, System.Collections.Specialized.NameValueCollection query)
    {
        var route = path;
        while (route == "v1" || route.StartsWith("v1/", StringComparison.Ordinal))
            route = route.Length > 2 ? route.Substring(3) : "";

        var json = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
        var account = Authenticate(path, body, headers);

        switch (method, route)
        {
            case ("GET", "authenc"):
                var challenge = Guid.NewGuid().ToString("N");
                _challenges.Add(challenge);
                return Reply.Ok(new JsonObject { ["challengeToken"] = challenge });

            case ("POST", "authenc"):
                return EncryptedLogin((string)json["payload"]);

            case ("GET", ""):
                // The sign-in key, the signed-in account's monitored e-mails, and any other read from
                // the base address (licences, VPN account): those get nothing, i.e. no licence.
                return Reply.Ok(new JsonObject { ["key"] = LoginKey, ["subscribedEmails"] = SubscribedEmails(account) }, account);

            case ("POST", "") when json.ContainsKey("challengeToken"):
                return CreateAccount(json);

            case ("POST", "") when json.ContainsKey("token") && json.Count == 1:
                var byToken = _store.FindByToken((string)json["token"]);
                return byToken == null
                    ? Reply.Error(HttpStatusCode.Unauthorized, "Invalid token.")
                    : Reply.Ok(new JsonObject { ["token"] = byToken.Token }, byToken);

            case ("POST", "user/recoveremail"):
                var recovered = _store.FindByToken((string)json["token"]);
                return recovered == null || recovered.Id != (string)json["userId"]
                    ? Reply.Error(HttpStatusCode.NotFound, "No such account.")
                    : Reply.Ok(new JsonObject { ["email"] = recovered.Email });

            case ("GET", "versions"):
                return Reply.Ok(new JsonObject { ["streams"] = _store.Streams.DeepClone() });

            case ("POST", "analytics/installation"):
                return Reply.Ok(new JsonObject { ["result"] = true });

            case ("GET", "e3/safelist"):
                // The web shield's safelist from the data file; a client already at its version gets no changes.
                var safelist = _store.Safelist.DeepClone().AsObject();
                return Reply.Data(((string)safelist["version"] ?? "") == (query["version"] ?? "")
                    ? new JsonObject { ["version"] = safelist["version"]?.DeepClone() }
                    : safelist);

            case ("POST", "e3/inapphit"):
                _store.RecordInAppHit(json);
                return Reply.Ok(new JsonObject { ["result"] = true });
        }

        if (account == null)
            return Reply.Error(HttpStatusCode.Unauthorized, "Authentication failed.");

        switch (method, route)
        {
            case ("GET", "plan/addons"):
                return Reply.Ok(new JsonObject { ["addons"] = new JsonObject(), ["tier"] = 0 }, account);

            case ("POST", "plan/addonbuy"):
                return Reply.Ok(new JsonObject { ["result"] = false, ["requestPurchaseToken"] = "" }, account);

            case ("GET", "autorenewal/hash"):
                return Reply.Ok(new JsonObject { ["hash"] = null }, account);

            case ("POST", "V11/trialaccept"):
            case ("POST", "user/trial/revert"):
                return Reply.Ok(new JsonObject { ["result"] = false }, account);

            case ("GET", "user"):
                return Reply.Ok(account.ToUserJson(), account);

            case ("GET", "user/lastupdate"):
                return Reply.Ok(new JsonObject { ["lastUpdateTime"] = new DateTimeOffset(account.Created).ToUnixTimeSeconds(), ["recheckInterval"] = 300 }, account);

            case ("GET", "user/licences"):
                return Reply.Ok(new JsonObject { ["totalLicenses"] = 0, ["usedLicenses"] = 0, ["hasUnlimitedLicenses"] = false }, account);

            case ("POST", "user/licence/consume"):
                return Reply.Ok(new JsonObject { ["status"] = false }, account);

            case ("POST", "user/licence/email"):
            case ("POST", "user/elsato/provision"):
                return Reply.Ok(new JsonObject { ["success"] = false }, account);

            case ("POST", "plan/addonpurchase"):
                return Reply.Ok(new JsonObject { ["result"] = false }, account);

            case ("GET", "vpn/credentials"):
                return Reply.Error(HttpStatusCode.PaymentRequired, "The account has no VPN subscription.");

            case ("POST", "user/trial"):
                return Reply.Ok(new JsonObject { ["result"] = false, ["message"] = "No trial is available for this account." }, account);

            case ("GET", "user/trial/length"):
                return Reply.Ok(new JsonObject { ["days"] = 0 }, account);

            case ("GET", "user/elsato"):
                return Reply.Ok(new JsonObject { ["purchased"] = null }, account);

            case ("GET", "user/splittest"):
                return Reply.Ok(new JsonObject(), account);

            case ("POST", "user/verifylink"):
                return Reply.Ok(new JsonObject { ["status"] = false }, account);

            case ("POST", "user/datastore"):
                return Reply.Ok(new JsonObject { ["result"] = _store.Store(account, (string)json["key"], (string)json["value"], (bool?)json["overwrite"] ?? false) }, account);

            case ("POST", "databreach/unsubscribe"):
                return _store.Unsubscribe(account, (string)json["email"])
                    ? Reply.Ok(new JsonObject { ["success"] = true }, account)
                    : Reply.Error(HttpStatusCode.NotFound, "The e-mail is not monitored.");

            case ("POST", "") when json.ContainsKey("lastBreachId"):
                // Breach poll: the breaches listed for the e-mail after the last one the client has.
                return Breaches((string)json["email"], (long?)json["lastBreachId"] ?? 0, account);

            case ("POST", "") when json.ContainsKey("emailAddress"):
                _store.Subscribe(account, (string)json["emailAddress"]);
                return Reply.Ok(new JsonObject { ["success"] = true }, account);

            case ("POST", "") when json.ContainsKey("hash"):
                var now = DateTime.UtcNow.ToString("o");
                return Reply.Ok(new JsonObject
                {
                    ["hash"] = (string)json["hash"],
                    ["shown"] = now,
                    ["location"] = json["location"]?.DeepClone(),
                    ["text"] = json["text"]?.DeepClone(),
                }, account);

            case ("POST", ""):
                // Breach look-up of an e-mail: the breaches the data file lists for it.
                return Breaches((string)json["email"], 0, account);
        }

        return Reply.Error(HttpStatusCode.NotFound, $"No route {method} /{path}");
    }

    private Reply Breaches(string email, long since, Account account)
    {
        var breaches = new JsonArray(_store.BreachesOf(email).Where(b => ((long?)b["id"] ?? 0) > since).Select(b => b.DeepClone()).ToArray());
        var last = breaches.Select(b => (long?)b["id"] ?? 0).DefaultIfEmpty(since).Max();
        return Reply.Ok(new JsonObject { ["lastBreachId"] = last, ["breaches"] = breaches }, account);
    }

    private JsonArray SubscribedEmails(Account account)
    {
        return new JsonArray((account?.BreachSubscriptions ?? new List<BreachSubscription>()).Select(p => (JsonNode)new JsonObject
        {
            ["email"] = p.Email,
            ["subscriptionVerified"] = p.Verified,
            ["mostRecentBreachUtc"] = _store.BreachesOf(p.Email).Select(b => (long?)b["breachTimestamp"]).Max(),
        }).ToArray());
    }

    private Reply CreateAccount(JsonObject json)
    {
        var challenge = (string)json["challengeToken"];
        if (challenge == null || !_challenges.Remove(challenge))
            return Reply.Error(HttpStatusCode.BadRequest, "Invalid challenge token.");

        var email = (string)json["email"];
        var password = (string)json["password"];
        if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password))
            return Reply.Error(HttpStatusCode.UnprocessableEntity, "Email and password are required.");

        if (_store.FindByEmail(email) != null)
            return Reply.Error(HttpStatusCode.Conflict, AccountExistsMessage);

        var account = _store.Create((string)json["name"], email, password);
        return Reply.Ok(new JsonObject
        {
            ["result"] = "created",
            ["username"] = account.Email,
            ["authToken"] = account.Token,
        }, account);
    }

    private Reply EncryptedLogin(string payload)
    {
        var credentials = DecryptPayload(payload);
        var email = (string)credentials?["email"];
        var password = (string)credentials?["password"];

        var account = email == null ? null : _store.FindByEmail(email);
        if (account == null || password == null || !account.CheckPassword(password))
            return Reply.Error(HttpStatusCode.Unauthorized, WrongCredentialsMessage);

        return Reply.Ok(new JsonObject { ["token"] = account.Token }, account);
    }

    /// <summary>
    /// The payload is base64 of the 16-byte IV followed by the AES-CBC ciphertext of
    /// {"email","password"} under the login key (its UTF-8 bytes; its hex value and its SHA-256
    /// are tried too).
    /// </summary>
    private JsonObject DecryptPayload(string payload)
    {
        byte[] data;
        try
        {
            data = Convert.FromBase64String(payload ?? "");
        }
        catch (FormatException)
        {
            return null;
        }
        if (data.Length <= 16)
            return null;

        var keys = new[]
        {
            Encoding.UTF8.GetBytes(LoginKey),
            Convert.FromHexString(LoginKey),
            SHA256.HashData(Encoding.UTF8.GetBytes(LoginKey)),
        };

        foreach (var key in keys)
        {
            try
            {
                using var aes = Aes.Create();
                aes.Key = key;
                var plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16), PaddingMode.PKCS7);
                if (JsonNode.Parse(Encoding.UTF8.GetString(plain)) is JsonObject obj)
                    return obj;
            }
            catch (Exception)
            {
                // try the next reading of the key
            }
        }

        return null;
    }

    /// <summary>
    /// The account whose email header and request signature (SHA-256 of
    /// token_desktop_endpoint_body_timestamp) match, or null.
    /// </summary>
    private Account Authenticate(string path, string body, System.Collections.Specialized.NameValueCollection headers)
    {
        var account = _store.FindByEmail(headers["X-LDS-Email"]);
        var signature = headers["X-LDS-TOTAPP-Token"];
        var timestamp = headers["X-LDS-TimeStamp"];
        if (account == null || signature == null || timestamp == null)
            return null;

        // The endpoint is the path less the client's base; every suffix of the path is tried.
        var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i <= segments.Length; i++)
        {
            var endpoint = string.Join("/", segments.Skip(i));
            var text = $"{account.Token}_desktop_{endpoint}_{body}_{timestamp}";
            var expected = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
            if (string.Equals(expected, signature, StringComparison.OrdinalIgnoreCase))
                return account;
        }

        return null;
    }

    private sealed class Reply
    {
        public HttpStatusCode Status { get; private init; }
        public JsonObject Envelope { get; private init; }

        public static Reply Ok(JsonObject response, Account account = null)
        {
            var data = new JsonObject { ["response"] = response };
            if (account != null)
            {
                data["user"] = account.ToUserJson();
                data["plan"] = Account.UnpaidPlanJson(account.Created);
            }

            return new Reply
            {
                Status = HttpStatusCode.OK,
                Envelope = new JsonObject
                {
                    ["meta"] = new JsonObject { ["statusCode"] = 200, ["statusMessage"] = "OK" },
                    ["messages"] = new JsonArray(),
                    ["data"] = data,
                },
            };
        }

        /// <summary>
        /// The web shield backend's answers: their data itself, not under "response".
        /// </summary>
        public static Reply Data(JsonObject data)
        {
            return new Reply { Status = HttpStatusCode.OK, Envelope = new JsonObject { ["data"] = data } };
        }

        public static Reply Error(HttpStatusCode status, string message)
        {
            return new Reply
            {
                Status = status,
                Envelope = new JsonObject
                {
                    ["meta"] = new JsonObject { ["statusCode"] = (int)status, ["statusMessage"] = status.ToString() },
                    ["messages"] = new JsonArray(new JsonObject { ["text"] = message, ["type"] = "error" }),
                    ["data"] = null,
                },
            };
        }
    }
}
