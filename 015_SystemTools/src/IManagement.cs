/*
 * Contract that exposes two readable and writable flags, StopWork and IsPaused, and no methods.
 */
namespace SystemTools
{
    public interface IManagement
    {
        bool StopWork { get; set; }

        bool IsPaused { get; set; }
    }
}
