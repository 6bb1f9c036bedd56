using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil.WPF.Controls;
using PWUtil5;

namespace QuaneVel.Print
{
    /// <summary>
    /// Print view for a project node or the whole project (user interface type print_control): shows
    /// the data as a document and prints it on the printer chosen in the print dialog.
    /// </summary>
    public partial class ctrlPWPrint : ctrlBaseWpf, IQuaneVelControl
    {
        private IQuaneVelDescriptor m_Source;
        private string m_Title = "";

        public ctrlPWPrint()
        {
            InitializeComponent();
            AddTranslateControl(btPrint);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
        }

        /// <summary>
        /// Builds the document: the node's tag name as title, then its device, vendor, version,
        /// online state and the tag names of its children; for the project its devices.
        /// </summary>
        private FlowDocument CreateDocument(IQuaneVelDescriptor source)
        {
            var doc = new FlowDocument();
            var node = source as IQuaneVelProjectNode;
            m_Title = node != null ? node.Tagname : source.Id;
            doc.Blocks.Add(new Paragraph(new Bold(new Run(m_Title))) { FontSize = 18 });
            var table = new Table();
            var rows = new TableRowGroup();
            table.RowGroups.Add(rows);
            Action<string, string> addrow = (name, value) =>
            {
                var row = new TableRow();
                row.Cells.Add(new TableCell(new Paragraph(new Run(name))));
                row.Cells.Add(new TableCell(new Paragraph(new Run(value))));
                rows.Rows.Add(row);
            };
            if (node != null && node.CatalogueObject != null)
            {
                addrow("Device", node.CatalogueObject.Name);
                addrow("Vendor", node.CatalogueObject.Vendor);
            }
            addrow("Version", source.Version);
            if (node != null)
            {
                addrow("Online state", node.OnlineState.ToString());
                foreach (var child in node.Children)
                {
                    addrow("Child", child.Tagname);
                }
            }
            else
            {
                // The project (print project): each of its devices with its device type.
                foreach (var projectnode in ((QuaneVelNetWPF.App)Application.Current).PWApp.PWBO.Project.Collection)
                {
                    addrow(projectnode.Tagname, projectnode.CatalogueObject != null ? projectnode.CatalogueObject.Name : "");
                }
            }
            doc.Blocks.Add(table);
            return doc;
        }

        private void btPrint_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new PrintDialog();
            if (dlg.ShowDialog() == true)
            {
                // A document of its own, so the shown one keeps its layout.
                var doc = CreateDocument(m_Source);
                doc.PageWidth = dlg.PrintableAreaWidth;
                dlg.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, m_Title);
            }
        }

        public IAsyncResult BeginInitialise(IQuaneVelWindow window, IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            var result = new AsyncResult<bool>(callback, state);
            try
            {
                m_Source = source;
                docView.Document = CreateDocument(source);
                result.SetAsCompleted(true, true);
            }
            catch (Exception ex)
            {
                result.SetAsCompleted(ex, true);
            }
            return result;
        }

        public bool EndInitialise(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }

        /// <summary>
        /// Nothing is held open, so unloading always succeeds.
        /// </summary>
        public IAsyncResult BeginUnload(AsyncCallback callback, object state)
        {
            var result = new AsyncResult<bool>(callback, state);
            result.SetAsCompleted(true, true);
            return result;
        }

        public bool EndUnload(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }
    }
}
