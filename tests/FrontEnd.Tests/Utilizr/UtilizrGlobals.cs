using Xunit;

namespace FrontEnd.Tests.Utilizr
{
    /// <summary>
    /// Tests that change process-wide Utilizr state (language, log root, app name) run alone.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class UtilizrGlobals
    {
        public const string Name = "Utilizr globals";
    }
}
