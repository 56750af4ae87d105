/*
 * Handles the main window's own UI events: restoring or maximizing on a border double-click,
 * opening and closing two chart option popups, clearing collected readings, and exporting a chart
 * as JPEG or the readings as an .xlsx sheet. It also switches between the basic and advanced
 * panels and opens the about, language and software update dialogs. A language change sets the
 * thread's UI culture, hands the language code to LanguageChoose, then refreshes the text of each
 * child window through the Set*Value helpers and rewrites the online/offline labels from the
 * serial state. The handlers share flags and collections with the rest of the partial class:
 * isMainBig, isBasicFunction, isAdvancedFunction, isSoft, readCount, pointsA, pointsV and
 * excelDataList. ChildWindowRegistrationEvent has to run before the child windows raise their
 * events, or this window's handlers are never reached.
 */
namespace BravoNia.WindowDPS {
    using System;
    using System.Linq;

    public partial class MainWindowDPS : System.Windows.Window {
        /// <summary>
        /// Only ClickCount 2 acts; single and triple clicks reach the empty default branch. The
        /// window state, isMainBig and the BigButton style are changed together so the button's
        /// look follows the maximized state.
        /// </summary>
        void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            try {
                System.Windows.Style mouseStyle = new System.Windows.Style();
                switch (e.ClickCount) {
                    default:

                        break;
                    case 2:
                        // Only Maximized and Normal are handled, so a double-click while the
                        // window is Minimized changes nothing. The state is set before
                        // FindResource runs: if the style lookup throws, the catch below ends the
                        // handler with the window already resized but isMainBig and BigButton
                        // still showing the old state.
                        if (this.WindowState == System.Windows.WindowState.Maximized) {
                            this.WindowState = System.Windows.WindowState.Normal;
                            this.WindowState = System.Windows.WindowState.Normal;
                            mouseStyle = (System.Windows.Style)this.FindResource("adjustButton1");
                            isMainBig = false;
                            this.BigButton.Style = mouseStyle;
                        }
                        else if (this.WindowState == System.Windows.WindowState.Normal)
                        {
                            this.WindowState = System.Windows.WindowState.Maximized;
                            mouseStyle = (System.Windows.Style)this.FindResource("adjustButton");
                            isMainBig = true;
                            this.BigButton.Style = mouseStyle;
                        }
                        break;
                }

            } catch (System.Exception ex) {


            }
        }

