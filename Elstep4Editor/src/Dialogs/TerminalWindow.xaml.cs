/*
 * Terminal window that registers itself as the device's data receiver while it is open. It shows
 * incoming bytes through a TerminalDisplay and sends typed characters to the device as ASCII. On
 * loading it registers the receiver and, if the port is open, writes a two-byte sequence. On
 * closing it unregisters the receiver and writes a four-byte sequence. Data may arrive off the UI
 * thread, so OnDataReceivded moves itself onto the dispatcher before touching the display or the
 * text box.
 */
using Elstep4.Driver;
using Elstep_4_Editor.NotifyProperty;
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using PELBEZA.ProgramFrame.DN4;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elstep_4_Editor.Dialogs
{
  /// <summary>
  /// Interaktionslogik für TerminalWindow.xaml
  /// </summary>
  public partial class TerminalWindow : Window, IDataReceiver
  {
    /// <summary>
    /// Anzeige von Daten
    /// </summary>
    public static readonly DependencyProperty DisplayContentProperty =
      DependencyProperty.Register("DisplayContent", typeof(TerminalDisplay), typeof(TerminalWindow),
      new FrameworkPropertyMetadata(new TerminalDisplay()));

    /// <summary>
    /// Delegate um Data Recieved im UI Thread aufzurufen
    /// </summary>
    /// <param name="data"></param>
    public delegate void DataReceivdedEventHandler(IEnumerable<byte> data);

    /// <summary>
    /// ctor
    /// </summary>
    public TerminalWindow()
    {
      this.InitializeComponent();

      // The metadata default is a single TerminalDisplay created at registration and shared by
      // every window that never sets its own value, so it is cleared here on each construction.
      DisplayContent.Clear();
      // The text box binds to the display object itself, not to the window.
      this.TextBox_Display.DataContext = DisplayContent;
    }

    /// <summary>
    /// Anzeige von Daten
    /// </summary>
    public TerminalDisplay DisplayContent
    {
      get { return (TerminalDisplay)GetValue(DisplayContentProperty); }
      set { SetValue(DisplayContentProperty, value); }
    }

    /// <summary>
    /// OnWindow_Loaded
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // From here until Window_Closed, incoming data is passed to OnDataReceivded.
        Elstep4Globals.Device.RegisterReceiver(this); //Empfang starten

        // Terminalmodus aktivieren
        if (Elstep4Globals.Device.IsOpen)
        {
          // This is written only when the port is open. With a closed port the window still opens,
          // but nothing is sent.
          Elstep4StreamWriteCommand cmd =
            new Elstep4StreamWriteCommand(new byte[] { 0x1B, 0x1B });
          Elstep4Globals.Device.Write(cmd);
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("TerminalWindow.Window_Loaded",
          ex, "Fehler beim laden des Dialogs.");
      }
    }

    /// <summary>
    /// Beim Schließen des Window
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        // The call takes no argument, so it drops the device's current receiver rather than naming
        // this window.
        Elstep4Globals.Device.UnregisterCurrentReceiver(); //Empfang beenden.

        // Terminalmodus deaktivieren
        if (Elstep4Globals.Device.IsOpen)
        {
          Elstep4StreamWriteCommand cmd =
            new Elstep4StreamWriteCommand(new byte[] { 0x1B, 0x1B, 0x1B, 0x1B });
          // This is written only if the port is still open. Any failure here is written to the log
          // instead of being shown to the user.
          Elstep4Globals.Device.Write(cmd);
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.LOG.Write("TerminalWindow.Window_Loaded",
          "Fehler beim schließen des Dialogs.", ex);
      }
    }

    private void Button_Close_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Closing raises Window_Closed, which ends reception.
        this.Close();
      }
      catch (Exception)
      {
      }
    }

    private void Button_Help_Click(object sender, RoutedEventArgs e)
    {
    }

    private void Button_StringList_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Opens the terminal string list through the document manager registered as "Main".
        ProgramGlobals.DocumentManager["Main"].ShowDocumentContent("TerminalList", null);
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("TerminalWindow.Button_StringList_Click",
          ex, "Fehler beim öffnen der String-Liste.");
      }
    }

    #region IDataReceiver-Member

    /// <summary>
    /// Event wenn Daten entgegen genommen wurden.
    /// </summary>
    /// <param name="data"></param>
    public void OnDataReceivded(IEnumerable<byte> data)
    {
      try
      {
        // CheckAccess is false when the call comes from the receiving thread. Invoke then reruns
        // this method synchronously on the UI thread with the same data, and that call takes this
        // branch.
        if (Dispatcher.CheckAccess())
        {
          DisplayContent.ShowData(data);
          // The cursor is placed after ShowData, so it reflects the position reached after the new
          // bytes.
          SetCursor();
        }
        else
        {
          Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
            new DataReceivdedEventHandler(OnDataReceivded), data);
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.LOG.Write("TerminalWindow.OnDataReceivded", ex);
      }
    }
    #endregion



    /// <summary>
    /// Cursor positionieren wenn die Darstellung dies unterstützt.
    /// </summary>
    private void SetCursor()
    {
      // Only when the display enables a cursor is the caret moved to Display_Pos and focus taken.
      if (DisplayContent.EnabledCursor)
      {
        //Set SelectionStart to PosCursor
        TextBox_Display.SelectionStart = DisplayContent.Display_Pos;
        TextBox_Display.Focus();
      }
    }

    /// <summary>
    /// Eingabe von Daten
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TextBox_Display_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      try
      {
        // The event is marked handled first, so typed text never enters the text box directly. The
        // box changes only through DisplayContent.
        e.Handled = true;

        // Encoding.ASCII turns non-ASCII characters into '?', and input typed while the port is
        // closed is dropped.
        if (!string.IsNullOrEmpty(e.Text) && Elstep4Globals.Device.IsOpen)
        {
          Elstep4StreamWriteCommand cmd =
            new Elstep4StreamWriteCommand(Encoding.ASCII.GetBytes(e.Text));
          Elstep4Globals.Device.Write(cmd);
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.LOG.Write("TerminalWindow.TextBox_Display_PreviewTextInput", ex);
      }
    }
  }
}
