/*
 * Builds a read-only list entry for an open UI by copying the caption, commands, forms flag and
 * image from its view model. For QuaneVel UIs it also derives a display name and a WPF icon from
 * the UI's source object. That source can be a project node, which reads its catalogue object, or
 * an information object. Any other source gets a fixed name. The properties are set only in the
 * constructor.
 */
using PWID.Interfaces;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DI = System.Drawing;
using W = System.Windows;
using M = System.Windows.Media;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMWindowListItem : clsViewModelBase
    {
        public clsVMWindowListItem(clsVMBaseUI vmui)
        {
            AdvancedCaption = vmui.AdvancedCaption;
            CommandCloseUI = vmui.CommandCloseUI;
            CommandShowUI = vmui.CommandShowUI;
            IsFormsUI = vmui.IsFormsUI;

            if (vmui is clsVMQuaneVelUI)
            {
                DI.Icon icon = null;

                // For a project node the name and icon come from its catalogue object, which is
                // dereferenced here without a null check.
                if (((clsVMQuaneVelUI)vmui).Source is IQuaneVelProjectNode)
                {
                    // ProjectNode
                    var canode = ((IQuaneVelProjectNode)((clsVMQuaneVelUI)vmui).Source).CatalogueObject;
                    icon = canode.Icon;
                    Name = canode.Name;
                }
                else if (((clsVMQuaneVelUI)vmui).Source is IQuaneVelInfomation)
                {
                    var pacinfo = (IQuaneVelInfomation)((clsVMQuaneVelUI)vmui).Source;
                    Name = pacinfo.Name;
                    icon = pacinfo.Icon;
                }
                else
                {
                    // This source has no icon of its own, so the packaged application icon below
                    // is always used for it.
                    Name = "QuaneVel Window";
                }

                // Falls back to the application icon whenever the source gives no icon; that icon
                // is this item's own and is disposed once the bitmap is made.
                DI.Icon ownicon = null;
                if (icon == null)
                {
                    using (var stream = W.Application.GetResourceStream(new Uri(@"pack://application:,,,/QuaneVelFrameWPF;component\Resources\QuaneVel.ico")).Stream)
                    {
                        icon = ownicon = new DI.Icon(stream);
                    }
                }

                if (icon != null)
                {
                    // Turns the GDI icon handle into a WPF bitmap. Int32Rect.Empty takes the whole
                    // image.
                    Icon = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // Freezing makes the bitmap read-only so it can be used from threads other
                    // than the one that created it.
                    Icon.Freeze();
                }
                if (ownicon != null)
                {
                    ownicon.Dispose();
                }
            }

            // Copied for every UI type. Name and Icon stay null when the UI is not a
            // clsVMQuaneVelUI.
            UIImage = vmui.UIImage;
        }

        public string AdvancedCaption { get; private set; }
        public ICommand CommandCloseUI { get; private set; }
        public ICommand CommandShowUI { get; private set; }
        public bool IsFormsUI { get; private set; }
        public string Name { get; private set; }
        public ImageSource Icon { get; private set; }
        public System.Windows.Controls.Image UIImage { get; private set; }
    }
}
