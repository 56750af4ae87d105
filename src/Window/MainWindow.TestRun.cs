/*
 * Runs a table of voltage and current steps against a device in two modes, and drives the start,
 * finish and close steps of a multi-device panel. In single-step mode each click sends the next
 * row of the range; in automatic mode one call sends the first row. The test handlers share
 * nextNum (the 1-based row to send next), testCycles (cycles left) and testType (1 automatic, 2
 * single-step, 4 paused, 3 continued). Each send stops loopPortTimer and clears isSendLoop before
 * SendPortData, then restarts both afterwards or from the catch block, and a device that is not
 * yet open gets SendOpenByte(true) instead of a step. SetStartConfig records a multi-device
 * operation in currentFlagBit, locks the panel and starts timers; SetOverConfig finishes it,
 * SetMultiCloseConfig returns the panel to idle, and the Dispatcher wrappers let other threads run
 * UI-updating methods.
 */
using InteractiveDataDisplay.WPF;
using Microsoft.Win32;
using BravoNia.Model;
using BravoNia.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace BravoNia.Window
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow
    {

        #region Test Controls

        /// <summary>
        /// Single-step entry point. With a serial port open or the Wi-Fi link online, it records
        /// testType 2 and then either sends the next step at once, when the device is already open
        /// (isOpen), or calls SendOpenByte(true) instead. Without either link it shows the
        /// no-connection prompt and changes nothing.
        /// </summary>
        private void TestSingleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TestDataGrid.Items.Refresh();

                if (this.serial.IsOpen || this.isWifiOnline)
                {
                    this.testType = 2;

                    if (this.isOpen)
                    {
                        TestFirstSendManual();
                    }
                    else
                    {
                        this.SendOpenByte(true);
                    }
                }
                else
                {
                    this.OpenInfoWindow("str_Prompt", "str_Notes3");
                }
            }
            catch (Exception error)
            {
                // Only a null reference (no test table) shows a prompt. Every other exception is
                // swallowed with no message.
                if (error is NullReferenceException)
                {
                    this.OpenInfoWindow("str_Prompt", "str_Notes7");
                    return;
                }
            }
        }

        /// <summary>
        /// Sends one step per call and moves nextNum through the range TestStartText..TestStopText,
        /// going back to the start and counting testCycles down each time it passes the stop row.
        /// The first call while isFirstManual is set checks the inputs and sets up the counters;
        /// later calls only move the in-progress marker. Example with start 2, stop 4 and 2 cycles:
        /// the calls send rows 2, 3, 4, 2, 3, 4, and the seventh call finds testCycles 0 with
        /// nextNum back at 2, so it shows the finished prompt and sends nothing.
        /// </summary>
        private void TestFirstSendManual()
        {
            try
            {
                // The single-step end button becomes usable as soon as a step is attempted,
                // including calls that return early below.
                this.TestEndBorder2.IsEnabled = true;
                this.TestEndBorder2.Background = ChangeSignalLamp("#FFF12222");

                if(this.isFirstManual)
                {
                    foreach(var item in this.testDataList)
                    {
                        item.State = "";
                    }

                    this.TestDataGrid.Items.Refresh();

                    // The three texts are rewritten by GetJudgeValue before anything is parsed, so
                    // the int.Parse calls here and below read the rewritten values; text that is
                    // still not a number throws FormatException into the catch.
                    this.CycleTimesText.Text = GetJudgeValue(this.CycleTimesText.Text, 999, 1, 0, 3);
                    this.TestStartText.Text = GetJudgeValue(this.TestStartText.Text, 200, 1, 0, 3);
                    this.TestStopText.Text = GetJudgeValue(this.TestStopText.Text, 200, 1, 0, 3);

                    // A start after the stop is refused. isFirstManual stays true, so the next
                    // click repeats this check.
                    if (int.Parse(this.TestStartText.Text) > int.Parse(this.TestStopText.Text))
                    {
                        this.OpenInfoWindow("str_Prompt", "str_Notes8");
                        return;
                    }

                    this.StartTestChangeStop(int.Parse(this.TestStartText.Text), int.Parse(this.TestStopText.Text));

                    // Status text goes to the Wi-Fi display when isWifiConnect is set, and to
                    // PatternInfo otherwise.
                    if (this.isWifiConnect)
                    {
                        SetWifiInfoTextDelegate(this.FindResource("str_CarryOn").ToString());
                    }
                    else
                    {
                        this.PatternInfo(this.FindResource("str_CarryOn").ToString());
                    }
                }

                // No return between here and the end of the method leaves polling stopped: the
                // early finish, the normal send and the catch all restart loopPortTimer and set
                // isSendLoop.
                this.loopPortTimer.Stop();
                this.isSendLoop = false;

                // The current cycle is derived from the total: with 3 cycles and testCycles 2
                // left, the display shows 3 - 2 + 1 = 2. It is not updated once no cycles remain.
                if (this.testCycles != 0)
                {
                    this.NowCycleText.Text = GetJudgeValue((int.Parse(this.CycleTimesText.Text) - this.testCycles + 1).ToString(), 200, 0, 0, 3);
                }

                //if this testCycles == 0 is TestEnd，but it will send last _Pressurization
                if (this.testCycles == 0 && this.nextNum == int.Parse(this.TestStartText.Text))
                {
                    this.loopPortTimer.Start();
                    this.isSendLoop = true;
                    // nextNum and testCycles are left unchanged here, so further clicks keep
                    // returning this prompt while isFirstManual stays false.
                    this.OpenInfoWindow("str_Prompt", "str_Notes2");
                    return;
                }

                // First step: the test inputs are locked, nextNum starts at the range start, and
                // testCycles is loaded from the cycle count, so the cycle display starts at 1.
                if (this.isFirstManual)
                {
                    this.isFirstManual = false;
                    ChangeTestIsEnable(false);

                    this.nextNum = int.Parse(this.TestStartText.Text);

                    this.testDataList[this.nextNum - 1].State = (this.FindResource("str_InProgress")).ToString();

                    this.TestDataGrid.Items.Refresh();

                    
                    this.testCycles = int.Parse(this.CycleTimesText.Text);
                    this.NowCycleText.Text = "1";
                }
                else
                {
                    // On a later call, nextNum equal to the start means the previous call passed
                    // the stop row. In that case the stop row's marker is cleared and the whole
                    // range is reset to waiting; otherwise only the previous row (index nextNum -
                    // 2) loses its marker.
                    if (this.nextNum == int.Parse(this.TestStartText.Text))
                    {
                        this.testDataList[int.Parse(this.TestStopText.Text) - 1].State = "";

                        this.StartTestChangeStop(int.Parse(this.TestStartText.Text), int.Parse(this.TestStopText.Text));
                    }
                    else
                    {
                        this.testDataList[(this.nextNum - 2)].State = "";
                    }

                    this.testDataList[this.nextNum - 1].State = (this.FindResource("str_InProgress")).ToString();

                    this.TestDataGrid.Items.Refresh();
                }

                // Rows are numbered from 1 while the list and grid are indexed from 0, hence
                // nextNum - 1 throughout.
                this.TestDataGrid.SelectedIndex = this.nextNum - 1;
                this.NowStepsText.Text = GetJudgeValue(this.nextNum.ToString(), 200, 0, 0, 3);
                this.TestDataGrid.ScrollIntoView(this.testDataList[this.nextNum - 1]);

                // The frame is built by GetTestSendByte from the Voltage and Current text of the
                // row being sent.
                byte[] sendDataByte = GetTestSendByte(this.testDataList[this.nextNum - 1].Voltage, this.testDataList[this.nextNum - 1].Current);

                SendPortData(sendDataByte, false, true);
                this.loopPortTimer.Start();
                this.isSendLoop = true;

                // nextNum advances only after the send. Past the stop row, one cycle is used up
                // and nextNum returns to the start: with stop 4 and nextNum 4, 5 > 4, so
                // testCycles drops by one and nextNum becomes the start value.
                if ((this.nextNum + 1) > int.Parse(this.TestStopText.Text))
                {
                    this.testCycles--;
                    this.nextNum = int.Parse(this.TestStartText.Text);
                }
                else
                {
                    this.nextNum++;
                }
            }
            catch (Exception error)
            {
                // Polling was stopped for the send, so it resumes here. Test data that cannot be
                // read (a missing table, a value that is not a number, a step beyond the table)
                // gives the invalid-data prompt.
                this.loopPortTimer.Start();
                this.isSendLoop = true;
                if (error is NullReferenceException || error is FormatException || error is ArgumentOutOfRangeException)
                {
                    this.OpenInfoWindow("str_Prompt", "str_Notes7");
                    return;
                }
            }
        }

        /// <summary>
        /// Automatic-run entry point. Unlike the single-step path, it clears every row's state and
        /// checks the cycle count and range on each click, before the device is opened or the run
        /// begins.
        /// </summary>
        private void TestStartRunButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TestDataGrid.Items.Refresh();

                if (this.serial.IsOpen || this.isWifiOnline)
                {
                    foreach (var item in this.testDataList)
                    {
                        item.State = "";
                    }

                    this.TestDataGrid.Items.Refresh();
                    this.CycleTimesText.Text = GetJudgeValue(this.CycleTimesText.Text, 999, 1, 0, 3);
                    this.TestStartText.Text = GetJudgeValue(this.TestStartText.Text, 200, 1, 0, 3);
                    this.TestStopText.Text = GetJudgeValue(this.TestStopText.Text, 200, 1, 0, 3);

                    // A range whose start is after its stop is refused before testType changes, so
                    // the previous mode is kept.
                    if (int.Parse(this.TestStartText.Text) > int.Parse(this.TestStopText.Text))
                    {
                        this.OpenInfoWindow("str_Prompt", "str_Notes8");
                        return;
                    }


                    this.testType = 1;

                    // If the device is not open yet, SendOpenByte(true) is called here instead of
                    // starting the run.
                    if (this.isOpen)
                    {
                        TestFirstSendAutomatic();
                    }
                    else
                    {
                        this.SendOpenByte(true);
                    }
                }
                else
                {
                    this.OpenInfoWindow("str_Prompt", "str_Notes3");
                }
            }
            catch (Exception error)
            {
                // As in the single-step handler, only a null reference shows the invalid-data
                // prompt. Other exceptions, including a FormatException from the int.Parse calls
                // above, pass with no message.
                if (error is NullReferenceException)
                {
                    this.OpenInfoWindow("str_Prompt", "str_Notes7");
                    return;
                }
            }
        }

        /// <summary>
        /// Starts an automatic run. It loads testCycles from the cycle count, sets nextNum to the
        /// range start, marks the range waiting and locks the test inputs. It then disables the
        /// start button, enables the end and pause buttons, and sends only the first row of the
        /// range; nextNum is not advanced here.
        /// </summary>
        private void TestFirstSendAutomatic()
        {
            try
            {
                this.testCycles = int.Parse(this.CycleTimesText.Text);
                this.NowCycleText.Text = GetJudgeValue("1", 200, 0, 0, 3);

                this.nextNum = int.Parse(this.TestStartText.Text);

                this.StartTestChangeStop(int.Parse(this.TestStartText.Text), int.Parse(this.TestStopText.Text));

                if (this.isWifiConnect)
                {
                    SetWifiInfoTextDelegate(this.FindResource("str_InProgress").ToString());
                }
                else
                {
                    this.PatternInfo(this.FindResource("str_InProgress").ToString());
                }

                ChangeTestIsEnable(false);
                this.AutomaticStartBorder.IsEnabled = false;
                this.AutomaticStartBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);

                this.TestEndBorder1.IsEnabled = true;
                this.TestEndBorder1.Background = ChangeSignalLamp("#FFF12222");

                // Pause is enabled here, and it is only accepted while testType is 1 or 3.
                this.TestStartPauseBorder.IsEnabled = true;
                this.TestStartPauseBorder.Background = ChangeSignalLamp("#FFF12222");

                // Polling pauses around the send and resumes afterwards, including from the catch
                // block.
                this.loopPortTimer.Stop();
                this.isSendLoop = false;
                // The state text is the step's Delayed value as an integer, then the in-progress
                // label. A Delayed value that is not an integer throws here, and the catch below
                // resumes polling and gives the invalid-data prompt.
                this.testDataList[this.nextNum - 1].State = int.Parse((this.testDataList[this.nextNum - 1].Delayed)).ToString() + "_" + (this.FindResource("str_InProgress")).ToString(); 

                this.TestDataGrid.Items.Refresh();

                this.TestDataGrid.SelectedIndex = this.nextNum - 1;
                this.NowStepsText.Text = GetJudgeValue(this.nextNum.ToString(), 200, 0, 0, 3);
                this.TestDataGrid.ScrollIntoView(this.testDataList[this.nextNum - 1]);

                byte[] sendDataByte = GetTestSendByte(this.testDataList[this.nextNum - 1].Voltage, this.testDataList[this.nextNum - 1].Current);
                SendPortData(sendDataByte, false, true);

                this.loopPortTimer.Start();
                this.isSendLoop = true;
            }
            catch (Exception error)
            {
                this.loopPortTimer.Start();
                this.isSendLoop = true;
                if (error is NullReferenceException || error is FormatException || error is ArgumentOutOfRangeException)
                {
                    this.OpenInfoWindow("str_Prompt", "str_Notes7");
                    return;
                }
            }
        }

        /// <summary>
        /// Pause handler. It acts only while testType is 1 (automatic run) or 3 (continued run),
        /// and switches testType to 4. testType changes before the connection check, so without a
        /// link the no-connection prompt shows while the mode already reads as paused.
        /// </summary>
        private void TestStartPauseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.testType == 1 || this.testType == 3)
                {
                    this.testType = 4;
                    if (this.serial.IsOpen || this.isWifiOnline)
                    {
                        this.AutomaticStartBorder.IsEnabled = false;

                        this.TestStartPauseBorder.IsEnabled = false;
                        this.TestStartPauseBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);

                        this.CarryOnBorder.IsEnabled = true;
                        this.CarryOnBorder.Background = ChangeSignalLamp("#FFF12222");

                        System.Windows.Style ss = new System.Windows.Style();

                        if (this.isWifiConnect)
                        {
                            SetWifiInfoTextDelegate(this.FindResource("str_Suspended").ToString());
                        }
                        else
                        {
                            this.PatternInfo(this.FindResource("str_Suspended").ToString());
                        }

                        // An open device is sent SendOpenByte(false); a device that is not open is
                        // sent nothing, and polling restarts either way.
                        if (this.isOpen)
                        {
                            this.SendOpenByte(false);
                        }

                        this.loopPortTimer.Start();
                        this.isSendLoop = true;
                    }
                    else
                    {
                        this.OpenInfoWindow("str_Prompt", "str_Notes3");
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Continue handler. It acts only from the paused state 4 and sets testType to 3, which the
        /// pause handler accepts again. As with pause, the mode changes before the connection
        /// check.
        /// </summary>
        private void CarryOnbutton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.testType == 4)
                {
                    this.testType = 3;
                    if (this.serial.IsOpen || this.isWifiOnline)
                    {
                        // With the device open, the step is resent through CarryOnTest; otherwise
                        // SendOpenByte(true) is called instead.
                        if (this.isOpen)
                        {
                            CarryOnTest();
                        }
                        else
                        {
                            this.SendOpenByte(true);
                        }
                    }
                    else
                    {
                        this.OpenInfoWindow("str_Prompt", "str_Notes3");
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Resends the row at nextNum without advancing it, after enabling pause again, disabling
        /// continue and showing the continue status. Any exception is swallowed with no prompt.
        /// </summary>
        private void CarryOnTest()
        {
            try
            {
                this.TestDataGrid.Items.Refresh();

                this.TestStartPauseBorder.IsEnabled = true;
                this.TestStartPauseBorder.Background = ChangeSignalLamp("#FFF12222");

                this.CarryOnBorder.IsEnabled = false;
                this.CarryOnBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);

                if (this.isWifiConnect)
                {
                    SetWifiInfoTextDelegate(this.FindResource("str_CarryOn").ToString());
                }
                else
                {
                    this.PatternInfo(this.FindResource("str_CarryOn").ToString());
                }

                this.loopPortTimer.Stop();
                this.isSendLoop = false;

                this.TestDataGrid.Items.Refresh();

                this.TestDataGrid.SelectedIndex = this.nextNum - 1;
                this.NowStepsText.Text = GetJudgeValue(this.nextNum.ToString(), 200, 0, 0, 3);
                this.TestDataGrid.ScrollIntoView(this.testDataList[this.nextNum - 1]);

                byte[] sendDataByte = GetTestSendByte(this.testDataList[this.nextNum - 1].Voltage, this.testDataList[this.nextNum - 1].Current);
                SendPortData(sendDataByte, false, true);

                this.loopPortTimer.Start();
                this.isSendLoop = true;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Ends the single-step run through ChangeTestEnd; exceptions from it are swallowed.
        /// </summary>
        private void TestEndButton2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangeTestEnd();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Marks rows startInt..endInt, counted from 1 and inclusive, with the waiting-to-run
        /// label: start 2 and end 4 touch indices 1, 2 and 3. A startInt above endInt touches
        /// nothing, and an index past the end of the list throws out of this method to the caller's
        /// catch.
        /// </summary>
        private void StartTestChangeStop(int startInt, int endInt)
        {
            for (int i = startInt - 1; i < endInt; i++)
            {
                this.testDataList[i].State =  this.FindResource("str_to_run").ToString();
            }

            this.TestDataGrid.Items.Refresh();
        }

        #endregion

        #region test other button

        /// <summary>
        /// Saves testDataList as XML to Data/data.xml under operationPath, replacing any existing
        /// file. Success and any failure each show their own prompt.
        /// </summary>
        private void SaveLocal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string weightTest = this.testDataList.ToString();

                var documentsPath = operationPath + "/Data";
                var filePath = documentsPath + "/data.xml";

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                // The Data folder is created if missing, and data.xml is written into it.
                if (!Directory.Exists(documentsPath))
                {
                    Directory.CreateDirectory(documentsPath);
                }

                // The file is created empty and closed before the writer opens it. Appending (the
                // true argument) therefore writes onto an empty file, and the result holds only
                // this serialization.
                File.Create(filePath).Close();

                // The serializer is typed for List<TestDataModel>, so testDataList must be of that
                // type when it is serialized.
                XmlSerializer serializer = new XmlSerializer(typeof(List<TestDataModel>));

                var streamWriter = new StreamWriter(filePath, true);

                serializer.Serialize(streamWriter, this.testDataList);
                streamWriter.Close();

                this.OpenInfoWindow("str_Prompt", "str_Notes15");
            }
            catch
            {
                this.OpenInfoWindow("str_Error", "str_Notes16");
            }
            
        }

        #endregion

        #region MultipleTest

        /// <summary>
        /// RollingUpdate, TableUpdate, TableStateUpdate and CloseMultiConfig run their target on
        /// the window's UI thread through Dispatcher.Invoke at Send priority, so callers on other
        /// threads can reach the controls; Invoke blocks the caller until the target returns. This
        /// overload passes the first argument on its own and spreads the array after it, so
        /// ChangeRollingUpdate receives gridNum, then statusStrColor.
        /// </summary>
        private void RollingUpdate(int gridNum, string statusStrColor = "#FF1BA1E2")
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new RollingUpdateDelegate(ChangeRollingUpdate), gridNum, new object[] { statusStrColor });
        }

        private void TableUpdate(MultiplePortModel multiplePortModel, string statusStrColor = "#FF1BA1E2")
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new TableUpdateDelegate(ChangeTableUpdate), multiplePortModel, new object[] { statusStrColor });
        }

        /// <summary>
        /// ChangeTableStatus receives indexInt followed by statusStr, StatusStrColor, strColor and
        /// isRool, in that order.
        /// </summary>
        private void TableStateUpdate(int indexInt, string statusStr, Brush StatusStrColor, string strColor = "#FF1BA1E2", bool isRool = false)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new TableStateUpdateDelegate(ChangeTableStatus), indexInt, new object[] { statusStr, StatusStrColor, strColor, isRool });
        }

        /// <summary>
        /// With the default false, the device data is kept; true also clears it (see
        /// SetMultiCloseConfig).
        /// </summary>
        private void CloseMultiConfig(bool isClearData = false)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Send, new CloseMultiConfigDelegate(SetMultiCloseConfig), isClearData);
        }

        /// <summary>
        /// Starts the multi-device operation chosen by statusInt and stores that value in
        /// currentFlagBit. Every case first locks the panel controls, stops
        /// loopMultipleSmallPortTimer and delayTimer, and sets isFirstSendMultiple. Case 0 prepares
        /// a scan of addresses 1 to 32 and case 1 goes online. Cases 2 to 6 hand the work to
        /// sendMultiplePortTimer, and any other value leaves the panel locked with no timer
        /// started.
        /// </summary>
        private void SetStartConfig(int statusInt)
        {
            try
            {
                this.currentFlagBit = statusInt;
                this.isFirstSendMultiple = true;

                this.isSendMultipleLoop = false;

                this.QuickSetCanvas.IsEnabled = false;
                this.CustomSetCanvas.IsEnabled = false;

                this.FeaturesCanvas.IsEnabled = false;
                this.MultiplePortComBox.IsEnabled = false;
                this.MultipleBaudRateComBox.IsEnabled = false;

                this.SearchBorder.IsEnabled = false;
                this.MultipleOnlineBorder.IsEnabled = false;
                this.MultipleOpenBorder.IsEnabled = false;
                this.MultipleCloseBorder.IsEnabled = false;

                this.loopMultipleSmallPortTimer.Stop();
                this.delayTimer.Stop();

                // With isRoll set, the table scrolls back to the top before any operation.
                if (isRoll)
                {
                    this.MultScrollViewer.ScrollToVerticalOffset(0);
                }

                switch (statusInt)
                {
                    case 0:

                        // Nothing below runs unless OpenSerial succeeds with the baud rate taken
                        // from the combo box text.
                        if (OpenSerial(this.MultipleBaudRateComBox.Text))
                        {
                            if(isRoll)
                            {
                                this.MultScrollViewer.ScrollToHorizontalOffset(0);
                            }

                            // The devices, grid rows and categories from the previous scan are
                            // discarded and multipleGridCount is reset, so the scan rebuilds the
                            // table from empty.
                            this.isMultipleSearchOver = false;
                            this.MultipleLoading.Visibility = System.Windows.Visibility.Visible;

                            this.multipleGridCount = 0;
                            this.multipleShowLableList = new List<System.Windows.Controls.Label>();
                            this.multipleShowModelList.Clear();
                            DelectTableData();

                            this.multiProductCategoryList.Clear();

                            this.SearchBorder.Background = ChangeSignalLamp("#FF9B9B9B");

                            // The frame in sendMultipleByte and the address list 1 to 32 are set
                            // before sendMultiplePortTimer starts, so both are in place when it
                            // first ticks.
                            byte[] sendMultipleByte00 = new byte[] { 0x00, 0x03, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00 };
                            this.sendMultipleByte = sendMultipleByte00;

                            this.sendMultipleIntList = new List<int>();
                            for (int i = 1; i <= 32; i++)
                            {
                                this.sendMultipleIntList.Add(i);
                            }

                            this.sendMultiplePortTimer.Start();
                        }

                        break;
                    case 1:

                        // Acts only when isMultipleOnline is already true. The button switches to
                        // the online label and SetOverConfig(1) then takes its online branch,
                        // which unlocks the panel and starts the address loop.
                        if (this.isMultipleOnline)
                        {
                            if (OpenSerial(this.MultipleBaudRateComBox.Text))
                            {
                                this.MultipleOnlineBorder.IsEnabled = false;
                                this.MultipleOnlineBorder.Background = ChangeSignalLamp("#FF9B9B9B");
                                this.MultipleOnlineButton.Content = this.FindResource("str_Online").ToString();

                                SetOverConfig(1);
                            }
                        }

                        break;
                    case 2:

                        // Cases 2, 3, 4 and 6 turn the lamp of the button that started them grey
                        // and start sendMultiplePortTimer; case 5 only starts the timer.
                        this.MultipleOpenBorder.Background = ChangeSignalLamp("#FF9B9B9B");

                        this.sendMultiplePortTimer.Start();

                        break;
                    case 3:

                        this.MultipleSetVoltageBorder.Background = ChangeSignalLamp("#FF9B9B9B");

                        this.sendMultiplePortTimer.Start();

                        break;
                    case 4:

                        this.MultipleSetCurrentBorder.Background = ChangeSignalLamp("#FF9B9B9B");

                        this.sendMultiplePortTimer.Start();

                        break;
                    case 5:

                        this.sendMultiplePortTimer.Start();

                        break;
                    case 6:

                        this.MultipleCloseBorder.Background = ChangeSignalLamp("#FF9B9B9B");

                        this.sendMultiplePortTimer.Start();

                        break;
                }
            }
            catch (Exception readEx)
            {
                string errorStr = readEx.Message;
            }
        }

        /// <summary>
        /// Finishes an operation started by SetStartConfig. For 1 while offline, it closes the port
        /// through CloseMultiConfig and marks every shown device closed in red. For 1 while online,
        /// it unlocks the panel and starts loopMultipleSmallPortTimer over the addresses returned
        /// by GetReadAddressCheckIntList. Any other value only starts receiveMultipleTimer.
        /// </summary>
        private void SetOverConfig(int statusInt)
        {
            try
            {
                switch (statusInt)
                {
                    case 1:

                        if (!this.isMultipleOnline)
                        {
                            CloseMultiConfig();

                            foreach (MultiplePortModel multiplePortModel in this.multipleShowModelList)
                            {
                                multiplePortModel.StatusStr = this.FindResource("str_Closed").ToString();
                                multiplePortModel.StatusStrColor = ChangeSignalLamp("#FFF12222");

                                // GridNum is text and is parsed to the row index; a value that is
                                // not a number throws, and the empty catch stops the loop at that
                                // device.
                                TableStateUpdate(int.Parse(multiplePortModel.GridNum), multiplePortModel.StatusStr, multiplePortModel.StatusStrColor, "#FF9B9B9B");
                            }

                            RollingUpdate(1, "#FF9B9B9B");
                        }
                        else
                        {
                            this.QuickSetCanvas.IsEnabled = true;
                            this.CustomSetCanvas.IsEnabled = true;

                            this.SearchBorder.IsEnabled = true;
                            this.MultipleOpenBorder.IsEnabled = true;
                            this.MultipleCloseBorder.IsEnabled = true;

                            this.MultipleOnlineBorder.IsEnabled = true;

                            // multipleCount, isSendMultipleLoop and the address list are all set
                            // before loopMultipleSmallPortTimer starts, so its first tick sees
                            // them.
                            this.multipleCount = 0;
                            this.isSendMultipleLoop = true;

                            this.sendMultipleLoopInts = new List<int>();

                            this.sendMultipleLoopInts = GetReadAddressCheckIntList();

                            loopMultipleSmallPortTimer.Start();
                        }

                        break;
                    default:

                        receiveMultipleTimer.Start();

                        break;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the panel to idle. It closes the serial port, stops all four multi-device
        /// timers, re-enables the panel controls with the operable lamp and the waiting-for-online
        /// label, and resets the flags, counters and send buffers.
        /// </summary>
        private void SetMultiCloseConfig(bool isClearData = false)
        {
            try
            {
                CloseSerial();

                loopMultipleSmallPortTimer.Stop();
                sendMultiplePortTimer.Stop();
                delayTimer.Stop();
                receiveMultipleTimer.Stop();

                // Devices, grid rows and categories are cleared only on request; otherwise the
                // last results stay visible after closing.
                if (isClearData)
                {
                    this.multipleShowModelList.Clear();

                    DelectTableData();

                    multiProductCategoryList.Clear();
                }

                MultipleOnlineBorder.IsEnabled = true;
                MultipleOnlineBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                MultipleOnlineButton.Content = this.FindResource("str_WaitingForOnline").ToString();

                MultipleOpenBorder.IsEnabled = true;
                MultipleOpenBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);

                MultipleCloseBorder.IsEnabled = true;
                MultipleCloseBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);

                MultipleBaudRateComBox.IsEnabled = true;
                MultiplePortComBox.IsEnabled = true;

                FeaturesCanvas.IsEnabled = true;

                this.isMultipleOnline = false;
                this.isMultipleSearchOver = true;
                this.isSendMultipleLoop = false;

                // -1 lies outside the values 0 to 6 that SetStartConfig stores in currentFlagBit.
                this.currentFlagBit = -1;

                this.sendMultipleIntList = new List<int>();
                // sendMultipleByte becomes a new 64-byte buffer, and the address and loop lists
                // are replaced with new empty lists rather than cleared in place.
                this.sendMultipleByte = new byte[64];

                this.multipleCount = 0;
                this.sendMultipleLoopInts = new List<int>();

                this.loopMultipleCount = 0;
                this.loopMultipleReceiveInts = new List<int>();

                this.MultipleLoading.Visibility = System.Windows.Visibility.Hidden;

                this.SearchBorder.IsEnabled = true;
                this.SearchBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
            }
            catch
            {

            }
        }


        #endregion

        /// <summary>
        /// Fills multiQuickDataList from Data/MultiQuickData.xml under operationPath, or with
        /// defaults when that file does not exist. The list is replaced before the try, so a
        /// failure partway through leaves it holding the entries read so far, and the exception is
        /// swallowed.
        /// </summary>
        private void GetMultiQuickList()
        {
            this.multiQuickDataList = new List<MultiQuickData>();

            try
            {
                // With no saved file, six default entries numbered 1 to 6 are built. Each has a
                // zero voltage with decimalSeparator as its separator and a current from GetJudgeValue on
                // maxCurrentValue0.
                if (!File.Exists(operationPath + "/Data/MultiQuickData.xml"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        string maxcurrent0_Str = GetJudgeValue(maxCurrentValue0.ToString(), maxCurrentValue0, minCurrentValue0, currentDecimal , 4);
                        MultiQuickData multiQuickData = new MultiQuickData();
                        multiQuickData.Num = (i + 1).ToString();
                        multiQuickData.Voltage = "00" + decimalSeparator + "00";
                        multiQuickData.Current = maxcurrent0_Str;

                        this.multiQuickDataList.Add(multiQuickData);
                    }
                }
                else
                {
                    // Each MultiQuickData child of the root gives one entry, with its Num, Voltage
                    // and Current text copied unchanged. A missing child element makes .Value
                    // throw on null, which ends the read at that entry.
                    XElement readXElement = XElement.Load(operationPath + "/Data/MultiQuickData.xml");
                    IEnumerable<XElement> QuickDataElements = readXElement.Elements("MultiQuickData");

                    foreach (XElement QuickData in QuickDataElements)
                    {
                        MultiQuickData multiQuickData = new MultiQuickData();
                        multiQuickData.Num = QuickData.Element("Num").Value;
                        multiQuickData.Voltage = QuickData.Element("Voltage").Value;
                        multiQuickData.Current = QuickData.Element("Current").Value;

                        this.multiQuickDataList.Add(multiQuickData);
                    }
                }
            }
            catch(Exception readEx)
            {

            }
        }
    }
}
