/*
 * Runs the vault through static members: Configure sets the data directory, a lower-case SHA-256
 * hash of the master password in the CRC file decides whether Unlock accepts a password, and while
 * unlocked a copy of that password sits in _pwd for PwdEntry to encrypt and decrypt entry
 * passwords. Configure must come first, and the entry methods throw unless the vault is unlocked.
 * Searches build WHERE clauses for Tuple<PwdEntry>.LoadMany. Unlock starts PwdAutoLock, whose
 * timer calls Lock after idle time that the entry methods reset, and ChangePassword re-encrypts
 * every entry, restoring backed-up files if saving fails.
 */
using System.Security;
using System.Security.Authentication;
using System.Text;
using Utilizr.Crypto;
using Utilizr.Extensions;
using Utilizr.Globalisation;
using Utilizr.Logging;

namespace PasswordManager
{
    public static class PwdManager
    {
        public static event EventHandler Locked;
        public static event EventHandler Unlocked;
        public static event EventHandler MasterPwdChanged;
        public static event EventHandler BrowserExtensionInvalidated;
        public static event EventHandler MasterPwdSet;

        public const string DB_FILE = "pwmgr.dat";
        public const string CRC_FILE = "pwmgr.crc";

        /// <summary>
        /// Set only while unlocked; Lock disposes it and sets it to null.
        /// </summary>
        private static SecureString _pwd;

        public static bool IsLocked { get; private set; } = true;
        public static bool IsConfigured { get; private set; }
        public static string DataDir { get; private set; }
        private static string CrcFullPath { get { return Path.Combine(DataDir, PwdManager.CRC_FILE); } }
        private static string DBFullPath { get { return Path.Combine(DataDir, PwdManager.DB_FILE); } }

        public static bool IsMasterPasswordConfigured
        {
            get
            {
                // True only after Configure and once SetMasterPassword has written the hash file.
                return IsConfigured && File.Exists(CrcFullPath);
            }
        }

        #region Unlock on load

        public static void Configure(string dataDir)
        {
            if (IsConfigured)
            {
                // Runs once; UnConfigure must be called before pointing at another directory.
                throw new InvalidOperationException("PwdManager is already configured");
            }
            DataDir = dataDir;
            IsConfigured = true;
        }

        public static void UnConfigure()
        {
            Tuple<PwdEntry>.UnConfigure();
            DataDir = null;
            IsConfigured = false;
        }

        #endregion

        #region Interation Methods

        /// <summary>
        /// Searches the title, username and url fields for matches of the specified search term
        /// </summary>
        /// <param name="searchTerm"></param>
        /// <returns></returns>
        public static IEnumerable<PwdEntry> Search(string searchTerm)
        {
            // Single quotes are doubled so the term stays inside the SQL string literal; % and _
            // in the term still act as LIKE wildcards.
            searchTerm = EscapeSqlLiteral(searchTerm);
            // Title and url match anywhere in the field, but the username pattern has no %, so it
            // must match the whole username.
            return Tuple<PwdEntry>.LoadMany($"WHERE _title LIKE '%{searchTerm}%' OR _url LIKE '%{searchTerm}%' OR _username LIKE '{searchTerm}'");
        }

        public static IEnumerable<PwdEntry> SearchDomain(string domain, bool matchOnSubDomains = false)
        {
            try
            {
                domain = new Uri(domain).Host;
            }
            catch { }

            //check url contains the last/second to last/or any combination of the
            //root/sub domains
            List<string> domains = new List<string>();

            if (matchOnSubDomains)
            {
                var parts = domain.Split('.');
                if (parts.Length < 2)
                {
                    domains.Add(domain);
                }
                else
                {
                    //ensure last etld has more than 2 chars
                    int lastEtldChars = parts[parts.Length - 1].Length;
                    int secondLastEtldChars = parts[parts.Length - 2].Length;

                    int i = 0;
                    var end = Math.Max(1, (lastEtldChars < 3 && secondLastEtldChars < 3) ? parts.Length - 2 : parts.Length - 1);
                    for (; i < end; i++)
                    {
                        domains.Add(string.Join(".", parts, i, parts.Length - i));
                    }
                }
            }
            else
            {
                domains.Add(domain);
            }

            var sbPreds = new StringBuilder();
            // Each further domain is joined with OR, so an entry matches if its url contains any
            // of them.
            sbPreds.Append($"WHERE _url LIKE '%{EscapeSqlLiteral(domains.First())}%'");
            foreach (var d in domains.Skip(1))
            {
                sbPreds.Append(" OR _url LIKE '%" + EscapeSqlLiteral(d) + "%'");
            }

            return Tuple<PwdEntry>.LoadMany(sbPreds.ToString());
        }

        /// <summary>
        /// Returns all PwdEntries
        /// </summary>
        public static IEnumerable<PwdEntry> All()
        {
            return Tuple<PwdEntry>.LoadMany(null);
        }

