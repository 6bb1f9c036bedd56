// Stand-in device user interface (WPF): the node's tag name and state, and its description and values in
// a grid, the values editable. It follows changes of the project (load from device, diagnosis).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PWApp;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;

namespace QuaneVelPlugins
{
    public class ctrlDeviceWpf : UserControl, IQuaneVelControl
    {
        private readonly TextBlock m_Header = new TextBlock { FontSize = 16, Margin = new Thickness(4) };
        private readonly DataGrid m_Grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, HeadersVisibility = DataGridHeadersVisibility.Column };
        private IQuaneVelDescriptor m_Source;
        private bool m_Editing;

        public ctrlDeviceWpf()
        {
            m_Grid.Columns.Add(new DataGridTextColumn { Header = "Name", Binding = new System.Windows.Data.Binding(nameof(clsValueRow.Name)), IsReadOnly = true });
            m_Grid.Columns.Add(new DataGridTextColumn { Header = "Value", Binding = new System.Windows.Data.Binding(nameof(clsValueRow.Value)), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            m_Grid.BeginningEdit += (s, e) => m_Editing = !(e.Cancel = ((clsValueRow)e.Row.Item).IsReadOnly);
            m_Grid.CellEditEnding += (s, e) => m_Editing = false;
            var panel = new DockPanel();
            DockPanel.SetDock(m_Header, Dock.Top);
            panel.Children.Add(m_Header);
            panel.Children.Add(m_Grid);
            Content = panel;
        }

        public IAsyncResult BeginInitialise(IQuaneVelWindow window, IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            m_Source = source;
            Fill();
            clsPluginHelper.SetCaption(window, clsPluginHelper.DeviceCaption(uityp));
            clsPWApplication.Current.PWBO.Project.CollectionChangeEvent += Project_CollectionChangeEvent;
            return clsPluginHelper.Completed(true, callback, state);
        }

        public bool EndInitialise(IAsyncResult asyncResult)
        {
            return ((PWUtil5.AsyncResult<bool>)asyncResult).EndInvoke();
        }

        public IAsyncResult BeginUnload(AsyncCallback callback, object state)
        {
            clsPWApplication.Current.PWBO.Project.CollectionChangeEvent -= Project_CollectionChangeEvent;
            return clsPluginHelper.Completed(true, callback, state);
        }

        public bool EndUnload(IAsyncResult asyncResult)
        {
            return ((PWUtil5.AsyncResult<bool>)asyncResult).EndInvoke();
        }

        private void Fill()
        {
            if (m_Editing)
            {
                return;
            }

            var rows = clsPluginHelper.GetRows(m_Source, out int readonlyrows);
            m_Header.Text = rows[0].Key + ": " + rows[0].Value;
            m_Grid.ItemsSource = rows.Select((kv, i) => new clsValueRow(m_Source as clsProjectNode, kv.Key, kv.Value, i < readonlyrows)).ToList();
        }

        private void Project_CollectionChangeEvent(object sender, QuaneVelEventBaseArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Fill));
        }

        /// <summary>A grid row; a changed value goes to the node.</summary>
        public class clsValueRow
        {
            private readonly clsProjectNode m_Node;
            private string m_Value;

            public clsValueRow(clsProjectNode node, string name, string value, bool isreadonly)
            {
                m_Node = node;
                Name = name;
                m_Value = value;
                IsReadOnly = isreadonly;
            }

            public string Name { get; }
            public bool IsReadOnly { get; }

            public string Value
            {
                get => m_Value;
                set
                {
                    m_Value = value;
                    m_Node.SetValue(Name, value);
                }
            }
        }
    }
}
