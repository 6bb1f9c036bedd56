using System;
using System.Windows;
using PWUtil.WPF.Windows;
using PWUtil.WPF.Classes.General;
using System.Windows.Controls;
using PWID.Enumerations;
using PWID.Interfaces;
using QuaneVel.Properties;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Windows
{
	/// <summary>
	/// Interaction logic for wpfAbout.xaml
	/// </summary>
	#region debug_version
	public partial class wpfAbout : wndPWBaseWindow
	{
		
		private clsVMAbout m_Viewmodel;
		/// <summary>
		/// Shows form and returns dialog result
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static bool FactoryShowDialog(Window parent)
		{
			bool retVal = false;

			wpfAbout wnd = new wpfAbout();
			wnd.Owner = parent;

			wnd.ShowDialog();

			// DialogResult stays null when the window is closed without a result being set, for
			// example by the title bar close button, so the method then returns false.
			if (wnd.DialogResult != null)
			{
				retVal = wnd.DialogResult.Value;
			}
			
			if (parent != null) clsWPFWindowHelper.BringWindowToFront(parent);
		
			return retVal;
		}
		private wpfAbout() : this(null)
		 {}

		internal wpfAbout(IQuaneVelDescriptor src) : base("{D42A1F8F-2DD8-4259-A8DF-CECA50B7F371}", src, QuaneVelEnumUserinterfaceType.About, "")
		{
			InitializeComponent();

			// Insert code required on object creation below this point.
			AddTranslateControl(this);
			AddTranslateControl(lblApplicationDirectory);
			AddTranslateControl(lblToolsDirectory);
			AddTranslateControl(lblSchemaDirectory);
			AddTranslateControl(lblCopyrightInfo);
			AddTranslateControl(btOk);
			SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);

			m_Viewmodel = new clsVMAbout();
		}

        protected override void OnSourceInitialized(EventArgs e)
        {
            this.DataContext = m_Viewmodel;
            clsWindowHelper.RemoveIcon(this);
        }
    }
	#endregion
}
