/*
 * Pairs a LazyUI with a Controls.ISetupAnimation and declares its own IsAnimating flag and Stopped
 * event, separate from that interface's members of the same names.
 */
using System;
using Utilizr.WPF.Util;

namespace GUI.Model
{
    public interface IInitialSetupAnimation
    {
        LazyUI Ui { get; }

        bool IsAnimating { get; set; }
        Controls.ISetupAnimation SetupAnimation { get; }

        event EventHandler Stopped;
    }
}
