/*
 * Handles the step buttons and Enter keys of a DPS window's voltage-scan and current-scan panels,
 * and formats typed values within limits. Each Add/Reduce handler reads its text box and caret
 * position, then passes them to ProcessingDataValue with that field's decimals, bounds and step
 * direction. It writes the returned text back and puts the caret back in place. The key handlers
 * only react to Return, and all of them move focus to inVoltage. GetJudgeValue clamps and
 * zero-pads a typed value. Select_Click opens startWindow as a modal dialog, and ChangeRDwindow
 * hides both windows before raising the changewindow event.
 */
using l2vD8Fitdl8qSVEp19;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using static BravoNia.Window.MainWindow;

namespace BravoNia.WindowDPS
{
    /// <summary>
    /// 电压扫描
    /// Codes
    /// </summary>
    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// Steps the voltage-scan step voltage upward. The upper bound is tightened when the input
        /// voltage in inVoltage is above 6.0, so the step can't exceed that input minus 1.01.
        /// </summary>
        private void VScanProgressVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Worked example: with maxVoltageValue0 = 30 and inVoltage "12", 12 > 6.0 and 30 >
                // 10.99, so maxValue becomes 10.99. With inVoltage "5", the first test fails and
                // maxValue stays 30.
                double maxValue = this.maxVoltageValue0;
                // inVoltage is parsed here, before the field itself is touched. If it doesn't
                // parse, the catch below ends the click with no change to
                // VScanProgressVoltageText.
                if (double.Parse(this.inVoltage.Text) > 6.0)
                {
                    if (maxValue > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        maxValue = double.Parse(this.inVoltage.Text) - 1.01;
                        if (maxValue > this.maxVoltageValue0)
                        {
                            maxValue = this.maxVoltageValue0;
                        }
                    }
                }

