/*
 * Declares the shared state of the main window and a set of helpers that hand work from background
 * threads to the UI thread. The state covers the serial port, Wi‑Fi and UDP, multi-channel
 * polling, firmware and logo upgrades, chart limits and scanning, and every partial part of
 * MainWindow reads and writes it. Each helper wraps a handler in a delegate and sends it to this
 * window's Dispatcher at Send priority, the highest normal priority. Twelve helpers use Invoke, so
 * the caller waits until the handler finishes. Three use BeginInvoke and return at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using InteractiveDataDisplay.WPF;
using NPOI.HSSF.UserModel;
using BravoNia.Model;
using BravoNia.Window;
using BravoNia.WindowDPS;

namespace BravoNia.Window
{
    /// <summary>
    /// 主界面后台代码
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        #region  字段

        #region  公共

        private bool isData;//是否有数据输入
        #region 软件启动后刷新页面
        private AboutWindow aboutWindow;//关于window
        private FirmWareWindow firmWareWindow;//升级固件window
        private InformationWindow informationWindow;
        private LanguageWindow languageWindow;
        private LogoUpgradeWindow logoUpgradeWindow;
        private SoftWindow softWindow;
        #endregion
        #region 选择功能后弹出窗口
        private ShortcutArrayWindow shortcutArrayWindow;
        private CheckWindow checkWindow;
        private ImageProcessWindow imageProcessWindow;
        #endregion
        #region 选择功能后弹出窗口（WPS）
        private MainWindowDPS mainWindowDPS;
        private BravoNia.WindowDPS.StartWindow startWindow;
        private PortInfoWindow portInfoWindow;
        private ShortcutArrayWindowDPS shortcutArrayWindowDPS;
        #endregion

        private WifiNetWorkWindow wifiNetWorkWindow;
        private bool isBasicFunction;//基本操作控制开关
        private bool isAdvancedFunction;//高级操作控制开关
        private bool isMultipleFunction;//以太网控制开关
        private bool isCheckPort;//串口是否被占用
        private string occupyPortId;
        private bool isFirmUpgrade;//是否是升级固件控制开关
        private bool isLogoUpgrade;//是否是升级Logo控制开关
        private bool isWindowChange;//弹出窗口是否销毁
        private bool isQueryLuminance;//获取当前亮度
        private int cellEditColumn;//单元格列号
        //无线参数
        private List<string> networkWifiIp=new List<string>();
        private int needWifiConnect = 10;

        #endregion

        #region  单路
        //判断主界面以及产品型号
        private bool isMainBig;//是否是全屏
        private bool isFirstBootSend;//是否是第一次自动发送信息
        private bool isFirstAppSend;//是否是第一次手动发送信息
        private int productMode;//选择通讯方式1为串口，2为网口
        private bool isCommaDecimal;//使用俄语控制开关
        private List<TestDataModel> testDataList;//测试数据
        private List<ExcelDataModel> excelDataList;//表格数据
        private Process portOwnerProcess;
        //软件升级参数
        private string operationPath;
        private LatestFirmVersionModel LatestFirmVersionModel;
        private LatestFirmVersionModel LatestSoftVersionModel;
        private byte[] logoUpFileByte;
        private int logoUpByteCount;
        private string logoUpFileName;
        private int logoUpSendCount;
        private bool isStartLogoUp;
        private bool isStartFirmUp;
        private int firmUpSendCount;
        private byte[] firmUpFileByte;
        private int firmUpByteCount;
        //图形切换变量
        public int currentDecimal;
        public int voltageDecimal;
        public int powerDecimal;
        /// <summary>
        /// Two sets of chart limits start out the same: current from -1 to 23 and voltage from -1
        /// to 63. The suffixed and unsuffixed sets only drift apart where other code assigns one of
        /// them. maxTextVoltageValue also starts at 63.
        /// </summary>
        public double maxCurrentValue0 = 23; //图形电流最大值
        public double maxVoltageValue0 = 63;//图形电压最大值
        public double maxTextVoltageValue = 63;//图形电压最大值
        public double minCurrentValue0 = -1;     //图形电流最小值
        public double minVoltageValue0 = -1;//图形电压最小值
        public double maxCurrentValue = 23; //图形电流最大值
        public double maxVoltageValue = 63;//图形电压最大值
        public double minCurrentValue = -1;     //图形电流最小值
        public double minVoltageValue = -1;//图形电压最小值
        private bool isVoltageMove = false;
        private bool isCurrentMove = false;
        private bool isVoltageText = false;
        private bool isCurrentText = false;
        private int quickDataNum;
        /// <summary>
        /// Voltage and current point lists start empty rather than null, so points can be added to
        /// them before any other setup runs.
        /// </summary>
        private PointCollection pointsV = new PointCollection();
        private PointCollection pointsA = new PointCollection();
        private int readCount = 0;
        private string currentLang;
        private string currentLangStr;
        private string decimalSeparator;
        private bool isFirstManual;
        private int testCycles;
        private int testReadCount;
        private int testType;
        #endregion

        #region 无线参数         
        /// <summary>
        /// new DateTime() is DateTime.MinValue, so any interval measured from this value before it
        /// is first assigned comes out very large.
        /// </summary>
        private static DateTime oldWifiTime = new DateTime();
        private string hostName;//主机名称
        /// <summary>
        /// The static fields in this region belong to the type and not to one window. Every
        /// MainWindow instance shares them, and they last for the life of the process, unlike the
        /// instance fields around them.
        /// </summary>
        static IPHostEntry localHostEntry;
        static string hostLocalIp;
        static int wifiPoint;
        static UdpClient clientUdp;
        static byte[] totalUdpByte;
        static bool isSendIpUdp;
        static bool isSendWifiUdp;
        static bool isSendIpTimeOver;
        static bool isSendWifiTimeOver;
        static string wifiName;
        static string wifiPassword;
        private bool isWifiConnect;
        static byte[] buffer;
        static byte[] wifiReceiveBuffer;
        bool isWifiOnline;
        private Thread sendWifiThread;
        private List<Socket> clientScoketList;
        private bool isFirstWifiReceive;
        #endregion

        #region 单路参数
        //操作端口
        private bool isOnline;//在线状态
        private bool isOpen;//打开状态
        /// <summary>
        /// The port object is created up front with SerialPort's default settings, so it is never
        /// null. Open uses whatever name and line settings are assigned at that moment, so they
        /// have to be set first.
        /// </summary>
        private SerialPort serial = new SerialPort();
        private string portName;
        private int addressByte;
        private string productModelNumber;
        private string serialNumber;
        private string firmVersionNum;
        private List<ProductModel> productModelLists;
        private ProductModel currentProductModel;
        private bool isCloseingSerial;
        private byte[] nextTestSendByte;
        private int nextTestTime;
        private int nextNum;
        private bool isSendLoop;
        private bool isDps;  
        #endregion

        #region 自动缩放界面字段
        private double windownLeft;
        private double windownTop;
        #endregion
        #region 扫描功能字段

        private double scanStepValue;
        private double scanPresentValue;
        private int scanType;
        private int scanCount;
        private int scanInterval;

        #endregion
        #region 计时
        /// <summary>
        /// DispatcherTimer ticks run on the UI thread, so tick handlers can touch controls directly
        /// and do not need the marshalling helpers below.
        /// </summary>
        private DispatcherTimer testPortTimer;    //回环测试
        private DispatcherTimer receivePortTimer;    //接收串口字节
        private DispatcherTimer loopPortTimer;    //发送回环
        private DispatcherTimer wifiTimeOver;    //wifi超时
        private DispatcherTimer countdownTimer;    //倒计时
        private DispatcherTimer loopReceiveTimer;   //单路循环接收定时器
        private int countDown60;
        #endregion

        #region  多路
        //多通道模式
        private bool isMultipleOnline;//是否成功取得设备
        private bool isMultipleSearchOver;//是否搜索完成
        private bool isSendMultipleLoop;//是否发送循环
        private byte[] receiveLoopArray;
        private int multipleGridCount;//datagrid行数
        private byte[] receiveArray;//多路接收的信息
        private int resendCount;//发送报文
        /// <summary>
        /// Starts at zero, before any multi-channel reply has been counted.
        /// </summary>
        private int currentFlagBit = 0;//接收到第几个设备
        private List<int> sendMultipleIntList;//可多发数组
        /// <summary>
        /// The border is created when the window is built, so it exists before any code attaches it
        /// to the layout.
        /// </summary>
        private Border newButtonBorder = new Border();
        private byte[] sendMultipleByte;//单个地址的报文
        private int multipleCount;//整个地址的进位
        private string productModelName; //产品型号信息
        private byte[] sendMultipleLoopByte; //已联网设备的报文
        private List<int> sendMultipleLoopInts;//已联网设备的搜索地址
        private int loopMultipleCount;//整个地址的进位
        private bool isFirstSendLoop = false;
        private bool isFirstSendMultiple = false;
        private List<MultiplePortModel> multipleShowModelList;//用于展示的列表
        private List<int> loopMultipleReceiveInts;//即将搜索的循环地址
        private List<MultiProductCategory> multiProductCategoryList;
        private List<MultiQuickData> multiQuickDataList;//多路快捷数据
        //多路信息展示
        private DispatcherTimer loopMultipleSmallPortTimer;    //发送单路回环   
        private DispatcherTimer sendMultiplePortTimer;    //发送多路
        private DispatcherTimer delayTimer;   //多路定时器
        private DispatcherTimer receiveMultipleTimer;   //多路定时器
        private List<Label> multipleShowLableList;//生成的多路界面标签
        private List<Label> multipleShowLampList;//生成的多路界面灯
        private List<CheckBox> multipleShowCheckBoxList;//生成的多路界面标签
        private List<System.Windows.Controls.TextBox> multipleShowTextBoxList;//生成的多路界面文本框
        #endregion

        #region 十六进制转ASCII码
        private int lastHighlightedRow;
        private bool isRoll;
        private byte[] bufferOld;
        #endregion

        IPEndPoint localEndPoint;
        private Socket socketRev;
       

        #endregion

        private void SetShowValue(string str)
        {
            try
            {

            }
            catch (Exception)
            {
            }
        }

        #region Dispatcher转换线程
        /// <summary>
        /// 线程转换
        /// </summary>
        /// <param name="str"></param>
        private void Show(string str)
        {
            // Marshals str to SetShowValue on the UI thread and blocks until it returns. On the UI
            // thread itself, Invoke at Send priority runs the handler inline. From a worker
            // thread, the worker waits, so it must not hold anything the UI thread is waiting for.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new ShowDelegate(SetShowValue), str);
        }

        /// <summary>
        /// 测试结束
        /// </summary>
        private void ChangeTestEnd()
        {
            // Runs TestEnd1Config on the UI thread and waits for it. Anything the caller does next
            // can rely on that handler having already run.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new HaveProductModelDelegate(TestEnd1Config));
        }
        
        /// <summary>
        /// 测试
        /// </summary>
        /// <param name="isEnable"></param>
        private void ChangeTestIsEnable(Boolean isEnable)
        {
            // Passes isEnable through to ChangeTestStyle. LockUpWindownDelegate is the same
            // delegate type used for the scan and upgrade locks, since all those handlers take a
            // single bool.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new LockUpWindownDelegate(ChangeTestStyle), isEnable);
        }

        /// <summary>
        /// 主界面
        /// </summary>
        private void ChangeAllWindow()
        {
            // BeginInvoke queues ChangeOutPutText and returns at once. The caller does not wait,
            // so code after this call cannot assume the output text has been refreshed yet.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new HaveProductModelDelegate(ChangeOutPutText));
        }

        /// <summary>
        /// 下位机系统信息
        /// </summary>
        /// <param name="contentStr"></param>
        private void SetPortInfo(String contentStr)
        {
            // Also queued without waiting. contentStr is captured in the queued call and reaches
            // SetPortInfoValue later, when the UI thread gets to it.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new PatternInfoDelegate(SetPortInfoValue), contentStr);
        }
        //打开以太网窗体
        private void OpenInfoWindow(string titleStr, string contentStr)
        {
            // Both strings go to SetInfoWindowValue in order, title first and then content. The
            // call is queued, so the caller continues before the window content is set.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new OpenInfoWindowDelegate(SetInfoWindowValue), titleStr, contentStr);
        }

        private void OnlineOpenConfig()
        {
            // Synchronous, so when OnlineOpenConfig returns, SetOnlineOpenConfig has already
            // updated the UI for the open connection.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new OnlineOpenConfigDelegate(SetOnlineOpenConfig));
        }

        private void OnlineCloseConfig()
        {
            // Synchronous counterpart of the open case. The caller resumes only after
            // SetOnlineCloseConfig has finished on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new OnlineCloseConfigDelegate(SetOnlineCloseConfig));
        }

        //产品电压电流式样
        private void PatternInfo(string content)
        {
            // The content string is handed to SetPatternInfoValue on the UI thread, and the caller
            // waits for it to finish.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new PatternInfoDelegate(SetPatternInfoValue), content);
        }

        //产品信息
        private void SetProductInfo(string firmVersionNum = "V0.00")
        {
            // When the caller gives no version, the default "V0.00" is passed on to
            // SetProductInfoValue.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new SetProductInfoDelegate(SetProductInfoValue), firmVersionNum);
        }

        //产品信息
        private void HaveProductModelEvent()
        {
            // Runs SetHaveProductModelEvent on the UI thread and blocks until it completes.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new HaveProductModelDelegate(SetHaveProductModelEvent));
        }

        //锁定固件升级
        private void LockFirmUpWindown(bool isLock)
        {
            // isLock goes to SetFirmUpStateEvent. Because the call waits, the firmware controls
            // are in the new state before the caller sends any further upgrade data.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new LockUpWindownDelegate(SetFirmUpStateEvent), isLock);
        }

        //锁定Logo升级
        private void LockLogoUpWindow(bool isLock)
        {
            // Same pattern for the logo upgrade: SetLogoUpStateEvent gets isLock and finishes
            // before the caller goes on.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new LockUpWindownDelegate(SetLogoUpStateEvent), isLock);
        }

        //锁定进度条
        private void UpProgressBar(double percent, string windowName)
        {
            // percent and windowName go to SetUpProgressBar in that order. The call waits, so a
            // tight send loop is paced by each progress update on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new UpProgressBarDelegate(SetUpProgressBar), percent, windowName);
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="isEnable"></param>
        private void ChangeScanIsEnable(Boolean isEnable)
        {
            // Passes isEnable to ChangeScanStyle on the UI thread and waits, like the test-enable
            // helper above.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new LockUpWindownDelegate(ChangeScanStyle), isEnable);
        }
        #endregion
    }
}
