/*
 * Starts and stops a storyboard resource named "Storyboard" through IsAnimating, and raises
 * Stopped when that storyboard finishes on its own. The storyboard is looked up lazily on the
 * first set of IsAnimating, so the Storyboard property returns null until then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Utilizr.Logging;
using Utilizr.WPF.Extension;

namespace GUI.Controls
{
    /// <summary>
    /// Interaction logic for RansomwareAnimation.xaml
    /// </summary>
    public partial class RansomwareAnimation : UserControl, ISetupAnimation
    {
        public event EventHandler Stopped;
        private bool _isAnimating;
        public bool IsAnimating
        {
            get { return _isAnimating; }
            set
            {
                _isAnimating = value;
                // FindResource throws when no resource with this key is found, so the XAML must
                // define it before IsAnimating is first set.
                _storyboard = _storyboard ?? (Storyboard)FindResource("Storyboard");

                if (value)
                {
                    _storyboard.Completed += Storyboard_Completed;
                    _storyboard.Begin();
                }
                else
                {
                    _storyboard.Stop();
                    _storyboard.Completed -= Storyboard_Completed;
                }
            }
        }

        /// <summary>
        /// Runs only when the storyboard reaches its end by itself. It assigns the field rather
        /// than the property, so Stop is not called again and the handler is detached here instead.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            _isAnimating = false;
            _storyboard.Completed -= Storyboard_Completed;

            if (Stopped != null)
            {
                Stopped(this, null);
            }
        }

        private Storyboard _storyboard;
        public Storyboard Storyboard
        {
            get { return _storyboard; }
        }        

        public RansomwareAnimation()
        {
            InitializeComponent();
        }      
    }
}
