/*
 * A ProgressBar subclass whose template must contain a TextBlock named ProgressText and a
 * ProgressBar named Progress, since both are used without null checks. When the template is
 * applied, it writes the constructor's text into the first and paints the second with the
 * constructor's colour. It also enables or disables every application bar button and menu item of
 * the page shown in the root frame, which ProgressBarEx uses to lock the bar while progress is
 * visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Controls;

namespace MiniJi.Common.UILib
{
    public class ProgressBarContent : ProgressBar
    {
        private const string _TextBlockName = "ProgressText";
        private const string _ProgressName = "Progress";
        private PhoneApplicationPage _currentPage;
        private PhoneApplicationFrame _frame;
        private string _content = "";
        private Color _Foreground = Colors.Red;
        public ProgressBarContent(string content, Color Foreground)
        {
            DefaultStyleKey = typeof(ProgressBarContent);
            _content = content;
            _Foreground = Foreground;
            // The root frame is looked up once here; if RootVisual is not a PhoneApplicationFrame
            // at this point, IsDisApplicationBar does nothing for the life of this control.
            _frame = Application.Current.RootVisual as PhoneApplicationFrame;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextBlock head = GetTemplateChild(_TextBlockName) as TextBlock;
            ProgressBar progress = GetTemplateChild(_ProgressName) as ProgressBar;
            head.Text = _content;
            SolidColorBrush color = new SolidColorBrush();
            color.Color = _Foreground;
            progress.Foreground = color;
        }

        public void IsDisApplicationBar(bool isEnabled)
        {
            if (_frame == null)
                return;
            // The page is read again on each call, so the change applies to whatever page is
            // showing now rather than the one current at construction.
            _currentPage = _frame.Content as PhoneApplicationPage;
            if (_currentPage.ApplicationBar != null)
            {
                foreach (ApplicationBarIconButton button in _currentPage.ApplicationBar.Buttons)
                {
                    button.IsEnabled = isEnabled;
                }

                foreach (ApplicationBarMenuItem item in _currentPage.ApplicationBar.MenuItems)
                {
                    item.IsEnabled = isEnabled;
                }
            }
        }
    }
}
