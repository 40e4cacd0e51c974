/*
 * A modal dialog for choosing a first and a last row. The rows are exposed as dependency
 * properties that the XAML binds to and the caller reads after ShowDialog returns. The caller can
 * set the values and their maximums before showing the dialog. Both buttons only set DialogResult,
 * which closes the window and decides what ShowDialog returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4;

namespace Elstep_4_Editor.Dialogs
{
    /// <summary>
    /// Interaction logic for NCProgramRowSelectionWindow.xaml
    /// </summary>
    public partial class NCProgramRowSelectionWindow : Window
    {
        /// <summary>
        /// With the defaults, FirstRow is 1, LastRow is 10 and both maximums are 10, so an
        /// untouched dialog covers rows 1 to 10.
        /// </summary>
        public static readonly DependencyProperty FirstRowProperty =
            DependencyProperty.Register("FirstRow", typeof(double), typeof(NCProgramRowSelectionWindow),
            new FrameworkPropertyMetadata(1d));
        public double FirstRow
        {
            get { return (double)GetValue(FirstRowProperty); }
            set { SetValue(FirstRowProperty, value); }
        }

        /// <summary>
        /// Nullable so a bound control can be given no upper limit; the code here never reads it.
        /// </summary>
        public static readonly DependencyProperty FirstRowMaximumProperty =
            DependencyProperty.Register("FirstRowMaximum", typeof(double?), typeof(NCProgramRowSelectionWindow),
            new FrameworkPropertyMetadata(10.0d));
        public double? FirstRowMaximum
        {
            get { return (double?)GetValue(FirstRowMaximumProperty); }
            set { SetValue(FirstRowMaximumProperty, value); }
        }

        public static readonly DependencyProperty LastRowProperty =
            DependencyProperty.Register("LastRow", typeof(double), typeof(NCProgramRowSelectionWindow),
            new FrameworkPropertyMetadata(10.0d));
        public double LastRow
        {
            get { return (double)GetValue(LastRowProperty); }
            set { SetValue(LastRowProperty, value); }
        }

        public static readonly DependencyProperty LastRowMaximumProperty =
            DependencyProperty.Register("LastRowMaximum", typeof(double?), typeof(NCProgramRowSelectionWindow),
            new FrameworkPropertyMetadata(10.0d));
        public double? LastRowMaximum
        {
            get { return (double?)GetValue(LastRowMaximumProperty); }
            set { SetValue(LastRowMaximumProperty, value); }
        }

        public NCProgramRowSelectionWindow()
        {
            InitializeComponent();
            // The title is looked up once, under the key "Title_NCProgramRowSelection", when the
            // window is constructed.
            Title = ProgramGlobals.Translate["Title_NCProgramRowSelection"];
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult closes the window. WPF throws InvalidOperationException if
                // the window was opened with Show instead of ShowDialog, and that exception is
                // swallowed here.
                DialogResult = true;
            }
            catch (Exception)
            {
            }
        }

        private void Button_Abbrechen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ShowDialog then returns false, so the caller can tell a cancel from OK before
                // reading the row values.
                DialogResult = false;
            }
            catch (Exception)
            {
            }
        }
    }
}
