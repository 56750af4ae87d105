/*
 * Collects a password in a window that hides itself and hands the result to subscribers through
 * the writeSure event. The confirm button or the Return key passes the text of PasswordText, while
 * the exit button passes "0". A close request only hides the window and raises nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input; 
namespace BravoNia.Window
{
    /// <summary>
    /// CheckWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckWindow : System.Windows.Window
    {
        public delegate void WriteSure(string password);
        public event WriteSure writeSure;
        public CheckWindow()
        {
            InitializeComponent();
        }
        private void Exit_Click(object sender, RoutedEventArgs e)
        { 
            Hide();
            // Exit reports the string "0" through the same event the confirm path uses, so every
            // subscriber handles both outcomes in one place.
            writeSure("0");
        }
         
        private void OnCloseIng(object sender, System.ComponentModel.CancelEventArgs e)              //窗体关闭事件
        {
            try
            {
                e.Cancel = true;
                Hide();

            }
            catch (Exception exc)
            {

            }
        }
  
        private void Border_Title_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception exc)
            {
          
            }
        }

        private void SureButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            // Hiding happens before the event, so a subscriber that shows the window again will
            // not have it hidden afterwards.
            writeSure(PasswordText.Text);
        }

        private void EnterClick(object sender, KeyEventArgs e)
        {
            // Only Return confirms; every other key falls through to the text box unchanged.
            if (e.Key == Key.Return)
            {
                Hide();
           writeSure(PasswordText.Text);
            }
        }
    }
}
