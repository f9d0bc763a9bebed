/*
 * Wraps a storyboard resource in a start/stop switch. Setting IsAnimating starts or stops the
 * storyboard, and when the storyboard completes on its own, the flag is cleared and Stopped is
 * raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using static ami.bol;

namespace GUI.Controls
{
    public partial class PhishingAnimation : ISetupAnimation
    {
        #region Animation
        private bool _isAnimating = false;
        public event EventHandler Stopped;
        public bool IsAnimating
        {
            get => _isAnimating;
            set
            {
                _isAnimating = value;
                // The storyboard is looked up once, on first use, and then cached. FindResource
                // throws if the resource is missing, and the Storyboard property stays null until
                // this first lookup.
                _storyboard = _storyboard ?? (Storyboard)FindResource(aek());
                if (value)
                {
                    // Completed is subscribed only while the storyboard runs, and removed on stop
                    // or completion, so Stopped fires only for runs that finish on their own.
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

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // Assigns the field instead of IsAnimating, so the storyboard is not stopped again;
            // Stopped is raised with null event args.
            _isAnimating = false;
            _storyboard.Completed -= Storyboard_Completed;
            Stopped?.Invoke(this, null);
        }

        private Storyboard _storyboard;
        public Storyboard Storyboard => _storyboard;

        #endregion

        public PhishingAnimation()
        {
            InitializeComponent();
        }
    }
}
