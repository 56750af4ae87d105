/*
 * Declares the private delegate types of the main window partial class, each fixing the arguments
 * a call must supply. Several have default values, which apply when a call goes through the
 * delegate type and leaves them out.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using BravoNia.Model;
using static System.Net.Mime.MediaTypeNames;
using NPOI.Util;
using System.Net.Sockets;
using NPOI.HSSF.Util;
using InteractiveDataDisplay.WPF;
using Path = System.IO.Path;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace BravoNia.Window
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        private delegate void ButtonConfigDelegate(int statusInt);

        /// <summary>
        /// A call with no argument passes false for isClearData.
        /// </summary>
        private delegate void CloseMultiConfigDelegate(bool isClearData = false);

        private delegate void HaveProductModelDelegate();

        private delegate void LockUpWindownDelegate(bool isLock);

        private delegate void OnlineCloseConfigDelegate();

        private delegate void OnlineOpenConfigDelegate();

        private delegate void OpenInfoWindowDelegate(string titleStr, string contentStr);

        private delegate void OpenQuickWindowDelegate(string uSet, string iSet, string sOvp, string sOcp);

        private delegate void PatternInfoDelegate(string content);

        private delegate void RestoreAllConfigDelegate();

        /// <summary>
        /// The colour is a hex colour string; a call that leaves it out passes "#FF1BA1E2".
        /// </summary>
        private delegate void RollingUpdateDelegate(int gridNum, string statusStrColor = "#FF1BA1E2");

        private delegate void SelectIndexDelegate(int selectIndex);

        /// <summary>
        /// firmVersionNum becomes "V0.00" when a call leaves it out.
        /// </summary>
        private delegate void SetProductInfoDelegate(string firmVersionNum = "V0.00");

        private delegate void ShowDelegate(string content);

        /// <summary>
        /// The status colour comes as a Brush but the other colour as a string, so callers supply
        /// both forms; isRool defaults to false.
        /// </summary>
        private delegate void TableStateUpdateDelegate(int indexInt, string statusStr, Brush StatusStrColor, string strColor = "#FF1BA1E2", bool isRool = false);

        private delegate void TableUpdateDelegate(MultiplePortModel multiplePortModel, string statusStrColor = "#FF1BA1E2");

        private delegate void UpEventDelegate(byte[] receiveByte);

        private delegate void UpProgressBarDelegate(double percent, string windowName);

        private delegate void WifiInfoDelegate(string content);
    }
}
