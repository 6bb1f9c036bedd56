/*
 * Base view model for one application UI, shared by the tool windows and the window list. It
 * creates the show and close commands, routing both through the application, which opens and
 * closes the view for this model. Before a UI is closed, PrepareCloseUI renders a small PNG
 * thumbnail of the view into UIImage for views that appear in the window list, and showing the UI
 * again clears it. Subclasses override the caption, close button, hash key and form flags, and the
 * model identifies itself as a user interface through IQuaneVelDescriptor.
 */
using QuaneVel.Controls;
using PWID.Interfaces;
using PWID.Enumerations;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace QuaneVel.Classes.ViewModel
{
    public abstract class clsVMBaseUI : clsViewModelBase, IQuaneVelDescriptor
    {
        /// <summary>
        /// Each instance gets its own GUID when constructed, and this is returned as the descriptor
        /// Id.
        /// </summary>
        private string m_Id = PWUtil5.clsGuid.GetGuid(false);
        private ctrlBaseUIWpf m_UI = null;
        private ObservableCollection<PWUtil.WPF.Classes.Action.clsAction> m_ActionList = new ObservableCollection<PWUtil.WPF.Classes.Action.clsAction>();
        private System.Windows.Controls.Image m_UIImage = null;
        public clsVMBaseUI()
        {
            this.CommandShowUI = new PWUtil.WPF.Classes.General.clsCommand(CommandShowUI_Action);
            this.CommandCloseUI = new PWUtil.WPF.Classes.General.clsCommand(CommandCloseUI_Action);
        }
        public virtual void CloseUI()
        {
            (Application.Current as QuaneVelNetWPF.App).CloseUI(this);
        }
        public virtual void PrepareCloseUI()
        {
            // Thumbnails are only made for WPF views that go into the window list and have a
            // control assigned.
            if (this.AddToWindowList && (this.IsFormsUI == false) && this.UI != null)
            {
                //Create thumbnail
                System.Windows.Controls.UserControl uc = this.UI;
                // The view is laid out at 1400 x 750 and scaled by 0.2, so it fills the 280 x 150
                // target bitmap exactly at 96 dpi.
                System.Windows.Size size = new Size(1400, 750);

                //Save current transform applied
                System.Windows.Media.Transform t = uc.RenderTransform;

                //Apply transform of original size
                uc.RenderTransform = new System.Windows.Media.ScaleTransform(0.2, 0.2);

                uc.Measure(size);
                uc.Arrange(new Rect(size));

                var bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(280, 150, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
                bmp.Render(uc);

                //Restore original transform
                uc.RenderTransform = t;

                var bi = new System.Windows.Media.Imaging.BitmapImage();

                System.Windows.Media.Imaging.PngBitmapEncoder pe = new System.Windows.Media.Imaging.PngBitmapEncoder();
                pe.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bmp));
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    pe.Save(ms);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    bi.BeginInit();
                    // According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed.
                    // Use OnLoad to force the image to be loaded in to memory."
                    bi.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bi.StreamSource = ms;
                    bi.EndInit();
                }
                // UIImage holds this thumbnail until CommandShowUI_Action clears it when the UI is
                // shown again.
                this.m_UIImage = new System.Windows.Controls.Image();
                this.m_UIImage.Source = bi;
            }
        }
        public virtual void SetUI(ctrlBaseUIWpf ui)
        {
            this.m_UI = ui;
        }

        public ObservableCollection<PWUtil.WPF.Classes.Action.clsAction> ActionList
        {
            get
            {
                return m_ActionList;
            }
        }
        public virtual string AdvancedCaption
        {
            get
            {
                return this.Caption;
            }
        }
        public virtual bool AddToWindowList
        {
            get
            {
                return false;
            }
        }
        public virtual string Caption
        {
            get
            {
                return "";
            }
        }
        public virtual bool CloseButtonVisible
        {
            get
            {
                return false;
            }
        }
        public ICommand CommandShowUI { get; private set; }
        public ICommand CommandCloseUI { get; private set; }
        /// <summary>
        /// Throws unless a subclass overrides it, so only subclasses that supply a key can be
        /// looked up by hash key.
        /// </summary>
        public virtual string Hashkey
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        public virtual bool IsFormsUI
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsMasterProjectNodeUI
        {
            get
            {
                return false;
            }
        }
        public virtual ctrlBaseUIWpf UI
        {
            get
            {
                return m_UI;
            }
        }
        public System.Windows.Controls.Image UIImage
        {
            get
            {
                return m_UIImage;
            }
        }

        private void CommandShowUI_Action()
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                (Application.Current as QuaneVelNetWPF.App).ShowUi(this, null);
                // The thumbnail is only kept while the UI is not shown.
                this.m_UIImage = null;
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }
        protected void CommandCloseUI_Action()
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                this.CloseUI();
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }
        string IQuaneVelDescriptor.Id
        {
            get
            {
                return m_Id;
            }
        }
        string IQuaneVelDescriptor.Version
        {
            get
            {
                // A fixed string that is the same for every UI view model.
                return "6.1.0.15";
            }
        }
        QuaneVelEnumObjectTyp IQuaneVelDescriptor.ObjectTyp
        {
            get
            {
                return QuaneVelEnumObjectTyp.UserInterface;
            }
        }
    }
}
