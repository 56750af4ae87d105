/*
 * Decodes serial replies from the connected device into the main window and drives packet uploads.
 * ChangeLoopUi reads big-endian 16-bit and 32-bit fields at fixed offsets of each polling reply.
 * It updates the text boxes, gauges, lamps and the shared pointsV and pointsA chart lists, and
 * appends one ExcelDataModel row per successful poll. AnalysisByteBoot parses the identification
 * reply and copies the matching model's decimals and limits into the fields that ChangeLoopUi
 * scales by. GetVersionModels reads those model entries from Config.xml. UpFirmEvent and
 * UpLogoEvent send a file in 64-byte packets, one per device reply, and share receivePortTimer,
 * isData and their send counters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Ports;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using BravoNia.Model;
using MessageBox = System.Windows.MessageBox;
using System.Xml.Linq;
using Microsoft.Win32;
using Application = System.Windows.Application;
using InteractiveDataDisplay.WPF;
using System.Windows.Threading;

namespace BravoNia.Window {
	/// <summary>
	/// MainWindow.xaml 的互動邏輯
	/// </summary>
	public partial class MainWindow : System.Windows.Window {
		#region 輔助函數
		/// <summary>
		/// Every field is read by a fixed index up to 78, so a reply shorter than 79 bytes throws
		/// inside the try. The empty catch then leaves the window partly updated, adds no row and
		/// does not advance readCount. Each 16-bit value is built high byte first, e.g. bytes 0x01,
		/// 0x2C give 300.
		/// </summary>
		private void ChangeLoopUi(byte[] receiveByte) {
			try {
				// The row is filled while fields are decoded and is added to excelDataList only
				// near the end, so a failure partway through drops it.
				ExcelDataModel excelData = new ExcelDataModel();
				// 機身溫度
				var tempSymbol = receiveByte[3] << 8 | receiveByte[4];
				var tempC = receiveByte[5] << 8 | receiveByte[6];
				var tempFSymbol = receiveByte[7] << 8 | receiveByte[8];
				var tempF = receiveByte[9] << 8 | receiveByte[10];
				// 高精度版
				var setVoltage = receiveByte[11] << 8 | receiveByte[12];
				var setCurrent = receiveByte[13] << 8 | receiveByte[14];
				var outVoltageValue = receiveByte[15] << 8 | receiveByte[16];
				SystemTempC.Text = GetfixedValue(tempC, 1, 0, 2, GetSymbol(tempSymbol));
				SystemTempF.Text = GetfixedValue(tempF, 1, 0, 3, GetSymbol(tempFSymbol));
				// While isVoltageText is set, the setpoint box and gauge are not touched by the
				// poll.
				if (!isVoltageText) {
					// With isVoltageMove set, the box value is compared with the device setpoint
					// scaled by 10 to the power voltageDecimal. Only a positive difference above
					// half the span triggers the revert. For a 0–30 span the threshold is 15, so
					// box 20 against device 4 gives 16 and reverts. Anything smaller sends the box
					// value and clears the flag.
					if (isVoltageMove) {
						// 取得電壓差
						var differenceVoltage = double.Parse(VoltageSetText.Text) - double.Parse(GetfixedValue(setVoltage,
							System.Math.Pow(10, voltageDecimal), voltageDecimal, 4));
						// 當電壓差大於一半的量程，即對準更大的量程
						if (differenceVoltage > (maxVoltageValue - minVoltageValue) * 0.5) {
							VoltageSetText.Text = GetfixedValue(setVoltage,
								System.Math.Pow(10, voltageDecimal), voltageDecimal, 4);
							// This only ever lowers maxVoltageValue, down to the number in
							// VoltageMaxText.
							if (maxVoltageValue > double.Parse(VoltageMaxText.Text))
								maxVoltageValue = double.Parse(VoltageMaxText.Text);
							VoltmeterAngle.Angle = GetAngleValue(maxVoltageValue, minVoltageValue,
								double.Parse(VoltageSetText.Text));
							OpenInfoWindow(
								"informationMessage",
								"voltageRangeSwitchingTip");
						} else {
							SendVoltageSet();
							isVoltageMove = false;
						}
					} else if (!isVoltageMove) {
						// With no pending move, the box and gauge follow the device setpoint on
						// every poll.
						VoltageSetText.Text = GetfixedValue(setVoltage,
							System.Math.Pow(10, voltageDecimal), voltageDecimal, 4);
						VoltmeterAngle.Angle =
							GetAngleValue(maxVoltageValue, minVoltageValue, double.Parse(VoltageSetText.Text));
					}
				}
				if (!isCurrentText) {
					// Same decision as the voltage branch, with the current span and
					// currentDecimal.
					if (isCurrentMove) {
						// 取得電流差
						var differenceCurrent = double.Parse(CurrentSetText.Text) - double.Parse(GetfixedValue(setCurrent,
							System.Math.Pow(10, currentDecimal), currentDecimal, 4));
						// 當電流差大於一半的量程，即對準更大的量程
						if (differenceCurrent > (maxCurrentValue - minCurrentValue) * 0.5) {
							CurrentSetText.Text = GetfixedValue(setCurrent,
								System.Math.Pow(10, currentDecimal), currentDecimal, 4);
							CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue,
								double.Parse(CurrentSetText.Text));
							OpenInfoWindow(
								"informationMessage",
								"voltageRangeSwitchingTip");
						} else {
							SendCurrentSet();
							isCurrentMove = false;
						}
					} else if (!isCurrentMove) {
						CurrentSetText.Text = GetfixedValue(setCurrent,
							System.Math.Pow(10, currentDecimal), currentDecimal, 4);
						CurrenterAngle.Angle = GetAngleValue(maxCurrentValue, minCurrentValue,
							double.Parse(CurrentSetText.Text));
					}
				}

				// The chart point is parsed back from the displayed text, so it carries the
				// rounded shown value. Its x coordinate is readCount.
				outVoltage.Text = GetfixedValue(outVoltageValue, System.Math.Pow(10, voltageDecimal), voltageDecimal, 4);
				// 電壓曲線圖
				Point voltagePoint = new Point(readCount, double.Parse(outVoltage.Text));
				// The same list instance is assigned to both chart lines. It grows by one point
				// per successful poll.
				pointsV.Add(voltagePoint);
				chartVLine.Points = pointsV;
				chartVLine1.Points = pointsV;
				excelData.ReadNum = readCount;
				excelData.OutVoltage = outVoltage.Text;

				var outCurrentValue = receiveByte[17] << 8 | receiveByte[18]; // 輸出電流Hex
				var outPowerD = Get32Num(receiveByte[19], receiveByte[20],
					receiveByte[21], receiveByte[22]); // 輸出功率
				var inVoltageValue = receiveByte[23] << 8 | receiveByte[24]; // 輸入電壓
				var lockState = receiveByte[25] << 8 | receiveByte[26]; // 鎖定狀態
				var protectState = receiveByte[27] << 8 | receiveByte[28]; // 保護狀態
				var outputMode = receiveByte[29] << 8 | receiveByte[30]; // 恒壓/恒流
				var outputState = receiveByte[31] << 8 | receiveByte[32]; // 輸出開關
				// 頂部LED區域
				if (lockState == 1) { // 鎖定
					lockText.Content = FindResource("lockLongScreenString").ToString(); // 已鎖定
					ButtonLamp.Background = ChangeSignalLamp("Green");
					WifiLockText.Content = FindResource("lockLongScreenString").ToString();
					WifiButtonLamp.Background = ChangeSignalLamp("Green");
				} else {
					lockText.Content = FindResource("unlockLongScreenString").ToString(); // 未鎖定
					ButtonLamp.Background = ChangeSignalLamp("Normal");
					WifiLockText.Content = FindResource("unlockLongScreenString").ToString();
					WifiButtonLamp.Background = ChangeSignalLamp("Normal");
				}
				// 開關機狀態值、按鈕
				if (outputState == 0) {
					isOpen = false;
					// 開機按鈕
					var openButtonStyle = new Style();
					openButtonStyle = (Style)FindResource("openButtonStyle");
					OpenButton.Style = openButtonStyle;
					OpenBorder.Background = ChangeSignalLamp("Normal");
				} else {
					isOpen = true;
					// 關機按鈕
					Style closeButtonStyle = new Style();
					closeButtonStyle = (Style)FindResource("closeButtonStyle");
					OpenButton.Style = closeButtonStyle;
					OpenBorder.Background = ChangeSignalLamp("LightBlue");
				}
				// 輸出電流
				outCurrent.Text = GetfixedValue(outCurrentValue, System.Math.Pow(10, currentDecimal), currentDecimal, 4);
				// 電流曲線圖
				Point currentPoint = new Point(readCount, double.Parse(outCurrent.Text));
				pointsA.Add(currentPoint);
				chartALine.Points = pointsA;
				chartALine1.Points = pointsA;
				excelData.OutCurrent = outCurrent.Text;
				outPower.Text = GetfixedValue(outPowerD, 100, powerDecimal, 4);
				inVoltage.Text = GetfixedValue(inVoltageValue, System.Math.Pow(10, voltageDecimal), voltageDecimal, 4);
				// 當電壓最大限制值，大於輸入電壓即修正
				maxTextVoltageValue = maxVoltageValue0;
				if (double.Parse(inVoltage.Text) - 1.01 > 0) {
					if (maxTextVoltageValue > double.Parse(inVoltage.Text) - 1.01) {
						maxTextVoltageValue = double.Parse(inVoltage.Text) - 1.01;
					} else {
						maxTextVoltageValue = maxVoltageValue0;
					}
				}
				// Mode values other than 0 and 1 leave both lamps as they were.
				if (outputMode == 0) { // 恒壓
					ConstantVoltageLamp.Background = ChangeSignalLamp("Green");
					ConstantCurrentLamp.Background = ChangeSignalLamp("Normal");
				} else if (outputMode == 1) { // 恒流
					ConstantCurrentLamp.Background = ChangeSignalLamp("Green");
					ConstantVoltageLamp.Background = ChangeSignalLamp("Normal");
				}
				// 0, 1 and 2 each select their own lamp pattern; every other value lights the
				// over-temperature lamp.
				if (protectState == 0) { // 無保護
					NormalLamp.Background = ChangeSignalLamp("Green");
					OverVoltageLamp.Background = ChangeSignalLamp("Gray");
					OverCurrentLamp.Background = ChangeSignalLamp("Gray");
					OverTempLamp.Background = ChangeSignalLamp("Gray");
				} else if (protectState == 1) { // 過壓保護
					NormalLamp.Background = ChangeSignalLamp("Normal");
					OverVoltageLamp.Background = ChangeSignalLamp("Red");
					OverCurrentLamp.Background = ChangeSignalLamp("Gray");
					OverTempLamp.Background = ChangeSignalLamp("Gray");
				} else if (protectState == 2) { // 過流保護
					NormalLamp.Background = ChangeSignalLamp("Normal");
					OverVoltageLamp.Background = ChangeSignalLamp("Gray");
					OverCurrentLamp.Background = ChangeSignalLamp("Red");
					OverTempLamp.Background = ChangeSignalLamp("Gray");
				} else { // 過溫保護
					NormalLamp.Background = ChangeSignalLamp("Normal");
					OverVoltageLamp.Background = ChangeSignalLamp("Gray");
					OverCurrentLamp.Background = ChangeSignalLamp("Gray");
					OverTempLamp.Background = ChangeSignalLamp("Red");
				}
				// 電池狀態
				var bSwitch = receiveByte[59] << 8 | receiveByte[60]; // 電池開關
				var bOutVoltage = receiveByte[61] << 8 | receiveByte[62]; // 電池輸出電壓
				var bTempSymbol = receiveByte[63] << 8 | receiveByte[64]; // 運轉溫度符號(℃)
				var bTempC = receiveByte[65] << 8 | receiveByte[66];  // 運轉溫度(℃)
				var bTempFSymbol = receiveByte[67] << 8 | receiveByte[68]; // 運轉溫度符號(℉)
				var bTempF = receiveByte[69] << 8 | receiveByte[70]; // 運轉溫度(℉)
				var outAh = Get32Num(receiveByte[71], receiveByte[72], receiveByte[73], receiveByte[74]); // 輸出Ah
				var outWh = Get32Num(receiveByte[75], receiveByte[76], receiveByte[77], receiveByte[78]); // 輸出Wh
				if (bSwitch == 0) { // 開關有0關1啟
					PatteryState.Text = this.FindResource("stopText").ToString();
					BatteryLamp.Background = ChangeSignalLamp("Normal");
				} else {
					PatteryState.Text = this.FindResource("runningText").ToString();
					BatteryLamp.Background = ChangeSignalLamp("Green");
				}
				BatteryVoltageText.Text = GetfixedValue(bOutVoltage,
					System.Math.Pow(10, voltageDecimal), voltageDecimal, 4);
				// With a negative sign the magnitude is multiplied by -1 and checked against -40.
				// For example, 45 gives -45 and both boxes show Error.
				if (GetSymbol(bTempSymbol) == -1) {
					var signedTempC = bTempC * GetSymbol(bTempSymbol);
					if (signedTempC < -40) {
						BatteryTempC.Text = "Error";
						BatteryTempF.Text = "Error";
					}
				} else {
					BatteryTempC.Text = GetfixedValue(bTempC, 1, 0, 2, GetSymbol(bTempSymbol)); // .0為小數位
					BatteryTempF.Text = GetfixedValue(bTempF, 1, 0, 3, GetSymbol(bTempFSymbol));
				}
				// Both 32-bit counters are scaled by 1000 and shown with three decimals.
				BatteryAhText.Text = GetfixedValue(outAh, 1000, 3, 6);
				BatteryWhText.Text = GetfixedValue(outWh, 1000, 3, 6);
				excelData.OutAh = BatteryAhText.Text;
				excelData.OutWh = BatteryWhText.Text;
				// The time uses the local clock, without a date.
				excelData.ReadTime = DateTime.Now.ToString("HH:mm:ss");
				excelDataList.Add(excelData);
				// readCount advances only after every step above has succeeded, so the next chart
				// points and row use the following index.
				readCount++;
				// 測試使用
				if (testType == 1 || testType == 3) {
					testReadCount++;
					int time = TestCountTime();
					if (testReadCount >= int.Parse(testDataList[nextNum - 1].Delayed)) {
						SendNextTestByte();
					}
				} else if (scanType == 1 || scanType == 2) {
					// 搜尋機台
					scanCount++;
					// In scan types 1 and 2, ScanNext runs once scanCount reaches scanInterval.
					if (scanCount >= scanInterval) {
						ScanNext();
					}
				}
			} catch (System.Exception) {
			}
		}

		// 初始化
		private void AnalysisByteBoot(byte[] receiveByte) {
			try {
				// Only 10- and 13-byte replies are handled; any other length is ignored. Only the
				// 13-byte form carries a firmware version.
				if (receiveByte.Length == 13 ||receiveByte.Length == 10) { // 13版本韌體
					// The model number is byte 8 shifted above byte 7, e.g. 0x17, 0x70 gives 6000.
					uint tempModelNumber = receiveByte[8];
					tempModelNumber = tempModelNumber << 8;
					if (receiveByte.Length == 13) {
						uint finSoftVersionNum = receiveByte[12];
						finSoftVersionNum = finSoftVersionNum << 8;
						// The version is bytes 12 and 11 over 100, e.g. 0x00, 0x7B gives 1.23,
						// shown as V1.23. Raw values of 9900 and above show N/A.
						var version = (double)(finSoftVersionNum | receiveByte[11]) / 100;
						if (version >= 99) {
							firmVersionNum = "N/A";
						} else {
							firmVersionNum = "V" + version.ToString("0.00").Replace(".", ".");
						}
					} else {
						firmVersionNum = "N/A";
					}
					productModelNumber = (tempModelNumber | receiveByte[7]).ToString(); // 型號碼
					// The serial bytes are passed to Get32Num in reverse order, 6 down to 3. The
					// result is padded to eight digits.
					serialNumber = Get32Num(receiveByte[6],
						receiveByte[5],
						receiveByte[4],
						receiveByte[3]).ToString().PadLeft(8, '0'); // 使產品序號為x位為8的值顯示，不足者前方補上零，舉例：00001000
					// The match is an exact string compare, so Config.xml must hold the plain
					// decimal form, e.g. "6000" and not "06000".
					currentProductModel = productModelLists.Find(productModel => {
						return productModel.modelNumber == productModelNumber;
					});
					// For an unknown model, the session is closed through OnlineCloseConfig and a
					// tip is shown.
					if (currentProductModel == null) {
						OnlineCloseConfig();
						OpenInfoWindow(
							"informationMessage",
							"tipContentMessage");
					} else {
						currentDecimal = currentProductModel.currentDecimal;
						voltageDecimal = currentProductModel.voltageDecimal;
						powerDecimal = currentProductModel.powerDecimal;
						maxCurrentValue0 = maxCurrentValue = currentProductModel.maxCurrentValue;
						maxVoltageValue0 = maxVoltageValue = currentProductModel.maxVoltageValue;
						minCurrentValue = currentProductModel.minCurrentValue;
						minVoltageValue = currentProductModel.minVoltageValue;
						HaveProductModelEvent();
						AllCanvas.IsEnabled = true;
						BasicCanvas.IsEnabled = false;
						OutMsgCanvas.IsEnabled = false;
						SeniorButton.IsEnabled = false;
						BasicButton.IsEnabled = false;
						SeniorCanvas.IsEnabled = false;
						SetProductInfo(firmVersionNum);
					}
				}
			} catch (System.Exception) {
			}
		}

		// 讀取資料
		private byte[] ReadSerialReceive() {
			// When nothing is buffered or the read throws, callers receive 64 zero bytes rather
			// than an empty array.
			var readReceive = new byte[64];
			try {
				if (serial.BytesToRead == 0) {
					return readReceive;
				}
				// After the 10 ms wait, whatever has arrived is read at once. A reply that arrives
				// more slowly can therefore come back split across calls.
				Thread.Sleep(TimeSpan.FromMilliseconds(10)); //等0.01秒  等待所有資料到達緩衝區  //傳一次buffer最大 64 byte
				var len = serial.BytesToRead;             //緩衝區可用資料
				var receive = new byte[len];     
				serial.Read(receive, 0, len);             //讀取資料
				return receive;
			} catch (System.Exception) {
			}
			return readReceive;
		}

		// 更新韌體
		private void UpFirmEvent(byte[] receiveByte) {
			try {
				// The receive timer is stopped while each reply is handled. It is restarted by the
				// send in the branches that send, or by the catch, so a failure ends in the timeout.
				receivePortTimer.Stop(); // 關閉接收計時
				var result = ByteToStr(receiveByte);
				// The first packet goes out only when the device answers "11" and nothing has been
				// sent yet. Each later "44" sends the next packet. A 200-byte file goes out as
				// four packets, at offsets 0, 64, 128 and 192.
				if (result == "11" && firmUpSendCount == 0) {
					receivePortTimer.Interval = TimeSpan.FromSeconds(1); // 恢復接收計時
					PatternInfo(FindResource("statusText").ToString() + FindResource("firmwareText").ToString() +
						"\r\n" + FindResource("sendPackageText").ToString() + " : 1");
					var sendByte = new byte[64];
					// Each packet copies 64 bytes from the file buffer at the current offset. The
					// buffer is a zero-filled 1 MB array, so a last partial packet is padded with
					// zeros.
					Buffer.BlockCopy(firmUpFileByte, firmUpSendCount, sendByte, 0, 64);
					firmUpSendCount += 64;
					var tempPercentage = (double)64 / firmUpByteCount * 100;
					UpProgressBar(tempPercentage, "FIRM");
					SendPortData(sendByte, true, false);
				} else if (result == "44" && firmUpSendCount < firmUpByteCount) {
					receivePortTimer.Interval = TimeSpan.FromSeconds(1); // 恢復接收計時
					isData = true;
					Thread.Sleep(TimeSpan.FromMilliseconds(1));
					var sendByte = new byte[64];
					Buffer.BlockCopy(firmUpFileByte, firmUpSendCount, sendByte, 0, 64);
					// Progress is computed before the counter advances. The check below runs after
					// it, so 100 is shown once the offset passes the total minus 64.
					var tempPercentage = (double)firmUpSendCount / firmUpByteCount * 100;
					UpProgressBar(tempPercentage, "FIRM");
					SendPortData(sendByte, true, false);
					firmUpSendCount += 64;
					if (firmUpSendCount >= firmUpByteCount - 64) {
						UpProgressBar(100, "FIRM");
					}
				} else if (firmUpSendCount >= firmUpByteCount) {
					isData = false;
					isStartFirmUp = false;
					UpProgressBar(100, "FIRM");
					LockFirmUpWindown(true);
					Thread.Sleep(3000);
					OnlineCloseConfig();
				}
			} catch (System.Exception) {
				receivePortTimer.Start();
			}
		}

		// 更新Logo
		private void UpLogoEvent(byte[] receiveByte) {
			try {
				// A missing logo file returns before the timer is stopped, so the timer keeps its
				// current state.
				if (!File.Exists(logoUpFileName)) {
					OpenInfoWindow(
						"hintText",
						"tipLogoPathMessage");
					return;
				}
				receivePortTimer.Stop(); // 關閉接收計時
				var result = ByteToStr(receiveByte);
				// The logo transfer starts on "23". Each copy is limited to the bytes that remain,
				// so a 150-byte logo sends 64, 64 and 22 bytes, and the rest of the last packet
				// stays zero.
				if (result == "23" && logoUpSendCount == 0) {
					receivePortTimer.Interval = TimeSpan.FromSeconds(1); // 恢復接收計時
					PatternInfo(FindResource("statusText").ToString() + FindResource("logText").ToString() +
						"\r\n" + FindResource("sendPackageText").ToString() + " : 1");
					var sendByte = new byte[64];
					Buffer.BlockCopy(logoUpFileByte, logoUpSendCount, sendByte, 0, System.Math.Min(64, logoUpByteCount - logoUpSendCount));
					logoUpSendCount += 64;
					var tempPercentage = (double)64 / logoUpByteCount * 100;
					UpProgressBar(tempPercentage, "LOGO");
					SendPortData(sendByte, true, false);
				} else if (result == "44" && logoUpSendCount < logoUpByteCount) {
					receivePortTimer.Interval = TimeSpan.FromSeconds(1); // 恢復接收計時
					isData = true;
					Thread.Sleep(TimeSpan.FromMilliseconds(1));
					var sendByte = new byte[64];
					Buffer.BlockCopy(logoUpFileByte, logoUpSendCount, sendByte, 0, System.Math.Min(64, logoUpByteCount - logoUpSendCount));
					var tempPercentage = (double)logoUpSendCount / logoUpByteCount * 100;
					UpProgressBar(tempPercentage, "LOGO");
					SendPortData(sendByte, true, false);
					// Unlike the firmware path, this check runs before the counter advances. For
					// the 150-byte example it already shows 100 while sending the packet at offset
					// 128.
					if (logoUpSendCount >= logoUpByteCount - 64) {
						UpProgressBar(100, "LOGO");
					}
					logoUpSendCount += 64;
				} else if (logoUpSendCount >= logoUpByteCount) {
					isData = false;
					isStartLogoUp = false;
					UpProgressBar(100, "LOGO");
					LockLogoUpWindow(true);
					Thread.Sleep(3000);
					OnlineCloseConfig();
				}
			} catch (System.Exception) {
				receivePortTimer.Start();
			}
		}
		// 更新機種可切換的型號
		private List<ProductModel> GetVersionModels() {
			List<ProductModel> productModelLists = new List<ProductModel>();
			XElement cfg = XElement.Load(operationPath + @"\Joy-ITPowerSupply\Config.xml");
			var productLists = cfg.Elements("ProductModel").Select(productElement => productElement);
			foreach (XElement elm in productLists) {
				var productModel = new ProductModel();
				productModel.displayValue = elm.Attribute("displayValue").Value;
				productModel.name = elm.Element("name").Value;
				productModel.modelNumber = elm.Element("modelNumber").Value;
				productModel.model = elm.Element("model").Value;
				productModel.currentDecimal = int.Parse(elm.Element("currentDecimal").Value);
				productModel.voltageDecimal = int.Parse(elm.Element("voltageDecimal").Value);
				productModel.powerDecimal = int.Parse(elm.Element("powerDecimal").Value);
				// Maximum values are stored in register units and divided by ten to the power of the
				// model's own decimals. Minimum values are used as stored.
				productModel.maxCurrentValue =
					double.Parse(elm.Element("maxCurrentValue").Value) / System.Math.Pow(10, productModel.currentDecimal);
				productModel.maxVoltageValue =
					double.Parse(elm.Element("maxVoltageValue").Value) / System.Math.Pow(10, productModel.voltageDecimal);
				productModel.minCurrentValue = double.Parse(elm.Element("minCurrentValue").Value);
				productModel.minVoltageValue = double.Parse(elm.Element("minVoltageValue").Value);
				productModelLists.Add(productModel);
			}
			return productModelLists;
		}
		#endregion
	}
}
