// Stand-in for the maker's PWUtil.WPF library: asks for a search text.
using System.Windows;
using System.Windows.Controls;

namespace PWUtil.WPF.Windows
{
    public class wndGetSearchText : Window
    {
        private readonly TextBox m_Text = new TextBox { Margin = new Thickness(0, 6, 0, 6) };

        private wndGetSearchText(string message, string searchtext)
        {
            Title = message;
            SizeToContent = SizeToContent.WidthAndHeight;
            MinWidth = 300;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_Text.Text = searchtext;

            Button ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75 };
            ok.Click += (s, e) => DialogResult = true;
            Button cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = message });
            panel.Children.Add(m_Text);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (s, e) => m_Text.Focus();
        }

        /// <summary>
        /// Shows the dialog with searchtext filled in; on OK returns true with the text entered.
        /// </summary>
        public static bool FactoryShowDialog(Window owner, string message, ref string searchtext)
        {
            wndGetSearchText wnd = new wndGetSearchText(message, searchtext) { Owner = owner };
            if (wnd.ShowDialog() != true)
                return false;
            searchtext = wnd.m_Text.Text;
            return true;
        }
    }
}
