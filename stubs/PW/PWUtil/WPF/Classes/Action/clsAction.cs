// Stand-in for the maker's PWUtil.WPF library: a user action shown as a button or a menu entry.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;

namespace PWUtil.WPF.Classes.Action
{
    /// <summary>
    /// Caption, image and state of an action; its command calls the action method with the
    /// clsAction (and, for the two-argument form, the command parameter, e.g. the button clicked).
    /// </summary>
    public class clsAction : clsVMBase
    {
        private readonly System.Action<clsAction, object> m_Action;
        private readonly clsCommand m_Command;
        private readonly string m_DefaultCaption;
        private string m_Caption;
        private string m_Tooltip;
        private string m_ImageName;
        private ImageSource m_Image;
        private bool m_EnabledFlag;
        private bool m_CheckedFlag;

        public clsAction(string caption, System.Action<clsAction> action)
            : this("", caption, "", action, true)
        {
        }

        public clsAction(string id, string caption, string imagename, System.Action<clsAction> action, bool enabled = true)
            : this(id, caption, imagename, (a, parameter) => action(a), enabled)
        {
        }

        public clsAction(string id, string caption, string imagename, System.Action<clsAction, object> action, bool enabled = true)
        {
            Id = id;
            m_Caption = caption;
            m_DefaultCaption = caption;
            m_ImageName = imagename;
            m_Action = action;
            m_EnabledFlag = enabled;
            SupportsTranslation = true;
            m_Command = new clsCommand(Execute, () => EnabledFlag);
        }

        public string Id { get; private set; }

        public string Caption
        {
            get { return m_Caption; }
            set
            {
                m_Caption = value;
                OnPropertyChanged("Caption");
            }
        }

        public string Tooltip
        {
            get { return m_Tooltip; }
            set
            {
                m_Tooltip = value;
                OnPropertyChanged("Tooltip");
            }
        }

        /// <summary>
        /// Resource key of the action's image.
        /// </summary>
        public string ImageName
        {
            get { return m_ImageName; }
            set
            {
                m_ImageName = value;
                OnPropertyChanged("ImageName");
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// The image given by SetImage, else the application resource named by ImageName; null
        /// when there is neither.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                if ((m_Image == null) && !string.IsNullOrEmpty(m_ImageName) && (Application.Current != null))
                {
                    return Application.Current.TryFindResource(m_ImageName) as ImageSource;
                }
                return m_Image;
            }
        }

        public bool EnabledFlag
        {
            get { return m_EnabledFlag; }
            set
            {
                m_EnabledFlag = value;
                OnPropertyChanged("EnabledFlag");
                m_Command.RaiseCanExecuteChanged();
            }
        }

        public bool CheckedFlag
        {
            get { return m_CheckedFlag; }
            set
            {
                m_CheckedFlag = value;
                OnPropertyChanged("CheckedFlag");
            }
        }

        /// <summary>
        /// False keeps the caption as given when the language changes.
        /// </summary>
        public bool SupportsTranslation { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Runs before the action each time the action is executed.
        /// </summary>
        public System.Action<clsAction> ActionInitialize { get; set; }

        public ICommand Command
        {
            get { return m_Command; }
        }

        public void SetImage(System.Windows.Controls.Image image)
        {
            m_Image = image.Source;
            OnPropertyChanged("Image");
        }

        /// <summary>
        /// The caption is the text of key Id in the section; the caption first given is the default.
        /// </summary>
        public void SetLanguage(PWUtil.Language.Classes.Language language, string section)
        {
            if (SupportsTranslation && !string.IsNullOrEmpty(Id))
            {
                Caption = language.GetString(section, Id, m_DefaultCaption);
            }
        }

        private void Execute(object parameter)
        {
            ActionInitialize?.Invoke(this);
            m_Action(this, parameter);
        }

        /// <summary>
        /// A menu entry running this action; with showimage the image is its icon.
        /// </summary>
        public MenuItem GetMenuItem(bool showimage = false)
        {
            var ret = new MenuItem
            {
                Header = Caption,
                ToolTip = string.IsNullOrEmpty(Tooltip) ? null : Tooltip,
                IsChecked = CheckedFlag,
                Command = Command,
            };
            if (showimage && (Image != null))
            {
                ret.Icon = new System.Windows.Controls.Image { Source = Image, Width = 16, Height = 16 };
            }
            return ret;
        }
    }
}
