// Stand-in: the maker's text box library SK.Controls.TextBox.DNF4 is not among the parts and no
// registry serves it. This file holds only what the editor uses of NumericTextBox.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SK.Controls.TextBox.DNF4
{
    /// <summary>
    /// Textfeld für eine Zahl: eine eingegebene Zahl setzt Value, Value wird als Text gezeigt.
    /// </summary>
    public class NumericTextBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumericTextBox),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericTextBox));

        public NumericTextBox()
        {
            this.Text = this.Value.ToString(CultureInfo.CurrentCulture);
        }

        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericTextBox box = (NumericTextBox)d;
            double typed;
            if (!double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed) || typed != box.Value)
            {
                box.Text = box.Value.ToString(CultureInfo.CurrentCulture);
            }
            box.RaiseEvent(new RoutedEventArgs(ValueChangedEvent, box));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double typed;
            if (double.TryParse(this.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed) && typed != this.Value)
            {
                this.Value = typed;
            }
        }
    }
}
