/*
 * Shows an InputTextBoxContent in one static popup shared by every caller. When the content
 * reports a button press, the popup is closed and the button name and text go to the caller's
 * callback. The static _IsOpen flag tracks this so callers can query it through IsOpen.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MiniJi.Common
{
    public class InputBox
    {
        public static Popup popup = new Popup();
        public static bool _IsOpen;
        public static void Show(string HeadTitle, string LeftButtonMsg, string RightButtonMsg, InputScope ScopeType, string srcNum, Action<string, string> callback)
        {
            InputTextBoxContent content = new InputTextBoxContent(HeadTitle, LeftButtonMsg, RightButtonMsg, ScopeType, srcNum, (BtnName, Info) =>
            {
                _IsOpen = false;
                popup.IsOpen = false;
                callback(BtnName, Info);
            });
            // Replacing Child means a second Show discards the earlier dialog, and its callback is
            // never called.
            popup.Child = content;
            popup.IsOpen = true;
            _IsOpen = true;

        }

        /// <summary>
        /// Closes the popup without invoking any callback, so the caller hears nothing about a
        /// dialog hidden this way.
        /// </summary>
        public static void Hide()
        {
            _IsOpen = false;
            popup.IsOpen = false;
        }

        public static bool IsOpen()
        {
            return _IsOpen;
        }
    }
}
