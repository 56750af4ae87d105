/*
 * Turns an item's position in a bound ItemCollection into a one-based, zero-padded three-digit
 * number, clamped to the range 1 to 200.
 */
using System.Windows.Controls;

namespace BravoNia.WindowDPS
{
    internal class AutoNumberValueConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //将含有绑定数据的列表的下标作为编号
            object selectedItem = values[0];
            ItemCollection items = values[1] as ItemCollection;
            // An item that is not found gives -1, so the number becomes 0, is clamped to 1 and
            // displays as "001".
            int index = items.IndexOf(selectedItem);
            return GetJudgeValue((index + 1).ToString());
        }

        public string GetJudgeValue(string oldValue)
        {
            double value = 0;

            int max = 200;
            int min = 1;

            try
            {
                // If parsing fails, the catch skips clamping, so value stays 0 and the result is
                // "000".
                value = double.Parse(oldValue);

                if (value > max)
                {
                    value = 200;
                }

                if (value < min)
                {
                    value = 1;
                }
            }
            catch (System.Exception)
            {
            }

            string valueStr = value.ToString();
            // Pads to three digits: 5 becomes "005", and 250 is clamped to "200".
            valueStr = valueStr.PadLeft(3, '0');

            return valueStr;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
