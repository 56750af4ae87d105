/*
 * Provides a numeric-entry dialog that calculates nothing itself and hands every value change to
 * its owner through events. Each plus or minus button sends shortcProcessingDataValue the box
 * text, the caret index, the box's type code and 1 or -1. The button then writes the returned
 * string back and puts the caret back near where it was. When a box loses focus, its text and the
 * same type code go to getShortJudgeValue, and the result replaces the text. The apply and write
 * buttons raise argument-less events, and closing or exiting hides the window and raises
 * exitShortWindow. The owner must attach these handlers before the dialog is used, because every
 * handler here calls its event directly.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BravoNia.WindowDPS
{
    //委托监督操作
    /// <summary>
    /// 支类窗口的事件监督
    /// </summary>
    public partial class ShortcutArrayWindowDPS : System.Windows.Window
    {
        //确定应用--将内容发送到父级窗口
        public delegate void SetSureOut();
        /// <summary>
        /// Raised by SureOut_Click with no arguments. No field values travel with it, so a handler
        /// must read whatever it needs by its own means.
        /// </summary>
        public event SetSureOut setSureOut;
        //确定写入--将内容写入（本机写）
        public delegate void SetSureWrite();
        /// <summary>
        /// Raised by SureWrite_Click with no arguments. As with setSureOut, nothing in this class
        /// checks or normalises the boxes before it fires.
        /// </summary>
        public event SetSureWrite setSureWrite;
        //获取文本判断的数值
        //文本，类型
        public delegate string GetShortJudgeValue(string textStr,int type);
        /// <summary>
        /// Called from each box's LostFocus handler with the box text and that box's type code. The
        /// string it returns replaces the box text in full, so the handler alone decides the final
        /// form of the value.
        /// </summary>
        public event GetShortJudgeValue getShortJudgeValue;
        //快捷处理键盘按钮-数据发送
        //（文本，光标位置，转换类型，1增加 -1减少）
        public delegate string ShortcProcessingDataValue(string textStr,int selestionStart,int type,int isAdd);
        /// <summary>
        /// Called by every plus/minus button with the box text, the caret index, the type code and
        /// 1 for increase or -1 for decrease. The returned string replaces the text, and whether
        /// its length differs from the old text decides where the caret goes back.
        /// </summary>
        public event ShortcProcessingDataValue shortcProcessingDataValue;
        //退出子界面
        public delegate void ExitShortWindow();
        /// <summary>
        /// Raised after the dialog hides itself through the X button in the title area or a close.
        /// </summary>
        public event ExitShortWindow exitShortWindow;
        /// <summary>
        /// InitializeComponent builds the XAML-declared boxes and buttons. No event is attached at
        /// this point, so the owner has to subscribe before showing the window.
        /// </summary>
        public ShortcutArrayWindowDPS()
        {
            InitializeComponent();
        }
        //关闭窗口
        private void OnCloseIng(object sender, CancelEventArgs e)
        {
            // e.Cancel is set before anything that can throw, so the close stays cancelled even if
            // hiding fails or exitShortWindow has no handler. Any such exception is swallowed by
            // the empty catch.
            try
            {
                // Cancelling the close keeps the instance for the owner to show again; the dialog
                // then hides and tells the owner, as the X button does.
                e.Cancel = true;
                this.Hide();
                // The owner is notified only after Hide, so its handler already sees the window
                // hidden.
                exitShortWindow();
            }
            catch (System.Exception)
            {
            }
        }
        //- 退出---小数操作框
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Same hide-then-notify order as OnCloseIng, but with no try block. An exception
            // raised by exitShortWindow, including the case where no handler is attached,
            // propagates out of this click.
            this.Hide();
            exitShortWindow();
        }
        //确定应用
        private void SureOut_Click(object sender, RoutedEventArgs e)
        {
            // Fires the apply event straight away. No validation or formatting of the boxes is
            // done here.
            setSureOut();
        }
        //确定写入
        private void SureWrite_Click(object sender, RoutedEventArgs e)
        {
            // Fires the write event straight away. No box text is checked or passed along.
            setSureWrite();
        }
        //阻止输入
        private void Input_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //数字以外输入屏蔽
            Regex re = new Regex("[^0-9.]+");
            // Only the newly typed text is tested, not the whole box content. A keystroke
            // containing anything other than a digit or a dot is marked handled and never reaches
            // the box. For example, "5" and "." pass while "-" and "a" are blocked, and a second
            // dot passes just like the first.
            e.Handled = re.IsMatch(e.Text);
        }
       

        //增加电压快捷数据框
        private void VAdd_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the owner callback or from restoring the caret is swallowed. The
            // box then keeps whatever state it reached before the failing step.
            try
            {                
                //1）记载文本长度
                int textLenS = (VSETDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = VSETDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((VSETDataTextW.Text).ToString(), selection, 1, 1);
                // Assigning Text to a TextBox can move its caret, which is why the index read
                // before the callback is restored afterwards.
                VSETDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (VSETDataTextW.Text).Length)
                {
                    // Same length means the characters kept their positions, so the old index is
                    // reused. For example, "12.5" turning into "12.6" with the caret at 3 leaves
                    // it at 3.
                    VSETDataTextW.SelectionStart = selection;
                }
                else
                {
                    // Any length change, not only a single extra character, shifts the caret right
                    // by exactly one. For example, "9.5" with the caret at 1 becoming "10.5" puts
                    // the caret at 2, still just left of the decimal point.
                    VSETDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少电压快捷数据框
        private void VReduce_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of VAdd_Click that passes -1, so a length change moves the caret left instead
            // of right.
            try
            {
                //1）记载文本长度
                int textLenS = (VSETDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = VSETDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((VSETDataTextW.Text).ToString(), selection, 1, -1);
                VSETDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (VSETDataTextW.Text).Length)
                {
                    VSETDataTextW.SelectionStart = selection;
                }
                else
                {
                    // For example, "10.5" with the caret at 2 becoming "9.5" puts the caret at 1,
                    // keeping it just left of the decimal point.
                    VSETDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //增加电流快捷数据框
        private void IAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as VAdd_Click, applied to ISETDataTextW with type code 2.
            try
            {
                //1）记载文本长度
                int textLenS = (ISETDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = ISETDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((ISETDataTextW.Text).ToString(), selection, 2, 1);
                ISETDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (ISETDataTextW.Text).Length)
                {
                    ISETDataTextW.SelectionStart = selection;
                }
                else
                {
                    ISETDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少电流快捷数据框
        private void IReduce_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as VReduce_Click, applied to ISETDataTextW with type code 2.
            try
            {
                //1）记载文本长度
                int textLenS = (ISETDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = ISETDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((ISETDataTextW.Text).ToString(), selection, 2, -1);
                ISETDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (ISETDataTextW.Text).Length)
                {
                    ISETDataTextW.SelectionStart = selection;
                }
                else
                {
                    ISETDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        
        //增加数据-SVAdd
        private void SVAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as VAdd_Click, applied to SOVPDataTextW with type code 11. That code
            // matches the one its LostFocus handler sends.
            try
            {
                //1）记载文本长度
                int textLenS = (SOVPDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SOVPDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SOVPDataTextW.Text).ToString(), selection, 11, 1);
                SOVPDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SOVPDataTextW.Text).Length)
                {
                    SOVPDataTextW.SelectionStart = selection;
                }
                else
                {
                    SOVPDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少过压快捷数据框
        private void SVReduce_Click(object sender, RoutedEventArgs e)
        {
            // Decrease counterpart of SVAdd_Click, using type code 11 and -1.
            try
            {
                //1）记载文本长度
                int textLenS = (SOVPDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SOVPDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SOVPDataTextW.Text).ToString(), selection, 11, -1);
                SOVPDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SOVPDataTextW.Text).Length)
                {
                    SOVPDataTextW.SelectionStart = selection;
                }
                else
                {
                    SOVPDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //增加数据-SCAdd
        private void SCAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as VAdd_Click, applied to SOCPDataTextW with type code 21.
            try
            {
                //1）记载文本长度
                int textLenS = (SOCPDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SOCPDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SOCPDataTextW.Text).ToString(), selection, 21, 1);
                SOCPDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SOCPDataTextW.Text).Length)
                {
                    SOCPDataTextW.SelectionStart = selection;
                }
                else
                {
                    SOCPDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少过流快捷数据框
        private void SCReduce_Click(object sender, RoutedEventArgs e)
        {
            // Decrease counterpart of SCAdd_Click, using type code 21 and -1.
            try
            {
                //1）记载文本长度
                int textLenS = (SOCPDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SOCPDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SOCPDataTextW.Text).ToString(), selection, 21, -1);
                SOCPDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SOCPDataTextW.Text).Length)
                {
                    SOCPDataTextW.SelectionStart = selection;
                }
                else
                {
                    SOCPDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //增加功率快捷数据框-SPAdd
        private void SPAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adds one step to the common pattern: the returned value is cut to at most 5
            // characters before it is written to SOPPDataTextW.
            try
            {
                //1）记载文本长度
                int textLenS = (SOPPDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SOPPDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SOPPDataTextW.Text).ToString(), selection, 3, 1);
                // The cut happens before the length comparison below, so a result trimmed back to
                // the old length leaves the caret where it was. For example, "99.99" returned as
                // "100.00" becomes "100.0", five characters like before, so the caret does not
                // move.
                if (newValue.Length>5)
                {
                    newValue = newValue.Substring(0, 5);
                }
                // SOPPDataTextW therefore shows at most 5 characters after any plus or minus
                // click.
                SOPPDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SOPPDataTextW.Text).Length)
                {
                    SOPPDataTextW.SelectionStart = selection;
                }
                else
                {
                    SOPPDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少功率快捷数据框
        private void SPReduce_Click(object sender, RoutedEventArgs e)
        {
            // Decrease counterpart of SPAdd_Click with the same 5-character cut, applied before
            // the caret decision.
            try
            {
                //1）记载文本长度
                int textLenS = (SOPPDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SOPPDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SOPPDataTextW.Text).ToString(), selection, 3, -1);
                if (newValue.Length>5)
                {
                    newValue = newValue.Substring(0, 5);
                }
                SOPPDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SOPPDataTextW.Text).Length)
                {
                    SOPPDataTextW.SelectionStart = selection;
                }
                else
                {
                    // Reached only when the trimmed result differs in length from the old text.
                    // For example, "10.00" returned as "9.99" moves the caret from 2 to 1.
                    SOPPDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //增加背光数据框--BLdd
        private void BLdd_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as VAdd_Click, applied to BLEDDataTextW with type code 4.
            try
            {
                //1）记载文本长度
                int textLenS = (BLEDDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = BLEDDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((BLEDDataTextW.Text).ToString(), selection, 4, 1);
                BLEDDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (BLEDDataTextW.Text).Length)
                {
                    BLEDDataTextW.SelectionStart = selection;
                }
                else
                {
                    BLEDDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少背光快捷数据框
        private void BLReduce_Click(object sender, RoutedEventArgs e)
        {
            // Decrease counterpart of BLdd_Click, using type code 4 and -1.
            try
            {
                //1）记载文本长度
                int textLenS = (BLEDDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = BLEDDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((BLEDDataTextW.Text).ToString(), selection, 4, -1);
                BLEDDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (BLEDDataTextW.Text).Length)
                {
                    BLEDDataTextW.SelectionStart = selection;
                }
                else
                {
                    BLEDDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //增加数据-MPAdd
        private void MPAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as VAdd_Click, applied to MPREDataTextW with type code 5.
            try
            {
                //1）记载文本长度
                int textLenS = (MPREDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = MPREDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((MPREDataTextW.Text).ToString(), selection, 5, 1);
                MPREDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (MPREDataTextW.Text).Length)
                {
                    MPREDataTextW.SelectionStart = selection;
                }
                else
                {
                    MPREDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少MPRE快捷数据框
        private void MPReduce_Click(object sender, RoutedEventArgs e)
        {
            // Decrease counterpart of MPAdd_Click, using type code 5 and -1.
            try
            {
                //1）记载文本长度
                int textLenS = (MPREDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = MPREDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((MPREDataTextW.Text).ToString(), selection, 5, -1);
                MPREDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (MPREDataTextW.Text).Length)
                {
                    MPREDataTextW.SelectionStart = selection;
                }
                else
                {
                    MPREDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //增加数据-SNAdd
        private void SNAdd_Click(object sender, RoutedEventArgs e)
        {
            // Applies to SINTDataTextW but sends type code 5, the same code as the MPRE box. The
            // owner therefore cannot tell these two boxes apart by this argument.
            try
            {
                //1）记载文本长度
                int textLenS = (SINTDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SINTDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SINTDataTextW.Text).ToString(), selection, 5, 1);
                SINTDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SINTDataTextW.Text).Length)
                {
                    SINTDataTextW.SelectionStart = selection;
                }
                else
                {
                    SINTDataTextW.SelectionStart = selection + 1;
                }
            }
            catch (System.Exception)
            {
            }
        }
        //减少SINT快捷数据框
        private void SNReduce_Click(object sender, RoutedEventArgs e)
        {
            // Decrease counterpart of SNAdd_Click, also using type code 5.
            try
            {
                //1）记载文本长度
                int textLenS = (SINTDataTextW.Text).Length;
                //2)-获取光标位置
                int selection = SINTDataTextW.SelectionStart;
                //3)获取计算数值
                string newValue = shortcProcessingDataValue((SINTDataTextW.Text).ToString(), selection, 5, -1);
                SINTDataTextW.Text = newValue;
                //4)光标位置更改
                if ((textLenS) == (SINTDataTextW.Text).Length)
                {
                    SINTDataTextW.SelectionStart = selection;
                }
                else
                {
                    SINTDataTextW.SelectionStart = selection - 1;
                }
            }
            catch (System.Exception)
            {
            }
        }        
        //确定输入值--回收键值
        /// <summary>
        /// 电压数值回车键移开焦点
        /// </summary>
        private void VSetData_Down(object sender, KeyEventArgs e)
        {
            // Only Return is acted on. Every other key passes through untouched, and e.Handled is
            // left unset even for Return.
            if (e.Key == Key.Return)
            {
                try
                {
                    // Moving focus to VSETDataText takes it off the box being edited. That box's
                    // lost-focus handling can then run on Enter without the user clicking
                    // elsewhere.
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 电流数值回车键移开焦点
        /// </summary>
        private void ISetData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Like every Enter handler in this class, this one sends focus to the same
                    // VSETDataText element, whichever box raised the key.
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 设置OVP数值回车键移开焦点
        /// </summary>
        private void SOvpData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 设置OCP数值回车键移开焦点
        /// </summary>
        private void SOcpData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 设置OPP数值回车键移开焦点
        /// </summary>
        private void SOppData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 设置BLED数值回车键移开焦点
        /// </summary>
        private void BLedData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 设置MPRE数值回车键移开焦点
        /// </summary>
        private void MPreData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 设置SINT数值回车键移开焦点
        /// </summary>
        private void SIntData_Down(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    this.VSETDataText.Focus();
                }
                catch
                {
                }
            }
        }
        //在光标离开的时，取数据方式更改
        /// <summary>
        /// 电压数值输出更改-获取添加补充数值
        /// </summary>
        private void VSetData_LostFocus(object sender, RoutedEventArgs e)
        {
            // Replaces the whole text with getShortJudgeValue's result for type 1. The caret is
            // not restored because the box no longer has focus.
            try
            {
                this.VSETDataTextW.Text = getShortJudgeValue((this.VSETDataTextW.Text).ToString(),1);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 电流数值输出更改-获取添加补充数值
        /// </summary>
        private void ISetData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same rewrite for ISETDataTextW with type code 2.
                this.ISETDataTextW.Text = getShortJudgeValue((this.ISETDataTextW.Text).ToString(),2);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置OVP更改-获取添加补充数值
        /// </summary>
        private void SOvpData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same rewrite for SOVPDataTextW with type code 11.
                this.SOVPDataTextW.Text = getShortJudgeValue((this.SOVPDataTextW.Text).ToString(),11);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置OCP更改-获取添加补充数值
        /// </summary>
        private void SOcpData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same rewrite for SOCPDataTextW with type code 21.
                this.SOCPDataTextW.Text = getShortJudgeValue((this.SOCPDataTextW.Text).ToString(),21);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置OPP更改--超过5位截断
        /// </summary>
        private void SOppData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                string tstr= getShortJudgeValue((this.SOPPDataTextW.Text).ToString(),3);//当前补充数值
                // Applies the same 5-character limit as the OPP plus/minus buttons, so the value
                // left behind on leaving the box matches what they would produce. For example,
                // "12.3456" becomes "12.34".
                if (tstr.Length>5)
                {
                    tstr = tstr.Substring(0, 5);
                }
                this.SOPPDataTextW.Text =tstr;
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置BLED更改-获取添加补充数值
        /// </summary>
        private void BLedData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same rewrite for BLEDDataTextW with type code 4.
                this.BLEDDataTextW.Text = getShortJudgeValue((this.BLEDDataTextW.Text).ToString(),4);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置MPRE更改-获取添加补充数值
        /// </summary>
        private void MPreData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same rewrite for MPREDataTextW with type code 5.
                this.MPREDataTextW.Text = getShortJudgeValue((this.MPREDataTextW.Text).ToString(),5);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置SINT更改-获取添加补充数值
        /// </summary>
        private void SIntData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends type code 5, as SNAdd_Click does, so the SINT box is judged with the same
                // code as the MPRE box.
                this.SINTDataTextW.Text = getShortJudgeValue((this.SINTDataTextW.Text).ToString(),5);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
