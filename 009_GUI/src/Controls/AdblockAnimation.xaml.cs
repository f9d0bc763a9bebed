/*
 * Wraps a storyboard resource in a user control, so callers start and stop it through IsAnimating
 * and hear of its natural end through Stopped. The storyboard is looked up once and reused. The
 * Completed handler is attached on each start and removed on stop or on completion.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Brand;

namespace GUI.Controls
{
    /// <summary>
    /// Logique d'interaction pour AdblockAnimation.xaml
    /// </summary>
    public partial class AdblockAnimation : UserControl, ISetupAnimation
    {
        private bool _isAnimating;
        private Storyboard _storyboard;

        public event EventHandler Stopped;

        public bool IsAnimating
        {
            get { return _isAnimating; }
            set
            {
                _isAnimating = value;
                // The lookup is lazy, so the Storyboard property returns null until IsAnimating
                // has been set at least once.
                _storyboard = _storyboard ?? (Storyboard)FindResource(Res.AdblockStoryboard);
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

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            _isAnimating = false;
            _storyboard.Completed -= Storyboard_Completed;
            // Raised only when the storyboard runs to its end, not when IsAnimating is set to
            // false, and the event args passed are null.
            if (Stopped != null) Stopped(this, null);
        }

        public Storyboard Storyboard
        {
            get { return _storyboard; }
        }

        public AdblockAnimation()
        {
            InitializeComponent();
        }
    }
}
