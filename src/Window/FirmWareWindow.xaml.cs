/*
 * Runs a firmware update dialog that is hidden instead of closed, so one instance can be shown
 * again. The exit button and the window's own close both hide it and raise changeButtonStyle; the
 * update button raises startFirmwareUpdate. Both events are invoked directly, so handlers must be
 * attached before the window is shown.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BravoNia.Window
{
    public partial class FirmWareWindow : System.Windows.Window
    {
        public delegate void ChangeButtonStyle();
        public event ChangeButtonStyle changeButtonStyle;

        public delegate void StartFirmwareUpdate();
        public event StartFirmwareUpdate startFirmwareUpdate;
        public FirmWareWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 退出按键
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
            changeButtonStyle();

        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left mouse button is not down, for example on a right
            // click; the empty catch ignores that.
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void Small_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void NowButton_Click(object sender, RoutedEventArgs e)
        {
            startFirmwareUpdate();
        }

        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling the close keeps the window usable, because a closed WPF window cannot
                // be shown again.
                e.Cancel = true;
                this.Hide();
                changeButtonStyle();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
