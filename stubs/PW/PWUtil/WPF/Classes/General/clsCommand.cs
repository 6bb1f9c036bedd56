// Stand-in for the maker's PWUtil.WPF library: an ICommand running a view model method.
using System;
using System.Windows.Input;

namespace PWUtil.WPF.Classes.General
{
    public class clsCommand : ICommand
    {
        private readonly System.Action<object> m_Execute;
        private readonly Func<bool> m_CanExecute;

        public clsCommand(System.Action execute)
            : this(parameter => execute())
        {
        }

        /// <summary>
        /// The method receives the command parameter; canexecute (when given) decides whether the
        /// command is available.
        /// </summary>
        public clsCommand(System.Action<object> execute, Func<bool> canexecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canexecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return (m_CanExecute == null) || m_CanExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                m_Execute(parameter);
            }
        }

        internal void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// An entry of a selection list: the text shown and the value it stands for.
    /// </summary>
    public class clsDataItem
    {
        public clsDataItem(string text, int id)
        {
            Text = text;
            Id = id;
        }

        public string Text { get; private set; }

        public int Id { get; private set; }
    }
}
