/*
 * Window-list item control that only loads its XAML content and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlWindowListItem.xaml
    /// </summary>
    public partial class ctrlWindowListItem : PWUtil.WPF.Controls.ctrlBaseWpf
    {
        public ctrlWindowListItem()
            : base()
        {
            InitializeComponent();
        }
    }
}
