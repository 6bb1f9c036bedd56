/*
 * Main window view model that holds the current main content control and its view model, and
 * passes progress and language changes on to them. SetMainCnt swaps the content, updates the
 * window style and tells bindings and listeners. TryClose first asks the current content to close.
 * If it agrees, it starts a new empty project behind a modal progress dialog.
 */
using System;
using System.Windows;
using QuaneVel.Controls;
using PWApp;
using PWID.Interfaces;
using PWUtil.Language.Classes;
using PWUtil5;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMWndMain : clsViewModelBase
    {
        /// <summary>
        /// Mirrors m_MainContent.ViewModel. It is null whenever there is no main content.
        /// </summary>
        private clsVMMainCnt m_VMMainCnt;
        private ctrlMainCnt m_MainContent;
        /// <summary>
        /// Used only by TryClose. It covers asking the content to close, not the start of the new
        /// project.
        /// </summary>
        private object m_LockObject = new object();
        private WindowStyle m_WindowStyle = WindowStyle.SingleBorderWindow;

        public clsVMWndMain()
        {
        }

        public event EventHandler MainContentSet;

        public ctrlMainCnt MainContent
        {
            get
            {
                return m_MainContent;
            }
        }

        public WindowStyle WindowStyle
        {
            get
            {
                return m_WindowStyle;
            }
        }

        public void SetMainCnt(ctrlMainCnt maincnt)
        {
            // The previous content is hidden before being replaced, even when the new content is
            // null.
            if (m_VMMainCnt != null)
            {
                m_VMMainCnt.HideMainCnt();
            }

            m_MainContent = maincnt;

            if (m_MainContent != null)
            {
                m_VMMainCnt = m_MainContent.ViewModel;
                // The window takes its border style from the content's view model.
                m_WindowStyle = m_VMMainCnt.ParentWindowStyle;
            }
            else
            {
                m_VMMainCnt = null;
                m_WindowStyle = WindowStyle.SingleBorderWindow;
            }

            // Raised after both fields are updated, so bindings never see new content paired with
            // an old style.
            OnPropertyChanged("MainContent");
            OnPropertyChanged("WindowStyle");

            if (m_MainContent != null)
            {
                // Copied to a local before the null check so a handler removed in between is not
                // invoked on null. The event is raised only when the new content is not null.
                EventHandler fevent = MainContentSet;

                if (fevent != null)
                {
                    fevent(this, new EventArgs());
                }
            }
        }

        public void SetProgress(IQuaneVelDescriptor desc, float progress)
        {
            if (m_VMMainCnt != null)
            {
                // Progress is dropped when no content is set.
                m_VMMainCnt.SetProgress(desc, progress);
            }
        }

        /// <summary>
        /// Returns false when the current content refuses to close. Otherwise it returns the
        /// progress dialog's result cast to bool, which throws if that result is not a bool.
        /// </summary>
        public bool TryClose()
        {
            bool ret = true;

            lock (m_LockObject)
            {
                // close project
                if (m_VMMainCnt != null)
                {
                    ret = m_VMMainCnt.TryClose();
                }
            }

            if (ret == true)
            {
                // new project
                Func<object[], AsyncCallback, object, IAsyncResult> fstart = (args, callback, state) =>
                {
                    // Starts an empty project under a newly generated GUID. The dialog drives the
                    // begin/end pair below asynchronously.
                    return PWBOAction.BeginNewProject(clsGuid.GetGuid(), "", PWID.Enumerations.QuaneVelEnumSaveMode.ProjectEmpty, callback, state);
                };

                Func<IAsyncResult, object> fend = (ar) =>
                {
                    return PWBOAction.EndNewProject(ar);
                };

                ret = (bool)QuaneVel.Windows.wpfProgressInternal.FactoryShowDialog(((QuaneVelNetWPF.App)Application.Current).MainWindow, null,
                    fstart, fend);
            }

            return ret;
        }

        public override void SetLanguage(Language language)
        {
            base.SetLanguage(language);

            if (m_MainContent != null)
            {
                // Language changes reach the content control only while one is set.
                m_MainContent.SetLanguage(language);
            }
        }
    }
}
