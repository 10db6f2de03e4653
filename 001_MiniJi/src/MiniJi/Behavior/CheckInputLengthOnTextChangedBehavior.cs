/*
 * Caps a bound TextBox's text at 200 bytes of UTF-16. It trims after every text change while the
 * behavior is attached to the box, and stops once it is detached.
 */
using Microsoft.Phone.Controls;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace MiniJi.Behavior
{
    public class CheckInputLengthOnTextChangedBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            this.AssociatedObject.TextChanged += new System.Windows.Controls.TextChangedEventHandler(CheckLengthOnTextChanged);
            base.OnAttached();
        }

        private void CheckLengthOnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string text = textBox.Text;
            // Encoding.Unicode counts two bytes per ordinary character, so the limit is about 100
            // characters. For example, 101 characters count as 202 bytes and get trimmed.
            int length = Encoding.Unicode.GetByteCount(text);
            if (length > 200)
            {
                // Only the final character is dropped, and the caret is then moved to the end so
                // typing continues after the kept text.
                textBox.Text = text.Substring(0, text.Length - 1);
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(CheckLengthOnTextChanged);
            base.OnDetaching();
        }
    }
}
