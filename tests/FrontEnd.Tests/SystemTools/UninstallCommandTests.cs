using System;
using System.IO;
using SystemTools.Applications;
using Xunit;

namespace FrontEnd.Tests.SystemTools
{
    public class UninstallCommandTests
    {
        /// <summary>
        /// The uninstall string splits into the program the uninstaller starts and its arguments,
        /// whether the program is a quoted path with a drive letter or an unquoted first word.
        /// </summary>
        [Fact]
        public void UninstallStringSplitsIntoProgramAndArguments()
        {
            var quoted = new ApplicationsEventArgs { UninstallString = @"""C:\Program Files\App\unins000.exe"" /S" };
            Assert.Equal(quoted.UninstallString, quoted.GenerateUninstallCommand(out var exe, out var args));
            Assert.Equal((@"C:\Program Files\App\unins000.exe", "/S"), (exe, args));

            var msi = new ApplicationsEventArgs { UninstallString = "MsiExec.exe /X{12345678-1234-1234-1234-123456789012}" };
            msi.GenerateUninstallCommand(out exe, out args);
            Assert.Equal(("MsiExec.exe", "/X{12345678-1234-1234-1234-123456789012}"), (exe, args));
        }

        /// <summary>
        /// A packaged app's display name is read from its AppxManifest.xml, beside which lies its
        /// resources.pri, a binary resource index.
        /// </summary>
        [Fact]
        public void PackagedAppDisplayNameIsReadFromItsManifest()
        {
            var dir = Path.Combine(Path.GetTempPath(), "appx-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "AppxManifest.xml"),
                    @"<Package xmlns=""http://schemas.microsoft.com/appx/manifest/foundation/windows10""><Properties><DisplayName>Photo Editor</DisplayName></Properties></Package>");
                File.WriteAllBytes(Path.Combine(dir, "resources.pri"), System.Text.Encoding.ASCII.GetBytes("mrm_pri2\0\0\0\0"));
                var manifest = new CliAppxManifest { DisplayNameFallback = "Example.PhotoEditor", PublisherDisplayName = "Example Ltd" };

                Assert.True(manifest.IsValid("S-1-5-21-1-1-1-1001", dir));
                Assert.Equal("Photo Editor", manifest.SafeDisplayName());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
