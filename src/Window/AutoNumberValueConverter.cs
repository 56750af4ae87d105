/*
 * Turns an item's place in an ItemCollection into a three-digit row number: Convert takes the
 * zero-based index, adds one, and GetJudgeValue clamps it to 1–200 and pads it with zeros.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Path = System.IO.Path;

namespace BravoNia.Window
{
	internal class AutoNumberValueConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			object item = values[0];
			ItemCollection items = values[1] as ItemCollection;
			// An item not found gives -1, so the number becomes 0, is raised to 1 and shows as
			// "001".
			int index = items.IndexOf(item);
			return GetJudgeValue((index + 1).ToString());
		}

		/// <summary>
		/// 获取已经格式话的数据
		/// </summary>
		/// <param name="oldValue"></param>
		/// <returns></returns>
		public string GetJudgeValue(string oldValue)
		{
			double judge = 0;
			int maxInt = 200;
			int minInt = 1;
			try
			{
				judge = double.Parse(oldValue);
				//判断上限防止越界
				if (judge > maxInt)
				{
					judge = 200;
				}
				//判断下线
				if (judge < minInt)
				{
					judge = 1;
				}
			}
			catch (Exception)
			{

			}
			string newValue = judge.ToString();//1
			newValue = newValue.PadLeft(3, '0');//001
			return newValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}

		
	}
}
