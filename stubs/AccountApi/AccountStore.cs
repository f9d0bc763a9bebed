// Stand-in for the account backend: the accounts it creates, kept in a JSON file.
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

public sealed class AccountStore
{
    private readonly string _file;
    private readonly List<Account> _accounts;

    public AccountStore(string file)
    {
        _file = file;
        _accounts = File.Exists(file)
            ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(file)) ?? new List<Account>()
            : new List<Account>();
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
            Id = Guid.NewGuid().ToString("N"),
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

    private void Save()
    {
        var dir = Path.GetDirectoryName(Path.GetFullPath(_file));
        Directory.CreateDirectory(dir!);
        var tmp = _file + ".tmp";
        File.WriteAllText(tmp, JsonSerializer.Serialize(_accounts, new JsonSerializerOptions { WriteIndented = true }));
        File.Move(tmp, _file, true);
    }
}
