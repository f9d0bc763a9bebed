using System;
using System.Windows;

namespace Utilizr.WPF.Util
{
    /// <summary>
    /// A UI object created on first use, always on the UI thread.
    /// </summary>
    public class LazyLoadDispatch<T> where T : class
    {
        private readonly Func<T> _factory;
        private T _value;

        public LazyLoadDispatch(Func<T> factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public T Value
        {
            get
            {
                // A factory that returns null is run again on the next read.
                if (_value != null)
                    return _value;

                var dispatcher = Application.Current?.Dispatcher;
                // With no application dispatcher, the factory runs on the calling thread.
                _value = dispatcher == null || dispatcher.CheckAccess()
                    ? _factory()
                    : dispatcher.Invoke(_factory);
                return _value;
            }
        }
    }
}
