/*
 * Abstract base for main-content view models. It stores the hosting ctrlMainCnt, lets that control
 * veto closing, and provides a help drop-down. The help command builds a context menu at the
 * clicked element with localised Contents and About entries, followed by the add-in menu items of
 * type PACT_Menu_Other. Each add-in item is wrapped in a clsAction whose Tag remembers the
 * originating add-in wrapper and menu item, so Action_AddinMenu can route the click back to it.
 * SetProgress and HideMainCnt are empty hooks that derived classes may override.
 */
using System;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil.Language.Classes;
using PWUtil5;
using PWUtil.WPF.Classes.Action;
using PWUtil.WPF.Classes.General;
using QuaneVel.Controls;
using QuaneVel.Interfaces;
using System.Windows;
using System.Windows.Input;
using QuaneVel.Classes.Helper;

namespace QuaneVel.Classes.ViewModel
{
    public abstract class clsVMMainCnt : clsViewModelBase
    {
        private const string CLNGSECTION = "ctrlMainCnt";

        public clsVMMainCnt()
            : base()
        {
            this.CommandHelp = new PWUtil.WPF.Classes.General.clsCommand(this.CommandHelp_Action);
        }

        /// <summary>
        /// Stores the control that TryClose consults.
        /// </summary>
        public virtual void SetMainCntCtrl(ctrlMainCnt maincntctrl)
        {
            MainCntCtrl = maincntctrl;
        }

        /// <summary>
        /// Returns true when no control is set; otherwise the result of the control's PrepareClose
        /// decides.
        /// </summary>
        public virtual bool TryClose()
        {
            bool ret = true;
            if (this.MainCntCtrl != null)
            {
                ret = this.MainCntCtrl.PrepareClose();
            }
            return ret;
        }

        public System.Windows.Input.ICommand CommandHelp { get; private set; }

        public ctrlMainCnt MainCntCtrl { get; private set; }
       
        /// <summary>
        /// Derived view models may change the hosting window style; the default is a normal
        /// bordered window.
        /// </summary>
        public virtual System.Windows.WindowStyle ParentWindowStyle
        {
            get
            {
                return WindowStyle.SingleBorderWindow;
            }
        }

        /// <summary>
        /// Appends one menu entry for each menu item of every add-in wrapper; a wrapper that
        /// returns null or an empty list adds nothing.
        /// </summary>
        protected void AddAddinMenus(System.Windows.Controls.ItemCollection items, QuaneVelEnumMenuTyp typ)
        {
            foreach (var addw in this.PWApp.AddinWrapperList)
            {
                var menulist = addw.GetMenuList(typ, null);

                if (menulist != null && menulist.Count > 0)
                {
                    foreach (var mi in menulist)
                    {
                        var a = new clsAction(mi.Caption, this.Action_AddinMenu);
                        // The tuple carries the wrapper and its menu item through to
                        // Action_AddinMenu.
                        a.Tag = new Tuple<clsAddinWrapper, PWID.Classes.QuaneVelMenuItem>(addw, mi);
                        // The enabled and checked states are copied when the menu is built.
                        a.EnabledFlag = mi.Enabled;
                        a.CheckedFlag = mi.Checked;

                        items.Add(a.GetMenuItem(true));
                    }
                }
            }
        }

        public virtual void SetProgress(PWID.Interfaces.IQuaneVelDescriptor desc, float progress)
        {
        }

        public virtual void HideMainCnt()
        {
        }
        
        private void CommandHelp_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();

                // Does nothing unless the parameter is a UIElement the menu can be anchored to.
                if(parameter is UIElement el)
                {
                    var contextMenu = new System.Windows.Controls.ContextMenu();
                    var app = ((QuaneVelNetWPF.App)System.Windows.Application.Current);

                    // The texts are read from the main language each time the menu opens, with the
                    // given English defaults.
                    contextMenu.Items.Add(new clsAction(app.MainLanguage.GetString(CLNGSECTION, "btHelpContents", "Contents"), Action_Contents).GetMenuItem(true));
                    contextMenu.Items.Add(new clsAction(app.MainLanguage.GetString(CLNGSECTION, "btHelpAbout", "About"), Action_About).GetMenuItem(true));

                    //Addin PACT_Menu_Other
                    AddAddinMenus(contextMenu.Items, QuaneVelEnumMenuTyp.PACT_Menu_Other);

                    contextMenu.PlacementTarget = el;
                    contextMenu.IsOpen = true;
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        private void Action_AddinMenu(PWUtil.WPF.Classes.Action.clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                // Actions whose Tag is not this tuple type are ignored.
                if (action.Tag is Tuple<clsAddinWrapper, PWID.Classes.QuaneVelMenuItem> tag)
                {
                    tag.Item1.Menu_Click(tag.Item2);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        
        private void Action_About(PWUtil.WPF.Classes.Action.clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                //create ui
                QuaneVel.Windows.wpfAbout.FactoryShowDialog(System.Windows.Application.Current.MainWindow);

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        private void Action_Contents(PWUtil.WPF.Classes.Action.clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                clsHelp.ShowHelp();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
    }
}
