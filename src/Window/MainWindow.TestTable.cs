/*
 * Runs the stepped test table and its related tools. An automatic test walks rows from the start
 * step to the stop step and repeats that span for a number of cycles. Each row is sent as one 0x10
 * register write of its voltage and current. The fields nextNum (a 1-based step), testReadCount
 * and nextTestTime are shared: TestCountTime measures the running step's delay against
 * testReadCount, SendNextTestByte moves on and resets the count, and TestEnd1Config clears them
 * all. Other handlers lock the settings during a run, check the cycle, step and cell inputs, drive
 * the chart menu, clearing and image or xlsx export, and show lock state and progress in the
 * firmware and logo upgrade windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using BravoNia.Helper;
using BravoNia.Model;

namespace BravoNia.Window
{
    /// <summary>
    /// Test sequence and scans, chart tools, firmware/logo upgrade state.
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        #region 测试

        /// <summary>
        /// Voltage and current as one 0x10 write of registers 0x08 (V) and 0x09 (I), the set values
        /// ChangeLoopUi reads back at bytes 11-14. Values are scaled by the model's decimals and
        /// sent high byte first; address and CRC are placed by the sender.
        /// </summary>
        private byte[] GetTestSendByte(string voltage, string current)
        {
            byte[] sendByte = new byte[13] { 0x01, 0x10, 0x00, 0x08, 0x00, 0x02, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // For example, if GetRegisterValue returns 1250 (0x04E2), bytes 7 and 8 become 0x04
            // and 0xE2. The byte casts keep only the low 16 bits of each value.
            int voltageInt = GetRegisterValue(voltage, voltageDecimal);
            int currentInt = GetRegisterValue(current, currentDecimal);
            sendByte[7] = (byte)(voltageInt >> 8);
            sendByte[8] = (byte)voltageInt;
            sendByte[9] = (byte)(currentInt >> 8);
            sendByte[10] = (byte)currentInt;
            return sendByte;
        }

        /// <summary>
        /// Automatic test: shows the frames left of the running step (Delayed counts loop replies)
        /// in its state cell and returns that count.
        /// </summary>
        private int TestCountTime()
        {
            try
            {
                // nextNum is a 1-based step number, so the row index is nextNum - 1. For example,
                // Delayed "10" with testReadCount 4 gives 6, and the state cell shows "6_"
                // followed by the localized in-progress text.
                nextTestTime = int.Parse(testDataList[nextNum - 1].Delayed) - testReadCount;
                // Once more replies than the delay have been counted, the value is held at 0
                // rather than shown as negative.
                if (nextTestTime < 0)
                {
                    nextTestTime = 0;
                }
                testDataList[nextNum - 1].State = nextTestTime.ToString() + "_" + FindResource("str_InProgress").ToString();
                TestDataGrid.Items.Refresh();
            }
            catch (Exception)
            {
            }
            // If the parse or the index fails (for example nextNum is 0 with no step running), the
            // exception is swallowed and the field's earlier value is returned unchanged.
            return nextTestTime;
        }

        /// <summary>
        /// Automatic test: the running step's delay is over, so move to the next step (wrapping to
        /// the start step and using up one cycle after the stop step) and send it. After the last
        /// cycle the test ends.
        /// </summary>
        private void SendNextTestByte()
        {
            try
            {
                // The counter restarts here so the next step's delay is measured from zero.
                // TestCountTime subtracts this counter from the step's Delayed value.
                testReadCount = 0;
                // Start and stop are 1-based step numbers read from the text boxes. If either
                // cannot be parsed, the catch abandons the move and nothing is sent.
                int startInt = int.Parse(TestStartText.Text);
                int stopInt = int.Parse(TestStopText.Text);
                // Clears the finished step's state cell before the pointer moves.
                testDataList[nextNum - 1].State = "";

                // Wraps after the stop step. For example, with stop 5 and nextNum 5, 6 > 5 uses up
                // one cycle and goes back to the start step. With nextNum 3, the pointer just
                // moves to 4.
                if (nextNum + 1 > stopInt)
                {
                    testCycles--;
                    // Returns before any frame is built, so the last cycle sends nothing after the
                    // stop step.
                    if (testCycles <= 0)
                    {
                        ChangeTestEnd();
                        OpenInfoWindow("str_Prompt", "str_Notes2");
                        return;
                    }
                    nextNum = startInt;
                    StartTestChangeStop(startInt, stopInt);
                    // The cycle shown is the total minus the cycles left plus one. For example, a
                    // total of 3 with testCycles now 2 after the first wrap shows 2.
                    NowCycleText.Text = GetJudgeValue((int.Parse(CycleTimesText.Text) - testCycles + 1).ToString(), 999, 0, 0, 3);
                }
                else
                {
                    nextNum++;
                }

                // testReadCount was just set to 0, so the state cell starts at the full delay of
                // the new step.
                testDataList[nextNum - 1].State = int.Parse(testDataList[nextNum - 1].Delayed).ToString() + "_" + FindResource("str_InProgress").ToString();
                TestDataGrid.Items.Refresh();
                // Selects and scrolls to the running row so it stays in view during the run.
                TestDataGrid.SelectedIndex = nextNum - 1;
                NowStepsText.Text = GetJudgeValue(nextNum.ToString(), 200, 0, 0, 3);
                TestDataGrid.ScrollIntoView(testDataList[nextNum - 1]);

                // The frame is kept in nextTestSendByte, built from the new row's text values.
                nextTestSendByte = GetTestSendByte(testDataList[nextNum - 1].Voltage, testDataList[nextNum - 1].Current);
                // Loop polling is stopped and isSendLoop cleared while the step frame is sent,
                // then both are restored. This keeps a poll from firing during this send.
                loopPortTimer.Stop();
                isSendLoop = false;
                SendPortData(nextTestSendByte, false, true);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ends an automatic or manual test (both end buttons, and the last automatic step):
        /// switches the output off, unlocks the controls and resets the step pointer.
        /// </summary>
        private void TestEnd1Config()
        {
            try
            {
                // testType is set to -1 when a test ends. This runs before the connection check,
                // so it happens even when no link is present.
                testType = -1;
                // Both end buttons, start/pause and carry-on are greyed and disabled, and only
                // automatic start is left usable. These buttons change in every case, including
                // the no-connection branch below.
                TestEndBorder1.IsEnabled = false;
                TestEndBorder1.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                TestEndBorder2.IsEnabled = false;
                TestEndBorder2.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                TestStartPauseBorder.IsEnabled = false;
                TestStartPauseBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                CarryOnBorder.IsEnabled = false;
                CarryOnBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                AutomaticStartBorder.IsEnabled = true;
                AutomaticStartBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);

                // The reset below needs the serial port or Wi-Fi link. Without either, only the
                // warning is shown, and nextNum, the counters and the step states keep their
                // values.
                if (serial.IsOpen || isWifiOnline)
                {
                    foreach (TestDataModel item in testDataList)
                    {
                        item.State = "";
                    }

                    // The off frame is sent only when isOpen shows the output as on.
                    if (isOpen)
                    {
                        SendOpenByte(false);
                    }

                    TestDataGrid.Items.Refresh();
                    ChangeTestIsEnable(true);

                    // Every shared test counter is cleared, so a new run does not inherit an old
                    // step pointer, elapsed count or remaining time.
                    nextNum = 0;
                    nextTestTime = 0;
                    testReadCount = 0;
                    isFirstManual = true;
                    NowCycleText.Text = NowStepsText.Text = "---";

                    // TestStartText holds a 1-based step, so the start row is highlighted again. A
                    // non-numeric value throws into the silent catch, which skips the status text
                    // and the loop restart below.
                    TestDataGrid.SelectedIndex = int.Parse(TestStartText.Text) - 1;
                    TestDataGrid.ScrollIntoView(testDataList[int.Parse(TestStartText.Text) - 1]);

                    // The end message goes to the Wi-Fi info text when Wi-Fi is connected, and to
                    // the pattern info text otherwise.
                    if (isWifiConnect)
                    {
                        SetWifiInfoTextDelegate(FindResource("str_TestEnd").ToString());
                    }
                    else
                    {
                        PatternInfo(FindResource("str_TestEnd").ToString());
                    }

                    // Loop polling resumes, matching the stop/start pair in SendNextTestByte.
                    loopPortTimer.Start();
                    isSendLoop = true;
                }
                else
                {
                    OpenInfoWindow("str_Prompt", "str_Notes3");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Locks (false) or unlocks (true) the test settings and everything that must not change
        /// while a test runs.
        /// </summary>
        private void ChangeTestStyle(bool isEnable)
        {
            TestStopCanvas.IsEnabled = isEnable;
            TestStartCanvas.IsEnabled = isEnable;
            ManualButton.IsEnabled = isEnable;
            AutomaticButton.IsEnabled = isEnable;
            TestDataGrid.IsEnabled = isEnable;
            CycleCanvas.IsEnabled = isEnable;
            OnlineBorder.IsEnabled = isEnable;
            OpenBorder.IsEnabled = isEnable;
            BasicButton.IsEnabled = isEnable;
            MoreButton.IsEnabled = isEnable;
            WifiwifiConnectBorder.IsEnabled = isEnable;
            WifiConnectBorder.IsEnabled = isEnable;

            if (isEnable)
            {
                // On unlock, the firmware and logo upgrade buttons come back only over an open
                // serial port with a configured model. Otherwise they keep the disabled state set
                // by the lock branch.
                if (serial.IsOpen && productModelNumber != NoConfiguration.NO_PRODUCTMODEL)
                {
                    FirmUpgradeButton.IsEnabled = isEnable;
                    LogoUpgradeButton.IsEnabled = isEnable;
                }

                SaveToLocalBorder.IsEnabled = true;
                SaveToLocalBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                TestBorder.BorderBrush = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                // Scan run borders show as operable and the stop borders as inoperable, matching
                // the idle state.
                VoltageScanRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                VoltageScanStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                ElectricCurrentRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                ElectricCurrentStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
            }
            else
            {
                // On lock, both upgrade buttons are disabled whatever the connection.
                FirmUpgradeButton.IsEnabled = isEnable;
                LogoUpgradeButton.IsEnabled = isEnable;

                // A half-typed cell is dropped rather than committed during a run.
                TestDataGrid.CancelEdit();
                SaveToLocalBorder.IsEnabled = false;
                SaveToLocalBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                TestBorder.BorderBrush = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                VoltageScanRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                VoltageScanStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                ElectricCurrentRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                ElectricCurrentStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
            }

            // Both scan canvases follow the same flag, so no scan can start during a test.
            VoltageScanCanvas.IsEnabled = isEnable;
            CurrentScanCanvas.IsEnabled = isEnable;
        }

        //循环次数、开始步、结束步（及从机地址）：+/- 按光标所在位步进
        private void StepTestText(TextBox textBox, double maxValue, int isAdd)
        {
            try
            {
                // The length is compared before and after stepping. When it changes (a digit was
                // added or removed), the cursor moves by isAdd, one place right on + and left on
                // -. Otherwise it stays where it was.
                int currLength = textBox.Text.Length;
                int cursorPosition = textBox.SelectionStart;
                textBox.Text = ProcessingDataValue(textBox.Text, cursorPosition, 0, maxValue, 1, isAdd, 3);
                if (currLength != textBox.Text.Length)
                {
                    textBox.SelectionStart = cursorPosition + isAdd;
                }
                else
                {
                    textBox.SelectionStart = cursorPosition;
                }
            }
            catch (Exception)
            {
            }
        }

        //输入后范围检查：循环 1-999，步 1-200，从机地址 1-255
        private void JudgeTestText(TextBox textBox, double maxValue)
        {
            try
            {
                // The minimum is 1 with no decimals. If GetJudgeValue throws (for example on
                // non-numeric text), the text is left as typed and an error window is shown.
                textBox.Text = GetJudgeValue(textBox.Text, maxValue, 1, 0, 3);
            }
            catch
            {
                OpenInfoWindow("str_Error", "round_data_not_double");
            }
        }

        /// <summary>
        /// The +/- handlers pass the same maxima as the LostFocus checks, 999 for cycles and 200
        /// for the start and stop steps, so stepping and typing share one upper limit.
        /// </summary>
        private void CycleTimesAdd_Click(object sender, RoutedEventArgs e)
        {
            StepTestText(CycleTimesText, 999, 1);
        }

        private void CycleTimesReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTestText(CycleTimesText, 999, -1);
        }

        private void TestStartAdd_Click(object sender, RoutedEventArgs e)
        {
            StepTestText(TestStartText, 200, 1);
        }

        private void TestStartReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTestText(TestStartText, 200, -1);
        }

        private void TestStopAdd_Click(object sender, RoutedEventArgs e)
        {
            StepTestText(TestStopText, 200, 1);
        }

        private void TestStopReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTestText(TestStopText, 200, -1);
        }

        private void CycleTimes_LostFocus(object sender, RoutedEventArgs e)
        {
            JudgeTestText(CycleTimesText, 999);
        }

        private void TestStart_LostFocus(object sender, RoutedEventArgs e)
        {
            JudgeTestText(TestStartText, 200);
        }

        private void TestStop_LostFocus(object sender, RoutedEventArgs e)
        {
            JudgeTestText(TestStopText, 200);
        }

        // Return moves the focus away, so LostFocus checks the value (as Enter_Down does).
        private void CycleTimes_Down(object sender, KeyEventArgs e)
        {
            Enter_Down(sender, e);
        }

        private void TestStart_Down(object sender, KeyEventArgs e)
        {
            Enter_Down(sender, e);
        }

        private void TestStop_Down(object sender, KeyEventArgs e)
        {
            Enter_Down(sender, e);
        }

        //自动
        private void AutomaticButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Automatic mode makes DataGridTextColumn2 editable with the normal foreground.
                // ManualButton_Checked reverses both and swaps which canvas is visible.
                AutomaticCanvas.Visibility = Visibility.Visible;
                ManualCanvas.Visibility = Visibility.Hidden;
                DataGridTextColumn2.IsReadOnly = false;
                DataGridTextColumn2.Foreground = ChangeSignalLamp(Properties.Resources.datagrid_foreground_color);
            }
            catch
            {
            }
        }

        //手动：延迟列不用，只读变灰
        private void ManualButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                AutomaticCanvas.Visibility = Visibility.Hidden;
                ManualCanvas.Visibility = Visibility.Visible;
                DataGridTextColumn2.IsReadOnly = true;
                DataGridTextColumn2.Foreground = ChangeSignalLamp(Properties.Resources.manual_border_border_color);
            }
            catch
            {
            }
        }

        //数据表进入编辑
        private void CellEditStarting(object sender, DataGridBeginningEditEventArgs e)
        {
            try
            {
                // The display index is stored so CellEditEnding knows which limits to apply. If
                // there is no current column, the exception is swallowed and the previous index
                // stays.
                cellEditColumn = TestDataGrid.CurrentColumn.DisplayIndex;
            }
            catch (Exception)
            {
            }
        }

        //数据表退出编辑：0 电压，1 电流，2 延迟(1-9999)
        private void CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            try
            {
                // If the editing element is not a TextBox, editText is null and the catch leaves
                // the cell as typed.
                TextBox editText = e.EditingElement as TextBox;
                string judgeValue = editText.Text;
                if (cellEditColumn == 0)
                {
                    // The voltage limit is lowered to the input reading minus 1.01 when the input
                    // is above 6 and the model maximum would exceed that. For example, input 24
                    // with a maximum of 60 gives 22.99. With input 6 or lower, the model maximum
                    // applies.
                    double nowMaxVoltageValue = maxVoltageValue0;
                    if (double.Parse(inVoltage.Text) > 6 && nowMaxVoltageValue > double.Parse(inVoltage.Text) - 1.01)
                    {
                        nowMaxVoltageValue = double.Parse(inVoltage.Text) - 1.01;
                    }
                    judgeValue = GetJudgeValue(judgeValue, nowMaxVoltageValue, minVoltageValue0, voltageDecimal, 4);
                }
                else if (cellEditColumn == 1)
                {
                    // Current is clamped to the model's range with the current decimals.
                    judgeValue = GetJudgeValue(judgeValue, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
                }
                else if (cellEditColumn == 2)
                {
                    // The delay becomes a whole number from 1 to 9999.
                    judgeValue = GetJudgeValue(judgeValue, 9999, 1, 0, 4);
                }
                // The checked value is written back into the editor before the edit commits, so
                // the row receives the corrected text.
                editText.Text = judgeValue;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 曲线工具

        private void OpenMenu_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Closing first means a click on a popup that is already open reopens it instead
                // of doing nothing.
                LinesPopup.IsOpen = false;
                LinesPopup.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }

        private void OpenMenu1_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LinesPopup1.IsOpen = false;
                LinesPopup1.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }

        // The popup stays open while the pointer is over the chart canvas (the popup lies on it).
        private void ClosePopupOutside(System.Windows.Controls.Primitives.Popup popup, Canvas canvas, MouseEventArgs e)
        {
            try
            {
                // The pointer is measured against the canvas. Any point left of, above, right of
                // or below its actual size closes the popup.
                Point relativePoint = e.GetPosition(canvas);
                if (relativePoint.X < 0 || relativePoint.Y < 0 || relativePoint.X > canvas.ActualWidth || relativePoint.Y > canvas.ActualHeight)
                {
                    popup.IsOpen = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The click and mouse-leave handlers for each chart share this bounds check.
        /// </summary>
        private void ClosePopup_click(object sender, MouseEventArgs e)
        {
            ClosePopupOutside(LinesPopup, LinesCanvas, e);
        }

        private void ClosePopup1_click(object sender, MouseEventArgs e)
        {
            ClosePopupOutside(LinesPopup1, LinesCanvas1, e);
        }

        private void LeavePopup_Mouse(object sender, MouseEventArgs e)
        {
            ClosePopupOutside(LinesPopup, LinesCanvas, e);
        }

        private void LeavePopup_Mouse1(object sender, MouseEventArgs e)
        {
            ClosePopupOutside(LinesPopup1, LinesCanvas1, e);
        }

        //清空曲线
        private void CleaningCurve_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;
                // readCount restarts at 1, both point collections are emptied, and the export list
                // is replaced with a new empty one. OutExcel_Click then holds only readings added
                // after the clear.
                readCount = 1;
                pointsA.Clear();
                pointsV.Clear();
                excelDataList = new List<ExcelDataModel>();
            }
            catch (Exception)
            {
            }
        }

        //曲线截图
        private void OutPrintScreen_Click(object sender, RoutedEventArgs e)
        {
            LinesPopup.IsOpen = false;
            SaveFrameworkElementToImage(LinesCanvas);
        }

        private void OutPrintScreen1_Click(object sender, RoutedEventArgs e)
        {
            LinesPopup1.IsOpen = false;
            SaveFrameworkElementToImage(LinesCanvas1);
        }

        public void SaveFrameworkElementToImage(FrameworkElement ui)
        {
            try
            {
                // The bitmap uses the element's actual size, truncated to whole pixels at 96 DPI.
                // An element with zero width or height makes construction throw, which leads to
                // the error window.
                RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)ui.ActualWidth, (int)ui.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                renderTarget.Render(ui);
                JpegBitmapEncoder image = new JpegBitmapEncoder();
                image.Frames.Add(BitmapFrame.Create(renderTarget));
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "JPEG(*.jpeg)|*.jpeg";
                // The default file name is the local time as yyyyMMddHHmmss.
                dialog.FileName = DateTime.Now.ToString("yyyyMMddHHmmss");
                dialog.AddExtension = true;
                dialog.RestoreDirectory = true;
                // ShowDialog returns a nullable bool. On cancel, nothing is written and no message
                // is shown.
                if (dialog.ShowDialog() == true)
                {
                    // FileMode.Create overwrites any existing file of that name.
                    using (FileStream fs = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        image.Save(fs);
                    }
                    OpenInfoWindow("title1", "ScreenSavedSuccessfully");
                }
            }
            catch (Exception)
            {
                OpenInfoWindow("title3", "出现陌生问题EXCELexport");
            }
        }

        //导出Excel：ChangeLoopUi 收集的每帧读数
        private void OutExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "EXCEL(*.xlsx)|*.xlsx";
                dialog.FileName = DateTime.Now.ToString("yyyyMMddHHmmss");
                dialog.AddExtension = true;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == true)
                {
                    NPOI.XSSF.UserModel.XSSFWorkbook workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                    NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet("Sheet1");
                    // Row 0 holds six localized or fixed headers. Reading i goes in row i + 1 in
                    // the same column order. An empty list writes a file with only the header row.
                    NPOI.SS.UserModel.IRow row = sheet.CreateRow(0);
                    row.CreateCell(0).SetCellValue(FindResource("yc").ToString());
                    row.CreateCell(1).SetCellValue(FindResource("dy").ToString());
                    row.CreateCell(2).SetCellValue(FindResource("dl").ToString());
                    row.CreateCell(3).SetCellValue("Ah");
                    row.CreateCell(4).SetCellValue("Wh");
                    row.CreateCell(5).SetCellValue(FindResource("sj").ToString());
                    for (int i = 0; i < excelDataList.Count; i++)
                    {
                        row = sheet.CreateRow(i + 1);
                        row.CreateCell(0).SetCellValue(excelDataList[i].ReadNum);
                        row.CreateCell(1).SetCellValue(excelDataList[i].OutVoltage);
                        row.CreateCell(2).SetCellValue(excelDataList[i].OutCurrent);
                        row.CreateCell(3).SetCellValue(excelDataList[i].OutAh);
                        row.CreateCell(4).SetCellValue(excelDataList[i].OutWh);
                        row.CreateCell(5).SetCellValue(excelDataList[i].ReadTime);
                    }
                    using (FileStream output = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        workbook.Write(output);
                    }
                    // Uses the same success message key as the screenshot export.
                    OpenInfoWindow("title1", "ScreenSavedSuccessfully");
                }
            }
            catch (Exception)
            {
                OpenInfoWindow("title3", "出现陌生问题EXCELexport");
            }
        }

        #endregion

        #region 升级

        // isLock true: the firmware window can be used again; false: locked while upgrading.
        private void SetFirmUpStateEvent(bool isLock)
        {
            try
            {
                // true gives the dark colour with the borders enabled, and false gives light grey
                // with them disabled. The logo window uses the same pair.
                string color = isLock ? "#333333" : "#FFD7D7D7";
                firmWareWindow.NowBorder.Background = ChangeSignalLamp(color);
                firmWareWindow.NowBorder.IsEnabled = isLock;
                firmWareWindow.NextBorder.Background = ChangeSignalLamp(color);
                firmWareWindow.NextBorder.IsEnabled = isLock;
            }
            catch (Exception)
            {
            }
        }

        private void SetLogoUpStateEvent(bool isLock)
        {
            try
            {
                string color = isLock ? "#333333" : "#FFD7D7D7";
                // All four logo window borders are locked or unlocked together.
                foreach (Border border in new Border[] { logoUpgradeWindow.SelectFileBorder, logoUpgradeWindow.StartButtonBorder, logoUpgradeWindow.ExitButtonBorder, logoUpgradeWindow.ImageProcessingButtonBorder })
                {
                    border.Background = ChangeSignalLamp(color);
                    border.IsEnabled = isLock;
                }
            }
            catch (Exception)
            {
            }
        }

        // windowName: "FIRM"/"FirmUpgradeProgressBar" firmware window, "LOGO"/"LogoUpgradeProgressBar"
        // logo window, "DownStart" both (start of an upgrade).
        private void SetUpProgressBar(double percent, string windowName)
        {
            try
            {
                // "DownStart" makes both flags true and updates both bars. Any unlisted name
                // updates neither.
                bool isFirm = windowName == "FIRM" || windowName == "FirmUpgradeProgressBar" || windowName == "DownStart";
                bool isLogo = windowName == "LOGO" || windowName == "LogoUpgradeProgressBar" || windowName == "DownStart";
                if (isFirm)
                {
                    firmWareWindow.UpProgressBar.Value = percent;
                    // The label is rounded to a whole number, so 42.6 shows as "43%".
                    firmWareWindow.UpFirmUpPercent.Content = percent.ToString("0") + "%";
                }
                if (isLogo)
                {
                    logoUpgradeWindow.UpProgressBar.Value = percent;
                    logoUpgradeWindow.UpFirmUpPercent.Content = percent.ToString("0") + "%";
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
