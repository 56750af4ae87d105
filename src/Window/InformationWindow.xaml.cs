/*
 * Runs a confirmation dialog that is reused by hiding it instead of closing it. Confirming hides
 * the window and then raises setSure. The exit button and the window's own close raise ExitInfo
 * first and then hide. Every event is invoked directly, so handlers must be attached before the
 * user can act.
 */
using System;
using System.Windows;
using System.Windows.Input;


namespace BravoNia.Window
{
    public partial class InformationWindow : System.Windows.Window
    {
        public delegate void SetSure();
        public event SetSure setSure;
        /// <summary>
        /// ExitInfo shares the parameterless SetSure delegate type but is a separate event with its
        /// own handlers.
        /// </summary>
        public event SetSure ExitInfo;
        public InformationWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 退出按键
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            ExitInfo();
            this.Hide();
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void Small_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left mouse button is not pressed; that exception is
                // ignored.
                this.DragMove();
            }
            catch (Exception ex)
            {

            }
        }

        private void SureButton_Click(object sender, RoutedEventArgs e)
        {
            // If a setSure handler throws, the exception is swallowed and the window stays hidden.
            try
            {
                this.Hide();
                setSure();

            }
            catch (Exception ex)
            {

            }

        }

        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling keeps this instance alive for reuse; if ExitInfo throws, Hide is
                // skipped, but the close is already cancelled.
                e.Cancel = true;
                this.ExitInfo();
                this.Hide();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
