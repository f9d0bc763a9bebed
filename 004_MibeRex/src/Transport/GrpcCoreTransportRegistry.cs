using System.Reflection;

namespace MibeRex.Transport;

/// <summary>
/// Reflection-based bootstrap that lazily constructs and caches an
/// <see cref="IGrpcCoreTransport"/>, with optional operator override.
/// </summary>
/// <remarks>
/// <para>The <see cref="Current"/> resolution order:</para>
/// <list type="number">
///   <item><b>Override first.</b> When <see cref="Current"/> has been set,
///     that instance is returned immediately and discovery is skipped.</item>
///   <item><b>Otherwise, reflection discovery.</b> The
///     <c>MibeRex.GrpcOptimized</c> assembly is loaded and
///     <c>MibeRex.GrpcOptimized.GrpcCoreTransport</c> is located via reflection.
///     On success an instance is constructed via
///     <see cref="Activator.CreateInstance(Type)"/> and cached for the lifetime
///     of the process.</item>
///   <item><b>Fallback.</b> If the assembly is missing or cannot be loaded,
///     the cached value is <c>null</c>.</item>
/// </list>
/// </remarks>
public static class GrpcCoreTransportRegistry
{
    /// <summary>Canonical assembly name.</summary>
    private const string GrpcOptimizedAssemblyName = "MibeRex.GrpcOptimized";

    /// <summary>Canonical fully-qualified type name of the transport entry point.</summary>
    private const string GrpcCoreTransportTypeName = "MibeRex.GrpcOptimized.GrpcCoreTransport";

    /// <summary>Optional operator override; non-null when set via the property setter.</summary>
    private static IGrpcCoreTransport? _override;

    /// <summary>True only when the property setter has been invoked at least once.</summary>
    private static bool _hasOverride;

    /// <summary>
    /// Gets or sets the current transport instance.
    /// </summary>
    /// <remarks>
    /// <para><b>Getter resolution order:</b></para>
    /// <list type="number">
    ///   <item>If an explicit override has been set, return it immediately.</item>
    ///   <item>Otherwise, return the lazily discovered instance, which is
    ///     cached on first access (including a <c>null</c> result when no
    ///     implementation is available).</item>
    /// </list>
    /// <para><b>Setter:</b> sets the override used for the rest of the process.</para>
    /// </remarks>
    public static IGrpcCoreTransport? Current
    {
        // A set override wins even when it is null, which lets a caller turn the optimized
        // transport off without discovery ever running.
        get => _hasOverride ? _override : LazyDiscovered.Value;
        set
        {
            // Both fields are plain static writes with no lock, so a concurrent reader may see the
            // flag before or after the value.
            _override = value;
            _hasOverride = true;
        }
    }

    /// <summary>
    /// Performs a best-effort reflection lookup of the optimized gRPC core
    /// transport and constructs a single instance via
    /// <see cref="Activator.CreateInstance(Type)"/>.
    /// </summary>
    /// <remarks>
    /// Returns <c>null</c> when the assembly is not found
    /// (<see cref="FileNotFoundException"/>) or cannot be loaded
    /// (<see cref="FileLoadException"/>), or when the type is not present.
    /// </remarks>
    private static IGrpcCoreTransport? TryAutoDiscover()
    {
        try
        {
            // Only missing or unloadable assembly errors are caught; a failing constructor or a
            // type that does not implement the interface still throws, and Lazy caches that
            // exception.
            System.Type? type = Assembly
                .Load(GrpcOptimizedAssemblyName)
                .GetType(GrpcCoreTransportTypeName);

            // A missing type yields null instead of an error, matching the fallback for a missing
            // assembly.
            return type is not null
                ? (IGrpcCoreTransport?)Activator.CreateInstance(type)
                : null;
        }
        catch (FileNotFoundException)
        {
            return null;
        }
        catch (FileLoadException)
        {
            return null;
        }
    }

    /// <summary>
    /// ExecutionAndPublication makes discovery run at most once per process, so a null result is
    /// also cached and never retried.
    /// </summary>
    private static readonly Lazy<IGrpcCoreTransport?> LazyDiscovered =
        new Lazy<IGrpcCoreTransport?>(TryAutoDiscover, LazyThreadSafetyMode.ExecutionAndPublication);
}
