using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Xunit;

namespace FrontEnd.Tests.IpcProtos
{
    /// <summary>
    /// Each IPC proto file's descriptor, as the generated reflection class builds it, must load with
    /// the CLR classes bound to it: every message class answers with its own descriptor, every field
    /// finds its property, every enum value has a member of that number in the bound CLR enum, and
    /// a message prints as JSON that parses back into an equal message. The *Types files hold only
    /// the enums the first commit has as C# of their own.
    /// The files whose descriptor is made of hidden strings (JunkCleaner, StartupPrograms, Inbox)
    /// are not here, nor SSApp, which imports them: their descriptors cannot be built.
    /// </summary>
    public class ProtoDescriptorTests
    {
        public static IEnumerable<object[]> ProtoFiles()
        {
            yield return new object[] { "Antivirus", (Func<FileDescriptor>)(() => global::Ipc.Protos.Antivirus.AntivirusReflection.Descriptor),
                new global::Ipc.Protos.Antivirus.QuarantinedItem { Id = "7", OriginalLocation = @"C:\eicar.com", Category = "EICAR-Test-File", QuarantinedTimestampUtc = 1700000000, Implementation = global::Ipc.Protos.Antivirus.QuarantineImplementation.QualeRa } };
            yield return new object[] { "Vpn", (Func<FileDescriptor>)(() => global::Ipc.Protos.Vpn.VpnReflection.Descriptor),
                new global::Ipc.Protos.Vpn.RefreshServersRequest { VpnProtocol = global::Ipc.Protos.Vpn.VpnConnectionType.OpenVpn, OpenVpnTransportLayerProtocol = global::Ipc.Protos.Vpn.TransportLayerProtocol.TCP } };
            yield return new object[] { "BrowserCleaner", (Func<FileDescriptor>)(() => global::Ipc.Protos.Browser.BrowserCleanerReflection.Descriptor),
                new global::Ipc.Protos.Browser.BrowserScanProgressUpdate { ScannerId = "s1", CategoryProgress = new global::Ipc.Protos.Browser.BrowserItemCategory { Browser = global::Ipc.Protos.Browser.Browser.Firefox, Category = global::Ipc.Protos.Browser.BrowserCategory.Cookies, Count = 3 } } };
            yield return new object[] { "DataBreach", (Func<FileDescriptor>)(() => global::Ipc.Protos.DataBreach.DataBreachReflection.Descriptor),
                new global::Ipc.Protos.DataBreach.CheckEmailResponse { MonitorState = global::Ipc.Protos.DataBreach.MonitorState.Subscribed, Breaches = { new global::Ipc.Protos.DataBreach.DataBreachInfo { Id = 5, Title = "Example", DataClasses = { "Passwords" } } } } };
            yield return new object[] { "ApplicationUninstaller", (Func<FileDescriptor>)(() => global::Ipc.Protos.Applications.ApplicationUninstallerReflection.Descriptor),
                new global::Ipc.Protos.Applications.UninstallResponse { UpdateState = global::Ipc.Protos.Applications.UninstallProgressState.Starting, UninstallDisplayName = "App" } };
            yield return new object[] { "VpnTypes", (Func<FileDescriptor>)(() => global::Ipc.Protos.Vpn.VpnTypesReflection.Descriptor), null };
            yield return new object[] { "DataBreachTypes", (Func<FileDescriptor>)(() => global::Ipc.Protos.DataBreach.DataBreachTypesReflection.Descriptor), null };
            yield return new object[] { "ApplicationUninstallerTypes", (Func<FileDescriptor>)(() => global::Ipc.Protos.Applications.ApplicationUninstallerTypesReflection.Descriptor), null };
            yield return new object[] { "TesterApp", (Func<FileDescriptor>)(() => global::Ipc.Protos.TesterApp.TesterAppReflection.Descriptor),
                new global::Ipc.Protos.TesterApp.TesterAppStandardResponse { ErrorMessage = "none" } };
        }

        [Theory]
        [MemberData(nameof(ProtoFiles))]
        public void DescriptorLoadsWithItsClasses(string file, Func<FileDescriptor> descriptor, IMessage sample)
        {
            FileDescriptor fd = descriptor();

            Assert.Equal(file + ".proto", fd.Name);
            Assert.NotEmpty(fd.MessageTypes.Cast<object>().Concat(fd.EnumTypes));
            foreach (var ed in fd.EnumTypes)
            {
                Assert.True(ed.ClrType != null, ed.FullName + " has no CLR enum");
                Assert.All(ed.Values, v => Assert.True(Enum.IsDefined(ed.ClrType, v.Number), ed.FullName + " lacks " + v.Number));
            }
            foreach (var md in fd.MessageTypes)
            {
                Assert.NotNull(md.ClrType);
                var own = (MessageDescriptor)md.ClrType.GetProperty("Descriptor").GetValue(null);
                Assert.Same(md, own);
                Assert.All(md.Fields.InFieldNumberOrder(), f => Assert.NotNull(f.Accessor));
            }

            if (sample == null)
                return;

            Assert.Same(fd, sample.Descriptor.File);
            string json = sample.ToString();
            IMessage parsed = JsonParser.Default.Parse(json, sample.Descriptor);
            Assert.Equal(sample, parsed);
        }
    }
}
