/*
 * Five one-way binding converters turn raw model values (category names, decimal amounts,
 * record-kind and report-type codes, image paths) into display text, brushes and images. Each one
 * reads only the bound value and ignores the parameter and culture arguments. Every ConvertBack
 * throws NotSupportedException, so these converters only suit one-way bindings.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using MiniJi.Resources.Localization;
using System.Windows.Media.Imaging;

namespace MiniJi.Converter
{
    public class ReportConvert
    {
        public ReportConvert()
        {
        }
    }

    /// <summary>
    /// 子报表上一层分类的转换器
    /// </summary>
    public class ParentCategoryFormat : IValueConverter
    {
        /// <summary>
        /// Wraps the name in square brackets unless it already both starts with '[' and ends with
        /// ']'. For example, "Food" becomes "[Food]", "[Food]" stays as it is, and "[Food" becomes
        /// "[[Food]". A null value gives an empty string. A non-null value must be a string,
        /// because the as-cast of any other type leaves str null before StartsWith runs.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = "";
            if (value != null)
            {
                str = value as string;
                if (!str.StartsWith("[") || !str.EndsWith("]"))
                {
                    str = "[" + str + "]";
                }
            }
            return str;
        }

        /// <summary>
        /// Converting back is rejected, as in every converter here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    } 
    /// <summary>
    /// 金额的转换器
    /// </summary>
    public class AmountFormat : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = "";
            if (value != null)
            {
                // The bound value must be a boxed decimal; the unbox throws for any other type,
                // including a boxed double or int.
                decimal m = (decimal)value;

                // Goes through double and the F2 format, so 12.5m shows as "￥12.50" and 3.456m as
                // "￥3.46". The format uses the thread's current culture, not the culture argument.
                str = "￥" + string.Format("{0:F2}", (double)m);
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class ColorFormat : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a non-null boxed int. 0 maps to the application resource
            // ExpendTextBrush, 1 to IncomeTextBrush and 2 to plain black; any other number leaves
            // the brush null.
            int type = (int)value;
            SolidColorBrush color = null;
            if (type == 0)
            {
                // The as-cast yields null if the resource found under this key is not a
                // SolidColorBrush.
                color = Application.Current.Resources["ExpendTextBrush"] as SolidColorBrush;
            }
            else if (type == 1)
            {
                color = Application.Current.Resources["IncomeTextBrush"] as SolidColorBrush;
            }
            else if (type == 2)
            {
                color = new SolidColorBrush(Colors.Black);
            }
            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ReportTypeFormat : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in ColorFormat, the value must be a boxed int. Numbers outside 1 to 9 match no
            // case and return null.
            int type = (int)value;
            string name = null;
            switch (type)
            {
                case 1://支出报表
                    name = I18N.ReportSetting_CategoryPayout;
                    break;
                case 2://二级支出报表
                    name = I18N.ReportSetting_SecondCategoryPayout;
                    break;
                case 3://支出账户报表
                    name = I18N.ReportSetting_AccountPayout;
                    break;
                case 4://收入报表
                    name = I18N.ReportSetting_CategoryIncome;
                    break;
                case 5://二级收入报表
                    name = I18N.ReportSetting_SecondCategoryIncome;
                    break;
                case 6://收入账户报表
                    name = I18N.ReportSetting_AccountIncome;
                    break;
                case 7:
                    name = I18N.ReportSetting_Assets;
                    break;
                case 8:
                    name = I18N.ReportSetting_Income;
                    break;
                case 9:
                    name = I18N.ReportSetting_Payout;
                    break;
            }

            return name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class ImageToBitmapFormat : IValueConverter
    {
        /// <summary>
        /// A non-null value is taken as a relative or absolute path string and loaded as a
        /// BitmapImage, while null falls back to the bundled money_icon.jpg. A non-string value
        /// turns into a null path, which the Uri constructor rejects.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage bitmap = null;
            if (value != null)
            {
                string imageUrl = value as string;
                bitmap = new BitmapImage(new Uri(imageUrl, UriKind.RelativeOrAbsolute));
            }
            else
            {
                string path = "/Resources/Icons/money_icon.jpg";
                bitmap = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));

            }
            return bitmap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
   

}
