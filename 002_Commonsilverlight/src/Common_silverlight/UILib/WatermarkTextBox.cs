/*
 * A TextBox whose template may contain a part named WatermarkContent. While the text is empty,
 * WatermarkVisibility is set to Visible, and otherwise to Collapsed. Visibility is recomputed when
 * the template is applied, on each text change, on losing focus and when Watermark changes.
 * Gaining focus collapses it whatever the text. Every visibility update is skipped while the
 * template part is missing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiniJi.Common.UILib
{
    public class WatermarkTextBox : System.Windows.Controls.TextBox
    {
        private const string WatermarkContentName = "WatermarkContent";
        private ContentControl WatermarkContent;
        /// <summary>
        /// Captured from Foreground when the template is applied and restored each time the box
        /// gains focus.
        /// </summary>
        private Brush ForegroundBrushEdit;
        private Brush ForegroundBrushInactive = (Brush)Application.Current.Resources["PhoneTextBoxReadOnlyBrush"];

        public WatermarkTextBox()
        {
            DefaultStyleKey = typeof(WatermarkTextBox);
        }

        /// <summary>
        /// Changing Watermark re-evaluates visibility only when the new value is non-null.
        /// </summary>
        private static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(WatermarkTextBox), new PropertyMetadata(OnValueChanged));

        private static readonly DependencyProperty WatermarkVisibilityProperty =
            DependencyProperty.Register("WatermarkVisibility", typeof(Visibility), typeof(WatermarkTextBox), new PropertyMetadata(null));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public Visibility WatermarkVisibility
        {
            get { return (Visibility)GetValue(WatermarkVisibilityProperty); }
            set { SetValue(WatermarkVisibilityProperty, value); }
        }

        private void UpdateHintVisibility()
        {
            if (WatermarkContent != null)
            {
                // Whitespace-only text counts as content, so "  " hides the watermark.
                if (string.IsNullOrEmpty(Text))
                {
                    WatermarkVisibility = Visibility.Visible;
                }
                else
                {
                    WatermarkVisibility = Visibility.Collapsed;
                }
            }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            WatermarkTextBox textBox = obj as WatermarkTextBox;
            if (textBox != null && textBox.Watermark != null)
            {
                textBox.UpdateHintVisibility();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ForegroundBrushEdit = Foreground;
            WatermarkContent = GetTemplateChild(WatermarkContentName) as ContentControl;
            if (WatermarkContent != null)
            {
                this.UpdateHintVisibility();
            }
            // Detaching first keeps a single handler attached if the template is applied again.
            TextChanged -= OnTextChanged;
            TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (WatermarkContent != null)
            {
                UpdateHintVisibility();
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // An empty box shows the watermark again on losing focus, undoing the collapse done on
            // gaining focus.
            UpdateHintVisibility();
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            Foreground = ForegroundBrushEdit;
            if (WatermarkContent != null)
            {
                WatermarkVisibility = Visibility.Collapsed;
            }
            base.OnGotFocus(e);
        }
    }
}
