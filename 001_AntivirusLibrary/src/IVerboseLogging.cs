/*
 * Declares a single switch that turns verbose logging on or off.
 */
namespace AntivirusLibrary;

public interface IVerboseLogging
{
    void SetVerboseLoggingState(bool isEnabled);
}
