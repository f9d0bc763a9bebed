/*
 * Carries two values on an EventArgs: Location, a string, and Scanned, a long count. Both are
 * DataMember properties so DataContract serialization includes them, and the Serializable
 * attribute also allows serialization through the classic formatter path.
 */
using Ipc.Protos.StartupPrograms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.ServiceProcess;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Utilizr;
using Utilizr.Logging;
using Utilizr.Win;
using Utilizr.Win.Info;
using SystemTools.WebData;
using SystemTools.WebData.Implementation;
using ea;

namespace SystemTools.StartupPrograms
{
    [Serializable]
    [DataContract]
    [DebuggerDisplay("Item = {Item}, Scanned = {Scanned}")]
    public class StartupProgramLocationScanningEventArgs : EventArgs
    {
        [DataMember]
        public string Location { get; set; }
        [DataMember]
        public long Scanned { get; set; }
    }
}
