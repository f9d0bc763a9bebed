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
    }
}
