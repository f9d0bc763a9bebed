namespace HelperClient.Loggers;

/// <summary>
/// The scope handed out by loggers that do not support scopes; disposing it does nothing.
/// </summary>
public sealed class NullScope : IDisposable
{
    public static NullScope Instance { get; } = new NullScope();

    private NullScope()
    {
    }

    public void Dispose()
    {
    }
}
