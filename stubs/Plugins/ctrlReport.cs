// Stand-in add-in user interfaces: the project report (WPF; the whole project, or the device whose id the
// user interface info names, with its sub devices) and its options dialog (Windows Forms).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using PWApp;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil5;

namespace QuaneVelPlugins
{
    public class ctrlReport : UserControl, IQuaneVelControl
    {
        private readonly DataGrid m_Grid = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true };
        private string m_NodeId;

        public ctrlReport()
        {
            Content = m_Grid;
        }

        /// <summary>Whether the report lists the device values too (the add-in's option).</summary>
        internal static bool ShowValues
        {
            get => clsRegistry.GetRegValueString(clsPWApplication.Current.PWPO.SystemInformation.KeySettings, "ReportAddin", "", "ShowValues", "0") == "1";
            set => clsRegistry.SetRegValue(clsPWApplication.Current.PWPO.SystemInformation.KeySettings, "ReportAddin", "", "ShowValues", value ? "1" : "0");
        }

        public IAsyncResult BeginInitialise(IQuaneVelWindow window, IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            m_NodeId = uitypinfo;
            Fill();
            clsPluginHelper.SetCaption(window, string.IsNullOrEmpty(m_NodeId) ? "Project report" : "Device report");
            clsPWApplication.Current.PWBO.Project.CollectionChangeEvent += Project_CollectionChangeEvent;
            return clsPluginHelper.Completed(true, callback, state);
        }

        public bool EndInitialise(IAsyncResult asyncResult)
        {
            return ((AsyncResult<bool>)asyncResult).EndInvoke();
        }

        public IAsyncResult BeginUnload(AsyncCallback callback, object state)
        {
            clsPWApplication.Current.PWBO.Project.CollectionChangeEvent -= Project_CollectionChangeEvent;
            return clsPluginHelper.Completed(true, callback, state);
        }

        public bool EndUnload(IAsyncResult asyncResult)
        {
            return ((AsyncResult<bool>)asyncResult).EndInvoke();
        }

        private void Fill()
        {
            var project = clsPWApplication.Current.PWBO.Project;
            var nodes = new List<IQuaneVelProjectNode>();
            Action<IQuaneVelProjectNode> collect = null;
            collect = n =>
            {
                nodes.Add(n);
                n.Children.ToList().ForEach(collect);
            };
            if (string.IsNullOrEmpty(m_NodeId))
            {
                nodes.AddRange(project.Collection);
            }
            else if (project.GetProjectNode(m_NodeId) is IQuaneVelProjectNode node)
            {
                collect(node);
            }

            var showvalues = ShowValues;
            m_Grid.ItemsSource = nodes.Select(n => new
            {
                n.Tagname,
                Device = n.CatalogueObject.Name,
                n.Address,
                State = n.OnlineState,
                Values = showvalues && n is clsProjectNode pn ? string.Join("; ", clsPluginHelper.GetValues(pn)) : ""
            }).ToList();
        }

        private void Project_CollectionChangeEvent(object sender, QuaneVelEventBaseArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Fill));
        }
    }

    public class ctrlReportOptions : System.Windows.Forms.UserControl, IQuaneVelControl
    {
        private readonly System.Windows.Forms.CheckBox m_ShowValues = new System.Windows.Forms.CheckBox { Text = "Show the device values in the report", AutoSize = true, Margin = new System.Windows.Forms.Padding(8) };

        public ctrlReportOptions()
        {
            Controls.Add(m_ShowValues);
            m_ShowValues.CheckedChanged += (s, e) => ctrlReport.ShowValues = m_ShowValues.Checked;
        }

        public IAsyncResult BeginInitialise(IQuaneVelWindow window, IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            m_ShowValues.Checked = ctrlReport.ShowValues;
            clsPluginHelper.SetCaption(window, "Project report options");
            return clsPluginHelper.Completed(true, callback, state);
        }

        public bool EndInitialise(IAsyncResult asyncResult)
        {
            return ((AsyncResult<bool>)asyncResult).EndInvoke();
        }

        public IAsyncResult BeginUnload(AsyncCallback callback, object state)
        {
            return clsPluginHelper.Completed(true, callback, state);
        }

        public bool EndUnload(IAsyncResult asyncResult)
        {
            return ((AsyncResult<bool>)asyncResult).EndInvoke();
        }
    }
}
