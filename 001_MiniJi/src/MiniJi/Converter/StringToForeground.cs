using System;
using System.Windows.Data;
using System.Windows.Media;

namespace MiniJi.Converter
{
    public class StringToForeground : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value converts to 0 and so stays black; for example -12.5 gives red and 0
            // gives black.
            Double n = System.Convert.ToDouble(value);
            SolidColorBrush scb = new SolidColorBrush();
            scb.Color = Colors.Black;
            if (n < 0)
            {
                scb.Color = Colors.Red;
                return scb;
            }
            else
            {
                return scb;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
