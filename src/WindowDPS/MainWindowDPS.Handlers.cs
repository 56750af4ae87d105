/*
 * Turns the DPS window's buttons, wheels and text boxes into register frames passed to
 * SendPortData. The frames built here are eight-byte function 3 (read) or function 6 (write one
 * register) frames, plus a 25-byte function 0x10 frame for a whole preset group. Numeric boxes are
 * stepped at the caret digit, clamped and zero-padded, then scaled by 10 to the number of decimals
 * into 16-bit words. Preset reads, test steps and scan steps stop loopPortTimer and clear
 * isSendLoop around their send. Test and scan steps resume polling at once; a preset read resumes
 * it only in SetExitShortWindow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using BravoNia.Helper;
using BravoNia.Model;
using static BravoNia.Window.MainWindow;

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// 串口、设定、快捷存储组、测试、扫描、版本与语言
    /// Registers: 0 V-SET, 1 I-SET (GetTestSendByte), 6 lock, 9 output, 10 backlight (first read from 9:
    /// output, backlight, model, version), 35 recall a preset group, 73/79 end of voltage/current scan,
    /// 80 + 16 * n preset group n (V-SET, I-SET, S-OVP, S-OCP, S-OPP, B-LED, M-PRE, S-INI).
    /// </summary>
    public partial class MainWindowDPS : System.Windows.Window
    {
        #region 串口

        //联机/断开
        private void OnlineButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!isOnline)
                {
                    portName = portNamesCombobox.Text;
                    OnlineOpenConfig();
                    // OnlineOpenConfig has already run when a non-numeric slave address makes this
                    // parse throw; the empty catch then ends the click with no frame sent.
                    addressByte = int.Parse(SlaveAddress.Text);
                    // 读取 9-12：输出状态、背光、型号、版本，回复13字节由AnalysisRead3Data处理
                    isFirstSend = true;
                    isFirstReceive = false;
                    // Modbus-style layout: slave 1, function 3 (read holding registers), start
                    // register 0x0009, count 0x0004, then two zero bytes in the CRC position.
                    byte[] sendbyte = new byte[] { 1, 3, 0, 9, 0, 4, 0, 0 };
                    SendPortData(sendbyte, true);
                }
                else
                {
                    OnlineCloseConfig();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Builds a fresh SerialPort on portName at the given baud rate with 8 data bits and one
        /// stop bit. It subscribes ReceivePortData, then opens the port and flushes both buffers,
        /// returning true only when every step succeeds.
        /// </summary>
        private bool OpenSerial(string baudRate)
        {
            try
            {
                serial = new SerialPort();
                serial.PortName = portName;
                // A threshold of 1 raises DataReceived as soon as one byte arrives, so
                // ReceivePortData can see a reply arrive in several pieces.
                serial.ReceivedBytesThreshold = 1;
                serial.BaudRate = Convert.ToInt32(baudRate);
                serial.DataBits = 8;
                serial.StopBits = StopBits.One;
                serial.ReadTimeout = 5000;
                serial.WriteTimeout = 8000;
                serial.ReadBufferSize = 1024;
                serial.WriteBufferSize = 1024;
                serial.Encoding = Encoding.Default;
                serial.DataReceived += new SerialDataReceivedEventHandler(ReceivePortData);
                serial.Open();
                // Flushing right after Open drops bytes already sitting in the driver buffers, so
                // they are not parsed as part of the first reply.
                serial.DiscardOutBuffer();
                serial.DiscardInBuffer();
                return true;
            }
            catch (Exception)
            {
                // A non-numeric baud rate or a port that cannot be opened lands here; the online
                // state is reset and the OpenCom message is shown.
                OnlineCloseConfig();
                OpenInfoWindow("ErrorTitle", "OpenCom");
                return false;
            }
        }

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

        private void SlaveAddressAdd_Click(object sender, RoutedEventArgs e)
        {
            // The slave address is stepped as a three-digit integer between 1 and 255: "255" plus
            // 1 stays "255", and "1" becomes "002" through zero-padding.
            StepTextValue(SlaveAddress, 0, 255, 1, 1, 3);
        }

        private void SlaveAddressReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTextValue(SlaveAddress, 0, 255, 1, -1, 3);
        }

        #endregion

        #region 数值处理

        /// <summary>
        /// 光标左边的那一位加减1（isAdd为1或-1），限制在min到max，按decimalNum位小数输出并补0到intDecimal位数字。
        /// 例："05.00" 光标在2（小数点前）加1得 "06.00"；光标在0时加减最低位。
        /// </summary>
        private string ProcessingDataValue(string oldValue, int selectionStart, int decimalNum, double maxValue, double minValue, int isAdd, int intDecimal)
        {
            try
            {
                // Parsing uses the current culture; text that does not parse lands in the catch
                // and is returned unchanged.
                double value = double.Parse(oldValue);
                // Either separator counts as the point; with none, the point is taken to sit after
                // the last digit, so a caret at the end of an integer text steps its units.
                int pointIndex = oldValue.IndexOfAny(new char[] { '.', ',' });
                if (pointIndex < 0)
                {
                    pointIndex = oldValue.Length;
                }
                int power = -decimalNum;
                // Caret 0 steps the least significant decimal (10^-decimalNum). Otherwise the
                // digit left of the caret is stepped: before the point the power is the distance
                // to the point, after it one less, skipping the point itself. For "05.00", caret 1
                // gives 10^1 and caret 4 gives 10^-1.
                if (selectionStart != 0)
                {
                    power = selectionStart <= pointIndex ? pointIndex - selectionStart : pointIndex - selectionStart + 1;
                }
                value += isAdd * Math.Pow(10, power);
                // A step past a bound is replaced by the bound rather than rejected, so 29.50 plus
                // 1 with max 30 gives 30.00.
                if (value >= maxValue)
                {
                    value = maxValue;
                }
                if (value <= minValue)
                {
                    value = minValue;
                }
                // When there are decimals the width includes the point: intDecimal 4 with 2
                // decimals pads to 5 characters, so 6 becomes "06.00".
                return value.ToString("F" + decimalNum.ToString()).PadLeft(decimalNum != 0 ? intDecimal + 1 : intDecimal, '0');
            }
            catch (Exception)
            {
                return oldValue;
            }
        }

        //加减按钮：按光标位置步进，长度变化时光标跟着移动
        private void StepTextValue(TextBox textBox, int decimalNum, double maxValue, double minValue, int isAdd, int intDecimal)
        {
            try
            {
                int length = textBox.Text.Length;
                int selection = textBox.SelectionStart;
                textBox.Text = ProcessingDataValue(textBox.Text, selection, decimalNum, maxValue, minValue, isAdd, intDecimal);
                // The caret keeps its place unless the length changed (padding or a carry), in
                // which case it shifts by isAdd: one right after an increment, one left after a
                // decrement.
                textBox.SelectionStart = length == textBox.Text.Length ? selection : selection + isAdd;
            }
            catch (Exception)
            { }
        }

        //输入电压高于6V时，可设电压不超过输入电压减1.01V
        private double GetInputVoltageMax(double maxValue)
        {
            // Example: inVoltage 12 caps the setting at 10.99 even if maxValue is 30. At 6 or
            // below, or when maxValue is already under the cap, maxValue is returned unchanged; a
            // non-numeric inVoltage throws to the caller.
            double inValue = double.Parse(inVoltage.Text);
            if (inValue > 6 && maxValue > inValue - 1.01)
            {
                maxValue = inValue - 1.01;
            }
            return maxValue;
        }

        //根据数值，除数，小数位数，整数位数返回文本
        private string GetfixedValue(double numValue, double divisor, int decimalNum, int zeroNum, int symbol = 1)
        {
            // symbol -1 flips the sign. Example: 1234 / 100 with 2 decimals and 4 digits gives
            // "12.34", and 500 gives "5.00" padded to "05.00".
            string valueStr = (numValue / divisor * symbol).ToString("F" + decimalNum.ToString());
            valueStr = valueStr.PadLeft(decimalNum != 0 ? zeroNum + 1 : zeroNum, '0');
            if (isCommaDecimal)
            {
                // The separator is swapped after formatting, so width and padding are computed on
                // the dot form.
                valueStr = valueStr.Replace(".", ",");
            }
            return valueStr;
        }

        //按小数位数重新生成显示文本
        private string GetVoltageText(string oldValue, int decimalNum)
        {
            double value;
            // An unparsable text leaves value at 0, so it becomes "00.00" with 2 decimals instead
            // of throwing.
            double.TryParse(oldValue, out value);
            return GetfixedValue(value, 1, decimalNum, 4);
        }

        //功率显示文本
        private string CalculatedPowerValue(string powerValue)
        {
            // Power text uses the same four-digit zero-padding, with powerDecimal decimals.
            return GetVoltageText(powerValue, powerDecimal);
        }

        //去掉前面多余的0
        private string RemoveZero(string value)
        {
            // Example: "007.5" gives "7.5", "00.5" gives "0.5" and "000" gives "0"; a zero is put
            // back whenever no digit is left in front.
            string result = value.TrimStart('0');
            if (result.Length == 0 || !char.IsDigit(result[0]))
            {
                result = "0" + result;
            }
            return result;
        }

        private Brush MyBrush(string colorStr)
        {
            return ChangeSignalLamp(colorStr);
        }

        //数字以外输入屏蔽
        private void Input_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only digits and '.' get through, so a comma typed for a comma-decimal display is
            // blocked here even though GetfixedValue may show one.
            Regex re = new Regex("[^0-9.]+");
            e.Handled = re.IsMatch(e.Text);
        }

        #endregion

        #region 电压电流设定与表盘

        private void SendVoltageSet()
        {
            // The +0.5 rounds half up for non-negative input. Example: "05.00" with voltageDecimal
            // 2 gives 500, sent as bytes 0x01 0xF4 to register 0 with function 6.
            int value = (int)(double.Parse(VoltageSetText.Text) * Math.Pow(10, voltageDecimal) + 0.5);
            SendPortData(new byte[] { 1, 6, 0, 0, (byte)(value >> 8), (byte)value, 0, 0 }, false);
        }

        private void SendCurrentSet()
        {
            int value = (int)(double.Parse(CurrentSetText.Text) * Math.Pow(10, currentDecimal) + 0.5);
            // Same scaling with currentDecimal, written to register 1.
            SendPortData(new byte[] { 1, 6, 0, 1, (byte)(value >> 8), (byte)value, 0, 0 }, false);
        }

        private void VoltageSetAdd_Click(object sender, RoutedEventArgs e)
        {
            ChangeVoltageSet(1);
        }

        private void VoltageSetReduce_Click(object sender, RoutedEventArgs e)
        {
            ChangeVoltageSet(-1);
        }

        private void CurrentSetAdd_Click(object sender, RoutedEventArgs e)
        {
            ChangeCurrentSet(1);
        }

        private void CurrentSetReduce_Click(object sender, RoutedEventArgs e)
        {
            ChangeCurrentSet(-1);
        }

        //按钮加减后立即发送
        private void ChangeVoltageSet(int isAdd)
        {
            try
            {
                // The upper bound is lowered by GetInputVoltageMax, while the dial angle below
                // still maps over the full minVoltageValue to maxVoltageValue range.
                StepTextValue(VoltageSetText, voltageDecimal, GetInputVoltageMax(maxVoltageValue), minVoltageValue, isAdd, 4);
                VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));
                // Button steps are sent immediately, without waiting for the loop frame used by
                // wheel steps.
                SendVoltageSet();
            }
            catch (Exception)
            { }
        }

        private void ChangeCurrentSet(int isAdd)
        {
            try
            {
                StepTextValue(CurrentSetText, currentDecimal, maxCurrentValue, minCurrentValue, isAdd, 4);
                CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue, double.Parse(CurrentSetText.Text));
                SendCurrentSet();
            }
            catch (Exception)
            { }
        }

        //滚轮：只改文本，下一帧循环数据时由ChangeLoopUi发送（isVoltageMove）
        private void VoltageCanvas_Wheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // The wheel direction picks the sign; the digit stepped is the one at
                // VoltageSetText's caret, even though the wheel event comes from the canvas.
                VoltageSetText.Text = ProcessingDataValue(VoltageSetText.Text, VoltageSetText.SelectionStart, voltageDecimal, GetInputVoltageMax(maxVoltageValue), minVoltageValue, e.Delta > 0 ? 1 : -1, 4);
                VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));
                isVoltageMove = true;
            }
            catch (Exception)
            { }
        }

        private void CurrentCanvas_Wheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                CurrentSetText.Text = ProcessingDataValue(CurrentSetText.Text, CurrentSetText.SelectionStart, currentDecimal, maxCurrentValue, minCurrentValue, e.Delta > 0 ? 1 : -1, 4);
                CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue, double.Parse(CurrentSetText.Text));
                isCurrentMove = true;
            }
            catch (Exception)
            { }
        }

        private void VoltageMax_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Enter only moves focus to inVoltage; this key handler sends no frame itself.
                    inVoltage.Focus();
                }
                catch { }
            }
        }

        private void CurrentMax_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Same as VoltageMax_Down, including the focus target inVoltage.
                    inVoltage.Focus();
                }
                catch { }
            }
        }

        //画电压表和电流表刻度
        private void DrawScale(double minVoltage, double maxVoltage, double minCurrent, double maxCurrent)
        {
            // Each canvas is cleared first because every draw adds new lines and labels; without
            // the clear, a second scale would be stacked on the first.
            VoltmeterCanvas.Children.Clear();
            DrawVoltmeterScale(minVoltage, maxVoltage);
            CurrenterCanvas.Children.Clear();
            DrawCurrenterScale(minCurrent, maxCurrent);
        }

        //画电流表，与电压表相同的刻度
        private void DrawCurrenterScale(double minValue, double maxValue)
        {
            try
            {
                int labelIndex = 0;
                // Steps of 5.4 degrees from -45 give 51 ticks up to about 225. Angles are measured
                // from the left with y pointing down, so the arc runs from lower left over the top
                // to lower right around the point (116, 100).
                for (double i = -45; i <= 230; i += 5.4)
                {
                    System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
                    line.Stroke = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    line.StrokeThickness = 1;
                    double radius = 70;
                    // Rounding the tick index absorbs the drift from adding 5.4 repeatedly. Every
                    // fifth tick (index 0, 5, ..., 50) is a labelled major tick, 11 in all.
                    if (Math.Round((i + 45) / 5.4) % 5 == 0)
                    {
                        radius = 73;
                        TextBlock textBlock = new TextBlock();
                        // Labels split the range into tenths: min 0 and max 5 with one current
                        // decimal give 0.0, 0.5, ..., 5.0.
                        textBlock.Text = (minValue + labelIndex * (maxValue - minValue) / 10).ToString("f" + currentDecimal.ToString());
                        textBlock.FontSize = 10;
                        textBlock.Foreground = ChangeSignalLamp("Gray");
                        CurrenterCanvas.Children.Add(textBlock);
                        // Labels sit on a radius of 90 around (103, 95), outside the tick band,
                        // since the text box is placed by its top-left corner.
                        Canvas.SetLeft(textBlock, 40 - 90 * Math.Cos(i * Math.PI / 180) + 66 - 3);
                        Canvas.SetTop(textBlock, 40 - 90 * Math.Sin(i * Math.PI / 180) + 50 + 5);
                        labelIndex++;
                    }
                    // Minor ticks span radius 60 to 70 and major ticks 60 to 73 from the centre.
                    line.X2 = 50 - radius * Math.Cos(i * Math.PI / 180) + 66;
                    line.Y2 = 50 - radius * Math.Sin(i * Math.PI / 180) + 50;
                    line.X1 = 50 - 60 * Math.Cos(i * Math.PI / 180) + 66;
                    line.Y1 = 50 - 60 * Math.Sin(i * Math.PI / 180) + 50;
                    CurrenterCanvas.Children.Add(line);
                }
            }
            catch (Exception)
            { }
        }

        #endregion

        #region 开关与背光

        private void SendOpenByte(bool open)
        {
            // Writes 1 or 0 to register 9; only the low data byte carries the state.
            SendPortData(new byte[] { 1, 6, 0, 9, 0, (byte)(open ? 1 : 0), 0, 0 }, false);
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen)
                {
                    // Sends the opposite of isOpen; isOpen itself is not changed here.
                    SendOpenByte(!isOpen);
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception)
            { }
        }

        private void BrightSlider_Change(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // This handler takes a mouse button event, so a frame goes out per button event
                // rather than per value change; the rounded value is written to register 10 as its
                // low byte.
                SendPortData(new byte[] { 1, 6, 0, 10, 0, (byte)Math.Round(BrightSlider.Value), 0, 0 }, false);
            }
            catch (Exception)
            { }
        }

        #endregion

        #region 快捷存储组

        /// <summary>
        /// Ten buttons map one-to-one to preset groups 0 to 9.
        /// </summary>
        private void QuickData0_Click(object sender, RoutedEventArgs e) { ReadQuickData(0); }
        private void QuickData1_Click(object sender, RoutedEventArgs e) { ReadQuickData(1); }
        private void QuickData2_Click(object sender, RoutedEventArgs e) { ReadQuickData(2); }
        private void QuickData3_Click(object sender, RoutedEventArgs e) { ReadQuickData(3); }
        private void QuickData4_Click(object sender, RoutedEventArgs e) { ReadQuickData(4); }
        private void QuickData5_Click(object sender, RoutedEventArgs e) { ReadQuickData(5); }
        private void QuickData6_Click(object sender, RoutedEventArgs e) { ReadQuickData(6); }
        private void QuickData7_Click(object sender, RoutedEventArgs e) { ReadQuickData(7); }
        private void QuickData8_Click(object sender, RoutedEventArgs e) { ReadQuickData(8); }
        private void QuickData9_Click(object sender, RoutedEventArgs e) { ReadQuickData(9); }

        //读取第num组（8个寄存器），回复21字节由PutInDataSet填入并打开快捷窗口
        private void ReadQuickData(int num)
        {
            try
            {
                if (serial.IsOpen)
                {
                    // quickDataNum is kept so the later apply (register 35) or write targets the
                    // same group.
                    quickDataNum = num;
                    // Polling is stopped and stays stopped after the read; SetExitShortWindow
                    // restarts it.
                    isSendLoop = false;
                    loopPortTimer.Stop();
                    quickLamp.Background = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);
                    // Group n starts at register 80 + 16n, so group 9 is at 224, which still fits
                    // in the low address byte.
                    SendPortData(new byte[] { 1, 3, 0, (byte)(80 + 16 * num), 0, 8, 0, 0 }, false);
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception)
            { }
        }

        //确定应用：调出该组（寄存器35），应答后隐藏窗口并恢复循环
        private void ShortcutArraySureOut()
        {
            // The group number is the value written to register 35; for example, group 3 sends
            // data bytes 0, 3.
            SendPortData(new byte[] { 1, 6, 0, 35, 0, (byte)quickDataNum, 0, 0 }, false);
        }

        //确定写入：写入该组8个寄存器，应答（AnalysisWrite16Data）后恢复按钮
        private void ShortcutArraySureWrite()
        {
            try
            {
                ShortcutArrayWindowDPS w = shortcutArrayWindow;
                // Values follow the group's register order. Voltages and currents use the same
                // scaling as SendVoltageSet and SendCurrentSet, S-OPP keeps one decimal (123.4
                // becomes 1234), and the last three are plain integers.
                int[] values = new int[]
                {
                    (int)(double.Parse(w.VSETDataTextW.Text) * Math.Pow(10, voltageDecimal) + 0.5),
                    (int)(double.Parse(w.ISETDataTextW.Text) * Math.Pow(10, currentDecimal) + 0.5),
                    (int)(double.Parse(w.SOVPDataTextW.Text) * Math.Pow(10, voltageDecimal) + 0.5),
                    (int)(double.Parse(w.SOCPDataTextW.Text) * Math.Pow(10, currentDecimal) + 0.5),
                    (int)(double.Parse(w.SOPPDataTextW.Text) * 10 + 0.5),
                    int.Parse(w.BLEDDataTextW.Text),
                    int.Parse(w.MPREDataTextW.Text),
                    int.Parse(w.SINTDataTextW.Text)
                };
                // Function 0x10 frame: slave, function, start register (high byte left 0),
                // register count 8, byte count 16, sixteen big-endian data bytes, then two zero
                // bytes in the CRC position, 25 bytes in all.
                byte[] sendbyte = new byte[9 + values.Length * 2];
                sendbyte[0] = 1;
                sendbyte[1] = 0x10;
                sendbyte[3] = (byte)(80 + 16 * quickDataNum);
                sendbyte[5] = (byte)values.Length;
                sendbyte[6] = (byte)(values.Length * 2);
                for (int i = 0; i < values.Length; i++)
                {
                    sendbyte[7 + 2 * i] = (byte)(values[i] >> 8);
                    sendbyte[8 + 2 * i] = (byte)values[i];
                }
                // Disabling both buttons before sending keeps another click from queuing a second
                // write of the group while this one is pending.
                w.SureButton.IsEnabled = false;
                w.WriteButtonBorder.IsEnabled = false;
                w.WriteButtonBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                SendPortData(sendbyte, false);
            }
            catch (Exception)
            {
                // Any unparsable field throws before the frame is built, so nothing is sent and
                // the buttons stay enabled.
                OpenInfoWindow("error", "请输入正确的数值");
            }
        }

        //快捷窗口各类型的范围：最大，最小，小数位数，数字位数（与PutInDataSet相同）
        private double[] GetShortcutLimit(int type)
        {
            // Entries are {max, min, decimals, digits}. Types 1 and 2 use the base voltage and
            // current ranges; 11 allows one unit above the voltage maximum and 21 allows 0.1 above
            // the current maximum, both from 0. Type 3 allows 0 to 999.9 with one decimal, type 4
            // a single digit 0 to 5, and any other type 0 or 1.
            switch (type)
            {
                case 1:
                    return new double[] { maxVoltageValue0, minVoltageValue0, voltageDecimal, 4 };
                case 2:
                    return new double[] { maxCurrentValue0, minCurrentValue0, currentDecimal, 4 };
                case 11:
                    return new double[] { maxVoltageValue0 + 1, 0, voltageDecimal, 4 };
                case 21:
                    return new double[] { maxCurrentValue0 + 0.1, 0, currentDecimal, 4 };
                case 3:
                    return new double[] { 999.9, 0, 1, 4 };
                case 4:
                    return new double[] { 5, 0, 0, 1 };
                default:
                    return new double[] { 1, 0, 0, 1 };
            }
        }

        private string ShortcutArrayJudgeValue(string textStr, int type)
        {
            double[] limit = GetShortcutLimit(type);
            // Passes the limits in their stored order: max, min, decimals, digits.
            return GetJudgeValue(textStr, limit[0], limit[1], (int)limit[2], (int)limit[3]);
        }

        private string ShortcProcessingDataValue(string textStr, int selectionStart, int type, int isAdd)
        {
            double[] limit = GetShortcutLimit(type);
            // ProcessingDataValue takes decimals before max and min, so the array fields are
            // reordered here.
            return ProcessingDataValue(textStr, selectionStart, (int)limit[2], limit[0], limit[1], isAdd, (int)limit[3]);
        }

        //关闭快捷窗口：恢复循环
        private void SetExitShortWindow()
        {
            // Undoes ReadQuickData's lamp change and polling stop.
            quickLamp.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
            loopPortTimer.Start();
            isSendLoop = true;
        }

        #endregion

        #region 测试

        //标记待运行的行（从1开始，包含结束行）
        private void StartTestChangeStop(int startInt, int endInt)
        {
            // Rows are 1-based and inclusive: start 3 and end 5 mark list indices 2, 3 and 4.
            for (int i = startInt - 1; i < endInt; i++)
            {
                testDataList[i].State = FindResource("str_to_run").ToString();
            }
            TestDataGrid.Items.Refresh();
        }

        //显示当前步剩余的次数，Delayed以收到的循环帧计
        private int TestCountTime()
        {
            // Example: Delayed "10" after 3 counted frames gives 7, which is shown in the row's
            // State and returned.
            int time = int.Parse(testDataList[nextNum - 1].Delayed) - testReadCount;
            testDataList[nextNum - 1].State = time.ToString() + Properties.Resources.tes;
            TestDataGrid.Items.Refresh();
            return time;
        }

        //自动测试：下一步，过结束行后回到开始行并减一次循环，循环用完则结束
        private void SendNextTestByte()
        {
            try
            {
                // Each step starts its frame count at zero, and the finished row goes back to idle
                // before the next row is chosen.
                testReadCount = 0;
                testDataList[nextNum - 1].State = Properties.Resources.tes_idle;
                // Trace with start 2, stop 4, testCycles 3 and CycleTimes 3: at row 4 the next row
                // would exceed 4, so testCycles drops to 2, rows 2 to 4 are re-marked and nextNum
                // returns to 2. The cycle shown is then 3 - 2 + 1 = 2; when testCycles reaches 0,
                // the test ends instead.
                if (nextNum + 1 > int.Parse(TestStopText.Text))
                {
                    testCycles--;
                    if (testCycles <= 0)
                    {
                        TestEnd1Config();
                        OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.tip_11);
                        return;
                    }
                    nextNum = int.Parse(TestStartText.Text);
                    StartTestChangeStop(nextNum, int.Parse(TestStopText.Text));
                    NowCycleText.Text = GetJudgeValue((int.Parse(CycleTimesText.Text) - testCycles + 1).ToString(), 999, 0, 0, 3);
                }
                else
                {
                    nextNum++;
                }
                // The grid index is 0-based while nextNum is 1-based, hence nextNum - 1.
                TestDataGrid.SelectedIndex = nextNum - 1;
                NowStepsText.Text = GetJudgeValue(nextNum.ToString(), 200, 0, 0, 3);
                TestDataGrid.ScrollIntoView(testDataList[nextNum - 1]);
                testDataList[nextNum - 1].State = int.Parse(testDataList[nextNum - 1].Delayed).ToString() + Properties.Resources.tes;
                TestDataGrid.Items.Refresh();
                // Polling is paused only around the send so the step frame goes out on its own,
                // then resumes at once.
                isSendLoop = false;
                loopPortTimer.Stop();
                SendPortData(GetTestSendByte(testDataList[nextNum - 1].Voltage, testDataList[nextNum - 1].Current), false);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception)
            { }
        }

        //自动测试结束
        private void TestEnd1Config()
        {
            try
            {
                testType = -1;
                testReadCount = 0;
                foreach (TestDataModel item in testDataList)
                {
                    item.State = Properties.Resources.tes_idle;
                }
                TestDataGrid.Items.Refresh();
                // The output is switched off only when the port is open and isOpen reports it on,
                // so ending with the output already off sends nothing.
                if (serial.IsOpen && isOpen)
                {
                    SendOpenByte(false);
                }
                ChangeTestIsEnable(true);
                TestEndBorder1.IsEnabled = TestStartPauseBorder.IsEnabled = CarryOnBorder.IsEnabled = false;
                TestEndBorder1.Background = TestStartPauseBorder.Background = CarryOnBorder.Background = ChangeSignalLamp(Properties.Resources.disavailable_background_color);
                AutomaticStartBorder.IsEnabled = true;
                AutomaticStartBorder.Background = ChangeSignalLamp(Properties.Resources.available_background_color);
                nextNum = 0;
                NowCycleText.Text = NowStepsText.Text = Properties.Resources.test_end;
                PatternText.AppendText(FindResource(Properties.Resources.test_end_data).ToString() + Properties.Resources.next_line);
                PatternText.ScrollToEnd();
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception)
            { }
        }

        //保存测试表到 TestData\TestData.xml（GetTestDataModels读取的元素名为TestData）
        private void SaveLocal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The folder under operationPath is created on first save; the file is overwritten
                // on each save because append is false.
                if (!Directory.Exists(operationPath + "\\TestData"))
                {
                    Directory.CreateDirectory(operationPath + "\\TestData");
                }
                XmlAttributeOverrides overrides = new XmlAttributeOverrides();
                // The override renames each list item's XML element; without it, the serializer
                // would use the class name TestDataModel.
                overrides.Add(typeof(TestDataModel), new XmlAttributes { XmlType = new XmlTypeAttribute("TestData") });
                XmlSerializer writer = new XmlSerializer(typeof(List<TestDataModel>), overrides);
                using (StreamWriter streamWriter = new StreamWriter(operationPath + "\\TestData\\TestData.xml", false))
                {
                    writer.Serialize(streamWriter, testDataList);
                }
                OpenInfoWindow("str_Prompt", "str_Notes15");
            }
            catch (Exception)
            {
                OpenInfoWindow("str_Error", "str_Notes16");
            }
        }

        #endregion

        #region 扫描

        private void VScanOutCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            // Scan fields step against the base ranges ending in 0, not the maxCurrentValue and
            // minCurrentValue used by the main set boxes.
            StepTextValue(VScanOutCurrentText, currentDecimal, maxCurrentValue0, minCurrentValue0, 1, 4);
        }

        private void VScanOutCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTextValue(VScanOutCurrentText, currentDecimal, maxCurrentValue0, minCurrentValue0, -1, 4);
        }

        private void VScanStartVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the increment is capped by the input voltage; the matching decrement keeps
                // maxVoltageValue0 as its upper bound.
                StepTextValue(VScanStartVoltageText, voltageDecimal, GetInputVoltageMax(maxVoltageValue0), minVoltageValue0, 1, 4);
            }
            catch (Exception)
            { }
        }

        private void VScanStartVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTextValue(VScanStartVoltageText, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
        }

        private void VScanStopVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StepTextValue(VScanStopVoltageText, voltageDecimal, GetInputVoltageMax(maxVoltageValue0), minVoltageValue0, 1, 4);
            }
            catch (Exception)
            { }
        }

        private void VScanStopVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            StepTextValue(VScanStopVoltageText, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
        }

        private void VoltageScanningRun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen)
                {
                    // A zero or negative step is rejected because ScanNext would then never move
                    // scanPresentValue onto the stop value.
                    if (double.Parse(VScanProgressVoltageText.Text) <= 0)
                    {
                        OpenInfoWindow("error", "请输入正确的数值");
                        return;
                    }
                    scanType = 1;
                    // With the output off, only the output-on frame is sent and
                    // FirstVoltageScanOperation is not called on this path; scanType is already 1
                    // by then.
                    if (!isOpen)
                    {
                        SendOpenByte(true);
                    }
                    else
                    {
                        FirstVoltageScanOperation();
                    }
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception)
            { }
        }

        private void ElectricCurrentRun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen)
                {
                    // Same flow as the voltage scan, with the current step checked and scanType 2.
                    if (double.Parse(CScanProgressCurrentText.Text) <= 0)
                    {
                        OpenInfoWindow("error", "请输入正确的数值");
                        return;
                    }
                    scanType = 2;
                    if (!isOpen)
                    {
                        SendOpenByte(true);
                    }
                    else
                    {
                        FirstCurrentScanOperation();
                    }
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception)
            { }
        }

        private void VoltageScanningStop_Click(object sender, RoutedEventArgs e)
        {
            StopScan(73);
        }

        private void ElectricCurrentStop_Click(object sender, RoutedEventArgs e)
        {
            StopScan(79);
        }

        /// <summary>
        /// Shared by both stop buttons; the register number alone selects which scan ends.
        /// </summary>
        private void StopScan(int register)
        {
            try
            {
                if (serial.IsOpen)
                {
                    EndScanOperation(register);
                }
                else
                {
                    OpenInfoWindow(Properties.Resources.receive_data, Properties.Resources.port_state_information4);
                }
            }
            catch (Exception)
            { }
        }

        //结束扫描：写寄存器73（电压）/79（电流），应答（AnalysisWrite6Data）恢复扫描界面
        private void EndScanOperation(int register)
        {
            // Scan state is reset before the frame is built and sent.
            scanCount = 0;
            scanType = -1;
            // Both run buttons are re-enabled here, whichever scan ended.
            VoltageScanRunBorder.IsEnabled = ElectricCurrentRunBorder.IsEnabled = true;
            VoltageScanRunBorder.Background = ElectricCurrentRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
            SendPortData(new byte[] { 1, 6, 0, (byte)register, 0, 0, 0, 0 }, false);
        }

        //电压扫描：先发送开始电压与输出电流
        private void FirstVoltageScanOperation()
        {
            try
            {
                isSendLoop = false;
                loopPortTimer.Stop();
                scanInterval = int.Parse(VScanDelayText.Text);
                scanCount = 0;
                // scanPresentValue starts at the start text and is advanced by ScanNext;
                // scanStepValue is the magnitude of the step, and ScanNext picks its sign from
                // start and stop.
                scanPresentValue = double.Parse(VScanStartVoltageText.Text);
                scanStepValue = double.Parse(VScanProgressVoltageText.Text);
                // The first point pairs the start voltage with the fixed output current from
                // VScanOutCurrentText.
                byte[] sendbyte = GetTestSendByte(VScanStartVoltageText.Text, VScanOutCurrentText.Text);
                VoltageScanningLamp.Background = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);
                ChangeScanIsEnable(false);
                VoltageScanBorder.BorderBrush = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);
                VoltageScanRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                VoltageScanRunBorder.IsEnabled = false;
                VoltageScanStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                VoltageScanStopBorder.IsEnabled = true;
                // The current-scan lamps are greyed and CurrentScanCanvas is disabled while a
                // voltage scan runs.
                ElectricCurrentStopBorder.Background = ElectricCurrentRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                CurrentScanCanvas.IsEnabled = false;
                SendPortData(sendbyte, false);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception)
            { }
        }

        //电流扫描：先发送输出电压与开始电流
        private void FirstCurrentScanOperation()
        {
            try
            {
                isSendLoop = false;
                loopPortTimer.Stop();
                scanInterval = int.Parse(CScanDelayText.Text);
                scanCount = 0;
                scanPresentValue = double.Parse(CScanStartCurrentText.Text);
                scanStepValue = double.Parse(CScanProgressCurrentText.Text);
                // Mirror of the voltage scan: a fixed output voltage from CScanOutVoltageText
                // paired with the start current.
                byte[] sendbyte = GetTestSendByte(CScanOutVoltageText.Text, CScanStartCurrentText.Text);
                CurrentScanningLamp.Background = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);
                ChangeScanIsEnable(false);
                CurrentScanBorder.BorderBrush = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);
                ElectricCurrentRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                ElectricCurrentRunBorder.IsEnabled = false;
                ElectricCurrentStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
                ElectricCurrentStopBorder.IsEnabled = true;
                VoltageScanRunBorder.Background = VoltageScanStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
                VoltageScanCanvas.IsEnabled = false;
                SendPortData(sendbyte, false);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception)
            { }
        }

        //扫描下一点：按步进走向结束值，到达结束值后结束扫描
        private void ScanNext()
        {
            try
            {
                // scanCount restarts at 0 for each new point.
                scanCount = 0;
                TextBox startText = scanType == 1 ? VScanStartVoltageText : CScanStartCurrentText;
                TextBox stopText = scanType == 1 ? VScanStopVoltageText : CScanStopCurrentText;
                double stopValue = double.Parse(stopText.Text);
                // Exact equality works because the clamps below set scanPresentValue to stopValue
                // itself on the last step; a scan whose start equals its stop ends on the first
                // call.
                if (scanPresentValue == stopValue)
                {
                    EndScanOperation(scanType == 1 ? 73 : 79);
                    return;
                }
                // Direction comes from the texts, not the step. Start 1, stop 2, step 0.4 visits
                // 1.4, about 1.8, then 2 (clamped), and ends on the next call; start 5, stop 3,
                // step 1 visits 4, then 3.
                if (stopValue - double.Parse(startText.Text) > 0)
                {
                    scanPresentValue = Math.Min(scanPresentValue + scanStepValue, stopValue);
                }
                else
                {
                    scanPresentValue = Math.Max(scanPresentValue - scanStepValue, stopValue);
                }
                // scanPresentValue is passed as its default ToString text, with whatever precision
                // the repeated additions left in it.
                byte[] sendbyte = scanType == 1
                    ? GetTestSendByte(scanPresentValue.ToString(), VScanOutCurrentText.Text)
                    : GetTestSendByte(CScanOutVoltageText.Text, scanPresentValue.ToString());
                isSendLoop = false;
                loopPortTimer.Stop();
                SendPortData(sendbyte, false);
                loopPortTimer.Start();
                isSendLoop = true;
            }
            catch (Exception)
            { }
        }

        #endregion

        #region 软件版本与语言

        /// <summary>
        /// Returns the response body read as UTF-8, or an empty string when the request or the read
        /// throws; the call blocks until the server answers or the request fails.
        /// </summary>
        private string GetFirmVersionUrlJson(string url)
        {
            string result = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception)
            { }
            return result;
        }

        //打开本窗口的语言选择窗口（其选择由ChangeLanguageValueRd处理）
        private void openLanguageWindow()
        {
            // The current language's button is checked before the window opens, as MainWindow does
            // for its own (JudgeDpsLanguage), so LanguageWindow.isFirstCheck takes that Checked and
            // not the user's first choice.
            (currentLang.StartsWith("zh") || currentLang == "cn" ? languageWindow.Chinese
                : currentLang == "fr" ? languageWindow.French
                : currentLang == "de" ? languageWindow.German : languageWindow.English).IsChecked = true;
            // Owner and CenterOwner place the dialog over this window; ShowDialog blocks until it
            // closes.
            languageWindow.Owner = this;
            languageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            languageWindow.ShowDialog();
        }

        //语言设置交给主窗口：MainWindow.ChangDpsLanguage 读取 currentLang
        private void saveLanguageSetting()
        {
            // Does nothing when no handler is assigned to changLanguage.
            changLanguage?.Invoke();
        }

        #endregion
    }
}
