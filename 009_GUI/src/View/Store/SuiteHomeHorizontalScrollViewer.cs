using System.Windows.Controls;
using System.Windows.Input;

namespace GUI.View.Store;

/// <summary>
/// Horizontal strip that ignores the mouse wheel so vertical page scrolling is not captured.
/// </summary>
public class SuiteHomeHorizontalScrollViewer : ScrollViewer
{
    /// <summary>
    /// Deliberately empty: skipping the base call stops this viewer from scrolling or marking the
    /// event handled.
    /// </summary>
    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
        //mousewheel events should go to the parent scrollview, not this horizontal one
    }
}
