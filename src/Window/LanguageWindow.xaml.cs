/*
 * A language picker window that raises changeWindowLanguage with "English", "Chinese", "French" or
 * "German" when the matching option is checked. The four handlers share isFirstCheck, so the very
 * first Checked event of any option only clears the flag and raises nothing. Exit and close both
 * hide the window instead of destroying it, so the same instance can be shown again.
 */
namespace BravoNia.Window
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Input;

	/// <summary>
	/// LanguageWindow.xaml 的交互逻辑
	/// </summary>
	public partial class LanguageWindow : System.Windows.Window
	{
		public delegate void ChangeWindowLanguage(string language);
		public event ChangeWindowLanguage changeWindowLanguage;

		/// <summary>
		/// Once cleared it stays false; for example, a first English check raises nothing, and a
		/// later Chinese check raises "Chinese".
		/// </summary>
		private bool isFirstCheck = true;				// 限制第一次进入页面避免触发事件

		public LanguageWindow()
		{
			InitializeComponent();
		}

		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			this.Hide();
		}

		// 鼠标事件
		private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// DragMove throws when the left mouse button is not pressed; the empty catch
				// ignores that.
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

		// 选择英文
		private void English_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isFirstCheck)
				{
					// With no subscriber this call throws, and the catch drops the change
					// silently.
					changeWindowLanguage("English");
				}
				else { isFirstCheck = false; }
			}
			catch (Exception)
			{ }
		}

		// 选择中文
		private void Chinese_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isFirstCheck)
				{
					changeWindowLanguage("Chinese");
				}
				else { isFirstCheck = false; }
			}
			catch (Exception)
			{ }
		}

		// 选择法语
		private void French_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isFirstCheck)
				{
					changeWindowLanguage("French");
				}
				else { isFirstCheck = false; }
			}
			catch (Exception)
			{ }
		}

		// 选择德语
		private void German_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!isFirstCheck)
				{
					changeWindowLanguage("German");
				}
				else { isFirstCheck = false; }
			}
			catch (Exception)
			{ }
		}

		// 窗口被关闭事件
		private void OnCloseIng(object sender, CancelEventArgs e)
		{
			try
			{
				// Cancelling the close keeps this instance alive so it can be shown again.
				e.Cancel = true;
				this.Hide();
			}
			catch (Exception)
			{ }
		}
	}
}
