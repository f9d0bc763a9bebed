/*
 * Gives any holder of the provider read-only access to a single AppState value.
 */
namespace SecurityService
{
    public interface IAppStateProvider
    {
        AppState AppState { get; }
    }
}
