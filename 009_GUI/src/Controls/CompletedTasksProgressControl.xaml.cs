/*
 * Defines a plain item with four settable flags, IsTicked, IsPrevious, IsNext and IsFirst, that
 * raise no change notifications.
 */
using System.Windows;
using System.Windows.Controls;

namespace GUI.Controls
{
	public class CompletedTasksProgressItem
	{
        public bool IsTicked { get; set; }
        public bool IsPrevious { get; set; }
        public bool IsNext { get; set; }
        public bool IsFirst { get; set; }
    }
}
