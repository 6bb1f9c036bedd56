/*
 * Shows a modal dialog that runs a list of async action providers under a given title.
 * FactoryShowDialog creates the window and its view model, which receives the title, the list and
 * the window itself. ShowDialog then triggers OnSourceInitialized, which binds the view model and
 * starts a short one-shot DispatcherTimer. The timer's tick calls StartAction, so the action
 * begins only after the window setup has returned.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using QuaneVel.Classes.ViewModel;
using PWID.Interfaces;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Windows;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Interaction logic for wpfAsyncAction.xaml
    /// </summary>
    public partial class wpfAsyncAction : wndBaseWpf
    {
        private clsVMAsyncAction m_Viewmodel;

        public static bool FactoryShowDialog(Window parent, string title, ReadOnlyCollection<IQuaneVelAsyncActionProvider> actionlist)
        {
            bool retVal = false;
            
            wpfAsyncAction wnd = new wpfAsyncAction();

            // This must be assigned before ShowDialog, because OnSourceInitialized reads
            // m_Viewmodel during ShowDialog; the public constructor alone leaves it null.
            wnd.m_Viewmodel = new clsVMAsyncAction(title, actionlist, wnd);
            wnd.Owner = parent;

            wnd.ShowDialog();

            if (wnd.DialogResult != null)
            {
                retVal = wnd.DialogResult.Value;
            }

            if (parent != null) clsWPFWindowHelper.BringWindowToFront(parent);

            return retVal;
        }
        public wpfAsyncAction()
        {
            InitializeComponent();

            // Insert code required on object creation below this point.
            AddTranslateControl(this);
            AddTranslateControl(btCancel);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
        }


        protected override void OnSourceInitialized(EventArgs e)
        {
            this.DataContext = m_Viewmodel;
            clsWindowHelper.RemoveIcon(this);

            //Run after this function completed
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(10) };
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Get the DispatcherTimer from the sender parameter
            DispatcherTimer timer = sender as DispatcherTimer;
            // The timer is stopped before StartAction so that it fires only once; without Stop,
            // StartAction would run again every 10 ms.
            if (timer != null)
            {
                // Stop the timer
                timer.Stop();

                // Start the action
                m_Viewmodel.StartAction();
            }
        }
    }
}