        public static PwdEntry Single(string id)
        {
            // Matches ids containing the given text; Single throws if no entry or more than one
            // matches.
            return Tuple<PwdEntry>.LoadMany($"WHERE _id LIKE '%{EscapeSqlLiteral(id)}%'").Single();
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        #endregion

        #region Locking

        /// <summary>
        /// Unlocks the passwordmanager.
        /// </summary>
        /// <param name="masterPwd"></param>
        /// <param name="autoLockTimeout">The timeout used for the auto lock module, a value of 0 disables the auto lock</param>
        public static void Unlock(SecureString masterPwd, long autoLockTimeout)
        {
            ValidateConfigured();

            // When already unlocked it returns without checking masterPwd and keeps the earlier
            // timeout.
            if (!IsLocked)
            {
                return;
            }

            // With no hash file, VerifyPasswordCrc accepts any password.
            if (!VerifyPasswordCrc(masterPwd))
            {
                throw new InvalidCredentialException(L._("The primary password entered was incorrect."));
            }

            _autoLockTimeout = autoLockTimeout;

            // Copied so the caller may dispose its own SecureString.
            _pwd = masterPwd.Copy();

            IsLocked = false;
            OnUnlocked();
            // PwdAutoLock.Start makes no timer for a timeout below 1, so 0 disables auto-lock.
            PwdAutoLock.Start(autoLockTimeout);
        }

        public static void Lock()
        {
            _pwd?.Dispose();
            _pwd = null;

            IsLocked = true;

            GC.Collect();
            OnLocked();
            // When the auto-lock timer calls Lock, it has already stopped that timer, so Stop
            // returns at its null check.
            PwdAutoLock.Stop();
        }

        #endregion

        #region Cryptography

        public static void ChangePassword(SecureString oldPwd, SecureString newPwd)
        {
            ValidateConfigured();

            // If locked, this verifies oldPwd and sets the timeout to 0; if already unlocked it
            // returns at once, which is why oldPwd is checked again below.
            Unlock(oldPwd, 0);
            PwdAutoLock.InvalidateAutoLock();

            try
            {
                // Suppresses the Locked and Unlocked events of the Lock and Unlock calls below;
                // MasterPwdSet is still raised.
                IsPwdChanging = true;

                //This list tracks all the PwdEntries
                //no pwd entries will actually be changed
                //until we're sure everything is fine and dandy.
                //at which point the entire list will be iteratted
                //and saved.
                List<PwdEntry> updatedPwdEntries;

                try
                {
                    // A failed backup is only logged and doesn't stop the change.
                    Backup();
                }
                catch (Exception ex)
                {
                    Log.Exception("pwdvault", ex);
                }

                if (!VerifyPasswordCrc(oldPwd))
                {
                    throw new InvalidCredentialException(L._("Old password was incorrect."));
                }

                updatedPwdEntries = Tuple<PwdEntry>.LoadMany(null).ToList();

                foreach (var pe in updatedPwdEntries)
                {
                    // Decrypts with the old master password still in _pwd, then re-encrypts in
                    // memory with newPwd; nothing is saved yet.
                    var decryptedPwd = GetPasswordForEntry(pe);
                    pe.SetPassword(newPwd, decryptedPwd);
                }

                //we must force disconnect here, otherwise the following move
                //methods will throw exceptions.
                Tuple<PwdEntry>.DisconnectDB();

                //we also want to give the user the option to undo this change
                //therefore we'll backup the files and then save them all or 
                //revert them back at the end
                //assuming file system won't be an issue
                var bakFolder = Path.Combine(DataDir, $"bak_{DateTime.UtcNow.ToUnixTimestamp()}");
                var bakCrcFile = Path.Combine(bakFolder, CRC_FILE);
                var bakDbFile = Path.Combine(bakFolder, DB_FILE);

                Directory.CreateDirectory(bakFolder);

                // Moving the hash file away makes IsMasterPasswordConfigured false, which
                // SetMasterPassword requires; the database is only copied, so the original stays
                // in place for the saves below.
                File.Move(CrcFullPath, bakCrcFile);
                File.Copy(DBFullPath, bakDbFile);

                try
                {
                    Lock();
                    SetMasterPassword(newPwd);
                    // SetMasterPassword has already unlocked with newPwd, so this call returns at
                    // its IsLocked check.
                    Unlock(newPwd, _autoLockTimeout);

                    foreach (var e in updatedPwdEntries)
                    {
                        e.Save();
                    }

                    //everything seems to be fine, delete the backup files
                    Directory.Delete(bakFolder, true);
                }
                catch (Exception ex)
                {
                    // Restores the state from before the change by replacing the current hash file
                    // and database with the backed-up ones, then throws FatalPwdException.
                    Tuple<PwdEntry>.DisconnectDB();
                    File.Delete(CrcFullPath);
                    File.Delete(DBFullPath);

                    File.Move(bakCrcFile, CrcFullPath);
                    File.Move(bakDbFile, DBFullPath);

                    Log.Exception("pwd_mgr", ex);

                    throw new FatalPwdException(L._("An unrecoverable error occurred while attempting to change the primary password"));
                }

                OnMasterPasswordChanged();
            }
            finally
            {
                IsPwdChanging = false;
            }
        }

        public static void SetMasterPassword(SecureString masterPwd)
        {
            if (IsMasterPasswordConfigured)
            {
                throw new InvalidOperationException(L._("Primary password is already configured, use the change password feature instead"));
            }

            // The stored value is the lower-case SHA-256 hash string that VerifyPasswordCrc
            // compares against.
            var verificationCrc = Hash.SHA256(masterPwd.ToUnsecureString()).ToLower();
            File.WriteAllText(CrcFullPath, verificationCrc);
            OnMasterPasswordSet();
            // Uses the timeout from the last unlock from the locked state, 0 before any.
            Unlock(masterPwd, _autoLockTimeout);
        }

        public static bool VerifyMasterPassword(SecureString masterPwd)
        {
            ValidateMasterPasswordConfigured();

            return VerifyPasswordCrc(masterPwd);
        }

        #endregion

        #region Entries

        public static PwdEntry CreateNewEntry()
        {
            ValidateUnlocked();

            PwdAutoLock.InvalidateAutoLock();
            // The new entry isn't saved here; Save must be called on it.
            return PwdEntry.CreateNew();
        }

        public static void SetPasswordForEntry(PwdEntry pwdEntry, SecureString pwdForEntry)
        {
            ValidateUnlocked();

            PwdAutoLock.InvalidateAutoLock();
            // Encrypts with the current master password; the entry still needs Save.
            pwdEntry.SetPassword(_pwd, pwdForEntry);
        }

        public static SecureString GetPasswordForEntry(PwdEntry pwdEntry)
        {
            ValidateUnlocked();


            PwdAutoLock.InvalidateAutoLock();
            return pwdEntry.GetPassword(_pwd);
        }

        #endregion

        public static void Backup()
        {
            if (!IsMasterPasswordConfigured)
            {
                return;
            }

            // Two backups in the same second share a folder, and File.Copy then throws because the
            // file already exists.
            string backupFolder = Path.Combine(DataDir, "Backups", DateTime.UtcNow.ToString("dd-MM-yyyy_hh-mm-ss"));
            Directory.CreateDirectory(backupFolder);

            File.Copy(DBFullPath, Path.Combine(backupFolder, DB_FILE));
            File.Copy(CrcFullPath, Path.Combine(backupFolder, CRC_FILE));
        }

        #region Validity methods/functions

        private static void ValidateLocked()
        {
            ValidateConfigured();

            if (!IsLocked)
            {
                throw new AuthenticationException(L._("PwdManager is Unlocked"));
            }
        }

        private static void ValidateUnlocked()
        {
            ValidateConfigured();

            if (IsLocked)
            {
                throw new AuthenticationException(L._("PwdManager is Locked"));
            }
        }

        private static void ValidateConfigured()
        {
            if (!IsConfigured)
            {
                throw new InvalidOperationException(L._("PwdManager must be configured before use"));
            }
        }

        private static void ValidateMasterPasswordConfigured()
        {
            if (!IsMasterPasswordConfigured)
            {
                throw new InvalidOperationException(L._("Primary password has not yet been set."));
            }
        }

        private static bool VerifyPasswordCrc(SecureString pwd)
        {
            if (!File.Exists(CrcFullPath))
            {
                return true;
            }

            // Both sides are lower-cased and the file text trimmed, so letter case and surrounding
            // whitespace in the file don't matter.
            var storedCrc = File.ReadAllText(CrcFullPath).Trim().ToLower();
            var compCrc = Hash.SHA256(pwd.ToUnsecureString()).ToLower();

            if (storedCrc == compCrc)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Event methods

        private static void OnLocked()
        {
            // Skipped during a password change so listeners don't see the temporary lock and
            // unlock.
            if (IsPwdChanging)
            {
                return;
            }

            Locked?.Invoke(null, EventArgs.Empty);
        }

        private static void OnUnlocked()
        {
            //Don't raise normal locked/unlocked events here
            //the application should be none-the-wiser 
            if (IsPwdChanging)
            {
                return;
            }

            Unlocked?.Invoke(null, EventArgs.Empty);
        }

        private static void OnMasterPasswordChanged()
        {
            MasterPwdChanged?.Invoke(null, EventArgs.Empty);
        }

        private static void OnMasterPasswordSet()
        {
            MasterPwdSet?.Invoke(null, EventArgs.Empty);
        }

        public static void OnBrowserExtensionInvalidated()
        {
            BrowserExtensionInvalidated?.Invoke(null, EventArgs.Empty);
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only inside ChangePassword's try block; its finally resets it.
        /// </summary>
        public static bool IsPwdChanging { get; private set; } = false;

        #endregion

        #region Private fields

        //Auto lock
        private static long _autoLockTimeout = 0;

        #endregion
    }

    #region Exceptions

    public class FatalPwdException : Exception
    {
        /// <summary>
        /// Internal, so only this assembly creates it; ChangePassword throws it after restoring the
        /// backed-up files.
        /// </summary>
        internal FatalPwdException(string message) : base(message)
        {

        }
    }

    #endregion
}
