/*
 * Holds the main window's helpers: filling the child dialogs' captions from localized resources,
 * timer ticks that poll the device and run the Wi-Fi countdown, title-bar buttons and dragging,
 * and the start of firmware and logo upgrades. Both upgrades first stop polling through
 * CloseTimer, lock their dialog, prepare a byte buffer, then send an ASCII command by a path
 * chosen by productMode. Static byte helpers put a CRC on outgoing frames and check and trim
 * incoming ones, while number helpers turn device readings into zero-padded text. Most handlers
 * swallow exceptions, so a failed step leaves the UI as it was.
 */
using BravoNia.Helper;
using BravoNia.Model;
using BravoNia.Tool;
using BravoNia.Window;
using BravoNia.WindowDPS;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using Style = System.Windows.Style;

namespace BravoNia.Window {
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window {

        //固件升级窗口赋值
        private void SetFirmWareWindowValue() {

            // Each caption is looked up by resource key; a missing key makes FindResource throw,
            // so the remaining captions are skipped silently and keep their previous text.
            try {
                this.firmWareWindow.Owner = this;
                this.firmWareWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.firmWareWindow.TitleLable.Content = this.FindResource("FirmwareUpgrade").ToString();
                this.firmWareWindow.CurrentFirmwareVersion.Text = this.FindResource("Current_Firmware_Version").ToString();
                this.firmWareWindow.LatestFirmwareVersion.Text = this.FindResource("Latest_Firmware_Version").ToString();
                this.firmWareWindow.NowButton.Content = this.FindResource("TimeButton").ToString();
                this.firmWareWindow.NextButton.Content = this.FindResource("PowerButton").ToString();
                this.firmWareWindow.FirmStuckInfoText.Text = this.FindResource("InStuckContent").ToString();
            } catch (Exception) {
            }
        }

        //信息窗口赋值
        private void SetInfoWindowValue(string titleStr, string contentStr) {

            try {
                // ShowDialog throws on a window that is already visible, so the shared info window
                // is hidden first so that it can be reused for each new message.
                this.informationWindow.Hide();
                this.informationWindow.Owner = this;
                this.informationWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Both arguments are resource keys, not display text; an unknown key throws before
                // ShowDialog, so no dialog appears at all.
                this.informationWindow.TitleLable.Content = this.FindResource(titleStr).ToString();
                this.informationWindow.showText.Text = this.FindResource(contentStr).ToString();
                this.informationWindow.SureButton.Content = this.FindResource("SureButton").ToString();
                // Modal: this call blocks until the user closes the info window, or until
                // InfoWindowTimerTick hides it.
                this.informationWindow.ShowDialog();
            } catch (Exception) {
            }
        }

        //语言窗口赋值
        private void SetLanguageValue() {

            try {
                this.languageWindow.LanguageLable.Content = this.FindResource("changeLanguage").ToString();
            } catch (Exception) {
            }
        }

        //LOGO升级窗口赋值
        private void SetLogoUpgradeWindowValue() {

            // Setting Owner together with CenterOwner centres the dialog on the main window and
            // keeps it above it.
            try {
                this.logoUpgradeWindow.Owner = this;
                this.logoUpgradeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.logoUpgradeWindow.TitleLable.Content = this.FindResource("LogoImport").ToString();
                this.logoUpgradeWindow.SelectFileButton.Content = this.FindResource("SelectButton").ToString();
                this.logoUpgradeWindow.PictureName.Content = this.FindResource("PictureName").ToString();
                this.logoUpgradeWindow.LogoImportButton.Content = this.FindResource("LogoImportButton").ToString();
                this.logoUpgradeWindow.CancelButton.Content = this.FindResource("Cancel").ToString();
                this.logoUpgradeWindow.PictureNotesText.Text = this.FindResource("PictureNotes").ToString();
                this.logoUpgradeWindow.StuckInfoText.Text = this.FindResource("InStuckContent").ToString();
                this.logoUpgradeWindow.ImageProcessingButton.Content = this.FindResource("ImageTreatment").ToString();
            } catch (Exception) {
            }
        }

        //快捷键窗口赋值
        private void SetShortcutArrayWindowValue() {

            try {
                this.shortcutArrayWindow.Owner = this;
                this.shortcutArrayWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.shortcutArrayWindow.TitleLable.Content = this.FindResource("KeyboardSet").ToString();
                this.shortcutArrayWindow.SureButton.Content = this.FindResource("ReadButton").ToString();
                this.shortcutArrayWindow.SureWriteButton.Content = this.FindResource("WriteButton").ToString();
            } catch (Exception) {
            }
        }

        //关于窗口赋值
        private void SetSoftWindowValue() {

            try {

                // Same pattern as the other dialogs: the About window only gets its captions here,
                // and the version values are filled elsewhere.
                this.softWindow.Owner = this;
                this.softWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.softWindow.TitleLable.Content = this.FindResource("SoftVersion").ToString();
                this.softWindow.CurrentSoftVersion.Content = this.FindResource("CurrentSoftVersion1").ToString();
                this.softWindow.LatestSoftVersion.Content = this.FindResource("Newest_Version01").ToString();
                this.softWindow.SureButton.Content = this.FindResource("SureButton").ToString();
            } catch (Exception) {
            }
        }

        //谨慎使用弹框赋值
        private void SetCheckWindowValue() {

            try {
                this.checkWindow.Owner = this;
                this.checkWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.checkWindow.TitleLable.Content = this.FindResource("CautiousUseTitle").ToString();
                this.checkWindow.SureButton.Content = this.FindResource("SureButton").ToString();
                this.checkWindow.MsgText.Text = this.FindResource("CautiousUseNote").ToString();
            } catch (Exception) {
            }
        }

        //图片处理页面赋值
        private void SetImageProcessWindow() {

            try {

                // Only captions are set here; OpenImageProcessWindow shows the window, and
                // SetImageProcessWindow should run first so the captions are already localized.
                this.imageProcessWindow.Owner = this;
                this.imageProcessWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                this.imageProcessWindow.TitleLable.Content = this.FindResource("ImageTreatment").ToString();
                this.imageProcessWindow.ImageOriginaleLable.Content = this.FindResource("ImageOriginale2").ToString();
                this.imageProcessWindow.ProcessedImageLable.Content = this.FindResource("ProcessedImage").ToString();
                this.imageProcessWindow.SelectButton.Content = this.FindResource("SelectButton").ToString();
                this.imageProcessWindow.SpinButton.Content = this.FindResource("RotationButton").ToString();
                this.imageProcessWindow.FlipVertiallyButton.Content = this.FindResource("FlipVerticallyButton").ToString();
                this.imageProcessWindow.HorizontalFlipButton.Content = this.FindResource("HorizontalFlipButton").ToString();
                this.imageProcessWindow.SaveImageButton.Content = this.FindResource("SaveImageButton").ToString();
                this.imageProcessWindow.FineTuningLable.Content = this.FindResource("FineTuning").ToString();
                this.imageProcessWindow.OriginalBackgroundColorLable.Content = this.FindResource("OriginalBackgroundColor").ToString();
                this.imageProcessWindow.BoxColorLable.Content = this.FindResource("BoxColor").ToString();
            } catch (Exception) {

            }
        }

        //打开图片处理窗口
        private void OpenImageProcessWindow() {

            try {
                this.imageProcessWindow.Owner = this;
                this.imageProcessWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks the caller until the image processing window is closed.
                this.imageProcessWindow.ShowDialog();
            } catch (Exception) {

            }
        }

        //提示窗口计时器
        private void InfoWindowTimerTick(object sender, EventArgs e) {

            try {
                // The handler removes itself from the timer that fired it, so the timer can be
                // armed again with a new subscription without handlers piling up and firing twice.
                DispatcherTimer windowTimer = (DispatcherTimer)sender;
                windowTimer.Stop();
                windowTimer.Tick -= new EventHandler(InfoWindowTimerTick);
                this.informationWindow.Hide();
            } catch (Exception) {

            }
        }

        //循环请求定时器
        private void LoopPortTimer_Tick(object sender, EventArgs e) {

            try {
                // Polling continues while either the serial port or the Wi-Fi link is online; once
                // both are down the timer stops itself and clears isSendLoop, so polling has to be
                // restarted elsewhere after reconnecting.
                if (isOnline == true || isWifiOnline == true) {//串口打开或者wifi在线状态

                    if (isSendLoop == true) {

                        // Fixed poll request, resent unchanged on every tick while isSendLoop is
                        // set.
                        byte[] sendByte = { 0x01, 0x03, 0x00, 0x04, 0x00, 0x26, 0x00, 0x00 };
                        this.SendPortData(sendByte, false, true);
                    }
                } else {//串口关闭或者wifi下线状态

                    this.loopPortTimer.Stop();
                    this.isSendLoop = false;
                }
            } catch (Exception) {

            }
        }

        /// <summary>
        /// wifi倒计时连接成功过计时定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WifiTimeOver_Tick(object sender, EventArgs e) {
            try {
                // Both flags are checked in the same tick, so both branches can run together; each
                // hides the loading canvas, resets the countdown label to 30 and stops the timer.
                if (isSendWifiTimeOver == true) {
                    this.wifiNetWorkWindow.LoadCanvas.Visibility = Visibility.Hidden;
                    this.wifiNetWorkWindow.CountText.Content = "30";
                    this.wifiNetWorkWindow.SencondMsgText.Text = this.FindResource("BandSuccess").ToString();

                    isSendWifiTimeOver = false;
                    this.wifiTimeOver.Stop();
                }

                if (isSendIpTimeOver == true) {
                    this.wifiNetWorkWindow.LoadCanvas.Visibility = Visibility.Hidden;
                    this.wifiNetWorkWindow.CountText.Content = "30";

                    // Only the IP branch enables the initialization border again and repaints it
                    // grey.
                    this.wifiNetWorkWindow.InitializationBorder.IsEnabled = true;
                    this.wifiNetWorkWindow.InitializationBorder.Background = ChangeSignalLamp("#FFC4C4C4");

                    this.wifiNetWorkWindow.FirstMsgText.Text = this.FindResource("BandSuccess").ToString();

                    isSendIpTimeOver = false;
                    this.wifiTimeOver.Stop();
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// wifi倒计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CountdownTimer_Tick(object sender, EventArgs e) {
            // The delegate reads countDown60 when it runs, not when it is queued, so the label can
            // show the value after the decrement below.
            this.wifiNetWorkWindow.CountText.Dispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Normal,
            new Action(delegate () {
                this.wifiNetWorkWindow.CountText.Content = countDown60.ToString();
            }));

            countDown60 = countDown60 - 1;
            // The timer stops once the counter reaches zero or less; it is not reset here, so a
            // later countdown needs countDown60 set again first.
            if (countDown60 <= 0) {
                this.countdownTimer.Stop();
            }
        }

        //退出程序
        private void Exit_Click(object sender, RoutedEventArgs e) {

            try {
                Environment.Exit(0);
            } catch (Exception) {
            }
        }

        //主窗口关闭前事件
        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e) {

            try {
                // Closing is cancelled and the whole process ends through Environment.Exit
                // instead, so no normal window close sequence follows.
                e.Cancel = true;
                Environment.Exit(0);
            } catch (Exception) {
            }
        }

