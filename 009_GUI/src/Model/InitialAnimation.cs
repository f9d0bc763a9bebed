/*
 * Builds an ISetupAnimation control of type T on demand through a LazyUI factory. It passes the
 * control's animating state through and re-raises the control's Stopped event with this wrapper as
 * the sender.
 */
using GUI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using Utilizr.WPF.Extension;
using Utilizr.WPF.Util;

namespace GUI.Model
{
    public class InitialAnimation<T> : IInitialSetupAnimation where T : UserControl, ISetupAnimation, new()
    {
        public LazyUI Ui { get; set; }
        public event EventHandler Stopped;
        public bool IsAnimating
        {
            get
            {
                // Reads false while the control has not been created yet.
                return SetupAnimation?.IsAnimating == true;
            }
            set
            {
                // Writes go through the application dispatcher because the control is a WPF
                // element. Before the factory has run, SetupAnimation is null and the write is
                // dropped.
                Application.Current.Dispatcher.SafeInvoke(() =>
                {
                    if (SetupAnimation != null)
                        SetupAnimation.IsAnimating = value;

                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        public ISetupAnimation SetupAnimation { get; private set; }

        public InitialAnimation()
        {
            IsAnimating = false;
            Ui = new LazyUI(() =>
            {
                // The factory stores the new control, starts it animating and subscribes to its
                // Stopped event before handing it to LazyUI as a UIElement.
                T element = new T();
                SetupAnimation = element as ISetupAnimation;
                IsAnimating = true;
                SetupAnimation.Stopped += Animation_Stopped;
                return element as UIElement;
            }, null, null, null);
        }

        private void Animation_Stopped(object sender, EventArgs e)
        {
            Stopped?.Invoke(this, EventArgs.Empty);
        }
    }
}
