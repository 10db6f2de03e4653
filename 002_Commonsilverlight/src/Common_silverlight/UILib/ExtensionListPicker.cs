/*
 * A ListPicker subclass that looks up its own default style and adds a bindable IconSource bitmap
 * dependency property, whose value is null until set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;

namespace MiniJi.Common
{
    public class ExtensionListPicker : ListPicker
    {
        public ExtensionListPicker()
        {
            // Makes the control look up a style keyed by this type instead of the ListPicker
            // style.
            DefaultStyleKey = typeof(ExtensionListPicker);
        }

        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(BitmapImage), typeof(ExtensionListPicker), new PropertyMetadata(null));

        public BitmapImage IconSource
        {
            get { return (BitmapImage)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

    }
}
