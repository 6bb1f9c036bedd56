// Stand-in for the maker's PWUtil5 library: tracing and error display used around every action.
using System;
using System.Diagnostics;
using System.Windows;

namespace PWUtil5
{
    /// <summary>
    /// Writes method entry and exit to the trace listeners; shows errors to the user.
    /// </summary>
    public static class PWDebug
    {
        public static void TraceIn()
        {
            Trace.WriteLine("IN  " + Caller());
        }

        public static void TraceOut(object result = null)
        {
            Trace.WriteLine("OUT " + Caller() + (result != null ? " = " + result : ""));
        }

        public static void ShowException(Exception ex)
        {
            Trace.WriteLine("EXCEPTION " + ex);
            // The message box is shown on the GUI thread, when there is one.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error)));
        }

        /// <summary>
        /// Traces the text and shows it through the kernel's GUI thread.
        /// </summary>
        public static void ShowError(clsPWPO kernel, string text)
        {
            Trace.WriteLine("ERROR " + text);
            kernel.GUIThreadInvoker.BeginInvoke(new Action(() => MessageBox.Show(text, "", MessageBoxButton.OK, MessageBoxImage.Warning)));
        }

        private static string Caller()
        {
            var method = new StackFrame(2, false).GetMethod();
            return method == null ? "" : method.DeclaringType?.Name + "." + method.Name;
        }
    }
}
