/*
 * Declares a contract for an animation: a settable running flag, its Storyboard, and a Stopped
 * event.
 */
using System;
using System.Windows.Media.Animation;

namespace GUI.Controls
{
    public interface ISetupAnimation
    {
        bool IsAnimating { get; set; }
        Storyboard Storyboard { get; }

        event EventHandler Stopped;
    }
}
