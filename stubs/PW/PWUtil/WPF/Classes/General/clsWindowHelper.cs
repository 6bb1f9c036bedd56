// Stand-in for the maker's PWUtil.WPF library: window frame and placement helpers.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using PWUtil5;

namespace PWUtil.WPF.Classes.General
{
    /// <summary>
    /// Frame changes need the window handle, so they are called from OnSourceInitialized or later.
    /// Placements are stored as "left;top;width;height" under the core's settings key, in a sub key
    /// named after the window class (and the given sub key).
    /// </summary>
    public static class clsWindowHelper
    {
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int WS_SYSMENU = 0x00080000;
        private const int WS_MINIMIZEBOX = 0x00020000;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const int WM_SETICON = 0x0080;
        private const int SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_FRAMECHANGED = 0x0020;
        private const string CPLACEMENT = "Placement";

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int width, int height, int flags);

        public static void RemoveIcon(Window wnd)
        {
            IntPtr hwnd = new WindowInteropHelper(wnd).Handle;
            SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME);
            SendMessage(hwnd, WM_SETICON, new IntPtr(1), IntPtr.Zero);
            SendMessage(hwnd, WM_SETICON, IntPtr.Zero, IntPtr.Zero);
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }

        public static void RemoveMinimizeButton(Window wnd)
        {
            RemoveStyle(wnd, WS_MINIMIZEBOX);
        }

        /// <summary>
        /// Removes the system menu and with it the close button.
        /// </summary>
        public static void RemoveCloseButton(Window wnd)
        {
            RemoveStyle(wnd, WS_SYSMENU);
        }

        /// <summary>
        /// Applies the stored placement, or else the default placement ("left;top;width;height",
        /// empty: the window keeps its own); position and size can be restored separately.
        /// </summary>
        public static void RestorePosition(clsPWPO kernel, Window wnd, bool position, bool size, string subkey, string defaultplacement)
        {
            string[] values = clsRegistry.GetRegValueString(kernel.SystemInformation.KeySettings, wnd.GetType().Name, subkey, CPLACEMENT, defaultplacement).Split(';');
            double[] numbers = Array.ConvertAll(values, v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? n : double.NaN);
            if ((numbers.Length != 4) || Array.Exists(numbers, double.IsNaN))
            {
                return;
            }
            if (position)
            {
                wnd.WindowStartupLocation = WindowStartupLocation.Manual;
                wnd.Left = numbers[0];
                wnd.Top = numbers[1];
            }
            if (size)
            {
                wnd.SizeToContent = SizeToContent.Manual;
                wnd.Width = numbers[2];
                wnd.Height = numbers[3];
            }
        }

        public static void SavePosition(clsPWPO kernel, Window wnd, string subkey)
        {
            Rect bounds = wnd.RestoreBounds.IsEmpty ? new Rect(wnd.Left, wnd.Top, wnd.ActualWidth, wnd.ActualHeight) : wnd.RestoreBounds;
            string placement = string.Join(";", new[] { bounds.Left, bounds.Top, bounds.Width, bounds.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture)));
            clsRegistry.SetRegValue(kernel.SystemInformation.KeySettings, wnd.GetType().Name, subkey, CPLACEMENT, placement);
        }

        private static void RemoveStyle(Window wnd, int style)
        {
            IntPtr hwnd = new WindowInteropHelper(wnd).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~style);
        }
    }

    public static class clsWPFWindowHelper
    {
        /// <summary>
        /// Restores the window if minimized and activates it.
        /// </summary>
        public static void BringWindowToFront(Window wnd)
        {
            if (wnd.WindowState == WindowState.Minimized)
            {
                wnd.WindowState = WindowState.Normal;
            }
            wnd.Activate();
        }
    }

    /// <summary>
    /// A WPF window as the owner of a Windows Forms dialog.
    /// </summary>
    public class clsFormsParentWrapper : System.Windows.Forms.IWin32Window
    {
        private readonly Window m_Window;

        public clsFormsParentWrapper(Window wnd)
        {
            m_Window = wnd;
        }

        public IntPtr Handle
        {
            get { return new WindowInteropHelper(m_Window).Handle; }
        }
    }
}
