/*
 * Holds the state and handlers of a window that drives a power supply over a serial port, with
 * voltage and current display, a test-step table and scan settings. Worker code reaches the UI
 * through small wrappers that post delegates to the Dispatcher, some blocking with Invoke and some
 * queued with BeginInvoke. The constructor sets defaults before InitializeComponent. Window_Loaded
 * then sets the two timers' intervals and Tick handlers without starting them.
 * Window_ContentRendered loads product models and test rows, binds the grid and queues the display
 * reformat. Closing the window in any way ends the whole process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using InteractiveDataDisplay.WPF;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using BravoNia.Model;
using BravoNia.Window;

namespace BravoNia.WindowDPS
{
    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// Every child window is created once in the constructor and kept in these fields for the
        /// life of this window.
        /// </summary>
        private InformationWindow informationWindow;
        private LanguageWindow languageWindow;
        private SoftWindow softWindow;
        private AboutWindow aboutWindow;
        private StartWindow startWindow;
        private bool isBasicFunction;
        private bool isAdvancedFunction;
        public bool isLanguage;
        private bool isAbout;
        public bool isSoft;
        public bool isOnline;
        private bool isSendLoop;
        /// <summary>
        /// Created unopened in the constructor, with portName starting empty.
        /// </summary>
        public System.IO.Ports.SerialPort serial;
        private string portName;
        /// <summary>
        /// Number of decimals that ChangeOutPutText passes to GetVoltageText when reformatting
        /// outPower; it defaults to 2.
        /// </summary>
        public int powerDecimal;
        private string firmVersionNum;
        private int nextTestTime;
        private bool isFirstManual;
        private int testCycles;
        private int countReceiveError;
        private List<ProductModel> productModelLists;
        private ProductModel currentProductModel;
        private LatestFirmVersionModel LatestSoftVersionModel;
        private int addressByte;
        private string operationPath;
        public string currentLang;
        private string currentLangStr;
        /// <summary>
        /// Inserted into the placeholder strings that ChangeOutPutText writes, so the display
        /// follows this separator rather than the culture's.
        /// </summary>
        private string decimalSeparator;
        private bool isCommaDecimal;
        /// <summary>
        /// Records which way Big_Click last switched the window; it flips on each click.
        /// </summary>
        private bool isMainBig;
        private bool isFirstSend;
        private bool isFirstReceive;
        private bool isFirstLock;
        private double scanStepValue;
        private double scanPresentValue;
        private int cellEditColumn;
        /// <summary>
        /// Both timers are created in the constructor, and Window_Loaded gives them intervals and
        /// Tick handlers; nothing shown here starts either one.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer loopPortTimer;
        private System.Windows.Threading.DispatcherTimer receivePortTimer;

        private void SetShowValue(string str)
        {
        }

        /// <summary>
        /// BeginInvoke only queues the call, so Show returns before SetShowValue runs, and it can
        /// be called from any thread.
        /// </summary>
        private void Show(string str)
        {
            base.Dispatcher.BeginInvoke(DispatcherPriority.Send, new MainWindowDPS.ShowDelegate(SetShowValue), str);
        }

        //外部传设为新语言的新页面的方法
        public event MainWindowDPS.ChangLanguage changLanguage;

        //外部传显示主窗体的方法
        public event MainWindowDPS.ChangLanguage showLanguagePage;

        /// <summary>
        /// Invoke blocks the calling thread until TestEnd1Config has finished on the UI thread, so
        /// a worker thread can rely on the UI being updated when this returns.
        /// </summary>
        private void ChangeTestEnd()
        {
            base.Dispatcher.Invoke(DispatcherPriority.Send, new MainWindowDPS.HaveProductModelDelegate(TestEnd1Config));
        }

        /// <summary>
        /// Hands isEnable to ChangeTestStyle on the UI thread and waits for it to finish, like the
        /// scan variant below.
        /// </summary>
        private void ChangeTestIsEnable(bool isEnable)
        {
            base.Dispatcher.Invoke(DispatcherPriority.Send, new MainWindowDPS.LockUpWindownDelegate(ChangeTestStyle), isEnable);
        }

        private void ChangeScanIsEnable(bool isEnable)
        {
            base.Dispatcher.Invoke(DispatcherPriority.Send, new MainWindowDPS.LockUpWindownDelegate(ChangeScanStyle), isEnable);
        }

        //开启和关闭页面和语言的方法
        private void HaveProductModelEvent()
        {
            // A synchronous hop to the UI thread, so the caller continues only after
            // SetHaveProductModelEvent is done.
            base.Dispatcher.Invoke(DispatcherPriority.Send, new MainWindowDPS.HaveProductModelDelegate(SetHaveProductModelEvent));
        }

        //开启信息窗体的方法
        private void OpenInfoWindow(string titleStr, string contentStr)
        {
            // Queued rather than awaited, so a caller such as the catch in GetTestDataModels
            // returns before the notice window appears.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Send, new MainWindowDPS.OpenInfoWindowDelegate(SetInfoWindowValue), titleStr, contentStr);
        }

        private void OnlineOpenConfig()
        {
            // Both online wrappers wait for the UI thread, so connection state shown on screen is
            // updated before the caller goes on.
            base.Dispatcher.Invoke(DispatcherPriority.Send, new MainWindowDPS.OnlineConfigDelegate(SetOnlineOpenConfig));
        }

        public void OnlineCloseConfig()
        {
            base.Dispatcher.Invoke(DispatcherPriority.Send, new MainWindowDPS.OnlineConfigDelegate(SetOnlineCloseConfig));
        }

        //联机更改页面参数的方法
        private void ChangeAllWindow()
        {
            // Queued with BeginInvoke, so when called from Window_ContentRendered the reformat
            // runs after that handler has returned.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Send, new MainWindowDPS.HaveProductModelDelegate(ChangeOutPutText));
        }

        /// <summary>
        /// Defaults: current uses 3 decimals, voltage 2, power 2; current limits are 0 to 5 and
        /// voltage limits 0 to 32, and both the 0-suffixed and plain limit sets start equal.
        /// </summary>
        public MainWindowDPS()
        {
            this.informationWindow = new InformationWindow();
            this.languageWindow = new LanguageWindow();
            this.softWindow = new SoftWindow();
            this.aboutWindow = new AboutWindow();
            this.shortcutArrayWindow = new ShortcutArrayWindowDPS();
            this.startWindow = new StartWindow();
            this.isBasicFunction = true;
            this.isAdvancedFunction = false;
            this.isLanguage = false;
            this.isAbout = false;
            this.isSoft = false;
            this.isOnline = false;
            this.isOpen = false;
            this.isSendLoop = false;
            this.serial = new System.IO.Ports.SerialPort();
            this.portName = "";
            this.currentDecimal = 3;
            this.voltageDecimal = 2;
            this.powerDecimal = 2;
            this.maxCurrentValue0 = 5.0;
            this.maxVoltageValue0 = 32.0;
            this.maxTextVoltageValue = 32.0;
            this.minCurrentValue0 = 0.0;
            this.minVoltageValue0 = 0.0;
            this.maxCurrentValue = 5.0;
            this.maxVoltageValue = 32.0;
            this.minCurrentValue = 0.0;
            this.minVoltageValue = 0.0;
            this.firmVersionNum = "1";
            this.isVoltageText = false;
            this.isCurrentText = false;
            this.isVoltageMove = false;
            this.isCurrentMove = false;
            this.quickDataNum = 0;
            this.nextTestTime = 0;
            this.nextNum = 0;
            this.isFirstManual = true;
            this.testCycles = 1;
            this.testReadCount = 0;
            this.testType = -1;
            this.countReceiveError = 0;
            this.pointsV = new PointCollection();
            this.pointsA = new PointCollection();
            this.readCount = 1;
            this.excelDataList = new List<ExcelDataModelDPS>();
            this.productModelLists = new List<ProductModel>();
            this.currentProductModel = new ProductModel();
            this.LatestSoftVersionModel = new LatestFirmVersionModel();
            // addressByte starts at 1.
            this.addressByte = int.Parse("1");
            this.operationPath = AppDomain.CurrentDomain.BaseDirectory;
            this.currentLang = "cn";
            this.currentLangStr = "";
            this.decimalSeparator = ".";
            this.isCommaDecimal = false;
            this.isMainBig = false;
            this.isFirstSend = false;
            this.isFirstReceive = false;
            this.isFirstLock = false;
            this.testDataList = new List<TestDataModel>();
            this.scanStepValue = 0.0;
            this.scanPresentValue = 0.0;
            this.scanType = -1;
            this.scanCount = 0;
            this.scanInterval = 0;
            this.cellEditColumn = -1;
            this.loopPortTimer = new System.Windows.Threading.DispatcherTimer();
            this.receivePortTimer = new System.Windows.Threading.DispatcherTimer();
            // Called last, so handlers fired while the XAML controls are being built already see
            // every default set above.
            this.InitializeComponent();
        }

        //启动页面的加载方法
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception is swallowed, so if an early step throws, the later hookups are
            // skipped without notice.
            try
            {
                // The receive timer ticks every 2 seconds and the loop timer every 1 second.
                this.receivePortTimer.Interval = TimeSpan.FromSeconds(2.0);
                //执行定时器
                this.receivePortTimer.Tick += this.ReceivePortTimer_Tick;
                this.loopPortTimer.Interval = new TimeSpan(0, 0, 0, 1);
                //执行定时器
                this.loopPortTimer.Tick += this.LoopPortTimer_Tick;
                // Passing true makes the handler run even after the slider has marked the mouse-up
                // as handled, which a Slider does during a thumb drag. Without it,
                // BrightSlider_Change would not fire when the user releases the thumb.
                this.BrightSlider.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.BrightSlider_Change), true);
            }
            catch (Exception ex)
            {
                //窗口加载异常
            }
        }

        //窗口正常加载方法
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // Product models are loaded before the child windows are registered and before the
                // grid gets its rows.
                this.productModelLists = this.GetVersionModels();
                this.ChildWindowRegistrationEvent();
                this.testDataList = this.GetTestDataModels();
                //记录
                this.TestDataGrid.ItemsSource = this.testDataList;
                // The grid is bound to a plain List, which sends no change notices, so
                // Items.Refresh is needed to show rows loaded into it.
                this.TestDataGrid.Items.Refresh();
                this.TestDataGrid.SelectedIndex = 0;
                // The automatic mode starts checked.
                this.AutomaticButton.IsChecked = new bool?(true);
                this.ChangeAllWindow();
            }
            catch (Exception ex)
            {
                //窗口加载异常
            }
        }

        //更改电源显示信息
        private void ChangeOutPutText()
        {
            try
            {
                // The scale is drawn from the current limits, not from the 0-suffixed copies.
                this.DrawScale(this.minVoltageValue, this.maxVoltageValue, this.minCurrentValue, this.maxCurrentValue);
                this.outPower.Text = this.GetVoltageText(this.outPower.Text, this.powerDecimal);
                // The last argument is 4 only while scanType selects the matching scan (1 for
                // current, 0 for voltage) and 3 otherwise.
                this.CurrentMaxText.Text = this.GetJudgeValue(this.minCurrentValue0.ToString("f3"), this.maxCurrentValue0, this.minCurrentValue, this.currentDecimal, this.scanType == 1 ? 4 : 3);
                this.VoltageMaxText.Text = this.GetJudgeValue(this.minVoltageValue0.ToString("f3"), this.maxVoltageValue0, this.minVoltageValue, this.voltageDecimal, this.scanType == 0 ? 4 : 3);
                this.VoltageSetText.Text = "000.000".Insert(4 - this.voltageDecimal, this.decimalSeparator);
                // The local aliases and chained assignments give each pair of boxes the same
                // placeholder. Current fields use currentDecimal and voltage fields use
                // voltageDecimal.
                TextBox currentSetText = this.CurrentSetText;
                string text;
                currentSetText.Text = text = "0.000".Insert(4 - this.currentDecimal, this.decimalSeparator);
                this.VScanOutCurrentText.Text = text;
                TextBox cScanStartCurrentText = this.CScanStartCurrentText;
                TextBox cScanStopCurrentText = this.CScanStopCurrentText;
                cScanStopCurrentText.Text = text = "0.000".Insert(4 - this.currentDecimal, this.decimalSeparator);
                cScanStartCurrentText.Text = text;
                TextBox inVoltage = this.inVoltage;
                TextBox outVoltage = this.outVoltage;
                outVoltage.Text = text = "0.000".Insert(4 - this.voltageDecimal, this.decimalSeparator);
                inVoltage.Text = text;
                TextBox outCurrent = this.outCurrent;
                TextBox cScanProgressCurrentText = this.CScanProgressCurrentText;
                cScanProgressCurrentText.Text = text = "0.000".Insert(4 - this.currentDecimal, this.decimalSeparator);
                outCurrent.Text = text;
                TextBox vScanStartVoltageText = this.VScanStartVoltageText;
                TextBox vScanStopVoltageText = this.VScanStopVoltageText;
                vScanStopVoltageText.Text = text = "0.000".Insert(4 - this.voltageDecimal, this.decimalSeparator);
                vScanStartVoltageText.Text = text;
                TextBox cScanOutVoltageText = this.CScanOutVoltageText;
                TextBox vScanProgressVoltageText = this.VScanProgressVoltageText;
                vScanProgressVoltageText.Text = text = "0.000".Insert(4 - this.voltageDecimal, this.decimalSeparator);
                cScanOutVoltageText.Text = text;
            }
            catch (Exception ex)
            {
                //窗口加载异常
            }
        }

        //获得测试数据模型
        private List<TestDataModel> GetTestDataModels()
        {
            // The field itself is replaced, not just a local copy, so the grid's source changes
            // even if a caller ignores the return value.
            this.testDataList = new List<TestDataModel>();
            try
            {
                //检查文件是否存在
                if (!File.Exists(this.operationPath + "\\TestData\\TestData.xml"))
                {
                    // Without a saved file, 200 default rows are built, each with current 1.0 and
                    // delay 500.
                    for (int i = 0; i < 200; i++)
                    {
                        int num = i % 10;
                        // Num is formatted through GetJudgeValue with the bounds 200 and 1 and 0
                        // decimals.
                        TestDataModel item = new TestDataModel
                        {
                            Num = this.GetJudgeValue((i + 1).ToString(), 200.0, 1.0, 0, 3),
                            Voltage = "8.0",
                            Current = "1.0",
                            Delayed = "500",
                            State = ""
                        };
                        // Voltage follows a ten-row cycle that rises 8, 11, 14, 17, 20, 23 and
                        // falls back 20, 17, 14, 11. For example, i = 13 gives num 3 and so 17.0.
                        switch (num)
                        {
                            case 0:
                                item.Voltage = "8.0";
                                break;
                            case 1:
                                item.Voltage = "11.0";
                                break;
                            case 2:
                                item.Voltage = "14.0";
                                break;
                            case 3:
                                item.Voltage = "17.0";
                                break;
                            case 4:
                                item.Voltage = "20.0";
                                break;
                            case 5:
                                item.Voltage = "23.0";
                                break;
                            case 6:
                                item.Voltage = "20.0";
                                break;
                            case 7:
                                item.Voltage = "17.0";
                                break;
                            case 8:
                                item.Voltage = "14.0";
                                break;
                            case 9:
                                item.Voltage = "11.0";
                                break;
                        }
                        this.testDataList.Add(item);
                    }
                }
                else
                {
                    //存在则加载出使用
                    XElement root = XElement.Load(this.operationPath + "\\TestData\\TestData.xml");
                    // Only direct children of the root named TestData are read, in document order,
                    // which becomes the row order.
                    IEnumerable<XElement> testElements = from test in root.Elements("TestData")
                                                       select test;
                    foreach (XElement element in testElements)
                    {
                        TestDataModel model = new TestDataModel();
                        // If a TestData element lacks one of these children, Element returns null
                        // and .Value throws. The catch then shows a notice and leaves only the rows
                        // read so far, and that partial list is returned.
                        model.Num = element.Element("Num").Value;
                        model.Voltage = element.Element("Voltage").Value;
                        model.Current = element.Element("Current").Value;
                        model.Delayed = element.Element("Delayed").Value;
                        // State is not stored in the file and always starts empty after a load.
                        model.State = "";
                        this.testDataList.Add(model);
                    }
                }
            }
            catch (Exception ex)
            {
                //读取TestData.xml文件时出现了未知的错误！
                this.OpenInfoWindow("str_Error", "str_Notes7");
            }
            // On success this is the full list; after a caught exception it holds only the rows
            // added before the failure.
            return this.testDataList;
        }

        //退出按钮单击的方法
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the process immediately, so timers, the serial port and every child window
                // go with it, without any further window-close logic.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                //退出程序异常
            }
        }

        //关闭窗体的方法
        private void OnCloseIng(object sender, CancelEventArgs e)
        {
            try
            {
                // The normal close is cancelled and the process is ended at once, so exiting
                // through the title bar or the system menu behaves the same as the exit button.
                e.Cancel = true;
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                //关闭窗口异常
            }
        }

        //最小化的方法
        private void Small_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                //最小化界面异常
            }
        }

        //最大化
        private void Big_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This placeholder is replaced in both branches.
                Style style = new Style();
                // The direction comes from isMainBig rather than from WindowState. Each click
                // flips the flag and swaps the button between the MaxSource and MinSource resource
                // styles.
                if (!this.isMainBig)
                {
                    this.WindowState = WindowState.Maximized;
                    //最大化 大小界面
                    style = (Style)this.FindResource("MaxSource");
                    this.isMainBig = true;
                }
                else
                {
                    //恢复
                    this.WindowState = WindowState.Normal;
                    //非最大化 大小界面
                    style = (Style)this.FindResource("MinSource");
                    //是否最大化
                    this.isMainBig = false;
                }
                this.BigButton.Style = style;
            }
            catch (Exception ex)
            {
                //最大化界面异常
            }
        }

        //拖动标题的方法
        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not down, for example on a right click.
                // The catch absorbs that case.
                this.DragMove();
            }
            catch (Exception ex)
            {
                //拖动界面异常
            }
        }

        /// <summary>
        /// Raised by other code to ask the owner to switch windows; nothing in this class raises
        /// it.
        /// </summary>
        public event MainWindowDPS.Changewindow changewindow;
    }
}