        /// <summary>
        /// Setting IsOpen to false first turns the following true into a real property change, so a
        /// popup that is already open is closed and shown again rather than left untouched.
        /// </summary>
        private void OpenMenu1_Click(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                LinesPopup1.IsOpen = false;
                LinesPopup1.IsOpen = true;
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 提示框离开监听
        /// </summary>
        private void LeavePopup_Mouse(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                // The pointer position is measured relative to LinesCanvas, and the popup stays
                // open only while it lies inside X 0 to 595 and Y 32 to 305, bounds included. For
                // example, a pointer at (600, 100) fails X <= 595 and the popup closes, while one
                // at (300, 32) keeps it open.
                System.Windows.Point relativePoint = e.GetPosition(this.LinesCanvas);
                if ((relativePoint.X >= 0.0) && (relativePoint.Y >= 32.0) && (relativePoint.X <= 595.0) && (relativePoint.Y <= 305.0))
                {
                }
                else
                {
                    this.LinesPopup.IsOpen = false;
                }
            } catch (System.Exception ex) {
            }
        }
        /// <summary>
        /// Mirrors LeavePopup_Mouse for LinesPopup1, testing against LinesCanvas1 with the
        /// rectangle X 10 to 300 and Y 10 to 249. A pointer at (5, 100) fails X &gt;= 10 and closes
        /// the popup.
        /// </summary>
        private void LeavePopup_Mouse1(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                System.Windows.Point relativePoint = e.GetPosition(this.LinesCanvas1);
                if ((relativePoint.X >= 10.0) && (relativePoint.Y >= 10.0) && (relativePoint.X <= 300.0) && (relativePoint.Y <= 249.0))
                {
                }
                else
                {
                    this.LinesPopup1.IsOpen = false;
                }
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 提示框点击离开监听
        /// </summary>
        private void ClosePopup_click(object sender, System.Windows.Input.MouseEventArgs e) {
            // Uses the same rectangle as LeavePopup_Mouse, so leaving and clicking outside close
            // LinesPopup under one rule. If the layout of LinesCanvas changes, the bounds in both
            // methods have to change together.
            try {
                System.Windows.Point relativePoint = e.GetPosition(this.LinesCanvas);
                if ((relativePoint.X >= 0.0) && (relativePoint.Y >= 32.0) && (relativePoint.X <= 595.0) && (relativePoint.Y <= 305.0))
                {
                }
                else
                {
                    this.LinesPopup.IsOpen = false;
                }
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// Same click test as LeavePopup_Mouse1 against LinesCanvas1. The two rectangles must be
        /// kept identical or the popup would close on one event but not the other.
        /// </summary>
        private void ClosePopup1_click(object sender, System.Windows.Input.MouseEventArgs e) {
            try {
                System.Windows.Point relativePoint = e.GetPosition(this.LinesCanvas1);
                if ((relativePoint.X >= 10.0) && (relativePoint.Y >= 10.0) && (relativePoint.X <= 300.0) && (relativePoint.Y <= 249.0))
                {
                }
                else
                {
                    this.LinesPopup1.IsOpen = false;
                }
            } catch (System.Exception ex) {
            }
        }


        /// <summary>
        /// 曲线弹出选项框
        /// </summary>
        private void OpenMenu_Click(object sender, System.Windows.Input.MouseEventArgs e) {
            // Closing before opening makes the reopen take effect even when LinesPopup is already
            // open, as in OpenMenu1_Click.
            try {
                LinesPopup.IsOpen = false;
                LinesPopup.IsOpen = true;
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 清空曲线
        /// </summary>
        private void CleaningCurve_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Both popups are closed first so that neither stays over the chart that is about to
            // be emptied. readCount restarts at 1, and the collected data starts over.
            try {
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;
                readCount = 1;
                // pointsA and pointsV are emptied in place, while excelDataList is swapped for a
                // new list. OutExcel_Click reads the field, so an export right after clearing
                // writes only the header row.
                pointsA.Clear();
                pointsV.Clear();
                excelDataList = new System.Collections.Generic.List<Model.ExcelDataModelDPS>();
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 输出曲线截图
        /// </summary>
        private void OutPrintScreen_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                LinesPopup.IsOpen = false;
                // LinesCanvas is rendered into a 510 by 278 pixel bitmap, and anything of the
                // canvas outside that size is cut off in the saved image.
                this.SaveFrameworkElementToImage(this.LinesCanvas, 510, 278);
            } catch (System.Exception ex) {
            }
        }
        /// <summary>
        /// 输出曲线截图
        /// </summary>
        private void OutPrintScreen1_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                LinesPopup1.IsOpen = false;
                // The second chart is captured at 285 by 280 pixels, so LinesCanvas1 is cropped to
                // that size.
                this.SaveFrameworkElementToImage(this.LinesCanvas1, 285, 280);
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// Builds a single-sheet workbook whose row 0 holds four localized headers read from
        /// resources. Each excelDataList entry then becomes the next row, holding ReadNum,
        /// OutVoltage, OutCurrent and ReadTime in columns 0 to 3.
        /// </summary>
        private void OutExcel_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                LinesPopup.IsOpen = false;
                LinesPopup1.IsOpen = false;
                System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.Filter = "EXCEL文件(*.xlsx)|*.xlsx";
                // The suggested file name is the local time as a fourteen-digit stamp, and
                // AddExtension appends .xlsx when the user leaves the extension out.
                dialog.FileName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                dialog.AddExtension = true;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string localFilePath = dialog.FileName;
                    // Creating the file truncates any existing file to zero length. File.OpenWrite
                    // below does not truncate, so without this step a shorter workbook written
                    // over a longer old file would keep the old file's trailing bytes.
                    System.IO.FileStream fileStream = new System.IO.FileStream(localFilePath, System.IO.FileMode.Create);
                    fileStream.Close();

                    NPOI.XSSF.UserModel.XSSFWorkbook xssfworkbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                    NPOI.SS.UserModel.ISheet sheet1 = xssfworkbook.CreateSheet("Sheet1");

                    NPOI.SS.UserModel.IRow row = sheet1.CreateRow(0);
                    NPOI.SS.UserModel.ICell cell1 = row.CreateCell(0);
                    cell1.SetCellValue(this.FindResource("yc").ToString());
                    NPOI.SS.UserModel.ICell cell2 = row.CreateCell(1);
                    cell2.SetCellValue(this.FindResource("dy").ToString());
                    NPOI.SS.UserModel.ICell cell3 = row.CreateCell(2);
                    cell3.SetCellValue(this.FindResource("dl").ToString());
                    NPOI.SS.UserModel.ICell cell4 = row.CreateCell(3);
                    cell4.SetCellValue(this.FindResource("sj").ToString());
                    // Data rows are placed at i + 1 because row 0 is the header. Three readings,
                    // for example, fill rows 1, 2 and 3.
                    for (int i = 0; i < excelDataList.Count; i++)
                    {
                        NPOI.SS.UserModel.IRow row1 = sheet1.CreateRow(i + 1);
                        NPOI.SS.UserModel.ICell cell5 = row1.CreateCell(0);
                        cell5.SetCellValue(excelDataList[i].ReadNum);
                        NPOI.SS.UserModel.ICell cell6 = row1.CreateCell(1);
                        cell6.SetCellValue(excelDataList[i].OutVoltage);
                        NPOI.SS.UserModel.ICell cell7 = row1.CreateCell(2);
                        cell7.SetCellValue(excelDataList[i].OutCurrent);
                        NPOI.SS.UserModel.ICell cell8 = row1.CreateCell(3);
                        cell8.SetCellValue(excelDataList[i].ReadTime);
                    }
                    // Until this write finishes, the file exists only as the empty file made
                    // above. A failure while the workbook is built or written leaves that empty
                    // file behind, and the catch reports the error.
                    using (System.IO.FileStream output = System.IO.File.OpenWrite(localFilePath))
                    {
                        xssfworkbook.Write(output);
                    }
                    this.OpenInfoWindow("title1", "ScreenSavedSuccessfully");
                }
            } catch (System.Exception ex) {
                // Any exception, from the dialog, the file or the workbook, ends in this one
                // message box. No detail of the failure is shown to the user.
                this.OpenInfoWindow("title3", "出现陌生问题EXCELexport");
            }

        }

        /// <summary>
        /// The element is rendered first and the user is asked for a path afterwards, so cancelling
        /// the dialog simply discards the bitmap. Failures show the same title3 message box that
        /// OutExcel_Click uses.
        /// </summary>
        public void SaveFrameworkElementToImage(System.Windows.FrameworkElement ui, int widthInt, int highInt) {
            try {
                // RenderTargetBitmap accepts only Pbgra32. At 96 DPI one pixel equals one
                // device-independent unit, so widthInt and highInt are also the captured size in
                // layout units.
                var renderTarget = new System.Windows.Media.Imaging.RenderTargetBitmap(widthInt, highInt, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                renderTarget.Render(ui);
                var image = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                image.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTarget));
                System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.Filter = "图片文件(*.jpeg)|*.jpeg";
                dialog.FileName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                dialog.AddExtension = true;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string localFilePath = dialog.FileName;
                    // FileMode.Create replaces an existing file of the same name, and the using
                    // block closes the stream before the success message appears.
                    using (System.IO.FileStream fs = new System.IO.FileStream(localFilePath, System.IO.FileMode.Create))
                    {
                        image.Save(fs);
                    }
                    this.OpenInfoWindow("title1", "ScreenSavedSuccessfully");
                }
            } catch (System.Exception ex) {
                this.OpenInfoWindow("title3", "出现陌生问题EXCELexport");
            }
        }

        /// <summary>
        /// The isBasicFunction guard makes repeated clicks do nothing. The selected tab gets the
        /// "sideLine" style and the other gets "LineButton". Both flags are set together, so after
        /// either handler runs exactly one of them is true. This handler has no catch, so a missing
        /// style resource throws out of it.
        /// </summary>
        private void BasicButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!isBasicFunction) {
                System.Windows.Style mouseStyle = new System.Windows.Style();
                mouseStyle = (System.Windows.Style)this.FindResource("sideLine");
                this.BasicButton.Style = mouseStyle;
                mouseStyle = (System.Windows.Style)this.FindResource("LineButton");
                this.SeniorButton.Style = mouseStyle;
                this.SeniorCanvas.Visibility = System.Windows.Visibility.Hidden;
                this.BasicCanvas.Visibility = System.Windows.Visibility.Visible;
                isAdvancedFunction = false;
                isBasicFunction = true;
            }
        }

        /// <summary>
        /// Mirror of BasicButton_Click. It shows SeniorCanvas, restyles both buttons the other way
        /// round and flips both flags. Hidden keeps the hidden canvas's layout space, so switching
        /// panels does not move other elements.
        /// </summary>
        private void SeniorButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!isAdvancedFunction) {
                System.Windows.Style mouseStyle = new System.Windows.Style();
                mouseStyle = (System.Windows.Style)this.FindResource("LineButton");
                this.BasicButton.Style = mouseStyle;
                mouseStyle = (System.Windows.Style)this.FindResource("sideLine");
                this.SeniorButton.Style = mouseStyle;
                this.SeniorCanvas.Visibility = System.Windows.Visibility.Visible;
                this.BasicCanvas.Visibility = System.Windows.Visibility.Hidden;
                isAdvancedFunction = true;
                isBasicFunction = false;
            }
        }

        /// <summary>
        /// The same aboutWindow instance is reused with this window as owner. ShowDialog blocks
        /// here until the about window is closed.
        /// </summary>
        private void OpenAboutWindow_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                aboutWindow.Owner = this;
                aboutWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                aboutWindow.ShowDialog();
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// Nothing happens while isLanguage is set. Otherwise the work is left to
        /// openLanguageWindow.
        /// </summary>
        private void OpenLanguageWindow_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if (!isLanguage) {
                    this.openLanguageWindow();
                }
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// Fetches the latest version as JSON, deserializes it into LatestFirmVersionModel and
        /// fills softWindow with it. The dialog is shown only when the versions differ; otherwise
        /// an information box says the software is current. A failure in the request, the parse or
        /// a missing field ends in the "error" message box.
        /// </summary>
        private void SoftWindow_Click(object sender, System.Windows.RoutedEventArgs e) {
            try {
                if (!isSoft) {
                    String url = "https://updates.example/admin/api/getmonitorversion?type=DCPOWERSUPPLY";
                    softWindow.LatestSoftVersionText.Text = "Querying";
                    String resultJson = this.GetFirmVersionUrlJson(url);
                    System.Web.Script.Serialization.JavaScriptSerializer jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    LatestSoftVersionModel = jsonSerializer.Deserialize<Model.LatestFirmVersionModel>(resultJson);
                    softWindow.LatestSoftVersionText.Text = "V" + LatestSoftVersionModel.Version.ToString();
                    // AppendText adds to whatever versionData already holds, so each check adds
                    // another copy of the update notes.
                    softWindow.versionData.AppendText(LatestSoftVersionModel.UpdateContent.ToString() + "\r\n");
                    // The comparison is plain string equality on the displayed text.
                    // CurrentSoftVersionText must carry the same "V" prefix and number format as
                    // the built value, for example "V1.2" against "V1.2", or the update dialog
                    // opens even though the versions match.
                    if (softWindow.CurrentSoftVersionText.Text == softWindow.LatestSoftVersionText.Text)
                    {
                        this.OpenInfoWindow("title1", "currentIsLatest");
                    }
                    else
                    {
                        this.softWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        this.softWindow.Owner = this;
                        // isSoft is true only while the modal dialog is open. It blocks a second
                        // check from starting during that time and is cleared once ShowDialog
                        // returns.
                        this.isSoft = true;
                        this.softWindow.ShowDialog();
                        this.isSoft = false;
                    }
                }
            } catch (System.Exception ex) {
                this.OpenInfoWindow("title3", "error");
            }
        }
        /// <summary>
        /// 子窗口注册事件
        /// </summary>
        private void ChildWindowRegistrationEvent() {
            // Each call adds another subscription, so calling this twice makes every handler run
            // twice per event. The language window's event goes to ChangeLanguageValueRd, which
            // also saves the setting. Both setSure and ExitInfo on the information window lead to
            // InformationWindow_Sure.
            try {
                this.informationWindow.setSure += new BravoNia.Window.InformationWindow.SetSure(InformationWindow_Sure);
                this.informationWindow.ExitInfo += new BravoNia.Window.InformationWindow.SetSure(InformationWindow_Sure);
                this.languageWindow.changeWindowLanguage += new BravoNia.Window.LanguageWindow.ChangeWindowLanguage(this.ChangeLanguageValueRd);
                this.shortcutArrayWindow.setSureOut += new BravoNia.WindowDPS.ShortcutArrayWindowDPS.SetSureOut(this.ShortcutArraySureOut);
                this.shortcutArrayWindow.setSureWrite += new BravoNia.WindowDPS.ShortcutArrayWindowDPS.SetSureWrite(this.ShortcutArraySureWrite);
                this.shortcutArrayWindow.getShortJudgeValue += new BravoNia.WindowDPS.ShortcutArrayWindowDPS.GetShortJudgeValue(this.ShortcutArrayJudgeValue);
                this.shortcutArrayWindow.shortcProcessingDataValue += new BravoNia.WindowDPS.ShortcutArrayWindowDPS.ShortcProcessingDataValue(this.ShortcProcessingDataValue);
                this.shortcutArrayWindow.exitShortWindow += new BravoNia.WindowDPS.ShortcutArrayWindowDPS.ExitShortWindow(this.SetExitShortWindow);
                this.startWindow.changeRDwindow += new StartWindow.ChangeRDwindow(this.ChangeRDwindow);
            } catch (System.Exception ex) {
            }
        }
        private void InformationWindow_Sure() {
            try {
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 获取版本参数信息
        /// </summary>
        private System.Collections.Generic.List<BravoNia.Model.ProductModel> GetVersionModels() {
            System.Collections.Generic.List<BravoNia.Model.ProductModel> listVersion = new System.Collections.Generic.List<BravoNia.Model.ProductModel>();
            // The path is built by plain string concatenation, so operationPath must end with a
            // directory separator. A missing file, element or attribute, or a number that does not
            // parse, throws straight to the caller because there is no catch here.
            System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load(operationPath + "parameterDPS.xml");
            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> productElements = from item in root.Elements("Product")
                                                                                  select item;
            foreach (System.Xml.Linq.XElement item in productElements)
            {
                BravoNia.Model.ProductModel version = new BravoNia.Model.ProductModel();
                version.displayValue = item.Attribute("DisplayValue").Value;
                version.name = item.Element("Name").Value;
                version.headerData = item.Element("HeaderData").Value;
                version.currentDecimal = int.Parse(item.Element("CurrentDecimal").Value);
                version.voltageDecimal = int.Parse(item.Element("VoltageDecimal").Value);
                version.powerDecimal = int.Parse(item.Element("PowerDecimal").Value);
                // The maximum values are stored as scaled integers and divided by 10 to the power
                // of the matching decimal count. For example, MaxCurrentValue 5100 with
                // CurrentDecimal 3 gives 5.1, and MaxVoltageValue 3000 with VoltageDecimal 2 gives
                // 30.0.
                version.maxCurrentValue = double.Parse(item.Element("MaxCurrentValue").Value) / (Math.Pow(10, version.currentDecimal));
                version.maxVoltageValue = double.Parse(item.Element("MaxVoltageValue").Value) / (Math.Pow(10, version.voltageDecimal));
                // The minimum values are taken as written, with no decimal scaling, unlike the
                // maximum values above.
                version.minCurrentValue = double.Parse(item.Element("MinCurrentValue").Value);
                version.minVoltageValue = double.Parse(item.Element("MinVoltageValue").Value);
                listVersion.Add(version);
            }
            return listVersion;
        }

        /// <summary>
        /// 切换界面语言
        /// </summary>
        public void ChangeLanguageValueRd(string languageStr) {
            // Maps the language window's display label to a code and, for four of the languages,
            // to a thread UI culture. It saves the choice, applies it through LanguageChoose, and
            // then refreshes every child window and the status labels. French and German set only
            // the code and leave CurrentUICulture as it was.
            try {
                string languageType = "";
                switch (languageStr) {
                    case "中文简体":
                    case "Chinese":
                        languageType = "zh-chs";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("zh-CN");
                        break;
                    case "中文繁體":
                        languageType = "zh-cht";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("zh-HK");
                        break;
                    case "English":
                        languageType = "en";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                        break;
                    case "русский язык":
                        languageType = "ru";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
                        break;
                    case "French":
                        languageType = "fr";
                        break;
                    case "German":
                        languageType = "de";
                        break;
                }
                // An unmatched label leaves languageType empty, and that empty code is still
                // stored, saved and applied.
                this.currentLang= languageType;
                // This save is the only difference from ChangeLanguageValue, so the two switch
                // blocks and refresh lists must be kept in step.
                this.saveLanguageSetting();
                BravoNia.Tool.LanguageChoose.Lang = languageType;
                BravoNia.Tool.LanguageChoose.change(languageType, this);
                SetAboutValue();
                SetLanguageValue();
                SetSoftWindowValue();
                SetShortcutArrayValue();
                SetStartWindowValue();
                // The online texts are used only when the port is open and isOnline is also set;
                // either one false selects the offline texts. These lookups must come after
                // LanguageChoose.change so they pick up the new language's resources.
                if (serial.IsOpen && isOnline)
                {
                    this.lockText.Content = this.FindResource("onLine1").ToString();
                    this.NotOnlineText.Content = this.FindResource("offLine").ToString();
                    this.OnlineButton.Content = this.FindResource("close").ToString();
                }
                else
                {
                    this.NotOnlineText.Content = this.FindResource("offLine1").ToString();
                    this.lockText.Content = this.FindResource("offLine").ToString();
                    this.OnlineButton.Content = this.FindResource("open").ToString();
                }
                // The DataGrid headers are set in code rather than through resources, so they are
                // rewritten on every language change.
                this.DataGridTextColumn3.Header = this.FindResource("readingNum").ToString();
                this.DataGridTextColumn2.Header = this.FindResource("readingTime").ToString();
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 切换界面语言
        /// </summary>
        public void ChangeLanguageValue(string languageStr) {
            // Applies a language exactly as ChangeLanguageValueRd does, but without calling
            // saveLanguageSetting, so the choice is not saved.
            try {
                string languageType = "";
                switch (languageStr) {
                    case "中文简体":
                    case "Chinese":
                        languageType = "zh-chs";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("zh-CN");
                        break;
                    case "中文繁體":
                        languageType = "zh-cht";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("zh-HK");
                        break;
                    case "English":
                        languageType = "en";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                        break;
                    case "русский язык":
                        languageType = "ru";
                        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
                        break;
                    case "French":
                        languageType = "fr";
                        break;
                    case "German":
                        languageType = "de";
                        break;
                }
                this.currentLang = languageType;
                BravoNia.Tool.LanguageChoose.Lang = languageType;
                BravoNia.Tool.LanguageChoose.change(languageType, this);
                SetAboutValue();
                SetLanguageValue();
                SetSoftWindowValue();
                SetShortcutArrayValue();
                SetStartWindowValue();
                if (serial.IsOpen && isOnline)
                {
                    this.lockText.Content = this.FindResource("onLine1").ToString();
                    this.NotOnlineText.Content = this.FindResource("offLine").ToString();
                    this.OnlineButton.Content = this.FindResource("close").ToString();
                }
                else
                {
                    this.NotOnlineText.Content = this.FindResource("offLine1").ToString();
                    this.lockText.Content = this.FindResource("offLine").ToString();
                    this.OnlineButton.Content = this.FindResource("open").ToString();
                }
                this.DataGridTextColumn3.Header = this.FindResource("readingNum").ToString();
                this.DataGridTextColumn2.Header = this.FindResource("readingTime").ToString();
            } catch (System.Exception ex) {
            }
        }
        /// <summary>
        /// 开机界面语言切换
        /// </summary>
        private void SetStartWindowValue() {
            // Only the start window's title follows the language. A missing titleName resource is
            // caught, and the old title stays.
            try {
                this.startWindow.TitleLable.Content = this.FindResource("titleName").ToString();
            } catch (System.Exception ex) {
            }
        }
        /// <summary>
        /// 弹出框语言切换
        /// </summary>
        private void SetInfoWindowValue(string titleStr, string contentStr) {
            // titleStr and contentStr are resource keys, not display text. Hiding first matters
            // because WPF's ShowDialog accepts only a hidden window, so a visible
            // informationWindow can still be reopened modally.
            try {
                this.informationWindow.Hide();
                this.informationWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                this.informationWindow.TitleLable.Content = this.FindResource(titleStr).ToString();
                this.informationWindow.showText.Text = this.FindResource(contentStr).ToString();
                this.informationWindow.SureButton.Content = this.FindResource("confirm").ToString();
                this.informationWindow.Owner = this;
                this.informationWindow.ShowDialog();
            } catch (System.Exception ex) {
                string ss = ex.ToString();
            }
        }
        /// <summary>
        /// 关于界面语言切换
        /// </summary>
        private void SetAboutValue() {
            // Sets the owner and start location as well as the texts, so OpenAboutWindow_Click
            // finds the window ready. "Version: V" is a resource key here, not the text itself.
            try {
                this.aboutWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                this.aboutWindow.Owner = this;
                this.aboutWindow.AboutLable.Content = this.FindResource("about").ToString();
                this.aboutWindow.aboutText1.Text = this.FindResource("Version: V").ToString();
                this.aboutWindow.aboutText2.Text = this.FindResource("Web").ToString();
                this.aboutWindow.aboutText3.Text = this.FindResource("Email").ToString();
                this.aboutWindow.aboutText4.Text = this.FindResource("hotline").ToString();
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 语言弹出框语言切换
        /// </summary>
        private void SetLanguageValue() {
            // Only the language window's label is refreshed here.
            try {
                this.languageWindow.LanguageLable.Content = this.FindResource("language").ToString();
            } catch (System.Exception ex) {
            }
        }

        /// <summary>
        /// 修改软件更新弹出框语言
        /// </summary>
        private void SetSoftWindowValue() {
            // Relabels the update dialog and re-sets its owner and start location. The version
            // values themselves are filled in by SoftWindow_Click.
            try {
                this.softWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                this.softWindow.Owner = this;
                this.softWindow.TitleLable.Content = this.FindResource("softUpdate").ToString();
                this.softWindow.CurrentSoftVersion.Content = this.FindResource("CurrSoftVer").ToString();
                this.softWindow.LatestSoftVersion.Content = this.FindResource("latestVersion").ToString();
                this.softWindow.SureButton.Content = this.FindResource("confirm").ToString();
            } catch (System.Exception ex) {
            }
        }
    }
}
