/*
 * Loads a JPEG, lets the user pan, zoom, rotate and mirror it, and saves a fixed 320 by 240 crop
 * of the result as JPEG or PNG. Panning and zooming change a TransformGroup resource, scale first
 * and translate second, through mouse drag, the wheel and arrow buttons; rotation changes
 * RotationAngle; mirroring rewrites the pixels of ImageBrush's source through a System.Drawing
 * bitmap. After each load, pan, zoom, rotation or mirror, RefreshNewImage renders MasterImage,
 * converts it to System.Drawing and back, and crops it into newImage, which is what saving writes
 * before the selectPicture event reports the path. The window also hides instead of closing,
 * toggles maximized state, drags by its title, and recolours borders from palette buttons. Most
 * handlers discard any exception, so a failed step leaves the display as it was.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using Brush = System.Windows.Media.Brush;
using Button = System.Windows.Controls.Button;
using ColorConverter = System.Windows.Media.ColorConverter;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace BravoNia.Window
{
    /// <summary>
    /// ImageProcessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImageProcessWindow : System.Windows.Window
    {
        #region Variables

        /// <summary>
        /// Set by a left press on the rectangle and cleared on release; MasterImage_MouseMove only
        /// pans while it is true.
        /// </summary>
        private bool m_IsMouseLeftButtonDown = false;

        /// <summary>
        /// Last pointer position relative to the dragged rectangle. Each move adds the difference
        /// from this point to the translation and then stores the new point, so the offsets add up
        /// to the total drag.
        /// </summary>
        private System.Windows.Point m_PreviousMousePoint;

        /// <summary>
        /// Empty until a picture is chosen; the rotate and flip buttons do nothing while it is
        /// empty.
        /// </summary>
        private string selectPicturePath;

        /// <summary>
        /// File name of the chosen picture up to its first dot. The save, arrow and zoom buttons do
        /// nothing while it is empty, and it starts the suggested save name.
        /// </summary>
        private string selectPictureName;

        /// <summary>
        /// Path of the last file written by SaveImageButton_Click; it is what selectPicture
        /// receives.
        /// </summary>
        private string savePicturePath;

        /// <summary>
        /// Whether Big_Click or a title double-click last maximized the window; it picks which of
        /// the two button styles to apply on the next toggle.
        /// </summary>
        private bool isMainBig;
        #endregion Variables

        #region Events

        /// <summary>
        /// Receives the full path of the JPEG or PNG that was just written.
        /// </summary>
        public delegate void SelectPicture(string picturePath);

        /// <summary>
        /// Raised only from SaveImageButton_Click, and only once the written file exists on disk.
        /// </summary>
        public event SelectPicture selectPicture;
        #endregion Events


        #region Constructor

        /// <summary>
        /// Resets the picture state to empty strings and not-maximized before building the XAML
        /// content; an exception from InitializeComponent is discarded, so the window can be left
        /// without its controls.
        /// </summary>
        public ImageProcessWindow()
        {
            try
            {
                selectPicturePath = "";
                selectPictureName = "";
                savePicturePath = "";
                isMainBig = false;

                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }
        #endregion Constructor



        #region Event handler





        /// <summary>
        /// 拖动图片时的光标显示
        /// </summary>
        private void MasterImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Rectangle rectangle = sender as Rectangle;
                if (rectangle == null) return;


                // Releasing capture and clearing the flag ends the drag; later moves no longer pan
                // the picture.
                rectangle.ReleaseMouseCapture();
                m_IsMouseLeftButtonDown = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设置拖动图片时的光标显示
        /// </summary>
        private void MasterImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Rectangle rectangle = sender as Rectangle;
                if (rectangle == null) return;

                // Capturing the mouse keeps MouseMove arriving at the rectangle even when the
                // pointer leaves it during a drag.
                rectangle.CaptureMouse();
                m_IsMouseLeftButtonDown = true;
                // Stored in the rectangle's coordinates, the same space DoImageMove reads, so the
                // first delta is measured from the press point.
                m_PreviousMousePoint = e.GetPosition(rectangle);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 拖动图片处理
        /// </summary>
        private void MasterImage_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!(sender is Rectangle rectangle)) return;




                // Moves with no press recorded are ignored. DoImageMove also checks the live
                // button state, so a release that was never seen still stops panning.
                if (m_IsMouseLeftButtonDown)
                    DoImageMove(rectangle, e);


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 拖动图片
        /// </summary>
        private void DoImageMove(Rectangle rectangle, MouseEventArgs e)
        {
            try
            {
                // The button can be up even when the flag is set, for example if the release
                // happened where no up event arrived; then nothing moves.
                if (e.LeftButton != MouseButtonState.Pressed) return;

                // The group is looked up each time from MovePanel's resources; the casts below
                // rely on child 0 being the ScaleTransform and child 1 the TranslateTransform.
                var group =
                    MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                Debug.Assert(group != null);


                var translate = (TranslateTransform)group.Children[1];


                System.Windows.Point p2 = Mouse.GetPosition(MasterImage);

                System.Windows.Point p1 = e.GetPosition(rectangle);
                // The offset grows by the pointer's movement since the last event. With a previous
                // point of (10, 20) and a new one of (15, 18), X grows by 5 and Y shrinks by 2.
                translate.X += p1.X - m_PreviousMousePoint.X;
                translate.Y += p1.Y - m_PreviousMousePoint.Y;
                m_PreviousMousePoint = p1;

                RefreshNewImage();
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// 缩放图片处理
        /// </summary>
        private void MasterImage_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                // Unlike the zoom buttons, the wheel does not check that a picture has been
                // chosen.
                var group =
                    MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                Debug.Assert(group != null);
                var st = (ScaleTransform)group.Children[0];


                // A standard wheel notch of 120 changes the scale by 0.12. Zooming out stops at
                // 0.01, so the picture never vanishes or mirrors.
                st.ScaleX = Math.Max(0.01, st.ScaleX + e.Delta * 0.001);
                st.ScaleY = Math.Max(0.01, st.ScaleY + e.Delta * 0.001);

                // The crop is rebuilt after each wheel step so newImage follows the new scale.
                RefreshNewImage();


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// flieElement绘制到Bitmap
        /// </summary>
        /// <param name="element"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap ToBitmap(FrameworkElement element, int width = 0, int height = 0, int x = 0,
            int y = 0)
        {
            // A zero size means the element's laid-out size, truncated to whole pixels; an
            // ActualWidth of 400.7 gives 400.
            if (width == 0) width = (int)element.ActualWidth;
            if (height == 0) height = (int)element.ActualHeight;

            // The x and y arguments become RenderTargetBitmap's horizontal and vertical DPI;
            // RefreshNewImage passes 0 for both.
            RenderTargetBitmap rtb =
                new RenderTargetBitmap(width, height, x, y, PixelFormats.Default);

            // Renders the element with its current transforms, so the bitmap shows the picture as
            // panned, zoomed and rotated on screen.
            rtb.Render(element);

            // Returns null if the pixel copy fails, which makes RefreshNewImage throw when it uses
            // the result.
            System.Drawing.Bitmap bitmap = BitmapSourceToBitmap(rtb);
            return bitmap;
        }

        //剪切
        public static BitmapSource CutImage(BitmapSource bitmapSource, Int32Rect cut)
        {
            //计算Stride

            var stride = bitmapSource.Format.BitsPerPixel * cut.Width / 8;

            //创建Pixel数组

            var pixels = new byte[cut.Height * stride];

            //Copy像素

            bitmapSource.CopyPixels(cut, pixels, stride, 0);

            //为新的图片创建 BitmapSource

            return BitmapSource.Create(cut.Width, cut.Height, 0, 0, PixelFormats.Bgr32, null, pixels, stride);
        }
        /// <summary>
        /// 退出
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window is hidden, not closed, so the same instance keeps its picture and
                // transforms and can be shown again.
                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 最小化时放大或正常窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Big_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                Style ModelWindowStyle = new Style();

                // The flag, not WindowState, decides the direction, so it must stay in step with
                // any other code that maximizes or restores the window.
                if (!this.isMainBig)
                {
                    this.WindowState = WindowState.Maximized;
                    ModelWindowStyle = (System.Windows.Style)this.FindResource("BigModelStyle");
                    this.isMainBig = true;
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                    ModelWindowStyle = (System.Windows.Style)this.FindResource("NormalModelStyle");

                    this.isMainBig = false;

                }
                // The button's look is swapped between the two resource styles so it matches the
                // new state.
                BigButton.Style = ModelWindowStyle;
            }
            catch (Exception)
            {
            }

        }



        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Style ModelWindowStyle = new Style();

                // Only double clicks act here; single clicks fall through the switch and do
                // nothing.
                switch (e.ClickCount)
                {
                    case 2: //双击;
                        {
                            // The direction is chosen from the actual WindowState, and isMainBig
                            // is updated with it so Big_Click toggles the right way afterwards; a
                            // minimized window is left alone.
                            if (this.WindowState == WindowState.Maximized)
                            {
                                this.WindowState = WindowState.Normal;
                                this.WindowState = WindowState.Normal;
                                ModelWindowStyle = (System.Windows.Style)this.FindResource("NormalModelStyle");
                                this.isMainBig = false;


                                BigButton.Style = ModelWindowStyle;
                            }
                            else if (this.WindowState == WindowState.Normal)
                            {
                                this.WindowState = WindowState.Maximized;
                                ModelWindowStyle = (System.Windows.Style)this.FindResource("BigModelStyle");
                                this.isMainBig = true;
                                BigButton.Style = ModelWindowStyle;
                            }
                        }
                        break;
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove moves the window with the pointer while the left button is held; any
                // exception it raises is discarded.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 窗口关闭时隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling the close and hiding keeps this instance alive with its loaded
                // picture and settings.
                e.Cancel = true;
                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 添加图片
        /// </summary>
        private void SelectButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.IO.Stream ms = new System.IO.MemoryStream();
                //读文件
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                // The dialog lists only files with the .jpg extension.
                dialog.Filter = "jpg files ( *.jpg)| *.jpg";  //仅支持jpg格式

                if (dialog.ShowDialog().Value == true)
                {
                    selectPicturePath = dialog.FileName;
                    // The name is cut at the first dot, so "holiday.edit.jpg" gives "holiday".
                    string[] nameParts = System.IO.Path.GetFileName(selectPicturePath).Split('.');
                    if (nameParts.Length > 0)
                    {
                        selectPictureName = nameParts[0];
                    }

                    BitmapImage myBitmapImage = new BitmapImage();

                    myBitmapImage.BeginInit();
                    myBitmapImage.CacheOption = BitmapCacheOption.None;
                    myBitmapImage.UriCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                    //初始化bi
                    myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    // IgnoreImageCache makes choosing the same path again re-read the file instead
                    // of reusing a cached decode.
                    myBitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    myBitmapImage.UriSource = new Uri(selectPicturePath, UriKind.RelativeOrAbsolute);
                    myBitmapImage.EndInit();


                    // The picture goes into the brush that paints MasterImage. The scale, offset
                    // and rotation left from the previous picture are not reset.
                    ImageBrush.ImageSource = myBitmapImage;


                    RefreshNewImage();

                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 得到图片数据
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public byte[] GetPictureData(string imagePath)
        {

            // Reads the whole file into an array sized to the file's length and returns it.
            FileStream fs = new FileStream(imagePath, FileMode.Open);
            byte[] byData = new byte[fs.Length];
            fs.Read(byData, 0, byData.Length);
            fs.Close();
            return byData;
        }

        /// <summary>
        /// 图片旋转
        /// </summary>
        private void SpinButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPicturePath != "")
                {
                    // Each click adds 90 degrees and the angle is never wrapped, so four clicks
                    // give 360 and a fifth gives 450. The rotation is a display transform, so the
                    // brush's pixels stay as loaded.
                    RotationAngle.Angle = RotationAngle.Angle + 90;

                    RefreshNewImage();
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 垂直翻转
        /// </summary>
        private void FlipVertiallyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPicturePath != "")
                {
                    // The flip rewrites the pixels of the brush's own image, unlike rotation, so
                    // it stays in place under later rotations and pans.
                    Bitmap img = ImageSourceToBitmap(ImageBrush.ImageSource);
                    // A direction of 1 selects the top-to-bottom mirror in BitmapMirror.
                    BitmapMirror(img, img.Width, img.Height, 1);
                    ImageBrush.ImageSource = BitmapToBitmapImage(img);
                    img.Dispose();

                    RefreshNewImage();
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 水平翻转
        /// </summary>
        private void HorizontalFlipButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPicturePath != "")
                {
                    Bitmap img = ImageSourceToBitmap(ImageBrush.ImageSource);
                    // A direction of 0 selects the left-to-right mirror in BitmapMirror.
                    BitmapMirror(img, img.Width, img.Height, 0);
                    ImageBrush.ImageSource = BitmapToBitmapImage(img);
                    img.Dispose();

                    RefreshNewImage();
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        private void SaveImageButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPictureName != "")
                {
                    // The JPEG frame is prepared before the dialog opens; it is replaced below
                    // only if the PNG filter is chosen.
                    BitmapEncoder encoder = new JpegBitmapEncoder();
                    // newImage.Source holds the 320 by 240 crop made by RefreshNewImage, so the
                    // saved file is that crop and not the whole picture.
                    encoder.Frames.Add(BitmapFrame.Create((BitmapSource)newImage.Source));


                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "JPEG (*.jpeg)|*.jpeg|PNG (*.png)|*.png";


                    // The suggested name is the picture name, then "-image-processing", then a
                    // 14-digit local timestamp from year down to second.
                    sfd.FileName = selectPictureName + "-image-processing"+DateTime.Now.ToString("yyyyMMddHHmmss");
                    
                    // AddExtension appends the extension of the selected filter when the typed
                    // name has none.
                    sfd.AddExtension = true;
                    sfd.RestoreDirectory = true;

                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string path = sfd.FileName;
                        savePicturePath = path;
                        // The PNG entry (index 2) gets PNG data instead of JPEG.
                        if (sfd.FilterIndex == 2)
                        {
                            encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)newImage.Source));
                        }
                        // FileMode.Create replaces any existing file at the path.
                        FileStream fs = new FileStream(path, FileMode.Create);
                        encoder.Save(fs);
                        fs.Close();

                        // Only after a save, so a cancelled dialog does not send the older path.
                        if (System.IO.File.Exists(savePicturePath))
                        {
                            selectPicture(savePicturePath);
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 刷新当前图像
        /// </summary>
        private void RefreshNewImage()
        {
            // Zero size and offsets mean MasterImage is rendered at its laid-out size with the
            // default DPI arguments.
            Bitmap img = ToBitmap(MasterImage, 0, 0, 0, 0);
            // The System.Drawing bitmap is converted back to a PNG-backed WPF image and then
            // disposed, since only the WPF copy is used for the crop.
            BitmapSource bitmapSource = BitmapToBitmapImage(img);
            img.Dispose();

            //change here to your new area: xPosition yPosition width height
            BitmapSource cutArea = CutImage(bitmapSource, new System.Windows.Int32Rect(66, 107, 320, 240));

            // The crop copies the 320 by 240 block whose top-left corner is at (66, 107), so the
            // rendered element must be at least 386 by 347 pixels or the copy throws. Every caller
            // catches that. The crop's stride is bits per pixel times width over 8, 1280 bytes for
            // a 32-bit source, and its bytes are labelled Bgr32, so each fourth byte is ignored
            // when shown.
            newImage.Source = cutArea;
        }

        /// <summary>
        /// ImageSource转Bitmap
        /// </summary>
        private System.Drawing.Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            // The cast requires a BitmapSource, which the brush's image is after
            // SelectButton_Click and after a flip.
            BitmapSource bitmapSource = (BitmapSource)imageSource;
            // Converted first, so a grey or 24-bit JPEG matches the 32-bit target layout.
            bitmapSource = new FormatConvertedBitmap(bitmapSource, PixelFormats.Pbgra32, null, 0);

            // Format32bppPArgb matches the Pbgra32 layout byte for byte, so the copy below needs
            // no per-pixel conversion and BitmapMirror sees four bytes per pixel.
            Bitmap bmp = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            try
            {
                // The lock covers the whole bitmap, and its stride is the row length used for the
                // copy; 100 pixels wide gives 400 bytes per row, so 50 rows need 20000 bytes.
                BitmapData data = bmp.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bmp.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                // The source was converted to Pbgra32 above, so this stride fits. If the copy
                // fails, the catch returns the blank bitmap.
                bitmapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);

                bmp.UnlockBits(data);
            }
            catch (Exception)
            {

            }
            // The caller owns the returned bitmap and must dispose it, as both flip handlers do.
            return bmp;
        }


        /// <summary>
        /// Bitmap转BitmapImage
        /// </summary>
        private BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            // The stream can be disposed on return because OnLoad makes EndInit decode all of it
            // first.
            using (MemoryStream ms = new MemoryStream())
            {
                // PNG keeps every pixel exactly, so the round trip through the stream does not
                // lose detail.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                // Freezing makes the image read-only and usable from any thread.
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// 图片镜像
        /// </summary>
        /// <param name="curBitmap"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="direction"></param>
        private void BitmapMirror(Bitmap curBitmap, int width, int height, int direction)
        {
            //下面进行镜面旋转
            //首先,锁定原始的Bitmap...
            System.Drawing.Rectangle BoundsRect = new System.Drawing.Rectangle(0, 0, width, height);
            // The bitmap comes from ImageSourceToBitmap, so its format is 32 bits per pixel and
            // each row is exactly width times 4 bytes with no padding; the index arithmetic below
            // depends on that.
            BitmapData BmpData = curBitmap.LockBits(BoundsRect,
                                 ImageLockMode.ReadWrite, curBitmap.PixelFormat);
            IntPtr ptr = BmpData.Scan0;//... 得到图片的指针位置...
            // For a 5 by 3 picture this is 5 times 3 times 4, 60 bytes, which is the whole locked
            // buffer.
            int bytes = width * height * 4;//...以及图片的大小

            byte[] rgbValues = new byte[bytes];//...这样就可以转换成byte型数组进行操作了

            // Pixels are swapped in this managed copy and written back in one block at the end,
            // before the bitmap is unlocked.
            System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, bytes);
            //下面,通过指针,将图片信息复制到byte型数组里面


            //下面,进行按象素旋转的操作,移动的对称位置是通过数组的操作进行的
            //所以虽然看上去是二维数组的操作,但实际上还是连续内存的一维数组

            //首先,根据int的整除特性,图片的宽度和高度除以2得到中心位置
            int HalfWidth = width / 2;
            int HalfHeight = height / 2;
            byte temp;

            // A direction of 0 mirrors left to right; any other value mirrors top to bottom.
            if (direction == 0)//进行水平对称镜像操作
            {
                //用HalfWidth可以只对图片的像素进行一半的数组操作,
                //这样不会产生在交换两次回到原图的现象

                for (int row = 0; row < height; row++)
                {
                    // Only the left half of each row is visited. With a width of 5, HalfWidth is
                    // 2, so columns 0 and 1 swap with columns 4 and 3, and the middle column stays
                    // put.
                    for (int col = 0; col < HalfWidth; col++)
                    {
                        //这里采用的是四字节对齐以后的Bitmap
                        //所以不用考虑剩余问题

                        //下面的步骤是进行数组交换
                        int leftPos = (row) * width * 4 + 4 * col;
                        // In row 0 of a 5-pixel-wide picture, column 0 gives leftPos 0 and
                        // rightPos 5 times 4 minus 4, 16, the first byte of pixel 4; the three
                        // blocks below repeat the swap for bytes 1 to 3 of the pixel.
                        int rightPos = (row + 1) * width * 4 - (1 + col) * 4;

                        temp = rgbValues[leftPos];
                        rgbValues[leftPos] = rgbValues[rightPos];
                        rgbValues[rightPos] = temp;

                        leftPos = (row) * width * 4 + 4 * col + 1;
                        rightPos = (row + 1) * width * 4 - (1 + col) * 4 + 1;
                        temp = rgbValues[leftPos];
                        rgbValues[leftPos] = rgbValues[rightPos];
                        rgbValues[rightPos] = temp;

                        leftPos = (row) * width * 4 + 4 * col + 2;
                        rightPos = (row + 1) * width * 4 - (1 + col) * 4 + 2;
                        temp = rgbValues[leftPos];
                        rgbValues[leftPos] = rgbValues[rightPos];
                        rgbValues[rightPos] = temp;

                        leftPos = (row) * width * 4 + 4 * col + 3;
                        rightPos = (row + 1) * width * 4 - (1 + col) * 4 + 3;
                        temp = rgbValues[leftPos];
                        rgbValues[leftPos] = rgbValues[rightPos];
                        rgbValues[rightPos] = temp;
                    }
                }
            }
            else//进行垂直镜像对称操作
            {
                // With a height of 3, HalfHeight is 1, so only row 0 swaps, with row 2, and the
                // middle row stays put.
                for (int col = 0; col < width; col++)
                {
                    //用HalfHeight可以只对图片的像素进行一半的数组操作,
                    //这样不会产生在交换两次回到原图的现象

                    //下面的步骤是进行数组交换
                    for (int row = 0; row < HalfHeight; row++)
                    {
                        int topPos = (row) * width * 4 + (col) * 4;
                        // For row 0 of a 3-row picture, bottomPos starts at row 2, byte offset 2
                        // times width times 4 plus 4 times the column.
                        int bottomPos = (height - row - 1) * width * 4 + (col) * 4;
                        temp = rgbValues[topPos];
                        rgbValues[topPos] = rgbValues[bottomPos];
                        rgbValues[bottomPos] = temp;

                        topPos = (row) * width * 4 + (col) * 4 + 1;
                        bottomPos = (height - row - 1) * width * 4 + (col) * 4 + 1;
                        temp = rgbValues[topPos];
                        rgbValues[topPos] = rgbValues[bottomPos];
                        rgbValues[bottomPos] = temp;

                        topPos = (row) * width * 4 + (col) * 4 + 2;
                        bottomPos = (height - row - 1) * width * 4 + (col) * 4 + 2;
                        temp = rgbValues[topPos];
                        rgbValues[topPos] = rgbValues[bottomPos];
                        rgbValues[bottomPos] = temp;

                        topPos = (row) * width * 4 + (col) * 4 + 3;
                        bottomPos = (height - row - 1) * width * 4 + (col) * 4 + 3;
                        temp = rgbValues[topPos];
                        rgbValues[topPos] = rgbValues[bottomPos];
                        rgbValues[bottomPos] = temp;
                    }
                }
            }

            //最后将操作完以后的数组重新复制到Bitmap变量里面
            System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, ptr, bytes);
            //回复被锁定的资源
            curBitmap.UnlockBits(BmpData);

        }


        /// <summary>
        /// BitmapSource转Bitmap
        /// </summary>
        private Bitmap BitmapSourceToBitmap(BitmapSource source)
        {
            // Uses the source's own pixel size for the new bitmap.
            return BitmapSourceToBitmap(source, source.PixelWidth, source.PixelHeight);
        }

        /// <summary>
        /// BitmapSource转Bitmap
        /// </summary>
        private Bitmap BitmapSourceToBitmap(BitmapSource source, int width, int height)
        {
            Bitmap bitmap = null;
            try
            {
                // Formats not named below keep this 32-bit default.
                System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                // The WPF format is matched by its string name, so only the five names listed pick
                // a different System.Drawing format.
                switch (source.Format.ToString())
                {
                    case "Bgr24":
                    case "Rgb24":
                        {
                            pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                            break;
                        }
                    case "Pbgra32":
                        {
                            pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppPArgb;
                            break;
                        }
                    case "Bgr32":
                        {
                            pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                            break;
                        }
                    case "Bgra32":
                        {
                            pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                            break;
                        }
                }

                // For 24-bit formats the System.Drawing stride is rounded up to a multiple of 4
                // bytes; a 5-pixel row needs 15 bytes and gets 16.
                bitmap = new Bitmap(width, height, pixelFormat);
                System.Drawing.Imaging.BitmapData data = bitmap.LockBits(
                    new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, pixelFormat);

                // An empty rectangle copies the whole source, using the bitmap's own stride so
                // each row lands at its padded start.
                source.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0,
                    data.Height * data.Stride, data.Stride);

                bitmap.UnlockBits(data);
            }
            catch
            {
                // On any failure the half-made bitmap is disposed and null is returned instead of
                // an exception.
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
            return bitmap;
        }


        /// <summary>
        /// 向上移动图片
        /// </summary>
        private void UpButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The four arrow buttons do nothing until a picture has been chosen.
                if (selectPictureName != "")
                {
                    var group =
                        MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                    Debug.Assert(group != null);


                    var translate = (TranslateTransform)group.Children[1];


                    System.Windows.Point p2 = Mouse.GetPosition(MasterImage);

                    // Moves the picture one unit up by lowering the translation's Y; the offset
                    // has no limit.
                    translate.Y -= 1;

                    RefreshNewImage();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 向左移动图片
        /// </summary>
        private void LeftButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPictureName != "")
                {
                    var group =
                        MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                    Debug.Assert(group != null);


                    var translate = (TranslateTransform)group.Children[1];


                    System.Windows.Point p2 = Mouse.GetPosition(MasterImage);

                    // Moves the picture one unit left by lowering the translation's X.
                    translate.X -= 1;

                    RefreshNewImage();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 向下移动图片
        /// </summary>
        private void DownButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPictureName != "")
                {
                    var group =
                        MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                    Debug.Assert(group != null);


                    var translate = (TranslateTransform)group.Children[1];


                    System.Windows.Point p2 = Mouse.GetPosition(MasterImage);

                    // Moves the picture one unit down by raising the translation's Y.
                    translate.Y += 1;

                    RefreshNewImage();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 向右移动图片
        /// </summary>
        private void RightButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPictureName != "")
                {
                    var group =
                        MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                    Debug.Assert(group != null);


                    var translate = (TranslateTransform)group.Children[1];

                    // Moves the picture one unit right, then refreshes the crop so newImage shows
                    // the new position.
                    translate.X += 1;
                    RefreshNewImage();
                }
            }
            catch (Exception)
            {




            }
        }

        /// <summary>
        /// 缩放图片
        /// </summary>
        private void MagnifierButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPictureName != "")
                {
                    var group =
                        MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                    Debug.Assert(group != null);
                    var st = (ScaleTransform)group.Children[0];


                    // Each click adds 0.01 to both axes, so a scale of 1.00 becomes 1.01; there is
                    // no upper bound.
                    st.ScaleX += 0.01;
                    st.ScaleY += 0.01;

                    RefreshNewImage();

                }
            }
            catch (Exception)
            {




            }
        }

        /// <summary>
        /// 缩小图片
        /// </summary>
        private void ReduceMirrorButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (selectPictureName != "")
                {


                    var group =
                        MovePanel.FindResource("MastImageTransformGroup") as TransformGroup;
                    Debug.Assert(group != null);
                    var st = (ScaleTransform)group.Children[0];



                    // The scale stops at 0.01, as for the wheel, so it never reaches zero.
                    st.ScaleX = Math.Max(0.01, st.ScaleX - 0.01);
                    st.ScaleY = Math.Max(0.01, st.ScaleY - 0.01);

                    RefreshNewImage();

                }
            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// 更改主按钮颜色横线色
        /// </summary>
        private void RedBigBorder_Click(object sender, RoutedEventArgs e)
        {
            // Each big palette button passes its own colour string and a position from 0 to 4 that
            // matches the number in its button's name.
            ChangeButtonColor("#FFFF0000", 0, true);

        }

        /// <summary>
        /// 更改主按钮颜色横线色
        /// </summary>
        private void GreenBigBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FF008000", 1, true);

        }
        /// <summary>
        /// 更改主按钮颜色横线色
        /// </summary>
        private void BlackBigBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FF000000", 2, true);

        }
        /// <summary>
        /// 更改主按钮颜色横线色
        /// </summary>
        private void WhiteBigBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FFFFFFFF", 3, true);

        }
        /// <summary>
        /// 更改主按钮颜色横线色
        /// </summary>
        private void GrayBigBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FF808080", 4, true);

        }




        /// <summary>
        /// 更改副按钮颜色横线色
        /// </summary>
        private void OrangeRedSmallBorder_Click(object sender, RoutedEventArgs e)
        {
            // The small palette uses the same positions, 0 to 4, with the "SmallColorButton"
            // names.
            ChangeButtonColor("#FFFF4500", 0, false);
        }

        /// <summary>
        /// 更改副按钮颜横线色
        /// </summary>
        private void GreenYellowSmallBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FFADFF2F", 1, false);
        }
        /// <summary>
        /// 更改副按钮颜横线色
        /// </summary>
        private void BlackSmallBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FF000000", 2, false);
        }
        /// <summary>
        /// 更改副按钮颜横线色
        /// </summary>
        private void WhiteSmallBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FFFFFFFF", 3, false);
        }
        /// <summary>
        /// 更改副按钮颜横线色
        /// </summary>
        private void GraySmallBorder_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonColor("#FF808080", 4, false);
        }

        /// <summary>
        /// 更改按钮颜色横线色
        /// </summary>
        private void ChangeButtonColor(string colorStr, int num, bool isBig)
        {
            try
            {
                // Colour strings are ARGB hex, as in "#FF72AAFF", converted to brushes with the
                // invariant culture.
                BrushConverter converter = new BrushConverter();

                // This list is used only for the big palette; the small case replaces it with the
                // buttons under SmallButtonCanvas.
                List<Button> buttons = FindVisualChild<Button>(this.BigButtonCanvas);
                string name = "";
                if (isBig)
                {
                    name = "BigColorButton" + num.ToString();
                    // The big palette fills ImageBorder's background, while the small palette
                    // below sets ImageBorder3's border brush.
                    this.ImageBorder.Background = converter.ConvertFromInvariantString(colorStr) as Brush; //设置图片边框颜色
                }
                else
                {
                    name = "SmallColorButton" + num.ToString();
                    buttons = FindVisualChild<Button>(this.SmallButtonCanvas);
                    this.ImageBorder3.BorderBrush = converter.ConvertFromInvariantString(colorStr) as Brush; //设置图片边框颜色
                }

                // Exactly one button, the one whose Name matches, gets the highlight brush; every
                // other button in the palette gets a white border. If the search returned null,
                // the loop throws and the catch discards the change to the buttons.
                foreach (var buttonItem in buttons)
                {
                    if (buttonItem.Name == name)
                    {
                        buttonItem.BorderBrush = converter.ConvertFromInvariantString("#FF72AAFF") as Brush;
                    }
                    else
                    {
                        buttonItem.BorderBrush = converter.ConvertFromInvariantString("#FFFFFFFF") as Brush;
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 遍历查找按钮
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="obj">依赖对象</param>
        /// <returns></returns>
        public static List<T> FindVisualChild<T>(DependencyObject obj)
        where T : DependencyObject
        {
            try
            {
                // Walks the visual tree depth first and returns matches in the order they are met,
                // at any depth below obj.
                List<T> list = new List<T>();

                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    // A match is added and its children are searched too, so buttons nested inside
                    // a button are also returned.
                    if (child != null && child is T)
                    {
                        list.Add((T)child);

                        var childItems = FindVisualChild<T>(child);
                        if (childItems != null)
                        {
                            list.AddRange(childItems);
                        }
                    }
                    else
                    {
                        // Elements that do not match are still searched, so matches under panels
                        // or borders are found.
                        var childItems = FindVisualChild<T>(child);
                        if (childItems != null)
                        {
                            list.AddRange(childItems);
                        }
                    }
                }
                return list;
            }
            catch (Exception)
            {
                // On any exception the result is null, which the recursive callers above skip and
                // ChangeButtonColor does not check.
                return null;
            }

        }
        #endregion



    }
}
