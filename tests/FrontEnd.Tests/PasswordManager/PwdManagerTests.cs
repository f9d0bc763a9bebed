using System;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using PasswordManager;
using Utilizr.Extensions;
using Xunit;

namespace FrontEnd.Tests.PasswordManager
{
    public class PwdManagerTests
    {
        [Fact]
        public void EntriesPersistEncryptedAndAreFoundAfterUnlock()
        {
            // A fresh folder per run, so no vault from an earlier run is opened.
            var dir = Path.Combine(Path.GetTempPath(), "pwmgr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // PwdManager keeps its state statically, so the finally block must lock and
            // unconfigure even when an assertion fails.
            PwdManager.Configure(dir);
            try
            {
                PwdManager.SetMasterPassword("Master-Pass-1".ToSecureString());
                Assert.False(PwdManager.IsLocked);

                var mail = PwdManager.CreateNewEntry();
                mail.Title = "Mail";
                mail.Url = "https://mail.example.com";
                mail.Username = "alice";
                PwdManager.SetPasswordForEntry(mail, "correct-horse-42".ToSecureString());
                // Saved comes after the row is written, so the vault list's refresh finds it.
                string foundOnSaved = null;
                mail.Saved += (s, e) => foundOnSaved = PwdManager.Search("Mail").Single().Title;
                mail.Save();
                Assert.Equal("Mail", foundOnSaved);

                var bank = PwdManager.CreateNewEntry();
                bank.Title = "Bank";
                bank.Url = "https://bank.example.org";
                bank.Username = "alice.b";
                PwdManager.SetPasswordForEntry(bank, "battery-staple-7".ToSecureString());
                bank.Save();

                PwdManager.Lock();
                // The master password is compared case-sensitively: only the first letter's case
                // differs here.
                Assert.Throws<InvalidCredentialException>(() => PwdManager.Unlock("master-pass-1".ToSecureString(), 0));
                Assert.True(PwdManager.IsLocked);
                // While locked, even an entry object still held can't give up its password.
                Assert.Throws<AuthenticationException>(() => PwdManager.GetPasswordForEntry(mail));

                PwdManager.Unlock("Master-Pass-1".ToSecureString(), 0);
                var found = PwdManager.Search("example").ToList();
                Assert.Equal(new[] { "Bank", "Mail" }, found.Select(e => e.Title).OrderBy(t => t));
                Assert.Equal("correct-horse-42", PwdManager.GetPasswordForEntry(found.Single(e => e.Title == "Mail")).ToUnsecureString());
                Assert.Equal("bank.example.org", new Uri(PwdManager.SearchDomain("https://www.bank.example.org/login", true).Single().Url).Host);

                // The vault file holds the entries, but not their passwords in the clear.
                global::PasswordManager.Tuple<PwdEntry>.DisconnectDB();
                var raw = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(dir, PwdManager.DB_FILE)));
                Assert.Contains("mail.example.com", raw);
                Assert.DoesNotContain("correct-horse-42", raw);

                // A new master password re-encrypts the entries; the old one no longer unlocks.
                PwdManager.ChangePassword("Master-Pass-1".ToSecureString(), "Master-Pass-2".ToSecureString());
                PwdManager.Lock();
                Assert.Throws<InvalidCredentialException>(() => PwdManager.Unlock("Master-Pass-1".ToSecureString(), 0));
                PwdManager.Unlock("Master-Pass-2".ToSecureString(), 0);
                // An entry saved under the old master password still decrypts after the change.
                Assert.Equal("battery-staple-7", PwdManager.GetPasswordForEntry(PwdManager.Search("Bank").Single()).ToUnsecureString());
            }
            finally
            {
                // Other tests see the same static manager, so it is left locked and unconfigured.
                PwdManager.Lock();
                PwdManager.UnConfigure();
                try { Directory.Delete(dir, true); } catch { }
            }
        }
    }
}
