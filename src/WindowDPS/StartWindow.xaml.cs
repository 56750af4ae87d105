using System;
using System.Windows;
using System.Windows.Input;

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// StartWindow.xaml 的交互逻辑：选择 RD 或 DPS 界面
    /// </summary>
    public partial class StartWindow : System.Windows.Window
    {
        //从启动或 RD 界面切换到 DPS 界面
        public delegate void ChangeDPSwindow();
        public event ChangeDPSwindow changeDPSwindow;
        //启动时选择 DPS 界面
        public delegate void ChangeDPSSoftwindow();
        public event ChangeDPSSoftwindow changeDPSSoftwindow;
        //从 DPS 界面切换回 RD 界面
        public delegate void ChangeRDwindow();
        public event ChangeRDwindow changeRDwindow;

        public StartWindow()
        {
            InitializeComponent();
        }

        private void RD_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the DPS window subscribes; from the start path or the RD window the RD
                // choice just hides this window.
                Hide();
                changeRDwindow?.Invoke();
            }
            catch (Exception)
            { }
        }

        private void DPS_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The callers light the lamp of the current window; on the start path
                // (GetSoftType) both lamps are set alike. The DPS window subscribes to neither
                // event, so there the DPS choice just hides this window.
                Hide();
                if (Convert.ToString(RDBorder.Background) == Convert.ToString(DPSBorder.Background))
                {
                    changeDPSSoftwindow?.Invoke();
                }
                else
                {
                    changeDPSwindow?.Invoke();
                }
            }
            catch (Exception)
            { }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                e.Cancel = true;
                Hide();
            }
            catch (Exception)
            { }
        }

        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception)
            { }
        }
    }
}
