// Stand-in for the account backend: the accounts it creates, kept in a JSON file with the
// breaches, release streams and web shield safelist it answers and the web shield's in-app hits.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AccountApi;

public sealed class Account
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Salt { get; set; }
    public string PasswordHash { get; set; }
    public string Token { get; set; }
    public DateTime Created { get; set; }
    public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// The e-mails monitored for data breaches; each verified (the time) or not yet (null).
    /// </summary>
    public List<BreachSubscription> BreachSubscriptions { get; set; } = new List<BreachSubscription>();

    public bool CheckPassword(string password)
    {
        return CryptographicOperations.FixedTimeEquals(
            Convert.FromBase64String(PasswordHash),
            HashPassword(password, Convert.FromBase64String(Salt)));
    }

    internal static byte[] HashPassword(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 100_000, HashAlgorithmName.SHA256, 32);
    }

    public JsonObject ToUserJson()
    {
        return new JsonObject
        {
            ["id"] = Id,
            ["email"] = Email,
            ["displayEmail"] = Email,
            ["isLicenced"] = false,
            ["created"] = Created.ToString("o"),
            ["verified"] = false,
        };
    }

    /// <summary>
    /// Every account is on the free plan: unpaid, expired at creation, no add-ons.
    /// </summary>
    public static JsonObject UnpaidPlanJson(DateTime created)
    {
        return new JsonObject
        {
            ["name"] = "Free",
            ["planCode"] = string.Empty,
            ["expiry"] = created.ToString("o"),
            ["activeAddonPlanCodes"] = new JsonArray(),
        };
    }
}

public sealed class BreachSubscription
{
    public string Email { get; set; }
    public string Verified { get; set; }
}

/// <summary>
/// What the data file holds: the accounts, the breaches known for each e-mail (in the shape the
/// breach look-up answers them), the release streams (name: {"version", "url"}), the web shield's
/// safelist ({"version", "add", "remove", "clear"}) and the in-app hits it was told of.
/// </summary>
public sealed class DataFile
{
    public List<Account> Accounts { get; set; } = new List<Account>();
    public Dictionary<string, JsonArray> Breaches { get; set; } = new Dictionary<string, JsonArray>();
    public JsonObject Streams { get; set; } = new JsonObject();
    public JsonObject Safelist { get; set; } = new JsonObject();
    public JsonArray InAppHits { get; set; } = new JsonArray();
}

public sealed class AccountStore
{
    private readonly string _file;
    private readonly DataFile _data;
    private readonly List<Account> _accounts;

    public AccountStore(string file)
    {
        _file = file;
        _data = File.Exists(file)
            ? JsonSerializer.Deserialize<DataFile>(File.ReadAllText(file)) ?? new DataFile()
            : new DataFile { Streams = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "releases.json"))).AsObject() };
        _accounts = _data.Accounts;
    }

    public JsonObject Streams => _data.Streams;

    public JsonObject Safelist => _data.Safelist;

    public void RecordInAppHit(JsonObject hit)
    {
        _data.InAppHits.Add(hit.DeepClone());
        Save();
    }

    /// <summary>
    /// The breaches the data file lists for the e-mail (the case of its letters aside).
    /// </summary>
    public JsonArray BreachesOf(string email)
    {
        return _data.Breaches.FirstOrDefault(p => string.Equals(p.Key, email, StringComparison.OrdinalIgnoreCase)).Value ?? new JsonArray();
    }

    public Account FindByEmail(string email)
    {
        return email == null ? null : _accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    public Account FindByToken(string token)
    {
        return string.IsNullOrEmpty(token) ? null : _accounts.FirstOrDefault(a => a.Token == token);
    }

    public Account Create(string name, string email, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var account = new Account
        {
            // Numbered from 1, as the callers read an account id as a number.
            Id = (_accounts.Select(a => int.TryParse(a.Id, out var id) ? id : 0).DefaultIfEmpty().Max() + 1).ToString(),
            Name = name,
            Email = email,
            Salt = Convert.ToBase64String(salt),
            PasswordHash = Convert.ToBase64String(Account.HashPassword(password, salt)),
            Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant(),
            Created = DateTime.UtcNow,
        };

        _accounts.Add(account);
        Save();
        return account;
    }

    /// <summary>
    /// Keeps a key/value pair against the account; an existing key is replaced only with overwrite.
    /// </summary>
    public bool Store(Account account, string key, string value, bool overwrite)
    {
        if (string.IsNullOrEmpty(key) || (!overwrite && account.Data.ContainsKey(key)))
            return false;
        account.Data[key] = value;
        Save();
        return true;
    }

    /// <summary>
    /// Monitors the e-mail for the account; the account's own e-mail counts as verified.
    /// </summary>
    public void Subscribe(Account account, string email)
    {
        if (account.BreachSubscriptions.Any(p => string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase)))
            return;
        var verified = string.Equals(email, account.Email, StringComparison.OrdinalIgnoreCase) ? DateTime.UtcNow.ToString("o") : null;
        account.BreachSubscriptions.Add(new BreachSubscription { Email = email, Verified = verified });
        Save();
    }

    /// <summary>
    /// Stops monitoring the e-mail; false when it was not monitored.
    /// </summary>
    public bool Unsubscribe(Account account, string email)
    {
        if (account.BreachSubscriptions.RemoveAll(p => string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase)) == 0)
            return false;
        Save();
        return true;
    }

    private void Save()
    {
        var dir = Path.GetDirectoryName(Path.GetFullPath(_file));
        Directory.CreateDirectory(dir!);
        var tmp = _file + ".tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(_data, new JsonSerializerOptions { WriteIndented = true }));
        File.Move(tmp, _file, true);
    }
}
