/*
 * Picks a brush from the application resources for an integer record type in data binding: 1 gives
 * IncomeTextBrush, 2 gives ExpendTextBrush, and any other value gives ButtonTicknessBrush.
 * Converting back is not supported, and TurnoverConvert has no members.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Globalization;
using MiniJi.Common;

namespace MiniJi.Converter
{
    public class TurnoverConvert
    {
    }

    public class TypeToColor : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a boxed int.
            int type = (int)value;
            SolidColorBrush sc = null;

            if (type == 1)
            {
                // The as cast returns null rather than throwing when the resource is missing or is
                // not a SolidColorBrush.
                sc = Application.Current.Resources["IncomeTextBrush"] as SolidColorBrush;
            }
            else if (type == 2)
            {
                sc = Application.Current.Resources["ExpendTextBrush"] as SolidColorBrush;
            }
            else
            {
                sc = Application.Current.Resources["ButtonTicknessBrush"] as SolidColorBrush;
            }

            return sc;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
 
}
