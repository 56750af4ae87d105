/*
 * Runs the multi-device table page of the main window. It builds and clears the rows of controls
 * and keeps each row's read flag, set flag and remark in multipleShowModelList; the handlers find
 * a row from the number in a control's name. It highlights the current row and scrolls to it, and
 * it keeps the sliders and companion scroll viewers in step with the main viewer. Its buttons turn
 * the set-value boxes into 8-byte write commands, store the commands and the target addresses in
 * shared fields, and pass a code per action to SetStartConfig. Most methods drop any exception
 * they hit.
 */
using BravoNia.Extension;
using BravoNia.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BravoNia.Window
{
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Updates the status label that StatusLabelFilter.Matches finds for indexInt, and moves the row highlight
		/// only when isRool is set. If no label matches, the status update is skipped.
		/// </summary>
		private void ChangeTableStatus(int indexInt, string statusStr, System.Windows.Media.Brush StatusStrColor, string strColor, bool isRool)
		{
			// StatusLabelFilter carries indexInt into Matches, which serves as the Where
			// predicate; only the first matching label gets the new colour and text.
			StatusLabelFilter statusLabelFilter = new StatusLabelFilter();
			statusLabelFilter.indexInt = indexInt;
			checked
			{
				try
				{
					System.Windows.Controls.Label LabelResult = multipleShowLableList.Where(statusLabelFilter.Matches).FirstOrDefault();
					if (LabelResult != null)
					{
						LabelResult.Foreground = StatusStrColor;
						LabelResult.Content = statusStr;
					}
					// The roll sits outside the null check, so it runs even when no label matched.
					// An exception from the lookup or the roll is dropped by the empty catch.
					if (isRool)
					{
						RollingUpdate(statusLabelFilter.indexInt, strColor);
					}
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Both panels lose all their children, and the four control lists are replaced with new
		/// empty lists. ChangeTableStatus and ChangeRollingUpdate then match nothing until rows are
		/// added again.
		/// </summary>
		private void DelectTableData()
		{
			checked
			{
				try
				{
					MultipleDataGrid.Children.Clear();
					MultScrolCanvas.Children.Clear();
					multipleShowLableList = new List<System.Windows.Controls.Label>();
					multipleShowCheckBoxList = new List<System.Windows.Controls.CheckBox>();
					multipleShowTextBoxList = new List<System.Windows.Controls.TextBox>();
					multipleShowLampList = new List<System.Windows.Controls.Label>();
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Builds a header of 14 styled labels, all in row 0, with label i in grid column i; their
		/// widths add up to 1142.
		/// </summary>
		private void DelectTableDataOld()
		{
			checked
			{
				try
				{
					MultipleDataGrid.Children.Clear();
					for (int i = 0; i < 14; i++)
					{
						System.Windows.Controls.Label Label0 = new System.Windows.Controls.Label();
						Style SettingStyle = new Style();
						// FindResource throws when the key is missing. The catch then ends the
						// loop, so only the labels added before the failure stay in the grid.
						SettingStyle = (Style)this.FindResource(true.ToString());
						Label0.Style = SettingStyle;
						// The cases differ only in width and content; some content is a plain
						// string and some is a resource lookup.
						switch (i)
						{
							case 0:
								{
									Label0.Width = 32.0;
									Label0.Content = false.ToString();
									break;
								}
							case 1:
								{
									Label0.Width = 60.0;
									Label0.Content = this.FindResource(false.ToString());
									break;
								}
							case 2:
								{
									Label0.Width = 60.0;
									Label0.Content = this.FindResource(true.ToString());
									break;
								}
							case 3:
								{
									Label0.Width = 90.0;
									Label0.Content = this.FindResource(true.ToString());
									break;
								}
							case 4:
								{
									Label0.Width = 80.0;
									Label0.Content = this.FindResource(false.ToString());
									break;
								}
							case 5:
								{
									Label0.Width = 70.0;
									Label0.Content = true.ToString();
									break;
								}
							case 6:
								{
									Label0.Width = 70.0;
									Label0.Content = false.ToString();
									break;
								}
							case 7:
								{
									Label0.Width = 90.0;
									Label0.Content = this.FindResource(false.ToString());
									break;
								}
							case 8:
								{
									Label0.Width = 105.0;
									Label0.Content = this.FindResource(false.ToString());
									break;
								}
							case 9:
								{
									Label0.Width = 105.0;
									Label0.Content = this.FindResource(true.ToString());
									break;
								}
							case 10:
								{
									Label0.Width = 110.0;
									Label0.Content = this.FindResource(false.ToString());
									break;
								}
							case 11:
								{
									Label0.Width = 70.0;
									Label0.Content = this.FindResource(true.ToString());
									break;
								}
							case 12:
								{
									Label0.Width = 100.0;
									Label0.Content = this.FindResource(true.ToString());
									break;
								}
							case 13:
								{
									Label0.Width = 100.0;
									Label0.Content = this.FindResource(false.ToString());
									break;
								}
						}
						MultipleDataGrid.Children.Add(Label0);
						Grid.SetColumn(Label0, i);
						Grid.SetRow(Label0, 0);
					}
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Moves the highlight to row gridNum. The previous row (lastHighlightedRow) is reset to the default
		/// background first, then the new row is painted. Controls belong to a row when their name
		/// is 7 characters long and characters 5-6 parse to gridNum.
		/// </summary>
		private void ChangeRollingUpdate(int gridNum, string statusStrColor = "#FF1BA1E2")
		{
			checked
			{
				try
				{
					// Auto-scroll runs only while isRoll is true. The slider mouse handlers clear
					// it while the slider is held, so a drag is not pulled back.
					if (isRoll)
					{
						// Rows from 5 on scroll so that the target sits five rows below the top,
						// at 30 per row: gridNum 8 gives offset (8 - 5) * 30 = 90. Rows 0 to 4
						// keep the view at 0. The offset is compared first, so no scroll call is
						// made when the view is already there.
						if (gridNum >= 5)
						{
							if (MultScrollViewer.VerticalOffset != (double)((gridNum - 5) * 30))
							{
								MultScrollViewer.ScrollToVerticalOffset((double)((gridNum - 5) * 30));
							}
						}
						else if (MultScrollViewer.VerticalOffset != 0.0)
						{
							MultScrollViewer.ScrollToVerticalOffset(0.0);
						}
					}
					// lastHighlightedRow of 0 means nothing has been highlighted yet, so no row is cleared on
					// the first call.
					if (lastHighlightedRow > 0)
					{
						// For example, a name such as "xxxxx07" has length 7, Substring(5, 2)
						// gives "07" and ToInt gives 7. Names of any other length are skipped
						// before Substring, so they can't throw.
						List<System.Windows.Controls.Label> lastList = (from x in multipleShowLableList
																		where x.Name.Length == 7 && x.Name.Substring(5, 2).ToInt() == lastHighlightedRow
																		select x).ToList();
						List<System.Windows.Controls.CheckBox> LastCheckList = (from x in multipleShowCheckBoxList
																				where x.Name.Length == 7 && x.Name.Substring(5, 2).ToInt() == lastHighlightedRow
																				select x).ToList();
						List<System.Windows.Controls.TextBox> LastTextList = (from x in multipleShowTextBoxList
																			  where x.Name.Length == 7 && x.Name.Substring(5, 2).ToInt() == lastHighlightedRow
																			  select x).ToList();
						foreach (System.Windows.Controls.Label last in lastList)
						{
							last.Background = ChangeSignalLamp(null);
						}
						foreach (System.Windows.Controls.CheckBox LastCheck in LastCheckList)
						{
							LastCheck.Background = ChangeSignalLamp(null);
						}
						foreach (System.Windows.Controls.TextBox LastText in LastTextList)
						{
							LastText.Background = ChangeSignalLamp(null);
						}
					}
					// lastHighlightedRow has to be updated before the new row is painted, so the next call
					// clears this row.
					lastHighlightedRow = gridNum;
					// The new row is found with the same name filter, and every label, check box
					// and text box in it gets the brush from ChangeSignalLamp(statusStrColor).
					List<System.Windows.Controls.Label> rowLabelList = (from x in multipleShowLableList
																where x.Name.Length == 7 && x.Name.Substring(5, 2).ToInt() == gridNum
																select x).ToList();
					List<System.Windows.Controls.CheckBox> rowCheckList = (from x in multipleShowCheckBoxList
																	where x.Name.Length == 7 && x.Name.Substring(5, 2).ToInt() == gridNum
																	select x).ToList();
					List<System.Windows.Controls.TextBox> rowTextList = (from x in multipleShowTextBoxList
																   where x.Name.Length == 7 && x.Name.Substring(5, 2).ToInt() == gridNum
																   select x).ToList();
					foreach (System.Windows.Controls.Label rowLabel in rowLabelList)
					{
						rowLabel.Background = ChangeSignalLamp(statusStrColor);
					}
					foreach (System.Windows.Controls.CheckBox rowCheck in rowCheckList)
					{
						rowCheck.Background = ChangeSignalLamp(statusStrColor);
					}
					foreach (System.Windows.Controls.TextBox rowText in rowTextList)
					{
						rowText.Background = ChangeSignalLamp(statusStrColor);
					}
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// The number in the check box name minus one indexes multipleShowModelList. A result below
		/// 0 returns early, and an index past the end throws and is dropped by the catch, which
		/// leaves the model unchanged.
		/// </summary>
		private void MultipleRead_Checked(object sender, RoutedEventArgs e)
		{
			int index;
			checked
			{
				try
				{
					System.Windows.Controls.CheckBox Checkbox0 = sender as System.Windows.Controls.CheckBox;
					index = GetNumberInt(Checkbox0.Name) - 1;
					if (index < 0)
					{
						return;
					}
					multipleShowModelList[index].isRead = true;
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Same index rule as MultipleRead_Checked; this one clears isRead.
		/// </summary>
		private void MultipleRead_UnChecked(object sender, RoutedEventArgs e)
		{
			int index;
			checked
			{
				try
				{
					System.Windows.Controls.CheckBox Checkbox0 = sender as System.Windows.Controls.CheckBox;
					index = GetNumberInt(Checkbox0.Name) - 1;
					if (index < 0)
					{
						return;
					}
					multipleShowModelList[index].isRead = false;
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// The isSet flags feed GetSetAddressCheckIntList, which picks the targets of the voltage,
		/// current, open and close commands.
		/// </summary>
		private void MultipleSet_Checked(object sender, RoutedEventArgs e)
		{
			int index;
			checked
			{
				try
				{
					System.Windows.Controls.CheckBox Checkbox1 = sender as System.Windows.Controls.CheckBox;
					index = GetNumberInt(Checkbox1.Name) - 1;
					if (index < 0)
					{
						return;
					}
					multipleShowModelList[index].isSet = true;
				}
				catch
				{
				}
			}
		}
		private void MultipleSet_UnChecked(object sender, RoutedEventArgs e)
		{
			int index;
			checked
			{
				try
				{
					System.Windows.Controls.CheckBox Checkbox1 = sender as System.Windows.Controls.CheckBox;
					index = GetNumberInt(Checkbox1.Name) - 1;
					if (index < 0)
					{
						return;
					}
					multipleShowModelList[index].isSet = false;
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// The remark is copied into RemarksString only when focus leaves the box, so typing alone
		/// does not change the model.
		/// </summary>
		private void MultiDataRemarkText_LostFocus(object sender, RoutedEventArgs e)
		{
			int index;
			checked
			{
				try
				{
					System.Windows.Controls.TextBox Textbox11 = sender as System.Windows.Controls.TextBox;
					index = GetNumberInt(Textbox11.Name) - 1;
					if (index < 0)
					{
						return;
					}
					multipleShowModelList[index].RemarksString = Textbox11.Text;
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// GetJudgeValue rewrites the text against the voltage limits and voltageDecimal. If it
		/// throws, the text stays as typed and an info window opens instead.
		/// </summary>
		private void MultipleSetVoltageText_LostFocus(object sender, RoutedEventArgs e)
		{
			try
			{
				MultipleSetVoltageText.Text = GetJudgeValue(MultipleSetVoltageText.Text, maxVoltageValue0, minVoltageValue0, voltageDecimal, 4);
			}
			catch
			{
				OpenInfoWindow(false.ToString(), false.ToString());
			}
		}
		/// <summary>
		/// The sixth argument of ProcessingDataValue sets the step direction: 1 here and -1 in the
		/// Reduce handler. The caret position is read first so that it can be restored after the
		/// text is replaced.
		/// </summary>
		private void MultipleSetVoltageTextAdd_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				int OldLenght = checked(MultipleSetVoltageText.Text.Length);
				int CursorIndex = MultipleSetVoltageText.SelectionStart;
				string MeasureStringStr = ProcessingDataValue(MultipleSetVoltageText.Text, CursorIndex, voltageDecimal, maxVoltageValue0, minVoltageValue0, 1, 4);
				MultipleSetVoltageText.Text = MeasureStringStr;
				// When the rewritten text has a different length, the caret moves one place right
				// to make up for the changed character count; otherwise it goes back to
				// CursorIndex.
				if (OldLenght != checked(MultipleSetVoltageText.Text.Length))
				{
					MultipleSetVoltageText.SelectionStart = checked(CursorIndex + 1);
				}
				else
				{
					MultipleSetVoltageText.SelectionStart = CursorIndex;
				}
			}
			catch (Exception)
			{
			}
		}
		private void MultipleSetVoltageTextReduce_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				int OldLenght = MultipleSetVoltageText.Text.Length;
				int CursorIndex = MultipleSetVoltageText.SelectionStart;
				string MeasureStringStr = ProcessingDataValue(MultipleSetVoltageText.Text, CursorIndex, voltageDecimal, maxVoltageValue0, minVoltageValue0, -1, 4);
				MultipleSetVoltageText.Text = MeasureStringStr;
				checked
				{
					// A length change moves the caret one place left. With CursorIndex 0 this
					// gives -1, and setting a negative SelectionStart throws, which the catch
					// drops.
					if (OldLenght != MultipleSetVoltageText.Text.Length)
					{
						MultipleSetVoltageText.SelectionStart = CursorIndex - 1;
					}
					else
					{
						MultipleSetVoltageText.SelectionStart = CursorIndex;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Same rule as the voltage box, using the current limits and currentDecimal.
		/// </summary>
		private void MultipleSetCurrentText_LostFocus(object sender, RoutedEventArgs e)
		{
			try
			{
				MultipleSetCurrentText.Text = GetJudgeValue(MultipleSetCurrentText.Text, maxCurrentValue0, minCurrentValue0, currentDecimal, 4);
			}
			catch
			{
				OpenInfoWindow(false.ToString(), false.ToString());
			}
		}
		/// <summary>
		/// Mirrors the voltage Add handler, using the current limits and currentDecimal.
		/// </summary>
		private void MultipleSetCurrentTextAdd_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				int OldLenght = checked(MultipleSetCurrentText.Text.Length);
				int CursorIndex = MultipleSetCurrentText.SelectionStart;
				string MeasureStringStr = ProcessingDataValue(MultipleSetCurrentText.Text, CursorIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, 1, 4);
				MultipleSetCurrentText.Text = MeasureStringStr;
				if (OldLenght != checked(MultipleSetCurrentText.Text.Length))
				{
					MultipleSetCurrentText.SelectionStart = checked(CursorIndex + 1);
				}
				else
				{
					MultipleSetCurrentText.SelectionStart = CursorIndex;
				}
			}
			catch (Exception)
			{
			}
		}
		private void MultipleSetCurrentTextReduce_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				int OldLenght = MultipleSetCurrentText.Text.Length;
				int CursorIndex = MultipleSetCurrentText.SelectionStart;
				string MeasureStringStr = ProcessingDataValue(MultipleSetCurrentText.Text, CursorIndex, currentDecimal, maxCurrentValue0, minCurrentValue0, -1, 4);
				MultipleSetCurrentText.Text = MeasureStringStr;
				checked
				{
					if (OldLenght != MultipleSetCurrentText.Text.Length)
					{
						MultipleSetCurrentText.SelectionStart = CursorIndex - 1;
					}
					else
					{
						MultipleSetCurrentText.SelectionStart = CursorIndex;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Enter moves focus to MultiVsetText0; any other key is left alone.
		/// </summary>
		private void TextBox0_Down(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				try
				{
					MultiVsetText0.Focus();
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Enter moves focus to MultipleSetVoltageText; any other key is left alone.
		/// </summary>
		private void TextBox1_Down(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				try
				{
					MultipleSetVoltageText.Focus();
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// A search starts only while offline and with a non-empty port name, by calling
		/// SetStartConfig(0). Either refusal opens an info window.
		/// </summary>
		private void SearchButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isMultipleOnline)
				{
					portName = MultiplePortComBox.Text;
					if (portName.Length > 0)
					{
						SetStartConfig(0);
					}
					else
					{
						OpenInfoWindow(false.ToString(), false.ToString());
					}
				}
				else
				{
					OpenInfoWindow(false.ToString(), false.ToString());
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Toggles the online state. Offline, it checks the port and the rows and goes online;
		/// online, it clears isMultipleOnline and calls SetOverConfig(1).
		/// </summary>
		private void MultipleOnlineButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isMultipleOnline)
				{
					portName = MultiplePortComBox.Text;
					if (portName.Length > 0)
					{
						List<MultiplePortModel> ReadAddressCheckList = GetReadAddressCheckList();
						checked
						{
							// From 1 to 32 rows ticked for reading are accepted. With 33 or more,
							// or with none, an info window opens and the page stays offline.
							if (ReadAddressCheckList.Count > 32)
							{
								OpenInfoWindow(false.ToString(), false.ToString());
							}
							else
							{
								if (ReadAddressCheckList.Count == 0)
								{
									OpenInfoWindow(false.ToString(), false.ToString());
								}
								else if (ReadAddressCheckList.Count > 0)
								{
									// delayTimer is stopped first, and both flags are set before
									// SetStartConfig(1), so whatever it starts already sees
									// isMultipleOnline and isFirstSendLoop as true.
									delayTimer.Stop();
									JudgeMostModel(ReadAddressCheckList);
									ChangePageAccuracy(productModelName);
									isMultipleOnline = true;
									isFirstSendLoop = true;
									SetStartConfig(1);
								}
							}
						}
					}
					else
					{
						OpenInfoWindow(false.ToString(), false.ToString());
					}
				}
				else
				{
					isMultipleOnline = false;
					SetOverConfig(1);
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Returns the models ticked for reading in list order; an empty model list gives an empty
		/// result.
		/// </summary>
		private List<MultiplePortModel> GetReadAddressCheckList()
		{
			List<MultiplePortModel> list = new List<MultiplePortModel>();
			checked
			{
				for (int i = 0; i < multipleShowModelList.Count; i++)
				{
					MultiplePortModel multiplePortModel = multipleShowModelList[i];
					if (multiplePortModel.isRead)
					{
						list.Add(multiplePortModel);
					}
				}
				return list;
			}
		}
		/// <summary>
		/// Addresses go through int.Parse, so a non-numeric SlaveAddress throws out of this method,
		/// which has no catch of its own.
		/// </summary>
		private List<int> GetReadAddressCheckIntList()
		{
			List<int> list = new List<int>();
			checked
			{
				for (int i = 0; i < multipleShowModelList.Count; i++)
				{
					MultiplePortModel multiplePortModel = multipleShowModelList[i];
					if (multiplePortModel.isRead)
					{
						list.Add(int.Parse(multiplePortModel.SlaveAddress));
					}
				}
				return list;
			}
		}
		private List<MultiplePortModel> GetSetAddressCheckList()
		{
			List<MultiplePortModel> list = new List<MultiplePortModel>();
			checked
			{
				for (int i = 0; i < multipleShowModelList.Count; i++)
				{
					MultiplePortModel multiplePortModel = multipleShowModelList[i];
					if (multiplePortModel.isSet)
					{
						list.Add(multiplePortModel);
					}
				}
				return list;
			}
		}
		/// <summary>
		/// Same rule as GetReadAddressCheckIntList, applied to isSet rows. The four command buttons
		/// that call it catch and drop a parse failure.
		/// </summary>
		private List<int> GetSetAddressCheckIntList()
		{
			List<int> list = new List<int>();
			checked
			{
				for (int i = 0; i < multipleShowModelList.Count; i++)
				{
					MultiplePortModel multiplePortModel = multipleShowModelList[i];
					if (multiplePortModel.isSet)
					{
						list.Add(int.Parse(multiplePortModel.SlaveAddress));
					}
				}
				return list;
			}
		}
		/// <summary>
		/// A command needs an open serial port and the online state, and it targets only the rows
		/// ticked for setting.
		/// </summary>
		private void MultipleSetVoltageButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (serial.IsOpen && isMultipleOnline)
				{
					sendMultipleIntList = GetSetAddressCheckIntList();
					if (sendMultipleIntList.Count > 0)
					{
						// Bytes 2 and 3 hold register 8 with the high byte first, and bytes 4 and
						// 5 receive the value below. Bytes 0, 6 and 7 stay zero here.
						byte[] cmd = new byte[]
						{
							0,
							6,
							0,
							8,
							0,
							0,
							0,
							0
						};
						// Example: with decimalSeparator ".", the text "12.34" becomes "1234",
						// which parses to 1234 = 0x04D2.
						byte[] inputValue = BitConverter.GetBytes((short)(double.Parse(MultipleSetVoltageText.Text.Replace(decimalSeparator, ""))));
						// GetBytes on a short returns 2 bytes. On a little-endian machine the low
						// byte comes first, so the swap gives cmd[4] = 0x04 and cmd[5] = 0xD2,
						// high byte first.
						if (inputValue.Length == 2)
						{
							cmd[4] = inputValue[1];
							cmd[5] = inputValue[0];
						}
						// The address list and the command stay in sendMultipleIntList and
						// sendMultipleByte when SetStartConfig(3) is called.
						sendMultipleByte = cmd;
						SetStartConfig(3);
					}
					else
					{
						OpenInfoWindow(false.ToString(), false.ToString());
					}
				}
				else
				{
					OpenInfoWindow(false.ToString(), false.ToString());
				}
			}
			catch (Exception)
			{
			}
		}
		private void MultipleSetCurrentButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (serial.IsOpen && isMultipleOnline)
				{
					sendMultipleIntList = GetSetAddressCheckIntList();
					if (sendMultipleIntList.Count > 0)
					{
						byte[] cmd = new byte[]
						{
							0,
							6,
							0,
							9,
							0,
							0,
							0,
							0
						};
						// The same encoding as the voltage command, aimed at register 9. The text
						// loses every occurrence of decimalSeparator before parsing, and the double is then
						// truncated to short, so anything past 32767 wraps around instead of
						// throwing an error.
						byte[] inputValue = BitConverter.GetBytes((short)(double.Parse(MultipleSetCurrentText.Text.Replace(decimalSeparator, ""))));
						if (inputValue.Length == 2)
						{
							cmd[4] = inputValue[1];
							cmd[5] = inputValue[0];
						}
						sendMultipleByte = cmd;
						SetStartConfig(4);
					}
					else
					{
						OpenInfoWindow(false.ToString(), false.ToString());
					}
				}
				else
				{
					OpenInfoWindow(false.ToString(), false.ToString());
				}
			}
			catch (Exception)
			{
			}
		}
		private void MultipleOpenButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (serial.IsOpen && isMultipleOnline)
				{
					sendMultipleIntList = GetSetAddressCheckIntList();
					if (sendMultipleIntList.Count > 0)
					{
						// Register 18 with the value 1 in bytes 4 and 5. The close button sends
						// the same register with 0 and passes code 6 instead of 2.
						byte[] cmd = new byte[]
						{
							0,
							6,
							0,
							18,
							0,
							1,
							0,
							0
						};
						sendMultipleByte = cmd;
						SetStartConfig(2);
					}
					else
					{
						OpenInfoWindow(false.ToString(), false.ToString());
					}
				}
				else
				{
					OpenInfoWindow(false.ToString(), false.ToString());
				}
			}
			catch (Exception)
			{
			}
		}
		private void MultipleCloseButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (serial.IsOpen && isMultipleOnline)
				{
					sendMultipleIntList = GetSetAddressCheckIntList();
					if (sendMultipleIntList.Count > 0)
					{
						byte[] cmd = new byte[]
						{
							0,
							6,
							0,
							18,
							0,
							0,
							0,
							0
						};
						sendMultipleByte = cmd;
						SetStartConfig(6);
					}
					else
					{
						OpenInfoWindow(false.ToString(), false.ToString());
					}
				}
				else
				{
					OpenInfoWindow(false.ToString(), false.ToString());
				}
			}
			catch (Exception)
			{
			}
		}
		private void MultScrollViewer_Change(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
		{
			try
			{
				// ScrollChanged is a routed event, so the handler checks that OriginalSource is a
				// ScrollViewer and ignores any other source.
				System.Windows.Controls.ScrollViewer Sv = e.OriginalSource as System.Windows.Controls.ScrollViewer;
				if (Sv != null)
				{
					// The first companion viewer follows the horizontal offset and the second
					// follows the vertical one.
					MultScrollViewer1.ScrollToHorizontalOffset(Sv.HorizontalOffset);
					MultScrollViewer2.ScrollToVerticalOffset(Sv.VerticalOffset);
					// The sliders use a 0 to 20 scale over fixed extents of 799 vertical and 324
					// horizontal: a vertical offset of 399.5 gives 10, and a horizontal offset of
					// 324 gives 20.
					VerticalSlider.Value = 20.0 * (Sv.VerticalOffset / 799.0);
					HorizontalSlider.Value = 20.0 * (Sv.HorizontalOffset / 324.0);
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// One click raises the horizontal slider by 1, which is 324 / 20 = 16.2 of horizontal
		/// offset.
		/// </summary>
		private void MultHScroll_ChangeClickAdd(object sender, RoutedEventArgs e)
		{
			try
			{
				HorizontalSlider.Value += 1.0;
				double x_value = HorizontalSlider.Value / 20.0;
				MultScrollViewer.ScrollToHorizontalOffset(324.0 * x_value);
			}
			catch (Exception)
			{
			}
		}
		private void MultHScroll_ChangeClickReduce(object sender, RoutedEventArgs e)
		{
			try
			{
				HorizontalSlider.Value -= 1.0;
				double x_value = HorizontalSlider.Value / 20.0;
				MultScrollViewer.ScrollToHorizontalOffset(324.0 * x_value);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// This handler lowers the vertical slider by 1, which scrolls up by 799 / 20 = 39.95; the
		/// Reduce handler raises it and scrolls down by the same amount.
		/// </summary>
		private void MultVScroll_ChangeClickAdd(object sender, RoutedEventArgs e)
		{
			try
			{
				VerticalSlider.Value -= 1.0;
				double x_value = VerticalSlider.Value / 20.0;
				MultScrollViewer.ScrollToVerticalOffset(799.0 * x_value);
			}
			catch (Exception)
			{
			}
		}
		private void MultVScroll_ChangeClickReduce(object sender, RoutedEventArgs e)
		{
			try
			{
				VerticalSlider.Value += 1.0;
				double x_value = VerticalSlider.Value / 20.0;
				MultScrollViewer.ScrollToVerticalOffset(799.0 * x_value);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Turns the slider value back into an offset: a value of 10 gives 324 * 0.5 = 162.
		/// </summary>
		private void Roll_MoveH(object sender, RoutedEventArgs e)
		{
			try
			{
				double x_value = HorizontalSlider.Value / 20.0;
				MultScrollViewer.ScrollToHorizontalOffset(324.0 * x_value);
			}
			catch (Exception)
			{
			}
		}
		private void Roll_MoveV(object sender, RoutedEventArgs e)
		{
			try
			{
				double x_value = VerticalSlider.Value / 20.0;
				MultScrollViewer.ScrollToVerticalOffset(799.0 * x_value);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Hovering only changes the slider background, using the brush from ChangeSignalLamp.
		/// </summary>
		private void Roll_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				System.Windows.Controls.Slider SliderRoll = sender as System.Windows.Controls.Slider;
				SliderRoll.Background = ChangeSignalLamp(true.ToString());
			}
			catch (Exception)
			{
			}
		}
		private void Roll_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				System.Windows.Controls.Slider SliderRoll = sender as System.Windows.Controls.Slider;
				SliderRoll.Background = ChangeSignalLamp(false.ToString());
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Clearing isRoll stops ChangeRollingUpdate from scrolling while the slider is held; the
		/// button-up handler sets it back.
		/// </summary>
		private void Roll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				System.Windows.Controls.Slider SliderRoll = sender as System.Windows.Controls.Slider;
				isRoll = false;
				SliderRoll.Background = ChangeSignalLamp(false.ToString());
			}
			catch (Exception)
			{
			}
		}
		private void Roll_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				isRoll = true;
				System.Windows.Controls.Slider SliderRoll = sender as System.Windows.Controls.Slider;
				SliderRoll.Background = ChangeSignalLamp(false.ToString());
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Reads the file at operationPath plus a fixed key. If the file exists and contains the
		/// marker, this window hides and the DPS window opens non-modally. If it exists without the
		/// marker, nothing changes; if it is missing, the start window opens modally.
		/// </summary>
		private bool GetSoftType()
		{
			checked
			{
				try
				{
					string fileStr = operationPath + true.ToString();
					if (System.IO.File.Exists(fileStr))
					{
						string fileText = System.IO.File.ReadAllText(fileStr);
						if (fileText.Contains(false.ToString()))
						{
							Hide();
							isDps = true;
							mainWindowDPS.Owner = this;
							mainWindowDPS.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
							mainWindowDPS.Show();
							GetNewestSoftVersion();
						}
					}
					else
					{
						startWindow.Owner = this;
						startWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
						startWindow.RDBorder.Background = ChangeSignalLamp(1.ToString());
						startWindow.DPSBorder.Background = ChangeSignalLamp(1.ToString());
						startWindow.ShowDialog();
					}
				}
				catch (Exception)
				{
				}
				// Returns isDps as it stands, which may already be true from an earlier switch.
				// Any exception also falls through to this return.
				return isDps;
			}
		}
		/// <summary>
		/// Hides both windows and calls OnlineCloseConfig before ShowDialog, which blocks until the
		/// DPS window closes.
		/// </summary>
		private void ChangeDPSwindow()
		{
			try
			{
				isWindowChange = true;
				Hide();
				startWindow.Hide();
				OnlineCloseConfig();
				mainWindowDPS.Owner = this;
				mainWindowDPS.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
				mainWindowDPS.ShowDialog();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Non-modal counterpart: Show returns at once, so GetNewestSoftVersion runs while the DPS
		/// window is open. OnlineCloseConfig is not called here.
		/// </summary>
		private void ChangeDPSSoftwindow()
		{
			try
			{
				Hide();
				isDps = true;
				isWindowChange = true;
				startWindow.Hide();
				mainWindowDPS.Owner = this;
				mainWindowDPS.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
				mainWindowDPS.Show();
				GetNewestSoftVersion();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// LoadingOperation runs before this window is shown modally again.
		/// </summary>
		private void Changewindow()
		{
			try
			{
				isWindowChange = true;
				LoadingOperation();
				ShowDialog();
			}
			catch (Exception)
			{
			}
		}
	}
}
