/*
 * Runs a stepped voltage or current sweep and a two-step Wi-Fi setup over UDP. ScanNext moves
 * scanPresentValue by scanStepValue toward the stop value in a text field, clamps it there, and
 * sends one command per step. Once the stop value is reached, EndScanOperation resets the sweep
 * state and the controls. For Wi-Fi, SendWifiLocalIp and SendWifiWifiMsg set the
 * isSendIpUdp/isSendWifiUdp flags, start wifiTimeOver and countdownTimer, and launch a sender
 * thread. StartReceiveUdp and OnReceiveCompleted keep a receive posted on socketRev and pass
 * 11-byte replies to DealReceiveUdp on the dispatcher, which counts distinct device addresses down
 * from needWifiConnect. DealReceiveUdp at zero, or WifiUnConfigure, clears the flags and stops
 * both timers.
 */
using InteractiveDataDisplay.WPF;
using BravoNia.Helper;
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace BravoNia.Window
{
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Enables or disables the controls that must not change while a sweep runs, and recolours
		/// three of them to match.
		/// </summary>
		private void ChangeScanStyle(bool isEnable)
		{
			TestDataGrid.IsEnabled = isEnable;
			TestSelectCanvas.IsEnabled = isEnable;
			SaveToLocalBorder.IsEnabled = isEnable;
			AutomaticStartBorder.IsEnabled = isEnable;
			TestSingleBorder.IsEnabled = isEnable;
			OnlineBorder.IsEnabled = isEnable;
			VoltageScanCanvasAdd.IsEnabled = isEnable;
			CurrentScanCanvasAdd.IsEnabled = isEnable;
			OpenBorder.IsEnabled = isEnable;
			BasicButton.IsEnabled = isEnable;
			MoreButton.IsEnabled = isEnable;
			WifiwifiConnectBorder.IsEnabled = isEnable;
			WifiConnectBorder.IsEnabled = isEnable;

			// The upgrade buttons are enabled only when the serial port is open and a product
			// model is known. If either is missing, enabling leaves them as they were, while
			// disabling always turns them off.
			if (isEnable)
			{
				if (serial.IsOpen && productModelNumber != NoConfiguration.NO_PRODUCTMODEL)
				{
					FirmUpgradeButton.IsEnabled = isEnable;
					LogoUpgradeButton.IsEnabled = isEnable;
				}
			}
			else
			{
				FirmUpgradeButton.IsEnabled = isEnable;
				LogoUpgradeButton.IsEnabled = isEnable;
			}

			if (isEnable)
			{

				SaveToLocalBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
				AutomaticStartBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
				TestSingleBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);

			}
			else
			{

				SaveToLocalBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
				AutomaticStartBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
				TestSingleBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);

			}
		}

		//结束扫描
		private void EndScanOperation()
		{
			// scanType -1 matches neither sweep branch in ScanNext, and scanCount starts again
			// from zero for the next sweep.
			scanCount = 0;
			scanType = -1;

			// The stop command is sent only when a serial link (isOpen) or a Wi-Fi link is up.
			if (isOpen || isWifiOnline)
			{
				SendOpenByte(false);
			}

			ChangeScanIsEnable(true);

			CurrentScanCanvas.IsEnabled = true;
			VoltageScanCanvas.IsEnabled = true;
			// The stop borders are turned off and the run borders back on, so the next sweep can
			// only be started, not stopped.
			VoltageScanStopBorder.IsEnabled = false;
			ElectricCurrentStopBorder.IsEnabled = false;
			VoltageScanRunBorder.IsEnabled = true;
			ElectricCurrentRunBorder.IsEnabled = true;
			VoltageScanningLamp.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
			CurrentScanningLamp.Background = ChangeSignalLamp(LampToColor.LAMP_UNCOTROLLABLE_LIGHT);
			VoltageScanBorder.BorderBrush = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
			CurrentScanBorder.BorderBrush = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
			VoltageScanStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
			ElectricCurrentStopBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
			VoltageScanRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
			ElectricCurrentRunBorder.Background = ChangeSignalLamp(LampToColor.LAMP_OPERABLE_LIGHT);
		}

		//继续扫描
		private void ScanNext()
		{
			// A stop or start field that is not a number throws here; the catch ends the scan
			// and reports it.
			try
			{
				// If scanType is neither 1 nor 2, this default frame is sent unchanged.
				scanCount = 0;
				byte[] buffer = new byte[] { 0x01, 0x10, 0x00, 0x08, 0x00, 0x02, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
				//扫描电压开始扫描
				if (scanType == 1)
				{
					//判断结束条件成不成立 
					//currentiveValue为当前值
					if (!(scanPresentValue == double.Parse(VScanStopVoltageText.Text)))
					{
						//起始大小于结束
						if (double.Parse(VScanStopVoltageText.Text) - double.Parse(VScanStartVoltageText.Text) > 0)
						{
							// The sweep climbs when stop is above start. Equal start and stop
							// takes the descending branch and clamps at once.
							scanPresentValue += scanStepValue;
							// The clamp sets scanPresentValue to exactly the parsed stop value, so
							// the exact equality test ends the sweep on the next call. Example:
							// start 0, stop 1, step 0.3 sends about 0.3, 0.6 and 0.9, then 1.2 is
							// clamped to 1. The call after that ends the sweep.
							if (scanPresentValue >= double.Parse(VScanStopVoltageText.Text))
							{
								scanPresentValue = double.Parse(VScanStopVoltageText.Text);
							}
						}
						//起始大于结束
						else
						{
							scanPresentValue -= scanStepValue;
							if (scanPresentValue <= double.Parse(VScanStopVoltageText.Text))
							{
								scanPresentValue = double.Parse(VScanStopVoltageText.Text);
							}
						}
						// In a voltage sweep the present value is sent as the voltage, and the
						// output current stays fixed from its text field.
						buffer = GetTestSendByte(scanPresentValue.ToString(), VScanOutCurrentText.Text);
					}
					else
					{
						// Reaching the stop value sends nothing further and restores the idle
						// controls.
						EndScanOperation();
						return;
					}
				}
				//扫描电流开始扫描
				else if (scanType == 2)
				{
					//判断结束条件成不成立，currentiveValue为当前值
					if (!(scanPresentValue == double.Parse(CScanStopCurrentText.Text)))
					{
						//起始大小于结束
						if (double.Parse(CScanStopCurrentText.Text) - double.Parse(CScanStartCurrentText.Text) > 0)
						{
							scanPresentValue += scanStepValue;
							if (scanPresentValue >= double.Parse(CScanStopCurrentText.Text))
							{
								scanPresentValue = double.Parse(CScanStopCurrentText.Text);
							}
						}
						//起始大于结束
						else
						{
							scanPresentValue -= scanStepValue;
							if (scanPresentValue <= double.Parse(CScanStopCurrentText.Text))
							{
								scanPresentValue = double.Parse(CScanStopCurrentText.Text);
							}
						}
						// In a current sweep the voltage stays fixed from its text field, and the
						// present value is sent as the current.
						buffer = GetTestSendByte(CScanOutVoltageText.Text, scanPresentValue.ToString());
					}
					else
					{
						EndScanOperation();
						return;
					}
				}
				// isSendLoop is cleared and loopPortTimer paused around this send, then both are
				// restored in reverse order.
				isSendLoop = false;
				loopPortTimer.Stop();
				SendPortData(buffer, false, true);
				loopPortTimer.Start();
				isSendLoop = true;
			}
			catch (Exception)
			{
				EndScanOperation();
				OpenInfoWindow("ErrorTitle", "round_data_not_double");
			}
		}

		private void StartReceiveUdp()
		{
			// Every receive uses a fresh event-args object and a 512 KiB buffer. The Any:0
			// endpoint accepts a datagram from any sender.
			SocketAsyncEventArgs saea = new SocketAsyncEventArgs();
			byte[] buffer = new byte[512 * 1024];
			IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
			EndPoint endPoint = remote;
			saea.SetBuffer(buffer, 0, buffer.Length);
			saea.RemoteEndPoint = endPoint;
			saea.Completed += OnReceiveCompleted;
			// If ReceiveAsync completes synchronously it returns false and Completed is not
			// raised, so that datagram is handled here.
			if (!socketRev.ReceiveAsync(saea))
			{
				OnReceiveCompleted(socketRev, saea);
			}
		}

		/// <summary>
		/// 创建服务端，听到了对方的数据然后被执行的方法
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		public void OnReceiveCompleted(object sender, SocketAsyncEventArgs args)
		{
			try
			{
				// Only the BytesTransferred bytes are copied, so receivedData has the true
				// datagram length.
				if (args.SocketError == SocketError.Success && args.BytesTransferred > 0)
				{
					byte[] receivedData = new byte[args.BytesTransferred];
					Buffer.BlockCopy(args.Buffer, 0, receivedData, 0, receivedData.Length);
					//接受数据的长度
					int receiveLength = receivedData.Length;
					// Only 11-byte datagrams are handled. Others are dropped, but the next receive
					// is still posted.
					if (receiveLength == 11)
					{
						// This callback may run on a socket thread, so the reply is marshalled to
						// the UI dispatcher before it touches shared state.
						Dispatcher.BeginInvoke(DispatcherPriority.Send, new UpEventDelegate(DealReceiveUdp), receivedData);
					}
					// Posting the next receive keeps the listening loop going after each datagram.
					StartReceiveUdp();
				}
				// A zero-byte datagram or a reset reported for an earlier send also posts a new
				// receive; on any other error the listening loop stops until StartReceiveUdp is
				// called again.
				else if (args.SocketError == SocketError.Success || args.SocketError == SocketError.ConnectionReset)
				{
					StartReceiveUdp();
				}
			}
			catch (Exception)
			{
			}
		}

		//处理接受到的数据
		private void DealReceiveUdp(byte[] receiveByte)
		{
			// A datagram whose bytes 7 to 10 match the previous one is ignored. bufferOld must
			// already hold at least 11 bytes.
			if (receiveByte[7] == bufferOld[7] && receiveByte[8] == bufferOld[8] && receiveByte[9] == bufferOld[9] && receiveByte[10] == bufferOld[10])
			{
				return;
			}
			else
			{
				bufferOld = receiveByte;
				//连接成功的ip数
				string connectIp = receiveByte[7].ToString() + "." + receiveByte[8].ToString() + "." + receiveByte[9].ToString() + "." + receiveByte[10].ToString();
				// Find returns null for an unseen address, so each distinct address lowers
				// needWifiConnect only once, even if it repeats later.
				if (networkWifiIp.Find(p => p == connectIp) == null)
				{
					networkWifiIp.Add(connectIp);
					needWifiConnect--;
				}
				// The test is <= 0, so a device count of 0 or less finishes on the first new
				// reply.
				if (needWifiConnect <= 0)
				{
					//发送旧的ip停止标志
					isSendIpUdp = false;
					//发送新的wifi停止
					isSendWifiUdp = false;

					isSendIpTimeOver = false;
					isSendWifiTimeOver = false;
					//连接成功
					Dispatcher.BeginInvoke(DispatcherPriority.Send, new HaveProductModelDelegate(ChangeConfigWifi));
					wifiTimeOver.Stop();
					countdownTimer.Stop();
				}
			}
		}

		private void ChangeConfigWifi()
		{
			wifiNetWorkWindow.LoadCanvas.Visibility = Visibility.Hidden;
			// The countdown label goes back to 60 so a later run starts from the full count.
			wifiNetWorkWindow.CountText.Content = 60;
			wifiNetWorkWindow.SencondMsgText.Text = FindResource("ConfigurationSuccessful").ToString();
		}

		private void WifiNetWorkButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				hostName = Dns.GetHostName();
				localHostEntry = Dns.GetHostByName(hostName);
				// The last entry in the host's address list is taken as the local IP. An empty
				// list throws here, the catch swallows it, and the window does not open.
				IPAddress localIP = localHostEntry.AddressList[localHostEntry.AddressList.Length - 1];
				hostLocalIp = localIP.ToString();
				wifiNetWorkWindow.LocalIpText.Text = hostLocalIp;
				OpenWifiNetWorkWindow();
			}
			catch (Exception)
			{
			}
		}

		//开启Wifi主窗体
		private void OpenWifiNetWorkWindow()
		{
			try
			{
				// Each opening resets the dialog to step one: the first step is highlighted, Next
				// is disabled, both action buttons are enabled, and the password is masked.
				wifiNetWorkWindow.Owner = this;
				wifiNetWorkWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

				wifiNetWorkWindow.FirstStepBorder.Background = ChangeSignalLamp(LampToColor.LAMP_CLICK_LIGHT);
				wifiNetWorkWindow.SecondStepBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);

				wifiNetWorkWindow.FirstStepCanvas.Visibility = Visibility.Visible;
				wifiNetWorkWindow.SecondStepCanvas.Visibility = Visibility.Hidden;

				wifiNetWorkWindow.NextBorder.IsEnabled = false;
				wifiNetWorkWindow.NextBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
				wifiNetWorkWindow.InitializationBorder.IsEnabled = true;
				wifiNetWorkWindow.InitializationBorder.Background = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);
				wifiNetWorkWindow.DistributionBorder.IsEnabled = true;
				wifiNetWorkWindow.DistributionBorder.Background = ChangeSignalLamp(LampToColor.LAMP_CONTROLLABLE_LIGHT);

				wifiNetWorkWindow.TitleLable.Content = FindResource("WifiConfiguration").ToString();
				wifiNetWorkWindow.FirstTextBlock.Text = FindResource("OperationStep1").ToString();
				wifiNetWorkWindow.SecondTextBlock.Text = FindResource("OperationStep2").ToString();
				wifiNetWorkWindow.FirstRefreshIP.Text = FindResource("refresh").ToString();
				wifiNetWorkWindow.LocalIpLable.Content = FindResource("LocalIp:").ToString();
				wifiNetWorkWindow.FirstMsgText.Text = FindResource("NetworkConfigInfo").ToString();
				wifiNetWorkWindow.InitializationButton.Content = FindResource("localip").ToString();
				wifiNetWorkWindow.WifiNextButton.Content = FindResource("Lower").ToString();
				wifiNetWorkWindow.SencondWifiMsg.Text = FindResource("SencondWifiMsg").ToString();
				wifiNetWorkWindow.WifiNameLable.Content = FindResource("Wifiname").ToString();
				wifiNetWorkWindow.WifiPasswordLable.Content = FindResource("WifiCode").ToString();
				wifiNetWorkWindow.EquipmentCountLable.Content = FindResource("NumberOfDevices").ToString();
				wifiNetWorkWindow.SencondMsgText.Text = FindResource("NetworkDistributionInfo").ToString();
				wifiNetWorkWindow.DistributionButton.Content = FindResource("NetworkDistribution").ToString();
				wifiNetWorkWindow.WifiPasswordBox.Visibility = Visibility.Visible;
				wifiNetWorkWindow.WifiPasswordText.Visibility = Visibility.Hidden;
				//第一步密码按钮样式
				Style style = new Style();
				style = (Style)FindResource("ShowPasswordButton_Style");
				wifiNetWorkWindow.PasswordButton.Style = style;
				wifiNetWorkWindow.LoadCanvas.Visibility = Visibility.Hidden;

				// ShowDialog blocks until the dialog closes, and any exception from showing it is
				// swallowed.
				wifiNetWorkWindow.ShowDialog();
			}
			catch (Exception)
			{
			}
		}

		//发送自己的ip到各个设备中
		private void SendWifiLocalIp()
		{
			try
			{
				// Starts a 60-second countdown and disables the initialise button so this step
				// cannot be started twice.
				countDown60 = 60;
				countdownTimer.Start();
				//锁住扫描本地ip按钮
				wifiNetWorkWindow.InitializationBorder.IsEnabled = false;
				wifiNetWorkWindow.InitializationBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
				//发送旧的ip的标志
				isSendIpUdp = true;
				isSendWifiUdp = false;
				// The four flags mark step one as running. DealReceiveUdp and WifiUnConfigure
				// clear them again.
				isSendIpTimeOver = false;
				isSendWifiTimeOver = false;
				wifiTimeOver.Start();
				wifiNetWorkWindow.LoadCanvas.Visibility = Visibility.Visible;
				wifiNetWorkWindow.FirstMsgText.Text = FindResource("Sendoldip").ToString();
				// A new thread runs SendIpUdpData and is stored in sendWifiThread.
				sendWifiThread = new Thread(SendIpUdpData);
				sendWifiThread.Start();
			}
			catch (Exception)
			{
			}
		}

		//发送新的wifi信息到各个设备中
		private void SendWifiWifiMsg(string wifiNameLittle, string wifiPasswordLittle)
		{
			try
			{
				wifiPassword = wifiPasswordLittle;
				wifiName = wifiNameLittle;
				//需要连接数
				needWifiConnect = int.Parse(wifiNetWorkWindow.EquipmentCountText.Text);
				// An empty name or password shows a prompt and returns before any receive, timer
				// or thread is started.
				if (wifiPassword.Length == 0 || wifiName.Length == 0)
				{
					//请先输入要连接无线名和密码
					OpenInfoWindow(InfoNumber.INFO_AREANOTSELECTED, "PleaseEnterTheSsidAndPWFirst");
					return;
				}
				// The receive loop is posted before sending begins, and the 300 ms sleep blocks
				// the UI thread.
				StartReceiveUdp();
				Thread.Sleep(300);
				//停止发送新ip
				wifiTimeOver.Stop();

				countDown60 = 60;
				countdownTimer.Start();
				//锁住发送自己wifi按钮
				wifiNetWorkWindow.DistributionBorder.IsEnabled = false;
				wifiNetWorkWindow.DistributionBorder.Background = ChangeSignalLamp(LampToColor.LAMP_INOPERABLE_LIGHT);
				//发送新的wifi的标志
				isSendWifiUdp = true;
				isSendIpUdp = false;
				isSendIpTimeOver = false;
				isSendWifiTimeOver = false;
				wifiTimeOver.Start();
				wifiNetWorkWindow.LoadCanvas.Visibility = Visibility.Visible;
				wifiNetWorkWindow.SencondMsgText.Text = FindResource("Sendingnetworkinformation").ToString();
				sendWifiThread = new Thread(SendWifiUdpData);
				sendWifiThread.Start();
			}
			catch (Exception)
			{
				OpenInfoWindow("ErrorTitle", "round_data_not_double");
			}
		}

		/// <summary>
		/// Cancels whichever step is running by clearing all four flags, resetting the shown count
		/// and stopping both timers. It does not touch socketRev or networkWifiIp.
		/// </summary>
		private void WifiUnConfigure()
		{
			try
			{
				//发送旧的ip停止标志
				isSendIpUdp = false;
				//发送新的wifi停止
				isSendWifiUdp = false;
				//第一或者第二步的计数倒计时
				isSendIpTimeOver = false;
				isSendWifiTimeOver = false;
				wifiNetWorkWindow.CountText.Content = 60;

				wifiTimeOver.Stop();
				countdownTimer.Stop();
			}
			catch (Exception)
			{
			}
		}
	}
}
