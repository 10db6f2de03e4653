/*
 * Pushes a TextBox's bound Text value back to its source on every keystroke, not just when the box
 * loses focus. It hooks TextChanged on attach and unhooks it on detach.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace MiniJi.Behavior
{
    public class UpdateSourceOnTextChangedBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            this.AssociatedObject.TextChanged += new System.Windows.Controls.TextChangedEventHandler(OnAssociatedObjectTextChanged);
            base.OnAttached();
        }

        private void OnAssociatedObjectTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs args)
        {
            // The expression is null when Text has no binding, and then nothing is pushed.
            BindingExpression bindingExpression = this.AssociatedObject.GetBindingExpression(TextBox.TextProperty);
            if (bindingExpression != null)
            {
                bindingExpression.UpdateSource();
            }
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(OnAssociatedObjectTextChanged);
            base.OnDetaching();
        }
    }
}
