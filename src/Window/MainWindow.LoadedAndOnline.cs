/*
 * Sets up the main window and its single-device online connection. When the window loads it
 * detects serial ports, gives every timer its interval and tick handler, binds the receive socket,
 * shows the local IP and hooks the slider mouse events. After the first render it registers the
 * child-window events and picks the language and decimal separator. It then loads the version and
 * test-data lists, unless GetSoftType returns true. The online button toggles a USB connection: it
 * configures the port, reads the slave address and sends a fixed opening frame.
 * SetOnlineOpenConfig locks the controls for either USB or Wi-Fi.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using BravoNia.Model;
using BravoNia.Window;
using BravoNia.WindowDPS;
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;

namespace BravoNia.Window
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		#region 主窗口界面

		#region 窗体加载
		/// <summary>
		/// Timers get their intervals and handlers here but are not started. Most tick every
		/// second, loopReceiveTimer every 3 seconds, and the two "multiple" timers every 300 ms.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Any exception is swallowed, so a failure partway through leaves every later timer or
			// slider handler in this block unattached.
			try
			{
				TestSerialPortName();//检测串口

				//绑定事件
				receivePortTimer.Interval = TimeSpan.FromSeconds(1);
				receivePortTimer.Tick += ReceivePortTimer_Tick;

				loopPortTimer.Interval = new TimeSpan(0, 0, 0, 1);
				loopPortTimer.Tick += LoopPortTimer_Tick;

				wifiTimeOver.Interval = new TimeSpan(0, 0, 0, 1);
				wifiTimeOver.Tick += WifiTimeOver_Tick;

				countdownTimer.Interval = new TimeSpan(0, 0, 0, 1);
				countdownTimer.Tick += CountdownTimer_Tick;

				loopReceiveTimer.Interval = new TimeSpan(0, 0, 0, 3);
				loopReceiveTimer.Tick += LoopReceiveTimer_Tick;

				sendMultiplePortTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
				sendMultiplePortTimer.Tick += SendMultiplePortTimer_Tick;

				loopMultipleSmallPortTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
				loopMultipleSmallPortTimer.Tick += LoopMultipleSmallPortTimer_Tick;

				delayTimer.Interval = new TimeSpan(0, 0, 0, 1);
				delayTimer.Tick += DelayTimer_Tick;

				receiveMultipleTimer.Interval = new TimeSpan(0, 0, 0, 1);
				receiveMultipleTimer.Tick += ReceiveMultipleTimer_Tick;

				// A bind or DNS failure is caught here, so that failure alone does not skip the
				// slider handler registration that follows.
				try
				{
					//自定义的socket
					socketRev.Bind(localEndPoint);

					///获得本机id
					localHostEntry = Dns.GetHostByName(hostName);
					// The last entry in the host's address list is taken as the local IP that is
					// shown in the WiFi window. A failure here is caught on its own so the slider
					// handlers below are still added; the Wi-Fi button looks the address up again.
					IPAddress localAddress = localHostEntry.AddressList[localHostEntry.AddressList.Length - 1];
					hostLocalIp = localAddress.ToString();
					wifiNetWorkWindow.LocalIpText.Text = hostLocalIp;
				}
				catch (Exception)
				{
				}

				// AddHandler with handledEventsToo set to true is needed because Slider marks
				// mouse button events as handled itself. A plain event subscription would not fire
				// on release.
				BrightSlider.AddHandler(Slider.MouseLeftButtonUpEvent, new MouseButtonEventHandler(BrightSlider_Change), true);

				HorizontalSlider.AddHandler(Slider.MouseLeftButtonUpEvent, new MouseButtonEventHandler(Roll_MouseLeftButtonUp), true);
				HorizontalSlider.AddHandler(Slider.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Roll_MouseLeftButtonDown), true);

				VerticalSlider.AddHandler(Slider.MouseLeftButtonUpEvent, new MouseButtonEventHandler(Roll_MouseLeftButtonUp), true);
				VerticalSlider.AddHandler(Slider.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Roll_MouseLeftButtonDown), true);
			}
			catch (Exception ex)
			{
			}
		}
		#endregion 窗体加载

		#region 储存窗口
		/// <summary>
		/// Runs after the first render, so the window position saved here is the one it actually
		/// appeared at.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			try
			{
				windownTop = this.Top;
				windownLeft = this.Left;

				ChildWindowRegistrationEvent();//初始化子界面事件
				JudgeAllLanguage();//判断系统使用的是哪个语言
				// When GetSoftType returns true, LoadingOperation is skipped, so the version list,
				// test data and grid stay unloaded.
				if (GetSoftType())//判断当前HID端口的
				{
					return;
				}
				LoadingOperation();//初始化各值
			}
			catch (Exception ex)
			{

			}
		}

		//加载主界面数据
		private void LoadingOperation()
		{
			// The text is cleared first and then set to the localized search message.
			SetWifiInfoTextDelegate("");
			SetWifiInfoTextDelegate(this.FindResource("WindowSearchText").ToString());
			productModelLists = GetVersionModels();//打开文件夹 Version.xml，读取内容返回到集合里面
			testDataList = GetTestDataModels();//打开文件夹 TestTimeData.xml，读取内容返回到集合里面
			TestDataGrid.ItemsSource = testDataList;
			TestDataGrid.Items.Refresh();
			///是否选择第一行显示
			TestDataGrid.SelectedIndex = 0;

			// isWindowChange is a one-shot flag: it suppresses the version check once and is then
			// reset. JudgeAllLanguage runs earlier with the same flag value, so both skip their
			// first-time work together.
			if (!isWindowChange)
			{
				GetNewestSoftVersion();//判断本地是否有连接
			}
			else
			{
				isWindowChange = false;
			}
		}
		#endregion 储存窗口

		#region 判断多语言
		//判断多语言
		void JudgeAllLanguage()
		{
			// Language detection runs only on a first load, but the decimal-separator check below
			// runs every time.
			if (!isWindowChange)
			{
				//获取当前服务器对应的语言环境
				currentLangStr = System.Threading.Thread.CurrentThread.CurrentCulture.Name;

				// Only the exact name "zh-CN" matches here; other Chinese cultures fall through to
				// the final branch. The later checks match substrings in order, so "de-CH" reaches
				// the German branch.
				if (currentLangStr == "zh-CN")
				{
					isCommaDecimal = false;
					currentLang = "zh";
					languageWindow.Chinese.IsChecked = true;
				}
				else if (currentLangStr == "en-US" || currentLangStr.Contains("en"))
				{
					isCommaDecimal = true;
					currentLang = "ru";

					languageWindow.English.IsChecked = true;
				}
				else if (currentLangStr == "fr-FR" || currentLangStr.Contains("fr"))
				{
					isCommaDecimal = false;
					currentLang = "fr";
					languageWindow.French.IsChecked = true;
				}
				else if (currentLangStr == "de-DE" || currentLangStr.Contains("de"))
				{
					isCommaDecimal = false;
					currentLang = "de";
					languageWindow.German.IsChecked = true;
				}
				else
				{
					isCommaDecimal = false;
					currentLang = "ru";

					languageWindow.English.IsChecked = true;
				}
				// Chinese too: the switch also fills the texts that code sets in the child windows.
				ChangeLanguageValueDps(currentLang);
			}
			//判断小数点
			string twoNumber = 2.456.ToString();
			// The decimal separator is read from the current culture by formatting a sample
			// number. A comma switches every numeric display to comma mode, overriding the
			// isCommaDecimal value chosen from the language above.
			if (twoNumber.Contains(","))
			{
				isCommaDecimal = true;
			}
			else
			{
				isCommaDecimal = false;
			}

			// The grid is drawn directly only in the dot case. In the comma case it relies on
			// ChangeAllWindow to redraw.
			if (isCommaDecimal)
			{
				//覆盖
				decimalSeparator = ",";
				//代表这个值是俄语
				ChangeAllWindow();
			}
			else//俄语变换会重写Drwa
			{
				DrawScale(0, 10, 0, 5);//画坐标格子
			}
		}
		#endregion 判断多语言

		#region 改变所有数值输出数值
		//改变所有数值输出数值
		private void ChangeOutPutText()
		{
			// Exceptions are swallowed, so a failing step leaves the later fields with their
			// previous text.
			try
			{

				DrawScale(0, 10, 0, 5);//画坐标格子

				CurrentMaxText.Text = GetJudgeValue("6.1", maxCurrentValue0, minCurrentValue, currentDecimal, 4);
				VoltageMaxText.Text = GetJudgeValue("60.00", maxVoltageValue0, minVoltageValue, voltageDecimal, 4);

				// Fixed-width zero display with the separator placed from the right. For example,
				// with voltageDecimal 2 and decimalSeparator ".", "0000" becomes "00.00". This assumes
				// voltageDecimal is between 0 and 4.
				VoltageSetText.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				outVoltage.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				inVoltage.Text = outVoltage.Text;
				BatteryVoltageText.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);

				// The Tags get dot-form zero text whatever decimalSeparator is, unlike the
				// displayed Text.
				VScanStartVoltageText.Text = VScanStopVoltageText.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				VScanStartVoltageText.Tag = "0.00";
				VScanStopVoltageText.Tag = "0.00";

				CScanOutVoltageText.Text = VScanProgressVoltageText.Text = ("0000").Insert(4 - voltageDecimal, decimalSeparator);
				CScanOutVoltageText.Tag = "0.00";
				VScanProgressVoltageText.Tag = "0.00";

				// Current fields use currentDecimal, so with currentDecimal 3 and ".", "0000"
				// becomes "0.000".
				CurrentSetText.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);
				outCurrent.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);
				BatteryAhText.Text = BatteryWhText.Text = ("00000").Insert(1, decimalSeparator).Insert((7 - voltageDecimal - currentDecimal), decimalSeparator);
				VScanOutCurrentText.Text = CScanStartCurrentText.Text = CScanStopCurrentText.Text = CScanProgressCurrentText.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);
				VScanOutCurrentText.Tag = CScanStartCurrentText.Tag = CScanStopCurrentText.Tag = CScanProgressCurrentText.Tag = "0.000";

				outPower.Text = ("00000").Insert(1, decimalSeparator).Insert((7 - voltageDecimal - currentDecimal), decimalSeparator);

				// The shortcut window's protection and set fields are reset the same way, keeping
				// them in step with the main display.
				shortcutArrayWindow.s_ovpText.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				shortcutArrayWindow.s_ocpText.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);

				shortcutArrayWindow.u_setText.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				shortcutArrayWindow.i_setText.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);

				shortcutArrayWindow.SovpDataTextW.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				shortcutArrayWindow.SocpDataTextW.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);

				shortcutArrayWindow.UsetDataTextW.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				shortcutArrayWindow.IsetDataTextW.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);

				MultipleSetVoltageText.Text = ("0000").Insert((4 - voltageDecimal), decimalSeparator);
				MultipleSetCurrentText.Text = ("0000").Insert((4 - currentDecimal), decimalSeparator);
			}
			catch (Exception ex)
			{

			}
		}
		#endregion 改变所有数值输出数值
		#endregion 主窗口界面

		#region 在线测试（单个处理）

		#region 在线测试（连接方式改变）
		#region USB连接

		/// <summary>
		/// isOnline chooses the action: when offline it opens a USB connection, otherwise it closes
		/// the current one.
		/// </summary>
		private void OnlineButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isOnline)//如果没有打开连接
				{
					// Selecting USB disables the Wi-Fi selector. isWifiConnect is cleared before
					// OnlineOpenConfig so the configuration code sees USB mode.
					USBSelect.IsEnabled = true;
					WifiSelect.IsEnabled = false;

					isWifiConnect = false;

					// The port name is taken from the combobox text as typed or selected, before
					// the port is opened.
					portName = portNamesCombobox.Text;

					OnlineOpenConfig();
					// Read after SetOnlineOpenConfig has clamped it to 1-255. int.Parse throws on
					// non-numeric text; the catch below then closes the connection and reports it.
					addressByte = int.Parse(SlaveAddress.Text);

					// isFirstBootSend is set before the opening frame goes out, so the first reply
					// can be told apart from later traffic.
					isFirstBootSend = true;
					byte[] openingFrame = StrTobyte("00 08 00 14 0B B8 00 14 01 3B 00 00");
					SendPortData(openingFrame, true, false);
				}
				else
				{
					OnlineCloseConfig();
				}
			}
			catch (Exception ex)
			{
				// Every exception type ends here: the connection is closed and the same localized
				// error message is shown.
				OnlineCloseConfig();
				OpenInfoWindow("ErrorTitle", "round_data_not_double");
			}
		}

		#endregion USB连接

		#region 打开关闭设置状态
		/// <summary>
		///打开连接需要（设置结束界面）
		/// </summary>
		private void SetOnlineOpenConfig()
		{
			try
			{
				// isWifiConnect selects which group of controls is locked; the two branches touch
				// different controls.
				if (!isWifiConnect)//USB串口
				{
					// isOnline is set only in the USB branch; the Wi-Fi branch leaves it
					// unchanged.
					isOnline = true;
					AllCanvas.IsEnabled = false;
					portNamesCombobox.IsEnabled = false;
					baudRateCombobox.IsEnabled = false;
					SlaveAddress.IsEnabled = false;
					SlaveAddressAdd.IsEnabled = false;
					SlaveAddressReduce.IsEnabled = false;
					OnlineBorder.Background = ChangeSignalLamp("Closing");
					OnlineButton.Content = this.FindResource("WindowOnlineColse").ToString();
					// The address is normalized before the port opens, so the text on screen
					// matches the value later parsed.
					SlaveAddress.Text = GetJudgeValue(SlaveAddress.Text, 255, 1, 0, 3);


					// The baud rate is passed as the combobox text, not as a parsed number.
					OpenSerial(baudRateCombobox.Text);
				}
				else//WIFI
				{
					AllCanvas.IsEnabled = false;

					// Wi-Fi name and password are made read-only rather than disabled, so their
					// text can still be selected and copied.
					wifiNetWorkWindow.WifiNameText.IsReadOnly = true;
					wifiNetWorkWindow.WifiPasswordText.IsReadOnly = true;

					WifiwifiConnectButton.IsEnabled = false;

					WifiSlaveAddress.IsEnabled = false;
					WifiSlaveAddressAdd.IsEnabled = false;
					WifiSlaveAddressReduce.IsEnabled = false;
					WifiConnectBorder.Background = ChangeSignalLamp("Closing");
					WifiConnectButton.Content = this.FindResource("WindowWifiColse").ToString();
				}
			}
			catch (Exception ex)
			{

			}
		}
		#endregion 打开关闭设置状态
		#endregion 在线测试（连接方式改变）
		#endregion 在线测试（单个处理）
	}
}
