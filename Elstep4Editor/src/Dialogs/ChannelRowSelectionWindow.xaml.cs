/*
 * Modal dialog for choosing a range of rows, with the first and last row and their upper limits
 * held as WPF dependency properties that the XAML can bind to. The OK and cancel handlers only set
 * DialogResult, which ends ShowDialog, and the row values stay readable on the window afterwards.
 */
using PELBEZA.ProgramFrame.DN4;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Elstep_4_Editor.Dialogs
{
  /// <summary>
  /// Interaktionslogik für ChannelRowSelectionWindow.xaml
  /// </summary>
  public partial class ChannelRowSelectionWindow : Window
  {
    /// <summary>
    /// Defaults to 1, and LastRow defaults to 10, so a dialog whose values are left untouched spans
    /// rows 1 to 10.
    /// </summary>
    public static readonly DependencyProperty FirstRowProperty =
      DependencyProperty.Register("FirstRow", typeof(double), typeof(ChannelRowSelectionWindow),
      new FrameworkPropertyMetadata(1.0d));

    /// <summary>
    /// Declared as double? but registered with a plain double default of 10, the same default used
    /// by LastRowMaximum.
    /// </summary>
    public static readonly DependencyProperty FirstRowMaximumProperty =
      DependencyProperty.Register("FirstRowMaximum", typeof(double?), typeof(ChannelRowSelectionWindow),
      new FrameworkPropertyMetadata(10.0d));

    public static readonly DependencyProperty LastRowProperty =
      DependencyProperty.Register("LastRow", typeof(double), typeof(ChannelRowSelectionWindow),
      new FrameworkPropertyMetadata(10.0d));

    public static readonly DependencyProperty LastRowMaximumProperty =
      DependencyProperty.Register("LastRowMaximum", typeof(double?), typeof(ChannelRowSelectionWindow),
      new FrameworkPropertyMetadata(10.0d));


    public ChannelRowSelectionWindow()
    {
      InitializeComponent();
      // The title comes from ProgramGlobals.Translate with this key and replaces any title set in
      // XAML.
      Title = ProgramGlobals.Translate["Title_ChannelRowSelection"];
    }


    public double FirstRow
    {
      get { return (double)GetValue(FirstRowProperty); }
      set { SetValue(FirstRowProperty, value); }
    }

    public double? FirstRowMaximum
    {
      get { return (double?)GetValue(FirstRowMaximumProperty); }
      set { SetValue(FirstRowMaximumProperty, value); }
    }

    public double LastRow
    {
      get { return (double)GetValue(LastRowProperty); }
      set { SetValue(LastRowProperty, value); }
    }

    public double? LastRowMaximum
    {
      get { return (double?)GetValue(LastRowMaximumProperty); }
      set { SetValue(LastRowMaximumProperty, value); }
    }

    private void Button_OK_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Setting DialogResult closes a window shown with ShowDialog and makes that call return
        // true. If the window was not shown modally, the set throws InvalidOperationException,
        // which the empty catch swallows.
        DialogResult = true;
      }
      catch (Exception)
      { }
    }

    private void Button_Abbrechen_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Same as OK, except that ShowDialog returns false.
        DialogResult = false;
      }
      catch (Exception)
      { }
    }


  }
}
