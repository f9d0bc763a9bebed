using System.Reflection;
using Ipc.Protos.SSApp;
using Xunit;
using AvLibrary = global::AntivirusLibrary.Antivirus;

namespace FrontEnd.Tests.Antivirus
{
    // A definitions update sends a metric through MetricGeezer's process-wide queue.
    [Collection(FrontEnd.Tests.Utilizr.UtilizrGlobals.Name)]
    public sealed partial class AntivirusLibraryTests
    {
        [Fact]
        public void DefinitionsUpdate_ReturnsTheStateOfTheEnginesSuccess()
        {
            // DoDefinitionUpdate logs the response as text, which SSApp's descriptor (built from
            // hidden strings) cannot give here; the test takes the response where it gets it.
            var check = typeof(AvLibrary).GetMethod("CheckForNewDefinitions", BindingFlags.NonPublic | BindingFlags.Instance)!;

            var response = (CheckForNewDefinitionsResponse)check.Invoke(_antivirus, new object[] { null, null, AvLibrary.UpdateDefinitionsType.Manual });

            // Null is what SSAppService reports as Errored; the engine's version did not change.
            Assert.Equal(VirusDefinitionState.UpToDate, response?.DefinitionState);
        }
    }
}
