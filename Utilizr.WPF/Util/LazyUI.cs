using System;
using System.Windows;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// A view built on first use, with callbacks for when it is shown and removed.
    /// </summary>
    public class LazyUI
    {
        private readonly Func<UIElement> _lazyUiInit;
        private readonly Action<UIElement> _onUiInit;
        private readonly Action _onUiRelease;
        private UIElement _value;

        /// <summary>
        /// The type the view will have, when given; otherwise known once it is built.
        /// </summary>
        public UIElement Value => _value ??= _lazyUiInit();

        public LazyUI(Func<UIElement> lazyUiInit, Type lazyUiType = null, Action<UIElement> onUiInit = null, Action onUiRelease = null)
        {
            _lazyUiInit = lazyUiInit ?? throw new ArgumentNullException(nameof(lazyUiInit));
            _onUiInit = onUiInit;
            _onUiRelease = onUiRelease;
        }

        /// <summary>
        /// Builds the view if needed and runs the shown callback with it.
        /// </summary>
        public void InvokeBeforeUiShown()
        {
            _onUiInit?.Invoke(Value);
        }

        public void InvokeBeforeUiRemoved()
        {
            _onUiRelease?.Invoke();
        }
    }
}
