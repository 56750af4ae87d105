/*
 * Runs the serial link between this window and the connected device. Going online opens the port;
 * each reply is read on the UI dispatcher, checked by CRC and routed by its function byte to a
 * read handler or one of two write handlers, and while online a loop timer polls the device.
 * Shared flags (isOnline, isOpen, isFirstSend, isFirstReceive, isFirstLock, isSendLoop) carry the
 * connection through its stages. receivePortTimer acts as a reply timeout for frames sent with
 * isOverTime set. Going offline restores the controls, writes closing frames while the port is
 * still open, and only then closes it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using InteractiveDataDisplay.WPF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using BravoNia.Model;
using static BravoNia.StringDecoder;
using static BravoNia.Window.MainWindow;

namespace BravoNia.WindowDPS
{
    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// 设置快捷操作页面相关的语言主题
        /// </summary>
        private void SetShortcutArrayValue()
        {
            // Makes this window the owner of the shortcut window, centres that window on it, and
            // fills its title, two labels and two buttons from localized resources. FindResource
            // throws when a key is missing, and the empty catch then leaves the remaining labels
            // unset.
            try
            {
                shortcutArrayWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                shortcutArrayWindow.Owner = this;
                shortcutArrayWindow.TitleLable.Content = FindResource(Decode(2594)).ToString();
                shortcutArrayWindow.MpreLable.Content = FindResource(Decode(10838)).ToString();
                shortcutArrayWindow.SintLable.Content = FindResource(Decode(10872)).ToString();
                shortcutArrayWindow.SureButton.Content = FindResource(Decode(2624)).ToString();
                shortcutArrayWindow.WriteButton.Content = FindResource(Decode(2642)).ToString();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 联机打开时的状态
        /// </summary>
        private void SetOnlineOpenConfig()
        {
            // Puts the window in the online state. isOnline is set first so that
            // LoopPortTimer_Tick keeps running. The port, baud and slave address controls are
            // locked while the port is open. AllCanvas stays disabled until the lock echo in
            // AnalysisWrite6Data or the timeout in ReceivePortTimer_Tick enables it again.
            try
            {
                isOnline = true;
                AllCanvas.IsEnabled = false;
                portNamesCombobox.IsEnabled = false;
                baudRateCombobox.IsEnabled = false;
                SlaveAddress.IsEnabled = false;
                SlaveAddressAdd.IsEnabled = false;
                SlaveAddressReduce.IsEnabled = false;
                OnlineBorder.Background = ChangeSignalLamp(Decode(1510));
                OnlineButton.Content = FindResource(Decode(1532)).ToString();
                SlaveAddress.Text = GetJudgeValue(SlaveAddress.Text, 255, 1, 0, 3);
                OpenSerial(baudRateCombobox.Text);

                // The test table is reloaded from GetTestDataModels on each connect. testDataList
                // and ItemsSource hold the same list, so later row edits, as in
                // SetHaveProductModelEvent, appear after Items.Refresh.
                TestDataGrid.ItemsSource = testDataList = GetTestDataModels();
                TestDataGrid.Items.Refresh();
                TestDataGrid.SelectedIndex = 0;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 联机关闭时的状态
        /// </summary>
        private void SetOnlineCloseConfig()
        {
            // Returns the window to the offline state. UI fields are reset first. If the port is
            // open, the closing frames are then written and other windows hidden. Shared flags are
            // cleared and the port is closed last, so the writes go out before CloseSerial. The
            // whole body is one try block, so an exception at any step skips every later step,
            // including CloseSerial.
            try
            {
                AllCanvas.IsEnabled = true;
                portNamesCombobox.IsEnabled = true;
                baudRateCombobox.IsEnabled = true;
                SlaveAddress.IsEnabled = true;
                SlaveAddressAdd.IsEnabled = true;
                SlaveAddressReduce.IsEnabled = true;
                OnlineBorder.IsEnabled = true;


                ProductNameText.Text = FirmVersionNumberText.Text = Decode(1726);
                lockText.Content = FindResource(Decode(1568)).ToString();
                ButtonLamp.Background = ChangeSignalLamp(Decode(1590));
                NotOnlineText.Content = FindResource(Decode(10816)).ToString();
                NotOnlineLamp.Background = ChangeSignalLamp(Decode(1590));
                OnlineBorder.Background = ChangeSignalLamp(Decode(582));
                OnlineButton.Content = FindResource(Decode(1612)).ToString();
                PatternText.Text = "";
                VoltmeterAngle.Angle = CurrenterAngle.Angle = 40;

                //软件设置
                string number0 = Decode(1460);
                // The separator goes in at index 4 minus the decimal count, so 2 decimals put it
                // at index 2 and 1 decimal at index 3. A count above 4 gives a negative index and
                // Insert throws.
                VoltageSetText.Text = number0.Insert(4 - voltageDecimal, decimalSeparator);
                CurrentSetText.Text = number0.Insert(4 - currentDecimal, decimalSeparator);
                // readCount, both waveform point lists and the export rows all start over for the
                // next session.
                readCount = 1;
                pointsA.Clear();
                pointsV.Clear();
                excelDataList = new List<ExcelDataModelDPS>();

                //快捷操作
                quickLamp.Background = ChangeSignalLamp(Decode(1590));
                BrightSlider.Value = 0;
                inVoltage.Text = outVoltage.Text = number0.Insert(4 - voltageDecimal, decimalSeparator);
                outCurrent.Text = number0.Insert(4 - currentDecimal, decimalSeparator);
                outPower.Text = number0.Insert(4 - powerDecimal, decimalSeparator);
                NormalLamp.Background = ConstantVoltageLamp.Background = ConstantCurrentLamp.Background = ChangeSignalLamp(Decode(1590));
                OverVoltageLamp.Background = OverCurrentLamp.Background = OverTempLamp.Background = ChangeSignalLamp(Decode(1738));

                //开关控制
                Style itemStyle = new Style();
                itemStyle = FindResource(Decode(1658)) as Style;
                OpenButton.Style = itemStyle;
                OpenBorder.Background = ChangeSignalLamp(Decode(582));
                OpenBorder.IsEnabled = true;
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;

                //测试
                ChangeTestIsEnable(true);
                AutomaticStartBorder.Background = ChangeSignalLamp(Decode(582));
                TestEndBorder2.Background = TestEndBorder1.Background = CarryOnBorder.Background = ChangeSignalLamp(Decode(3292));
                TestSingleBorder.IsEnabled = AutomaticStartBorder.IsEnabled = TestEndBorder2.IsEnabled = TestEndBorder1.IsEnabled = CarryOnBorder.IsEnabled = true;

                //扫描
                CurrentScanningLamp.Background = VoltageScanningLamp.Background = ChangeSignalLamp(Decode(1590));
                shortcutArrayWindow.SureButton.IsEnabled = true;
                shortcutArrayWindow.WriteButtonBorder.IsEnabled = true;
                shortcutArrayWindow.WriteButtonBorder.Background = ChangeSignalLamp(Decode(582));

                //除了设置窗口外全部关闭
                if (serial.IsOpen)
                {
                    //停止
                    if (isOpen)
                    {
                        // This branch runs only when the port is open and the output is on. The
                        // button returns to its off style, then a frame with bytes 2-3 set to 0,9
                        // and value 0,0 is written. AnalysisWrite6Data reads that register as the
                        // output state. A 100 ms pause on the UI thread follows.
                        Style itemStyle1 = new Style();
                        itemStyle1 = FindResource(Decode(1658)) as Style;
                        OpenButton.Style = itemStyle1;
                        OpenBorder.Background = ChangeSignalLamp(Decode(582));
                        isOpen = false;
                        // SendPortData overwrites byte 0 with the slave address and passes the
                        // whole array, including the two trailing zero bytes, to GetRealCrcByte.
                        byte[] sendbyte0 = new byte[] { 1, 6, 0, 9, 0, 0, 0, 0 };
                        SendPortData(sendbyte0, false);
                        Thread.Sleep(100);   
                    }
                    //解锁
                    byte[] sendbyte1 = new byte[] { 1, 6, 0, 6, 0, 0, 0, 0 };
                    // This frame writes value 0 to the register at bytes 2-3 = 0,6, whether or not
                    // the output was on. If its echo arrives before the port closes,
                    // AnalysisWrite6Data acts on register 6 only when isFirstLock is set and the
                    // value is 1, which value 0 never matches.
                    SendPortData(sendbyte1, false);
                    Thread.Sleep(100);
                    // Every open window whose Title differs from this window's Title is hidden,
                    // not closed, so it can be shown again. A window sharing this title stays
                    // visible.
                    System.Windows.Window[] arr = Application.Current.Windows.Cast<System.Windows.Window>().ToArray();
                    for (int i = arr.Length - 1; i >= 0; i--)
                    {
                        if (arr[i].Title != Title)
                            arr[i].Hide();
                    }
                }

                //重置软件参数
                isOnline = false;
                isOpen = false;
                isVoltageText = isCurrentText = false;
                isVoltageMove = isCurrentMove = false;

                quickDataNum = 0;

                nextTestTime = nextNum = 0;

                isFirstManual = true;
                testCycles = 1;
                testReadCount = 0;
                testType = -1;

                // With isFirstSend cleared, a timeout tick that is still pending no longer reports
                // a failed first connection.
                isFirstSend = isFirstReceive = false;

                // CloseSerial runs after every closing frame above has been written.
                CloseSerial();
                ChangeAllWindow();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 关闭显示信息的窗口
        /// </summary>
        private void InfoWindowTimerTick(object sender, EventArgs e)
        {
            // One-shot handler. The timer stops and removes this handler from itself before hiding
            // informationWindow, so a timer reused for the next message does not run this handler
            // twice.
            try
            {
                DispatcherTimer timer = (DispatcherTimer)sender;
                timer.Stop();
                timer.Tick -= InfoWindowTimerTick;
                informationWindow.Hide();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 联机指令循环
        /// </summary>
        private void LoopPortTimer_Tick(object sender, EventArgs e)
        {
            // Runs on each loopPortTimer tick. While online and isSendLoop is set, it sends the
            // poll frame without arming the reply timeout. Once offline, it clears isSendLoop and
            // stops its own timer, so polling ends on the first tick after going offline.
            try
            {
                if (isOnline)
                {
                    if (isSendLoop)
                    {
                        // AnalysisRead3Data routes a 25-byte reply to this frame to
                        // AnalysisByteLoop. No timeout is armed, so a missed reply is only made up
                        // by the next tick.
                        byte[] sendbyte = new byte[] { 1, 3, 0, 0, 0, 10, 0, 0 };
                        SendPortData(sendbyte, false);
                    }
                }
                else
                {
                    isSendLoop = false;
                    loopPortTimer.Stop();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 发送串口命令
        /// </summary>
        /// <param name="sendbyte">发送字节</param>
        /// <returns></returns>
        public bool SendPortData(byte[] sendbyte, bool isOverTime)
        {
            // Sends one frame if the port is open. Byte 0 of the caller's array is overwritten
            // with addressByte, and the array returned by GetRealCrcByte is what gets written.
            // Each byte is logged in lowercase hex without zero padding, e.g. 0x06 as "6" and 0x1A
            // as "1a". With isOverTime set, receivePortTimer starts and its tick acts as the reply
            // timeout. The result is true unless something throws, so a closed port also returns
            // true with nothing written.
            bool isSend = false;
            try
            {
                if (serial.IsOpen)
                {
                    // The caller's array is changed in place, so a caller that reuses a frame
                    // array keeps the new address in byte 0.
                    sendbyte[0] = (byte)addressByte;
                    sendbyte = GetRealCrcByte(sendbyte);
                    serial.Write(sendbyte, 0, sendbyte.Length);
                    string str = "";
                    for (int i = 0; i < sendbyte.Length; i++)
                    {
                        str = str + Convert.ToString(sendbyte[i], 16) + Decode(10906);
                    }
                    Show(Decode(10912) + str + Decode(3414));
                    if (isOverTime)
                    {
                        receivePortTimer.Start();
                    }
                }
                isSend = true;
            }
            catch (Exception)
            {
                isSend = false;
            }
            return isSend;
        }

        /// <summary>
        /// 接收串口超时执行方法
        /// </summary>
        private void ReceivePortTimer_Tick(object sender, EventArgs e)
        {
            // Reply timeout; the timer is stopped first so it fires once per armed frame. If the
            // first read is still outstanding with no reply, OpenInfoWindow is called and the link
            // goes offline through OnlineCloseConfig. Otherwise, if the lock write got no echo,
            // the canvas is unlocked and polling starts anyway. lockText and ButtonLamp are left
            // unchanged in that case, unlike the echo path in AnalysisWrite6Data.
            try
            {
                receivePortTimer.Stop();
                // If isFirstSend is still set here, AnalysisRead3Data has not accepted a 13-byte
                // first reply, because that method clears the flag and stops this timer.
                if (isFirstSend)
                {
                    isFirstSend = false;
                    if (!isFirstReceive)
                    {
                        OpenInfoWindow(Decode(1900), Decode(10920));
                        OnlineCloseConfig();
                    }
                }
                else if (isFirstLock)
                {
                    isFirstLock = false;
                    AllCanvas.IsEnabled = true;
                    loopPortTimer.Start();
                    isSendLoop = true;
                }
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// 接收串口数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceivePortData(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread, not the UI thread, so it only filters events
            // and hands reading and parsing to the dispatcher. Eof events and calls with nothing
            // buffered return early.
            if (e.EventType != SerialData.Chars)
            { return; }
            if (serial.BytesToRead <= 0)
            { return; }
            try
            {
                // BeginInvoke queues AnalysisReceiveData at Send priority and returns at once. The
                // bytes are read later on the UI thread, so a later queued call may find the
                // buffer already drained by an earlier one.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new OnlineConfigDelegate(AnalysisReceiveData));
            }
            catch (Exception)
            { }
        }

        //解析串口数据
        private void AnalysisReceiveData()
        {
            // Reading and parsing both run on the UI thread, in the order the dispatcher runs the
            // queued calls.
            byte[] receiveByte = ReadSerialReceive();
            AnalysisData(receiveByte);
        }

        /// <summary>
        /// 读取串口返回的数据
        /// </summary>
        /// <returns></returns>
        private byte[] ReadSerialReceive()
        {
            // Reads every byte buffered at the moment of the call, with no framing. A reply that
            // arrives in pieces comes back as separate arrays, and the handlers' exact length
            // checks ignore pieces that match no expected size. With nothing buffered, or on an
            // exception, a zero-filled 64-byte array is returned. That array is longer than 5
            // bytes, so it still reaches the CRC check in AnalysisData.
            byte[] connbyte = new byte[64];
            try
            {
                if (serial.BytesToRead == 0)
                { return connbyte; }
                // len is taken once, so bytes that arrive during Read stay buffered for the next
                // event.
                int len = serial.BytesToRead;
                byte[] readbyte = new byte[len];
                serial.Read(readbyte, 0, len);
                string str = "";
                for (int i = 0; i < readbyte.Length; i++)
                {
                    str = str + Convert.ToString(readbyte[i], 16) + Decode(10906);
                }
                Show(Decode(10946) + str + Decode(3414));
                return readbyte;
            }
            catch (Exception)
            { }
            return connbyte;
        }

        /// <summary>
        /// 解析串口返回的数据
        /// </summary>
        /// <param name="receiveByte"></param>
        private void AnalysisData(byte[] receiveByte)
        {
            // Accepts a reply only if it is longer than 5 bytes and passes JudgeReceiveCrc. Byte 1
            // is then compared, as decimal text, with three decoded codes, and the matching
            // handler is queued at Send priority with the whole array. A reply whose byte 1
            // matches none of them is ignored.
            try
            {
                if (receiveByte.Length > 5)
                {
                    //判断功能码
                    string function = receiveByte[1].ToString();
                    //校验位
                    bool isCrc = JudgeReceiveCrc(receiveByte);
                    if (isCrc)
                    {
                        if (function == Decode(3900))
                        {
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new ByteEventDelegate(AnalysisRead3Data), receiveByte);
                        }
                        else if (function == Decode(3906))
                        {
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new ByteEventDelegate(AnalysisWrite6Data), receiveByte);
                        }
                        else if (function == Decode(3912))
                        {
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new ByteEventDelegate(AnalysisWrite16Data), receiveByte);
                        }
                    }
                    else
                    { return; }
                }
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// 第一次联机 解析03命令
        /// </summary>
        /// <param name="receiveByte"></param>
        private void AnalysisRead3Data(byte[] receiveByte)
        {
            // A 13-byte reply while isFirstSend is set is taken as the first-connection reply.
            // Otherwise the length alone picks the handler: 25 bytes go to AnalysisByteLoop, 21
            // bytes to PutInDataSet, and any other length is ignored.
            try
            {
                //判断是否第一次联机
                if (receiveByte.Length == 13 && isFirstSend)
                {
                    // The flags are flipped and the timeout stopped before anything else, so a
                    // later timeout tick finds isFirstSend cleared and does not take the link
                    // offline.
                    isFirstReceive = true;
                    isFirstSend = false;
                    receivePortTimer.Stop();
                    // Bytes 7-8 form a big-endian 16-bit number whose decimal text is looked up as
                    // headerData. For example, 0x17,0x70 gives 6000 and matches a model whose
                    // headerData is "6000". With no match, the else branch takes the link offline.
                    string headData = (receiveByte[7] << 8 | receiveByte[8]).ToString();
                    currentProductModel = productModelLists.Find(a => a.headerData == headData);
                    if (currentProductModel != null)
                    {
                        // Bytes 9-10 are divided by 10.0 before formatting, e.g. 0x00,0x0F gives
                        // 15 and then 1.5. The formatted text has one decoded substring replaced
                        // and gets a prefix, and the result is stored for FirmVersionNumberText.
                        firmVersionNum = Decode(3834) + ((receiveByte[9] << 8 | receiveByte[10]) / 10.0).ToString(Decode(10954)).Replace(Decode(1440), Decode(1332));
                        currentDecimal = currentProductModel.currentDecimal;
                        voltageDecimal = currentProductModel.voltageDecimal;
                        powerDecimal = currentProductModel.powerDecimal;
                        // The model's maxima go into both the working fields and the 0-suffixed
                        // copies; only the 0-suffixed minima are set here.
                        maxCurrentValue = maxCurrentValue0 = currentProductModel.maxCurrentValue;
                        maxVoltageValue = maxVoltageValue0 = currentProductModel.maxVoltageValue;
                        minCurrentValue0 = currentProductModel.minCurrentValue;
                        minVoltageValue0 = currentProductModel.minVoltageValue;
                        // HaveProductModelEvent runs after the decimal counts and limits above are
                        // set, so anything it formats uses the connected model's values.
                        HaveProductModelEvent();

                        // Bytes 5-6 are applied to BrightSlider after HaveProductModelEvent
                        // returns. Bytes 3-4 give the output state: 1 marks it on and 0 marks it
                        // off. Any other value leaves isOpen and the button as they were.
                        int voltCurrValue = receiveByte[5] << 8 | receiveByte[6];
                        BrightSlider.Value = voltCurrValue;
                        int openValue = receiveByte[3] << 8 | receiveByte[4];
                        Style itemStyle = new Style();
                        if (openValue == 1)
                        {
                            isOpen = true;
                            OpenBorder.Background = ChangeSignalLamp(Decode(1510));
                            itemStyle = FindResource(Decode(3926)) as Style;
                            OpenButton.Style = itemStyle;
                        }
                        else if (openValue == 0)
                        {
                            itemStyle = FindResource(Decode(1658)) as Style;
                            OpenButton.Style = itemStyle;
                            OpenBorder.Background = ChangeSignalLamp(Decode(582));
                            isOpen = false;
                        }
                        // isFirstLock is set before sending, so both the echo handler and the
                        // timeout see it. The frame writes 1 to the register at bytes 2-3 = 0,6.
                        // Sending with isOverTime arms receivePortTimer, whose tick unlocks the
                        // window even if no echo arrives.
                        isFirstLock = true;
                        byte[] sendbyte = new byte[] { 1, 6, 0, 6, 0, 1, 0, 0 };
                        SendPortData(sendbyte, true);
                    }
                    else
                    {
                        // OnlineCloseConfig is called before OpenInfoWindow.
                        OnlineCloseConfig();
                        OpenInfoWindow(Decode(1142), Decode(3848));
                    }
                }
                else
                {
                    if (receiveByte.Length == 25)//循环指令
                    {
                        AnalysisByteLoop(receiveByte);
                    }
                    else if (receiveByte.Length == 21)//扫描指令
                    {
                        PutInDataSet(receiveByte);
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 有对应产品型号时触发的事件
        /// </summary>
        private void SetHaveProductModelEvent()
        {
            // Refreshes the display for the connected model: name and firmware text, zeroed
            // readings and set points in the model's decimal counts, DrawScale from 0 to the
            // model's maxima, and the limit boxes. Every testDataList row is passed through
            // GetJudgeValue with the model's bounds. It reads currentProductModel and
            // firmVersionNum, so it needs AnalysisRead3Data to have set them. With no model,
            // currentProductModel.name throws and the empty catch skips the rest.
            try
            {
                NotOnlineText.Content = FindResource(Decode(10780)).ToString();
                NotOnlineLamp.Background = ChangeSignalLamp(Decode(616));
                string num0 = Decode(1460);
                ProductNameText.Text = currentProductModel.name;
                FirmVersionNumberText.Text = firmVersionNum;
                VoltageSetText.Text = num0.Insert(4 - voltageDecimal, decimalSeparator);
                CurrentSetText.Text = num0.Insert(4 - currentDecimal, decimalSeparator);
                VoltmeterAngle.Angle = CurrenterAngle.Angle = 40;
                BrightSlider.Value = 0;
                inVoltage.Text = outVoltage.Text = num0.Insert(4 - voltageDecimal, decimalSeparator);
                outCurrent.Text = num0.Insert(4 - currentDecimal, decimalSeparator);
                // outPower is built from one decoded piece on each side of the separator, not by
                // Insert with powerDecimal like the other readings.
                outPower.Text = Decode(1482) + decimalSeparator + Decode(1482);
                DrawScale(0, maxVoltageValue0, 0, maxCurrentValue0);

                //电压电流范围限制
                CurrentMaxText.Text = GetJudgeValue(maxCurrentValue0.ToString(), maxCurrentValue0, minCurrentValue, currentDecimal, 4);
                VoltageMaxText.Text = GetJudgeValue(maxVoltageValue0.ToString(), maxVoltageValue0, minVoltageValue, voltageDecimal, 4);
                VScanStartVoltageText.Text = num0.Insert(4 - voltageDecimal, decimalSeparator);
                VScanStopVoltageText.Text = num0.Insert(4 - voltageDecimal, decimalSeparator);
                VScanProgressVoltageText.Text = num0.Insert(4 - voltageDecimal, decimalSeparator);
                VScanOutCurrentText.Text = num0.Insert(4 - currentDecimal, decimalSeparator);
                CScanOutVoltageText.Text = num0.Insert(4 - voltageDecimal, decimalSeparator);
                CScanStartCurrentText.Text = num0.Insert(4 - currentDecimal, decimalSeparator);
                CScanStopCurrentText.Text = num0.Insert(4 - currentDecimal, decimalSeparator);
                CScanProgressCurrentText.Text = num0.Insert(4 - currentDecimal, decimalSeparator);



                // Voltage and current of each row are rewritten in place; Items.Refresh then
                // redraws the grid from the rewritten rows.
                for (int i = 0; i < testDataList.Count; i++)
                {
                    testDataList[i].Voltage = GetJudgeValue(testDataList[i].Voltage, maxVoltageValue0, minVoltageValue0, voltageDecimal, 4);
                    testDataList[i].Current = GetJudgeValue(testDataList[i].Current, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
                }
                TestDataGrid.Items.Refresh();
                TestDataGrid.SelectedIndex = 0;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 解析06写入数值
        /// </summary>
        /// <param name="receiveByte"></param>
        private void AnalysisWrite6Data(byte[] receiveByte)
        {
            // Handles 8-byte replies routed here, reading bytes 2-3 as a register number and bytes
            // 4-5 as its value. Register 6 is acted on only during the first lock with value 1.
            // Registers 35, 73, 79 and 9 each restore part of the UI, and other registers are
            // ignored.
            try
            {
                if (receiveByte.Length == 8)
                {
                    Style itemStyle = new Style();
                    if ((receiveByte[2] << 8 | receiveByte[3]) == 6)
                    {
                        if (isFirstLock)
                        {
                            // A matching echo completes the connection: the timeout stops, the
                            // canvas unlocks, the lock text and lamp update, and polling starts. A
                            // tick that comes later finds isFirstLock cleared and does nothing.
                            if ((receiveByte[4] << 8 | receiveByte[5]) == 1)
                            {
                                isFirstLock = false;
                                receivePortTimer.Stop();
                                AllCanvas.IsEnabled = true;
                                lockText.Content = FindResource(Decode(3764)).ToString();
                                ButtonLamp.Background = ChangeSignalLamp(Decode(616));
                                loopPortTimer.Start();
                                isSendLoop = true;
                            }
                        }
                    }
                    else
                    {
                        if ((receiveByte[2] << 8 | receiveByte[3]) == 35)
                        {
                            // Register 35 hides the shortcut window, restarts loopPortTimer and
                            // sets isSendLoop, so polling resumes once this write is confirmed.
                            shortcutArrayWindow.Hide();
                            loopPortTimer.Start();
                            isSendLoop = true;
                            quickLamp.Background = ChangeSignalLamp(Decode(1590));
                        }
                        else if ((receiveByte[2] << 8 | receiveByte[3]) == 73)
                        {
                            // Registers 73 and 79 mirror each other for the two scans. Scan
                            // controls are re-enabled, that scan's stop button is disabled and
                            // greyed, and the other scan's run button and both scan canvases are
                            // restored.
                            ChangeScanIsEnable(true);
                            VoltageScanningLamp.Background = ChangeSignalLamp(Decode(1590));
                            VoltageScanStopBorder.IsEnabled = false;
                            VoltageScanStopBorder.Background = ChangeSignalLamp(Decode(3292));
                            ElectricCurrentRunBorder.Background = ChangeSignalLamp(Decode(1646));
                            VoltageScanCanvas.IsEnabled = CurrentScanCanvas.IsEnabled = true;
                            VoltageScanBorder.BorderBrush = ChangeSignalLamp(Decode(582));
                        }
                        else if ((receiveByte[2] << 8 | receiveByte[3]) == 79)
                        {
                            ChangeScanIsEnable(true);
                            CurrentScanningLamp.Background = ChangeSignalLamp(Decode(1590));
                            ElectricCurrentStopBorder.IsEnabled = false;
                            ElectricCurrentStopBorder.Background = ChangeSignalLamp(Decode(3292));
                            VoltageScanRunBorder.Background = ChangeSignalLamp(Decode(1646));
                            VoltageScanCanvas.IsEnabled = CurrentScanCanvas.IsEnabled = true;
                            CurrentScanBorder.BorderBrush = ChangeSignalLamp(Decode(582));
                        }
                        else if ((receiveByte[2] << 8 | receiveByte[3]) == 9)
                        {
                            // Register 9 carries the output state. Value 0 turns it off. Any
                            // non-zero value turns it on and then resumes at most one pending job,
                            // checked in this order: scanType 1, scanType 2, testType 1, 2, 3. A
                            // set scanType therefore wins over any testType.
                            if ((receiveByte[4] << 8 | receiveByte[5]) == 0)
                            {
                                isOpen = false;
                                OpenBorder.Background = ChangeSignalLamp(Decode(582));
                                itemStyle = FindResource(Decode(1658)) as Style;
                                OpenButton.Style = itemStyle;
                            }
                            else
                            {
                                isOpen = true;
                                OpenBorder.Background = ChangeSignalLamp(Decode(1510));
                                itemStyle = FindResource(Decode(3926)) as Style;
                                OpenButton.Style = itemStyle;
                                if (scanType == 1)
                                {
                                    FirstVoltageScanOperation();
                                }
                                else if (scanType == 2)
                                {
                                    FirstCurrentScanOperation();
                                }
                                else if (testType == 1)
                                {
                                    TestFirstSendAutomatic();
                                }
                                else if (testType == 2)
                                {
                                    TestFirstSendManual();
                                }
                                else if (testType == 3)
                                {
                                    CarryOnTest();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 解析10写入数值
        /// </summary>
        /// <param name="receiveByte"></param>
        private void AnalysisWrite16Data(byte[] receiveByte)
        {
            // Handles 8-byte replies routed here. When the number in bytes 2-3 lies between 80 and
            // 224 inclusive, the shortcut window's W-suffixed write boxes are copied into its
            // display boxes and its write controls are re-enabled. The shown values therefore
            // change only after the device replies; other numbers are ignored.
            try
            {
                if (receiveByte.Length == 8)
                {
                    // For example, 0x00,0x50 gives 80 and 0x00,0xE0 gives 224, and both are
                    // accepted; 0x00,0xE1 gives 225 and is ignored.
                    if ((receiveByte[2] << 8 | receiveByte[3]) >= 80 && (receiveByte[2] << 8 | receiveByte[3]) <= 224)
                    {
                        shortcutArrayWindow.VSETDataText.Text = shortcutArrayWindow.VSETDataTextW.Text;
                        shortcutArrayWindow.ISETDataText.Text = shortcutArrayWindow.ISETDataTextW.Text;
                        shortcutArrayWindow.SOVPDataText.Text = shortcutArrayWindow.SOVPDataTextW.Text;
                        shortcutArrayWindow.SOCPDataText.Text = shortcutArrayWindow.SOCPDataTextW.Text;
                        shortcutArrayWindow.SOPPDataText.Text = shortcutArrayWindow.SOPPDataTextW.Text;
                        shortcutArrayWindow.BLEDDataText.Text = shortcutArrayWindow.BLEDDataTextW.Text;
                        shortcutArrayWindow.MPREDataText.Text = shortcutArrayWindow.MPREDataTextW.Text;
                        shortcutArrayWindow.SINTDataText.Text = shortcutArrayWindow.SINTDataTextW.Text;
                        shortcutArrayWindow.SureButton.IsEnabled = true;
                        shortcutArrayWindow.WriteButtonBorder.IsEnabled = true;
                        shortcutArrayWindow.WriteButtonBorder.Background = ChangeSignalLamp(Decode(582));
                    }
                }
            }
            catch (Exception)
            { }
        }

        //解析联机循环沟通数据
        private void AnalysisByteLoop(byte[] receiveByte)
        {
            // Decodes one 25-byte loop reply: it stores the raw bytes when sampling is checked,
            // shows the readings and status lamps, and syncs the test fields from the reported
            // mode. It extends the waveform unless isProgress is set, then queues ChangeLoopUi
            // with the same bytes. The lambda is queued at normal priority, so an exception inside
            // it is not caught by this try block.
            try
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    //采样点
                    if (AcquisitionCheckBox.IsChecked == true)
                    {
                        // Each reply is copied byte by byte into its own queue, and that queue is
                        // appended to dataQueues, so each entry holds one whole reply.
                        ConcurrentQueue<byte> queue = new ConcurrentQueue<byte>();
                        for (int i = 0; i < receiveByte.Length; i++)
                        {
                            queue.Enqueue(receiveByte[i]);
                        }
                        dataQueues.Enqueue(queue);
                    }


                    //输入输出
                    inVoltage.Text = poutVoltage = (receiveByte[5] << 24 | receiveByte[6] << 16 | receiveByte[3] << 8 | receiveByte[4]).ToString(Decode(3528)).Insert(8 - voltageDecimal, decimalSeparator);
                    // Output voltage, current and power are big-endian 16-bit values from bytes
                    // 7-8, 9-10 and 11-12. pOutCurrent keeps the current text for the waveform.
                    outVoltage.Text = (receiveByte[7] << 8 | receiveByte[8]).ToString(Decode(3528)).Insert(8 - voltageDecimal, decimalSeparator);
                    outCurrent.Text = pOutCurrent = (receiveByte[9] << 8 | receiveByte[10]).ToString(Decode(3528)).Insert(8 - currentDecimal, decimalSeparator);
                    outPower.Text = (receiveByte[11] << 8 | receiveByte[12]).ToString(Decode(3528)).Insert(8 - powerDecimal, decimalSeparator);
                    // Byte 13 is written as eight binary digits with the most significant bit at
                    // index 0, so index 7 is bit 0. Bit 0 drives ConstantVoltageLamp, bit 1
                    // NormalLamp, bit 2 ConstantCurrentLamp, bit 4 OverTempLamp, bit 5
                    // OverCurrentLamp and bit 6 OverVoltageLamp; bits 3 and 7 are not read. For
                    // 0x05 the text is "00000101". Each digit is compared with the same decoded
                    // character to pick the brush.
                    string state = Convert.ToString(receiveByte[13], 2).PadLeft(8, '0');
                    NormalLamp.Background = state.Substring(6, 1) == Decode(1550) ? MyBrush(Decode(648)) : ChangeSignalLamp(Decode(988));
                    ConstantVoltageLamp.Background = state.Substring(7, 1) == Decode(1550) ? MyBrush(Decode(660)) : ChangeSignalLamp(Decode(988));
                    ConstantCurrentLamp.Background = state.Substring(5, 1) == Decode(1550) ? MyBrush(Decode(684)) : ChangeSignalLamp(Decode(988));
                    OverVoltageLamp.Background = state.Substring(1, 1) == Decode(1550) ? MyBrush(Decode(692)) : ChangeSignalLamp(Decode(1784));
                    OverCurrentLamp.Background = state.Substring(2, 1) == Decode(1550) ? MyBrush(Decode(696)) : ChangeSignalLamp(Decode(1784));
                    OverTempLamp.Background = state.Substring(3, 1) == Decode(1550) ? MyBrush(Decode(700)) : ChangeSignalLamp(Decode(1784));



                    // Bytes 14-15 give the mode number. Each numbered case copies that mode's page
                    // settings into the test confirmation fields, and all except case 8 disable
                    // the test controls. Case 8 only swaps two labels and leaves the controls as
                    // they are.
                    switch ((receiveByte[14] << 8 | receiveByte[15]))
                    {
                        case 1:
                            #region 缓降
                            TestConfirmVoltageDownText.Text = RateVoltageDownText.Text;
                            TestConfirmCurrentDownText.Text = RateCurrentDownText.Text;
                            TestConfirmVDowmTimeText.Text = TimeVoltageDownText.Text;
                            TestConfirmIDownTimeText.Text = TimeCurrentDownText.Text;
                            ChangeTestIsEnable(false);
                            #endregion
                            break;
                        case 2:
                            #region 定频
                            ChangeTestIsEnable(false);
                            TestConfirmVoltageSourceText.Text = ConstantFrequencyText.Text;
                            #endregion
                            break;
                        case 3:
                            #region 定压
                            ChangeTestIsEnable(false);
                            TestConfirmIPresetText.Text = ConstantPressureText.Text;
                            #endregion
                            break;
                        case 4:
                            #region 定阻
                            TestConfirmVsourceStopText.Text = ConstantResistanceVText.Text;
                            TestConfirmIsourceStopText.Text = ConstantResistanceIText.Text;
                            ChangeTestIsEnable(false);
                            #endregion
                            break;
                        case 5:
                            #region 电压扫描
                            TestVoltageScanStartText.Text = VScanStartVoltageText.Text;
                            TestVoltageScanStopText.Text = VScanStopVoltageText.Text;
                            TestVoltageScanProgressText.Text = VScanProgressVoltageText.Text;
                            TestVScanMaxCurrentText.Text = VScanOutCurrentText.Text;
                            TestVScanTimeText.Text = VScanTimeText.Text;
                            ChangeTestIsEnable(false);
                            #endregion
                            break;
                        case 6:
                            #region 电流扫描
                            TestCurrentScanDefaultVoltageText.Text = CScanOutVoltageText.Text;
                            TestCurrentScanStartText.Text = CScanStartCurrentText.Text;
                            TestCurrentScanStopText.Text = CScanStopCurrentText.Text;
                            TestCScanStopTimeText.Text = CScanProgressCurrentText.Text;
                            TestCScanTimeText.Text = CScanTimeText.Text;
                            ChangeTestIsEnable(false);
                            #endregion
                            break;
                        case 7:
                            #region 定功率（自动端）
                            TestAutoConstantPowerPVText.Text = ConstantPVPowerText.Text;
                            TestAutoConstantPowerRateText.Text = ConstantPVRateText.Text;
                            ChangeTestIsEnable(false);
                            #endregion
                            break;
                        case 8:
                            #region 文字转换
                            TestConstantPowerLabelText.Text = FindResource(Decode(3578)).ToString();
                            TestConstantPowerRateLabelText.Text = FindResource(Decode(4116)).ToString();
                            #endregion
                            break;
                        case 9:
                            #region 定功率（手动端）
                            TestManualConstantPowerPVText.Text = ConstantPVPowerText.Text;
                            TestManualConstantPowerRateText.Text = ConstantPVRateText.Text;
                            ChangeTestIsEnable(false);
                            #endregion
                            break;
                        // Any other mode value means no test or scan is active, so test and scan
                        // controls are re-enabled; while online with the output on, the set points
                        // from bytes 17-20 are shown unless the user is editing them. The 10-register
                        // reply holds no limits (bytes 21-22 are the output state, 23-24 the CRC), so
                        // the limit boxes show the limits in force.
                        default:
                            ChangeTestIsEnable(true);
                            ChangeScanIsEnable(true);
                            if (isOnline && isOpen)
                            {
                                if (!isChangeVoltageCurrent)
                                {
                                    VoltageSetText.Text = RemoveZero((receiveByte[17] << 8 | receiveByte[18]).ToString(Decode(3528)));
                                    CurrentSetText.Text = RemoveZero((receiveByte[19] << 8 | receiveByte[20]).ToString(Decode(3528)));
                                    VoltageMaxText.Text = MaximumVoltageText.Text = GetJudgeValue(maxVoltageValue.ToString(), maxVoltageValue0, minVoltageValue, voltageDecimal, 4);
                                    CurrentMaxText.Text = MaximumCurrentText.Text = GetJudgeValue(maxCurrentValue.ToString(), maxCurrentValue0, minCurrentValue, currentDecimal, 4);
                                }
                            }
                            else
                            {
                                ChangeTestIsEnable(false);
                                ChangeScanIsEnable(false);
                            }
                            break;
                    }


                    // The waveform is extended only while isProgress is clear.
                    if (!isProgress)
                    {
                        //波形图
                        int differ;
                        // Once a list holds more than 350 points, every point moves one unit left
                        // on X, scrolling the plot; the list itself is never shortened.
                        if (pointsA.Count > 350)
                        {
                            pointsA[0] = new Point(0, pointsA[0].Y);
                            for (int k = 0; k < pointsA.Count; k++) pointsA[k] = new Point(pointsA[k].X - 1, pointsA[k].Y);
                        }
                        if (pointsV.Count > 350)
                        {
                            pointsV[0] = new Point(0, pointsV[0].Y);
                            for (int k = 0; k < pointsV.Count; k++) pointsV[k] = new Point(pointsV[k].X - 1, pointsV[k].Y);
                        }
                        // differ widens the fill range when the reading changes. It is 1 when the
                        // previous current equals the new one, 20 when the previous was at most
                        // 2.55, and 10 above that. The current is parsed from the first four
                        // characters of pOutCurrent, using the current culture.
                        differ = pCurrentValue == Convert.ToDouble(pOutCurrent.Substring(0, 4)) ? 1 : (pCurrentValue <= 2.55 ? 20 : 10);
                        // If the previous value is larger, i runs from its whole units times 10 up
                        // to (new whole units + 1) times 10. Otherwise i runs from 0 up to the
                        // previous whole units times 10 plus differ. For previous 1.2 and new 1.8,
                        // differ is 20 and i runs 0 to 29. For previous 1.8 and new 1.2, i runs 10
                        // to 19.
                        for (int i = pCurrentValue > Convert.ToDouble(pOutCurrent.Substring(0, 4)) ? (int)pCurrentValue * 10 : 0; i < (pCurrentValue > Convert.ToDouble(pOutCurrent.Substring(0, 4)) ? (1 + (int)Convert.ToDouble(pOutCurrent.Substring(0, 4))) * 10 : (int)pCurrentValue * 10 + differ); i++)
                        {
                            // Each candidate X is Count + 0.1·i. It is skipped unless, rounded, it
                            // lies at least 4 units past the point whose X is nearest Count + 1;
                            // on an empty list FirstOrDefault yields (0,0). Every added point has
                            // the new reading as its Y.
                            var closestPoint = pointsA.OrderBy(p =>
                            {
                                var dx = p.X - pointsA.Count - 1;
                                return dx * dx;
                            }).FirstOrDefault();
                            if (Convert.ToInt32(pointsA.Count - 1 + 0.1 * i + 1) - closestPoint.X < 4)
                            {
                                continue;
                            }
                            pointsA.Add(new Point(pointsA.Count - 1 + 0.1 * i + 1, Convert.ToDouble(pOutCurrent.Substring(0, 4))));
                            pCurrentValue = i * 0.1;
                        }
                        // After the loop, the stored previous value becomes the new reading, so
                        // the step values written inside the loop do not carry over to the next
                        // reply.
                        pCurrentValue = Convert.ToDouble(pOutCurrent.Substring(0, 4));

                        // The voltage trace repeats these steps using the first five characters of
                        // poutVoltage and a 25.5 threshold. For previous 12.0 and new 12.0, differ
                        // is 1 and i runs 0 to 120.
                        differ = pVoltageValue == Convert.ToDouble(poutVoltage.Substring(0, 5)) ? 1 : (pVoltageValue <= 25.5 ? 20 : 10);
                        for (int i = pVoltageValue > Convert.ToDouble(poutVoltage.Substring(0, 5)) ? (int)pVoltageValue * 10 : 0; i < (pVoltageValue > Convert.ToDouble(poutVoltage.Substring(0, 5)) ? (1 + (int)Convert.ToDouble(poutVoltage.Substring(0, 5))) * 10 : (int)pVoltageValue * 10 + differ); i++)
                        {
                            var closestPoint = pointsV.OrderBy(p =>
                            {
                                var dx = p.X - pointsV.Count - 1;
                                return dx * dx;
                            }).FirstOrDefault();
                            if (Convert.ToInt32(pointsV.Count - 1 + 0.1 * i + 1) - closestPoint.X < 4)
                            {
                                continue;
                            }
                            pointsV.Add(new Point(pointsV.Count - 1 + 0.1 * i + 1, Convert.ToDouble(poutVoltage.Substring(0, 5))));
                            pVoltageValue = i * 0.1;
                        }
                        pVoltageValue = Convert.ToDouble(poutVoltage.Substring(0, 5));
                    }
                    // This runs last, after this reply's readings and lamps are set, and queues
                    // ChangeLoopUi with the same array.
                    ChangeLoopUiDelegate(receiveByte);
                }));
            }
            catch (Exception)
            { }
        }

        //刷新循环数据界面
        private void ChangeLoopUiDelegate(byte[] receiveByte)
        {
            // Queues ChangeLoopUi at Send priority with the reply bytes and returns without
            // waiting, so ChangeLoopUi runs after the current dispatcher work item finishes.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new ByteEventDelegate(ChangeLoopUi), receiveByte);
        }
    }
}
