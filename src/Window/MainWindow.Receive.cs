/*
 * Handles the device link for the main window: sending request frames over a serial port or over a
 * list of Wi-Fi client sockets, reading back the replies and routing them to handlers that update
 * the UI, plus a few HTTP, image and file helpers. A send arms receivePortTimer when a reply is
 * expected. Each reply is sorted by AnalysisData using shared flags (isFirstBootSend,
 * isFirstAppSend, isQueryLuminance, the upgrade flags) and productMode. If no reply comes,
 * ReceivePortTimer_Tick reads the same flags to decide what the timeout means. Startup goes
 * through a bootloader probe, then an identification query, then a follow-up read, and only after
 * that is the polling loop enabled.
 */
using InteractiveDataDisplay.WPF;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BravoNia.Model;
using System.Windows.Threading;
using System.Resources;
using System.Linq;

namespace BravoNia.Window
{
    public partial class MainWindow : System.Windows.Window
        {
        /// <summary>
        /// Sends an HTTP GET to url and returns the whole response body as raw text, decoded as
        /// UTF-8 and not parsed. The firmware window's NowBorder acts as a status light: green and
        /// enabled on success, red and disabled on any exception.
        /// </summary>
        private string GetFirmVersionUrlJson(string url)
        {
            // Stays empty when the request or the read throws, so callers receive "" on failure
            // instead of an exception.
            string result = "";

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";

                using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();//获取响应的字符串流
                StreamReader sr = new StreamReader(stream, Encoding.GetEncoding("UTF-8"));
                // ReadToEnd buffers the entire body in memory before the streams are closed.
                var responseText = sr.ReadToEnd();
                sr.Close();
                stream.Close();//关闭响应流对象

                result = responseText;

                // The light is only set after the body has been read completely, so a failure
                // partway through the read still shows red.
                firmWareWindow.NowBorder.Background = ChangeSignalLamp("#0f0");
                firmWareWindow.NowBorder.IsEnabled = true;

            }
            catch(System.Exception ex)
            {
                // Every exception from creating, sending or reading the request ends here and is
                // reported only through the light.
                firmWareWindow.NowBorder.Background = ChangeSignalLamp("#CD0000");
                firmWareWindow.NowBorder.IsEnabled = false;

            }

            return result;
        }

            /// <summary>
            /// Downloads url into the shared firmUpFileByte buffer from offset 0 and records the
            /// byte count in firmUpByteCount. Bytes after firmUpByteCount are left over from
            /// earlier contents. Exceptions from the request or the read propagate to the caller.
            /// </summary>
            public void HttpDownloadFile(string url)
            {
                int totalRead = 0;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream stream = response.GetResponseStream();
                // Reads in blocks of up to 1024 bytes. A read of 0 means the end of the stream and
                // ends the loop.
                byte[] chunk = new byte[1024];
                int readCount = stream.Read(chunk, 0, chunk.Length);
                while (readCount > 0)
                {
                    // Refuses any block that would run past the end of the buffer. Example: with a
                    // 4096-byte buffer and totalRead at 3584, a 1024-byte block needs more than
                    // the 512 bytes left, so it throws. A final 512-byte block would still fit.
                    if (readCount > firmUpFileByte.Length - totalRead)
                    {
                        stream.Close();
                        throw new InvalidDataException("Firmware file exceeds upgrade buffer size");
                    }
                    Array.Copy(chunk, 0, firmUpFileByte, totalRead, readCount);
                    totalRead += readCount;

                    readCount = stream.Read(chunk, 0, chunk.Length);
                }

                // Set only after the whole stream has been read; when the method throws, the
                // previous count stays in place.
                firmUpByteCount = totalRead;

                stream.Close();
            }

            /// <summary>
            /// Loads an image file and returns a separate in-memory copy. The copy has the same
            /// pixel size and DPI, and the source Bitmap is disposed, so the file is no longer held
            /// by GDI+. The caller owns the returned image and must dispose it.
            /// </summary>
            public System.Drawing.Image LoadImage(string path)
            {
                //Image需要using System.Drawing
                Bitmap bitmap = new Bitmap(path);
                float DpiX = bitmap.HorizontalResolution;
                float DpiY = bitmap.VerticalResolution;
                // Without SetResolution the new bitmap would use the default DPI, and DrawImage
                // would scale the source to match that DPI.
                Bitmap temp = new Bitmap(bitmap.Width, bitmap.Height);
                temp.SetResolution(DpiX, DpiY);
                Graphics g = System.Drawing.Graphics.FromImage(temp);
                g.DrawImage(bitmap, 0, 0);
                g.Dispose();
                // The source bitmap is disposed only after drawing, because DrawImage still needs
                // to read its pixels.
                bitmap.Dispose();       //释放资源
                return temp;
            }

