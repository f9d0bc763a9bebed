/*
 * Supplies an IAvEngineErrorViewModel to whatever displays SDK errors.
 */
namespace GUI.ViewModel
{
    public interface ISdkErrorViewModelProvider
    {
        IAvEngineErrorViewModel ErrorViewModel { get; }
    }
}
