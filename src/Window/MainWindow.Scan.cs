/*
 * Backs the voltage-scan and current-scan panels of the main window. Each numeric box has a plus
 * button, a minus button and a focus-loss check. Each of these passes the box text, a decimal
 * count and a lower and upper limit to ProcessingDataValue or GetJudgeValue, then writes the
 * returned text back. Voltage boxes use maxVoltageValue0 as their upper limit, cut to inVoltage
 * minus 1.01 when the input voltage is above 6; current boxes use maxCurrentValue0, and delay
 * boxes use 1 to 9999 with no decimals. A run button checks the link and the step, stores
 * scanType, and then either calls SendOpenByte or the first-step method, which fills the scan
 * fields, sends the first setting and restarts loopPortTimer; both stop buttons end through
 * EndScanOperation.
 */
namespace BravoNia.Window
{
    using System;
    using System.IO.Ports;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Threading;
    using l2vD8Fitdl8qSVEp19;
    using BravoNia.WindowDPS;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Finds the first of four looked-up strings, tested in a fixed order, that currentLang
        /// contains, and replaces the whole value with that string. A longer value carrying the
        /// token is cut down to the token alone, and a value matching none is passed on unchanged.
        /// If two tokens are both present, the earlier test wins.
        /// </summary>
        private void ChangDpsLanguage()
        {
            // Any exception, such as one from a null currentLang, is caught here, and
            // ChangeLanguageValue is then not called at all.
            try
            {
                string getLanguage = this.mainWindowDPS.currentLang;
                if (getLanguage.Contains(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(876)))
                {
                    getLanguage = mEqmoE9UxRmX9ogcto.qZdWvqGMnV(876);
                }
                else if (getLanguage.Contains(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(858)))
                {
                    getLanguage = mEqmoE9UxRmX9ogcto.qZdWvqGMnV(858);
                }
                else if (getLanguage.Contains(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(894)))
                {
                    getLanguage = mEqmoE9UxRmX9ogcto.qZdWvqGMnV(894);
                }
                else if (getLanguage.Contains(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(910)))
                {
                    getLanguage = mEqmoE9UxRmX9ogcto.qZdWvqGMnV(910);
                }
                // Receives either the matched token or the original currentLang text when nothing
                // matched.
                this.ChangeLanguageValue(getLanguage);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Plus button for the voltage scan's output current. It passes the text, caret position,
        /// currentDecimal, maxCurrentValue0, minCurrentValue0, direction +1 and the constant 4 to
        /// ProcessingDataValue, which returns the new text. The caret is then put back near its old
        /// place.
        /// </summary>
        private void VScanOutCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The old length is kept so that a longer or shorter result can be detected once
                // Text has been replaced.
                int currLength = this.VScanOutCurrentText.Text.Length;
                // The caret is read before Text is assigned, because the new text replaces the
                // content the caret position refers to.
                int cursorPosition = VScanOutCurrentText.SelectionStart;
                string data = ProcessingDataValue(this.VScanOutCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, 1, 4);
                this.VScanOutCurrentText.Text = data;
                // Any change in length, longer or shorter, moves the caret one place right. For
                // example, text going from 4 to 5 characters with the caret at 1 leaves it at 2.
                // Only one place is added, however much the length changed.
                if (currLength != this.VScanOutCurrentText.Text.Length)
                {
                    this.VScanOutCurrentText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    // With the length unchanged, the caret goes back to exactly where it was.
                    this.VScanOutCurrentText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Minus button for the same box, using direction -1 and the same current limits. On any
        /// change in length, the caret moves one place left.
        /// </summary>
        private void VScanOutCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = this.VScanOutCurrentText.Text.Length;
                int cursorPosition = this.VScanOutCurrentText.SelectionStart;
                string data = ProcessingDataValue(this.VScanOutCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, -1, 4);
                this.VScanOutCurrentText.Text = data;
                if (currLength != this.VScanOutCurrentText.Text.Length)
                {
                    // Math.Max keeps the caret at 0 or above. For example, a caret at 0 with text
                    // shrinking from 5 to 4 characters stays at 0 instead of becoming -1.
                    this.VScanOutCurrentText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    this.VScanOutCurrentText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Plus button for the start voltage. The upper limit is worked out from the input voltage
        /// before the text is stepped.
        /// </summary>
        private void VScanStartVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ceiling starts at maxVoltageValue0. It is lowered only when the input
                // voltage is above 6 and maxVoltageValue0 exceeds input minus 1.01. With
                // maxVoltageValue0 at 30: an input of 12 gives 10.99, an input of 40 keeps 30
                // (since 38.99 is not below 30), and an input of 5 keeps 30.
                double golaVscanStartVoltageVal = maxVoltageValue0;
                // inVoltage.Text is parsed again at each use. Text that is not a number throws
                // here, the empty catch below takes it, and the start-voltage box is left as it
                // was.
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaVscanStartVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaVscanStartVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        // This guard holds the ceiling at or below maxVoltageValue0.
                        if (golaVscanStartVoltageVal > maxVoltageValue0)
                        {
                            golaVscanStartVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                int currLength = this.VScanStartVoltageText.Text.Length;
                int cursorPosition = this.VScanStartVoltageText.SelectionStart;
                // The computed ceiling, not maxVoltageValue0, is the upper bound handed to
                // ProcessingDataValue, so raising the value respects the input-voltage headroom.
                string data = ProcessingDataValue(this.VScanStartVoltageText.Text, cursorPosition, voltageDecimal, golaVscanStartVoltageVal, minVoltageValue0, 1, 4);
                this.VScanStartVoltageText.Text = data;
                if (currLength != this.VScanStartVoltageText.Text.Length)
                {
                    this.VScanStartVoltageText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    this.VScanStartVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Minus button for the start voltage. It passes maxVoltageValue0 as the upper bound and
        /// never reads inVoltage, so a non-numeric input-voltage text does not affect it.
        /// </summary>
        private void VScanStartVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = VScanStartVoltageText.Text.Length;
                int cursorPosition = VScanStartVoltageText.SelectionStart;
                string data = ProcessingDataValue(this.VScanStartVoltageText.Text, cursorPosition, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
                this.VScanStartVoltageText.Text = data;
                if (currLength != this.VScanStartVoltageText.Text.Length)
                {
                    // Clamped at 0 as in the other minus handlers, so a caret at the start cannot
                    // go negative.
                    this.VScanStartVoltageText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    this.VScanStartVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Plus button for the stop voltage. It applies the same input-voltage ceiling as the
        /// start-voltage plus button.
        /// </summary>
        private void VScanStopVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With maxVoltageValue0 at 30 and an input of 20, the ceiling becomes 18.99; with
                // an input of 6, the test is not met and 30 stays.
                double golaVscanStopVoltageVal = maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaVscanStopVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaVscanStopVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaVscanStopVoltageVal > maxVoltageValue0)
                        {
                            golaVscanStopVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                int currLength = VScanStopVoltageText.Text.Length;
                int cursorPosition = VScanStopVoltageText.SelectionStart;
                // The ceiling goes in the upper-limit slot, and minVoltageValue0 stays the lower
                // limit.
                string data = ProcessingDataValue(VScanStopVoltageText.Text, cursorPosition, voltageDecimal, golaVscanStopVoltageVal, minVoltageValue0, 1, 4);
                this.VScanStopVoltageText.Text = data;
                if (currLength != this.VScanStopVoltageText.Text.Length)
                {
                    this.VScanStopVoltageText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    this.VScanStopVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the stop voltage, bounded by maxVoltageValue0 and minVoltageValue0 with
        /// direction -1.
        /// </summary>
        private void VScanStopVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = VScanStopVoltageText.Text.Length;
                int cursorPosition = VScanStopVoltageText.SelectionStart;
                string data = ProcessingDataValue(VScanStopVoltageText.Text, cursorPosition, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
                VScanStopVoltageText.Text = data;
                if (currLength != VScanStopVoltageText.Text.Length)
                {
                    VScanStopVoltageText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    VScanStopVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Plus button for the voltage step size. The step is capped by the same input-voltage
        /// ceiling as the start and stop voltages.
        /// </summary>
        private void VScanProgressVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double golaVscanProgressVoltageVal = maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaVscanProgressVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaVscanProgressVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaVscanProgressVoltageVal > maxVoltageValue0)
                        {
                            golaVscanProgressVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                int currLength = VScanProgressVoltageText.Text.Length;
                int cursorPosition = VScanProgressVoltageText.SelectionStart;
                // Uses voltageDecimal, the same decimal count as the other voltage boxes.
                string data = ProcessingDataValue(VScanProgressVoltageText.Text, cursorPosition, voltageDecimal, golaVscanProgressVoltageVal, minVoltageValue0, 1, 4);
                VScanProgressVoltageText.Text = data;
                if (currLength != VScanProgressVoltageText.Text.Length)
                {
                    VScanProgressVoltageText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    VScanProgressVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the step voltage. It does not read inVoltage, so only the fixed voltage
        /// limits apply.
        /// </summary>
        private void VScanProgressVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = VScanProgressVoltageText.Text.Length;
                int cursorPosition = VScanProgressVoltageText.SelectionStart;
                // The run button later refuses a step of zero or less, so stepping down to 0 here
                // is caught only when a scan is started.
                string data = ProcessingDataValue(VScanProgressVoltageText.Text, cursorPosition, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
                VScanProgressVoltageText.Text = data;
                if (currLength != VScanProgressVoltageText.Text.Length)
                {
                    VScanProgressVoltageText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    VScanProgressVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Plus button for the voltage-scan delay. It passes 0 decimals, an upper limit of 9999 and
        /// a lower limit of 1 in place of the unit-specific fields.
        /// </summary>
        private void VScanDelayAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = VScanDelayText.Text.Length;
                int cursorPosition = VScanDelayText.SelectionStart;
                // The arguments are, in order: text, caret, decimals, upper limit, lower limit,
                // direction, 4. Here the upper limit is 9999 and the lower limit is 1.
                string data = ProcessingDataValue(VScanDelayText.Text, cursorPosition, 0, 9999d, 1d, 1, 4);
                VScanDelayText.Text = data;
                if (currLength != VScanDelayText.Text.Length)
                {
                    VScanDelayText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    VScanDelayText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the voltage-scan delay, with the same 1 to 9999 whole-number limits and
        /// direction -1.
        /// </summary>
        private void VScanDelayReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = VScanDelayText.Text.Length;
                int cursorPosition = VScanDelayText.SelectionStart;
                string data = ProcessingDataValue(VScanDelayText.Text, cursorPosition, 0, 9999d, 1d, -1, 4);
                VScanDelayText.Text = data;
                if (currLength != VScanDelayText.Text.Length)
                {
                    VScanDelayText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    VScanDelayText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Plus button for the current scan's fixed output voltage. It uses the same input-voltage
        /// ceiling as the voltage-scan boxes.
        /// </summary>
        private void CScanOutVoltageAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ceiling calculation follows the statement on the same line. With an input of
                // 8 and maxVoltageValue0 at 30, it becomes 6.99.
                double golaCScanOutVoltageVal = maxVoltageValue0; if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaCScanOutVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaCScanOutVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaCScanOutVoltageVal > maxVoltageValue0)
                        {
                            golaCScanOutVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                int currLength = CScanOutVoltageText.Text.Length;
                int cursorPosition = CScanOutVoltageText.SelectionStart;
                string data = ProcessingDataValue(CScanOutVoltageText.Text, cursorPosition, voltageDecimal, golaCScanOutVoltageVal, minVoltageValue0, 1, 4);
                CScanOutVoltageText.Text = data;
                if (currLength != CScanOutVoltageText.Text.Length)
                {
                    CScanOutVoltageText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    CScanOutVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Minus button for the current scan's output voltage. It uses only maxVoltageValue0 and
        /// minVoltageValue0.
        /// </summary>
        private void CScanOutVoltageReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanOutVoltageText.Text.Length;
                int cursorPosition = CScanOutVoltageText.SelectionStart;
                string data = ProcessingDataValue(CScanOutVoltageText.Text, cursorPosition, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
                CScanOutVoltageText.Text = data;
                if (currLength != CScanOutVoltageText.Text.Length)
                {
                    CScanOutVoltageText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    CScanOutVoltageText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Plus button for the start current. Current limits do not depend on the input voltage, so
        /// inVoltage is not parsed and cannot throw here.
        /// </summary>
        private void CScanStartCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanStartCurrentText.Text.Length;
                int cursorPosition = CScanStartCurrentText.SelectionStart;
                string data = ProcessingDataValue(CScanStartCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, 1, 4);
                CScanStartCurrentText.Text = data;
                if (currLength != CScanStartCurrentText.Text.Length)
                {
                    CScanStartCurrentText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    CScanStartCurrentText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the start current, with the same current limits and direction -1.
        /// </summary>
        private void CScanStartCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanStartCurrentText.Text.Length;
                int cursorPosition = CScanStartCurrentText.SelectionStart;
                string data = ProcessingDataValue(CScanStartCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, -1, 4);
                CScanStartCurrentText.Text = data;
                if (currLength != CScanStartCurrentText.Text.Length)
                {
                    CScanStartCurrentText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    CScanStartCurrentText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Plus button for the stop current, using maxCurrentValue0, minCurrentValue0 and
        /// currentDecimal.
        /// </summary>
        private void CScanStopCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanStopCurrentText.Text.Length;
                int cursorPosition = CScanStopCurrentText.SelectionStart;
                string data = ProcessingDataValue(CScanStopCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, 1, 4);
                CScanStopCurrentText.Text = data;
                if (currLength != CScanStopCurrentText.Text.Length)
                {
                    CScanStopCurrentText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    CScanStopCurrentText.SelectionStart = cursorPosition;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the stop current. On a change in length, the caret moves left and is
        /// clamped at 0.
        /// </summary>
        private void CScanStopCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanStopCurrentText.Text.Length;
                int cursorPosition = CScanStopCurrentText.SelectionStart;
                string data = ProcessingDataValue(CScanStopCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, -1, 4);
                CScanStopCurrentText.Text = data;
                if (currLength != CScanStopCurrentText.Text.Length)
                {
                    CScanStopCurrentText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    CScanStopCurrentText.SelectionStart = cursorPosition;
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Plus button for the current step size. The run button requires this value to be above 0
        /// when the scan starts.
        /// </summary>
        private void CScanProgressCurrentAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanProgressCurrentText.Text.Length;
                int cursorPosition = CScanProgressCurrentText.SelectionStart;
                string data = ProcessingDataValue(CScanProgressCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, 1, 4);
                CScanProgressCurrentText.Text = data;
                if (currLength != CScanProgressCurrentText.Text.Length)
                {
                    CScanProgressCurrentText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    CScanProgressCurrentText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the current step size, with the fixed current limits.
        /// </summary>
        private void CScanProgressCurrentReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanProgressCurrentText.Text.Length;
                int cursorPosition = CScanProgressCurrentText.SelectionStart;
                string data = ProcessingDataValue(CScanProgressCurrentText.Text, cursorPosition, currentDecimal, maxCurrentValue0, minCurrentValue0, -1, 4);
                CScanProgressCurrentText.Text = data;
                if (currLength != CScanProgressCurrentText.Text.Length)
                {
                    CScanProgressCurrentText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    CScanProgressCurrentText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Plus button for the current-scan delay, with 0 decimals and limits 9999 and 1, as for
        /// the voltage-scan delay.
        /// </summary>
        private void CScanDelayAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanDelayText.Text.Length;
                int cursorPosition = CScanDelayText.SelectionStart;
                string data = ProcessingDataValue(CScanDelayText.Text, cursorPosition, 0, 9999d, 1d, 1, 4);
                CScanDelayText.Text = data;
                if (currLength != CScanDelayText.Text.Length)
                {
                    CScanDelayText.SelectionStart = cursorPosition + 1;
                }
                else
                {
                    CScanDelayText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Minus button for the current-scan delay.
        /// </summary>
        private void CScanDelayReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int currLength = CScanDelayText.Text.Length;
                int cursorPosition = CScanDelayText.SelectionStart;
                string data = ProcessingDataValue(CScanDelayText.Text, cursorPosition, 0, 9999d, 1d, -1, 4);
                CScanDelayText.Text = data;
                if (currLength != CScanDelayText.Text.Length)
                {
                    CScanDelayText.SelectionStart = Math.Max(cursorPosition - 1, 0);
                }
                else
                {
                    CScanDelayText.SelectionStart = cursorPosition;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// When the output-current box loses focus, GetJudgeValue receives the text, upper limit,
        /// lower limit, decimal count and 4. Its result replaces what was typed. Note that this
        /// argument order differs from ProcessingDataValue, where the decimal count comes before
        /// the limits.
        /// </summary>
        private void VScanOutCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.VScanOutCurrentText.Text = GetJudgeValue(this.VScanOutCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch
            {
                // Any exception opens the info window with two looked-up strings. Because the
                // assignment did not complete, the box keeps the typed text.
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the start voltage, using the same input-voltage ceiling as its plus
        /// button. Unlike the plus button, a non-numeric inVoltage here ends in the info window
        /// rather than being ignored.
        /// </summary>
        private void VScanStartVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double golaVscanStartVoltageVal = maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaVscanStartVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaVscanStartVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaVscanStartVoltageVal > maxVoltageValue0)
                        {
                            golaVscanStartVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                // The typed value is checked against the ceiling, so a value accepted earlier can
                // be changed here after the input voltage has dropped.
                this.VScanStartVoltageText.Text = GetJudgeValue(this.VScanStartVoltageText.Text, golaVscanStartVoltageVal, minVoltageValue0, voltageDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the stop voltage, with the same ceiling rule and the same message
        /// on failure.
        /// </summary>
        private void VScanStopVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double golaVscanStopVoltageVal = maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaVscanStopVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaVscanStopVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaVscanStopVoltageVal > maxVoltageValue0)
                        {
                            golaVscanStopVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                // With an input of 10 and maxVoltageValue0 at 30, the upper bound passed here is
                // 8.99.
                this.VScanStopVoltageText.Text = GetJudgeValue(this.VScanStopVoltageText.Text, golaVscanStopVoltageVal, minVoltageValue0, voltageDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the step voltage, bounded by the same input-voltage ceiling.
        /// </summary>
        private void VScanProgressVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double golaVscanProgressVoltageVal = maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaVscanProgressVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaVscanProgressVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaVscanProgressVoltageVal > maxVoltageValue0)
                        {
                            golaVscanProgressVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                this.VScanProgressVoltageText.Text = GetJudgeValue(VScanProgressVoltageText.Text, golaVscanProgressVoltageVal, minVoltageValue0, voltageDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the voltage-scan delay: whole numbers from 1 to 9999.
        /// </summary>
        private void VScanDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.VScanDelayText.Text = GetJudgeValue(VScanDelayText.Text, 9999d, 1d, 0, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the current scan's output voltage, using the input-voltage ceiling.
        /// </summary>
        private void CScanOutVoltage_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double golaCScanOutVoltageVal = maxVoltageValue0;
                if (double.Parse(this.inVoltage.Text) > 6)
                {
                    if (golaCScanOutVoltageVal > double.Parse(this.inVoltage.Text) - 1.01)
                    {
                        golaCScanOutVoltageVal = (double.Parse(this.inVoltage.Text)) - 1.01;
                        if (golaCScanOutVoltageVal > maxVoltageValue0)
                        {
                            golaCScanOutVoltageVal = maxVoltageValue0;
                        }
                    }
                }
                this.CScanOutVoltageText.Text = GetJudgeValue(this.CScanOutVoltageText.Text, golaCScanOutVoltageVal, minVoltageValue0, voltageDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the start current, using the fixed current limits.
        /// </summary>
        private void CScanStartCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CScanStartCurrentText.Text = GetJudgeValue(this.CScanStartCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the stop current.
        /// </summary>
        private void CScanStopCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CScanStopCurrentText.Text = GetJudgeValue(CScanStopCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// Focus-loss check for the current step. It does not reject 0; that is left to the run
        /// button.
        /// </summary>
        private void CScanProgressCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CScanProgressCurrentText.Text = GetJudgeValue(CScanProgressCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }

        }

        /// <summary>
        /// Focus-loss check for the current-scan delay, with the same 1 to 9999 whole-number
        /// limits.
        /// </summary>
        private void CScanDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CScanDelayText.Text = GetJudgeValue(CScanDelayText.Text, 9999d, 1d, 0, 4);
            }
            catch (Exception ex)
            {
                this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1900), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(5416));
            }
        }

        /// <summary>
        /// On Return, moves focus to inVoltage so that the element being typed in loses focus.
        /// Other keys pass through untouched.
        /// </summary>
        private void Enter_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Any failure to move focus is swallowed.
                    this.inVoltage.Focus();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Starts a voltage scan. It needs an open serial port or isWifiOnline; otherwise an info
        /// window is shown and no state changes.
        /// </summary>
        private void VoltageScanningRun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen || isWifiOnline)
                {

                    // A step of zero or less shows an info window and returns before scanType is
                    // touched. A non-numeric step throws and is caught silently below.
                    if (double.Parse(this.VScanProgressVoltageText.Text) <= 0d)
                    {
                        this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1142), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(8586));
                        return;
                    }
                    // scanType is stored before the branch, so it is already 1 on either path.
                    this.scanType = 1;
                    // When isOpen is false, this handler only calls SendOpenByte(true) and does
                    // not reach FirstVoltageScanOperation itself.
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
                    this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1142), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(7174));
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Loads the scan state from the voltage-scan boxes, locks the panels and sends the first
        /// setting. It has no try of its own, so a parse failure goes to the caller.
        /// </summary>
        private void FirstVoltageScanOperation()
        {
            // Sending is paused and loopPortTimer is stopped before the scan fields are reset. If
            // a parse below throws, the timer stays stopped and isSendLoop stays false.
            this.isSendLoop = false;
            loopPortTimer.Stop();
            // int.Parse accepts whole numbers only, so a delay text such as "1.5" throws here.
            this.scanInterval = int.Parse(this.VScanDelayText.Text);
            // scanCount restarts at 0, scanPresentValue begins at the start voltage, and
            // scanStepValue holds the step size.
            this.scanCount = 0;
            this.scanPresentValue = double.Parse(this.VScanStartVoltageText.Text);
            this.scanStepValue = double.Parse(this.VScanProgressVoltageText.Text);
            // The first command pairs the start voltage with the fixed output current.
            byte[] sendBuffer = GetTestSendByte(this.VScanStartVoltageText.Text, this.VScanOutCurrentText.Text);
            this.VoltageScanningLamp.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(616));
            // The input boxes are disabled before the buttons are recoloured, so values cannot be
            // edited while the scan runs.
            ChangeScanIsEnable(false);
            this.VoltageScanBorder.BorderBrush = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(616));
            this.VoltageScanRunBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3292));
            // Run is disabled and Stop enabled, so a second start cannot be issued until the scan
            // ends.
            this.VoltageScanRunBorder.IsEnabled = false;
            this.VoltageScanStopBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(582));
            this.VoltageScanStopBorder.IsEnabled = true;
            this.ElectricCurrentStopBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3292));
            this.ElectricCurrentRunBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3292));
            // Disabling CurrentScanCanvas keeps a current scan from starting while this one is
            // active.
            this.CurrentScanCanvas.IsEnabled = false;
            // The first setting is sent before the timer restarts, and isSendLoop is set to true
            // only after both have happened.
            SendPortData(sendBuffer, false, true);
            this.loopPortTimer.Start();
            this.isSendLoop = true;
        }

        /// <summary>
        /// Stops whichever scan is running by calling EndScanOperation, but only while a link is
        /// up. Otherwise it shows the same message as the run button.
        /// </summary>
        private void VoltageScanningStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen || isWifiOnline)
                {
                    this.EndScanOperation();
                }
                else
                {
                    this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1142), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(7174));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts a current scan. It performs the same link and step checks as the voltage run
        /// button, reading the step from CScanProgressCurrentText.
        /// </summary>
        private void ElectricCurrentRun_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen || isWifiOnline)
                {
                    if (double.Parse(this.CScanProgressCurrentText.Text) <= 0d)
                    {
                        this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1142), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(8586));
                        return;
                    }
                    // scanType 2 marks a current scan and is set before either branch runs.
                    this.scanType = 2;
                    if (!isOpen)
                    {
                        // As with the voltage scan, the first-step method is not called from here
                        // when isOpen is false.
                        SendOpenByte(true);
                    }
                    else
                    {
                        FirstCurrentScanOperation();
                    }
                }
                else
                {
                    this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1142), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(7174));
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Mirrors the voltage first-step method with the roles swapped: the changing value is the
        /// current, and the output voltage comes fixed from CScanOutVoltageText. Unlike the voltage
        /// version, it catches its own exceptions, so a parse failure ends silently with the timer
        /// stopped.
        /// </summary>
        private void FirstCurrentScanOperation()
        {
            try
            {
                this.isSendLoop = false;
                loopPortTimer.Stop();
                // The delay must be a whole number, since int.Parse rejects decimals.
                this.scanInterval = int.Parse(this.CScanDelayText.Text);
                this.scanCount = 0;
                this.scanPresentValue = double.Parse(this.CScanStartCurrentText.Text);
                this.scanStepValue = double.Parse(this.CScanProgressCurrentText.Text);
                // The arguments follow the same voltage-then-current order as the voltage scan:
                // the fixed output voltage first, then the start current.
                byte[] sendBuffer = GetTestSendByte(this.CScanOutVoltageText.Text, this.CScanStartCurrentText.Text);
                this.CurrentScanningLamp.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(616));
                ChangeScanIsEnable(false);
                this.CurrentScanBorder.BorderBrush = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(616));
                this.ElectricCurrentRunBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3292));
                this.ElectricCurrentRunBorder.IsEnabled = false;
                this.ElectricCurrentStopBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(582));
                this.ElectricCurrentStopBorder.IsEnabled = true;
                this.VoltageScanRunBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3292));
                this.VoltageScanStopBorder.Background = ChangeSignalLamp(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(3292));
                // Disabling VoltageScanCanvas keeps a voltage scan from starting during this
                // current scan.
                this.VoltageScanCanvas.IsEnabled = false;
                // The first setting is sent, then loopPortTimer is restarted and isSendLoop set to
                // true, in the same order as the voltage scan.
                SendPortData(sendBuffer, false, true);
                this.loopPortTimer.Start();
                this.isSendLoop = true;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stop button for the current scan. It behaves the same as the voltage-scan stop and goes
        /// through EndScanOperation only while a link is up.
        /// </summary>
        private void ElectricCurrentStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (serial.IsOpen || isWifiOnline)
                {
                    this.EndScanOperation();
                }
                else
                {
                    this.OpenInfoWindow(mEqmoE9UxRmX9ogcto.qZdWvqGMnV(1142), mEqmoE9UxRmX9ogcto.qZdWvqGMnV(7174));
                }
            }
            catch (Exception ex)
            {

            }
        }

    }
}
