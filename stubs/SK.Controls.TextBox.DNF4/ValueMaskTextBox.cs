// Stand-in: the maker's text box library SK.Controls.TextBox.DNF4 is not among the parts and no
// registry serves it. This file holds only what the editor uses of ValueMaskTextBox.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace SK.Controls.TextBox.DNF4
{
    /// <summary>
    /// Textfeld mit einer Maske: Literaltext mit Wertfeldern aus '#'.
    /// Enter setzt die eingegebenen Zahlen in die Maske und meldet EnterInputs.
    /// </summary>
    public class ValueMaskTextBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(ValueMaskTextBox), new PropertyMetadata(string.Empty));

        public event EventHandler EnterInputs;

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Text = Parse(this.Mask, this.Text);
                if (this.EnterInputs != null)
                {
                    this.EnterInputs(this, EventArgs.Empty);
                }
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Setzt die Zahlen aus values der Reihe nach in die Wertfelder der Maske.
        /// </summary>
        public static string Parse(string mask, string values)
        {
            List<string> numbers = new List<string>();
            for (Match m = Regex.Match(values ?? string.Empty, @"([+-]??[0-9]+[\,|\.]?[0-9]*)"); m.Success; m = m.NextMatch())
            {
                numbers.Add(m.Value);
            }

            if (string.IsNullOrEmpty(mask))
            {
                return string.Join(" ", numbers);
            }

            StringBuilder sb = new StringBuilder();
            int next = 0;
            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] != '#')
                {
                    sb.Append(mask[i]);
                    continue;
                }
                while (i + 1 < mask.Length && mask[i + 1] == '#') i++;
                if (next < numbers.Count)
                {
                    sb.Append(numbers[next]);
                }
                next++;
            }
            return sb.ToString();
        }
    }
}
