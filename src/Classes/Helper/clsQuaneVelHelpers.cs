/*
 * Gives callers synchronous wrappers around kernel and descriptor calls. Each wrapper starts a
 * Begin call and, when it gets a non-null IAsyncResult back, calls the matching End straight away.
 * Failures come back as an out exception, a null result or, on request, a message box.
 */
using PWID.Interfaces;
using System;
using PWUtil5;
using PWID;
using PWID.Classes;
using System.Windows;


namespace QuaneVel.Classes.Helper
{
    /// <summary>
    /// Static helpers that reach the kernel through the running App instance, so they only work
    /// once Application.Current is the QuaneVel WPF App.
    /// </summary>
    public class clsQuaneVelHelpers
    {
        public clsQuaneVelHelpers()
        {
        }

        /// <summary>
        /// Appends the exception message after a blank line when ex is given, then shows the text
        /// in a modal OK box titled QuaneVel; desc plays no part in the output.
        /// </summary>
        public static void ShowErrorMessage(IQuaneVelDescriptor desc, string text, Exception ex = null)
        {
            string message = text;
            if (ex != null)
            {
                message += $"\n\nError: {ex.Message}";
            }
            System.Windows.MessageBox.Show(message, "QuaneVel", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
        }
        /// <summary>
        /// Returns null when the kernel yields no window or anything throws, and exception then
        /// says why. When BeginGetWindowControl returns null, both the window and exception stay
        /// null.
        /// </summary>
        public static IQuaneVelWindow GetWindowControl(IQuaneVelDescriptor src, PWID.Enumerations.QuaneVelEnumUserinterfaceType uitype, string uitypeinfo, IQuaneVelControl pwctrl, out Exception exception)
        {
            IQuaneVelWindow wnd = null;
            exception = null;
            try
            {
                // The as-cast gives null if PWPO does not implement IQuaneVelUIKernel2. The
                // following call then throws, and the catch returns that through exception.
                IQuaneVelUIKernel2 uiker = ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWPO as IQuaneVelUIKernel2;
                System.IAsyncResult ar = uiker.BeginGetWindowControl(src, uitype, uitypeinfo, pwctrl, null, null);
                if (ar != null)
                {
                    wnd = uiker.EndGetWindowControl(ar);
                    if (wnd == null)
                    {
                        exception = new Exception("Failed to create control");
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                wnd = null;
            }
            return wnd;
        }
        /// <summary>
        /// Returns null on any failure and shows the error only when verbose is true. When
        /// BeginGetUserInterfaceInfo returns null, the result is null with no exception and no
        /// message.
        /// </summary>
        public static QuaneVelUserInterfaceInformation GetControlInformation(IQuaneVelDescriptor src, PWID.Enumerations.QuaneVelEnumUserinterfaceType uitype, string uitypeinfo, bool verbose = false)
        {
            QuaneVelUserInterfaceInformation ret = null;
            IQuaneVelUIKernel kernel = null;
            try
            {
                // The kernel is fetched first so the catch can pass it to ShowErrorMessage. It
                // stays null there if reading the App instance itself failed.
                kernel = ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWPO;
                IQuaneVelControlInformation ici = src as IQuaneVelControlInformation;
                if (ici != null)
                {
                    IAsyncResult ar = ici.BeginGetUserInterfaceInfo(uitype, uitypeinfo, null, null);
                    if (ar != null)
                    {
                        ret = ici.EndGetUserInterfaceInfo(ar);
                        if (ret == null)
                        {
                            throw new Exception("GetControlInformation failed");
                        }
                    }
                }
                else
                {
                    throw new Exception("Interface IQuaneVelControlInformation not supported");
                }
            }
            catch (Exception ex)
            {
                if (verbose)
                {
                    ShowErrorMessage(kernel, "ACTION: GetControlInformation", ex);
                }
                ret = null;
            }
            return ret;
        }
        /// <summary>
        /// True only when edit UI information exists and its type is not Aggregated. Lookup errors
        /// give false silently because verbose is left false.
        /// </summary>
        public static bool HasEditUi(IQuaneVelProjectNode node)
        {
            bool bret = false;
            var info = GetControlInformation(node, PWID.Enumerations.QuaneVelEnumUserinterfaceType.Edit, string.Empty);
            if (info != null)
            {
                if (info.UiTyp != PWID.Enumerations.QuaneVelEnumUserinterfaceType.Aggregated)
                {
                    bret = true;
                }
            }
            return bret;
        }
        public static void SetSelectedProjectNode(IQuaneVelProjectNode node)
        {
            IAsyncResult ar = ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWBO.BeginSetSelectedProjectNode(clsGuid.GetGuid(false), node, null, null);
            // When Begin returns a result, the call waits on EndSetSelectedProjectNode and ignores
            // its return value.
            if (ar != null)
            {
                ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWBO.EndSetSelectedProjectNode(ar);
            }
        }
    }
}
