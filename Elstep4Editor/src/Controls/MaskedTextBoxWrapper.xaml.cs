/*
 * Wraps a Windows Forms MaskedTextBox, hosted in windowsFormsHost1, as a WPF Grid with bindable
 * Mask and Text dependency properties. The property-changed callbacks push changes to Mask or Text
 * into the hosted box. Once the grid has loaded, the box's TextChanged and LostFocus events push
 * its text back into Text. Every transfer first compares the two strings, so a round trip stops as
 * soon as both sides hold the same text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using forms = System.Windows.Forms.Integration;

using PELBEZA.ProgramFrame.DN4;

namespace Elstep_4_Editor.Controls
{
    /// <summary>
    /// 
    /// </summary>
    public partial class MaskedTextBoxWrapper : Grid
    {
        /// <summary>
        /// Identifiziert den Mask Abhängigkeitseigenschaft.
        /// </summary>
        private static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(MaskedTextBoxWrapper), 
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnMaskValueChanged)));

        /// <summary>
        /// Identifiziert den Text Abhängigkeitseigenschaft.
        /// </summary>
        private static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MaskedTextBoxWrapper),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnTextValueChanged)));

        #region " Konstruktoren "

        /// <summary>
        /// 
        /// </summary>
        public MaskedTextBoxWrapper()
            :base()
        {
            this.InitializeComponent();
        }

        #endregion " Konstruktoren "

        #region " Eigenschaften "
        // Holt oder setzt den Wert der Eigenschaft des Mask-Steuerelement
        /// <summary>
        /// 
        /// </summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        // Holt oder setzt den Wert der Eigenschaft des Text-Steuerelement
        /// <summary>
        /// 
        /// </summary>
        public string Text
        {
            // No callback runs until Text or Mask changes from the empty default, so until then
            // the hosted box keeps whatever text it started with.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        protected System.Windows.Forms.MaskedTextBox LocalMaskedTextBox
        {
            // Casts the host's child on every access; if the XAML puts anything other than a
            // MaskedTextBox in windowsFormsHost1, the cast throws InvalidCastException.
            get { return (System.Windows.Forms.MaskedTextBox)this.windowsFormsHost1.Child; }
        }
        #endregion " Eigenschaften "

        #region " Methoden "

        #region " Event Handler "

        /// <summary>
        /// Meldet Änderung der Eigenschaften "Mask" des WPF UserControl/>.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnMaskValueChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            // A new mask can change the text the box shows, so the stored Text is written into the
            // box again whenever the two differ.
            MaskedTextBoxWrapper c = (MaskedTextBoxWrapper)d;

            // Setzt die Maske des MaskedTextBox-Steuerelements
            c.LocalMaskedTextBox.Mask = (string)e.NewValue;

            if (!c.LocalMaskedTextBox.Text.Equals(c.Text))
            {
                c.LocalMaskedTextBox.Text = c.Text;
            }
        }

        /// <summary>
        /// Meldet Änderung der Eigenschaften "Text" des WPF UserControl/>.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnTextValueChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            MaskedTextBoxWrapper c = (MaskedTextBoxWrapper)d;

            string newText = (string)e.NewValue;

            // Setting the box's text raises its TextChanged, which writes the box's text back to
            // Text. That raises this callback again, and this comparison ends the loop once both
            // sides match.
            if (!c.LocalMaskedTextBox.Text.Equals(newText))
            {
                c.LocalMaskedTextBox.Text = newText;
            }
        }

        private void Grid_Loaded_1(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LocalMaskedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;

                // The handlers are attached here rather than in the constructor, so edits in the
                // box reach Text only after the grid has loaded.
                this.LocalMaskedTextBox.LostFocus += new EventHandler(this.LocalMaskedTextBox_LostFocus);
                this.LocalMaskedTextBox.TextChanged += new EventHandler(this.LocalMaskedTextBox_TextChanged);

                //Controlfokus auf diese Eingabezeile
                this.LocalMaskedTextBox.Focus();
                //Inhalt Markieren
                this.LocalMaskedTextBox.Select();
            }
            catch (Exception ex)
            {
                // Setup errors are logged rather than rethrown, so a failure here can leave the
                // box without its write-back handlers while loading continues.
                ProgramGlobals.LOG.Write("MaskedTextBoxWrapper.Grid_Loaded_1", ex);
            }
        }

        private void LocalMaskedTextBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                // LostFocus and TextChanged run the same check, so Text is normally already
                // current when focus leaves.
                if (!this.Text.Equals(this.LocalMaskedTextBox.Text))
                {
                    this.Text = this.LocalMaskedTextBox.Text;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MaskedTextBoxWrapper.LocalMaskedTextBox_LostFocus", ex);
            }
        }

        private void LocalMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.Text.Equals(this.LocalMaskedTextBox.Text))
                {
                    this.Text = this.LocalMaskedTextBox.Text;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MaskedTextBoxWrapper.LocalMaskedTextBox_TextChanged", ex);
            }

        }

        #endregion " Event Handler "

        #endregion " Methoden "
    }
}
