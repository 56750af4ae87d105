/*
 * A dialog that is hidden rather than destroyed. The exit button and any close request both hide
 * it, so the same instance can be shown again. The minimize button minimizes it, and a mouse press
 * on the title border drags it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace BravoNia.Window
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : System.Windows.Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
             Hide();
        }
         
        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)              //窗体关闭事件
        {
            try
            {
                // Cancelling the close keeps the window object alive; without this, a later Show
                // on this instance would throw because a closed WPF window cannot be reopened.
                e.Cancel = true;
                Hide();
   
            }
            catch (Exception exc)
            {

            }
        }

         

        private void Small_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left mouse button is not down, such as on a
                // right-click; the empty catch lets that pass silently.
                DragMove();
            }
            catch (Exception exc)
            {
               
            }
        }


    }
}
