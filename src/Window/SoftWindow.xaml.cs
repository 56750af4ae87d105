/*
 * A borderless-style window that is dragged by its title border and is hidden rather than closed.
 * Both the Exit button and the window's close request route to Hide, so the same instance can be
 * shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BravoNia.Window
{
    /// <summary>
    /// SoftWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SoftWindow : System.Windows.Window
    {
        public SoftWindow()
        {
            InitializeComponent();
        }

        private void Border_Title_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left mouse button is pressed, so presses with other
                // buttons are absorbed by the empty catch.
                this.DragMove();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the instance and its state alive for the next Show call.
            this.Hide();
        }

        /// <summary>
        /// 取消关闭，隐藏
        /// </summary>
        private void OnCloseIng(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling the close prevents the window from being disposed, and Hide makes it
                // disappear instead.
                e.Cancel = true;
                this.Hide();
            }
            catch (Exception ex)
            {
            }
        }

    }
}
