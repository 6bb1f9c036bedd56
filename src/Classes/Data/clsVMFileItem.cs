using System;
using System.IO;
using System.Windows.Input;
using QuaneVel.Classes.Actions;
using PWUtil.WPF.Classes.Action;

namespace QuaneVel.Classes.Data
{
    /// <summary>
    /// Row of the start page's recent-file or template list. Its command opens the file (a template
    /// as a new project from that template) and then calls the page's callback.
    /// </summary>
    public class clsVMFileItem
    {
        private clsAction m_Action;

        public clsVMFileItem(clsFileDescription filedescription, Action<clsAction> callback, bool istemplate)
        {
            FileDescription = filedescription;
            if (istemplate)
            {
                m_Action = new clsActionOpenTemplate(filedescription.Filename, callback);
            }
            else
            {
                m_Action = new clsActionOpenFile(filedescription.Filename, callback);
            }
        }

        public clsFileDescription FileDescription { get; private set; }

        /// <summary>
        /// The file name without folder and extension, e.g. "C:\p\Plant.TP6" shows as "Plant".
        /// </summary>
        public string Caption
        {
            get { return Path.GetFileNameWithoutExtension(FileDescription.Filename); }
        }

        public ICommand Command
        {
            get { return m_Action.Command; }
        }

        public string Filename
        {
            get { return FileDescription.Filename; }
        }

        /// <summary>
        /// When the file was last used, as relative text ("yesterday"); empty when never used.
        /// </summary>
        public string LastUsedText
        {
            get { return ((QuaneVelNetWPF.App)System.Windows.Application.Current).GetTimeSpanStr(FileDescription.LastUsed); }
        }
    }
}
