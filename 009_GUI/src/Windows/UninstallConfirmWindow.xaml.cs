/*
 * Confirmation window for uninstalling, titled with the brand's display name and backed by a view
 * model it creates itself.
 */
using GUI.ViewModel.Windows;
using System.Windows;
using Utilizr.Util;

namespace GUI.Windows
{
    public partial class UninstallConfirmWindow
    {
        private readonly UninstallConfirmViewModel _vm;

        /// <summary>
        /// Defaults to no debug keep-alive and no forced offer type.
        /// </summary>
        public UninstallConfirmWindow()
            : this(false)
        {
        }

        public UninstallConfirmWindow(bool keepProcessAliveForDebug, UninstallOfferType? forceOfferType = null)
        {
            InitializeComponent();
            Title = Loadable<Brand.Config>.Instance.BrandDisplayName;
            DataContext = _vm = new UninstallConfirmViewModel();
            // Runs after DataContext is set, so any bindings already point at this view model.
            _vm.ValidateCanShow(keepProcessAliveForDebug, forceOfferType);
        }
    }
}
