using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RemoteOnAir.Unmanaged
{
    /// <summary>
    /// Win32 calls used to bring an already running instance to the front.
    /// </summary>
    internal static class UnmanagedMethods
    {
        public const int HWND_BROADCAST = 0xffff;

        /// <summary>
        /// Registered message broadcast by a starting instance; wParam holds its instance number.
        /// </summary>
        public static readonly int WM_WND_ACTIVATE = RegisterWindowMessage("RemoteOnAir_WM_WND_ACTIVATE");

        public enum SHOW_WINDOW
        {
            SW_RESTORE = 9,
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
    }
}
