/*
 * Gives dependents the AppState instance held by SSApp, read once when the provider is
 * constructed.
 */
using SecurityService.Configuration;
using Utilizr.Logging;

namespace SecurityService
{
    public class AppStateProvider : IAppStateProvider
    {
        private const string CN = nameof(AppStateProvider);

        public AppState AppState { get; }

        public AppStateProvider()
        {
            Log.Info(CN, $"Ran ctor");
            AppState = SSApp.AppState;
        }
    }
}
