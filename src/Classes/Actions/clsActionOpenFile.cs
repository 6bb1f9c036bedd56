using System;
using PWUtil.WPF.Classes.Action;

namespace QuaneVel.Classes.Actions
{
    /// <summary>
    /// Opens one given project file, e.g. from the recent file list.
    /// </summary>
    public class clsActionOpenFile : clsActionCore
    {
        private readonly string m_Filename;

        public clsActionOpenFile(string filename, Action<clsAction> callback)
            : base("", filename, "ImageButtonOpenProject", callback)
        {
            m_Filename = filename;
        }

        /// <summary>
        /// A menu entry captioned with the prefix and the file name, e.g. "1 C:\p\Plant.QVP".
        /// </summary>
        public clsActionOpenFile(string filename, string prefix)
            : base("", prefix + filename, "ImageButtonOpenProject", null)
        {
            m_Filename = filename;
        }

        protected override bool DoAction()
        {
            return clsActionOpenProject.FactoryOpenProject(m_Filename);
        }
    }
}