            /// <summary>
            /// Encodes an image as BMP bytes, whatever format it was loaded from, and returns a new
            /// array holding the whole encoded stream.
            /// </summary>
            public static byte[] ImageToBytes(System.Drawing.Image image)
            {
                System.Drawing.Imaging.ImageFormat format = image.RawFormat;
                using (MemoryStream ms = new MemoryStream())
                {

                    // Saving always uses the BMP encoder, so a PNG or JPEG input also comes out as
                    // BMP bytes.
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    byte[] imagebytes = new byte[ms.Length];
                    // Save leaves the position at the end of the stream, so it is moved back to 0
                    // before the bytes are copied out.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.Read(imagebytes, 0, imagebytes.Length);
                    return imagebytes;
                }
            }

            /// <summary>
            /// Writes the whole array to filePath. FileMode.Create replaces an existing file, so an
            /// old file that is longer than the new data does not keep a leftover tail.
            /// </summary>
            public static void ByteToFile(byte[] byteArray, string filePath)
            {
                try
                {
                    // The using closes the stream either way; a failed write reaches the caller.
                    using (FileStream stream = new FileStream(filePath, FileMode.Create))
                    {
                        stream.Write(byteArray, 0, byteArray.Length);
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
            }

            /// <summary>
            /// Sends one request frame and returns true unless an exception escapes the send or the
            /// Wi-Fi socket list is empty. Over serial, byte 0 is set to addressByte and the frame
            /// goes through GetRealCrcByte only when isCrc is true; the Wi-Fi path does both every
            /// time. isOverTime arms receivePortTimer so a missing reply is caught, and isSendLoop
            /// arms loopReceiveTimer.
            /// </summary>
            public bool SendPortData(byte[] sendbyte, bool isOverTime, bool isCrc)
            {
                try
                {
                    // The link type is decided by isWifiConnect alone. When it is false, the
                    // socket list is not used at all.
                    if (!isWifiConnect)
                    {
                        // If the port is closed, nothing is written and no reply timer is started,
                        // but the method still returns true.
                        if (serial.IsOpen)
                        {
                            if (isCrc)
                            {
                                // This writes into the caller's array before sendbyte is rebound
                                // to the result of GetRealCrcByte. A caller that reuses its frame
                                // therefore sees the address byte changed.
                                sendbyte[0] = (byte)addressByte;
                                sendbyte = GetRealCrcByte(sendbyte);
                            }

                            // The frame is written before the timer starts, so the timeout covers
                            // only the time spent waiting for the reply.
                            serial.Write(sendbyte, 0, sendbyte.Length);

                            if (isOverTime)
                            {
                                receivePortTimer.Start();
                            }
                        }
                    }
                    else
                        {
                            // Over Wi-Fi the address and CRC step ignores isCrc. A frame that the
                            // serial path would send raw still goes through GetRealCrcByte here.
                            sendbyte[0] = (byte)addressByte;
                            sendbyte = GetRealCrcByte(sendbyte);

                            // With no connected clients, the session is closed and the user is
                            // told before anything is sent. This is the only path that returns
                            // false without an exception.
                            if (clientScoketList.Count == 0)
                            {
                                isWifiOnline = false;
                                OnlineCloseConfig();
                                OpenInfoWindow("local_F", "Connection closed");
                                return false;
                            }

                        // The same frame goes to every client socket. A failure on one socket is
                        // caught inside the loop and does not stop the sends to the rest.
                        for (int Wi = 0; Wi < clientScoketList.Count; Wi++)
                        {
                            try
                            {
                                clientScoketList[Wi].Send(sendbyte, sendbyte.Length, System.Net.Sockets.SocketFlags.None);
                                if (isOverTime)
                                {
                                    receivePortTimer.Start();
                                }
                            }
                            catch(Exception ex)
                            {
                                // The reply timer is still started after a failed socket send, so
                                // a client that did not receive the frame ends up reported by the
                                // timeout.
                                if (isOverTime)
                                {
                                    receivePortTimer.Start();
                                }
                            }
                        }
                        }

                    // ReceivePortData stops loopReceiveTimer on serial input. If the timer ticks
                    // first, LoopReceiveTimer_Tick treats the supply as unreachable.
                    if (isSendLoop)
                    {
                        loopReceiveTimer.Start();
                    }

                    // True means only that no exception escaped. It does not mean a reply arrived
                    // or even that bytes were written.
                    return true;
                }
                catch (Exception ex)
                {
                    // A failed send gets no reply; the reply timeout then reports it.
                    if (isOverTime)
                    {
                        receivePortTimer.Start();
                    }
                    return false;
                }
            }

            /// <summary>
            /// Fires when loopReceiveTimer runs out before serial input stops it. While polling is
            /// active, this reports the lost supply and closes the session. It does not stop the
            /// timer itself.
            /// </summary>
            private void LoopReceiveTimer_Tick(object sender, EventArgs e)
            {
                try
                {
                    if (isSendLoop)
                    {
                        OpenInfoWindow("local_F", "Cannot connect supply");
                        OnlineCloseConfig();
                    }
                }
                catch (Exception ev)
                {

                }
            }

            /// <summary>
            /// Runs when a send made with isOverTime gets no reply in time. It stops itself first,
            /// so each send produces at most one timeout. The flags are tested in a fixed order,
            /// and that order decides what the timeout means: a silent bootloader probe moves on to
            /// the application query, while a silent query or upgrade closes the session.
            /// </summary>
            private void ReceivePortTimer_Tick(object sender, EventArgs e)
            {
                try
                {
                    // Stopping comes first so that the resend in the boot branch can start the
                    // timer again for its own reply.
                    receivePortTimer.Stop();

                    // No reply to the bootloader probe is treated as "not in bootloader". In
                    // product mode 0, the application identification frame is sent next and
                    // isFirstAppSend is set so its own timeout lands in the next branch.
                    if (isFirstBootSend)
                    {
                        isFirstBootSend = false;
                        if (productMode == 0)
                        {
                            isFirstAppSend = true;
                            // Byte 0 is overwritten with addressByte and the last two bytes are
                            // replaced by GetRealCrcByte before sending, because isCrc is true.
                            byte[] basesentByte = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x04, 0x00, 0x00 };
                            SendPortData(basesentByte, true, true);
                        }
                    }
                    else if (isFirstAppSend)
                    {
                        // Neither the bootloader probe nor the identification query got an answer,
                        // so the connection attempt is abandoned.
                        isFirstAppSend = false;
                        if (productMode == 0)
                        {
                            OnlineCloseConfig();

                            OpenInfoWindow("local_F", "Device Response Timeout!");
                        }

                    }
                    else if (isFirmUpgrade)
                    {
                        // An upgrade timeout resets the block counter and sets the progress bar to
                        // -1 before the upgrade state is released and the session closes.
                        firmUpSendCount = 0;
                        UpProgressBar(-1, "local_L");

                        SetFirmUpStateEvent(true);

                        OnlineCloseConfig();
                        OpenInfoWindow("local_N", "Device Response Timeout!");
                    }
                    else if (isLogoUpgrade)
                    {
                        UpProgressBar(-1, "local_L");
                        logoUpSendCount = 0;

                        SetLogoUpStateEvent(true);

                        OnlineCloseConfig();
                        OpenInfoWindow("local_N", "Device Response Timeout!");
                    }
                    else if (isQueryLuminance)
                    {
                        // A missing reply to the follow-up read is not fatal. The canvas is
                        // enabled and polling starts just as it would after a 7-byte reply in
                        // AnalysisRead3Data, only without updating BrightSlider.
                        isQueryLuminance = false;
                        AllCanvas.IsEnabled = true;

                        loopPortTimer.Start();
                        isSendLoop = true;
                    }
                    else
                    {
                        // For Wi-Fi links, a timeout counts as a failed connection only until the
                        // first identification reply (isFirstWifiReceive) has been seen.
                        if (isWifiConnect)
                        {
                            if (!isFirstWifiReceive)
                            {
                                OpenInfoWindow("local_F", "Cannot connect supply");

                                OnlineCloseConfig();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The timer is stopped here unless the serial port is being closed; in that
                    // case the timer is left alone.
                    if (!isCloseingSerial)
                    {
                        receivePortTimer.Stop();
                    }
                }

            }

            /// <summary>
            /// Serial DataReceived handler, which runs on a thread-pool thread. During a firmware
            /// or logo upgrade, bytes are read and parsed right away on that thread. Otherwise
            /// reading and parsing are queued to the UI thread at Send priority.
            /// </summary>
            private void ReceivePortData(object sender, SerialDataReceivedEventArgs e)
            {
                if (e.EventType == SerialData.Chars)
                {
                    // An event whose bytes have already been read by an earlier handler is
                    // skipped.
                    if (serial.BytesToRead > 0)
                    {
                        try
                        {
                            // Any serial input counts as the supply being alive and stops the
                            // polling watchdog.
                            loopReceiveTimer.Stop();

                            // In the upgrade path, AnalysisData ends in the productMode -1 branch,
                            // which marshals the upgrade handlers to the UI thread itself.
                            if (isStartFirmUp || isStartLogoUp)
                            {
                                byte[] receiveData = ReadSerialReceive();

                                AnalysisData(receiveData);
                            }
                            else
                            {
                                // The bytes are read when the dispatcher runs AnalysisReceiveData,
                                // not at event time, so the read includes anything that arrived in
                                // between.
                                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new OnlineOpenConfigDelegate(AnalysisReceiveData));
                            }

                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// Reads whatever ReadSerialReceive returns at the moment the dispatcher runs this,
            /// then hands it to the shared parser.
            /// </summary>
            private void AnalysisReceiveData()
            {
                byte[] receiveData = ReadSerialReceive();
                AnalysisData(receiveData);
            }

            /// <summary>
            /// Central router for every reply. The branches are tried in a fixed order: bootloader
            /// probe, application identification, upgrade mode (productMode -1), then normal mode
            /// (productMode 1). Only the first matching branch runs. Empty and single-byte input is
            /// ignored, and any exception is swallowed, so a malformed frame is simply dropped.
            /// </summary>
            private void AnalysisData(byte[] receiveByte)
            {
                try
                {
                    if (receiveByte.Length != 0)
                    {
                        // Any Wi-Fi data forces normal mode and clears the probe flags, so Wi-Fi
                        // replies always reach the productMode 1 branch and never the bootloader
                        // or identification branches.
                        if (isWifiConnect)
                        {
                            isFirstBootSend = false;
                            isFirstAppSend = false;
                            productMode = 1;
                        }

                        // The check happens after the Wi-Fi flags are set, so even a one-byte
                        // Wi-Fi reply switches the mode.
                        if (receiveByte.Length == 1)
                        {
                            return;
                        }

                        string hexString = "";

                        #region Bootloader模式
                        // The reply to the probe is matched by its hexadecimal text. A reply that
                        // does not contain "55AA" is ignored here, and the pending timeout then
                        // moves on to the application query.
                        if (isFirstBootSend)
                        {
                            hexString = ByteToStr(receiveByte);
                            // Matching is a substring test anywhere in the hex text, so the
                            // pattern may sit at any offset within the reply.
                            if (hexString.Contains("55AA"))
                            {
                                productMode = -1;
                                isFirstAppSend = false;
                                isFirstBootSend = false;
                                receivePortTimer.Stop();

                                lockText.Content = this.FindResource("local_G").ToString();
                                ButtonLamp.Background = ChangeSignalLamp("#00F");

                                PatternInfo(this.FindResource("local_M").ToString() + "...");

                                // This frame is sent as-is: no address byte, no CRC and no reply
                                // timeout.
                                byte[] sendByte = StrTobyte("5533445A");
                                SendPortData(sendByte, false, false);
                            }
                        }
                        #endregion

                        #region 非Bootloader模式
                        //非Bootloader模式下
                        else if (isFirstAppSend)
                        {
                            // Any reply to the identification query confirms application mode and
                            // stops its timeout, even if the frame then fails the length or CRC
                            // checks.
                            productMode = 1;
                            isFirstBootSend = false;
                            isFirstAppSend = false;
                            receivePortTimer.Stop();

                            lockText.Content = this.FindResource("local_G").ToString();
                            ButtonLamp.Background = ChangeSignalLamp("#00F");

                            // The frame goes through JudgeReceiveByteSingle first. Its result has
                            // to be exactly 13 bytes with a valid CRC before any field is parsed.
                            receiveByte = JudgeReceiveByteSingle(receiveByte);

                            if (receiveByte.Length == 13)
                            {
                                bool isCrcValid = JudgeReceiveCrc(receiveByte);
                                if (isCrcValid)
                                {
                                    // Big-endian 16-bit model number from bytes 3 and 4. Example:
                                    // 0x01, 0x2C gives (1 << 8) | 44 = 300, so the string is
                                    // "300".
                                    productModelNumber = ((receiveByte[3] << 8) | receiveByte[4]).ToString();
                                    // Bytes 9 and 10 form a number in hundredths, and the dot is
                                    // removed after formatting. Example: 0x00, 0x7B is 123, which
                                    // gives 1.23, then "1.23", then "123", so the result is
                                    // "local_R123".
                                    firmVersionNum = "local_R" + ((double)((receiveByte[9] << 8) | receiveByte[10]) / 100).ToString("f2").Replace(".", "");
                                    // Bytes 5 to 8 are passed to Get32Num. Its decimal string is
                                    // padded with leading zeros to at least eight characters.
                                    serialNumber = Get32Num(receiveByte[5], receiveByte[6], receiveByte[7], receiveByte[8]).ToString().PadLeft(8, '0');

                                    // The model table is searched by exact string match on
                                    // modelNumber; the first entry that matches wins.
                                    currentProductModel = productModelLists.Find(productModel =>
                                    {
                                        return (productModel.modelNumber == productModelNumber);
                                    });
                                    // An unknown model closes the session and returns early, so
                                    // the follow-up query below is never sent.
                                    if (currentProductModel == null)
                                    {
                                        OnlineCloseConfig();
                                        OpenInfoWindow("local_F", "Error reading DC2405D file, Please check file！");
                                        return;
                                    }
                                    else
                                    {
                                        currentDecimal = currentProductModel.currentDecimal;
                                        voltageDecimal = currentProductModel.voltageDecimal;
                                        powerDecimal = currentProductModel.powerDecimal;

                                        // Both the working and the stored maximums take the
                                        // model's values; the minimums are set only in their
                                        // stored copies.
                                        maxCurrentValue0 =  maxCurrentValue = currentProductModel.maxCurrentValue;
                                        maxVoltageValue0 =  maxVoltageValue = currentProductModel.maxVoltageValue;

                                        minCurrentValue0 = currentProductModel.minCurrentValue;
                                        minVoltageValue0 = currentProductModel.minVoltageValue;

                                        HaveProductModelEvent();
                                        SetProductInfo(firmVersionNum);
                                    }
                                }
                            }

                            // When the frame was too short or failed its CRC, the model fields are
                            // left as they were, but the flow still moves on to the follow-up
                            // query.
                            PatternInfo(this.FindResource("local_S").ToString() + "...");

                            isQueryLuminance = true;

                            // isQueryLuminance routes this query's timeout in
                            // ReceivePortTimer_Tick; its 7-byte reply is handled in
                            // AnalysisRead3Data.
                            byte[] basesentByte = { 0x01, 0x03, 0x00, 0x48, 0x00, 0x01, 0x00, 0x00 };
                            SendPortData(basesentByte, true, true);

                        }
                        #endregion

                        #region 升级
                        else if (productMode == -1)
                        {
                            // In upgrade mode the raw frame goes to the firmware or logo handler,
                            // or to AnalysisByteBoot when no upgrade is running. Each is queued on
                            // the UI thread.
                            if (isStartFirmUp)
                            {
                                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(UpFirmEvent), receiveByte);
                            }
                            else if (isStartLogoUp)
                            {
                                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(UpLogoEvent), receiveByte);
                            }
                            else
                            {
                                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(AnalysisByteBoot), receiveByte);
                            }
                        }
                        #endregion

                        else if (productMode == 1)
                        {
                            if (receiveByte.Length > 5)
                            {
                                // The function code is taken from the frame before
                                // JudgeReceiveByteSingle runs, so the dispatch below uses the
                                // original byte 1. It is compared as a decimal string; for
                                // example, 0x10 becomes "16".
                                string functionCode = receiveByte[1].ToString();
                                byte byte2 = receiveByte[2];

                                // An 81-byte, function-3 frame with a valid CRC is treated as the
                                // polled status block and goes to AnalysisByteLoop without the
                                // single-frame step. If the CRC fails, it falls through to the
                                // general path.
                                if (receiveByte.Length == 81)
                                {
                                    if (receiveByte[1].ToString() == "3")
                                    {
                                        if (JudgeReceiveCrc(receiveByte))
                                        {
                                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(AnalysisByteLoop), receiveByte);
                                            return;
                                        }
                                    }
                                }

                                // Replies that fail the CRC check are dropped silently. A pending
                                // reply timer keeps running and may report a timeout later.
                                receiveByte = JudgeReceiveByteSingle(receiveByte);
                                bool isCrcValid = JudgeReceiveCrc(receiveByte);
                                if (isCrcValid)
                                {
                                    // Function codes other than 3, 6 and 16 are accepted by the
                                    // CRC check but ignored.
                                    if (functionCode == "3")//Read 3 Data
                                    {
                                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(AnalysisRead3Data), receiveByte);
                                    }
                                    else if (functionCode == "6")//Write 6 Data
                                    {
                                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(AnalysisWrite6Data), receiveByte);
                                    }
                                    else if (functionCode == "16")
                                    {
                                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(AnalysisWrite16Data), receiveByte);
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// Handles function-3 replies on the UI thread, choosing the branch by total frame
            /// length: 7 for the follow-up read, 15 for Wi-Fi identification, 13 for a quick-data
            /// preset and 21 for eight 16-bit values shown on the calibration panel. Any other
            /// length is ignored.
            /// </summary>
            private void AnalysisRead3Data(byte[] receiveByte)
            {

                try
                {
                    // The 7-byte reply finishes startup. It clears the query flag, takes the value
                    // from bytes 3 and 4 into BrightSlider, enables the canvas and starts polling.
                    if (receiveByte.Length == 7)
                    {
                        receivePortTimer.Stop();
                        isQueryLuminance = false;

                        // Example: bytes 0x00, 0x50 give (0 << 8) | 80 = 80.
                        int brightness = (receiveByte[3] << 8) | receiveByte[4];
                        BrightSlider.Value = brightness;

                        AllCanvas.IsEnabled = true;

                        loopPortTimer.Start();
                        isSendLoop = true;

                    }
                    else if (receiveByte.Length == 15)
                    {
                        // Wi-Fi identification uses the same field offsets as the 13-byte serial
                        // reply in AnalysisData, but in a 15-byte frame.
                        receivePortTimer.Stop();

                        WifiLockText.Content = this.FindResource("local_G").ToString();
                        WifiButtonLamp.Background = ChangeSignalLamp("#00F");
                        // Setting isFirstWifiReceive stops later Wi-Fi timeouts from being
                        // reported as a failed connection.
                        isFirstWifiReceive = true;

                        string modelNumberText = ((receiveByte[3] << 8) | receiveByte[4]).ToString();
                        productModelNumber = ((receiveByte[3] << 8) | receiveByte[4]).ToString();
                        firmVersionNum = "local_R" + ((double)((receiveByte[9] << 8) | receiveByte[10]) / 100).ToString("f2").Replace(".", "");
                        serialNumber = Get32Num(receiveByte[5], receiveByte[6], receiveByte[7], receiveByte[8]).ToString().PadLeft(8, '0');

                        // As on serial, an unknown model closes the session and returns before the
                        // follow-up query.
                        currentProductModel = productModelLists.Find(productModel =>
                        {
                            return (productModel.modelNumber == productModelNumber);
                        });
                        if (currentProductModel == null)
                        {
                            OnlineCloseConfig();
                            OpenInfoWindow("local_F", "Error reading DC2405D file, Please check file！");
                            return;
                        }
                        else
                        {
                            currentDecimal = currentProductModel.currentDecimal;
                            voltageDecimal = currentProductModel.voltageDecimal;
                            powerDecimal = currentProductModel.powerDecimal;

                            maxCurrentValue0 = maxCurrentValue = currentProductModel.maxCurrentValue;
                            maxVoltageValue0 = maxVoltageValue = currentProductModel.maxVoltageValue;

                            minCurrentValue0 = currentProductModel.minCurrentValue;
                            minVoltageValue0 = currentProductModel.minVoltageValue;

                        }

                        HaveProductModelEvent();
                        SetProductInfo(firmVersionNum);

                        // The follow-up read is sent the same way as on serial, so its 7-byte
                        // reply comes back to the first branch of this method.
                        isQueryLuminance = true;

                        byte[] basesentByte = { 0x01, 0x03, 0x00, 0x48, 0x00, 0x01, 0x00, 0x00 };
                        SendPortData(basesentByte, true, true);
                    }
                    else if (receiveByte.Length == 13)
                    {
                        // Shows four preset values, each in two text boxes: voltage and OVP from
                        // bytes 3–4 and 7–8 using voltageDecimal, current and OCP from bytes 5–6
                        // and 9–10 using currentDecimal.
                        shortcutArrayWindow.Owner = this;

                        shortcutArrayWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                        // The divisor argument is 10 to the power of the decimal count; for
                        // voltageDecimal 2 that is 100.
                        shortcutArrayWindow.UsetDataTextW.Text = shortcutArrayWindow.u_setText.Text = GetfixedValue(((receiveByte[3] << 8) | receiveByte[4]), Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1);
                        shortcutArrayWindow.IsetDataTextW.Text = shortcutArrayWindow.i_setText.Text = GetfixedValue(((receiveByte[5] << 8) | receiveByte[6]), Math.Pow(10, currentDecimal), currentDecimal, 4, 1);
                        shortcutArrayWindow.SovpDataTextW.Text = shortcutArrayWindow.s_ovpText.Text = GetfixedValue(((receiveByte[7] << 8) | receiveByte[8]), Math.Pow(10, voltageDecimal), voltageDecimal, 4, 1);
                        shortcutArrayWindow.SocpDataTextW.Text = shortcutArrayWindow.s_ocpText.Text = GetfixedValue(((receiveByte[9] << 8) | receiveByte[10]), Math.Pow(10, currentDecimal), currentDecimal, 4, 1);

                        shortcutArrayWindow.DataNum.Content = "local_E" + quickDataNum.ToString();

                        shortcutArrayWindow.Owner = this;
                        shortcutArrayWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        // ShowDialog is modal. This handler does not return until the preset
                        // window closes, and the dispatcher keeps pumping other messages while it
                        // waits.
                        shortcutArrayWindow.ShowDialog();

                    }
                    else if (receiveByte.Length == 21)
                    {
                        // The eight values are consecutive big-endian words from bytes 3 to 18,
                        // shown unscaled with a divisor of 1 and 0 decimals.
                        OutVoltageZeroText.Text = GetfixedValue(((receiveByte[3] << 8) | receiveByte[4]), 1, 0, 4, 1);
                        OutVoltageScaleText.Text = GetfixedValue(((receiveByte[5] << 8) | receiveByte[6]), 1, 0, 4, 1);
                        BackVoltageZeroText.Text = GetfixedValue(((receiveByte[7] << 8) | receiveByte[8]), 1, 0, 4, 1);
                        BackVoltageScaleText.Text = GetfixedValue(((receiveByte[9] << 8) | receiveByte[10]), 1, 0, 4, 1);
                        OutCurrentZeroText.Text = GetfixedValue(((receiveByte[11] << 8) | receiveByte[12]), 1, 0, 4, 1);
                        OutCurrentScaleText.Text = GetfixedValue(((receiveByte[13] << 8) | receiveByte[14]), 1, 0, 4, 1);
                        BackCurrentZeroText.Text = GetfixedValue(((receiveByte[15] << 8) | receiveByte[16]), 1, 0, 4, 1);
                        BackCurrentScaleText.Text = GetfixedValue(((receiveByte[17] << 8) | receiveByte[18]), 1, 0, 4, 1);

                        CheckLamp.Background = ChangeSignalLamp("#FF2400");

                        // Polling is resumed once the values have been shown.
                        loopPortTimer.Start();
                        isSendLoop = true;
                    }
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// Handles the echo of a single-register write (function 6). Bytes 2 and 3 hold the
            /// register address and bytes 4 and 5 the value. Only 8-byte frames are handled, and
            /// the address decides what changes in the UI.
            /// </summary>
            private void AnalysisWrite6Data(byte[] receiveByte)
            {
                try
                {
                    // A new Style is created only so the variable has a value; it is replaced
                    // before use in the output branch.
                    if (receiveByte.Length == 8)
                    {
                        Style tabItemStyle = new Style();

                        // Address 0x13 only turns the quick-data lamp red.
                        if (((receiveByte[2] << 8) | receiveByte[3]) == 0x13)
                        {
                            quickLamp.Background = ChangeSignalLamp("#FF2400");

                        }
                        else if (((receiveByte[2] << 8) | receiveByte[3]) == 0x36)
                        {
                            // Polling is restarted before the calibration panel reloads its values
                            // with AgainReadCheckData.
                            loopPortTimer.Start();
                            isSendLoop = true;

                            CheckLamp.Background = ChangeSignalLamp("#FF2400");

                            //设备接受密码：显示校准面板并读取校准值
                            CheckPasswordCanvas.Visibility = Visibility.Hidden;
                            CheckCanvas.Visibility = Visibility.Visible;
                            AgainReadCheckData();
                        }
                        else if (((receiveByte[2] << 8) | receiveByte[3]) >= 0x37 && ((receiveByte[2] << 8) | receiveByte[3]) <= 0x3E)
                        {
                            // A write to any address from 0x37 to 0x3E, inclusive, refreshes the
                            // calibration values the same way, but does not change panel
                            // visibility.
                            CheckLamp.Background = ChangeSignalLamp("#FF2400");

                            loopPortTimer.Start();
                            isSendLoop = true;

                            AgainReadCheckData();
                        }
                        else if (((receiveByte[2] << 8) | receiveByte[3]) == 0x12)
                        {
                            // Address 0x12 carries the output state. A value of 0 means off; any
                            // other value, for example 1, means on.
                            if (((receiveByte[4] << 8) | receiveByte[5]) == 0)
                            {
                                isOpen = false;

                                OpenBorder.Background = ChangeSignalLamp("#CD0000");
                                tabItemStyle = (Style)this.FindResource("myTabItem");
                                OpenButton.Style = tabItemStyle;
                            }
                            else
                            {
                                isOpen = true;

                                OpenBorder.Background = ChangeSignalLamp("#0f0");
                                tabItemStyle = (Style)this.FindResource("mySelectTabItem");
                                OpenButton.Style = tabItemStyle;

                                // After output is switched on, an active scan takes precedence:
                                // scanType 1 or 2 runs its scan. Only when there is no scan is the
                                // test chosen by testType 1, 2 or 3. With any other values,
                                // nothing more happens.
                                if (scanType == 1)
                                {
                                    FirstVoltageScanOperation();
                                }
                                else if(scanType == 2)
                                {
                                    FirstCurrentScanOperation();
                                }
                                else
                                if (testType == 1)
                                {
                                    TestFirstSendAutomatic();
                                }
                                else if (testType == 2)
                                {
                                    TestFirstSendManual();
                                }
                                else if (testType == 3)
                                {
                                    CarryOnTest();
                                }
                            }
                        }
                        else if (((receiveByte[2] << 8) | receiveByte[3]) == 0x48)
                        {
                            // Address 0x48 sets BrightSlider from the written value, the same
                            // value the 7-byte read reply supplies.
                            int brightness = (receiveByte[4] << 8) | receiveByte[5];
                            BrightSlider.Value = brightness;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// Handles the echo of a multi-register write (function 16). Bytes 2 and 3 hold the
            /// start address and only 8-byte frames are handled. Address 0x08 is accepted with no
            /// UI change, and any other address outside the listed ones is ignored.
            /// </summary>
            private void AnalysisWrite16Data(byte[] receiveByte)
            {
                try
                {
                    if (receiveByte.Length == 8)
                    {
                        // A block write at 0x30 only turns the time lamp red.
                        if (((receiveByte[2] << 8) | receiveByte[3]) == 0x30)
                        {
                            timeLamp.Background = ChangeSignalLamp("#FF2400");

                        }
                        else if (((receiveByte[2] << 8) | receiveByte[3]) >= 0x50 && ((receiveByte[2] << 8) | receiveByte[3]) <= 0x78)
                        {
                            // A write confirmed anywhere from 0x50 to 0x78 copies the edited
                            // preset values into their display fields, so the display changes only
                            // after the device acknowledges the write.
                            shortcutArrayWindow.u_setText.Text =  shortcutArrayWindow.UsetDataTextW.Text ;
                            shortcutArrayWindow.i_setText.Text =  shortcutArrayWindow.IsetDataTextW.Text ;
                            shortcutArrayWindow.s_ovpText.Text =  shortcutArrayWindow.SovpDataTextW.Text ;
                            shortcutArrayWindow.s_ocpText.Text =  shortcutArrayWindow.SocpDataTextW.Text; 

                            // The write controls are re-enabled and the write border goes red once
                            // the acknowledgement arrives.
                            shortcutArrayWindow.SureButton.IsEnabled = true;
                            shortcutArrayWindow.WriteButtonBorder.IsEnabled = true;
                            shortcutArrayWindow.WriteButtonBorder.Background =  ChangeSignalLamp("#CD0000");
                        }
                        else if (((receiveByte[2] << 8) | receiveByte[3]) == 0x08)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// Receives the 81-byte status frame, already on the UI thread, and queues ChangeLoopUi
            /// again at the default Normal priority. The display update therefore waits behind work
            /// queued at higher priority.
            /// </summary>
            private void AnalysisByteLoop(byte[] receiveByte)
            {
                try
                {
                    // The frame array is captured by the lambda, so it must not be reused before
                    // ChangeLoopUi runs.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ChangeLoopUi(receiveByte);
                    }));
                }
                catch (Exception ex)
                {
                }
            }

            /// <summary>
            /// Queues ChangeLoopUi on the UI thread at Send priority, so a status frame can be
            /// passed in from any thread.
            /// </summary>
            private void ChangeLoopUiDelegate(byte[] receiveByte)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new UpEventDelegate(ChangeLoopUi), receiveByte);
            }
    }
}
