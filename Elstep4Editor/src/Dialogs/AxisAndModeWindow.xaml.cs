/*
 * A dialog for choosing the device's selected axis and its control mode. On load it reads both
 * from Elstep4Globals.Device into AxisNumber and the mode combo box. OK writes them back to the
 * device and stores the mode in the user options. It then shows the matching main document
 * content, hides the other one, and saves the options. AxisNumber is a dependency property that is
 * kept within 1 to 16.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4;
using Elstep4.Driver;

namespace Elstep_4_Editor.Dialogs
{
  /// <summary>
  /// Interaktionslogik für AxisAndModeWindow.xaml
  /// </summary>
  public partial class AxisAndModeWindow : Window
  {

    public AxisAndModeWindow()
    {
      InitializeComponent();

      this.Title = ProgramGlobals.Translate["SetOperatingMode"];

    }

    /// <summary>
    /// Index 0 of the mode combo stands for NCProgram and index 1 for Channels, the same mapping
    /// Button_OK_Click uses. Any other mode leaves the combo selection as it is.
    /// </summary>
    private void Window_Loaded_1(object sender, RoutedEventArgs e)
    {
      try
      {
        this.AxisNumber = Elstep4Globals.Device.SelectedAxis;

        switch (Elstep4Globals.Device.ControlMode)
        {

          case Elstep4.Driver.ElstepControlMode.NCProgram:
            this.ComboBox_Mode.SelectedIndex = 0;
            break;
          case Elstep4.Driver.ElstepControlMode.Channels:
            this.ComboBox_Mode.SelectedIndex = 1;
            break;
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("AxisAndModeWindow.Window_Loaded_1", ex, "Fehler beim laden der Einstellungen");
      }
    }

    private void Window_Closed_1(object sender, EventArgs e)
    {
    }


    #region Abhängige Eigenschaften



    /// <summary>
    /// The default is 1. Each value is validated first, then coerced into 1 to 16, and only then
    /// does the change callback run.
    /// </summary>
    public static readonly DependencyProperty AxisNumberProperty =
      DependencyProperty.Register("AxisNumber", typeof(int), typeof(AxisAndModeWindow),
      new PropertyMetadata((int)1,
        new PropertyChangedCallback(OnAxisNumberValueChanged),
        new CoerceValueCallback(OnAxisNumberCoerceValue)),
        new ValidateValueCallback(OnAxisNumberValueValidate));

    private static void OnAxisNumberValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AxisAndModeWindow sd = (AxisAndModeWindow)d;
      sd.OnAxisNumberChanged();
    }

    private static object OnAxisNumberCoerceValue(DependencyObject d, object value)
    {
      AxisAndModeWindow sd = (AxisAndModeWindow)d;

      int rValue = (int)value;

      // Example: 20 is stored as 16 and 0 is stored as 1, so the device never receives an axis
      // outside 1 to 16 from this dialog.
      if (rValue > 16)
        rValue = 16;
      else if (rValue < 1)
        rValue = 1;

      return rValue;
    }

    /// <summary>
    /// Null passes. A value that does not unbox to int makes the cast throw, and the value is
    /// rejected. Range is left to coercion, so 99 passes here.
    /// </summary>
    private static bool OnAxisNumberValueValidate(object value)
    {
      if (value == null)
        return true;

      try
      {
        int nValue = (int)value;
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    public int AxisNumber
    {
      get { return (int)this.GetValue(AxisNumberProperty); }
      set { this.SetValue(AxisNumberProperty, value); }
    }

    /// <summary>
    /// Overridable hook that runs after each change of AxisNumber. It does nothing in this class.
    /// </summary>
    protected virtual void OnAxisNumberChanged()
    {
    }
    #endregion

    #region Ereignisse

    private void Button_OK_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The axis is written first. If the combo has no selection (index -1), the mode switch is
        // skipped, but the options are still saved and the dialog closes.
        Elstep4Globals.Device.SelectedAxis = this.AxisNumber;

        switch (this.ComboBox_Mode.SelectedIndex)
        {
          case 0:
            Elstep4Globals.Device.ControlMode = Elstep4.Driver.ElstepControlMode.NCProgram;
            ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).ControlMode = Elstep4.Driver.ElstepControlMode.NCProgram;
            // NC-Program is shown with a single argument 0 and Channels is hidden. Case 1 does the
            // reverse, so only one of the two contents stays visible.
            ProgramGlobals.DocumentManager["Main"].ShowDocumentContent("NC-Program", new Object[] { 0 });
            ProgramGlobals.DocumentManager["Main"].HideDocumentContent("Channels");

            break;
          case 1:
            Elstep4Globals.Device.ControlMode = Elstep4.Driver.ElstepControlMode.Channels;
            ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).ControlMode = Elstep4.Driver.ElstepControlMode.Channels;
            ProgramGlobals.DocumentManager["Main"].HideDocumentContent("NC-Program");
            ProgramGlobals.DocumentManager["Main"].ShowDocumentContent("Channels", new Object[] { 0 });
            break;
        }

        ProgramGlobals.UserOptions.Save();

        // Any exception leaves the dialog open and shows a system error.
        this.DialogResult = true;
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("AxisAndModeWindow.Button_OK_Click", ex, "Fehler beim Übernehmen der Achse und der Betriebsart.");
      }
    }

    private void Button_Abbrechen_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Setting DialogResult closes a dialog opened with ShowDialog. Any exception is ignored.
        this.DialogResult = false;
      }
      catch (Exception)
      {

      }
    }
  #endregion

  }
}
