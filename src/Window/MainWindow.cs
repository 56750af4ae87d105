/*
 * Handles the main window's tab switching, update checks, child-window wiring and default test
 * list. The Basic, Senior and More tab handlers flip three flags (isBasicFunction,
 * isAdvancedFunction, isMultipleFunction), swap the canvases and restyle the tab buttons. The
 * firmware and logo buttons set isFirmUpgrade or isLogoUpgrade and open modal child windows. Those
 * flags are cleared only by the ChangeFirmButtonStyle and ChangeLogoButtonStyle callbacks, which
 * the children raise once ChildWindowRegistrationEvent has subscribed them. Version checks fetch
 * JSON through GetFirmVersionUrlJson, deserialize it into LatestFirmVersionModel and fill the
 * child window's text blocks. Nearly every method catches and discards all exceptions, so a
 * failing step just ends that method early.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Timers;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using InteractiveDataDisplay.WPF;
using NPOI.HSSF.UserModel;
using BravoNia.Model;
using BravoNia.Window;
using BravoNia.WindowDPS;
using Application = System.Windows.Application;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;
using DataTable = System.Data.DataTable;
using FileInfo = System.IO.FileInfo;
using Image = System.Windows.Controls.Image;
using Label = System.Windows.Controls.Label;
using ListBox = System.Windows.Controls.ListBox;
using MenuItem = System.Windows.Controls.MenuItem;
using Path = System.IO.Path;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace BravoNia.Window
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
   
        /// <summary>
        /// TestList数据
        /// </summary>
        /// <returns></returns>
        private List<TestDataModel> GetTestDataModels()
        {

            // testDataList is replaced on every call, so the field and the return value hold only
            // this call's rows. If an exception stops the loading partway, the rows added before
            // it are still returned.
            testDataList = new List<TestDataModel>();
            try
            {
                // The path is operationPath joined directly to "TestSource\test.XML", so
                // operationPath must already end with a separator. When the file is absent, 200
                // generated rows are used instead.
                if (!System.IO.File.Exists(operationPath + "TestSource" + "\\" + "test.XML"))
                {
                    // Builds exactly 200 default rows, so the voltage pattern below repeats 20
                    // times.
                    for (int i = 0; i < 200; i++)
                    {
                        // 获取0-9的序号
                        int patternIndex = i % 10;
                        TestDataModel testData = new TestDataModel();
                        // The row number passed in is 1-based, so i = 0 becomes "1". The other
                        // arguments go unchanged to GetJudgeValue, and its string result becomes
                        // Num.
                        testData.Num = GetJudgeValue((i + 1).ToString(), 200, 1, 0, 3);
                        // Voltage and Current each hold two values joined by decimalSeparator. The
                        // voltage assigned here is replaced by the switch below, and case 0 writes
                        // the same value again.
                        testData.Voltage = "+1.8" + decimalSeparator + "+1.8";
                        testData.Current = "-15.0" + decimalSeparator + "+0.0";
                        testData.Delayed = "100 ms";
                        // State always starts empty for every row, whether generated here or read
                        // from the XML.
                        testData.State = "";
                        // 将 TestList 添加到 testDataList
                        testDataList.Add(testData);
                        // The voltage first part follows patternIndex = i % 10. It ramps 1.8, 1.1, 12.0,
                        // 12.2, 12.4, 12.6, then back down 12.4, 12.2, 12.0, 1.1. For example, i =
                        // 15 gives patternIndex 5 and "+12.6".
                        switch (patternIndex)
                        {
                            case 0:
                                testData.Voltage = "+1.8" + decimalSeparator + "+1.8";
                                break;
                            case 1:
                                testData.Voltage = "+1.1" + decimalSeparator + "+1.8";
                                break;
                            case 2:
                                testData.Voltage = "+12.0" + decimalSeparator + "+1.8";
                                break;
                            case 3:
                                testData.Voltage = "+12.2" + decimalSeparator + "+1.8";
                                break;
                            case 4:
                                testData.Voltage = "+12.4" + decimalSeparator + "+1.8";
                                break;
                            case 5:
                                testData.Voltage = "+12.6" + decimalSeparator + "+1.8";
                                break;
                            case 6:
                                testData.Voltage = "+12.4" + decimalSeparator + "+1.8";
                                break;
                            case 7:
                                testData.Voltage = "+12.2" + decimalSeparator + "+1.8";
                                break;
                            case 8:
                                testData.Voltage = "+12.0" + decimalSeparator + "+1.8";
                                break;
                            case 9:
                                testData.Voltage = "+1.1" + decimalSeparator + "+1.8";
                                break;
                        }

                    }
                }
                else
                {
                    //创建XML对象
                    System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Load(operationPath + "TestSource" + "\\" + "test.XML");
                    // Only direct children of the root named "TestList" are read. Element returns
                    // null for a missing child, so reading .Value on it throws, the catch ends the
                    // loop, and the rows read so far are kept.
                    IEnumerable<System.Xml.Linq.XElement> testListNodes = from node in element.Elements("TestList") select node;
                    foreach (System.Xml.Linq.XElement testListElement in testListNodes)
                    {
                        TestDataModel testData = new TestDataModel();
                        // Each field is copied as raw element text with no parsing or range check,
                        // so the XML must already hold display-ready strings.
                        testData.Num = testListElement.Element("序号").Value;
                        testData.Voltage = testListElement.Element("电压设置").Value;
                        testData.Current = testListElement.Element("电流设置").Value;
                        testData.Delayed = testListElement.Element("延迟时间").Value;
                        testData.State = "";
                        testDataList.Add(testData);
                    }
                }

            }
            catch (Exception)
            {
            }
            // Returns the same list object now stored in testDataList, so callers and the field
            // share it.
            return testDataList;
        }


        /// <summary>
        /// Fills the firmware window with the current and latest versions without opening it.
        /// OpenFirmWindow_Click shows the dialog after this returns.
        /// </summary>
        private void GetNewestFirmVersion()
        {
            try
            {
                // An empty or null model number skips the fetch completely, leaving the firmware
                // window's texts as they were.
                if (productModelNumber != "" && productModelNumber != null)
                {
                    // The model number appears twice in the address, once as the folder and once
                    // in the JSON file name.
                    string latestFirmPath = "http://manuals.example/DpsFirmware/dps" + productModelNumber + "/dps" + productModelNumber + ".json";
                    try
                    {
                        // The notes box is cleared before the fetch, so a failed fetch leaves it
                        // blank instead of showing another model's notes.
                        firmWareWindow.versionData.Text = "";
                        firmWareWindow.CurrentFirmwareVersionText.Text = firmVersionNum;
                        string res = GetFirmVersionUrlJson(latestFirmPath);
                        JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                        // The JSON must supply Version and UpdateContent. A null field makes the
                        // ToString calls below throw, the inner catch ends the update, and the
                        // latest-version text keeps its earlier value.
                        LatestFirmVersionModel = javaScriptSerializer.Deserialize<LatestFirmVersionModel>(res);
                        firmWareWindow.LatestFirmwareVersionText.Text = "V" + LatestFirmVersionModel.Version.ToString();
                        firmWareWindow.versionData.Text = LatestFirmVersionModel.UpdateContent.ToString() + "\n";
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Does the same fetch as GetNewestFirmVersion, but also opens the firmware dialog by
        /// itself when the device version differs from the published one. SetProductInfoValue calls
        /// it whenever a device's details are shown.
        /// </summary>
        private void CompareFirmVersion()
        {
            try
            {
                if (productModelNumber != "" && productModelNumber != null)
                {
                    string latestFirmPath = "http://manuals.example/DpsFirmware/dps" + productModelNumber + "/dps" + productModelNumber + ".json";
                    try
                    {
                        firmWareWindow.versionData.Text = "";
                        string res = GetFirmVersionUrlJson(latestFirmPath);

                        JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                        LatestFirmVersionModel = javaScriptSerializer.Deserialize<LatestFirmVersionModel>(res);
                        // The current version text is set only after deserialization succeeds, so
                        // a failed fetch skips both the text and the comparison below.
                        firmWareWindow.CurrentFirmwareVersionText.Text = firmVersionNum;
                        firmWareWindow.LatestFirmwareVersionText.Text = "V" + LatestFirmVersionModel.Version.ToString();
                        firmWareWindow.versionData.Text = LatestFirmVersionModel.UpdateContent.ToString() + "\n";
                        // Compares plain strings, so firmVersionNum must use the same "V"-prefixed
                        // form to count as equal. For example, "V1.20" against "V1.21" opens the
                        // dialog, while a latest version of "V0.00" never does.
                        if (firmWareWindow.CurrentFirmwareVersionText.Text != firmWareWindow.LatestFirmwareVersionText.Text && firmWareWindow.LatestFirmwareVersionText.Text != "V0.00")
                        {
                            firmWareWindow.Owner = this;
                            firmWareWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            System.Windows.Style style = new System.Windows.Style();
                            // Marks the firmware button as selected while the dialog is open.
                            // ChangeFirmButtonStyle, raised through changeButtonStyle, later
                            // clears isFirmUpgrade and restores the style.
                            isFirmUpgrade = true;
                            style = (System.Windows.Style)this.FindResource("ButtonTabSelectedStyle");
                            FirmUpgradeButton.Style = style;
                            // ShowDialog blocks here until the window closes, so
                            // SetProductInfoValue also waits at its CompareFirmVersion call.
                            firmWareWindow.ShowDialog();
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 获取最新软件版本
        /// </summary>
        private void GetNewestSoftVersion()
        {
            string latestSoftPath = "http://manuals.example/DpsFirmware/DPSAppVersion.json";
            try
            {
                softWindow.versionData.Text = "";
                // The "V0.00" placeholder stays on screen if the fetch or deserialization throws.
                // Because the catch jumps past the comparison, no dialog opens in that case.
                softWindow.LatestSoftVersionText.Text = "V0.00";
                string res = GetFirmVersionUrlJson(latestSoftPath);
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                LatestSoftVersionModel = javaScriptSerializer.Deserialize<LatestFirmVersionModel>(res);
                softWindow.LatestSoftVersionText.Text = "V" + LatestSoftVersionModel.Version.ToString();
                softWindow.versionData.Text = LatestSoftVersionModel.UpdateContent.ToString() + "\n";
                // The dialog opens only when the fetched version differs from
                // CurrentSoftVersionText and is not the placeholder. Both sides are compared as
                // display strings.
                if (softWindow.LatestSoftVersionText.Text != softWindow.CurrentSoftVersionText.Text && softWindow.LatestSoftVersionText.Text != "V0.00")
                {
                    softWindow.Owner = this;
                    softWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    softWindow.ShowDialog();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 切换基本功能按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BasicButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the tab that is already active does nothing, because the guard checks that
            // tab's own flag.
            if (!isBasicFunction)
            {
                System.Windows.Style style = new System.Windows.Style();
                style = (System.Windows.Style)this.FindResource("ButtonTabSelectedStyle");
                BasicButton.Style = style;
                //切换按钮的状态
                //将高级按钮状态改为初始状态
                style = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                SeniorButton.Style = style;
                MoreButton.Style = style;
                //改变画布的状态
                SinglePortCanvas.Visibility = System.Windows.Visibility.Visible;
                // The basic view shows SinglePortCanvas with BasicCanvas on top and hides the
                // multi-port and senior canvases.
                MultiplePortCanvas.Visibility = System.Windows.Visibility.Hidden;
                SeniorCanvas.Visibility = System.Windows.Visibility.Hidden;
                BasicCanvas.Visibility = System.Windows.Visibility.Visible;
                //状态数据的改变
                isAdvancedFunction = false;
                // After this handler exactly one of the three tab flags is true, which lets the
                // other tabs' guards pass next time.
                isBasicFunction = true;
                isMultipleFunction = false;
            }

        }

        /// <summary>
        /// 切换到高级功能按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeniorButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors BasicButton_Click but shows SeniorCanvas in place of BasicCanvas inside the
            // single-port view.
            if (!isAdvancedFunction)
            {
                System.Windows.Style style = new System.Windows.Style();
                style = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                BasicButton.Style = style;
                MoreButton.Style = style;

                style = (System.Windows.Style)this.FindResource("ButtonTabSelectedStyle");
                SeniorButton.Style = style;
                //改变画布的状态
                SinglePortCanvas.Visibility = System.Windows.Visibility.Visible;
                MultiplePortCanvas.Visibility = System.Windows.Visibility.Hidden;
                // BasicCanvas is hidden so that only the senior controls show over
                // SinglePortCanvas.
                SeniorCanvas.Visibility = System.Windows.Visibility.Visible;
                BasicCanvas.Visibility = System.Windows.Visibility.Hidden;
                //状态数据的改变
                isAdvancedFunction = true;
                isBasicFunction = false;
                isMultipleFunction = false;
            }

        }


        /// <summary>
        /// 切换到多机连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenMoreButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!isMultipleFunction)
                {
                    // The flag is set before SetMultiQuickValue and OnlineCloseConfig run, so
                    // those two calls see multi mode already marked.
                    isMultipleFunction = true;
                    SetMultiQuickValue();
                    OnlineCloseConfig();
                    //切换按钮的状态
                    System.Windows.Style style = new System.Windows.Style();
                    style = (System.Windows.Style)this.FindResource("ButtonTabSelectedStyle");
                    MoreButton.Style = style;
                    //将高级按钮状态改为初始状态
                    style = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                    SeniorButton.Style = style;
                    BasicButton.Style = style;
                    //改变画布的状态
                    SinglePortCanvas.Visibility = System.Windows.Visibility.Hidden;
                    MultiplePortCanvas.Visibility = System.Windows.Visibility.Visible;
                    //状态数据的改变
                    isAdvancedFunction = false;
                    isBasicFunction = false;
                    // Opens the information window with an "adding" title and a "please wait while
                    // the device is added" message.
                    OpenInfoWindow("添加中", "正在添加设备，请稍后!");
                }
            }
            catch (Exception)
            {
            }


        }




        /// <summary>
        /// Subscribed to informationWindow.ExitInfo. Clearing isCheckPort means a later Sure on the
        /// same prompt does nothing.
        /// </summary>
        private void InformationWindow_Exit()
        {
            try
            {
                isCheckPort = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Subscribed to informationWindow.setSure. isCheckPort is used once: it is cleared before
        /// the port check, so a repeated Sure does nothing until something sets it again.
        /// </summary>
        private void InformationWindow_Sure()
        {
            try
            {
                if (isCheckPort)
                {
                    isCheckPort = false;
                    if (CheckPort(8080))
                    {
                        // occupyPortId is parsed as a process id. A non-numeric value makes
                        // int.Parse throw, and the catch ends the handler.
                        int id = int.Parse(occupyPortId);
                        portOwnerProcess = Process.GetProcessById(id);
                        // Only when the port holder is this very process does the handler return
                        // early, skipping both the port window and the TCP connection. A different
                        // process with a matching name still gets the port window.
                        if (portOwnerProcess.ProcessName.Contains("BravoNia"))
                        {
                            Process currentProcess = Process.GetCurrentProcess();
                            if (id == currentProcess.Id)
                            {
                                return;
                            }
                        }
                        portInfoWindow.Owner = this;
                        portInfoWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        // The port window's title, tips, port id and owning process name all come
                        // from window resources. It is shown modelessly so the main window stays
                        // usable.
                        portInfoWindow.TitleLable.Content = this.FindResource("WriteFlashFault").ToString();
                        portInfoWindow.showText.Text = "";
                        portInfoWindow.Show();
                        SetWifiInfoTextDelegate(this.FindResource("WifiConfigureTip").ToString());
                        SetPortInfo(this.FindResource("WifiPortFrontTip").ToString() + occupyPortId);
                        SetPortInfo(this.FindResource("WifiPortFrontNameTip").ToString() + portOwnerProcess.ProcessName);
                        SetPortInfo(this.FindResource("WifiPortAfterTip").ToString());
                        portInfoWindow.isCloseCanvas.Visibility = Visibility.Visible;
                    }
                    // This test runs independently of the branch above and reads occupyPortId as
                    // left by CheckPort. The TCP server connection is attempted only when it is
                    // "-1".
                    if (occupyPortId == "-1")
                    {
                        ConnectTcpServer();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called with no event arguments. It only restores the More button style and clears
        /// isMultipleFunction, without touching any canvas.
        /// </summary>
        private void CloseMoreButton_Click()
        {
            try
            {
                //切换按钮的状态
                System.Windows.Style style = new System.Windows.Style();
                style = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                MoreButton.Style = style;
                // With all three tab flags now false, the guard on every tab handler passes on the
                // next click.
                isMultipleFunction = false;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Reuses the same aboutWindow instance and shows it modally, centered on the main window.
        /// </summary>
        private void OpenAboutWindow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                aboutWindow.Owner = this;
                aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                aboutWindow.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the shared languageWindow directly, without first checking a radio button as
        /// ShowLanguage does.
        /// </summary>
        private void OpenLanguageWindow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                languageWindow.Owner = this;
                languageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                languageWindow.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 显示语言切换窗口
        /// </summary>
        private void ShowLanguage()
        {
            // Subscribed to mainWindowDPS.showLanguagePage. While mainWindowDPS.isLanguage stays
            // true, later calls do nothing.
            try
            {
                languageWindow.Owner = this;
                languageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (!mainWindowDPS.isLanguage)
                {
                    mainWindowDPS.isLanguage = true;
                    // The radio button is set before ShowDialog, so the dialog opens already
                    // showing the DPS window's current language.
                    JudgeDpsLanguage();
                    languageWindow.ShowDialog();
                }
            }
            catch (Exception)
            {
            }
        }

        private void JudgeDpsLanguage()
        {
            try
            {
                // A null currentLang throws at the first Contains call, the catch swallows it, and
                // no radio button gets checked.
                string currentLanguage = mainWindowDPS.currentLang;
                // Plain substring tests checked in order, so the first match wins: cn (the DPS start
                // value) or zh (zh-chs, zh-cht, as the DPS switch sets Chinese), then fr, then de.
                // Anything else, including an unrecognised code, selects English.
                if (currentLanguage.Contains("cn") || currentLanguage.Contains("zh"))
                {
                    //中文
                    languageWindow.Chinese.IsChecked = true;
                }
                else if (
                    currentLanguage.Contains("fr"))
                {
                    //法文
                    languageWindow.French.IsChecked = true;
                }
                else if (
                    currentLanguage.Contains("de"))
                {
                    //德文
                    languageWindow.German.IsChecked = true;
                }
                else
                {
                    //英文
                    languageWindow.English.IsChecked = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 打开固件升级的弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenFirmWindow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an empty model number is rejected here. A null one gets through, and
                // GetNewestFirmVersion then skips the fetch.
                if (productModelNumber != "")
                {
                    firmWareWindow.Owner = this;
                    firmWareWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    System.Windows.Style style = new System.Windows.Style();
                    // isFirmUpgrade is also set by CompareFirmVersion, so the button cannot reopen
                    // the dialog until ChangeFirmButtonStyle clears it.
                    if (!isFirmUpgrade)
                    {
                        isFirmUpgrade = true;
                        style = (System.Windows.Style)this.FindResource("ButtonTabSelectedStyle");
                        FirmUpgradeButton.Style = style;
                        // The versions are fetched before ShowDialog, because the modal call
                        // blocks until the window closes.
                        GetNewestFirmVersion();
                        firmWareWindow.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 将按钮的颜色状态改变成未点击状态下的颜色
        /// </summary>
        private void ChangeFirmButtonStyle()
        {
            // Raised by the firmware window through changeButtonStyle. It resumes polling and
            // releases the firmware button.
            try
            {
                //开启循环读取
                if (!isSendLoop)
                {
                    // isSendLoop gates the start so the timer and the flag stay in step.
                    loopPortTimer.Start();
                    isSendLoop = true;
                }

                System.Windows.Style style = new System.Windows.Style();
                style = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                FirmUpgradeButton.Style = style;
                // Clearing the flag lets OpenFirmWindow_Click open the dialog again.
                isFirmUpgrade = false;
            }
            catch (Exception)
            {
            }
        }




        /// <summary>
        /// 打开LOGO 升级的弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenLogoWindow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                logoUpgradeWindow.Owner = this;
                logoUpgradeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                System.Windows.Style style = new System.Windows.Style();
                // Unlike the firmware button, the logo dialog opens without any model-number
                // check. isLogoUpgrade alone blocks reopening until ChangeLogoButtonStyle clears
                // it.
                if (!isLogoUpgrade)
                {
                    isLogoUpgrade = true;
                    style = (System.Windows.Style)this.FindResource("ButtonTabSelectedStyle");
                    LogoUpgradeButton.Style = style;
                    logoUpgradeWindow.ShowDialog();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 将按钮的颜色状态改成未点击状态下的颜色
        /// </summary>
        private void ChangeLogoButtonStyle()
        {
            // Raised by the logo window through changeButtonStyle. It does the same polling
            // restart and button reset as ChangeFirmButtonStyle.
            try
            {
                //开启循环读取
                if (!isSendLoop)
                {
                    loopPortTimer.Start();
                    isSendLoop = true;
                }
                System.Windows.Style style = new System.Windows.Style();
                style = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                LogoUpgradeButton.Style = style;
                isLogoUpgrade = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 软件升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoftWindow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The inner try lets the window open even when the fetch fails. In that case it
                // shows "V0.00" and empty notes. Unlike GetNewestSoftVersion, this button always
                // opens the dialog, whatever the versions are.
                try
                {
                    softWindow.versionData.Text = "";
                    string latestSoftPath = "http://manuals.example/DpsFirmware/DPSAppVersion.json";
                    softWindow.LatestSoftVersionText.Text = "V0.00";
                    string res = GetFirmVersionUrlJson(latestSoftPath);
                    JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                    LatestSoftVersionModel = javaScriptSerializer.Deserialize<LatestFirmVersionModel>(res);
                    softWindow.LatestSoftVersionText.Text = "V" + LatestSoftVersionModel.Version.ToString();
                    softWindow.versionData.Text = LatestSoftVersionModel.UpdateContent.ToString() + "\n";
                }
                catch (Exception)
                {
                }

                softWindow.Owner = this;
                softWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                softWindow.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        //将样式的内容进行展示
        private void SetPatternInfoValue(string content)
        {
            try
            {
                // An empty string clears the pattern text. Anything else is appended with a
                // newline and scrolled into view, so calls build up a log.
                if (content != "")
                {
                    PatternText.AppendText(content + "\n");
                    PatternText.ScrollToEnd();
                }
                else
                {
                    PatternText.Text = "";
                }
            }
            catch (Exception)
            {
            }
        }



        //设置产品相关信息
        private void SetProductInfoValue(string firmVersion = "V0.00")
        {
            try
            {
                // isWifiConnect picks which set of text blocks gets the device details. The
                // version check and button enabling run only for the non-Wi-Fi path.
                if (!isWifiConnect)
                {
                    ProductNameText.Text = currentProductModel.name;
                    SerialNumberText.Text = serialNumber;
                    FirmVersionNumberText.Text = firmVersion;
                    // CompareFirmVersion may open a modal dialog, which delays the model-specific
                    // button handling below until it closes.
                    CompareFirmVersion();
                    // For this one model, the pattern info text is always written, but the upgrade
                    // buttons are reset and enabled only when productMode is -1. Otherwise they
                    // keep their current state.
                    if (productModelNumber == "TSD3010P3")
                    {
                        PatternInfo(this.FindResource("TSD3010P3").ToString() + "\n" + this.FindResource("TSD3010P3Tip").ToString() + "\n");
                        if (productMode == -1)
                        {
                            System.Windows.Style style1 = new System.Windows.Style();
                            style1 = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                            FirmUpgradeButton.Style = style1;
                            LogoUpgradeButton.Style = style1;
                            FirmUpgradeButton.IsEnabled = true;
                            LogoUpgradeButton.IsEnabled = true;
                        }
                    }
                    else
                    {
                        System.Windows.Style style1 = new System.Windows.Style();
                        style1 = (System.Windows.Style)this.FindResource("ButtonTabInitialStyle");
                        FirmUpgradeButton.Style = style1;
                        LogoUpgradeButton.Style = style1;
                        FirmUpgradeButton.IsEnabled = true;
                        LogoUpgradeButton.IsEnabled = true;
                    }
                }
                else
                {
                    WifiProductNameText.Text = currentProductModel.name;
                    WifiSerialNumberText.Text = serialNumber;
                    WifiFirmVersionNumberText.Text = firmVersion;
                }
            }
            catch (Exception)
            {
            }
        }

        //子窗口事件的注册
        private void ChildWindowRegistrationEvent()
        {
            try
            {
                // Each += adds another handler, so calling this method twice would run every
                // callback twice. It must run before any child window raises these events.
                firmWareWindow.changeButtonStyle += new FirmWareWindow.ChangeButtonStyle(ChangeFirmButtonStyle);
                logoUpgradeWindow.changeButtonStyle += new LogoUpgradeWindow.ChangeButtonStyle(ChangeLogoButtonStyle);
                informationWindow.setSure += new InformationWindow.SetSure(InformationWindow_Sure);
                // ExitInfo reuses the SetSure delegate type because it has the same parameterless
                // signature as setSure.
                informationWindow.ExitInfo += new InformationWindow.SetSure(InformationWindow_Exit);
                firmWareWindow.startFirmwareUpdate += new FirmWareWindow.StartFirmwareUpdate(StartFirmUpgrade);
                logoUpgradeWindow.openInfoWindow += new LogoUpgradeWindow.OpenInfoWindow(OpenInfoWindow);
                logoUpgradeWindow.logoUpdate += new LogoUpgradeWindow.LogoUpdate(StartLogoUpgrade);
                logoUpgradeWindow.openImageProcess += new LogoUpgradeWindow.OpenImageProcess(OpenImageProcessWindow); //打开图片转换窗口

                shortcutArrayWindow.setQuickdData += new ShortcutArrayWindow.SetQuickdData(SetQuickdDataValue);
                shortcutArrayWindow.exitQuickdData += new ShortcutArrayWindow.ExitQuickdData(ExitQuickdDataValue);
                checkWindow.writeSure += new CheckWindow.WriteSure(CheckWritePassword);
                // Language choices made in languageWindow are handed to ChangeLanguageValueDps.
                languageWindow.changeWindowLanguage +=
                    new LanguageWindow.ChangeWindowLanguage(ChangeLanguageValueDps);
                imageProcessWindow.selectPicture += new ImageProcessWindow.SelectPicture(SelectPicture);
                startWindow.changeDPSwindow += new BravoNia.WindowDPS.StartWindow.ChangeDPSwindow(ChangeDPSwindow);
                startWindow.changeDPSSoftwindow +=
                    new BravoNia.WindowDPS.StartWindow.ChangeDPSSoftwindow(ChangeDPSSoftwindow);
                mainWindowDPS.changLanguage +=
                    new BravoNia.WindowDPS.MainWindowDPS.ChangLanguage(ChangDpsLanguage);
                mainWindowDPS.changewindow += new BravoNia.WindowDPS.MainWindowDPS.Changewindow(Changewindow);
                // showLanguagePage reuses the ChangLanguage delegate type and is bound to
                // ShowLanguage, not to the language-change handler.
                mainWindowDPS.showLanguagePage +=
                    new BravoNia.WindowDPS.MainWindowDPS.ChangLanguage(ShowLanguage);
                shortcutArrayWindow.sureWriteData += new ShortcutArrayWindow.SureWriteData(SureWriteData);
                shortcutArrayWindow.getShortJudgeValue += new ShortcutArrayWindow.GetShortJudgeValue(ShortcutArrayJudgeValue);
                shortcutArrayWindow.shortcProcessingDataValue +=  new ShortcutArrayWindow.ShortcProcessingDataValue(ShortcProcessingDataValue);
                portInfoWindow.yesCloseProcess += new PortInfoWindow.YesCloseProcess(SetYesCloseProcess);
                portInfoWindow.noCloseProcess += new PortInfoWindow.NoCloseProcess(SetNoCloseProcess);
                wifiNetWorkWindow.sendLocalIp += new WifiNetWorkWindow.SendLocalIp(SendWifiLocalIp);
                wifiNetWorkWindow.sendWifiMsg += new WifiNetWorkWindow.SendWifiMsg(SendWifiWifiMsg);
                wifiNetWorkWindow.unConfigure += new WifiNetWorkWindow.UnConfigure(WifiUnConfigure);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 提供给子窗口转换成图片结束后选用的
        /// </summary>
        /// <param name="picturePath"></param>
        private void SelectPicture(string picturePath)
        {
            try
            {
                // The System.Drawing Bitmap is loaded only to read the pixel size. It is disposed
                // before the WPF image loads, because the Bitmap keeps the file open until
                // disposal.
                Bitmap logoQueryBitmap = new Bitmap(picturePath);
                // The preview is placed at fixed canvas coordinates 35 and 183 and sized to the
                // picture's own pixel width and height.
                logoUpgradeWindow.imageImage.SetValue(Canvas.LeftProperty, 35.0);
                logoUpgradeWindow.imageImage.SetValue(Canvas.TopProperty, 183.0);
                logoUpgradeWindow.imageImage.Width = logoQueryBitmap.Width;
                logoUpgradeWindow.imageImage.Height = logoQueryBitmap.Height;
                logoQueryBitmap.Dispose();
                // new Uri needs an absolute path. A relative one throws, the catch ends the
                // method, and the processing window stays visible.
                logoUpgradeWindow.imageImage.Source = new BitmapImage(new Uri(picturePath));
                logoUpgradeWindow.SelectFileName.Text = picturePath;
                // The window is hidden rather than closed, so the same imageProcessWindow instance
                // can be shown again later.
                imageProcessWindow.Hide();
            }
            catch (Exception)
            {
            }
        }
    }
}
