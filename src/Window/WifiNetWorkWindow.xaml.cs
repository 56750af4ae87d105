/*
 * A two-step window for putting a device on a Wi-Fi network. The initialization button raises
 * sendLocalIp and starts a 3-second timer whose tick enables NextBorder. The next button recolours
 * the step indicators and swaps the first canvas for the second. There the distribution button
 * raises sendWifiMsg with the network name and the password from whichever password control is
 * visible. Exit, close and entering step two raise unConfigure, and a numeric equipment-count box
 * is held within 1..9999 by its input filter, step buttons and focus-loss clamp.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.Remoting.Contexts;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace BravoNia.Window
{
    /// <summary>
    /// WifiNetWorkWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WifiNetWorkWindow : System.Windows.Window
    {
        /// <summary>
        /// The timer is a field; each Initialization click removes the Tick handler before adding
        /// it, so one tick runs nextStepTimer_Tick once however often it is clicked.
        /// </summary>
        private DispatcherTimer nextStepTimer=new DispatcherTimer();
        /// <summary>
        /// The owner subscribes to these: sendLocalIp fires on initialization, sendWifiMsg on
        /// distribution, and unConfigure on exit, close and entering step two.
        /// </summary>
        public delegate void SendLocalIp();
        public event SendLocalIp sendLocalIp;
        public delegate void SendWifiMsg(String wifiName, String wifiPassword);
        public event SendWifiMsg sendWifiMsg;
        public delegate void UnConfigure();
        public event UnConfigure unConfigure;
        private delegate void ChangeWifiStepnDelegate(int stepNum);
        /// <summary>
        /// True while the masked WifiPasswordBox is the visible control; PasswordButton_Click flips
        /// it together with the visibility of both controls.
        /// </summary>
        private bool isPassword = true;
        private void ChangeWifiStep(int stepNum)
        {
            // Invoke at Send priority runs ChangeWifiStepValue on the UI thread and blocks the
            // caller until it finishes, so this may be called from a non-UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new ChangeWifiStepnDelegate(ChangeWifiStepValue), stepNum);
           
        }

        public WifiNetWorkWindow()
        {
            InitializeComponent();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                unConfigure();
                System.Windows.Window.GetWindow(this).Hide();
            }
            catch(Exception exc)
            {
                
            }
        }

        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)              //窗体关闭事件
        {
            try
            {
                // The close is turned into a hide, with the same unConfigure notice as the exit
                // button, so the instance can be reopened later.
                e.Cancel = true;
                unConfigure();
                System.Windows.Window.GetWindow(this).Hide();
            }
            catch(Exception exc)
            {
                
            }
        }


        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception exc)
            {
            }
        }

        private void InitializationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The owner is asked for the local IP first; the timer then waits 3 seconds
                // (TimeSpan of 0 days, 0 h, 0 min, 3 s) before the next step is offered.
                sendLocalIp(); 
                nextStepTimer.Interval = new TimeSpan(0, 0, 0, 3);
                nextStepTimer.Tick -=nextStepTimer_Tick;
                nextStepTimer.Tick +=nextStepTimer_Tick;
                nextStepTimer.Start();      
            }
            catch (Exception exc)
            {

            }
        }
        private void nextStepTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the timer one-shot, firing once per initialization click.
                nextStepTimer.Stop();
                NextBorder.IsEnabled = true;
                NextBorder.Background = ChangeSignalLamp("#ET4DpM%ezIPSid^");
            }
            catch (Exception exc)
            {
                
            }
            
        }

        private void DistributionButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string password = "";
                if (isPassword)
                {
                    // The value is read from whichever control the user currently sees, so the
                    // visible text is what gets sent.
                    password = WifiPasswordBox.Password;
                }
                else
                {
                    password = WifiPasswordText.Text;
                }

                sendWifiMsg(WifiNameText.Text, password);
                
            }
            catch (Exception exc)
            {

            }
        }

        private void WifiNextButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Applies the same indicator colours and LoadCanvas/CountText reset as
                // ChangeWifiStepValue(2), then swaps the canvases, which that method does not do.
                FirstStepBorder.Background =ChangeSignalLamp( "#ET4DpM%ezIPSid^");
                SecondStepBorder.Background = ChangeSignalLamp("#n0NXprZ%DXMS3n3/L");
                FirstStepCanvas.Visibility = Visibility.Collapsed;
                SecondStepCanvas.Visibility = Visibility.Visible;
                LoadCanvas.Visibility = Visibility.Collapsed;
                CountText.Content = "0";
                unConfigure();
            }
            catch (Exception exc)
            {
                
            }
        }

        private void LocalIpText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any change to LocalIpText, including one made in code, recolours the indicators
                // for step 2 but leaves the canvases as they are.
                ChangeWifiStep(2);
            }
            catch (Exception exc)
            {

            }
        }
        private  void ChangeWifiStepValue(int stepNum)
        {
            try
            {
                // Step 1 changes nothing, and any number other than 1 or 2 is ignored as well.
                if (stepNum == 1)
                {

                }
                else if (stepNum == 2)
                {
                    FirstStepBorder.Background = ChangeSignalLamp("#ET4DpM%ezIPSid^");
                    SecondStepBorder.Background = ChangeSignalLamp("#n0NXprZ%DXMS3n3/L");
                    LoadCanvas.Visibility = Visibility.Collapsed;
                    CountText.Content = "0";
                }
            }
            catch (Exception exc)
            {
                
            }
        }

        public static Brush ChangeSignalLamp(string colorStr)
        {
            BrushConverter brushConverter = new BrushConverter();
            // The as cast gives null if the converted object is not a Brush; a string the
            // converter cannot parse throws, which the callers' try blocks absorb.
            Brush brush = brushConverter.ConvertFromInvariantString(colorStr) as Brush;

            return brush;
        }

        private void EquipmentCount_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Return in the count box moves focus on to the network name box.
                    WifiNameText.Focus();
                }
                catch
                {

                }
            }
        }

        private void Input_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");

            // The pattern matches any run of non-digits, so typed input holding a minus sign, a
            // decimal point or a letter is rejected and only 0–9 reach the box.
            e.Handled = re.IsMatch(e.Text);
        }
        private void EquipmentCount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clamps the count to 1..9999 when focus leaves. Text that is not a number becomes
                // "1", the lower bound.
                EquipmentCountText.Text = GetJudgeValue(EquipmentCountText.Text, 9999, 1);
            }
            catch
            {

            }
           
        }


        private void EquipmentCountAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The caret picks which digit to step, and when the digit count changes the caret
                // moves by one to stay beside the same digit. Example: in "999" with the caret at
                // 2, the result is 999 + 10 = 1009, and the caret moves to 3.
                int oldEndLength = EquipmentCountText.Text.Length;
                int index = EquipmentCountText.SelectionStart;
               string str= ProcessingDataValue(EquipmentCountText.Text, index, 9999, 1, 1);
                EquipmentCountText.Text = str;
                if (oldEndLength!=EquipmentCountText.Text.Length)
                {

                    EquipmentCountText.SelectionStart = index + 1;
                }
                else
                {
                    EquipmentCountText.SelectionStart = index;
                }
             

            }
            catch (Exception exc)
            {

            }
        }

        private void EquipmentCountReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int oldEndLength = EquipmentCountText.Text.Length;
                int index =EquipmentCountText.SelectionStart;
                string str = ProcessingDataValue(EquipmentCountText.Text, index, 9999, 1, -1);
                EquipmentCountText.Text =str;
                 if (oldEndLength != EquipmentCountText.Text.Length)
                {

                    // The length shrinks when a digit is lost, so the caret moves left to stay
                    // beside the same digit. Example: in "100" with the caret at 3, the result is
                    // 99, and the caret moves to 2.
                    EquipmentCountText.SelectionStart = index - 1;
                }
                else
                {
                    EquipmentCountText.SelectionStart = index;
                }


            }
            catch (Exception exc)
            {

            }
        }






        /// <summary>
        /// 判断新数据是否越界
        /// </summary>
        public string GetJudgeValue(string oldValue, double maxValue, double minValue)
        {
            double value = minValue;
            // A tolerance of 0.00001 keeps values that exceed a bound only by floating-point
            // noise, such as 9999.000001, from being snapped.
            double newMaxValue = maxValue + 1 / 100000.0;
            double newMinValue = minValue - 1 / 100000.0;
            try
            {
                // double.Parse follows the current culture; empty or non-numeric text throws and
                // lands in the catch below.
                value = double.Parse(oldValue);
                if (value > newMaxValue)
                {
                    value = maxValue;
                }
                if (value < newMinValue)
                {
                    value = minValue;
                }
            }
            catch (Exception exc)
            {
                // Unparsable input returns minValue, the value it starts from.
                return value .ToString();
            }
            return value.ToString();
        }
        private string ProcessingDataValue(string oldValueStr, int selestionStart, double maxValue, double minValue, int isAdd)
        {
            string newValueStr = oldValueStr;
            try
            {
                double value = double.Parse(oldValueStr);
                double newValue = value;
                // The caret position chooses the power of ten: in "25" with the caret at 1 the
                // step is 10^(2-1) = 10, giving 35, and with the caret at 2 the step is 1, giving
                // 26. A caret at 0 would give 10^2, so that case steps by 1 instead.
                if (selestionStart != 0)
                {
                    newValue = value + isAdd * System.Math.Pow(10, oldValueStr.Length - selestionStart);
                }
                else
                {
                    newValue = value + isAdd;
                }
               // Both bounds are inclusive. For example, "9990" with the caret at 1 gives 9990 +
               // 1000 = 10990, which is clamped to 9999.
               if (newValue >= maxValue)
                {
                    newValue  = maxValue;
                }
                if (newValue <= minValue)
                {
                    newValue  = minValue;
                }
                newValueStr = newValue.ToString();
            }
            catch (Exception exc)
            {

            }
            // If parsing failed, newValueStr still holds the original text, so the box is left
            // unchanged.
            return newValueStr;
        }

        private void BookButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("");
            }
            catch(Exception exc)
            {

            }
        }
  
        private void PasswordButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each branch copies the password into the control about to be shown before
                // swapping visibility, so the typed value survives the switch; FindResource throws
                // if style1 or style2 is missing, and the catch absorbs that.
                Style sty = new Style();
                if (isPassword)
                {
                    isPassword = false;
                   sty = (Style)this.FindResource("style1");
                    PasswordButton.Style = sty;
                    WifiPasswordText.Text = WifiPasswordBox.Password;
                    WifiPasswordBox.Visibility = Visibility.Collapsed;
                    WifiPasswordText.Visibility = Visibility.Visible;
                }
                else
                {
                    isPassword = true;
                     sty = (Style)this.FindResource("style2");
                    WifiPasswordBox.Password = WifiPasswordText.Text;
                    PasswordButton.Style = sty;
                    WifiPasswordBox.Visibility = Visibility.Visible;
                    WifiPasswordText.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception exc)
            {

            }
        }
    }
}
