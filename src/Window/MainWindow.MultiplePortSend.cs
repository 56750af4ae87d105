using System;
using System.Threading;
using System.Linq;
using System.IO.Ports;
using BravoNia.Model;
using BravoNia.Resource;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Windows.Input;

namespace BravoNia.Window
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// 加载快捷模式数据和数据显示列表
        /// </summary>
        private void SetMultiQuickValue()
        {
            // Both loads share this outer catch, so an exception in the quick-preset part, such as
            // a non-numeric Num, also skips loading the device table.
            try
            {
                #region 快捷模式
                // Presets are read only while the in-memory list is empty; a later call leaves
                // both the list and the boxes untouched.
                if (multiQuickDataList.Count == 0)    //没有数据，从文件中读取
                {
                    GetMultiQuickList();

                    List<TextBox> allSmallPortTextBoxlist = FindVisualChild<TextBox>(MultiQuickCanvas).ToList();   //获取包裹的行列区域的边框

                    // Boxes are split by whether their name contains the voltage or current marker
                    // and are indexed in the order FindVisualChild returns them, so the n-th
                    // voltage box found receives preset number n.
                    TextBox[] pTextBoxs = allSmallPortTextBoxlist.Where(p => p.Name.Contains(MultipleResource.VoltageText)).ToArray();
                    TextBox[] iTextBoxs = allSmallPortTextBoxlist.Where(p => p.Name.Contains(MultipleResource.CurrentText)).ToArray();

                    // Presets are shown only when exactly six were loaded; any other count leaves
                    // all boxes as they are.
                    if (multiQuickDataList.Count == 6)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            // Num is 1-based: Num "3" fills index 2 of both box arrays, and
                            // numbers outside 1..6 are skipped.
                            int num = int.Parse(multiQuickDataList[i].Num);
                            if (num >= 1 && num <= 6)
                            {
                                pTextBoxs[num - 1].Text = multiQuickDataList[i].Voltage;
                                iTextBoxs[num - 1].Text = multiQuickDataList[i].Current;
                            }
                        }
                    }
                }
                #endregion

                #region 数据显示
                // The table is built from the file only while no rows exist, so this section runs
                // once per empty table.
                if (multipleShowModelList.Count == 0)
                {
                    multipleShowModelList = new List<MultiplePortModel>();
                    try
                    {
                        // A missing file leaves the table empty without error.
                        if (File.Exists(this.operationPath + MultipleResource.MultipleShowDataXml))
                        {
                            // isRoll decides whether the table is scrolled back to the top before
                            // rows are added.
                            if (isRoll)
                            {
                                MultScrollViewer.ScrollToVerticalOffset(0);
                            }
                            XElement deviceListElement = XElement.Load(this.operationPath + MultipleResource.MultipleShowDataXml);
                            // Only direct children named MultiplePortModel0 are read; that is the
                            // element name XmlSerializer gives each item when MultiSaveLocal_Click
                            // saves a List<MultiplePortModel0>.
                            IEnumerable<XElement> portListElement = from ele in deviceListElement.Elements("MultiplePortModel0") select ele;
                            foreach (XElement element in portListElement)
                            {
                                MultiplePortModel item = new MultiplePortModel();
                                // GridNum continues from multipleGridCount, not from the loop
                                // position: with multipleGridCount at 11 the row gets "012". The
                                // counter is never reset here.
                                item.GridNum = (multipleGridCount + 1).ToString().PadLeft(3, '0');
                                // A missing child element makes Value throw; the inner catch then
                                // stops loading, keeping the rows already added.
                                item.isRead = ReturnBool(element.Element("isRead").Value);
                                item.isSet = ReturnBool(element.Element("isSet").Value);
                                item.SlaveAddress = element.Element("SlaveAddress").Value;
                                item.RemarksString = element.Element("RemarksString").Value;
                                // Only the saved settings come from the file; the live readings,
                                // serial number and firmware start as the default text until a
                                // poll fills them.
                                item.Vset = MultipleResource.DefaultCurrentString;
                                item.Iset = MultipleResource.DefaultCurrentString;
                                item.OutputVoltage = MultipleResource.DefaultCurrentString;
                                item.OutputCurrent = MultipleResource.DefaultCurrentString;
                                item.OutputPower = MultipleResource.DefaultCurrentString;
                                item.InputVoltage = MultipleResource.DefaultCurrentString;
                                item.StatusStr = this.FindResource(MultipleResource.StateBeginConnect).ToString();
                                item.StatusStrColor = ChangeSignalLamp(MultipleResource.ColorLightGray);
                                item.SerialNumber = MultipleResource.DefaultCurrentString;
                                item.FirmwareVersion = MultipleResource.DefaultCurrentString;
                                item.ProductModelName = element.Element("ProductModelName").Value;
                                item.IsOpen = -1;
                                multipleShowModelList.Add(item);
                                // Each row is added to the list and to the table as soon as it is
                                // read, and the counter advances afterwards, so GridNum and the
                                // row count stay in step.
                                AddTableUpdate(item);

                                multipleGridCount++;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="valueString"></param>
        /// <returns></returns>
        private bool ReturnBool(string valueString)
        {
            // Any text other than MultipleResource.False, including an unrecognized value, yields
            // true.
            bool re = true;
            if (valueString == MultipleResource.True)
            {
                re = true;
            }
            else if (valueString == MultipleResource.False)
            {
                re = false;
            }
            return re;
        }

        /// <summary>
        /// 多连接存储到本地
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiSaveLocal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region 文件路径
                // Both XML files are rewritten from scratch: each is deleted, its folder is
                // ensured, and an empty file is created before serializing.
                string fileDirectory = this.operationPath + MultipleResource.MultipleParentPath; //文件所处的文件夹
                string fileName = this.operationPath + MultipleResource.MultiQuickDataXml;  //文件夹 + 文件名
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);      //如果文件存在，则删除文件
                }
                if (!Directory.Exists(fileDirectory))         //如果不存在文件，则创建
                {
                    Directory.CreateDirectory(fileDirectory);
                }
                File.Create(fileName).Close();                //创建文件

                XmlSerializer serializer = new XmlSerializer(typeof(List<MultiQuickData>));
                // The writer opens in append mode, but the file was just created empty, so the
                // result holds only this list.
                StreamWriter writer = new StreamWriter(fileName, true);
                serializer.Serialize(writer, multiQuickDataList);
                writer.Close();

                // Only the five fields that SetMultiQuickValue reads back are copied; live
                // readings and status are not saved.
                List<MultiplePortModel0> multipleList = new List<MultiplePortModel0>();
                if (multipleShowModelList.Count > 0)
                {
                    for (int i = 0; i < multipleShowModelList.Count; i++)
                    {
                        MultiplePortModel0 item0 = new MultiplePortModel0();
                        item0.isRead = multipleShowModelList[i].isRead;
                        item0.isSet = multipleShowModelList[i].isSet;
                        item0.SlaveAddress = multipleShowModelList[i].SlaveAddress;
                        item0.RemarksString = multipleShowModelList[i].RemarksString;
                        item0.ProductModelName = multipleShowModelList[i].ProductModelName;
                        multipleList.Add(item0);
                    }
                }
                fileName = this.operationPath + MultipleResource.MultipleShowDataXml;
                if (File.Exists(fileName))                          //如果文件存在，则删除文件
                {
                    File.Delete(fileName);
                }
                if (!Directory.Exists(fileDirectory))         //如果不存在文件，则创建
                {
                    Directory.CreateDirectory(fileDirectory);
                }
                File.Create(fileName).Close();                //创建文件

                XmlSerializer Multipleserializer = new XmlSerializer(typeof(List<MultiplePortModel0>));
                StreamWriter Multiplewriter = new StreamWriter(fileName, true);
                Multipleserializer.Serialize(Multiplewriter, multipleList);
                Multiplewriter.Close();
                // Success is reported only after both files are written; a failure in either shows
                // the error message instead, and the first file stays written if the second fails.
                OpenInfoWindow(MultipleResource.InfoInformation, MultipleResource.MemorySuccessMessge);
                #endregion
            }
            catch (Exception)
            {
                OpenInfoWindow(MultipleResource.InfoError, MultipleResource.MemoryErrorMessge);
            }
        }

        /// <summary>
        /// 文本框失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiFunQuickText_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // sender must be a TextBox; otherwise the null dereference is absorbed by the
                // catch.
                TextBox pTextBox = sender as TextBox;
                string result = pTextBox.Text;
                // The number taken from the box name is used directly as the list index; a
                // negative result skips the handler.
                int textBoxNum = GetNumberInt(pTextBox.Name);
                if (textBoxNum >= 0)
                {
                    if (pTextBox.Name.Contains(MultipleResource.VoltageText))
                    {
                        // The typed text is replaced by what GetJudgeValue returns for the voltage
                        // limits and decimals, and that replaced text is what gets stored.
                        pTextBox.Text = GetJudgeValue(pTextBox.Text, maxVoltageValue0, minVoltageValue0, voltageDecimal, 4);
                        if (multiQuickDataList.Count > 0)
                        {
                            // An index the list does not have throws in the indexer and is
                            // absorbed by the catch, leaving the box reformatted but the list
                            // unchanged.
                            if (multiQuickDataList.Count >= (textBoxNum - 1))
                            {
                                multiQuickDataList[textBoxNum].Voltage = pTextBox.Text;
                            }
                        }
                    }
                    else if (pTextBox.Name.Contains(MultipleResource.CurrentText))
                    {
                        pTextBox.Text = GetJudgeValue(pTextBox.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
                        if (multiQuickDataList.Count > 0)
                        {
                            if ((multiQuickDataList.Count >= (textBoxNum - 1)))
                            {
                                multiQuickDataList[textBoxNum].Current = pTextBox.Text;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 鼠标双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiFun_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                TextBox currentTextBox = sender as TextBox;
                currentTextBox.SelectAll();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 快捷模式输出设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiQuickDataOut_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button currentButton = sender as Button;
                // The number from the button's name selects both the preset row to send and the
                // border to highlight.
                int sendNumInt = GetNumberInt(currentButton.Name);
                // Commands need an open port and the online state; otherwise only an info message
                // is shown.
                if (serial.IsOpen && isMultipleOnline)
                {
                    List<Border> allBorderList = FindVisualChild<Border>(MultiQuickCanvas).ToList();   //获取包裹的行列区域的边框
                    Border[] buttonBorders = allBorderList.Where(p => p.Name.Contains(ConstValue.ButtonText)).ToArray();
                    // newButtonBorder is kept so that ReceiveMultipleTimer_Tick can turn it green
                    // again when the command finishes.
                    this.newButtonBorder = buttonBorders[sendNumInt];
                    this.newButtonBorder.Background = ChangeSignalLamp(MultipleResource.ColorOrange);
                    // The target addresses are stored for SendMultiplePortTimer_Tick, which walks
                    // them with multipleCount.
                    this.sendMultipleIntList = GetSetAddressCheckIntList();
                    if (this.sendMultipleIntList.Count > 0)
                    {
                        //设置电压电流
                        byte[] sendbyte = new byte[13] { 0x00, 0x10, 0x00, 0x08, 0x00, 0x02, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                        int sendnum = sendNumInt;
                        // The template above is replaced at once by the frame GetTestSendByte
                        // builds from the preset's voltage and current, so only that frame is
                        // sent.
                        sendbyte = GetTestSendByte(multiQuickDataList[sendnum].Voltage.ToString(), multiQuickDataList[sendnum].Current.ToString());
                        // One frame serves all targets; each step overwrites only byte 0 with the
                        // current address.
                        this.sendMultipleByte = sendbyte;
                        SetStartConfig(5);
                    }
                    else
                    {
                        OpenInfoWindow(MultipleResource.InfoInformation, MultipleResource.InfomationSetAddressContent);
                    }
                }
                else
                {
                    OpenInfoWindow(MultipleResource.InfoInformation, MultipleResource.InfoCannotConnect);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 发送成功之后的处理信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendMultiplePortTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // A closed port or an empty address list ends the run the same way as reaching the
                // end of the list.
                if (serial.IsOpen && sendMultipleIntList.Count > 0)
                {
                    // multipleCount advances on accepted replies, give-ups and limit skips; once
                    // it reaches the list count the run stops and SetOverConfig receives the
                    // current mode.
                    if (multipleCount >= sendMultipleIntList.Count)
                    {
                        this.sendMultiplePortTimer.Stop();
                        SetOverConfig(currentFlagBit);
                    }
                    else
                    {
                        int address = this.sendMultipleIntList[this.multipleCount];
                        // Byte 0 is set before the limit check so that JudgeSetVolatge looks up
                        // the row for this address.
                        this.sendMultipleByte[0] = (byte)(address);

                        #region 判断是否是设置电压指令
                        // Function 16, or function 6 aimed at register 8, counts as a
                        // voltage/current write; (byte2 << 8 | byte3) forms the register number,
                        // so 0x00,0x08 gives 8.
                        if ((this.sendMultipleByte[1] == 16) || ((this.sendMultipleByte[1] == 6) && ((this.sendMultipleByte[2] << 8 | this.sendMultipleByte[3]) == 8)))           //判断是否是电压。电流指令
                        {
                            // A write above the unit's voltage limit is not sent; the unit is
                            // skipped, and the following ticks move on.
                            if (this.JudgeSetVolatge(this.sendMultipleByte[0], this.sendMultipleByte))      //判断是否有正在发送相同设置指令
                            {
                                this.multipleCount++;
                                return;
                            }
                        }
                        #endregion


                        // Only the first tick of a run, with isFirstSendMultiple still true, sends
                        // without checking for a reply.
                        if (this.multipleCount == 0 && this.isFirstSendMultiple)                                     //第一次发送
                        {
                            this.isFirstSendMultiple = false;
                            SendMultipleByteAdd();
                        }
                        else
                        {
                            // Each send resets receiveArray to a single zero byte, so this test
                            // passes after any send; until a reply arrives the first byte is 0,
                            // matches no nonzero address, and leads to a resend.
                            if (this.receiveArray.Count() > 0)               //判断是否收到指令
                            {
                                // A reply is accepted by its first byte alone;
                                // MultipleAnalysisData then checks the CRC and drops a bad frame
                                // without notice, yet the run still moves to the next address.
                                if (this.receiveArray[0] == this.sendMultipleIntList[this.multipleCount])        //如果指令符合地址
                                {
                                    MultipleAnalysisData(this.receiveArray);
                                    multipleCount++;
                                    SendMultipleByteAdd();
                                }
                                else
                                {
                                    SendMultipleByte();
                                }
                            }
                            else
                            {
                                SendMultipleByte();
                            }
                        }
                    }
                }
                else
                {
                    this.sendMultiplePortTimer.Stop();
                    SetOverConfig(currentFlagBit);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 循环读取定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoopMultipleSmallPortTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                #region 如果已经串口链接成功，并且已经搜寻过，并且存在在线的设备
                // Polling runs only with an open port, the online state and at least one readable
                // address; otherwise delayTimer is started, and its tick reloads the addresses and
                // restarts the loop timer.
                if (this.serial.IsOpen && this.isMultipleOnline && this.sendMultipleLoopInts.Count > 0)            //如果已经串口链接成功
                {
                    // currentFlagBit is 1 only in polling mode; while a command runs these ticks
                    // do nothing, and the command path uses receiveArray instead.
                    if (this.isSendMultipleLoop && this.currentFlagBit == 1)                                   //如果没有点击其他按钮
                    {
                        #region 读取
                        // After the last address the round ends: the loop timer stops and
                        // delayTimer's tick resets the rows and starts the next round.
                        if (this.loopMultipleCount >= this.sendMultipleLoopInts.Count)
                        {
                            this.loopMultipleSmallPortTimer.Stop();
                            this.delayTimer.Start();
                        }
                        else
                        {
                            if (this.loopMultipleCount == 0 && this.isFirstSendLoop)                                     //第一次发送
                            {
                                this.isFirstSendLoop = false;
                                LoopSendFindByteAdd();
                            }
                            else
                            {
                                if (this.receiveLoopArray.Count() > 0)               //判断是否收到指令
                                {
                                    // Same reply test as in SendMultiplePortTimer_Tick, applied to
                                    // receiveLoopArray: a reply is accepted when its first byte
                                    // equals the polled address.
                                    if (this.receiveLoopArray[0] == this.sendMultipleLoopInts[this.loopMultipleCount])        //如果指令符合地址
                                    {
                                        MultipleAnalysisData(this.receiveLoopArray);
                                        loopMultipleCount++;
                                        LoopSendFindByteAdd();
                                    }
                                    else
                                    {
                                        LoopSendFindByte();
                                    }
                                }
                                else
                                {
                                    LoopSendFindByte();
                                }
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                else
                {
                    this.delayTimer.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 循环发送地址数据
        /// </summary>
        private void LoopSendFindByte()
        {
            try
            {
                // resendCount counts the retries after the first send from LoopSendFindByteAdd:
                // one send plus three retries, four frames in all, before the next tick without a
                // reply gives the unit up.
                if (resendCount < 3)
                {
                    int address = this.sendMultipleLoopInts[this.loopMultipleCount];
                    this.sendMultipleLoopByte[0] = (byte)(address);
                    receiveLoopArray = new byte[1];
                    MultipleSendPortData(sendMultipleLoopByte);
                    resendCount++;
                }
                else
                {
                    // Devices are matched by address text, three digits as the rows store it
                    // (e.g. "012"). Duplicate addresses update only the
                    // first row.
                    MultiplePortModel allUpdateModel = multipleShowModelList.Where(p => p.SlaveAddress == sendMultipleLoopInts[loopMultipleCount].ToString().PadLeft(3, '0')).FirstOrDefault();
                    // Only the matched row is cleared; its readings go back to the default text.
                    if (allUpdateModel != null)
                    {
                        #region 更新数据
                        allUpdateModel.Vset = MultipleResource.DefaultCurrentString;
                        allUpdateModel.Iset = MultipleResource.DefaultCurrentString;
                        allUpdateModel.InputVoltage = MultipleResource.DefaultCurrentString;
                        allUpdateModel.OutputVoltage = MultipleResource.DefaultCurrentString;
                        allUpdateModel.OutputCurrent = MultipleResource.DefaultCurrentString;
                        allUpdateModel.OutputPower = MultipleResource.DefaultCurrentString;
                        allUpdateModel.FirmwareVersion = MultipleResource.DefaultCurrentString;
                        allUpdateModel.SerialNumber = MultipleResource.DefaultCurrentString;
                        // Readings are cleared for any matched row, but the red offline status and
                        // the TableUpdate call happen only for rows marked for reading.
                        if (allUpdateModel.isRead)
                        {
                            allUpdateModel.StatusStr = this.FindResource(MultipleResource.StateStr4).ToString();
                            allUpdateModel.StatusStrColor = ChangeSignalLamp(MultipleResource.ColorRed);
                            TableUpdate(allUpdateModel, "MultipleTable");
                        }
                        #endregion
                    }
                    // The silent unit is passed over and the next one is polled at once, so one
                    // unresponsive unit costs a fixed number of ticks per round.
                    loopMultipleCount++;
                    LoopSendFindByteAdd();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 循环发送地址数据
        /// </summary>
        private void LoopSendFindByteAdd()
        {
            try
            {
                // Resetting resendCount gives each address a fresh retry budget; this counter is
                // shared with the command path.
                resendCount = 0;
                // Once loopMultipleCount reaches the list count this indexer throws and the catch
                // returns without sending; the next tick then ends the round.
                int address = sendMultipleLoopInts[loopMultipleCount];
                // Reads registers 1-18 (serial number to output state): the 41-byte reply that
                // MultipleAnalysisDataAnalysisByteLoop parses.
                sendMultipleLoopByte = new byte[] { (byte)(address), 0x03, 0x00, 0x01, 0x00, 0x12, 0x00, 0x00 };
                // receiveLoopArray is cleared before the write so that an earlier reply cannot be
                // taken for this one.
                receiveLoopArray = new byte[1];
                // The frame ends in two zero bytes and passes through GetRealCrcByte in
                // MultipleSendPortData before it is written.
                MultipleSendPortData(sendMultipleLoopByte);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 循环发送地址数据
        /// </summary>
        private void SendMultipleByte()
        {
            try
            {
                // Same retry budget as LoopSendFindByte: one first send plus three retries per
                // address.
                if (resendCount < 3)
                {
                    int address = this.sendMultipleIntList[this.multipleCount];
                    this.sendMultipleByte[0] = (byte)(address);
                    receiveArray = new byte[1];
                    MultipleSendPortData(sendMultipleByte);
                    resendCount++;
                }
                else
                {
                    MultiplePortModel allUpdateModel = multipleShowModelList.Where(p => p.SlaveAddress == sendMultipleIntList[multipleCount].ToString().PadLeft(3, '0')).FirstOrDefault();
                    if (allUpdateModel != null)
                    {
                        // The failure text depends on the mode in currentFlagBit: modes 2 and 6
                        // get their own messages, and every other mode gets the open error.
                        if (currentFlagBit == 2)
                        {
                            allUpdateModel.StatusStr = this.FindResource(MultipleResource.StateStrError_Set).ToString();
                        }
                        else if (currentFlagBit == 6)
                        {
                            allUpdateModel.StatusStr = this.FindResource(MultipleResource.StateStrError_Change).ToString();
                        }
                        else
                        {
                            allUpdateModel.StatusStr = this.FindResource(MultipleResource.StateStrError_Open).ToString();
                        }
                        allUpdateModel.StatusStrColor = ChangeSignalLamp(MultipleResource.ColorRed);
                        // GridNum text such as "012" is parsed back to 12 to address the table
                        // row.
                        TableStateUpdate(int.Parse(allUpdateModel.GridNum), allUpdateModel.StatusStr, allUpdateModel.StatusStrColor, "MultipleTable", true);
                    }
                    // A row with no matching address gets no status, but the run still advances.
                    multipleCount++;
                    SendMultipleByteAdd();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 循环发送地址数据
        /// </summary>
        private void SendMultipleByteAdd()
        {
            try
            {
                resendCount = 0;
                // When multipleCount has passed the last address, this indexer throws and the
                // catch returns without sending; the next tick then stops the run.
                int address = this.sendMultipleIntList[this.multipleCount];
                this.sendMultipleByte[0] = (byte)(address);
                // The next unit's voltage/current write gets the same limit check as on the tick,
                // before it goes out; the tick then skips a rejected unit.
                if (((this.sendMultipleByte[1] == 16) || ((this.sendMultipleByte[1] == 6) && ((this.sendMultipleByte[2] << 8 | this.sendMultipleByte[3]) == 8))) && this.JudgeSetVolatge(address, this.sendMultipleByte))
                {
                    // Nothing is sent and receiveArray keeps its last content; JudgeSetVolatge has
                    // already marked the row red.
                    return;
                }
                receiveArray = new byte[1];
                MultipleSendPortData(sendMultipleByte);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 判断是否有正在发送相同设置指令
        /// </summary>
        /// <param name="addressInt"></param>
        /// <param name="byteData"></param>
        /// <returns></returns>
        private bool JudgeSetVolatge(int addressInt, byte[] byteData)
        {
            bool isOverLimit = false;
            try
            {
                #region 设置电压
                // The row is found by the three-digit address text, so 12 becomes "012"; the index
                // is -1 when no row has that address.
                int modelIndex = multipleShowModelList.FindIndex(p => p.SlaveAddress == addressInt.ToString().PadLeft(3, '0'));

                // The limit starts at maxVoltageValue0 and is lowered only by a numeric input
                // voltage above 6.
                double maxVolage = maxVoltageValue0;
                if (modelIndex >= 0)
                {
                    string inputVoltageStr = multipleShowModelList[modelIndex].InputVoltage.ToString();
                    if (!inputVoltageStr.Contains(MultipleResource.DefaultUnitNoConvert))
                    {
                        // With an input voltage above 6, the limit becomes input minus 1.01 when
                        // that is lower: with maxVoltageValue0 at 30, an input of 24 gives 22.99,
                        // an input of 40 gives 38.99 so 30 stays, and an input of 5 is ignored.
                        if (double.Parse(inputVoltageStr) > 6)
                        {
                            if (maxVolage > (double.Parse(inputVoltageStr) - 1.01))
                            {
                                maxVolage = double.Parse(inputVoltageStr) - 1.01;
                                if (maxVolage > maxVoltageValue0)
                                {
                                    maxVolage = maxVoltageValue0;
                                }
                            }
                            else
                            {
                                maxVolage = maxVoltageValue0;
                            }
                        }
                    }
                }
                // The limit is scaled to the raw register unit: 22.99 with voltageDecimal at 2
                // becomes 2299.
                maxVolage = (maxVolage) * Math.Pow(10, voltageDecimal);
                //解析数据
                if (byteData[1] == 0x10)
                {
                    // For function 0x10 the first register value in bytes 7-8 is checked, and for
                    // 0x06 the single value in bytes 4-5; for example, 0x0A,0x28 is 2600, above
                    // 2299, so the write is rejected.
                    if ((byteData[7] << 8 | byteData[8]) > maxVolage)
                    {
                        isOverLimit = true;
                    }
                }
                else if (byteData[1] == 0x06)
                {
                    if ((byteData[4] << 8 | byteData[5]) > maxVolage)
                    {
                        isOverLimit = true;
                    }
                }
                if (isOverLimit)
                {
                    // The rejected row shows the keep-away status in red, both in the list and in
                    // the table.
                    multipleShowModelList[modelIndex].StatusStr = this.FindResource(MultipleResource.StateStrSetKeepAway).ToString();
                    multipleShowModelList[modelIndex].StatusStrColor = ChangeSignalLamp(MultipleResource.ColorRed);
                    TableStateUpdate(int.Parse(multipleShowModelList[modelIndex].GridNum), multipleShowModelList[modelIndex].StatusStr, multipleShowModelList[modelIndex].StatusStrColor, "MultipleTable", true);
                }
                #endregion
            }
            catch (Exception)
            {
                // Any failure, such as an input voltage that is not a number or an over-limit
                // value with no matching row, reports the value as within the limit.
                isOverLimit = false;
            }
            return isOverLimit;
        }

        /// <summary>
        /// 搜寻一轮数据判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelayTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped first, so this reset runs once per round.
                this.delayTimer.Stop();
                //切换为未搜索到的状态
                for (int i = 0; i < multipleShowModelList.Count; i++)
                {
                    // Every row returns to the grey waiting status before each round; replies and
                    // give-ups during the round then overwrite it.
                    multipleShowModelList[i].StatusStr = this.FindResource(MultipleResource.StateBeginConnect).ToString();
                    multipleShowModelList[i].StatusStrColor = ChangeSignalLamp(MultipleResource.ColorLightGray);
                    TableStateUpdate(int.Parse(multipleShowModelList[i].GridNum), multipleShowModelList[i].StatusStr, multipleShowModelList[i].StatusStrColor, MultipleResource.ColorOrange, false);
                }
                if (isRoll)
                {
                    MultScrollViewer.ScrollToVerticalOffset(0);
                }
                // Resetting the counter and isFirstSendLoop makes the first tick of the round send
                // to the first address without waiting for a reply.
                this.isSendMultipleLoop = true;
                this.loopMultipleReceiveInts = new List<int>();
                this.loopMultipleCount = 0;
                this.isFirstSendLoop = true;
                this.sendMultipleLoopInts = new List<int>();
                // The address list is reloaded every round, so changes to which rows are read take
                // effect from the next round.
                this.sendMultipleLoopInts = GetReadAddressCheckIntList();
                this.loopMultipleSmallPortTimer.Start();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 多通道接收数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiveMultipleTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Ends a command: it stops waiting, re-enables the panels and resets multipleCount
                // for the next run.
                this.receiveMultipleTimer.Stop();
                this.delayTimer.Stop();
                QuickSetCanvas.IsEnabled = true;
                CustomSetCanvas.IsEnabled = true;
                SearchBorder.IsEnabled = true;
                MultipleOpenBorder.IsEnabled = true;
                MultipleCloseBorder.IsEnabled = true;
                MultipleOnlineBorder.IsEnabled = true;
                multipleCount = 0;
                // currentFlagBit 0 marks the search, which finishes by closing the port and
                // unlocking the port and baud-rate selectors; every other mode turns its buttons
                // green and resumes polling.
                if (currentFlagBit == 0)
                {
                    MultipleLoading.Visibility = Visibility.Hidden;
                    isMultipleSearchOver = true;
                    FeaturesCanvas.IsEnabled = true;
                    MultiplePortComBox.IsEnabled = true;
                    MultipleBaudRateComBox.IsEnabled = true;
                    SearchBorder.Background = ChangeSignalLamp(MultipleResource.ColorGreen);
                    CloseSerial();
                }
                else
                {
                    MultipleOpenBorder.Background = ChangeSignalLamp(MultipleResource.ColorGreen);
                    MultipleSetVoltageBorder.Background = ChangeSignalLamp(MultipleResource.ColorGreen);
                    MultipleSetCurrentBorder.Background = ChangeSignalLamp(MultipleResource.ColorGreen);
                    newButtonBorder.Background = ChangeSignalLamp(MultipleResource.ColorGreen);
                    MultipleCloseBorder.Background = ChangeSignalLamp(MultipleResource.ColorGreen);
                    if (isRoll)
                    {
                        MultScrollViewer.ScrollToVerticalOffset(0);
                    }
                    this.isSendMultipleLoop = true;
                    this.loopMultipleReceiveInts = new List<int>();
                    this.loopMultipleCount = 0;
                    this.sendMultipleLoopInts = new List<int>();
                    this.sendMultipleLoopInts = GetReadAddressCheckIntList();
                    this.loopMultipleSmallPortTimer.Start();
                    // Setting the mode to 1 routes later replies into receiveLoopArray and lets
                    // the loop tick run.
                    currentFlagBit = 1;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 发送窗口的串口数据 isReceiveTimer：是否需要等待数据回复
        /// </summary>
        /// <param name="sendbyte"></param>
        /// <returns></returns>
        public bool MultipleSendPortData(byte[] sendbyte, bool isReceiveTimer = false)
        {
            try
            {
                // With the port closed nothing is written, yet true is returned; false comes only
                // from an exception while building or writing the frame.
                if (serial.IsOpen)
                {
                    sendbyte = GetRealCrcByte(sendbyte);
                    serial.Write(sendbyte, 0, sendbyte.Length);
                    if (isReceiveTimer)
                    {
                        // isReceiveTimer starts receiveMultipleTimer, whose tick ends the command;
                        // the calls in this file use the default false.
                        receiveMultipleTimer.Start();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 串口数据接收的返回值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultipleReceivePortData(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises this on its own event thread, not the UI thread; the handler only
            // stores bytes, and the UI-thread ticks read them.
            if (e.EventType == SerialData.Chars)
            {
                if (serial.BytesToRead > 0)
                {
                    try
                    {
                        // The 10 ms pause lets more of the frame arrive before BytesToRead is
                        // read; each event replaces the buffer with only the bytes read during
                        // that event.
                        Thread.Sleep(10);
                        byte[] readArray = new byte[64];
                        int readInt = serial.BytesToRead;
                        byte[] readBytes = new byte[readInt];
                        serial.Read(readBytes, 0, readInt);
                        readArray = readBytes;
                        // Replies go to receiveLoopArray in polling mode (1) and to receiveArray
                        // in every other mode, which matches the tick that reads each buffer.
                        if (currentFlagBit == 1)
                        {
                            receiveLoopArray = readArray;
                        }
                        else
                        {
                            receiveArray = readArray;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="receiveByte"></param>
        private void MultipleAnalysisData(byte[] receiveByte)
        {
            try
            {
                // An empty array is ignored; a one-byte array makes receiveByte[1] throw, and the
                // catch absorbs the exception.
                if (receiveByte.Length != 0)
                {
                    string cmdString = receiveByte[1].ToString();
                    bool isRightCrc = JudgeReceiveCrc(receiveByte);
                    int deviceMode = receiveByte[2];
                    // Frames that fail JudgeReceiveCrc are dropped without notice.
                    if (isRightCrc)
                    {
                        // 41 bytes is the size of the polling reply (address, function and byte
                        // count, 36 data bytes for 18 registers, and 2 check bytes), and it is
                        // tested before the function code.
                        if (receiveByte.Length == 41)
                        {
                            // Parsing is queued on the UI thread through BeginInvoke at Send
                            // priority, and this method returns at once.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpEventDelegate(MultipleAnalysisDataAnalysisByteLoop), receiveByte);
                            return;
                        }
                        else if (cmdString == "3")
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpEventDelegate(MultipleAnalysisDataAnalysisRead3Data), receiveByte);
                            return;
                        }
                        else if (cmdString == "6")
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpEventDelegate(MultipleAnalysisDataAnalysisWrite6Data), receiveByte);
                            return;
                        }
                        else if (cmdString == "16")
                        {
                            // The function code is compared as decimal text, so "16" is function
                            // 0x10.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpEventDelegate(MultipleAnalysisDataAnalysisWrite16Data), receiveByte);
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

    }
}