        //选择窗口
        private void Select_Click(object sender, RoutedEventArgs e) {

            try {
                this.startWindow.Owner = this;
                this.startWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The start window's two borders get fixed colours before it is shown modally.
                this.startWindow.RDBorder.Background = MainWindow.ChangeSignalLamp("#FF4BB973");
                this.startWindow.DPSBorder.Background = MainWindow.ChangeSignalLamp("#FFC4C4C4");
                this.startWindow.ShowDialog();
            } catch (Exception) {

            }
        }

        //打开电源使用说明书
        private void BookButton_Click(object sender, RoutedEventArgs e) {

            try {
                // Opens the manual in the system's default handler; if no handler can open it, the
                // exception is swallowed and nothing happens.
                System.Diagnostics.Process.Start("http://manual.example/");
            } catch (Exception) {

            }
        }

        //最小化
        private void Small_Click(object sender, RoutedEventArgs e) {

            try {
                this.WindowState = WindowState.Minimized;
            } catch (Exception) {

            }
        }

        //最大化
        private void Big_Click(object sender, RoutedEventArgs e) {

            try {
                // isMainBig follows the maximized state and picks the button style: RestoreStyle
                // while maximized, MaximizeStyle otherwise.
                if (!this.isMainBig) {//如果不是最大化

                    this.WindowState = WindowState.Maximized;
                    Style style = (Style)this.FindResource("RestoreStyle");
                    this.isMainBig = true;

                    this.BigButton.Style = style;
                } else {

                    this.WindowState = WindowState.Normal;
                    Style style = (Style)this.FindResource("MaximizeStyle");
                    this.isMainBig = false;

                    this.BigButton.Style = style;
                }
            } catch (Exception) {

            }
        }

