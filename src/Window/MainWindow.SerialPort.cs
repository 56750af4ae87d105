/*
 * Handles the main window's serial link: opening and closing the port, resetting the window when
 * the device goes offline or is restored, keeping three port lists in step with the ports the
 * system reports, and filling the Start and About popups from resources. OpenSerial picks the
 * DataReceived handler from isMultipleFunction, and its error path hands off to the same offline
 * resets that the port-watch timer uses. State is shared through fields such as serial, isOnline,
 * isMultipleOnline and mainWindowDPS.serial. In SetOnlineCloseConfig the output-off frame must go
 * out before CloseSerial runs, because the check depends on serial.IsOpen.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.Serialization;
using NPOI.SS.Formula.Functions;
using BravoNia.Model;

namespace BravoNia.Window
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {

        #region 业务逻辑

        #region 串口相关

        /// <summary>
        /// Puts the window back into its disconnected state. It re-enables the connection controls
        /// and resets the lamps. If a link is still up while productMode is 1 and the output is on,
        /// it sends the output-off frame first. It then closes the port and clears all device,
        /// upgrade, Wi-Fi and automated-test state. Any exception is swallowed, so a failure
        /// partway through leaves every later field as it was.
        /// </summary>
        private void SetOnlineCloseConfig()
        {
            try
            {
                AllCanvas.IsEnabled = true;
                USBSelect.IsEnabled = true;
                WifiSelect.IsEnabled = true;
                // Stopping loopPortTimer and clearing isSendLoop at the start keeps that timer's
                // ticks from running during the teardown below.
                loopPortTimer.Stop();

                isSendLoop = false;
                isOnline = false;
                portNamesCombobox.IsEnabled = true;
                baudRateCombobox.IsEnabled = true;
                SlaveAddress.IsEnabled = true;
                SlaveAddressAdd.IsEnabled = true;
                SlaveAddressReduce.IsEnabled = true;
                // Connection label, lamp and button text go back to their offline look, using
                // localized resource strings.
                lockText.Content = FindResource("OnlineDisconnect").ToString();
                ButtonLamp.Background = ChangeSignalLamp("Red");
                OnlineBorder.Background = ChangeSignalLamp("#C3C3C3");
                OnlineButton.Content = FindResource("ButtonOnline").ToString();
                BasicCanvas.IsEnabled = true;
                OutMsgCanvas.IsEnabled = true;
                SeniorButton.IsEnabled = true;
                BasicButton.IsEnabled = true;
                SeniorCanvas.IsEnabled = true;
                // The Wi-Fi name and password boxes become editable again, so new credentials can
                // be typed before the next connect.
                wifiNetWorkWindow.WifiNameText.IsReadOnly = false;
                wifiNetWorkWindow.WifiPasswordText.IsReadOnly = false;
                WifiwifiConnectButton.IsEnabled = true;
                WifiSlaveAddress.IsEnabled = true;
                WifiSlaveAddressAdd.IsEnabled = true;
                WifiSlaveAddressReduce.IsEnabled = true;
                WifiConnectBorder.Background = ChangeSignalLamp("#C3C3C3");
                WifiLockText.Content = FindResource("OnlineDisconnect").ToString();
                WifiButtonLamp.Background = ChangeSignalLamp("Red");
                WifiConnectButton.Content = FindResource("Connect_Button").ToString();
                // Clearing isFirstWifiReceive means the next Wi-Fi session is treated as starting
                // over.
                isFirstWifiReceive = false;

                // The firmware and logo upgrade windows get their buttons re-enabled with the
                // #333333 background, so an upgrade can be started again after reconnecting.
                firmWareWindow.NowBorder.Background = ChangeSignalLamp("#333333");
                firmWareWindow.NowBorder.IsEnabled = true;
                firmWareWindow.NextBorder.Background = ChangeSignalLamp("#333333");
                firmWareWindow.NextBorder.IsEnabled = true;

                logoUpgradeWindow.SelectFileBorder.Background = ChangeSignalLamp("#333333");
                logoUpgradeWindow.SelectFileBorder.IsEnabled = true;
                logoUpgradeWindow.StartButtonBorder.Background = ChangeSignalLamp("#333333");
                logoUpgradeWindow.StartButtonBorder.IsEnabled = true;
                logoUpgradeWindow.ExitButtonBorder.Background = ChangeSignalLamp("#333333");
                logoUpgradeWindow.ExitButtonBorder.IsEnabled = true;
                logoUpgradeWindow.ImageProcessingButtonBorder.Background = ChangeSignalLamp("#333333");
                logoUpgradeWindow.ImageProcessingButtonBorder.IsEnabled = true;

                // The shortcut array window's confirm and write controls are re-enabled, with the
                // write border set to #C3C3C3.
                shortcutArrayWindow.SureButton.IsEnabled = true;
                shortcutArrayWindow.WriteButtonBorder.IsEnabled = true;
                shortcutArrayWindow.WriteButtonBorder.Background = ChangeSignalLamp("#C3C3C3");
                // This test reads serial.IsOpen before CloseSerial runs further down, so it must
                // stay above that call. Otherwise the output-off frame could never be sent over
                // the serial link.
                if (serial.IsOpen || isWifiOnline)
                {
                    //新的方式，强制开关关机
                    if (productMode == 1)
                    {
                        // Only when isOpen records the output as on: the button switches to the
                        // OpenButtonOff style, isOpen is cleared, and the frame held in
                        // outputOffByte is sent.
                        if (isOpen)
                        {
                            Style openStyle = new Style();
                            openStyle = (Style)FindResource("OpenButtonOff");
                            OpenButton.Style = openStyle;
                            OpenBorder.Background = ChangeSignalLamp("#C3C3C3");
                            isOpen = false;
                            byte[] outputOffByte = new byte[] { 0x01, 0x06, 0x00, 0x12, 0x00, 0x00, 0x00, 0x00 };
                            SendPortData(outputOffByte, false, true);
                            // Blocks the calling thread for 100 ms, giving the frame time to leave
                            // before CloseSerial discards the output buffer and closes the port.
                            Thread.Sleep(100);
                        }
                    }
                }
                // isCloseingSerial is true only while the port and timers are being shut down, and
                // is cleared a few lines later.
                isCloseingSerial = true;
                this.CloseSerial();
                CloseTimer();
                isFirmUpgrade = false;
                isLogoUpgrade = false;
                // Both gauge needles return to 40, the same rest angle that SetRestoreAllConfig
                // uses.
                CurrenterAngle.Angle = 40;
                VoltmeterAngle.Angle = 40;
                isCloseingSerial = false;
                isMainBig = false;
                isFirstBootSend = true;
                isFirstAppSend = false;
                productMode = 0;
                LatestFirmVersionModel = new LatestFirmVersionModel();
                logoUpFileName = "";
                isStartFirmUp = false;
                firmUpSendCount = 0;
                isStartLogoUp = false;
                logoUpSendCount = 0;
                isOnline = false;
                isQueryLuminance = false;
                portName = "";
                // The slave address goes back to 10, parsed from a string.
                addressByte = Int32.Parse("10");
                productModelNumber = "";
                serialNumber = "--------";
                firmVersionNum = "-.-";
                isVoltageText = false;
                isCurrentText = false;
                isCheckPort = false;
                occupyPortId = "0.0.0.0:0";
                ProductNameText.Text = "-----";
                SerialNumberText.Text = "--------";
                FirmVersionNumberText.Text = "-----";
                PatternInfo("");
                SetWifiInfoTextDelegate("");
                // The Wi-Fi info text is first set to an empty string, then to the localized
                // no_Connect_Message.
                SetWifiInfoTextDelegate(FindResource("no_Connect_Message").ToString());
                BrightSlider.Value = 00;
                // Chained assignments set all four voltage calibration boxes to 1.000; the next
                // line does the same for the four current boxes.
                OutVoltageZeroText.Text = OutVoltageScaleText.Text = BackVoltageZeroText.Text = BackVoltageScaleText.Text = "1.000";
                OutCurrentZeroText.Text = OutCurrentScaleText.Text = BackCurrentZeroText.Text = BackCurrentScaleText.Text = "1.000";

                //自动化模式
                CheckPasswordCanvas.Visibility = Visibility.Visible;
                CheckCanvas.Visibility = Visibility.Hidden;
                PasswordText.Text = "";
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;
                // readCount restarts at 1, and the A and V point lists and the Excel rows are
                // emptied, so the next session's data starts from nothing.
                readCount = 1;
                pointsA.Clear();
                pointsV.Clear();
                excelDataList = new List<ExcelDataModel>();

                // Every status lamp is set to red, except the three fault lamps, which go to
                // #333333.
                quickLamp.Background = BatteryLamp.Background = ButtonLamp.Background = ChangeSignalLamp("Red");
                ConstantCurrentLamp.Background = ConstantVoltageLamp.Background = NormalLamp.Background = ChangeSignalLamp("Red");
                CheckLamp.Background = ChangeSignalLamp("Red");
                OverTempLamp.Background = OverCurrentLamp.Background = OverVoltageLamp.Background = ChangeSignalLamp("#333333");
                OpenBorder.Background = ChangeSignalLamp("#C3C3C3");
                OnlineBorder.Background = ChangeSignalLamp("#C3C3C3");
                // The firmware and logo upgrade buttons share the FirmUpgradeButtonHigh style
                // fetched from resources.
                Style FirmUpgradeButtonHigh = new Style();
                FirmUpgradeButtonHigh = (Style)FindResource("FirmUpgradeButtonHigh");
                FirmUpgradeButton.Style = FirmUpgradeButtonHigh;
                LogoUpgradeButton.Style = FirmUpgradeButtonHigh;
                Style progressStyleSen = new Style();
                progressStyleSen = (Style)FindResource("upProgressStyleSen");
                // Both upgrade progress bars go back to 0, and both upgrade state events are
                // raised with true.
                UpProgressBar(0, "FirmUpgradeProgressBar");
                UpProgressBar(0, "LogoUpgradeProgressBar");
                SetLogoUpStateEvent(true);
                SetFirmUpStateEvent(true);

                // Clears the Wi-Fi handshake flags, timeouts and stored credentials, and blanks
                // the Wi-Fi device info.
                wifiPoint = 0;
                isSendIpUdp = false;
                isSendWifiUdp = false;
                isSendIpTimeOver = false;
                isSendWifiTimeOver = false;
                wifiName = "";
                wifiPassword = "";
                isWifiOnline = false;
                WifiProductNameText.Text = "-----";
                WifiSerialNumberText.Text = "--------";
                WifiFirmVersionNumberText.Text = "-----";

                // testType -1 marks that no automated test is chosen. The start border and the
                // test controls are enabled again.
                testType = -1;
                AutomaticStartBorder.IsEnabled = true;
                AutomaticStartBorder.Background = ChangeSignalLamp("#C3C3C3");
                ChangeTestIsEnable(true);
                NowCycleText.Text = NowStepsText.Text = "---";
                // nextTestSendByte becomes a new 13-byte zeroed buffer, and the step counters
                // restart, with testCycles at 1.
                nextTestSendByte = new byte[13];
                nextTestTime = 0;
                nextNum = 0;
                isFirstManual = true;
                testCycles = 1;
                testReadCount = 0;
                // Both upgrade buttons stay disabled while offline.
                FirmUpgradeButton.IsEnabled = false;
                LogoUpgradeButton.IsEnabled = false;
                BasicButton.IsEnabled = true;
                // Each test row's State is cleared. Items.Refresh redraws the grid so the cleared
                // values appear.
                foreach (TestDataModel testData in testDataList)
                {
                    testData.State = "";
                }
                TestDataGrid.Items.Refresh();

                // The window collection is copied to an array before hiding anything. Every window
                // whose Title differs from this one is hidden rather than closed, so it can be
                // shown again later. Windows that share this window's title, including this one,
                // stay visible.
                System.Windows.Window[] list = Application.Current.Windows.Cast<System.Windows.Window>().ToArray();
                for (int n = list.Length; n != 0; n--)
                {
                    System.Windows.Window window = list[n - 1];
                    if (window.Title != this.Title)
                        window.Hide();
                }

                // ChangeAllWindow runs last, after the other windows have been hidden.
                ChangeAllWindow();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a fresh SerialPort on portName with the given baud rate (default "115200"), 8
        /// data bits, one stop bit, a 5 s read timeout, an 8 s write timeout and 1024-byte buffers.
        /// Parity is left at the SerialPort default. It returns true once the port is open. On any
        /// exception it runs the offline reset for the current mode, shows the OpenCom error and
        /// returns false.
        /// </summary>
        private bool OpenSerial(string baudRate = "115200")
        {
            try
            {
                serial = new SerialPort();
                if (serial.IsOpen)
                {
                    serial.DiscardOutBuffer();
                    serial.DiscardInBuffer();
                    serial.Close();
                }
                serial.PortName = portName;
                // A threshold of 1 raises DataReceived as soon as any byte arrives, so the handler
                // can be called with only part of a frame.
                serial.ReceivedBytesThreshold = 1;
                // A baud string that is not numeric throws here and ends up in the catch block.
                serial.BaudRate = Convert.ToInt32(baudRate);
                serial.DataBits = Convert.ToInt16("8");
                // Parsing "1" yields StopBits.One.
                serial.StopBits = (StopBits)Enum.Parse(typeof(StopBits), "1");
                serial.ReadTimeout = 5000;
                serial.WriteTimeout = 8000;
                serial.ReadBufferSize = 1024;
                serial.WriteBufferSize = 1024;
                serial.Encoding = Encoding.Default;
                // The handler is attached to the new SerialPort instance. isMultipleFunction
                // decides whether single-device or multi-device parsing receives the data.
                if (!isMultipleFunction)
                {
                    serial.DataReceived += new SerialDataReceivedEventHandler(ReceivePortData);
                }
                else
                {
                    serial.DataReceived += new SerialDataReceivedEventHandler(MultipleReceivePortData);
                }

                serial.Open();
                // Discarding right after Open drops any bytes buffered before the session began.
                serial.DiscardOutBuffer();
                serial.DiscardInBuffer();
                return true;
            }
            catch (Exception)
            {
                // Each failure path resets the mode that was trying to connect: OnlineCloseConfig
                // for single-device mode, CloseMultiConfig(false) for multi-device mode.
                if (!isMultipleFunction)
                {
                    OnlineCloseConfig();
                }
                else
                {
                    CloseMultiConfig(false);
                }
                OpenInfoWindow("ErrorTitle", "OpenCom");
                return false;
            }
        }

        /// <summary>
        /// If the port is open, both buffers are discarded and the port is closed, so any unsent
        /// output is dropped. Any exception shows the CloseCom error instead of propagating.
        /// </summary>
        private void CloseSerial()
        {
            try
            {
                if (serial.IsOpen)
                {
                    serial.DiscardOutBuffer();
                    serial.DiscardInBuffer();
                    serial.Close();
                }
            }
            catch (Exception)
            {
                OpenInfoWindow("ErrorTitle", "CloseCom");
            }
        }

        #endregion

        #region 复位后配置

        /// <summary>
        /// Performs the same state and UI reset as the second half of SetOnlineCloseConfig, and
        /// also sets isBasicFunction to true. It does not send the output-off frame or call
        /// CloseSerial, and it leaves the connection controls, test row states, step texts,
        /// isQueryLuminance, isCheckPort and occupyPortId untouched. Exceptions are swallowed.
        /// </summary>
        private void SetRestoreAllConfig()
        {
            try
            {
                CloseTimer();
                isBasicFunction = true;
                isFirmUpgrade = false;
                isLogoUpgrade = false;
                CurrenterAngle.Angle = 40;
                VoltmeterAngle.Angle = 40;
                // isCloseingSerial is only cleared here, because no port close takes place in this
                // method.
                isCloseingSerial = false;
                isMainBig = false;
                isFirstBootSend = true;
                isFirstAppSend = false;
                productMode = 0;
                LatestFirmVersionModel = new LatestFirmVersionModel();
                logoUpFileName = "";
                isStartFirmUp = false;
                firmUpSendCount = 0;
                isStartLogoUp = false;
                logoUpSendCount = 0;
                isOnline = false;
                portName = "";
                addressByte = Int32.Parse("10");
                productModelNumber = "";
                serialNumber = "--------";
                firmVersionNum = "-.-";
                isVoltageText = false;
                isCurrentText = false;
                FirmUpgradeButton.IsEnabled = false;
                LogoUpgradeButton.IsEnabled = false;
                ProductNameText.Text = "-----";
                SerialNumberText.Text = "--------";
                FirmVersionNumberText.Text = "-----";
                PatternInfo("");
                SetWifiInfoTextDelegate("");
                SetWifiInfoTextDelegate(FindResource("no_Connect_Message").ToString());
                BrightSlider.Value = 00;
                OutVoltageZeroText.Text = OutVoltageScaleText.Text = BackVoltageZeroText.Text = BackVoltageScaleText.Text = "1.000";
                OutCurrentZeroText.Text = OutCurrentScaleText.Text = BackCurrentZeroText.Text = BackCurrentScaleText.Text = "1.000";

                //自动化模式
                CheckPasswordCanvas.Visibility = Visibility.Visible;
                CheckCanvas.Visibility = Visibility.Hidden;
                PasswordText.Text = "";
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;
                readCount = 1;
                pointsA.Clear();
                pointsV.Clear();
                excelDataList = new List<ExcelDataModel>();

                quickLamp.Background = BatteryLamp.Background = ButtonLamp.Background = ChangeSignalLamp("Red");
                ConstantCurrentLamp.Background = ConstantVoltageLamp.Background = NormalLamp.Background = ChangeSignalLamp("Red");
                CheckLamp.Background = ChangeSignalLamp("Red");
                OverTempLamp.Background = OverCurrentLamp.Background = OverVoltageLamp.Background = ChangeSignalLamp("#333333");
                OpenBorder.Background = ChangeSignalLamp("#C3C3C3");
                OnlineBorder.Background = ChangeSignalLamp("#C3C3C3");
                Style FirmUpgradeButtonHigh = new Style();
                FirmUpgradeButtonHigh = (Style)FindResource("FirmUpgradeButtonHigh");
                FirmUpgradeButton.Style = FirmUpgradeButtonHigh;
                LogoUpgradeButton.Style = FirmUpgradeButtonHigh;
                Style progressStyleSen = new Style();
                progressStyleSen = (Style)FindResource("upProgressStyleSen");
                UpProgressBar(0, "FirmUpgradeProgressBar");
                UpProgressBar(0, "LogoUpgradeProgressBar");
                SetLogoUpStateEvent(true);
                SetFirmUpStateEvent(true);

                wifiPoint = 0;
                isSendIpUdp = false;
                isSendWifiUdp = false;
                isSendIpTimeOver = false;
                isSendWifiTimeOver = false;
                wifiName = "";
                wifiPassword = "";
                isWifiOnline = false;
                WifiProductNameText.Text = "-----";
                WifiSerialNumberText.Text = "--------";
                WifiFirmVersionNumberText.Text = "-----";

                testType = -1;
                AutomaticStartBorder.IsEnabled = true;
                ChangeTestIsEnable(true);
                nextTestSendByte = new byte[13];
                nextTestTime = 0;
                nextNum = 0;
                isFirstManual = true;
                testCycles = 1;
                testReadCount = 0;

                // Hides every other window in the same way as the offline reset, then calls
                // ChangeAllWindow.
                System.Windows.Window[] list = Application.Current.Windows.Cast<System.Windows.Window>().ToArray();
                for (int n = list.Length; n != 0; n--)
                {
                    System.Windows.Window window = list[n - 1];
                    if (window.Title != this.Title)
                        window.Hide();
                }

                ChangeAllWindow();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 更新串口列表

        /// <summary>
        /// Fills the port lists once, then starts testPortTimer to recheck them every second. Each
        /// call adds one more Tick subscription to the same timer.
        /// </summary>
        public void TestSerialPortName()
        {
            try
            {
                GetPortName();
                // TimeSpan(0, 0, 0, 1) is 0 days, 0 hours, 0 minutes and 1 second.
                testPortTimer.Interval = new TimeSpan(0, 0, 0, 1);
                testPortTimer.Tick += TestPortTimer_Tick;
                testPortTimer.Start();
            }
            catch (Exception)
            {
            }
        }

        //取串口号
        private void GetPortName()
        {
            // Clears all three port lists and re-adds each name in the order GetPortNames returns
            // them. Index 0 ends up selected once any port exists; with no ports the lists stay
            // empty.
            try
            {
                string[] arrPortName = SerialPort.GetPortNames();
                mainWindowDPS.portNamesCombobox.Items.Clear();
                portNamesCombobox.Items.Clear();
                MultiplePortComBox.Items.Clear();
                foreach (var str in arrPortName)
                {
                    mainWindowDPS.portNamesCombobox.Items.Add(str);
                    mainWindowDPS.portNamesCombobox.SelectedIndex = 0;

                    portNamesCombobox.Items.Add(str);
                    portNamesCombobox.SelectedIndex = 0;

                    MultiplePortComBox.Items.Add(str);
                    MultiplePortComBox.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        //多串口端口名改变时对串口进行处理
        private void TestPortTimer_Tick(object sender, EventArgs e)
        {
            // Runs once per second. The first matching branch wins. If this window is online, its
            // port is checked. Otherwise mainWindowDPS's port is checked, and then the multi-port
            // session or search. Each branch returns as soon as its port is still listed. If the
            // port is gone, its name is removed from all three lists, the matching offline reset
            // runs, and DisconnectCom is shown.
            try
            {
                string[] arrPortName = SerialPort.GetPortNames();
                if (isOnline)
                {
                    foreach (var str in arrPortName)
                    {
                        if (serial.PortName == str) return;
                    }
                    mainWindowDPS.portNamesCombobox.Items.Remove(serial.PortName);
                    mainWindowDPS.portNamesCombobox.SelectedIndex = 0;

                    portNamesCombobox.Items.Remove(serial.PortName);
                    portNamesCombobox.SelectedIndex = 0;

                    MultiplePortComBox.Items.Remove(serial.PortName);
                    MultiplePortComBox.SelectedIndex = 0;
                    OnlineCloseConfig();
                    OpenInfoWindow("ErrorTitle", "DisconnectCom");
                }
                else if (mainWindowDPS.isOnline)
                {
                    foreach (var str in arrPortName)
                    {
                        if (mainWindowDPS.serial.PortName == str) return;
                    }
                    mainWindowDPS.portNamesCombobox.Items.Remove(mainWindowDPS.serial.PortName);
                    mainWindowDPS.portNamesCombobox.SelectedIndex = 0;

                    portNamesCombobox.Items.Remove(mainWindowDPS.serial.PortName);
                    portNamesCombobox.SelectedIndex = 0;

                    MultiplePortComBox.Items.Remove(mainWindowDPS.serial.PortName);
                    MultiplePortComBox.SelectedIndex = 0;
                    mainWindowDPS.OnlineCloseConfig();
                    OpenInfoWindow("ErrorTitle", "DisconnectCom");
                }
                else if (isMultipleOnline||!isMultipleSearchOver)
                {
                    foreach (var str in arrPortName)
                    {
                        if (serial.PortName == str) return;
                    }
                    mainWindowDPS.portNamesCombobox.Items.Remove(serial.PortName);
                    mainWindowDPS.portNamesCombobox.SelectedIndex = 0;

                    portNamesCombobox.Items.Remove(serial.PortName);
                    portNamesCombobox.SelectedIndex = 0;

                    MultiplePortComBox.Items.Remove(serial.PortName);
                    MultiplePortComBox.SelectedIndex = 0;
                    CloseMultiConfig(false);
                    OpenInfoWindow("ErrorTitle", "DisconnectCom");
                }
                //如果串口列表数量有增加
                else
                {
                    // With nothing connected, only the counts are compared, so if one port is
                    // swapped for another and the count stays the same, the lists are not changed.
                    if (portNamesCombobox.Items.Count != arrPortName.Length)
                    {
                        string[] newItemList = new string[arrPortName.Length];
                        //插入新的串口
                        if (portNamesCombobox.Items.Count < arrPortName.Length)
                        {
                            //存放下拉框原来的内容
                            List<string> oldItemList = new List<string>();
                            foreach (var item in portNamesCombobox.Items)
                            {
                                oldItemList.Add(item.ToString());
                            }

                            //取出相同部分
                            string[] sameIteam = arrPortName.Intersect(oldItemList).ToArray();
                            //取出不同部分
                            string[] diffIteam = arrPortName.Where(c => !oldItemList.Contains(c)).ToArray();
                            if (diffIteam.Length != 0)
                            {
                                for (int i = 0; i < diffIteam.Length; i++)
                                {
                                    newItemList[i] = diffIteam[i];
                                }

                                for (int i = 0; i < sameIteam.Length; i++)
                                {
                                    newItemList[diffIteam.Length + i] = sameIteam[i];
                                }
                            }
                        }
                        else
                        {
                            // When ports are removed, the system's list is used unchanged.
                            newItemList = arrPortName;
                        }


                        //重新加入下拉列表
                        mainWindowDPS.portNamesCombobox.Items.Clear();
                        portNamesCombobox.Items.Clear();
                        MultiplePortComBox.Items.Clear();
                        for (int i = 0; i < arrPortName.Length; i++)
                        {
                            mainWindowDPS.portNamesCombobox.Items.Add(newItemList[i]);
                            portNamesCombobox.Items.Add(newItemList[i]);
                            MultiplePortComBox.Items.Add(newItemList[i]);
                        }

                        mainWindowDPS.portNamesCombobox.SelectedIndex = 0;
                        portNamesCombobox.SelectedIndex = 0;
                        MultiplePortComBox.SelectedIndex = 0;

                        OpenInfoWindow("TiTle", "AddCom");
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 设置弹出框到初始值

        /// <summary>
        /// Sets the start window's title from the StartTitle resource; any error is ignored.
        /// </summary>
        private void SetStartWindowValue()
        {
            try
            {
                startWindow.TitleLable.Content = this.FindResource("StartTitle").ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes this window the About window's owner and centres it over this window. It then
        /// fills the title and the six text lines from the AboutTitle and CompanyName1 to
        /// CompanyName6 resources, and ignores any error.
        /// </summary>
        private void SetAboutValue()
        {
            try
            {
                aboutWindow.Owner = this;
                aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                aboutWindow.AboutLable.Content = this.FindResource("AboutTitle").ToString();
                aboutWindow.aboutText1.Text = this.FindResource("CompanyName1").ToString();
                aboutWindow.aboutText2.Text = this.FindResource("CompanyName2").ToString();
                aboutWindow.aboutText3.Text = this.FindResource("CompanyName3").ToString();
                aboutWindow.aboutText4.Text = this.FindResource("CompanyName4").ToString();
                aboutWindow.aboutText5.Text = this.FindResource("CompanyName5").ToString();
                aboutWindow.aboutText6.Text = this.FindResource("CompanyName6").ToString();
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #endregion
    }
}
