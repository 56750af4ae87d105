/*
 * Runs a stepped test on a serial-connected supply from a 200-row table of voltage, current and
 * delay. In manual mode each Single press sends the next row; automatic mode has start, pause,
 * continue and end. The start, stop and cycle-count boxes choose the row range and how many times
 * it repeats, and nextNum (a 1-based row pointer), testCycles, testType and isFirstManual carry
 * the run's progress from one handler to the next. Each send stops loopPortTimer and clears
 * isSendLoop, writes a frame built by GetTestSendByte through SendPortData, then restarts both.
 * When isOpen is false, the start and continue handlers call SendOpenByte(true) instead of sending
 * a row.
 */
using Microsoft.Win32;
using NPOI.SS.Formula.Functions;
using BravoNia.Model;
using System;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using static BravoNia.Window.MainWindow;

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// MainWindowDPS.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindowDPS : System.Windows.Window
    {
        //改变按钮禁用和使能
        private void ChangeTestStyle(bool isEnable)
        {
            // Enables or disables the test setup controls as one group. Besides IsEnabled, it
            // repaints borders from colour resources. When enabled, the Save border and both Run
            // borders take the available colour while both Stop borders stay in the unavailable
            // colour. When disabled, every one of them takes the unavailable colour, and
            // TestBorder takes the unavailable border colour.
            TestStopCanvas.IsEnabled = isEnable;
            TestStartCanvas.IsEnabled = isEnable;
            ManualButton.IsEnabled = isEnable;
            AutomaticButton.IsEnabled = isEnable;
            TestDataGrid.IsEnabled = isEnable;
            CycleCanvas.IsEnabled = isEnable;
            OnlineBorder.IsEnabled = isEnable;
            OpenBorder.IsEnabled = isEnable;
            BasicButton.IsEnabled = isEnable;
            if (isEnable)
            {
                SaveToLocalBorder.IsEnabled = true;
                SaveToLocalBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                TestBorder.BorderBrush = ChangeSignalLamp(Properties.Resources.available_background_color);
                VoltageScanRunBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                VoltageScanStopBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                ElectricCurrentRunBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                ElectricCurrentStopBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
            }
            else
            {
                // Any cell edit still in progress is cancelled, so a half-typed value is not
                // committed. The grid has already been disabled above when this runs.
                TestDataGrid.CancelEdit();
                SaveToLocalBorder.IsEnabled = false;
                SaveToLocalBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                TestBorder.BorderBrush = ChangeSignalLamp(Properties.Resources.disavailable_border_color);
                VoltageScanRunBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                VoltageScanStopBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                ElectricCurrentRunBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                ElectricCurrentStopBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
            }
            VoltageScanCanvas.IsEnabled = isEnable;
            CurrentScanCanvas.IsEnabled = isEnable;
        }

        //改变扫描按钮禁用和使能
        private void ChangeScanStyle(bool isEnable)
        {
            // Counterpart used around scans. It toggles the test grid, test selection, Save,
            // automatic start, single step, both scan add canvases and the open, online and basic
            // controls. Only the Save, automatic start and single step borders are repainted; the
            // rest change only IsEnabled.
            TestDataGrid.IsEnabled = isEnable;
            TestSelectCanvas.IsEnabled = isEnable;
            SaveToLocalBorder.IsEnabled = isEnable;
            AutomaticStartBorder.IsEnabled = isEnable;
            TestSingleBorder.IsEnabled = isEnable;
            OnlineBorder.IsEnabled = isEnable;
            VoltageScanCanvasAdd.IsEnabled = isEnable;
            CurrentScanCanvasAdd.IsEnabled = isEnable;
            OpenBorder.IsEnabled = isEnable;
            BasicButton.IsEnabled = isEnable;
            if (isEnable)
            {
                SaveToLocalBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                AutomaticStartBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                TestSingleBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
            }
            else
            {
                SaveToLocalBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                AutomaticStartBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                TestSingleBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
            }
        }

        /// <summary>
        /// 将输入的电压和电流，变为要发送的数组
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="current"></param>
        /// <returns></returns>
        private byte[] GetTestSendByte(string voltage, string current)
        {
            // Thirteen-byte frame. The first seven bytes come from this literal, indexes 7 to 10
            // are filled below, and the last two bytes are left zero by this method.
            byte[] byteArray = new byte[13] { 0x01, 0x10, 0x00, 0x00, 0x00, 0x02, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // The text is scaled to a whole count of voltageDecimal places, and adding 0.5 before
            // the cast rounds it, because the cast truncates. Example: "12.34" with voltageDecimal
            // 2 gives 1234.0 + 0.5 = 1234.5, which becomes 1234. double.Parse throws on
            // non-numeric text, and the caller's catch handles that.
            byte[] bytes1 = BitConverter.GetBytes((short)(double.Parse(voltage) * Math.Pow(10, voltageDecimal) + 0.5));
            byte[] bytes2 = BitConverter.GetBytes((short)(double.Parse(current) * Math.Pow(10, currentDecimal) + 0.5));
            if (bytes1.Length == 2 && bytes2.Length == 2)
            {
                // On a little-endian host the two bytes are swapped so the high byte goes first.
                // Example: 1234 is 0x04D2, GetBytes yields D2 04, and indexes 7 and 8 receive 04
                // then D2. Current fills indexes 9 and 10 the same way.
                byteArray[7] = bytes1[1];
                byteArray[8] = bytes1[0];
                byteArray[9] = bytes2[1];
                byteArray[10] = bytes2[0];
            }
            return byteArray;
        }

        //输入循环次数
        private void CycleTimes_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same 999, 1, 0, 3 arguments that the run-start code applies to this
                // box, so the value left here matches what a run later reads. If GetJudgeValue
                // throws, the text stays as typed and an error box is shown.
                CycleTimesText.Text = GetJudgeValue(CycleTimesText.Text, 999, 1, 0, 3);
            }
            catch
            {
                OpenInfoWindow(Properties.Resources.error, Properties.Resources.round_data_not_double);
            }
        }

        //输入测试开始
        private void TestStart_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same 200, 1, 0, 3 arguments applied at run start. The parsed result
                // becomes nextNum, a 1-based row in the 200-row table.
                TestStartText.Text = GetJudgeValue(TestStartText.Text, 200, 1, 0, 3);
            }
            catch
            {
                OpenInfoWindow(Properties.Resources.error, Properties.Resources.round_data_not_double);
            }
        }

        //输入测试结束
        private void TestStop_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The stop row box is handled exactly like the start row box.
                TestStopText.Text = GetJudgeValue(TestStopText.Text, 200, 1, 0, 3);
            }
            catch
            {
                OpenInfoWindow(Properties.Resources.error, Properties.Resources.round_data_not_double);
            }
        }

        //输入循环次数
        private void CycleTimes_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                try
                {
                    // Enter moves focus to the inVoltage box; any exception from Focus is ignored.
                    inVoltage.Focus();
                }
                catch { }
            }
        }

        //测试开始
        private void TestStart_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                try
                {
                    inVoltage.Focus();
                }
                catch { }
            }
        }

        //测试结束
        private void TestStop_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                try
                {
                    inVoltage.Focus();
                }
                catch { }
            }
        }

        //循环次数根据加号按钮
        private void CycleTimesAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Steps the value at the caret. countB is the caret index, passed to
                // ProcessingDataValue with step +1 and the 0, 999, 1, 3 arguments. After the text
                // is replaced, the caret moves one place right if the length changed, or goes back
                // to its old index if it did not. Example: if the text grows from "9" to "10", the
                // caret moves from 1 to 2.
                int countA = CycleTimesText.Text.Length;
                int countB = CycleTimesText.SelectionStart;  //光标位置

                string text = ProcessingDataValue(CycleTimesText.Text, countB, 0, 999, 1, 1, 3);
                CycleTimesText.Text = text;

                int countC = CycleTimesText.Text.Length;
                if (countA != countC)
                {
                    CycleTimesText.SelectionStart = countB + 1;
                }
                else
                {
                    CycleTimesText.SelectionStart = countB;
                }
            }
            catch (Exception) { }
        }

        //循环次数根据减号按钮
        private void CycleTimesReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same as the add handler but with step −1. A shorter result also moves the caret
                // right by one, because only whether the lengths differ is tested.
                int countA = CycleTimesText.Text.Length;
                int countB = CycleTimesText.SelectionStart;  //光标位置

                string text = ProcessingDataValue(CycleTimesText.Text, countB, 0, 999, 1, -1, 3);
                CycleTimesText.Text = text;

                int countC = CycleTimesText.Text.Length;
                if (countA != countC)
                {
                    CycleTimesText.SelectionStart = countB + 1;
                }
                else
                {
                    CycleTimesText.SelectionStart = countB;
                }
            }
            catch (Exception) { }
        }

        //测试开始根据加号按钮
        private void TestStartAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int countA = TestStartText.Text.Length;
                int countB = TestStartText.SelectionStart;  //光标位置

                // The start row buttons pass 0, 200, 1 with a ±1 step, the same arguments as the
                // stop row buttons. The caret handling matches the cycle-count buttons.
                string text = ProcessingDataValue(TestStartText.Text, countB, 0, 200, 1, 1, 3);
                TestStartText.Text = text;

                int countC = TestStartText.Text.Length;
                if (countA != countC)
                {
                    TestStartText.SelectionStart = countB + 1;
                }
                else
                {
                    TestStartText.SelectionStart = countB;
                }
            }
            catch (Exception) { }
        }

        //测试开始根据减号按钮
        private void TestStartReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int countA = TestStartText.Text.Length;
                int countB = TestStartText.SelectionStart;  //光标位置

                string text = ProcessingDataValue(TestStartText.Text, countB, 0, 200, 1, -1, 3);
                TestStartText.Text = text;

                int countC = TestStartText.Text.Length;
                if (countA != countC)
                {
                    TestStartText.SelectionStart = countB + 1;
                }
                else
                {
                    TestStartText.SelectionStart = countB;
                }
            }
            catch (Exception) { }
        }

        //测试结束根据加号按钮
        private void TestStopAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int countA = TestStopText.Text.Length;
                int countB = TestStopText.SelectionStart;  //光标位置

                // The stop row buttons mirror the start row buttons.
                string text = ProcessingDataValue(TestStopText.Text, countB, 0, 200, 1, 1, 3);
                TestStopText.Text = text;

                int countC = TestStopText.Text.Length;
                if (countA != countC)
                {
                    TestStopText.SelectionStart = countB + 1;
                }
                else
                {
                    TestStopText.SelectionStart = countB;
                }
            }
            catch (Exception) { }
        }

        //测试结束根据减号按钮
        private void TestStopReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int countA = TestStopText.Text.Length;
                int countB = TestStopText.SelectionStart;  //光标位置

                string text = ProcessingDataValue(TestStopText.Text, countB, 0, 200, 1, -1, 3);
                TestStopText.Text = text;

                int countC = TestStopText.Text.Length;
                if (countA != countC)
                {
                    TestStopText.SelectionStart = countB + 1;
                }
                else
                {
                    TestStopText.SelectionStart = countB;
                }
            }
            catch (Exception) { }
        }

        //数据表进入编辑
        private void CellEditStarting(object sender, DataGridBeginningEditEventArgs e)
        {
            try
            {
                // Stores the edited column's display index; CellEditEnding uses it to pick which
                // rule to apply. DisplayIndex is the on-screen position, not the column's position
                // in the Columns collection.
                cellEditColumn = TestDataGrid.CurrentColumn.DisplayIndex;
            }
            catch (Exception) { }
        }

        //数据表退出编辑
        private void CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                // Rewrites the edited text before the grid commits it. Column 0 uses the voltage
                // settings, column 1 the current settings and column 2 fixed arguments. Any other
                // column gets its text written back unchanged. An exception, such as a non-numeric
                // inVoltage or an editor that is not a TextBox, leaves the typed text as it is.
                string judgeValue = (e.EditingElement as TextBox).Text;
                if (cellEditColumn == 0)
                {
                    double nowMaxVoltageValue = maxVoltageValue0;
                    // When inVoltage is above 6, the voltage bound drops to inVoltage − 1.01 if
                    // that is below maxVoltageValue0. Example: inVoltage 10 and maxVoltageValue0
                    // 30 give 8.99. With inVoltage 5, maxVoltageValue0 is used unchanged.
                    if (double.Parse(inVoltage.Text) > 6)
                    {
                        if (nowMaxVoltageValue > double.Parse(inVoltage.Text) - 1.01)
                        {
                            nowMaxVoltageValue = double.Parse(inVoltage.Text) - 1.01;
                            if (nowMaxVoltageValue > maxVoltageValue0)
                            {
                                nowMaxVoltageValue = maxVoltageValue0;
                            }
                        }
                    }
                    judgeValue = GetJudgeValue(judgeValue, nowMaxVoltageValue, minVoltageValue0, voltageDecimal, 4);
                }
                else if (cellEditColumn == 1)
                {
                    judgeValue = GetJudgeValue(judgeValue, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
                }
                else if (cellEditColumn == 2)
                {
                    // Column 2 uses the fixed arguments 9999, 1 and 0 rather than device settings.
                    // TestFirstSendAutomatic later parses a row's Delayed value as an integer.
                    judgeValue = GetJudgeValue(judgeValue, 9999, 1, 0, 4);
                }
                (e.EditingElement as TextBox).Text = judgeValue;
            }
            catch (Exception) { }
        }

        //自动频
        private void AutomaticButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Automatic mode makes DataGridTextColumn2 editable and paints it with the normal
                // grid foreground. Manual mode below reverses both and swaps which canvas is
                // shown.
                AutomaticCanvas.Visibility = Visibility.Visible;
                ManualCanvas.Visibility = Visibility.Hidden;
                DataGridTextColumn2.IsReadOnly = false;
                DataGridTextColumn2.Foreground = ChangeSignalLamp(Properties.Resources.datagrid_foreground_color);
            }
            catch { }
        }

        //手动频
        private void ManualButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                AutomaticCanvas.Visibility = Visibility.Hidden;
                ManualCanvas.Visibility = Visibility.Visible;
                DataGridTextColumn2.IsReadOnly = true;
                DataGridTextColumn2.Foreground = ChangeSignalLamp(Properties.Resources.manual_border_border_color);
            }
            catch { }
        }

        //单次(试运行)
        private void TestSingleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A run needs exactly 200 rows in testDataList, matching the 200 used for the
                // start and stop rows. Otherwise a message is shown and nothing is sent.
                if (testDataList.Count != 200)
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.inner_data_not_null);
                    return;
                }
                TestDataGrid.Items.Refresh();
                // testType 2 marks a manual step. When isOpen is false, only the open command is
                // sent here and no row leaves this method.
                if (serial.IsOpen)
                {
                    //发送单次开启
                    testType = 2;
                    if (!isOpen)
                    {
                        SendOpenByte(true);
                    }
                    else
                    {
                        TestFirstSendManual();
                    }
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions whose text contains the portssend resource produce a message;
                // any other exception is ignored.
                if (ex.ToString().Contains(Properties.Resources.portssend))
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_not_open);
                    return;
                }
            }
        }

        //结束
        private void TestEndButton2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // testType −1 and the disabled end button are set before the port check, so they
                // change even when the port is closed.
                testType = -1;
                TestEndBorder2.IsEnabled = false;
                TestEndBorder2.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);

                if (serial.IsOpen)
                {
                    // The pointer has wrapped (with or without cycles left), so the last row shown
                    // as running is the stop row, as TestFirstSendManual treats it.
                    if (nextNum == int.Parse(TestStartText.Text))
                    {
                        testDataList[int.Parse(TestStopText.Text) - 1].State = Properties.Resources.tes_idle;
                    }
                    else
                    {
                        // nextNum is one past the row that was sent. Right after a reset it is 0,
                        // or 1 after the first row, so index 0 is used instead of a negative one.
                        if (nextNum - 2 < 0)
                        {
                            testDataList[Math.Max(nextNum - 1, 0)].State = Properties.Resources.tes_idle;
                        }
                        else
                        {
                            testDataList[nextNum - 2].State = Properties.Resources.tes_idle;
                        }
                    }
                    // The off command is sent only while isOpen shows the output as on.
                    if (isOpen)
                    {
                        SendOpenByte(false);
                    }

                    TestDataGrid.Items.Refresh();
                    ChangeTestIsEnable(true);
                    // Setting nextNum to 0 and isFirstManual to true makes the next Single press
                    // rerun the first-step setup in TestFirstSendManual. That setup clears every
                    // row state and sets nextNum to the start row.
                    nextNum = 0;
                    nextTestTime = 0;
                    isFirstManual = true;

                    NowCycleText.Text = NowStepsText.Text = Properties.Resources.test_end;

                    // The grid selects and scrolls to the start row; the start row is 1-based,
                    // hence the −1.
                    TestDataGrid.SelectedIndex = int.Parse(TestStartText.Text) - 1;
                    TestDataGrid.ScrollIntoView(testDataList[int.Parse(TestStartText.Text) - 1]);

                    // The log line is a window resource found by the key held in
                    // Properties.Resources.test_end_data. FindResource throws when that key is
                    // missing, and the empty catch absorbs it.
                    PatternText.AppendText(this.FindResource(Properties.Resources.test_end_data).ToString() + Properties.Resources.next_line);
                    PatternText.ScrollToEnd(); //滚动到最后
                    TestSingleButton.IsEnabled = true;

                    // Polling resumes here. With the port closed this branch is skipped, and the
                    // timer is left as it was.
                    loopPortTimer.Start();
                    isSendLoop = true;
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception) { }
        }

        //测试时压频先发送
        private void TestFirstSendManual()
        {
            try
            {
                // Manual stepping: each call that gets past the checks sends one row and moves
                // nextNum on. The first call of a run (isFirstManual) also clears states, rewrites
                // the three boxes, checks that start ≤ stop and logs the start. A failed check
                // returns before polling is touched.
                if (isFirstManual)
                {
                    TestEndBorder2.IsEnabled = true;
                    TestEndBorder2.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                    //初始化
                    foreach (TestDataModel item in testDataList)
                    {
                        item.State = "";
                    }
                    TestDataGrid.Items.Refresh();
                    //处理数据
                    CycleTimesText.Text = GetJudgeValue(CycleTimesText.Text, 999, 1, 0, 3);
                    TestStartText.Text = GetJudgeValue(TestStartText.Text, 200, 1, 0, 3);
                    TestStopText.Text = GetJudgeValue(TestStopText.Text, 200, 1, 0, 3);
                    //第一条先行
                    if (int.Parse(TestStartText.Text) > int.Parse(TestStopText.Text))
                    {
                        OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.tip_6);
                        return;
                    }
                    //设定测试开始结束
                    StartTestChangeStop(int.Parse(TestStartText.Text), int.Parse(TestStopText.Text));
                    PatternText.AppendText(this.FindResource(Properties.Resources.test_start_data).ToString() + Properties.Resources.next_line);
                    PatternText.ScrollToEnd(); //滚动到最后
                }
                // Polling stops here and is restarted after the send or in the finished branch.
                // The thread then sleeps 300 ms before any frame is written.
                isSendLoop = false;
                loopPortTimer.Stop();
                System.Threading.Thread.Sleep(300);
                //是否应该最后发送
                if (testCycles != 0)
                {
                    // Shows the cycle in progress, counting up. With 3 cycles, testCycles 3 shows
                    // 1 and testCycles 1 shows 3. On a run's first call testCycles still holds its
                    // earlier value, but the first-step branch below overwrites this text with
                    // test_select_one.
                    NowCycleText.Text = GetJudgeValue((int.Parse(CycleTimesText.Text) - testCycles + 1).ToString(), 999, 0, 0, 3);
                }
                // All cycles are done: testCycles reached 0 when the pointer last wrapped back to
                // the start row. Polling is restored and a message is shown, and nothing is sent.
                if (testCycles == 0 && nextNum == int.Parse(TestStartText.Text))
                {
                    loopPortTimer.Start();
                    isSendLoop = true;
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.tip_11);
                    return;
                }
                //刷新界面测试状态
                if (isFirstManual)
                {
                    // First step of a run: the setup controls are locked, the start row is marked
                    // as running, and testCycles is loaded from the cycle box.
                    isFirstManual = false;
                    ChangeTestIsEnable(false);
                    nextNum = int.Parse(TestStartText.Text);
                    testDataList[nextNum - 1].State = this.FindResource(Properties.Resources.test_state_data).ToString();
                    TestDataGrid.Items.Refresh();
                    testCycles = int.Parse(CycleTimesText.Text);
                    NowCycleText.Text = Properties.Resources.test_select_one;
                }
                else
                {
                    // nextNum equal to the start row means the last send wrapped. In that case the
                    // stop row goes idle and StartTestChangeStop is applied again. Otherwise the
                    // row before the current one goes idle: nextNum − 1 is the current 0-based
                    // index, so nextNum − 2 is the previous one.
                    if (nextNum == int.Parse(TestStartText.Text))
                    {
                        testDataList[int.Parse(TestStopText.Text) - 1].State = Properties.Resources.tes_idle;
                        StartTestChangeStop(int.Parse(TestStartText.Text), int.Parse(TestStopText.Text));
                    }
                    else
                    {
                        testDataList[nextNum - 2].State = Properties.Resources.tes_idle;
                    }
                    testDataList[nextNum - 1].State = this.FindResource(Properties.Resources.test_state_data).ToString();
                    TestDataGrid.Items.Refresh();
                }
                TestDataGrid.SelectedIndex = nextNum - 1;
                NowStepsText.Text = GetJudgeValue(nextNum.ToString(), 200, 0, 0, 3);
                TestDataGrid.ScrollIntoView(testDataList[nextNum - 1]);
                //发送数据的处理
                byte[] sendbyte = GetTestSendByte(testDataList[nextNum - 1].Voltage, testDataList[nextNum - 1].Current);
                SendPortData(sendbyte, false);
                loopPortTimer.Start();
                isSendLoop = true;

                // After sending, nextNum moves to the next 1-based row. Past the stop row it wraps
                // to the start row and uses up a cycle. Example: start 3, stop 5 and 2 cycles send
                // rows 3, 4, 5 (testCycles becomes 1), then 3, 4, 5 again (testCycles 0). The next
                // press then hits the finished check above.
                if (nextNum + 1 > int.Parse(TestStopText.Text))
                {
                    testCycles--;
                    nextNum = int.Parse(TestStartText.Text);
                }
                else
                {
                    nextNum++;
                }
            }
            catch (Exception ex)
            {
                if (ex.ToString().Contains(Properties.Resources.portssend))
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_not_open);
                    return;
                }
            }
        }

        //自动开始
        private void TestStartRunButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same 200-row requirement as the single step applies here.
                if (testDataList.Count != 200)
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.inner_data_not_null);
                    return;
                }
                TestDataGrid.Items.Refresh();
                if (serial.IsOpen)
                {
                    //初始化
                    foreach (TestDataModel item in testDataList)
                    {
                        item.State = "";
                    }
                    TestDataGrid.Items.Refresh();
                    //处理数据
                    CycleTimesText.Text = GetJudgeValue(CycleTimesText.Text, 999, 1, 0, 3);
                    TestStartText.Text = GetJudgeValue(TestStartText.Text, 200, 1, 0, 3);
                    TestStopText.Text = GetJudgeValue(TestStopText.Text, 200, 1, 0, 3);

                    // Unlike the manual path, the boxes are rewritten and start ≤ stop is checked
                    // before testType or the open command is touched.
                    if (int.Parse(TestStartText.Text) > int.Parse(TestStopText.Text))
                    {
                        OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.tip_6);
                        return;
                    }
                    //发送自动开启
                    testType = 1;
                    // testType 1 marks an automatic run. With isOpen false, only the open command
                    // is sent from here.
                    if (!isOpen)
                    {
                        SendOpenByte(true);
                    }
                    else
                    {
                        TestFirstSendAutomatic();
                    }
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception ex)
            {
                if (ex.ToString().Contains(Properties.Resources.portssend))
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_not_open);
                    return;
                }
            }
        }

        //自动时开始处理
        private void TestFirstSendAutomatic()
        {
            try
            {
                // Sets up an automatic run from the rewritten boxes, with testCycles from the
                // cycle box and nextNum at the start row. It then locks the setup controls,
                // enables end and pause, and disables automatic start.
                testCycles = int.Parse(CycleTimesText.Text);

                // GetJudgeValue is given the test_select_one resource text here, while the manual
                // path assigns that resource directly.
                NowCycleText.Text = GetJudgeValue(Properties.Resources.test_select_one, 200, 0, 0, 3);

                nextNum = int.Parse(TestStartText.Text);
                StartTestChangeStop(int.Parse(TestStartText.Text), int.Parse(TestStopText.Text));
                PatternText.AppendText(this.FindResource(Properties.Resources.test_work_data).ToString() + Properties.Resources.next_line);
                PatternText.ScrollToEnd(); //滚动到最后

                //改变状态
                ChangeTestIsEnable(false);
                TestEndBorder1.IsEnabled = true;
                TestEndBorder1.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                AutomaticStartBorder.IsEnabled = false;
                AutomaticStartBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                TestStartPauseBorder.IsEnabled = true;
                TestStartPauseBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);

                // As in the manual path, polling stops and the thread sleeps 300 ms before the
                // first row is written.
                isSendLoop = false;
                loopPortTimer.Stop();
                System.Threading.Thread.Sleep(300);

                // Shows the remaining delay of the current step in its state cell. The delay is
                // parsed as an integer, so a non-integer delay throws here; the catch then ends
                // the test, restarting the polling, and shows a message.
                testDataList[nextNum - 1].State = int.Parse(testDataList[nextNum - 1].Delayed).ToString() + Properties.Resources.tes;
                TestDataGrid.Items.Refresh();

                TestDataGrid.SelectedIndex = nextNum - 1;
                NowStepsText.Text = GetJudgeValue(nextNum.ToString(), 200, 0, 0, 3);
                TestDataGrid.ScrollIntoView(testDataList[nextNum - 1]);

                //开始测试自动发送第一条数据
                testDataList[nextNum - 1].State = int.Parse(testDataList[nextNum - 1].Delayed).ToString() + Properties.Resources.tes;
                TestDataGrid.Items.Refresh();
                // Sends the start row. nextNum is left pointing at the row just sent, whereas
                // TestFirstSendManual advances it after sending.
                byte[] sendbyte = GetTestSendByte(testDataList[nextNum - 1].Voltage, testDataList[nextNum - 1].Current);
                SendPortData(sendbyte, false);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception ex)
            {
                if (ex.ToString().Contains(Properties.Resources.portssend))
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_not_open);
                    return;
                }
                TestEnd1Config();
                OpenInfoWindow(Properties.Resources.error, Properties.Resources.round_data_not_double);
            }
        }

        //自动时测试暂停
        private void TestStartPauseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Pause is accepted only while testType is 1 (started) or 3 (resumed). It sets 4
                // before the port check, so the flag changes even if the port is closed.
                if (testType == 1 || testType == 3)
                {
                    testType = 4;
                    if (serial.IsOpen)
                    {
                        AutomaticStartBorder.IsEnabled = false;
                        TestStartPauseBorder.IsEnabled = false;
                        TestStartPauseBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                        CarryOnBorder.IsEnabled = true;
                        CarryOnBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                        PatternText.AppendText(this.FindResource(Properties.Resources.test_close_data).ToString() + Properties.Resources.next_line);
                        PatternText.ScrollToEnd(); //滚动到最后
                        if (isOpen)
                        {
                            SendOpenByte(false);
                        }
                        // The pause path starts the timer and sets isSendLoop after the off
                        // command, without stopping the timer first.
                        loopPortTimer.Start();
                        isSendLoop = true;
                    }
                    else
                    {
                        OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                    }
                }
            }
            catch (Exception) { }
        }

        //继续
        private void CarryOnbutton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Continue applies only when testType is 4 and changes it to 3. With isOpen false,
                // only the open command is sent.
                if (testType == 4)
                {
                    testType = 3;
                    if (serial.IsOpen)
                    {
                        if (!isOpen)
                        {
                            SendOpenByte(true);
                        }
                        else
                        {
                            CarryOnTest();
                        }
                    }
                    else
                    {
                        OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                    }
                }
            }
            catch (Exception) { }
        }

        private void CarryOnTest()
        {
            try
            {
                // Resumes by sending row nextNum − 1 again without advancing nextNum, and swaps
                // the pause and continue buttons back.
                TestDataGrid.Items.Refresh();
                TestStartPauseBorder.IsEnabled = true;
                TestStartPauseBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                CarryOnBorder.IsEnabled = false;
                CarryOnBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                PatternText.AppendText(this.FindResource(Properties.Resources.test_start_continue_data).ToString() + Properties.Resources.next_line);
                PatternText.ScrollToEnd(); //滚动到最后

                // Polling stops for the send, but without the 300 ms sleep used by the two start
                // methods.
                isSendLoop = false;
                loopPortTimer.Stop();

                TestDataGrid.Items.Refresh();

                TestDataGrid.SelectedIndex = nextNum - 1;
                NowStepsText.Text = GetJudgeValue(nextNum.ToString(), 200, 0, 0, 3);
                TestDataGrid.ScrollIntoView(testDataList[nextNum - 1]);

                byte[] sendbyte = GetTestSendByte(testDataList[nextNum - 1].Voltage, testDataList[nextNum - 1].Current);
                SendPortData(sendbyte, false);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception) { }
        }

        //自动结束
        private void TestEndButton1_Click(object sender, RoutedEventArgs e)
        {
            // Ending an automatic run is left entirely to ChangeTestEnd.
            ChangeTestEnd();
        }
    }
}
