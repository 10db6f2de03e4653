/*
 * Shows or hides one static popup holding a ProgressBarContent with empty text and a fixed opaque
 * foreground colour, both created on the first call. While the popup is shown, the current page's
 * application bar buttons and menu items are disabled. Hiding it enables them again.
 */
using Microsoft.Phone.Shell;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MiniJi.Common.UILib
{
    public class ProgressBarEx
    {
        private static Popup _popUp;
        private static ProgressBarContent _progressBar;
        public static void Show(bool IsShow)
        {
            if (_popUp == null)
            {
                _popUp = new Popup();
            }

            if (_progressBar == null)
            {
                _progressBar = new ProgressBarContent("", Color.FromArgb(255, 32, 167, 212));
                _popUp.Child = _progressBar;
            }

            _progressBar.IsDisApplicationBar(!IsShow);
            if (IsShow)
            {
                _popUp.IsOpen = true;
            }
            else
            {
                _popUp.IsOpen = false;
            }
        }
    }
}
