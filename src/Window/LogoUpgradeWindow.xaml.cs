namespace BravoNia.Window
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;
	using Microsoft.Win32;

	/// <summary>
	/// LogoUpgradeWindow.xaml 的交互逻辑
	/// </summary>
	public partial class LogoUpgradeWindow : System.Windows.Window
	{
		public delegate void ChangeButtonStyle();
		public delegate void LogoUpdate();
		public delegate void OpenInfoWindow(string titleStr, string contentStr);
		public delegate void OpenImageProcess();
		public event ChangeButtonStyle changeButtonStyle;
		public event LogoUpdate logoUpdate;
		public event OpenInfoWindow openInfoWindow;
		public event OpenImageProcess openImageProcess;

		private string picturePath;

		public LogoUpgradeWindow()
		{
			InitializeComponent();
		}

		// 关闭窗口
		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			this.Hide();
			changeButtonStyle();
		}

		// 鼠标事件
		private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				this.DragMove();
			}
			catch (Exception)
			{ }
		}

		// 窗体最小化
		private void Small_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		private void SelectFileButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// 创建一个文件对话框
				OpenFileDialog dialog = new OpenFileDialog
				{
					Filter = "图片文件(*.*)|*.*",
				};

				// 显示文件对话框
				bool? result = dialog.ShowDialog();

				// 如果选定了某个文件
				if (result.Value == true)
				{
					// The path is stored before the size check, so a rejected picture still
					// replaces picturePath.
					picturePath = dialog.FileName;					// 获取文件路径
					// Only its size is needed; the Bitmap is disposed in both branches to release
					// the file.
					Bitmap UpimageSize = new Bitmap(dialog.FileName);   // 读取图片
					//如果图片大小为320*240
					if (UpimageSize.Width == 320 && UpimageSize.Height == 240)
					{
						// 设置图片显示位置
						imageImage.SetValue(Canvas.LeftProperty, 35.0);
						// Position and size are reset to the XAML values, 35,183 and 320×240, so
						// the preview matches the device screen one to one.
						imageImage.SetValue(Canvas.TopProperty, 183.0);

						// 修改image控件大小
						imageImage.Width = UpimageSize.Width;
						imageImage.Height = UpimageSize.Height;
						UpimageSize.Dispose();
						// 加载图片
						imageImage.Source = new BitmapImage(new System.Uri(dialog.FileName));
						SelectFileName.Text = dialog.FileName;		// 显示选择的文件路径
					}
					else
					{
						UpimageSize.Dispose();
						// Throws if no openInfoWindow subscriber; the catch then skips the
						// message.
						openInfoWindow("图片异常", "图片不是（320*240）");
					}
				}
				else
				{
					openInfoWindow("图片异常", "未选择文件");
				}
			}
			catch (Exception)
			{
				// A file that is not an image lands here; the user is told, as for a wrong size.
				openInfoWindow?.Invoke("图片异常", "IllegalFile");
			}
		}

		// 开始升级按钮
		private void StartButton_Click(object sender, RoutedEventArgs e)
		{
			logoUpdate();
		}

		private void OnCloseIng(object sender, CancelEventArgs e)
		{
			try
			{
				e.Cancel = true;
				this.Hide();
				// Closing and Cancel both restore the caller's button style, so changeButtonStyle
				// must have a subscriber.
				changeButtonStyle();
			}
			catch (Exception)
			{ }
		}

		// logo图片预处理
		private void ImageProcessingButton_Click(object sender, RoutedEventArgs e)
		{
			// This button raises openImageProcess and does no image processing here.
			openImageProcess();
		}
	}
}
