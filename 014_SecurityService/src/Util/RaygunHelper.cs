/*
 * Reports exceptions to Raygun through one shared, lazily built RaygunClient. SendRaygunError
 * gathers tags, user identity and environment details around the exception and guards each
 * gathering step with its own try, so a failure while collecting data does not block the send. It
 * then passes everything to the client and logs any send failure.
 */
using AntivirusLibrary;
using Ipc.Protos.SSApp;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.AspNetCore;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Utilizr.Util;
using Utilizr.Extensions;
using System.Windows;
using VPN;
using Brand;
using Utilizr.Info;

namespace SecurityService.Util
{
    public static class RaygunHelper
    {
        private static readonly object RAYGUN_LOCK = new object();

        private static RaygunClient _raygunClient;
        public static RaygunClient RaygunClient
        {
            get
            {
                // The lock makes the null check and creation atomic, so concurrent first calls
                // create one client; later reads return the stored instance.
                lock (RAYGUN_LOCK)
                {
                    if (_raygunClient == null)
                        InitRaygunClient();
                }
                return _raygunClient;
            }
        }

        /// <summary>
        /// The attribute tells nullable analysis that _raygunClient is set once this returns.
        /// </summary>
        [MemberNotNull(nameof(_raygunClient))]
        private static void InitRaygunClient()
        {
            var settings = new RaygunSettings
            {
                ApiKey = caa.cmy.dL(),
                ApplicationVersion = SSAppVersion.VERSION_STRING + caa.cmy.dl()
            };
            _raygunClient = new RaygunClient(settings);
            // For QualeRaInstallException the grouping key is built from two caa.cmy values plus
            // the exception's Error, so reports sharing an Error value group together; every other
            // exception gets no custom key.
            _raygunClient.CustomGroupingKey += (s, e) =>
            {
                if (e.Exception is QualeRaInstallException)
                {
                    var ex = (QualeRaInstallException)e.Exception;
                    e.CustomGroupingKey =
                        $"{caa.cmy.CiH()}{caa.cmy.BN()}{ex.Error}";
                }
                else
                    e.CustomGroupingKey = null;
            };
        }

        public static void SendRaygunError(
            Account accountInfo,
            Exception e,
            Dictionary<string, object> extraData = null,
            List<string> tags = null,
            string executableName = null)
        {
            // extraData is copied, so the entries added below do not alter the caller's
            // dictionary.
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                if (extraData != null)
                    data = new Dictionary<string, object>(extraData);
            }
            catch (Exception) { }

            // A supplied tags list is appended to in place, so the caller sees the added antivirus
            // names.
            if (tags == null)
                tags = new List<string>();
            try
            {
                tags.AddRange(
                    ConflictingAntivirusCheck.GetInstalledKnownAvList().Select(i => i.ToString())
                );
            }
            catch (Exception) { }

            try
            {
                string name = accountInfo?.FullName;
                // The name falls back to the machine name when the account has none.
                if (string.IsNullOrEmpty(name))
                {
                    try { name = Environment.MachineName; }
                    catch { }
                }

                // UserInfo is set on the shared client, so it stays in place for later sends until
                // overwritten; without an account the identity is marked anonymous.
                RaygunClient.UserInfo = new RaygunIdentifierMessage(accountInfo?.Email ?? caa.cmy.dM())
                {
                    IsAnonymous = accountInfo?.IsAnonymousEmailAccount ?? true,
                    FullName = name ?? caa.cmy.dm(),
                    UUID = Utilizr.Win.Info.HardwareInfo.GenerateUniqueHardwareID()
                };
            }
            catch (Exception) { }

            // Supplementary debug data
            try
            {
                data[caa.cmy.dN()] = accountInfo?.PlanName ?? caa.cmy.dn();
                // The ?. chain yields null for a missing account, so the fallback applies instead
                // of an exception.
                data[caa.cmy.dO()] = accountInfo?.Expires.ToDateTime(DateTimeKind.Utc).ToString() ?? caa.cmy.@do();

                data[caa.cmy.dP()] = Environment.OSVersion.ToString();
                data[caa.cmy.dp()] = Utilizr.Win.Info.WinPlatform.OSVersionHuman;
                data[caa.cmy.dQ()] = Platform.Is64BitOS ? caa.cmy.dR() : caa.cmy.dq();
                data[caa.cmy.dr()] = System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
                data[caa.cmy.dS()] = Loadable<Config>.Instance.BrandName;

                data[caa.cmy.ds()] = string.Join(caa.cmy.Cq(), Utilizr.Win.Info.WinPlatform.DotNetFrameworksInstalled);
                data[caa.cmy.dT()] = Environment.Version.ToString();
                data[caa.cmy.dt()] = System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription;

                data[caa.cmy.dU()] = string.Join(Environment.NewLine, Environment.GetCommandLineArgs() ?? Array.Empty<string>());
                data[caa.cmy.du()] = executableName ?? caa.cmy.Bw();
                data[caa.cmy.dV()] = ConflictingAntivirusCheck.GetInstalledKnownAVs(returnAsStrings: true);

                data[caa.cmy.dv()] = Environment.ProcessorCount;
                // Installed RAM in GiB, rounded to a whole number: 17,179,869,184 bytes gives 16.
                data[caa.cmy.dW()] = Math.Round((Utilizr.Win.Info.HardwareInfo.GetInstalledRamBytes() / 1024d / 1024d / 1024d), 0);

                // Process and system uptimes each have their own try, so one failing lookup does
                // not drop the remaining entries.
                try { data[caa.cmy.dw()] = (DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).ToString(caa.cmy.dX()); }
                catch { }

                try { data[caa.cmy.dx()] = TimeSpan.FromMilliseconds(Environment.TickCount64).ToString(caa.cmy.dX()); }
                catch { }

                try { data[caa.cmy.dY()] = Loadable<Configuration.LocalDisk.InstallOptions>.Instance.IsMsStoreApp; }
                catch { }
            }
            catch (Exception) { }

            try
            {
                // A failed send is logged locally and not rethrown to the caller.
                RaygunClient.Send(e, tags, data);
            }
            catch (Exception ex)
            {
                Utilizr.Logging.Log.Exception(caa.cmy.dy(), ex);
            }
        }
    }
}
