/*
 * Provides a prompt window that hides instead of closing, so one instance can be shown again. Its
 * Yes and No buttons raise the yesCloseProcess and noCloseProcess events and leave the outcome to
 * the subscribers, and its title border lets the user drag it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace BravoNia.Window
{
	/// <summary>
	/// PortInfoWindow.xaml 的交互逻辑
	/// </summary>
	public partial class PortInfoWindow : System.Windows.Window
	{
		//创建委托

		//返回键盘yes键盘两种执行方法
		public delegate void YesCloseProcess();
		public event YesCloseProcess yesCloseProcess;
		//返回键盘no键盘两种执行方法
		public delegate void NoCloseProcess();
		public event NoCloseProcess noCloseProcess;

		public PortInfoWindow()
		{
			
			InitializeComponent();
		}

		// 弹出提示信息的窗口关闭程序（这个） 弹出提示功能，将按钮退出至隐藏
		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Hide();
			}
			catch (Exception)
			{
				return;
			}

		}

		// 窗口关闭时改为隐藏
		private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Cancelled and hidden, so the same instance can be shown again.
				e.Cancel = true;
				Hide();
			}
			catch (Exception)
			{
				return;
			}
		}

		// 当鼠标点击了状态栏时移动窗口
		private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// DragMove throws unless the left mouse button is down, and the catch absorbs
				// that.
				this.DragMove();
			}
			catch (Exception)
			{

			}
		}

		// 弹出提示信息的窗口yes钮键盘执行程序
		private void YesButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// With no subscriber this call throws NullReferenceException, which the catch
				// swallows, so the button then does nothing.
				yesCloseProcess();

			}
			catch (Exception)
			{

			}
		}

		// 弹出提示信息的窗口no钮键盘执行程序
		private void NoButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				noCloseProcess();
			}
			catch (Exception)
			{

			}
		}




    }
}
