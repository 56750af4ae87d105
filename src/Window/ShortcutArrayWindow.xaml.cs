/*
 * Hosts four numeric fields (voltage, current, protection voltage, protection current) and hands
 * all real work to whoever subscribes to its events. The window does no calculation itself:
 * stepping a digit, checking a range and writing or confirming data are all delegated through
 * events. Each field uses a fixed type code (1, 2, 11, 21), and that code is passed to both the
 * stepping and range-check handlers. After the text is updated, the caret is moved so it stays on
 * the same digit. Closing is intercepted and turned into the exit event, so the window is never
 * actually closed from here.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BravoNia.Window
{
    /// <summary>
    /// ShortcutArrayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutArrayWindow : System.Windows.Window
    {
        /// <summary>
        /// The XAML wires the click, key, text-input and focus handlers below; the events declared
        /// at the end must be subscribed before those handlers fire.
        /// </summary>
        public ShortcutArrayWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Closing is left to the subscriber, which may hide or close the window; the event is
            // invoked without a null check, so a subscriber is expected.
            this.exitQuickdData.Invoke();
        }

        /// <summary>
        /// 确认顺序
        /// </summary>
        private void Sure_Click(object sender, RoutedEventArgs e)
        {
            // Confirming the order is delegated entirely to the subscriber; nothing is read from
            // the fields here.
            this.setQuickdData.Invoke();
        }

        /// <summary>
        /// 取消关闭
        /// </summary>
        private void OnCloseIng(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling keeps the window object alive so it can be shown again and its event
                // subscriptions remain in place.
                e.Cancel = true;
                // The title-bar close button ends up on the same exit path as the Exit button.
                this.exitQuickdData?.Invoke();
            }
            catch (Exception ex)
            {
            }
        }

        #region 单个数组修改方法

        //写入方法
        private void SureWrite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the confirm and exit buttons, this call checks for null, and any
                // exception from the handler is swallowed.
                this.sureWriteData?.Invoke();
            }
            catch (Exception ex)
            {
            }
        }

        //输入规范
        private void Input_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Matches one or more characters that are neither digits nor a dot, so a separator
            // such as a comma or a minus sign is rejected.
            Regex re = new Regex("[^0-9.]+");
            // Setting Handled drops the typed text. This only filters typed text, so several dots
            // or pasted text can still reach the field.
            e.Handled = re.IsMatch(e.Text);
        }

        #region 电压

        //电压 数字加
        private void VAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The length is captured before the update so the handler can tell whether
                // stepping added or removed a character.
                int textLength = this.UsetDataTextW.Text.Length;
                int start = this.UsetDataTextW.SelectionStart;
                string str = this.shortcProcessingDataValue(this.UsetDataTextW.Text, start, 1, 1);
                this.UsetDataTextW.Text = str;
                // A change in length means the digits to the left of the caret shifted. For
                // example, if "9.5" with the caret at 1 becomes "10.5", the caret moves to 2 and
                // stays on the same digit.
                if (textLength != this.UsetDataTextW.Text.Length)
                {
                    // Increments can only lengthen the text in this scheme, so the caret is
                    // shifted right; if the length is unchanged, the caret stays where it was.
                    this.UsetDataTextW.SelectionStart = start + 1;
                }
                else
                {
                    this.UsetDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }

        //电压 数字减
        private void VReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.UsetDataTextW.Text.Length;
                int start = this.UsetDataTextW.SelectionStart;
                string str = this.shortcProcessingDataValue(this.UsetDataTextW.Text, start, 1, -1);
                this.UsetDataTextW.Text = str;
                if (textLength != this.UsetDataTextW.Text.Length)
                {
                    // On decrement a shorter result (for example "10.5" becoming "9.5") shifts the
                    // caret left by one. A caret at 0 would become -1, which throws, and the empty
                    // catch swallows it.
                    this.UsetDataTextW.SelectionStart = start - 1;
                }
                else
                {
                    this.UsetDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 电流

        //电流 数字加
        private void IAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.IsetDataTextW.Text.Length;
                int start = this.IsetDataTextW.SelectionStart;
                // Type code 2 identifies the current field to the stepping handler, matching the
                // code used in its LostFocus check.
                string str = this.shortcProcessingDataValue(this.IsetDataTextW.Text, start, 2, 1);
                this.IsetDataTextW.Text = str;
                if (textLength != this.IsetDataTextW.Text.Length)
                {
                    this.IsetDataTextW.SelectionStart = start + 1;
                }
                else
                {
                    this.IsetDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }

        //电流 数字减
        private void IReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.IsetDataTextW.Text.Length;
                int start = this.IsetDataTextW.SelectionStart;
                string str = this.shortcProcessingDataValue(this.IsetDataTextW.Text, start, 2, -1);
                this.IsetDataTextW.Text = str;
                if (textLength != this.IsetDataTextW.Text.Length)
                {
                    this.IsetDataTextW.SelectionStart = start - 1;
                }
                else
                {
                    this.IsetDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 保护电压

        //保护电压 数字加
        private void SVAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.SovpDataTextW.Text.Length;
                int start = this.SovpDataTextW.SelectionStart;
                // Type code 11 marks the protection-voltage field; it uses the same code in
                // SovpData_LostFocus.
                string str = this.shortcProcessingDataValue(this.SovpDataTextW.Text, start, 11, 1);
                this.SovpDataTextW.Text = str;
                if (textLength != this.SovpDataTextW.Text.Length)
                {
                    this.SovpDataTextW.SelectionStart = start + 1;
                }
                else
                {
                    this.SovpDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }

        //保护电压 数字减
        private void SVReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.SovpDataTextW.Text.Length;
                int start = this.SovpDataTextW.SelectionStart;
                string str = this.shortcProcessingDataValue(this.SovpDataTextW.Text, start, 11, -1);
                this.SovpDataTextW.Text = str;
                if (textLength != this.SovpDataTextW.Text.Length)
                {
                    this.SovpDataTextW.SelectionStart = start - 1;
                }
                else
                {
                    this.SovpDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 保护电流
        //保护电流 数字加
        private void SCAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.SocpDataTextW.Text.Length;
                int start = this.SocpDataTextW.SelectionStart;
                // Type code 21 marks the protection-current field; it uses the same code in
                // SocpData_LostFocus.
                string str = this.shortcProcessingDataValue(this.SocpDataTextW.Text, start, 21, 1);
                this.SocpDataTextW.Text = str;
                if (textLength != this.SocpDataTextW.Text.Length)
                {
                    this.SocpDataTextW.SelectionStart = start + 1;
                }
                else
                {
                    this.SocpDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }

        //保护电流 数字减
        private void SCReduce_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int textLength = this.SocpDataTextW.Text.Length;
                int start = this.SocpDataTextW.SelectionStart;
                string str = this.shortcProcessingDataValue(this.SocpDataTextW.Text, start, 21, -1);
                this.SocpDataTextW.Text = str;
                if (textLength != this.SocpDataTextW.Text.Length)
                {
                    this.SocpDataTextW.SelectionStart = start - 1;
                }
                else
                {
                    this.SocpDataTextW.SelectionStart = start;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 设置电压,按下回车，选择其他文本转移焦点

        //电压
        private void VSetData_Down(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                try
                {
                    // All four fields move focus to the same element on Enter. Leaving the field
                    // raises its LostFocus handler below, which range-checks the entered value.
                    u_setText.Focus();
                }
                catch
                {
                }
            }
        }

        //电流
        private void ISetData_Down(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                try
                {
                    u_setText.Focus();
                }
                catch
                {
                }
            }
        }

        //保护电压
        private void SOvpData_Down(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                try
                {
                    u_setText.Focus();
                }
                catch
                {
                }
            }
        }

        //保护电流
        private void SOcpData_Down(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                try
                {
                    u_setText.Focus();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region 输入值范围判定,失去焦点，文本规范

        //电压
        private void VSetData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The subscriber returns the corrected text for type 1. If no subscriber is
                // attached, the call throws, the empty catch swallows it, and the text stays as
                // typed.
                this.UsetDataTextW.Text = this.getShortJudgeValue(this.UsetDataTextW.Text, 1);
            }
            catch
            {
            }
        }

        //电流
        private void IsetData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsetDataTextW.Text = this.getShortJudgeValue(this.IsetDataTextW.Text, 2);
            }
            catch
            {
            }
        }

        //保护电压
        private void SovpData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SovpDataTextW.Text = this.getShortJudgeValue(this.SovpDataTextW.Text, 11);
            }
            catch
            {
            }
        }

        //保护电流
        private void SocpData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SocpDataTextW.Text = this.getShortJudgeValue(this.SocpDataTextW.Text, 21);
            }
            catch
            {
            }
        }

        #endregion

        #endregion
        /// <summary>
        /// These three parameterless events let the owner react to confirm, write and exit without
        /// the window knowing what those actions do.
        /// </summary>
        public event SetQuickdData setQuickdData;
        public delegate void SetQuickdData();
        public event SureWriteData sureWriteData;
        public delegate void SureWriteData();
        public event ExitQuickdData exitQuickdData;
        public delegate void ExitQuickdData();

        /// <summary>
        /// With several subscribers, the returned string comes from the last one invoked, so
        /// normally exactly one handler should be attached.
        /// </summary>
        public event GetShortJudgeValue getShortJudgeValue;

        /// <summary>
        /// textStr is the field's current text and type is the field code (1, 2, 11 or 21); the
        /// result replaces the field's text.
        /// </summary>
        public delegate string GetShortJudgeValue(string textStr, int type);
        public event ShortcProcessingDataValue shortcProcessingDataValue;
        /// <summary>
        /// selestionStart is the caret index, and isAdd is 1 to step up or -1 to step down the
        /// digit at that position. The returned string becomes the new field text.
        /// </summary>
        public delegate string ShortcProcessingDataValue(string textStr, int selestionStart, int type, int isAdd);
    }
}
