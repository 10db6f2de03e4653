/*
 * Turns a string binding value into a BitmapImage loaded from that string as a relative or
 * absolute URI, and returns null for a null value. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace MiniJi.Converter
{
    public class String2Bitmap : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                string ImgUri = value as string;

                // A component path such as "/MiniJi;component/Resources/Icons/account_icon.jpg" is
                // accepted as a relative URI.
                BitmapImage bi = new BitmapImage(new Uri(ImgUri, UriKind.RelativeOrAbsolute));

                return bi;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
