using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MelroRia.Presentation.Native
{
    /// <summary>
    /// Win32 view of a window: either a WPF Window, whose owner handle is kept by
    /// WindowInteropHelper and applies when the window is created, or a native window handle.
    /// </summary>
    public class NativeWindowWrapper
    {
        private const int GW_OWNER = 4;

        private readonly WindowInteropHelper _interopHelper;
        private readonly IntPtr _handle;

        public NativeWindowWrapper(Window window)
        {
            _interopHelper = new WindowInteropHelper(window);
        }

        public NativeWindowWrapper(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Handle of the owner window, IntPtr.Zero when there is none. Only a wrapped WPF Window
        /// can be given an owner.
        /// </summary>
        public IntPtr Owner
        {
            get
            {
                return _interopHelper != null ? _interopHelper.Owner : GetWindow(_handle, GW_OWNER);
            }
            set
            {
                _interopHelper.Owner = value;
            }
        }

        /// <summary>
        /// The window's screen rectangle in pixels.
        /// </summary>
        public Rect GetBounds()
        {
            RECT rect;
            GetWindowRect(_interopHelper != null ? _interopHelper.Handle : _handle, out rect);
            return new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, int uCmd);
    }
}
