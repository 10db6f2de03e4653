/*
 * A templated dialog control for entering a numeric amount. The constructor stores the title,
 * button texts, input scope, starting text and callback. OnApplyTemplate finds the TextBox and the
 * OK and Cancel buttons in the template and wires their clicks. The Loaded handler then fills in
 * the starting text, hooks key filtering and focuses the box. Button clicks only invoke the
 * callback and leave closing to its owner. Key filtering caps the length, keeps at most two digits
 * after the point and limits leading zeros.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace MiniJi.Common
{
    public class InputTextBoxContent : Control
    {
        /// <summary>
        /// Template part names; a template without one of them leaves the matching field or button
        /// null and that part inert.
        /// </summary>
        private const string _InputTextBoxName = "InputText";
        private const string _BtnOK = "OK";
        private const string _BtnCancel = "Cancel";

        private TextBox _InputBox;
        private string _SrcNum;
        private Action<string, string> _callback;
        public InputTextBoxContent(string HeadTitle, string LeftButtonMsg, string RightButtonMsg, InputScope ScopeType, string scrNum, Action<string, string> callback)
        {
            DefaultStyleKey = typeof(InputTextBoxContent);
            InputHeadText = HeadTitle;
            _callback = callback;
            InputLeftButtonText = LeftButtonMsg;
            InputRightButtonText = RightButtonMsg;
            this.ScopeType = ScopeType;
            _SrcNum = scrNum;
            // The Loaded handler depends on _InputBox, which is set in OnApplyTemplate, so it does
            // nothing if the template has not been applied by the time the control loads.
            Loaded -= new RoutedEventHandler(InputTextBox_Loaded);
            Loaded += new RoutedEventHandler(InputTextBox_Loaded);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            InitInputTextBox();
        }

        /// <summary>
        /// Detaching before attaching keeps each click handler attached once if the template is
        /// applied more than once.
        /// </summary>
        private void InitInputTextBox()
        {
            _InputBox = GetTemplateChild(_InputTextBoxName) as TextBox;
            Button btnOK = GetTemplateChild(_BtnOK) as Button;
            Button btnCancel = GetTemplateChild(_BtnCancel) as Button;
            if (btnOK != null)
            {
                btnOK.Click -= btnOK_Click;
                btnOK.Click += btnOK_Click;
            }
            if (btnCancel != null)
            {
                btnCancel.Click -= btnCancel_Click;
                btnCancel.Click += btnCancel_Click;
            }
        }

        /// <summary>
        /// Unlike the OK handler, which passes the button's Name, this passes the button's Content
        /// string and null text; the sender is cast without a check.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (_callback != null)
            {
                Button btn = sender as Button;
                string name = btn.Content as string;
                _callback(name, null);
            }
        }

        /// <summary>
        /// The handler is attached only to the part found by the name OK, so name is that part's
        /// Name and info is the raw text, with no format check here.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_callback != null && _InputBox != null)
            {
                Button btn = sender as Button;
                string name = btn.Name;
                string info = _InputBox.Text;
                _callback(name, info);
            }
        }

        private void InputTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (_InputBox != null)
            {
                _InputBox.KeyDown -= _InputBox_KeyDown;
                _InputBox.KeyDown += _InputBox_KeyDown;
                if (_SrcNum != null)
                {
                    _InputBox.Text = _SrcNum;
                    // Putting the caret after the starting text makes typing append to it.
                    _InputBox.SelectionStart = _SrcNum.Length;
                }
                System.Threading.Thread.Sleep(300);
                // Focusing is queued on the dispatcher so it runs after the current Loaded
                // processing has finished.
                Dispatcher.BeginInvoke(() =>
                {
                    if (_InputBox != null)
                    {
                        _InputBox.Focus();
                    }
                });
            }
        }

        /// <summary>
        /// KeyDown fires before the key changes the text, so every check below sees the text as it
        /// was before this key.
        /// </summary>
        private void _InputBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are filtered only while the text is shorter than 9 characters with a point or 8
            // without. At or past that length, every key but Back is swallowed. For example,
            // "1234567" still accepts a digit, giving "12345678", and after that only Back gets
            // through.
            if ((_InputBox.Text.Contains(".") && _InputBox.Text.Length < 9)
                || (!_InputBox.Text.Contains(".") && _InputBox.Text.Length < 8))
            {
                // DecimalTest may already mark the key handled or rewrite the text; its result is
                // ignored, and the checks below look at the text as it left it.
                DecimalTest(e);
                // The code treats a key reported as Unknown as the decimal point, so a second
                // point is swallowed.
                if (_InputBox.Text.Contains(".") && e.Key.ToString().CompareTo("Unknown") == 0)
                {
                    e.Handled = true;
                    return;
                }

                // A zero typed after a lone "0" is refused, so "00" cannot form.
                if (_InputBox.Text == "0" && e.Key.ToString().CompareTo("D0") == 0)
                {
                    e.Handled = true;
                    return;
                }

                // A point typed into empty text becomes "0." with the caret at the end, so the
                // value never starts with the point.
                if (_InputBox.Text == "" && e.Key.ToString().CompareTo("Unknown") == 0)
                {
                    _InputBox.Text = "0.";
                    _InputBox.SelectionStart = _InputBox.Text.Length;
                    e.Handled = true;
                    return;
                }

                // A digit 1 to 9 typed after a lone "0" replaces the zero. This covers the
                // caret-before-zero case that DecimalTest leaves alone. Key.D5 gives "D5", whose
                // second character "5" becomes the whole text.
                if (_InputBox.Text == "0" && e.Key.ToString().CompareTo("D0") != 0
                    && e.Key >= Key.D0 && e.Key <= Key.D9)
                {
                    _InputBox.Text = e.Key.ToString().Substring(1, 1);
                    _InputBox.SelectionStart = _InputBox.Text.Length;
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key != Key.Back)
            {
                e.Handled = true;
            }
        }

        private bool DecimalTest(KeyEventArgs e)
        {
            int cursor = _InputBox.SelectionStart;  //cursor previous position
            string cutstring = _InputBox.Text.Substring(0, cursor);
            // With the caret after the point and already two decimals, as in "3.14", any key
            // except Back is swallowed wherever the caret sits in the decimals.
            if (cutstring.Contains("."))    //小数 
            {
                int pos = _InputBox.Text.IndexOf('.');
                string behind = _InputBox.Text.Substring(pos + 1);

                if (behind.Length >= 2 && e.Key != Key.Back)      //now inputmaximum inputdigits 2,
                {
                    e.Handled = true;       //revise content didn't appear
                    return false;
                }
            }
            else if (cutstring.CompareTo("0") == 0
                && e.Key >= Key.D0 && e.Key <= Key.D9)   //整数
            {
                // The caret sits right after a lone leading "0". A nonzero digit replaces that
                // zero and keeps the rest, so "0.5" with key D3 becomes "3.5" and the caret stays
                // after the new digit. A zero key changes nothing, and the key itself is swallowed
                // either way.
                string after = _InputBox.Text.Substring(1, _InputBox.Text.Length - 1);
                string current = e.Key.ToString().Substring(1, 1);
                if (current.CompareTo("0") != 0)
                {
                    _InputBox.Text = current + after;
                    _InputBox.SelectionStart = 1;
                }
                e.Handled = true;
            }
            else if (cursor == 0 && _InputBox.Text.IndexOf('.') > 1)
            {
                // With the caret at the start and the point past index 1, a D0 key is refused; for
                // example, "12.5" rejects D0 at position 0.
                string current = e.Key.ToString().Substring(1, 1);
                if (current.CompareTo("0") == 0)
                {
                    e.Handled = true;
                }
            }
            // The method returns false only for a refused third decimal.
            return true;
        }

        /// <summary>
        /// The title, button texts and input scope passed to the constructor are kept in these
        /// dependency properties, registered under their public property names.
        /// </summary>
        private static readonly DependencyProperty InputHeadTextProperty =
            DependencyProperty.Register("InputHeadText", typeof(string), typeof(InputTextBoxContent), new PropertyMetadata(null));

        public string InputHeadText
        {
            get { return (string)GetValue(InputHeadTextProperty); }
            set { SetValue(InputHeadTextProperty, value); }
        }

        private static readonly DependencyProperty ScopeTypeProperty =
            DependencyProperty.Register("ScopeType", typeof(InputScope), typeof(InputTextBoxContent), new PropertyMetadata(null));

        public InputScope ScopeType
        {
            get { return (InputScope)GetValue(ScopeTypeProperty); }
            set { SetValue(ScopeTypeProperty, value); }
        }

        private static readonly DependencyProperty InputLeftButtonTextProperty =
        DependencyProperty.Register("InputLeftButtonText", typeof(string), typeof(InputTextBoxContent), new PropertyMetadata(null));

        public string InputLeftButtonText
        {
            get { return (string)GetValue(InputLeftButtonTextProperty); }
            set { SetValue(InputLeftButtonTextProperty, value); }
        }

        private static readonly DependencyProperty InputRightButtonTextProperty =
        DependencyProperty.Register("InputRightButtonText", typeof(string), typeof(InputTextBoxContent), new PropertyMetadata(null));

        public string InputRightButtonText
        {
            get { return (string)GetValue(InputRightButtonTextProperty); }
            set { SetValue(InputRightButtonTextProperty, value); }
        }
    }
}
