/*
 * Wraps one child user control as the main window content and decides what replaces it. The
 * constructor stores the next main control, wires the child's close path and takes the child's
 * title: a ctrlBaseUIChildContentWpf child gets a close callback, and an IQuaneVelWindow child
 * gets an UnloadEvent subscription. The close command, the exit command, Action_CloseUI and the
 * child callback all go through CloseUI. A window child is asked to unload, and Wnd_UnloadEvent
 * finishes the switch once the unload succeeds. Any other child is replaced at once, and a set
 * exit flag then also closes the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneVel.Classes.View;
using QuaneVel.Controls;
using PWUtil5;
using PWUtil.WPF.Classes.General;
using PWID.Interfaces;
using PWID.EventArgs;
using PWID.Enumerations;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMMainCntFullscreenContainer : clsVMMainCnt
    {
        #region "Members"
        Boolean m_AllowBack = false;
        Boolean m_AllowExit = false;
        UserControl m_ChildCtrl = null;
        /// <summary>
        /// Set only by the exit command. CloseUI reads it after the close to decide whether to
        /// close the main window as well.
        /// </summary>
        Boolean m_ExitAppFlag = false;
        /// <summary>
        /// Control passed to App.SetMainCnt when this container finishes, either directly in
        /// CloseUI or later in Wnd_UnloadEvent.
        /// </summary>
        ctrlMainCnt m_NextCtrl = null;
        Boolean m_WindowTitleBar = false;
        String m_Title = "";
        /// <summary>
        /// Kept in a field so that the same delegate instance added to UnloadEvent can later be
        /// removed from it.
        /// </summary>
        EventHandler<QuaneVelEventActionBaseArgs> m_WndUnloadDlgt = null;
        #endregion "Members"
        #region "Constructors"
        public clsVMMainCntFullscreenContainer(ctrlMainCnt nextctrl, UserControl childctrl, Boolean allowback, Boolean allowexit, Boolean windowtitlebar)
        {
            //Delegates 
            this.m_WndUnloadDlgt = new EventHandler<QuaneVelEventActionBaseArgs>(Wnd_UnloadEvent);
            //
            this.m_AllowBack = allowback;
            this.m_AllowExit = allowexit;
            this.m_ChildCtrl = childctrl;
            this.m_NextCtrl = nextctrl;
            this.m_WindowTitleBar = windowtitlebar;
            //Set Commands
            this.CommandCloseUI = new clsCommand(CommandCloseUI_Action);
            this.CommandExitApp = new clsCommand(CommandExit_Action);
            //Set the UnloadDelegate
            if (childctrl is ctrlBaseUIChildContentWpf)
            {
                // The child's view model gets this container's CloseUI as its close callback, so a
                // child calling its protected CloseUI ends up here. If the child matches neither
                // type, the title stays empty.
                clsVMUIChildContentBase vmb = (childctrl as ctrlBaseUIChildContentWpf).ViewModel;
                //
                vmb.SetCloseUICallback(new Func<Boolean>(CloseUI));
                //
                this.m_Title = vmb.Title;
            }
            else if (childctrl is IQuaneVelWindow)
            {
                m_Title = (childctrl as IQuaneVelWindow).Caption;
            }
            //
            IQuaneVelWindow pw = (this.m_ChildCtrl as IQuaneVelWindow);
            //
            if (pw != null)
            {
                // A child that is an IQuaneVelWindow reports the outcome of BeginUnload through
                // this event, and Wnd_UnloadEvent then does the switch.
                pw.UnloadEvent += this.m_WndUnloadDlgt;
            }
        }
        #endregion "Constructors"
        #region "Destructors"
        /// <summary>
        /// Disposes the child's view model only on explicit disposal. A child that is not a
        /// ctrlBaseUIChildContentWpf is not touched here.
        /// </summary>
        protected override bool Dispose(Boolean disposing)
        {
            if (disposing)
            {
                //Dispose UI Control
                ctrlBaseUIChildContentWpf ctrl = (this.m_ChildCtrl as ctrlBaseUIChildContentWpf);
                //
                if (ctrl != null)
                {
                    if (ctrl.ViewModel != null)
                    {
                        ctrl.ViewModel.Dispose();
                    }
                }
            }
            return base.Dispose(disposing);
        }
        #endregion "Destructors"
        #region "Properties"
        public String Title
        {
            get
            {
                return this.m_Title;
            }
        }
        public override WindowStyle ParentWindowStyle
        {
            get
            {
                // Without a title bar request, the parent window uses WindowStyle.None, with no
                // border or caption. Otherwise the base class decides the style.
                if (this.m_WindowTitleBar)
                {
                    return base.ParentWindowStyle;
                }
                else
                {
                    return WindowStyle.None;
                }
            }
        }
        public UserControl ChildCtrl
        {
            get
            {
                return this.m_ChildCtrl;
            }
        }
        public Boolean AllowBack
        {
            get
            {
                return this.m_AllowBack;
            }
        }
        public Boolean AllowExit
        {
            get
            {
                return this.m_AllowExit;
            }
        }
        public ICommand CommandCloseUI { get; private set; }
        public ICommand CommandExitApp { get; private set; }
        public Boolean ExitAppFlag
        {
            get
            {
                return this.m_ExitAppFlag;
            }
        }
        #endregion "Properties"
        #region "Public Methods"
        public void Action_CloseUI(PWUtil.WPF.Classes.Action.clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                //
                this.CloseUI();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Returns EndUnload's result for a window child and true for any other child. For a window
        /// child the content is not switched here but waits for a successful UnloadEvent. For other
        /// children the next control is shown first, and this container is disposed afterwards.
        /// </summary>
        public Boolean CloseUI()
        {
            Boolean returnvalue = false;
            //
            IQuaneVelWindow pw = (this.m_ChildCtrl as IQuaneVelWindow);
            //
            if (pw != null)
            {
                IAsyncResult result = pw.BeginUnload(clsGuid.GetGuid(), null, null);
                //
                if (result != null)
                {
                    returnvalue = pw.EndUnload(result);
                }
            }
            else
            {
                //Show next usercontrol on main window
                ((QuaneVelNetWPF.App)System.Windows.Application.Current).SetMainCnt(this.m_NextCtrl);
                //
                returnvalue = true;
                //
                base.Dispose();
            }
            //Exit application
            if (this.m_ExitAppFlag)
            {
                // Reached after either branch, so with the exit flag set the main window is closed
                // whatever EndUnload returned.
                System.Windows.Application.Current.MainWindow.Close();
            }
            return returnvalue;
        }
        #endregion "Public Methods"
        #region "Private Methods"
        void CommandCloseUI_Action(Object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                //
                this.CloseUI();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        void CommandExit_Action(Object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                // The flag has to be set before CloseUI, because CloseUI reads it at its end.
                this.m_ExitAppFlag = true;
                this.CloseUI();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        void Wnd_UnloadEvent(Object sender, QuaneVelEventActionBaseArgs e)
        {
            // An unsuccessful unload leaves the subscription, the current content and this
            // container as they are, so a later close attempt can still finish through this
            // handler.
            if (e.Success == true)
            {
                IQuaneVelWindow pw = (this.m_ChildCtrl as IQuaneVelWindow);
                //
                if (pw != null)
                {
                    // Removing the handler before Dispose means a later unload of the child no
                    // longer reaches this disposed container.
                    pw.UnloadEvent -= this.m_WndUnloadDlgt;
                }
                //Show next usercontrol on main window
                ((QuaneVelNetWPF.App)System.Windows.Application.Current).SetMainCnt(this.m_NextCtrl);
                //
                base.Dispose();
            }
        }
        #endregion "Private Methods"
    }
}
