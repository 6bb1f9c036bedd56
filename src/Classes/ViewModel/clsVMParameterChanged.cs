/*
 * Backs a yes/no prompt. The Yes and No commands record the answer in ReturnValue, and the Help
 * command opens a topic of the help file. Closing needs no cleanup, so ReturnValue is read to
 * learn which answer, if any, was given.
 */
using System;
using System.Windows.Input;
using QuaneVel.Classes.View;
using QuaneVel.Controls;
using PWUtil5;
using PWID.Enumerations;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMParameterChanged : clsVMBaseUI
    {
        #region "Members"
        /// <summary>
        /// Starts as MB_Cancel, so a prompt left without either command reports Cancel.
        /// </summary>
        QuaneVelEnumMessageReturn m_ReturnValue = QuaneVelEnumMessageReturn.MB_Cancel;
        #endregion "Members"
        #region "Constructors"
        public clsVMParameterChanged()
        {
            this.CommandHelp = new PWUtil.WPF.Classes.General.clsCommand(CommandHelp_Action);
            this.CommandYes = new PWUtil.WPF.Classes.General.clsCommand(CommandYes_Action);
            this.CommandNo = new PWUtil.WPF.Classes.General.clsCommand(CommandNo_Action);
        }
        #endregion "Constructors"
        #region "Destructors"
        protected override bool Dispose(Boolean disposing)
        {
            return base.Dispose(disposing);
        }
        #endregion "Destructors"
        #region "Properties"
        public override void CloseUI()
        {
        }
        public ICommand CommandHelp { get; private set; }
        public ICommand CommandYes { get; private set; }
        public ICommand CommandNo { get; private set; }
        public QuaneVelEnumMessageReturn ReturnValue
        {
            get
            {
                return this.m_ReturnValue;
            }
        }
        #endregion "Properties"
        #region "Private Methods"
        void CommandHelp_Action(Object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                //
                if (clsHelp.CheckHelp())
                {
                    // Help opens only when clsHelp.CheckHelp passes. The file path is the system
                    // information Path joined directly to the main language's help file name,
                    // followed by a fixed topic anchor.
                    System.Windows.Forms.Help.ShowHelp(null, (PWApp.PWPO.SystemInformation.Path + PWApp.MainLanguage.Helpfile),
                                                       "PWHandbuch4.htm#pgfId=48015");
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Only records the answer and closes nothing itself. The Yes command below works the same
        /// way.
        /// </summary>
        void CommandNo_Action(Object parameter)
        {
            this.m_ReturnValue = QuaneVelEnumMessageReturn.MB_No;
        }
        void CommandYes_Action(Object parameter)
        {
            this.m_ReturnValue = QuaneVelEnumMessageReturn.MB_Yes;
        }
        #endregion "Private Methods"
    }
}