                // The length is taken before the update, so a change in digit count can be
                // detected afterwards.
                int strLength1 = VScanProgressVoltageText.Text.Length;
                int caretIndex = VScanProgressVoltageText.SelectionStart;
                // The arguments are the text, caret, decimal count, upper bound, lower bound,
                // direction (+1 for Add) and 4. The Reduce handlers pass -1 in the same position.
                string value = ProcessingDataValue(VScanProgressVoltageText.Text, caretIndex, voltageDecimal, maxValue, minVoltageValue0, 1,4);
                VScanProgressVoltageText.Text = value;
                // When the new text's length differs from the old, the caret moves one place right
                // to follow the change; otherwise it keeps its index. Text is assigned first,
                // because SelectionStart is checked against the new text.
                if (strLength1 != VScanProgressVoltageText.Text.Length)
                {
                    VScanProgressVoltageText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    VScanProgressVoltageText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the voltage-scan step voltage downward. Unlike the Add handler, it uses
        /// maxVoltageValue0 as the upper bound without looking at inVoltage.
        /// </summary>
        private void VScanProgressVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = VScanProgressVoltageText.Text.Length;
                int caretIndex = VScanProgressVoltageText.SelectionStart;
                string value = ProcessingDataValue(VScanProgressVoltageText.Text, caretIndex, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1,4);
                VScanProgressVoltageText.Text = value;
                // A change in length moves the caret one place left, mirroring the Add handler's
                // +1.
                if (strLength1 != VScanProgressVoltageText.Text.Length)
                {
                    VScanProgressVoltageText.SelectionStart = caretIndex - 1;
                }
                else
                {
                    VScanProgressVoltageText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the voltage-scan delay upward as a whole number (0 decimals) in the range 1 to
        /// 9999.
        /// </summary>
        private void VScanDelayAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = VScanDelayText.Text.Length;
                int caretIndex = VScanDelayText.SelectionStart;
                // Here the bounds are fixed literals rather than fields, so the delay range is the
                // same whatever the voltage or current limits are.
                string value = ProcessingDataValue(VScanDelayText.Text, caretIndex, 0, 9999, 1, 1,4);
                VScanDelayText.Text = value;
                if (strLength1 != VScanDelayText.Text.Length)
                {
                    VScanDelayText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    VScanDelayText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the voltage-scan delay downward, with the same 0-decimal, 1 to 9999 range as
        /// VScanDelayAdd_Click.
        /// </summary>
        private void VScanDelayReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = VScanDelayText.Text.Length;
                int caretIndex = VScanDelayText.SelectionStart;
                string value = ProcessingDataValue(VScanDelayText.Text, caretIndex, 0, 9999, 1, -1,4);
                VScanDelayText.Text = value;
                if (strLength1 != VScanDelayText.Text.Length)
                {
                    VScanDelayText.SelectionStart = caretIndex - 1;
                }
                else
                {
                    VScanDelayText.SelectionStart = caretIndex;
                }

            }
            catch (Exception) { }
        }
    }
    /// <summary>
    /// 电流扫描
    /// Code
    /// </summary>
    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// Steps the current-scan output voltage upward. Its upper bound comes from the same
        /// inVoltage rule as VScanProgressVoltageAdd_Click: above 6.0 volts in, the limit is at
        /// most the input minus 1.01.
        /// </summary>
        private void CScanOutVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double maxValue = this.maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6.0)
                {
                    if (maxValue > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        // Example: inVoltage "8" with maxVoltageValue0 = 30 gives maxValue = 8 -
                        // 1.01 = 6.99.
                        maxValue = double.Parse(this.inVoltage.Text) - 1.01;
                        if (maxValue > this.maxVoltageValue0)
                        {
                            maxValue = this.maxVoltageValue0;
                        }
                    }
                }

                int strLength1 = CScanOutVoltageText.Text.Length;
                int caretIndex = CScanOutVoltageText.SelectionStart;
                // The clamped maxValue is passed here rather than maxVoltageValue0, so the bound
                // set above takes effect.
                string value = ProcessingDataValue(CScanOutVoltageText.Text, caretIndex, voltageDecimal, maxValue, minVoltageValue0, 1,4);
                CScanOutVoltageText.Text = value;
                if (strLength1 != CScanOutVoltageText.Text.Length)
                {
                    CScanOutVoltageText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    CScanOutVoltageText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan output voltage downward against the full maxVoltageValue0 bound,
        /// without the inVoltage check.
        /// </summary>
        private void CScanOutVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanOutVoltageText.Text.Length;
                int caretIndex = CScanOutVoltageText.SelectionStart;
                string value = ProcessingDataValue(CScanOutVoltageText.Text, caretIndex, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1,4);
                CScanOutVoltageText.Text = value;

                if (strLength1 != CScanOutVoltageText.Text.Length)
                {
                    CScanOutVoltageText.SelectionStart = caretIndex - 1;
                }
                else
                {
                    CScanOutVoltageText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan start current upward, using currentDecimal and the current limits
        /// minCurrentValue0 to maxCurrentValue0.
        /// </summary>
        private void CScanStartCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanStartCurrentText.Text.Length;
                int caretIndex = CScanStartCurrentText.SelectionStart;
                string value = ProcessingDataValue(CScanStartCurrentText.Text, caretIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, 1,4);
                CScanStartCurrentText.Text = value;
                if (strLength1 != CScanStartCurrentText.Text.Length)
                {
                    CScanStartCurrentText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    CScanStartCurrentText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan start current downward within the same current limits.
        /// </summary>
        private void CScanStartCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanStartCurrentText.Text.Length;
                int caretIndex = CScanStartCurrentText.SelectionStart;
                string value = ProcessingDataValue(CScanStartCurrentText.Text, caretIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, -1,4);
                CScanStartCurrentText.Text = value;
                if (strLength1 != CScanStartCurrentText.Text.Length)
                {
                    CScanStartCurrentText.SelectionStart = caretIndex - 1;

                }
                else
                {
                    CScanStartCurrentText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan stop current upward. Its bounds are the same as the start
        /// current's, so nothing here keeps the stop current above or below the start current.
        /// </summary>
        private void CScanStopCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanStopCurrentText.Text.Length;
                int caretIndex = CScanStopCurrentText.SelectionStart;
                string value = ProcessingDataValue(CScanStopCurrentText.Text, caretIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, 1,4);
                CScanStopCurrentText.Text = value;
                if (strLength1 != CScanStopCurrentText.Text.Length)
                {
                    CScanStopCurrentText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    CScanStopCurrentText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan stop current downward within minCurrentValue0 to
        /// maxCurrentValue0.
        /// </summary>
        private void CScanStopCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanStopCurrentText.Text.Length;
                int caretIndex = CScanStopCurrentText.SelectionStart;
                string value = ProcessingDataValue(CScanStopCurrentText.Text, caretIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, -1,4);
                CScanStopCurrentText.Text = value;
                if (strLength1 != CScanStopCurrentText.Text.Length)
                {
                    CScanStopCurrentText.SelectionStart = caretIndex - 1;
                }
                else
                {
                    CScanStopCurrentText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan step current upward within the same current limits as the start
        /// and stop currents.
        /// </summary>
        private void CScanProgressCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanProgressCurrentText.Text.Length;
                int caretIndex = CScanProgressCurrentText.SelectionStart;
                string value = ProcessingDataValue(CScanProgressCurrentText.Text, caretIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, 1,4);
                CScanProgressCurrentText.Text = value;
                if (strLength1 != CScanProgressCurrentText.Text.Length)
                {
                    CScanProgressCurrentText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    CScanProgressCurrentText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan step current downward.
        /// </summary>
        private void CScanProgressCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanProgressCurrentText.Text.Length;
                int caretIndex = CScanProgressCurrentText.SelectionStart;
                string value = ProcessingDataValue(CScanProgressCurrentText.Text, caretIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, -1,4);
                CScanProgressCurrentText.Text = value;
                if (strLength1 != CScanProgressCurrentText.Text.Length)
                {
                    CScanProgressCurrentText.SelectionStart = caretIndex - 1;
                }
                else
                {
                    CScanProgressCurrentText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan delay upward, as a whole number from 1 to 9999, like the
        /// voltage-scan delay.
        /// </summary>
        private void CScanDelayAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanDelayText.Text.Length;
                int caretIndex = CScanDelayText.SelectionStart;
                string value = ProcessingDataValue(CScanDelayText.Text, caretIndex, 0, 9999, 1, 1,4);
                CScanDelayText.Text = value;
                if (strLength1 != CScanDelayText.Text.Length)
                {
                    CScanDelayText.SelectionStart = caretIndex + 1;
                }
                else
                {
                    CScanDelayText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the current-scan delay downward within 1 to 9999.
        /// </summary>
        private void CScanDelayReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int strLength1 = CScanDelayText.Text.Length;
                int caretIndex = CScanDelayText.SelectionStart;
                string value = ProcessingDataValue(CScanDelayText.Text, caretIndex, 0, 9999, 1, -1,4);
                CScanDelayText.Text = value;
                if (strLength1 != CScanDelayText.Text.Length)
                {
                    CScanDelayText.SelectionStart = caretIndex - 1;
                }
                else
                {
                    CScanDelayText.SelectionStart = caretIndex;
                }
            }
            catch (Exception) { }
        }
    }
    public partial class MainWindowDPS : System.Windows.Window
    {
        /// <summary>
        /// On Return, moves keyboard focus to inVoltage. Any other key is ignored and left to the
        /// box's normal handling.
        /// </summary>
        private void Enter_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return, moves focus to inVoltage, taking it off the voltage set box.
        /// </summary>
        private void VoltageSet_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// Sets isVoltageText when the mouse selects the voltage set box. Nothing in these handlers
        /// clears the flag.
        /// </summary>
        private void VoltageSetText_Select(object sender, MouseEventArgs e)
        {
            this.isVoltageText = true;
        }

        /// <summary>
        /// On Return, moves focus to inVoltage, the same as the other key handlers.
        /// </summary>
        private void CurrentSet_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// Sets isCurrentText when the mouse selects the current set box. Like isVoltageText, it is
        /// only set here, never reset.
        /// </summary>
        private void CurrentSetText_Select(object sender, MouseEventArgs e)
        {
            try
            {
                this.isCurrentText = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Parses the text, clamps it to minValue..maxValue and formats it with decimalNum
        /// decimals, padded with leading zeros to intDecimal digits in all (the 4-digit displays).
        /// </summary>
        public string GetJudgeValue(string oldValue, double maxValue, double minValue, int decimalNum, int intDecimal)
        {
            // When isCommaDecimal is set, every occurrence of one looked-up string is replaced by
            // another before parsing, so double.Parse sees the text in the form it expects.
            if (this.isCommaDecimal)
            {
                oldValue = oldValue.Replace(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1332), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1440));
            }

            double value = 0.0;
            // The bounds are widened by 1E-05 so that a value a hair past a limit (for example
            // 30.000001 with maxValue 30) is kept as typed rather than snapped. A value clearly
            // past it, such as 30.5, becomes exactly maxValue.
            double upperLimit = maxValue + 1E-05;
            double lowerLimit = minValue - 1E-05;
            try
            {
                // Both checks run in order, so a value above the upper limit is set to maxValue
                // first. It can then only be moved again if maxValue is itself below the lower
                // limit.
                value = double.Parse(oldValue);
                if (value > upperLimit)
                {
                    value = maxValue;
                }

                if (value < lowerLimit)
                {
                    value = minValue;
                }
            }
            catch (Exception)
            {
                // If parsing fails, an info window is shown and value stays at 0.0. That 0 is
                // formatted and returned as is, without the minValue clamp; with minValue 1, the
                // result is still a zero string.
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }

            // The format string is a looked-up prefix followed by the decimal count, so decimalNum
            // decides how many digits follow the separator.
            string result = value.ToString(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3522) + decimalNum.ToString());
            if (decimalNum != 0)
            {
                // When decimals are shown, the pad width counts the separator too. Example:
                // intDecimal 4 with two decimals pads to 5 characters, so "5.30" becomes "05.30";
                // with decimalNum 0 and intDecimal 3 the width stays 3 and "5" becomes "005".
                intDecimal++;
            }

            // PadLeft only adds zeros; a result already longer than intDecimal is returned
            // unchanged.
            result = result.PadLeft(intDecimal, '0');
            return result;
        }

        /// <summary>
        /// On Return in the voltage-scan output current box, moves focus to inVoltage.
        /// </summary>
        private void VScanOutCurrent_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the voltage-scan start voltage box, moves focus to inVoltage.
        /// </summary>
        private void VScanStartVoltage_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the voltage-scan stop voltage box, moves focus to inVoltage.
        /// </summary>
        private void VScanStopVoltage_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the voltage-scan step voltage box, moves focus to inVoltage.
        /// </summary>
        private void VScanProgressVoltage_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the voltage-scan delay box, moves focus to inVoltage.
        /// </summary>
        private void VScanDelay_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the current-scan output voltage box, moves focus to inVoltage.
        /// </summary>
        private void CScanOutVoltage_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the current-scan start current box, moves focus to inVoltage.
        /// </summary>
        private void CScanStartCurrent_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the current-scan stop current box, moves focus to inVoltage.
        /// </summary>
        private void CScanStopCurrent_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the current-scan step current box, moves focus to inVoltage.
        /// </summary>
        private void CScanProgressCurrent_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// On Return in the current-scan delay box, moves focus to inVoltage.
        /// </summary>
        private void CScanDelay_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.inVoltage.Focus();
                }
                catch { }
            }
        }

        /// <summary>
        /// Opens startWindow as a modal dialog centred on this window, after setting its two border
        /// lamps through ChangeSignalLamp with looked-up values.
        /// </summary>
        private void Select_Click(object sender, RoutedEventArgs e)
        {
            //隐藏--切换弹窗
            try
            {
                // WPF centres a window with CenterOwner only when it has an Owner, so both are set
                // before ShowDialog.
                this.startWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.startWindow.Owner = this;
                this.startWindow.RDBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(582));
                this.startWindow.DPSBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1510));
                // ShowDialog blocks this handler until startWindow is closed. An exception from
                // any step, for example reopening a window that can't be shown again, is
                // swallowed.
                this.startWindow.ShowDialog();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Order matters: the dialog is hidden and the online configuration closed before this
        /// window is hidden and the changewindow event is raised.
        /// </summary>
        private void ChangeRDwindow()
        {
            try
            {
                // startWindow is hidden first so that the modal dialog no longer blocks, then the
                // online configuration is closed while this window is still visible.
                this.startWindow.Hide();
                OnlineCloseConfig();
                this.Hide();
                // changewindow is invoked last, after this window is hidden. If it is null, or any
                // earlier step throws, the catch shows this window again as a modal dialog.
                this.changewindow.Invoke();
            }
            catch (Exception)
            {
                this.ShowDialog();
            }
        }
    }
}
