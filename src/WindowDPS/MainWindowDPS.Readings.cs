/*
 * Part of the power-supply window that turns each polled status frame into on-screen readings and
 * validates what the user types before sending it. ChangeLoopUi decodes a frame of big-endian
 * 16-bit fields and uses it to update the set-value boxes, dial needles, line charts, lamps and
 * the list of Excel rows. It also counts frames to pace a running test or output scan.
 * PutInDataSet fills the quick-storage dialog from another frame layout. The LostFocus handlers
 * clamp each input against the fixed limits, the user-chosen maximum and, for voltage, the input
 * voltage minus 1.01. The decimal counts, limits and the typing/dragging flags are shared by the
 * frame handler and the input handlers.
 */
using InteractiveDataDisplay.WPF;
using BravoNia.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using static BravoNia.Window.MainWindow;

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>

    #region 主程序UI

    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// Dialog shown by PutInDataSet; it must already be assigned when a quick-storage frame
        /// arrives, because its fields are written and it is shown modally here.
        /// </summary>
        private ShortcutArrayWindowDPS shortcutArrayWindow;
        private bool isOpen = false;//true为io已开启，false为io已关闭，控制可调电源的开关

        public int currentDecimal = 2;//电流小数点位数
        public int voltageDecimal = 2;//电压小数点位数

        public double maxCurrentValue0 = 10.10;//电流最大值不可改变值，理论值
        public double maxVoltageValue0 = 60.60;//电压最大值不可改变值，理论值

        /// <summary>
        /// Recomputed on every frame in ChangeLoopUi as the lower of maxVoltageValue0 and input
        /// voltage minus 1.01, whenever that difference is positive.
        /// </summary>
        public double maxTextVoltageValue = 0;

        public double minCurrentValue0 = 0.00;//电流最小值
        public double minVoltageValue0 = 0.00;//电压最小值

        public double maxCurrentValue = 10.10;//电流最大值，可变的值小于等于最大理论值
        public double maxVoltageValue = 60.60;//电压最大值，可变的值小于等于最大理论值

        public double minCurrentValue = 0.00;//电流最小值
        public double minVoltageValue = 0.00;//电压最小值

        /// <summary>
        /// While true, incoming frames leave VoltageSetText alone so they do not overwrite what the
        /// user is typing; VoltageSetTexts_LostFocus clears it after sending.
        /// </summary>
        private bool isVoltageText = false;
        private bool isCurrentText = false;
        /// <summary>
        /// While true, the next frame sends the dragged voltage set value instead of showing the
        /// device's value; it is cleared once the send is made.
        /// </summary>
        private bool isVoltageMove = false;
        private bool isCurrentMove = false;

        /// <summary>
        /// 快捷数据录制的数量
        /// </summary>
        private int quickDataNum = 3;

        /// <summary>
        /// 下一个数据所在测试列表中的下标
        /// </summary>
        private int nextNum = 1;

        /// <summary>
        /// Frames counted since the current test step was sent; compared with that step's Delayed
        /// value in ChangeLoopUi.
        /// </summary>
        private int testReadCount = 0;
        private int testType = 0;//0为正常收数据，1为测试正在进行，2为循环中

        /// <summary>
        /// Each point is (frame index, value) and is appended once per frame; the same collection
        /// is assigned to both voltage chart lines.
        /// </summary>
        private PointCollection pointsV = new PointCollection();//画图电压数据
        private PointCollection pointsA = new PointCollection();//画图电流数据
        private double pCurrentValue = 0;//上一次画图的电流值
        private double pVoltageValue = 0;//上一次画图的电压值
        private string pOutCurrent;//本次读到的输出电流文本
        private string poutVoltage;//本次读到的电压文本
        private bool isProgress = false;//为true时不画图
        private bool isChangeVoltageCurrent = false;//为true时循环数据不覆盖设定值
        private ConcurrentQueue<ConcurrentQueue<byte>> dataQueues = new ConcurrentQueue<ConcurrentQueue<byte>>();//采样点数据

        /// <summary>
        /// 收到数据的次数（x轴）
        /// </summary>
        private int readCount = 0;

        /// <summary>
        /// 存储excel的列表
        /// </summary>
        private List<ExcelDataModelDPS> excelDataList = new List<ExcelDataModelDPS>();

        /// <summary>
        /// Indexed as nextNum - 1 while a test runs; each entry's Delayed text is parsed as a frame
        /// count.
        /// </summary>
        private List<TestDataModel> testDataList = new List<TestDataModel>();

        #region 扫描参数
        /// <summary>
        /// Values 1 and 2 make ChangeLoopUi count frames toward ScanNext, but only when no test is
        /// running.
        /// </summary>
        private int scanType = 0;
        /// <summary>
        /// 输出扫描计数器
        /// </summary>
        private int scanCount = 0;

        /// <summary>
        /// 输出扫描设定时间
        /// </summary>
        private int scanInterval = 0;
        #endregion


        #region 循环主界面数据接收处理

        /// <summary>
        /// 显示当前DPS数据
        /// </summary>
        /// <param name="receiveByte"></param>
        private void ChangeLoopUi(byte[] receiveByte)
        {
            // Any exception anywhere below ends the handling of this frame without a message, so
            // later steps such as adding the Excel row or counting for tests are skipped for that
            // frame.
            try
            {
                ExcelDataModelDPS excelDataModelDPS = new ExcelDataModelDPS();

                #region 数据处理
                // Every field is a big-endian 16-bit value, high byte first; for example bytes
                // 0x04 and 0xD2 at indexes 3 and 4 give 1234. Indexes 11 and 12 are not read here.
                int VSET_data = receiveByte[3] << 8 | receiveByte[4];//设置电压
                int ISET_data = receiveByte[5] << 8 | receiveByte[6];//设置电流
                int VOUT_data = receiveByte[7] << 8 | receiveByte[8];//输出电压
                int IOUT_data = receiveByte[9] << 8 | receiveByte[10];//输出电流
                int VIN_data = receiveByte[13] << 8 | receiveByte[14];//可调电源的输入电压
                int lockState_data = receiveByte[15] << 8 | receiveByte[16];//界面锁定状态
                int protectionState_data = receiveByte[17] << 8 | receiveByte[18];//保护功能状态
                int outState_data = receiveByte[19] << 8 | receiveByte[20];//输出保护状态
                int powerOn = receiveByte[21] << 8 | receiveByte[22];//开关机状态
                #endregion

                #region 显示数据
                //赋值设置电压电流，并控制电压表电流表
                if (!isVoltageText)//停止输入
                {
                    if (isVoltageMove)//拖动下，需要发送
                    {
                        // Compares the dragged text with the set value the device reports. Only a
                        // positive gap is tested, so a dragged value below the device's value
                        // always takes the send branch.
                        double detalVol = double.Parse(VoltageSetText.Text) - double.Parse(GetfixedValue(VSET_data, Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1));
                        // The threshold is half of the current dial range; for example, max 60.60
                        // and min 0 give 30.30. The difference must exceed that for the device
                        // value to win.
                        if (detalVol > 0.5 * ((maxVoltageValue - minVoltageValue)))//如果发送的数据和返回的数据差值大于一定值就直接修改数值
                        {
                            // Falls back to the device's value and leaves isVoltageMove set, so
                            // the same check runs again on the next frame.
                            VoltageSetText.Text = GetfixedValue(VSET_data, Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1);

                            // Pulls maxVoltageValue down to the Max box when it is larger, so the
                            // needle angle below is scaled to the displayed range.
                            if (maxVoltageValue > double.Parse(VoltageMaxText.Text))
                            {
                                maxVoltageValue = double.Parse(VoltageMaxText.Text);
                            }

                            VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));

                            OpenInfoWindow("warn", "拨轮过快，数据异常");
                        }
                        else
                        {
                            // The gap is within range, so the dragged value is sent and the flag
                            // is cleared; the device's echo will be displayed from the next frame
                            // on.
                            SendVoltageSet();
                            isVoltageMove = false;
                        }
                    }
                    else//未拖动，显示返回值
                    {
                        if (!isVoltageMove)
                        {
                            VoltageSetText.Text = GetfixedValue(VSET_data, Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1);

                            VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));
                        }
                    }
                }

                if (!isCurrentText)//停止输入
                {
                    if (isCurrentMove)//拖动下，需要发送
                    {
                        // Same drag check as for voltage, with the current range; for example, max
                        // 10.10 and min 0 give a threshold of 5.05.
                        double detalCur = double.Parse(CurrentSetText.Text) - double.Parse(GetfixedValue(ISET_data, Math.Pow(10, currentDecimal), currentDecimal, 4, 1));

                        if (detalCur > 0.5 * (maxCurrentValue - minCurrentValue))//如果发送的数据和返回的数据差值大于一定值就直接修改数值
                        {
                            CurrentSetText.Text = GetfixedValue(ISET_data, Math.Pow(10, currentDecimal), currentDecimal, 4, 1);

                            CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue, double.Parse(CurrentSetText.Text));

                            OpenInfoWindow("warn", "拨轮过快，数据异常");
                        }
                        else
                        {
                            SendCurrentSet();
                            isCurrentMove = false;
                        }
                    }
                    else
                    {
                        // Not typing and not dragging, so the device-reported set current is shown
                        // and the needle follows it.
                        CurrentSetText.Text = GetfixedValue(ISET_data, Math.Pow(10, currentDecimal), currentDecimal, 4, 1);

                        CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue, double.Parse(CurrentSetText.Text));
                    }
                }

                //输出电压，数据转换并显示在电压表和折线图上
                outVoltage.Text = GetfixedValue(VOUT_data, Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1);

                // The x coordinate is readCount, the number of frames handled before this one, so
                // the chart's x axis counts frames rather than time.
                Point pV = new Point(readCount, double.Parse(outVoltage.Text));
                pointsV.Add(pV);

                chartVLine.Points = pointsV;
                chartVLine1.Points = pointsV;

                //输出锁定状态，并更改界面锁定状态指示灯
                excelDataModelDPS.ReadNum = readCount;
                excelDataModelDPS.OutVoltage = outVoltage.Text;

                // Only a value of exactly 1 shows the locked text and the red lamp; any other
                // value shows unlocked.
                if (lockState_data == 1)
                {
                    lockText.Content = this.FindResource("Lock").ToString();
                    ButtonLamp.Background = ChangeSignalLamp("Red");
                }
                else
                {
                    lockText.Content = this.FindResource("Unlock").ToString();
                    ButtonLamp.Background = ChangeSignalLamp("DarkRed");
                }

                //输出电流，数据转换并显示在电流表和折线图上
                outCurrent.Text = GetfixedValue(IOUT_data, Math.Pow(10, currentDecimal), currentDecimal, 4, 1);

                // The current point reuses the same readCount as the voltage point, so both charts
                // stay aligned frame by frame.
                Point pA = new Point(readCount, double.Parse(outCurrent.Text));
                pointsA.Add(pA);

                chartALine.Points = pointsA;
                chartALine1.Points = pointsA;

                excelDataModelDPS.OutCurrent = outCurrent.Text;

                //计算并显示功率
                string result = CalculatedPowerValue((double.Parse(outCurrent.Text) * double.Parse(outVoltage.Text)).ToString());

                // Power is the product of the two displayed strings, re-parsed; for example, 12.00
                // V × 1.50 A = 18 before CalculatedPowerValue formats it.
                outPower.Text = result;

                //显示输入电压
                inVoltage.Text = GetfixedValue(VIN_data, Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1);

                // The voltage ceiling is reset to the theoretical maximum before the input-voltage
                // limit is applied. For example, an input of 24.00 gives 22.99, while an input at
                // or below 1.01 keeps 60.60.
                maxTextVoltageValue = maxVoltageValue0;

                if (double.Parse(inVoltage.Text) - 1.01 > 0)
                {
                    if (maxTextVoltageValue > double.Parse(inVoltage.Text) - 1.01)
                    {
                        maxTextVoltageValue = double.Parse(inVoltage.Text) - 1.01;
                    }
                    else
                    {
                        maxTextVoltageValue = maxVoltageValue0;
                    }
                }

                //控制恒压恒流指示灯情况
                if (outState_data == 0)
                {
                    ConstantVoltageLamp.Background = ChangeSignalLamp("Red");
                    ConstantCurrentLamp.Background = ChangeSignalLamp("DarkRed");
                }
                else if (outState_data == 1)
                {
                    ConstantCurrentLamp.Background = ChangeSignalLamp("Red");
                    ConstantVoltageLamp.Background = ChangeSignalLamp("DarkRed");
                }

                //控制保护指示灯情况
                if (protectionState_data == 0)
                {
                    NormalLamp.Background = ChangeSignalLamp("Red");
                    OverVoltageLamp.Background = ChangeSignalLamp("DarkOrange");
                    OverCurrentLamp.Background = ChangeSignalLamp("DarkOrange");
                    OverTempLamp.Background = ChangeSignalLamp("DarkOrange");
                }
                else if (protectionState_data == 1)
                {
                    NormalLamp.Background = ChangeSignalLamp("MediumSeaGreen");
                    OverVoltageLamp.Background = ChangeSignalLamp("Orange");
                    OverCurrentLamp.Background = ChangeSignalLamp("DarkOrange");
                    OverTempLamp.Background = ChangeSignalLamp("DarkOrange");
                }
                else if (protectionState_data == 2)
                {
                    NormalLamp.Background = ChangeSignalLamp("MediumSeaGreen");
                    OverVoltageLamp.Background = ChangeSignalLamp("DarkOrange");
                    OverCurrentLamp.Background = ChangeSignalLamp("Orange");
                    OverTempLamp.Background = ChangeSignalLamp("DarkOrange");
                }
                else
                {
                    NormalLamp.Background = ChangeSignalLamp("MediumSeaGreen");
                    OverVoltageLamp.Background = ChangeSignalLamp("DarkOrange");
                    OverCurrentLamp.Background = ChangeSignalLamp("DarkOrange");
                    OverTempLamp.Background = ChangeSignalLamp("Orange");
                }

                //控制开关外部指示灯和buttonStyle
                Style openButtonStyle = new Style();
                // isOpen follows the device's reported output state. Values other than 0 or 1
                // leave both isOpen and the button style unchanged.
                if (powerOn == 1)
                {
                    isOpen = true;

                    OpenBorder.Background = ChangeSignalLamp("Yellow");
                    openButtonStyle = (Style)this.FindResource("ButtonOpen");
                    OpenButton.Style = openButtonStyle;

                }
                else if (powerOn == 0)
                {
                    openButtonStyle = (Style)this.FindResource("ButtonClose");
                    OpenButton.Style = openButtonStyle;

                    OpenBorder.Background = ChangeSignalLamp("DarkGreen");
                    isOpen = false;
                }
                #endregion                

                //创建DPS的excel数据类型，预备存储excel
                excelDataModelDPS.ReadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");

                excelDataList.Add(excelDataModelDPS);

                // Incremented only after the chart points and the Excel row have used the old
                // value, so the first frame is at x = 0.
                readCount++;

                #region 测试
                // Test stepping takes precedence: while testType is 1 or 3, the scan counter below
                // is not advanced.
                if (testType == 1 || testType == 3)//测试
                {
                    testReadCount++;

                    TestCountTime();

                    // For example, a step whose Delayed is "5" sends the next test command on the
                    // fifth frame after testReadCount was last reset.
                    if (testReadCount >= int.Parse(testDataList[nextNum - 1].Delayed))
                    {
                        SendNextTestByte();
                    }
                }
                #endregion

                #region 输出扫描与保护扫描
                else if (scanType == 1 || scanType == 2)
                {
                    scanCount++;

                    // The scan counter is compared with scanInterval; with an interval of 0,
                    // ScanNext runs on every frame.
                    if (scanCount >= scanInterval)
                    {
                        ScanNext();
                    }
                }
                #endregion
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 快捷存储组数据接收处理
        /// <summary>
        /// 放入快捷存储组
        /// </summary>
        /// <param name="receiveByte"></param>
        private void PutInDataSet(byte[] receiveByte)
        {
            //快捷数据转换
            string VSETText1 = ((receiveByte[3] << 8 | receiveByte[4]) / Math.Pow(10, voltageDecimal)).ToString("f" + voltageDecimal.ToString());
            // Each value is the raw 16-bit field divided by 10 to the decimal count and formatted
            // with that many places; for example, 1234 with two decimals becomes "12.34".
            string ISETText1 = ((receiveByte[5] << 8 | receiveByte[6]) / Math.Pow(10, currentDecimal)).ToString("f" + currentDecimal.ToString());
            string SOVPText1 = ((receiveByte[7] << 8 | receiveByte[8]) / Math.Pow(10, voltageDecimal)).ToString("f" + voltageDecimal.ToString());
            string SOCPText1 = ((receiveByte[9] << 8 | receiveByte[10]) / Math.Pow(10, currentDecimal)).ToString("f" + currentDecimal.ToString());
            // Power limit is in tenths, so a raw 9999 becomes 999.9; it is passed to GetJudgeValue
            // with range 0 to 999.9.
            string SOPPText1 = GetJudgeValue(((receiveByte[11] << 8 | receiveByte[12]) / 10.0).ToString(), 999.9, 0, 1, 4);
            // Keeps the power text to at most five characters, such as "999.9", by cutting the
            // tail.
            if (SOPPText1.Length > 5)
            {
                SOPPText1 = SOPPText1.Substring(0, 5);
            }
            // Three integer fields shown without scaling; they are checked below against 0–5, 0–1
            // and 0–1.
            string BLEDText1 = (receiveByte[13] << 8 | receiveByte[14]).ToString("d");
            string MPREText1 = (receiveByte[15] << 8 | receiveByte[16]).ToString("d");
            string SINTText1 = (receiveByte[17] << 8 | receiveByte[18]).ToString("d");

            //将数值填入快捷存储Set界面
            shortcutArrayWindow.VSETDataText.Text = shortcutArrayWindow.VSETDataTextW.Text = GetJudgeValue(VSETText1, maxVoltageValue0, minVoltageValue0, voltageDecimal, 4);
            shortcutArrayWindow.ISETDataText.Text = shortcutArrayWindow.ISETDataTextW.Text = GetJudgeValue(ISETText1, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            shortcutArrayWindow.SOVPDataText.Text = shortcutArrayWindow.SOVPDataTextW.Text = GetJudgeValue(SOVPText1, maxVoltageValue0 + 1, 0, voltageDecimal, 4);
            shortcutArrayWindow.SOCPDataText.Text = shortcutArrayWindow.SOCPDataTextW.Text = GetJudgeValue(SOCPText1, maxCurrentValue0 + 0.1, 0, currentDecimal, 4);
            shortcutArrayWindow.SOPPDataText.Text = shortcutArrayWindow.SOPPDataTextW.Text = SOPPText1;
            shortcutArrayWindow.BLEDDataText.Text = shortcutArrayWindow.BLEDDataTextW.Text = GetJudgeValue(BLEDText1, 5, 0, 0, 1);
            shortcutArrayWindow.MPREDataText.Text = shortcutArrayWindow.MPREDataTextW.Text = GetJudgeValue(MPREText1, 1, 0, 0, 1);
            shortcutArrayWindow.SINTDataText.Text = shortcutArrayWindow.SINTDataTextW.Text = GetJudgeValue(SINTText1, 1, 0, 0, 1);
            // Shows which stored group this is, for example "Set3" while quickDataNum is 3.
            shortcutArrayWindow.DataNum.Content = "Set" + quickDataNum.ToString();

            shortcutArrayWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owner is set before ShowDialog so CenterOwner can place the dialog over this window.
            // ShowDialog blocks until the dialog closes.
            shortcutArrayWindow.Owner = this;
            shortcutArrayWindow.ShowDialog();
        }
        #endregion

        /// <summary>
        /// 输入从机地址的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SlaveAddress_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Slave address is held to the range 1–255 with no decimals and up to three
                // characters. A parse failure shows the error message instead.
                SlaveAddress.Text = GetJudgeValue(SlaveAddress.Text, 255, 1, 0, 3);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 电压表上数值有所变化，而且发送指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VoltageSetTexts_LostFocus(object sender, RoutedEventArgs e)
        {
            // The ceiling is the smallest of three limits: the theoretical maximum, input voltage
            // minus 1.01 (only when the input is above 6) and the user's dial maximum.
            try
            {
                double maxNumber = maxVoltageValue0;

                // For example, an input of 12.00 caps the value at 10.99. An input of 6.00 or less
                // skips this limit and leaves 60.60 before the dial maximum is applied.
                if (double.Parse(inVoltage.Text) > 6)
                {
                    if (maxNumber > double.Parse(inVoltage.Text) - 1.01)
                    {
                        maxNumber = double.Parse(inVoltage.Text) - 1.01;
                    }
                }

                if (maxNumber > maxVoltageValue)
                {
                    maxNumber = maxVoltageValue;
                }

                VoltageSetText.Text = GetJudgeValue(VoltageSetText.Text, maxNumber, minVoltageValue, voltageDecimal, 4);

                VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));

                // The angle is set and the command sent before isVoltageText is cleared, so an
                // exception on the way keeps the box protected from frame updates.
                SendVoltageSet();

                isVoltageText = false;
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }
        /// <summary>
        /// Validates the voltage dial maximum against the theoretical limit, redraws the dial scale
        /// and rescales the needle. The canvas is cleared first because DrawVoltmeterScale only
        /// adds elements.
        /// </summary>
        private void VoltageMax_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                VoltageMaxText.Text = GetJudgeValue(VoltageMaxText.Text, maxVoltageValue0, minVoltageValue, voltageDecimal, 4);

                VoltmeterCanvas.Children.Clear();
                DrawVoltmeterScale(minVoltageValue, double.Parse(VoltageMaxText.Text));

                // maxVoltageValue is updated only after the redraw, so later frames and set-value
                // checks use the new range.
                maxVoltageValue = double.Parse(VoltageMaxText.Text);

                VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// Set current is limited by the user-adjustable maxCurrentValue, not by the theoretical
        /// limit, and it has no input-voltage bound.
        /// </summary>
        private void CurrentSet_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CurrentSetText.Text = GetJudgeValue(CurrentSetText.Text, maxCurrentValue, minCurrentValue, currentDecimal, 4);

                CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue, double.Parse(CurrentSetText.Text));

                SendCurrentSet();

                // The flag is cleared only after a successful send. On failure it stays set and a
                // message is shown.
                isCurrentText = false;
            }
            catch (Exception)
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// Rebuilds the current dial for a new maximum chosen between minCurrentValue and the
        /// theoretical maxCurrentValue0, then rescales the needle to the unchanged set value.
        /// </summary>
        private void CurrentMax_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double maxNumber = maxCurrentValue0;

                // When the entered max equals 0, a warning is shown and the previous max is put
                // back, so the scale and maxCurrentValue below keep a non-empty range.
                if (double.Parse(CurrentMaxText.Text) == minCurrentValue0)
                {
                    OpenInfoWindow("warn", "不允许将电流调为0");
                    CurrentMaxText.Text = GetJudgeValue(maxCurrentValue.ToString(), maxNumber, minCurrentValue, currentDecimal, 4);
                }
                else
                {
                    CurrentMaxText.Text = GetJudgeValue(CurrentMaxText.Text, maxNumber, minCurrentValue, currentDecimal, 4);
                }

                // Cleared before redrawing because the scale drawing appends ticks and labels to
                // the canvas.
                CurrenterCanvas.Children.Clear();
                DrawCurrenterScale(minCurrentValue, double.Parse(CurrentMaxText.Text));

                maxCurrentValue = double.Parse(CurrentMaxText.Text);

                CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue, double.Parse(CurrentSetText.Text));
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 电流扫描的文本值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VScanOutCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Scan output current is checked against the fixed theoretical range, not the
                // user's dial maximum.
                VScanOutCurrentText.Text = GetJudgeValue(VScanOutCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 扫描电压的开始值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VScanStartVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same input-voltage ceiling as VoltageSetTexts_LostFocus, but ignores
                // the user's dial maximum, so scan voltages may exceed the dial range.
                double maxNumber = maxVoltageValue0;

                if (double.Parse(inVoltage.Text) > 6)
                {
                    if (maxNumber > double.Parse(inVoltage.Text) - 1.01)
                    {
                        maxNumber = double.Parse(inVoltage.Text) - 1.01;

                        if (maxNumber > maxVoltageValue0)
                        {
                            maxNumber = maxVoltageValue0;
                        }
                    }
                }

                VScanStartVoltageText.Text = GetJudgeValue(VScanStartVoltageText.Text, maxNumber, minVoltageValue0, voltageDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 扫描电压的结束值更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VScanStopVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stop voltage uses the same ceiling as the start voltage, so both ends of a scan
                // share one limit.
                double maxNumber = maxVoltageValue0;

                if (double.Parse(inVoltage.Text) > 6)
                {
                    if (maxNumber > double.Parse(inVoltage.Text) - 1.01)
                    {
                        maxNumber = double.Parse(inVoltage.Text) - 1.01;

                        if (maxNumber > maxVoltageValue0)
                        {
                            maxNumber = maxVoltageValue0;
                        }
                    }
                }

                VScanStopVoltageText.Text = GetJudgeValue(VScanStopVoltageText.Text, maxNumber, minVoltageValue0, voltageDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 扫描电压的扫描值更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VScanProgressVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The step voltage has the same bound as the start and stop values.
                double maxNumber = maxVoltageValue0;

                if (double.Parse(inVoltage.Text) > 6)
                {
                    if (maxNumber > double.Parse(inVoltage.Text) - 1.01)
                    {
                        maxNumber = double.Parse(inVoltage.Text) - 1.01;

                        if (maxNumber > maxVoltageValue0)
                        {
                            maxNumber = maxVoltageValue0;
                        }
                    }
                }

                VScanProgressVoltageText.Text = GetJudgeValue(VScanProgressVoltageText.Text, maxNumber, minVoltageValue0, voltageDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        private void VScanDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Scan delay is an integer from 1 to 9999 with no decimals; a value of 0 is
                // outside the accepted range.
                VScanDelayText.Text = GetJudgeValue(VScanDelayText.Text, 9999, 1, 0, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// Fixed output voltage for a current scan, bounded the same way as the voltage-scan
        /// values.
        /// </summary>
        private void CScanOutVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double maxNumber = maxVoltageValue0;

                if (double.Parse(inVoltage.Text) > 6)
                {
                    if (maxNumber > double.Parse(inVoltage.Text) - 1.01)
                    {
                        maxNumber = double.Parse(inVoltage.Text) - 1.01;

                        if (maxNumber > maxVoltageValue0)
                        {
                            maxNumber = maxVoltageValue0;
                        }
                    }
                }

                CScanOutVoltageText.Text = GetJudgeValue(CScanOutVoltageText.Text, maxNumber, minVoltageValue0, voltageDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }

        }

        /// <summary>
        /// 扫描电流中开始电流更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CScanStartCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Start current is held to the theoretical current range, independent of the
                // user's dial maximum.
                CScanStartCurrentText.Text = GetJudgeValue(CScanStartCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 扫描电流中停止电流更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CScanStopCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stop current has the same fixed bounds as the start current.
                CScanStopCurrentText.Text = GetJudgeValue(CScanStopCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        /// <summary>
        /// 扫描电流中步进电流更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CScanProgressCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Step current has the same fixed bounds as the start and stop currents.
                CScanProgressCurrentText.Text = GetJudgeValue(CScanProgressCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        private void CScanDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same 1–9999 integer range as the voltage-scan delay.
                CScanDelayText.Text = GetJudgeValue(CScanDelayText.Text, 9999, 1, 0, 4);
            }
            catch
            {
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        #region 画电压表
        /// <summary>
        /// Draws the voltmeter's 51 ticks, one every 5.4° from −45° to 225°, around a center at
        /// (116, 100). Every fifth tick is longer and labelled. Any exception stops drawing
        /// silently, leaving whatever was already added.
        /// </summary>
        private void DrawVoltmeterScale(double minValue, double maxValue)
        {
            try
            {
                int labelIndex = 0;//用于计算量程
                // The bound 230 is not itself a tick: 225 + 5.4 = 230.4 ends the loop after 51
                // iterations.
                for (double i = -45; i <= 230; i += 5.4)
                {
                    Line line = new Line();
                    line.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));

                    // Turns the angle back into a tick number from 0 to 50; rounding absorbs drift
                    // from adding 5.4 repeatedly.
                    double tickIndex = Math.Round((i + 45) / 5.4);
                    //如果为5的倍数
                    if (tickIndex % 5 == 0)
                    {
                        line.StrokeThickness = 1;
                        // The x coordinate uses center minus cos and the y coordinate center minus
                        // sin, so −45° lies at lower left, 90° at the top and 225° at lower right.
                        // Major ticks run from radius 60 to 73.
                        line.X2 = 50 - 73 * Math.Cos(i * Math.PI / 180) + 66;
                        line.Y2 = 50 - 73 * Math.Sin(i * Math.PI / 180) + 50;
                        line.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                        line.StrokeThickness = 1;

                        //画出60个中的12个刻度线
                        TextBlock textBlock = new TextBlock();
                        // Eleven labels cover the range in tenths; for example, min 0 and max
                        // 60.60 give a gap of 6.06 and labels 0.00, 6.06 up to 60.60.
                        double gap = (maxValue - minValue) / 50 * 5;
                        textBlock.Text = (minValue + labelIndex * gap).ToString("f" + voltageDecimal.ToString());
                        textBlock.FontSize = 10;
                        textBlock.Foreground = ChangeSignalLamp("BlueGray");
                        VoltmeterCanvas.Children.Add(textBlock);
                        // Labels sit on a radius of 90, shifted by the same center offsets plus
                        // small nudges so the text does not overlap the ticks.
                        Canvas.SetLeft(textBlock, 40 - 90 * Math.Cos(i * Math.PI / 180) + 66 - 3);
                        Canvas.SetTop(textBlock, 40 - 90 * Math.Sin(i * Math.PI / 180) + 50 + 5);
                        labelIndex++;
                    }
                    else
                    {
                        line.StrokeThickness = 1;
                        // Minor ticks stop at radius 70, three units short of the major ticks.
                        line.X2 = 50 - 70 * Math.Cos(i * Math.PI / 180) + 66;
                        line.Y2 = 50 - 70 * Math.Sin(i * Math.PI / 180) + 50;
                    }

                    // Every tick starts at the inner radius of 60, so only the outer end
                    // distinguishes major from minor.
                    line.X1 = 50 - 60 * Math.Cos(i * Math.PI / 180) + 66;
                    line.Y1 = 50 - 60 * Math.Sin(i * Math.PI / 180) + 50;


                    VoltmeterCanvas.Children.Add(line);
                }
            }
            catch (Exception)
            {

            }

        }
        #endregion
    }

    #endregion
}
