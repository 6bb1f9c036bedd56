// Stand-in device user interface (Windows Forms): the node's description and values in a grid, the values
// editable; for a catalogue entry its description. It follows changes of the project (e.g. a load from device).
using System;
using System.Windows.Forms;
using PWApp;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;

namespace QuaneVelPlugins
{
    public class ctrlDeviceForms : UserControl, IQuaneVelControl
    {
        private readonly DataGridView m_Grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        private IQuaneVelDescriptor m_Source;
        private bool m_Filling;

        public ctrlDeviceForms()
        {
            m_Grid.Columns.Add("Name", "Name");
            m_Grid.Columns.Add("Value", "Value");
            m_Grid.Columns[0].ReadOnly = true;
            m_Grid.CellValueChanged += Grid_CellValueChanged;
            Controls.Add(m_Grid);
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
            if (m_Grid.IsCurrentCellInEditMode)
            {
                return;
            }

            m_Filling = true;
            m_Grid.Rows.Clear();
            var rows = clsPluginHelper.GetRows(m_Source, out int readonlyrows);
            foreach (var row in rows)
            {
                var index = m_Grid.Rows.Add(row.Key, row.Value);
                m_Grid.Rows[index].ReadOnly = index < readonlyrows;
            }

            m_Filling = false;
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!m_Filling && m_Source is clsProjectNode node && e.RowIndex >= 0)
            {
                var row = m_Grid.Rows[e.RowIndex];
                node.SetValue((string)row.Cells[0].Value, Convert.ToString(row.Cells[1].Value));
            }
        }

        private void Project_CollectionChangeEvent(object sender, QuaneVelEventBaseArgs e)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(Fill));
            }
        }
    }
}