        //标题拖动响应事件
        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e) {

            try {
                // DragMove throws unless the left mouse button is down, so a press with another
                // button just lands in the empty catch.
                this.DragMove();
            } catch (Exception) {

            }
        }

        //双击改变窗体大小响应事件

        private void Border_MouseDown(object sender, MouseButtonEventArgs e) {

            try {
                // Only double-clicks act; a single click falls through without doing anything.
                if (e.ClickCount == 2) {

                    if (this.WindowState != WindowState.Maximized) {

                        // Not maximized: the window goes back to the fixed 1020x610 size at the
                        // saved windownTop/windownLeft position instead of changing WindowState.
                        this.Width = 1020;
                        this.Height = 610;
                        this.Top = this.windownTop;
                        this.Left = this.windownLeft;
                        Style style = (Style)this.FindResource("MaximizeStyle");
                        this.isMainBig = false;

                        this.BigButton.Style = style;
                    } else {

                        this.WindowState = System.Windows.WindowState.Normal;
                        this.WindowState = System.Windows.WindowState.Normal;
                        // Both branches end with MaximizeStyle and isMainBig false, so Big_Click
                        // maximizes on its next press.
                        Style style = (Style)this.FindResource("MaximizeStyle");
                        this.isMainBig = false;

                        this.BigButton.Style = style;
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 开始升级固件
        /// </summary>
        private void StartFirmUpgrade() {

            try {
                // Stops the poll and receive timers first, so that periodic poll frames are not
                // sent on the port while the upgrade exchange runs.
                this.CloseTimer();

                this.LockFirmUpWindown(false);

                this.UpProgressBar(0, "DownStart");

                //固件下载成功之后链接 将下载二进制文件转为数组
                // A fresh zero-filled buffer: the last 64-byte packet is padded from it.
                this.firmUpFileByte = new byte[1024 * 1024];
                // The download fills firmUpFileByte; any exception it throws goes to the catch
                // below, which unlocks the window and reports an illegal file.
                this.HttpDownloadFile(this.LatestFirmVersionModel.DownloadUri);

                this.isStartFirmUp = true;

                this.firmWareWindow.NowBorder.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
                this.firmWareWindow.NowBorder.IsEnabled = false;

                this.firmWareWindow.NextBorder.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
                this.firmWareWindow.NextBorder.IsEnabled = false;

                // productMode 1 first sends the chip frame, waits, switches to -1 and then sends
                // the command; -1 sends the command straight away; any other value unlocks the
                // window and reports an unfit chip.
                if (this.productMode == 1) {
                    byte[] chipSpecificationByte = { 0x01, 0x06, 0x01, 0x00, 0x16, 0x01, 0x00, 0x00 };
                    this.SendPortData(chipSpecificationByte, false, true);

                    this.PatternInfo(this.FindResource("ChipDownModelSet").ToString());
                    // Sleeps the calling thread for five seconds; if that is the UI thread, the
                    // window stops responding for that time.
                    Thread.Sleep(5000);
                    this.productMode = -1;

                    byte[] upgradeCommandByte = StrTobyte("UpgradeFirmware");
                    // The receive timer gets a five-second interval before the ASCII command is
                    // sent, so the device has that long to answer.
                    this.receivePortTimer.Interval = TimeSpan.FromSeconds(5);
                    this.SendPortData(upgradeCommandByte, true, false);
                } else if (this.productMode == -1) {

                    byte[] upgradeCommandByte = StrTobyte("UpgradeFirmware");
                    this.receivePortTimer.Interval = TimeSpan.FromSeconds(5);
                    this.SendPortData(upgradeCommandByte, true, false);
                } else {

                    this.LockFirmUpWindown(true);
                    this.OpenInfoWindow("ContactText", "ChipNotFit");
                }
            } catch (Exception) {
                // A firmware file that cannot be downloaded or does not fit: the window is
                // unlocked again, as for a bad logo file.
                this.LockFirmUpWindown(true);
                this.OpenInfoWindow("ContactText", "IllegalFile");
            }
        }

        /// <summary>
        /// 开始升级LOGO
        /// </summary>
        private void StartLogoUpgrade() {

            try {
                this.CloseTimer();

                //获取选择图片的文件名
                this.logoUpFileName = this.logoUpgradeWindow.SelectFileName.Text;

                this.LockLogoUpWindow(false);

                this.UpProgressBar(0, "DownStart");

                if (!File.Exists(this.logoUpFileName)) {

                    this.LockLogoUpWindow(true);
                    this.OpenInfoWindow("ContactText", "IllegalFile");
                    return;
                }

                //bmp数组
                System.Drawing.Image logoImage = LoadImage(this.logoUpFileName);

                //翻转图片
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(logoImage);
                // Flips the picture horizontally; the loop below reads pixels from the end
                // backwards, which also reverses their order.
                bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                // Only the loaded picture is disposed here; the flipped copy takes its place and
                // is disposed once it is turned into bytes.
                logoImage.Dispose();
                logoImage = bitmap;

                byte[] bmpByteArray = ImageToBytes(logoImage);
                logoImage.Dispose();

                // Skips the first 54 bytes, the size of a standard BMP file header plus info
                // header; a byte array shorter than that gives a negative length, which throws and
                // leads to the IllegalFile message.
                byte[] bmp180ByteArray = new byte[bmpByteArray.Length - 54];
                // Each 4-byte source pixel becomes 2 bytes of RGB565, so the output is half as
                // long; the pixel data must be a multiple of 4 bytes for the offsets to line up.
                byte[] secondBmpByteArray = new byte[bmp180ByteArray.Length / 2];

                Buffer.BlockCopy(bmpByteArray, 54, bmp180ByteArray, 0, bmpByteArray.Length - 54);

                int indexNum = 0;
                for (int j = 0; j < bmp180ByteArray.Length; j += 4) {
                    // f is the last byte of the current pixel; it is skipped, and the three bytes
                    // before it give, in order, r, g and b.
                    int f = bmp180ByteArray.Length - j - 1;
                    ushort r = (ushort)(bmp180ByteArray[f - 1] >> 3);    //蓝色是前5位
                    ushort g = (ushort)(bmp180ByteArray[f - 2] >> 2);    //绿色是中间6位
                    ushort b = (ushort)(bmp180ByteArray[f - 3] >> 3);    //红色是最后5位

                    // Packs r into bits 11-15, g into bits 5-10 and b into bits 0-4. Example:
                    // bytes f-1=0x40, f-2=0x80, f-3=0xFF give r=8, g=32, b=31 and 8<<11 | 32<<5 |
                    // 31 = 0x441F.
                    int rgb565 = r << 6;
                    rgb565 = (rgb565 | g) << 5;
                    rgb565 = rgb565 | b;
                    byte[] rgb565Byte = BitConverter.GetBytes(rgb565);

                    // On a little-endian machine GetBytes puts the low byte first, so writing [1]
                    // then [0] stores the pixel high byte first: 0x441F becomes 0x44, 0x1F.
                    secondBmpByteArray[indexNum] = rgb565Byte[1];
                    secondBmpByteArray[indexNum + 1] = rgb565Byte[0];

                    //索引加2
                    indexNum = indexNum + 2;
                }

                this.logoUpFileByte = secondBmpByteArray;
                // The byte count is kept alongside the buffer so the transfer can track its
                // progress against it.
                this.logoUpByteCount = secondBmpByteArray.Length;
                this.isStartLogoUp = true;

                // The file, start, exit and image processing controls are disabled and greyed
                // while the upgrade runs.
                this.logoUpgradeWindow.SelectFileBorder.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
                this.logoUpgradeWindow.SelectFileBorder.IsEnabled = false;

                this.logoUpgradeWindow.StartButtonBorder.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
                this.logoUpgradeWindow.StartButtonBorder.IsEnabled = false;

                this.logoUpgradeWindow.ExitButtonBorder.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
                this.logoUpgradeWindow.ExitButtonBorder.IsEnabled = false;

                this.logoUpgradeWindow.ImageProcessingButtonBorder.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
                this.logoUpgradeWindow.ImageProcessingButtonBorder.IsEnabled = false;

                // Same productMode branching as the firmware upgrade, with the ASCII command
                // "UpgradeLogo" instead.
                if (this.productMode == 1) {
                    byte[] chipSpecificationByte = { 0x01, 0x06, 0x01, 0x00, 0x16, 0x01, 0x00, 0x00 };
                    this.SendPortData(chipSpecificationByte, false, true);
                    this.PatternInfo(this.FindResource("ChipDownModelSet").ToString() + ". ");

                    Thread.Sleep(5000);
                    this.productMode = -1;

                    byte[] upgradeCommandByte = StrTobyte("UpgradeLogo");
                    this.receivePortTimer.Interval = TimeSpan.FromSeconds(5);
                    this.SendPortData(upgradeCommandByte, true, false);
                } else if (this.productMode == -1) {

                    byte[] upgradeCommandByte = StrTobyte("UpgradeLogo");
                    this.receivePortTimer.Interval = TimeSpan.FromSeconds(5);
                    this.SendPortData(upgradeCommandByte, true, false);
                } else {

                    this.LockLogoUpWindow(true);
                    this.OpenInfoWindow("ContactText", "ChipNotFit");
                }
            } catch (Exception) {
                // A picture that cannot be read or converted: the window is unlocked again, as
                // for a missing file.
                this.LockLogoUpWindow(true);
                this.OpenInfoWindow("ContactText", "IllegalFile");
            }
        }

        /// <summary>
        /// 定时器关闭
        /// </summary>
        private void CloseTimer() {

            try {
                // Clearing isSendLoop as well keeps LoopPortTimer_Tick from sending if the loop
                // timer is started again before polling is switched back on.
                this.loopPortTimer.Stop();
                this.isSendLoop = false;

                this.receivePortTimer.Stop();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 根据字符串获取对应的数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetNumberInt(string str) {

            int num = 0;
            // Null or empty input returns 0 without touching the regexes.
            if (str != null && str != string.Empty) {
                //过滤字符串
                str = Regex.Replace(str, @"[^0-9]+", "");
                // After the filter this only checks that some digits are left; a string of only
                // non-digits ends up empty and returns 0.
                if (Regex.IsMatch(str, @"^[+-]?\d+$")) {
                    // More digits than an int holds makes int.Parse throw OverflowException, which
                    // this method does not catch.
                    num = int.Parse(str);
                }
            }

            return num;
        }

        /// <summary>
        /// 根据DependencyObject，找到指定类型的child节点lists 集合  <T>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<T> FindVisualChild<T>(DependencyObject obj) where T : DependencyObject {

            try {
                List<T> list = new List<T>();

                // Depth-first walk of the visual tree: a matching node is added before its own
                // descendants, and non-matching nodes are still searched.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++) {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                    if (child != null && child is T) {
                        list.Add((T)child);

                        List<T> childOfChildren = MainWindow.FindVisualChild<T>(child);
                        if (childOfChildren != null) {
                            list.AddRange(childOfChildren);
                        }
                    } else {

                        List<T> childOfChildren = MainWindow.FindVisualChild<T>(child);
                        if (childOfChildren != null) {
                            list.AddRange(childOfChildren);
                        }
                    }
                }

                return list;
            } catch (Exception) {
                // Any failure, such as a null obj, returns null instead of a list; the recursive
                // calls above check for that null before adding.
                return null;
            }
        }

        /// <summary>
        /// 根据精度获取对应的文本
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="decimalNum"></param>
        /// <param name="intNum"></param>
        /// <returns></returns>
        private string GetTextString(double oldValue, int decimalNum, int intNum) {

            string newValue = oldValue.ToString();
            // One "0" per decimal place: decimalNum 2 gives "0.00".
            newValue = oldValue.ToString("0." + new string('0', decimalNum));

            //如果显示存在小数点，那么长度加1
            if (decimalNum != 0) {
                intNum = intNum + 1;
            }

            // intNum counts digits without the point: with intNum 4 and decimalNum 2 the width is
            // 5, so "3.14" becomes "03.14".
            newValue = newValue.PadLeft(intNum, '0');

            return newValue;
        }

        /// <summary>
        /// 电池电压动态计算角度值
        /// </summary>
        /// <param name="maxValue"> 最大值</param>
        /// <param name="minValue">最小值</param>
        /// <param name="realValue">真实的值</param>
        /// <returns></returns>
        internal static double GetAngleValue(double maxValue, double minValue, double realValue) {

            double angleValue = 40;

            // Maps realValue linearly onto 40..320 degrees and clamps outside the range; when
            // maxValue equals minValue one of the first two branches always applies, so there is
            // no division by zero.
            if (realValue <= minValue) {
                angleValue = 40;
            } else if (realValue >= maxValue) {
                angleValue = 320;
            } else {

                // Example: max 10, min 0, real 5 gives 10/280 per degree, 5 divided by that is
                // 140, so the angle is 180.
                double oneNumValue = (maxValue - minValue) / 280;
                double endValue = (realValue - minValue) / oneNumValue;
                angleValue = 40 + endValue;
            }

            return angleValue;
        }

        /// <summary>
        /// 根据符号值获取
        /// </summary>
        /// <param name="signFlag"></param>
        /// <returns></returns>
        private int GetSymbol(double signFlag) {

            int symbol = 0;
            // 0 maps to +1 and 1 to -1; any other flag gives 0, which makes the GetfixedValue
            // result zero when passed as symbol.
            if (signFlag == 0) {
                symbol = 1;
            } else if (signFlag == 1) {
                symbol = -1;
            }

            return symbol;
        }

        //根据数值，除数，小数位数，返回一个文本
        private string GetfixedValue(double numValue, double divisor, int decimalNum, int zeroNum, int symbol = 1) {//数值，除数，小数位数，整数位数

            // Builds a string of zeroNum zeros used when the value is exactly zero.
            string numZero = "0".PadLeft(zeroNum, '0');
            string valueStr = "";

            if (numValue == 0) {

                if (decimalNum == 0) {
                    valueStr = numZero;
                } else {
                    // Example: zeroNum 4, decimalNum 2 gives "00.00"; decimalNum must be smaller
                    // than zeroNum, or Insert gets a negative index and throws.
                    valueStr = numZero.Insert(numZero.Length - decimalNum, ".");
                }
            } else {
                // Example: 1234 with divisor 100 and decimalNum 2 gives "12.34"; 500 gives "5.00".
                valueStr = (numValue / divisor * symbol).ToString("F" + decimalNum.ToString());
            }

            //如果显示存在小数点，那么长度加1
            if (decimalNum != 0) {
                zeroNum = zeroNum + 1;
            }

            // zeroNum counts digits without the point, so "5.00" with zeroNum 4 is padded to width
            // 5 as "05.00".
            valueStr = valueStr.PadLeft(zeroNum, '0');

            // With comma decimals switched on, the point is replaced, so "05.00" is shown as
            // "05,00".
            if (this.isCommaDecimal == true) {
                valueStr = valueStr.Replace(".", ",");
            }

            return valueStr;
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="file"></param>
        public static void DeleteDir(string file) {

            try {
                DirectoryInfo dir = new DirectoryInfo(file);
                dir.Attributes = FileAttributes.Normal & FileAttributes.Directory;
                File.SetAttributes(file, FileAttributes.Normal);
                if (Directory.Exists(file)) {
                    // Files are deleted first and subdirectories recursively, and the directory
                    // itself only once it is empty; any exception stops the rest silently and can
                    // leave a partial deletion.
                    foreach (string f in Directory.GetFileSystemEntries(file)) {
                        if (File.Exists(f)) {
                            File.Delete(f);
                            Console.WriteLine(f);
                        } else {
                            DeleteDir(f);
                        }
                    }
                    Directory.Delete(file);
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 获得url路径图片的byte数组
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <returns></returns>
        protected Byte[] GetFileByteData(String fileUrl) {

            // Opening the stream is outside the try, so a missing or locked file throws to the
            // caller, while a failure while reading returns null.
            FileStream streamObj = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);

            try {
                byte[] buffer = new byte[streamObj.Length];
                streamObj.Read(buffer, 0, (int)streamObj.Length);
                return buffer;
            } catch (Exception) {
                return null;
            } finally {
                if (streamObj != null) {
                    streamObj.Close();
                }
            }
        }

        /// <summary>
        /// 切换相应的信号灯的颜色
        /// </summary>
        /// <param name="colorStr"></param>
        public static Brush ChangeSignalLamp(string colorStr) {

            BrushConverter brushConverter = new BrushConverter();
            // Accepts colour strings such as "#FFC4C4C4" (opaque grey) or colour names; an
            // unparsable string throws from the converter.
            Brush brush = brushConverter.ConvertFromInvariantString(colorStr) as Brush;
            return brush;
        }

        /// <summary>
        /// 发送的指令集追加CRC
        /// </summary>
        /// <param name="sendbyte"></param>
        /// <returns></returns>
        internal static byte[] GetRealCrcByte(byte[] sendbyte) {

            //计算CRC两字节
            byte[] bCRC = Tool.Tool.CRC16(sendbyte);
            // The array is changed in place and returned: the caller must leave two spare bytes at
            // the end, which get the CRC's second byte then its first; if CRC16 does not return
            // exactly two bytes, the array is returned unchanged.
            if (bCRC.Length == 2) {//crc高低位互换
                sendbyte[sendbyte.Length - 2] = bCRC[1];
                sendbyte[sendbyte.Length - 1] = bCRC[0];
            }

            return sendbyte;
        }

        /// <summary>
        /// 将字符串转换成byte
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private byte[] StrTobyte(string str) {

            // Characters outside ASCII are encoded as '?'.
            byte[] sResult = Encoding.ASCII.GetBytes(str);
            return sResult;
        }

        /// <summary>
        /// 将byte转换成字符
        /// </summary>
        /// <param name="byteList"></param>
        /// <returns></returns>
        private string ByteToStr(byte[] byteList) {

            // Decodes with the system's default encoding, not ASCII, so bytes above 0x7F depend on
            // that encoding.
            string sResult = Encoding.Default.GetString(byteList);
            return sResult;
        }

        /// <summary>
        /// 初步判断接收到的数据长度
        /// </summary>
        /// <param name="oldReceiveByte"></param>
        /// <returns></returns>
        private byte[] JudgeReceiveByteSingle(byte[] oldReceiveByte) {

            byte[] areReceiveByte = oldReceiveByte;

            int judgeCount = areReceiveByte.Length;//第一次得到长度
            // Byte 1 selects the frame length: 0x03 means 5 plus the count in byte 2 (a count of
            // 76 gives 81 bytes), 0x06 and 0x10 mean 8 bytes, anything else keeps the full length.
            if (areReceiveByte[1] == 0x03) {
                judgeCount = 5 + areReceiveByte[2];
            } else if (areReceiveByte[1] == 0x06 || areReceiveByte[1] == 0x10) {
                judgeCount = 8;
            }

            areReceiveByte = new byte[judgeCount];
            // Extra trailing bytes are cut off; the input needs at least 3 bytes and at least
            // judgeCount bytes, or indexing or BlockCopy throws to the caller.
            Buffer.BlockCopy(oldReceiveByte, 0, areReceiveByte, 0, judgeCount);

            return areReceiveByte;
        }

        /// <summary>
        /// 判断接收到返回的Crc 是否有误
        /// </summary>
        /// <param name="receiveByte"></param>
        /// <returns></returns>
        internal static bool JudgeReceiveCrc(byte[] receiveByte) {

            bool isCrc = false;

            //计算接收到消息的两字节
            byte[] receiveNewByte = Tool.Tool.CRC16(receiveByte);
            // The CRC16 call above runs before this length check, so it also runs for short
            // frames.
            if (receiveByte.Length >= 5) {

                // The CRC of the frame without its last two bytes is compared to those two bytes,
                // low byte first. Frames shorter than 5 bytes always fail.
                if (receiveByte[receiveByte.Length - 1] == receiveNewByte[0] && receiveByte[receiveByte.Length - 2] == receiveNewByte[1]) {
                    // This byte order matches GetRealCrcByte, which writes the CRC's first byte
                    // last.
                    isCrc = true;
                }

            } else {
                isCrc = false;
            }

            return isCrc;
        }

        /// <summary>
        /// 根据4个字节，返回结果值
        /// </summary>
        /// <param name="num1"></param>
        /// <param name="num2"></param>
        /// <param name="num3"></param>
        /// <param name="num4"></param>
        /// <returns></returns>
        private double Get32Num(int num1, int num2, int num3, int num4) {

            double valueNum = 0;
            // Big-endian combination: bytes 0x00, 0x01, 0x86, 0xA0 give 0x000186A0 = 100000. The
            // shifts are done in int before the result becomes a double.
            valueNum = (num1 << 24) | (num2 << 16) | (num3 << 8) | (num4);
            return valueNum;
        }
    }
}
