/*
 * Represents one vault record; its private fields are the stored columns, named as they appear in
 * the WHERE clauses PwdManager builds, and the Tuple<PwdEntry> base stores them in the file and
 * directory PwdManager names. Each setter changes its field through Modify, which stamps the
 * modified time, then raises PropertyChanged. The password is held only encrypted, as
 * "salt.ciphertext", under a key made from a per-entry salt and the master password PwdManager
 * passes in while unlocked.
 */
using System.ComponentModel;
using System.Security;
using PasswordManager.Database;
using Utilizr.Crypto;
using Utilizr.Extensions;

namespace PasswordManager
{
    public class PwdEntry : Tuple<PwdEntry>, INotifyPropertyChanged
    {
        /// <summary>
        /// DBIgnore keeps the event out of the stored fields.
        /// </summary>
        [DBIgnore]
        public event PropertyChangedEventHandler? PropertyChanged;

        [PrimaryKey] 
        private string _id;

        [NotNull]
        private string _title;
        private string _username;
        private string _url;
        [NotNull]
        private string _pwd;
        private string _notes;
        [NotNull]
        private long _modified;

        private long _syncmod;

        public string Id
        {
            get { return _id; }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // Setting stamps the modified time even when the value is unchanged, and does not
                // save; Save must still be called.
                Modify(() => _title = value);
                OnPropertyChanged("Title");
            }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                Modify(() => _username = value);
                OnPropertyChanged("Username");
            }
        }

        public string Url
        {
            get { return _url; }
            set
            {
                Modify(() => _url = value);
                OnPropertyChanged("Url");
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                Modify(() => _notes = value);
                OnPropertyChanged("Notes");
            }
        }

        public long ModifiedTimestamp
        {
            get { return _modified; }
        }

        public long SyncModTimestamp { get { return _syncmod; } }

        /// <summary>
        /// Runs the change first, then records the current UTC time as a Unix timestamp, so every
        /// setter and SetPassword updates ModifiedTimestamp.
        /// </summary>
        private void Modify(Action modifyAction)
        {
            modifyAction();
            _modified = DateTime.UtcNow.ToUnixTimestamp();
        }

        internal SecureString GetPassword(SecureString masterPwd)
        {
            // Part 0 is the salt and part 1 the encrypted password, matching the layout
            // SetPassword writes.
            string[] pwdAndSlt = _pwd.Split('.');
            string slt = pwdAndSlt[0];

            // The salt wraps the master password on both sides, so one master password gives a
            // different key for each entry.
            string key = $"{slt}.{masterPwd.ToUnsecureString()}.{slt}";

            string encryptedPwd = pwdAndSlt[1];

            try
            {
                return StringEncrypter.DecryptString(encryptedPwd, key).ToSecureString();
            }
            finally
            {
                // These assignments clear only the local references.
                slt = null;
                key = null;
            }
        }

        internal void SetPassword(SecureString masterPassword, SecureString pwdForEntry)
        {
            // A fresh salt on every call, the SHA-256 hash string of a new GUID, so setting the
            // same password twice stores different values.
            string slt = Hash.SHA256(Guid.NewGuid().ToByteArray());
            string key = $"{slt}.{masterPassword.ToUnsecureString()}.{slt}";

            try
            {
                Modify(() =>
                    {
                        var encryptedPwd = StringEncrypter.EncryptString(pwdForEntry.ToUnsecureString(), key);
                        // Done inside Modify so the ciphertext and the modified time change
                        // together.
                        _pwd = $"{slt}.{encryptedPwd}";
                    }
                );
            }
            finally
            {
                slt = null;
                key = null;
            }
        }

        protected override string DatabaseDirectory => PwdManager.DataDir;
        protected override string DatabaseFileName => PwdManager.DB_FILE;
        protected override bool IncludePrivateFields => true;

        /// <summary>
        /// Creates a new instance of the PwdEntry class.
        /// </summary>
        internal static PwdEntry CreateNew()
        {
            return new PwdEntry
            {
                _id = $"{DateTime.UtcNow.ToUnixTimestamp()}.{Guid.NewGuid().ToString()}"
            };
        }

        private PwdEntry() { }

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            foreach (var propName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Raises change notices for these four properties so bound views show the loaded
            // values.
            OnPropertyChanged("Title", "Url", "Username", "Id");
        }
    }
}
