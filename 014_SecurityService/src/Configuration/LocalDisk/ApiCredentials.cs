/*
 * Keeps the account's credentials, licence counts and VPN and SSO token data as one LiteDB
 * document. Password, login token and SSO token are held encrypted: each string overload encrypts
 * into its backing property, and each parameterless overload decrypts back into a SecureString or
 * returns null when nothing is stored. Both directions build the same key from two strings held
 * per instance. GetHardwareId creates and saves the hardware id the first time it is asked for.
 */
using Utilizr.Info;
using System;
using LiteDB;
using Utilizr.Crypto;
using Utilizr.Extensions;
using System.Security;
using Utilizr.Logging;
using Utilizr.Win.Info;


namespace SecurityService.Configuration.LocalDisk
{
    class ApiCredentials
    {
        [BsonField("EncryptedDalrotiaVpnToken")]
        string _encryptedDalrotiaVpnToken;

        [BsonId]
        public ObjectId ApiCredentialsId { get; set; }

        /// <summary>
        /// Logged-in state depends only on the stored login token, and an empty string counts the
        /// same as null.
        /// </summary>
        [BsonIgnore]
        public bool IsLoggedIn => !string.IsNullOrEmpty(EncryptedToken);

        [BsonField]
        public int TotalLicenses { get; set; }

        [BsonField]
        public int UsedLicenses { get; set; }

        [BsonField]
        public bool HasUnlimitedLicenses { get; set; }

        [BsonField]
        public string UserId { get; set; }

        [BsonField]
        public string SSOQueryParam { get; set; }

        [BsonField]
        public long SSOExpiryTimestamp { get; set; }

        [BsonField]
        public string EncryptedSSOToken { get; set; }

        [BsonField]
        public string PasswordSecure { get; set; }

        [BsonField]
        public string EncryptedToken { get; set; }

        [BsonField]
        public string Name { get; set; }

        [BsonField]
        public string EmailAddress { get; set; }

        [BsonIgnore]
        public bool IsAutoSignupEmailAddress
        {
            get
            {
                var emailAddress = EmailAddress;
                if (emailAddress == null)
                    return false;

                return emailAddress.EndsWith(Ipc.Protos.SSApp.Account.AutoSignupEmailDomain, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// True only for a non-empty address that does not end with the auto-signup domain; this
        /// EndsWith call uses the default culture-sensitive, case-sensitive comparison.
        /// </summary>
        [BsonIgnore]
        public bool HasValidEmail =>
            !string.IsNullOrEmpty(EmailAddress) && EmailAddress?.EndsWith(Ipc.Protos.SSApp.Account.AutoSignupEmailDomain) != true;

        [BsonIgnore]
        public string EncryptedDalrotiaVpnToken
        {
            get => _encryptedDalrotiaVpnToken;
            // Storing any new VPN token, including null, resets EncryptedDalrotiaVpnTokenAuth so an
            // old auth flag never carries over.
            set
            {
                _encryptedDalrotiaVpnToken = value;
                // automatically set auth to false whenever a new token is stored
                EncryptedDalrotiaVpnTokenAuth = false;
            }
        }

        [BsonField]
        public bool EncryptedDalrotiaVpnTokenAuth { get; set; }

        [BsonField]
        public long EncryptedDalrotiaVpnTokenExpires { get; set; }

        [BsonField]
        public string DalrotiaVpnUser { get; set; }

        [BsonId]
        public string PangoCarriedId { get; set; }

        [BsonId]
        public string PangoJwt { get; set; }

        [BsonId]
        public long PangoCredentialsUpdatedUtc { get; set; }

        [BsonField]
        public string HardwareId { get; set; }

        [BsonField]
        public bool SettingsImported { get; set; }

        /// <summary>
        /// Generates the id only when none is stored, then saves the whole record at once so later
        /// calls return the stored value.
        /// </summary>
        public string GetHardwareId()
        {
            if (string.IsNullOrEmpty(HardwareId))
            {
                HardwareId = HardwareInfo.GenerateUniqueHardwareID();
                LiteDbManager.Save(this, true);
            }
            return HardwareId;
        }

        /// <summary>
        /// The Token and SSOToken pairs below follow the same pattern as this password pair.
        /// </summary>
        public void Pwd(string newPwd) => PasswordSecure = Encrypt(newPwd);
        public SecureString Pwd()
        {
            if (string.IsNullOrEmpty(PasswordSecure))
                return null;

            return Decrypt(PasswordSecure).ToSecureString();
        }

        public void Token(string token) => EncryptedToken = Encrypt(token);
        public SecureString Token()
        {
            if (string.IsNullOrEmpty(EncryptedToken))
                return null;

            return Decrypt(EncryptedToken).ToSecureString();
        }

        public void SSOToken(string ssoToken) => EncryptedSSOToken = Encrypt(ssoToken);
        public SecureString SSOToken()
        {
            if (string.IsNullOrEmpty(EncryptedSSOToken))
                return null;

            return Decrypt(EncryptedSSOToken).ToSecureString();
        }


        /// <summary>
        /// Both key parts are computed when the instance is created and are left out of the stored
        /// document.
        /// </summary>
        [BsonIgnore]
        string _key = caa.cmy.CeF();

        [BsonIgnore]
        string yek_ = caa.cmy.Cef();

        /// <summary>
        /// The key is _key followed by the characters at indexes 0, 3 and 2 of yek_, in that order;
        /// for example, a yek_ of "wxyz" appends "wzy". yek_ must therefore have at least four
        /// characters. Decrypt must build the identical key, or stored values cannot be read back.
        /// </summary>
        string Encrypt(string source)
        {
            return StringEncrypter.EncryptString(source, _key + yek_[0] + yek_[3] + yek_[2]);
        }

        string Decrypt(string source)
        {
            return StringEncrypter.DecryptString(source, _key + yek_[0] + yek_[3] + yek_[2]);
        }
    }
}
