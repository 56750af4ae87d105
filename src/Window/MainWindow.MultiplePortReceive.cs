/*
 * Decodes reply frames from several slave devices on one port and mirrors them into a grid with
 * one row per slave. A seven-byte read reply names a product model, raises that model's count per
 * type, creates a MultiplePortModel filled with placeholders and builds its row through
 * AddTableUpdate. AddTableUpdate registers the row's labels, lamp, check boxes and text box in
 * lists, and their names end in the three-digit GridNum. Later read replies find the model by
 * slave address, scale the values using the decimal places that ChangePageAccuracy loads for a
 * model name, and pass the model to TableUpdate. Write echoes set only the status text and lamp
 * colour, and ChangeTableUpdate copies model values back into the row's labels by matching that
 * name suffix. Every method swallows any exception, so a short frame or an unknown slave stops the
 * method quietly and keeps whatever it had already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BravoNia.Model;

namespace BravoNia.Window
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
    /// 解析多段写数据6功能码
    /// </summary>
        private void MultipleAnalysisDataAnalysisWrite6Data(byte[] receiveByte)
        {
            // If no row has this slave address, the model is null and the first member access
            // throws. The catch then ends the method with no status change.
            try
            {
                // Only 8-byte echoes are handled. Bytes 2-3 are read as a big-endian register
                // number and bytes 4-5 as the value written to it.
                if (receiveByte.Length == 8)
                {
                    // Slave addresses are kept as three-digit zero-padded strings, so address byte
                    // 5 is matched as "005". The first matching row is used.
                    var multiplePortModel = multipleShowModelList.Where(m => m.SlaveAddress == receiveByte[0].ToString().PadLeft(3, '0'))
                            .FirstOrDefault();
                    // The register is rebuilt from two bytes. For example, 0x00 and 0x12 give
                    // 0x12, which selects the fault branch below. Registers 0x08 and 0x09 both
                    // give the Normal text.
                    if (((receiveByte[2] << 8) | receiveByte[3]) == 0x08)
                    {
                        multiplePortModel.StatusStr = this.FindResource("Normal").ToString();
                    }

                    else if (((receiveByte[2] << 8) | receiveByte[3]) == 0x09)
                    {
                        multiplePortModel.StatusStr = this.FindResource("Normal").ToString();
                    }

                    else if (((receiveByte[2] << 8) | receiveByte[3]) == 0x12)
                    {
                        // A value of 1 written to register 0x12 shows the over-temperature text.
                        // Any other value, including 0, shows the general fault text.
                        if (((receiveByte[4] << 8) | receiveByte[5]) == 1)
                        {
                            multiplePortModel.StatusStr = this.FindResource("MachineOverTemp").ToString();
                        }

                        else
                        {
                            multiplePortModel.StatusStr = this.FindResource("MachineFault").ToString();
                        }
                    }

                    // The lamp is red for the fault register 0x12 and green otherwise. For a
                    // register not listed above, StatusStr keeps its previous text.
                    multiplePortModel.StatusStrColor = ChangeSignalLamp(((receiveByte[2] << 8) | receiveByte[3]) == 0x12 ? Resource.MultipleResource.ColorRed : "#1BA349");
                    // GridNum is the row's three-digit string, and int.Parse turns "003" into row
                    // 3 for TableStateUpdate.
                    TableStateUpdate(int.Parse(multiplePortModel.GridNum), multiplePortModel.StatusStr, multiplePortModel.StatusStrColor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
    /// 解析多段写数据16功能码
    /// </summary>
        private void MultipleAnalysisDataAnalysisWrite16Data(byte[] receiveByte)
        {
            try
            {
                // The echo content after the slave address is not inspected. Any 8-byte reply
                // marks that slave Normal with the green lamp, which clears a fault text set by a
                // write-6 echo.
                if (receiveByte.Length == 8)
                {
                    // As with the write-6 echo, a null model for an unknown address throws, and
                    // the catch absorbs it before anything is set.
                    var multiplePortModel = multipleShowModelList.Where(m => m.SlaveAddress == receiveByte[0].ToString().PadLeft(3, '0')).FirstOrDefault();
                    multiplePortModel.StatusStr = this.FindResource("Normal").ToString();
                    multiplePortModel.StatusStrColor = ChangeSignalLamp("#1BA349");
                    TableStateUpdate(int.Parse(multiplePortModel.GridNum), multiplePortModel.StatusStr, multiplePortModel.StatusStrColor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
    /// 解析多段读功能
    /// </summary>
        private void MultipleAnalysisDataAnalysisByteLoop(byte[] receiveByte)
        {
            try
            {
                // Every field is read before any model is touched. A frame shorter than 39 bytes
                // throws on an index and leaves both the row and the received list unchanged.
                byte slaveAddress = receiveByte[0];

                ///序列号
                var serialNumberValue = Get32Num(receiveByte[3], receiveByte[4], receiveByte[5], receiveByte[6]);
                var serialNumberText = serialNumberValue.ToString().PadLeft(8, '0');

                ///固件版本
                var versionNumber = (receiveByte[7] << 8) | receiveByte[8];

                // Each 16-bit field is read high byte first. For example, bytes 0x04 and 0xB0 give
                // 1200. Bytes 9-16 and 33-36 are not read.
                int setVoltage = (receiveByte[17] << 8) | receiveByte[18];

                int setCurrent = (receiveByte[19] << 8) | receiveByte[20];

                int outputVoltage = (receiveByte[21] << 8) | receiveByte[22];

                int outputCurrent = (receiveByte[23] << 8) | receiveByte[24];

                // Power is the only measured value taken from four bytes (25-28), so it can exceed
                // 65535 and is held as a double.
                double power = Get32Num(receiveByte[25], receiveByte[26], receiveByte[27], receiveByte[28]);

                int inputVoltage = (receiveByte[29] << 8) | receiveByte[30];

                int machineTemp = (receiveByte[31] << 8) | receiveByte[32];

                int outputState = (receiveByte[37] << 8) | receiveByte[38];

                var slaveAddressStr = slaveAddress.ToString().PadLeft(3, '0');

                var multiplePortUpdate =
                    multipleShowModelList.Where(m => m.SlaveAddress == slaveAddressStr).FirstOrDefault();

                // The address is recorded before the row lookup, so it is added even when no row
                // matches it.
                loopMultipleReceiveInts.Add(int.Parse(slaveAddressStr));

                if (multiplePortUpdate != null)
                {
                    multiplePortUpdate.SlaveAddress = slaveAddressStr;

                    multiplePortUpdate.SerialNumber = serialNumberText.ToString().PadLeft(8, '0');

                    // The divisor passed is 10 to the power of the decimal count, for example 100
                    // for two places. voltageDecimal and currentDecimal are the fields
                    // ChangePageAccuracy sets from the selected product model.
                    multiplePortUpdate.Vset = GetfixedValue(setVoltage, Math.Pow(10, voltageDecimal), voltageDecimal, 4);

                    multiplePortUpdate.Iset = GetfixedValue(setCurrent, Math.Pow(10, currentDecimal), currentDecimal, 4);

                    multiplePortUpdate.InputVoltage = GetfixedValue(inputVoltage, Math.Pow(10, voltageDecimal), voltageDecimal, 4);

                    multiplePortUpdate.OutputVoltage = GetfixedValue(outputVoltage, Math.Pow(10, voltageDecimal), voltageDecimal, 4);

                    multiplePortUpdate.OutputCurrent = GetfixedValue(outputCurrent, Math.Pow(10, currentDecimal), currentDecimal, 4);

                    // Power gets a fixed divisor of 100 instead of 10 to the power of
                    // powerDecimal, with powerDecimal passed as the place count.
                    multiplePortUpdate.OutputPower = GetfixedValue(power, 100, powerDecimal, 4);

                    // The firmware word is hundredths of a version. 110 divides to 1.1, shown
                    // with two decimals as "V1.10"; 100 gives "V1.00".
                    multiplePortUpdate.FirmwareVersion = "V" + (versionNumber / 100.0).ToString("0.00");

                    // A read reply that reaches this point always resets the row to the Normal
                    // text and green colour, whatever a write echo set before.
                    multiplePortUpdate.StatusStr =
                        this.FindResource("Normal").ToString();

                    multiplePortUpdate.StatusStrColor = ChangeSignalLamp("#1BA349");

                    // The raw output-state word is stored unchanged. ChangeTableUpdate colours the
                    // lamp orange for 1, white for 0 and lavender for any other value.
                    multiplePortUpdate.IsOpen = outputState;

                    TableUpdate(multiplePortUpdate);

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
    /// 增加多段界面数据
    /// </summary>
        private void AddTableUpdate(MultiplePortModel multiplePortModel)
        {
            // Builds one row of 15 cells, where i is the column. Column 0 goes onto
            // MultScrolCanvas and every other column goes into MultipleDataGrid at column i, in
            // the row given by GridNum.
            try
            {
                // The columns are: 0 row number, 1 read check box, 2 set check box, 3 slave
                // address, 4 remark text box, 5-10 set and measured values, 11 status text label
                // with a lamp label, 12 status, 13 serial and 14 firmware.
                for (int i = 0; i < 15; i++)
                {
                    // All four controls are created on every pass. Only the ones that the switch
                    // below fills for column i are added to the window.
                    Label checkLabel = new Label();
                    Label readLabel = new Label();
                    CheckBox checkBox = new CheckBox();
                    TextBox textBox = new TextBox();

                    Style style = new Style();


                    // The style is picked by column: check-box style for 1-2, text-box style for
                    // 4, and label styles for the rest.
                    if (i == 1 || i == 2)
                    {
                        style = (Style)this.FindResource("MultipleCheckBoxStyle");
                        checkBox.Style = style;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            style = (Style)this.FindResource("Multiple1LabelStyle");
                            checkLabel.Style = style;
                        }
                        else if (i == 4)
                        {
                            style = (Style)this.FindResource("MultipleTextBoxStyle");
                            textBox.Style = style;
                        }
                        else if (i == 11)
                        {
                            // Column 11 is the only one that uses both labels, one styled for text
                            // and one for the lamp.
                            style = (Style)this.FindResource("Multiple2LabelStyle");
                            checkLabel.Style = style;
                            style = (Style)this.FindResource("Multiple3LabelStyle");
                            readLabel.Style = style;
                        }
                        else
                        {
                            style = (Style)this.FindResource("Multiple2LabelStyle");
                            checkLabel.Style = style;
                        }

                    }


                    switch (i)
                    {
                        case 0:
                            checkLabel.Width = 30;
                            checkLabel.FontSize = 11;
                            checkLabel.Content = multiplePortModel.GridNum;
                            MultScrolCanvas.Children.Add(checkLabel);
                            // Rows are stacked 30 units apart on the canvas, so row "004" sits at
                            // 120.
                            Canvas.SetTop(checkLabel, int.Parse(multiplePortModel.GridNum) * 30);
                            break;
                        case 1:
                            // Every control name ends in the three-digit GridNum.
                            // ChangeTableUpdate compares the last three characters of each name
                            // with it, so the padding must stay three digits.
                            checkBox.Name = "MultipleReadCheckBox" + multiplePortModel.GridNum;
                            checkBox.Checked += MultipleRead_Checked;
                            checkBox.Unchecked += MultipleRead_UnChecked;
                            // IsChecked is set after the handlers are attached, so a true value
                            // raises Checked and runs MultipleRead_Checked while the row is being
                            // built. The same applies to the set check box below.
                            checkBox.IsChecked = multiplePortModel.isRead;
                            multipleShowCheckBoxList.Add(checkBox);
                            break;
                        case 2:
                            checkBox.Name = "MultipleSetCheckBox" + multiplePortModel.GridNum;
                            checkBox.Checked += MultipleSet_Checked;
                            checkBox.Unchecked += MultipleSet_UnChecked;
                            checkBox.IsChecked = multiplePortModel.isSet;
                            multipleShowCheckBoxList.Add(checkBox);
                            break;
                        case 3:
                            checkLabel.Name = "MultipleSlaveLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 81;
                            checkLabel.Content = multiplePortModel.SlaveAddress;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 4:
                            textBox.Name =
                                "MultipleDataRemarkTextBox" + multiplePortModel.GridNum;
                            // The remark box reacts to key presses, focus loss and double clicks
                            // through the handlers attached here.
                            textBox.KeyDown += TextBox1_Down;
                            textBox.LostFocus += MultiDataRemarkText_LostFocus;
                            textBox.MouseDoubleClick += MultiFun_MouseDoubleClick;
                            textBox.Text =
                                multiplePortModel.RemarksString;
                            multipleShowTextBoxList.Add(textBox);
                            break;
                        case 5:
                            checkLabel.Name = "MultipleSetVoltageLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 65;
                            checkLabel.Content =
                                multiplePortModel.Vset;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 6:
                            checkLabel.Name = "MultipleSetCurrentLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 65;
                            checkLabel.Content =
                                multiplePortModel.Iset;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 7:
                            checkLabel.Name = "MultipleSetInputVoltageLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 90;
                            checkLabel.Content =
                                multiplePortModel.InputVoltage;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 8:
                            checkLabel.Name = "MultipleActualVoltageLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 100;
                            checkLabel.Content =
                                multiplePortModel.OutputVoltage;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 9:
                            checkLabel.Name = "MultipleActualCurrentLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 101;
                            checkLabel.Content =
                                multiplePortModel.OutputCurrent;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 10:
                            checkLabel.Name = "MultipleActualPowerLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 103;
                            checkLabel.Content =
                                multiplePortModel.OutputPower;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 11:
                            readLabel.Name = "MultipleReadStatusLabel" + multiplePortModel.GridNum;
                            readLabel.Width = 35;
                            // The lamp starts lavender, the same colour ChangeTableUpdate uses for
                            // an output state other than 0 or 1.
                            readLabel.Background = ChangeSignalLamp("#E1D5E7");
                            // The status text label in column 11 gets a name and width but no
                            // Content here.
                            checkLabel.Name = "MultipleStatusTextLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 55;
                            multipleShowLableList.Add(checkLabel);
                            multipleShowLampList.Add(readLabel);
                            break;
                        case 12:
                            checkLabel.Name = "MultipleStatusLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 70;
                            // For a row created by the read-3 handler, this foreground is the
                            // black set there, and the content is the EmptyData resource text.
                            checkLabel.Foreground = multiplePortModel.StatusStrColor;
                            checkLabel.Content =
                                multiplePortModel.StatusStr;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 13:
                            checkLabel.Name = "MultipleSerialLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 95;
                            checkLabel.Content =
                                multiplePortModel.SerialNumber;
                            multipleShowLableList.Add(checkLabel);
                            break;
                        case 14:
                            checkLabel.Name = "MultipleFirmwareVersionLabel" + multiplePortModel.GridNum;
                            checkLabel.Width = 100;
                            checkLabel.Content =
                                multiplePortModel.FirmwareVersion;
                            multipleShowLableList.Add(checkLabel);
                            break;
                    }

                    // Column 0 was already placed on the canvas in the switch, so it is skipped
                    // when filling the grid.
                    if (i != 0)
                    {
                        if (i == 1 || i == 2)
                        {
                            MultipleDataGrid.Children.Add(checkBox);
                            Grid.SetColumn(checkBox, i);
                            Grid.SetRow(checkBox, int.Parse(multiplePortModel.GridNum));
                        }
                        else if (i == 4)
                        {

                            MultipleDataGrid.Children.Add(textBox);
                            Grid.SetColumn(textBox, i);
                            Grid.SetRow(textBox, int.Parse(multiplePortModel.GridNum));
                        }
                        else if (i == 11)
                        {
                            // Both column-11 labels share the same grid cell and overlap, with the
                            // lamp added last.
                            MultipleDataGrid.Children.Add(checkLabel);
                            Grid.SetColumn(checkLabel, i);
                            Grid.SetRow(checkLabel, int.Parse(multiplePortModel.GridNum));
                            MultipleDataGrid.Children.Add(readLabel);
                            Grid.SetColumn(readLabel, i);
                            Grid.SetRow(readLabel, int.Parse(multiplePortModel.GridNum));
                        }
                        else
                        {
                            MultipleDataGrid.Children.Add(checkLabel);
                            Grid.SetColumn(checkLabel, i);
                            Grid.SetRow(checkLabel, int.Parse(multiplePortModel.GridNum));
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
    /// 改变多段界面数据
    /// </summary>
        private void ChangeTableUpdate(MultiplePortModel multiplePortModel, string statusStrColor = "#FF1BA1E2")
        {
            // Copies the model's values into the labels already built for its row. It selects them
            // by the last three characters of each control name, for example "003" from
            // "MultipleStatusLabel003".
            try
            {
                List<Label> multipleShowLableChangeList =
                        multipleShowLableList.Where(m => m.Name.Substring(m.Name.Length - 3) == multiplePortModel.GridNum)
                            .ToList();

                List<Label> multipleShowLampChangeList =
                    multipleShowLampList.Where(m => m.Name.Substring(m.Name.Length - 3) == multiplePortModel.GridNum)
                        .ToList();

                // The loop with a switch visits the ten labels one after another. Their order does
                // not affect the result.
                for (int i = 0; i < 10; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // First throws when no label matches, which ends the whole update
                            // through the catch. The name checks are distinct, for example
                            // "MultipleSetInputVoltageLabel" does not contain
                            // "MultipleSetVoltageLabel".
                            Label multipleSetVoltageLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleSetVoltageLabel"))
                                    .First();
                            if (multipleSetVoltageLabel != null)
                            {
                                multipleSetVoltageLabel.Content = multiplePortModel.Vset;
                            }

                            break;
                        case 1:
                            Label multipleSetCurrentLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleSetCurrentLabel"))
                                    .First();
                            if (multipleSetCurrentLabel != null)
                            {
                                multipleSetCurrentLabel.Content = multiplePortModel.Iset;
                            }

                            break;

                        case 2:
                            Label multipleActualVoltageLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleActualVoltageLabel"))
                                    .First();
                            if (multipleActualVoltageLabel != null)
                            {
                                multipleActualVoltageLabel.Content = multiplePortModel.OutputVoltage;
                            }

                            break;
                        case 3:
                            Label multipleActualCurrentLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleActualCurrentLabel"))
                                    .First();
                            if (multipleActualCurrentLabel != null)
                            {
                                multipleActualCurrentLabel.Content = multiplePortModel.OutputCurrent;
                            }

                            break;
                        case 4:
                            Label multipleActualPowerLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleActualPowerLabel"))
                                    .First();
                            if (multipleActualPowerLabel != null)
                            {
                                multipleActualPowerLabel.Content = multiplePortModel.OutputPower;
                            }

                            break;
                        case 5:
                            Label multipleSetInputVoltageLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleSetInputVoltageLabel"))
                                    .First();
                            if (multipleSetInputVoltageLabel != null)
                            {
                                multipleSetInputVoltageLabel.Content = multiplePortModel.InputVoltage;
                            }

                            break;
                        case 6:
                            Label multipleSerialLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleSerialLabel"))
                                    .First();
                            if (multipleSerialLabel != null)
                            {
                                multipleSerialLabel.Content = multiplePortModel.SerialNumber;
                            }

                            break;
                        case 7:
                            Label multipleFirmwareVersionLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleFirmwareVersionLabel"))
                                    .First();
                            if (multipleFirmwareVersionLabel != null)
                            {
                                multipleFirmwareVersionLabel.Content = multiplePortModel.FirmwareVersion;
                            }

                            break;
                        case 8:
                            // "MultipleStatusTextLabel" does not contain "MultipleStatusLabel", so
                            // only the column-12 status label gets this text and colour.
                            Label multipleStatusLabel =
                                multipleShowLableChangeList.Where(m => m.Name.Contains("MultipleStatusLabel"))
                                    .First();
                            if (multipleStatusLabel != null)
                            {
                                multipleStatusLabel.Foreground = multiplePortModel.StatusStrColor;
                                multipleStatusLabel.Content = multiplePortModel.StatusStr;
                            }

                            break;
                        case 9:
                            // The lamp is looked up in the separate lamp list, because
                            // AddTableUpdate registers it there rather than with the labels.
                            Label multipleReadStatusLabel =
                                multipleShowLampChangeList.Where(m => m.Name.Contains("MultipleReadStatusLabel"))
                                    .First();
                            if (multipleReadStatusLabel != null)
                            {
                                // IsOpen holds the raw output-state word. 1 gives orange, 0 gives
                                // white and anything else gives lavender.
                                if (multiplePortModel.IsOpen == 1)
                                {
                                    multipleReadStatusLabel.Background = ChangeSignalLamp("#FF8000");
                                }
                                else if (multiplePortModel.IsOpen == 0)
                                {
                                    multipleReadStatusLabel.Background = ChangeSignalLamp("#FFFFFF");

                                }
                                else
                                {
                                    multipleReadStatusLabel.Background = ChangeSignalLamp("#E1D5E7");

                                }
                            }

                            break;
                    }
                }

                // The colour passed on to RollingUpdate defaults to "#FF1BA1E2" unless the caller
                // supplies one.
                RollingUpdate(int.Parse(multiplePortModel.GridNum), statusStrColor);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles a 7-byte read reply that identifies a slave's product model, and adds a new grid
        /// row for it.
        /// </summary>
        private void MultipleAnalysisDataAnalysisRead3Data(byte[] receiveByte)
        {
            try
            {
                if (receiveByte.Length == 7)
                {
                    // The reply is taken as a model query only when byte 1 of the last sent frame
                    // is 3 and byte 3 is 0.
                    if (sendMultipleByte[1] == 3 && sendMultipleByte[3] == 0)
                    {
                        // The model code is the big-endian word in bytes 3-4. For example, 0x0B
                        // and 0xB8 give "3000".
                        string modelName = (receiveByte[3] << 8 | receiveByte[4]).ToString();
                        // This is a substring match and the first hit wins. A short code such as
                        // "30" would also match a model text containing "3000".
                        currentProductModel = productModelLists.Find(p => p.model.Contains(modelName));
                        MultiProductCategory productCategory = new MultiProductCategory();
                        if (currentProductModel != null)
                        {
                            // A type already counted has its Num raised in place. A type not yet
                            // in the list gets a fresh entry with Num 1, and both else branches do
                            // the same thing.
                            if (multiProductCategoryList.Count > 0)
                            {
                                var productCategoryListIndex =
                                    multiProductCategoryList.FindIndex(m => m.ProductType ==
                                                                            currentProductModel.name);
                                if (productCategoryListIndex >= 0)
                                {
                                    var productCategoryModel = multiProductCategoryList[productCategoryListIndex];
                                    int num = productCategoryModel.Num;
                                    productCategoryModel.Num = num + 1;
                                }
                                else
                                {
                                    productCategory.ProductType = currentProductModel.name;
                                    productCategory.Num = 1;
                                }
                            }
                            else
                            {
                                productCategory.ProductType = currentProductModel.name;
                                productCategory.Num = 1;
                            }

                            // Only a new type is added; a counted type was raised in place above.
                            if (productCategory.ProductType != null) multiProductCategoryList.Add(productCategory);

                            // The entry is looked up again after the add so the remark gets the
                            // updated count. For example, the third unit of a type gives its name
                            // + "NumberText" + 3.
                            var productCategoryListLast =
                                multiProductCategoryList.Find(m => m.ProductType ==
                                                                        currentProductModel.name);

                            string slaveAddressStr = receiveByte[0].ToString().PadLeft(3, '0');

                            // The new row starts with placeholder strings and black status text.
                            // The values are filled in by later read replies for the same slave
                            // address.
                            var multiplePortModel = new MultiplePortModel
                            {
                                isRead = true,
                                isSet = true,
                                SlaveAddress = slaveAddressStr,
                                RemarksString = productCategoryListLast.ProductType + "NumberText" + productCategoryListLast.Num,
                                Vset = "EmptyData",
                                Iset = "EmptyData",
                                InputVoltage = "EmptyData",
                                OutputVoltage = "EmptyData",
                                OutputCurrent = "EmptyData",
                                OutputPower = "EmptyData",
                                StatusStr = this.FindResource("EmptyData").ToString(),
                                StatusStrColor = ChangeSignalLamp("#000000"),
                                FirmwareVersion = "EmptyData",
                                SerialNumber = "EmptyData",
                                ProductModelName = productCategoryListLast.ProductType,
                                GridNum = (multipleGridCount + 1).ToString().PadLeft(3, '0'),

                            };

                            multipleShowModelList.Add(multiplePortModel);

                            AddTableUpdate(multiplePortModel);

                            // The count rises after the row is built. AddTableUpdate swallows its
                            // own exceptions, so the count rises once for every model added to the
                            // list.
                            multipleGridCount = multipleGridCount + 1;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }


        /// <summary>
    /// 取当前多段界面的型号
    /// </summary>
        private void JudgeMostModel(List<MultiplePortModel> readModelList)
        {
            try
            {
                // Takes the first entry's model name. An empty list throws, and productModelName
                // is then left as it was.
                productModelName = readModelList[0].ProductModelName;
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the decimal places and value limits for the named product type, resets the
        /// set-value templates, and re-validates the six quick-set entries against the new limits.
        /// </summary>
        private void ChangePageAccuracy(string productModelName)
        {
            try
            {
                // This is the first product whose name contains the given text. If none matches,
                // every field and text box keeps its current value.
                ProductModel slaveType = productModelLists.Find(p => p.name.Contains(productModelName));
                if (slaveType != null)
                {
                    this.currentDecimal = slaveType.currentDecimal;
                    this.voltageDecimal = slaveType.voltageDecimal;
                    this.powerDecimal = slaveType.powerDecimal;
                    // The chained assignment gives both the working maximum and the reset maximum
                    // the model's limit.
                    this.maxCurrentValue = this.maxCurrentValue0 = slaveType.maxCurrentValue;
                    this.maxVoltageValue = this.maxVoltageValue0 = slaveType.maxVoltageValue;
                    this.minCurrentValue0 = slaveType.minCurrentValue;
                    this.minVoltageValue0 = slaveType.minVoltageValue;
                    // The decimal places set where the separator goes in the "0000" template, as
                    // SetOnlineOpenConfig fills these boxes. Insert requires 4 - decimals to be between 0 and 4.
                    MultipleSetVoltageText.Text = "0000".Insert(4 - voltageDecimal, decimalSeparator);
                    // For example, currentDecimal 3 with a "." separator gives "0.000".
                    MultipleSetCurrentText.Text = "0000".Insert(4 - currentDecimal, decimalSeparator);

                    // Text boxes under MultiQuickCanvas are split by their names into voltage and
                    // current groups. The arrays keep the order in which FindVisualChild returns
                    // the boxes, and position - 1 indexes into that order.
                    var MultipleQuickTextBoxFindList =
                        FindVisualChild<TextBox>(MultiQuickCanvas);
                    var MultipleQuickVoltageTextBoxList =
                        (MultipleQuickTextBoxFindList.Where(text => text.Name.Contains(Resource.MultipleResource.VoltageText)))
                        .ToArray();
                    var MultipleQuickCurrentTextBoxList =
                        (MultipleQuickTextBoxFindList.Where(text => text.Name.Contains(Resource.MultipleResource.CurrentText)))
                        .ToArray();
                    // Quick entries are re-applied only when exactly six exist. An entry whose Num
                    // is outside 1-6 is skipped.
                    if (multiQuickDataList.Count == 6)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            var position = int.Parse(this.multiQuickDataList[i].Num);
                            if (position >= 1 && position <= 6)
                            {
                                // GetJudgeValue checks the stored value against the new limits and
                                // decimals. Its result is written both back into the list entry
                                // and into the matching box.
                                MultipleQuickVoltageTextBoxList[position - 1].Text =
                                    multiQuickDataList[i].Voltage = GetJudgeValue(this.multiQuickDataList[i].Voltage, maxVoltageValue0, minVoltageValue0, voltageDecimal,
                                        4);
                                MultipleQuickCurrentTextBoxList[position - 1].Text =
                                    multiQuickDataList[i].Current = GetJudgeValue(this.multiQuickDataList[i].Current, maxCurrentValue0, minCurrentValue0,
                                        currentDecimal, 4);
                            }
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
