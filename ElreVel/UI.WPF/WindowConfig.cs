/*
 * Saves a window's normal position and size and puts them back. A saved width or height of zero or
 * less, as in settings never written, leaves the window as it is.
 */
using System;
using System.Windows;

namespace ElreVel
{
    /// <summary>
    /// A window's place and size, kept in the settings between runs.
    /// </summary>
    [Serializable]
    public class WindowConfig
    {
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }

        public void ApplyTo(Window window)
        {
            if (Width <= 0 || Height <= 0) return;
            window.Left = Left;
            window.Top = Top;
            window.Width = Width;
            window.Height = Height;
        }

        public void FromWindow(Window window)
        {
            // RestoreBounds holds the normal-state bounds, so a maximized or minimized window
            // still saves its normal place.
            var bounds = window.RestoreBounds;
            Left = bounds.Left;
            Top = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;
        }
    }
}
