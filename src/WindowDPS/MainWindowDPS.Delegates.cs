/*
 * Declares delegate signatures only, with no instances: the private ones carry received bytes,
 * display text, a lock flag, or an info window's title and content. The parameterless ones signal
 * a captured model, online configuration, or a window or language change.
 */
using InteractiveDataDisplay.WPF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using BravoNia.Model;
using System;
using System.IO.Ports;
using System.Timers;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Threading;

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// 委托 字节事件
        /// </summary>
        /// <param name="receiveByte"></param>
        private delegate void ByteEventDelegate(byte[] receiveByte);
        /// <summary>
        /// 委托 修改显示信息。
        /// </summary>
        /// <param name="content"></param>
        private delegate void ShowDelegate(string content);

        /// <summary>
        /// Changewindow and ChangLanguage are public, so code outside this class can declare and
        /// hold handlers of these shapes.
        /// </summary>
        public delegate void Changewindow();

        public delegate void ChangLanguage();

        private delegate void LockUpWindownDelegate(Boolean isLock);

        /// <summary>
        /// 抓取成功
        /// </summary>
        private delegate void HaveProductModelDelegate();

        private delegate void OnlineConfigDelegate();

        /// <summary>
        /// 打开 信息 窗口
        /// </summary>
        private delegate void OpenInfoWindowDelegate(string titleStr, string contentStr);
    }
}
