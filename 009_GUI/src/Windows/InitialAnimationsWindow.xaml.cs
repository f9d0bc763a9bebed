using System.Windows;
using Brand;

namespace GUI.Windows
{
    public partial class InitialAnimationsWindow
    {
    }
}
