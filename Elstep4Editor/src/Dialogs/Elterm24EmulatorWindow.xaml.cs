/*
 * Turns this window into an on-screen keypad and display for the device in Elstep4Globals.Device.
 * On load the window registers itself as the device's data receiver and, if the connection is
 * open, writes a fixed start sequence. On close it unregisters and writes four escape bytes. Each
 * key raises a routed command, and the first character of the command's text becomes the byte
 * sent, with the high bit set while ShiftState is true. Received bytes go through OnDataReceivded,
 * are moved onto the UI thread and passed to DisplayContent, and then the cursor is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using Elstep4.Driver;
using PELBEZA.ProgramFrame.DN4;
using Elstep_4_Editor.NotifyProperty;

namespace Elstep_4_Editor.Dialogs
{
    public partial class Elterm24EmulatorWindow : Window, IDataReceiver
    {
        /// <summary>
        /// Matches OnDataReceivded so that method can be handed to Dispatcher.Invoke when data
        /// arrives on another thread.
        /// </summary>
        public delegate void DataReceivdedEventHandler(IEnumerable<byte> data);

        /// <summary>
        /// The default value is one EmulatorDisplay created here and kept in the property metadata,
        /// so any window that never assigns DisplayContent works on that same instance.
        /// </summary>
        public static readonly DependencyProperty DisplayContentProperty =
            DependencyProperty.Register("DisplayContent", typeof(EmulatorDisplay), typeof(Elterm24EmulatorWindow), 
                new FrameworkPropertyMetadata(new EmulatorDisplay()));
        public EmulatorDisplay DisplayContent
        {
            get { return (EmulatorDisplay)GetValue(DisplayContentProperty); }
            set { SetValue(DisplayContentProperty, value); }
        }

        /// <summary>
        /// Nullable so a three-state toggle can bind to it; the command handler treats null the
        /// same as false.
        /// </summary>
        public static readonly DependencyProperty ShiftStateProperty =
          DependencyProperty.Register("ShiftState", typeof(bool?), typeof(Elterm24EmulatorWindow),
          new FrameworkPropertyMetadata(false));
        public bool? ShiftState
        {
            get { return (bool?)GetValue(ShiftStateProperty); }
            set { SetValue(ShiftStateProperty, value); }
        }

        /// <summary>
        /// Each command's Text holds the single character that CommandBinding_Number_Executed
        /// sends, and the name is only an identifier. The function and arrow keys send the letters
        /// A to H, and the last four keys use characters built from numeric codes.
        /// </summary>
        public static readonly RoutedUICommand Btn0 = new RoutedUICommand("0", "Btn0", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn1 = new RoutedUICommand("1", "Btn1", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn2 = new RoutedUICommand("2", "Btn2", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn3 = new RoutedUICommand("3", "Btn3", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn4 = new RoutedUICommand("4", "Btn4", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn5 = new RoutedUICommand("5", "Btn5", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn6 = new RoutedUICommand("6", "Btn6", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn7 = new RoutedUICommand("7", "Btn7", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn8 = new RoutedUICommand("8", "Btn8", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand Btn9 = new RoutedUICommand("9", "Btn9", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnDot = new RoutedUICommand(".", "BtnDot", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnMinus = new RoutedUICommand("-", "BtnMinus", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnF1 = new RoutedUICommand("A", "BtnF1", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnF2 = new RoutedUICommand("B", "BtnF2", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnF3 = new RoutedUICommand("C", "BtnF3", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnF4 = new RoutedUICommand("D", "BtnF4", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnTop = new RoutedUICommand("E", "BtnTop", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnBottom = new RoutedUICommand("F", "BtnBottom", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnLeft = new RoutedUICommand("G", "BtnLeft", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnRight = new RoutedUICommand("H", "BtnRight", typeof(Elterm24EmulatorWindow));
        /// <summary>
        /// With shift active this key still sends 128, because setting bit 7 of 128 changes
        /// nothing.
        /// </summary>
        public static readonly RoutedUICommand BtnShift = new RoutedUICommand(Convert.ToChar(128).ToString(), "BtnShift", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnEnter = new RoutedUICommand(Convert.ToChar(13).ToString(), "BtnEnter", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnEsc = new RoutedUICommand(Convert.ToChar(27).ToString(), "BtnEsc", typeof(Elterm24EmulatorWindow));
        public static readonly RoutedUICommand BtnBs = new RoutedUICommand(Convert.ToChar(8).ToString(), "BtnBs", typeof(Elterm24EmulatorWindow));

        public const char Char_Esc = (char)27;

        public Elterm24EmulatorWindow()
        {
            InitializeComponent();
            // The display text box is bound to whatever DisplayContent holds at construction, and
            // a later assignment to DisplayContent does not update this DataContext.
            TextBox_Display.DataContext = DisplayContent;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Registering before the write lets OnDataReceivded receive the bytes the device
                // sends after the start sequence.
                Elstep4Globals.Device.RegisterReceiver(this);

                // When the connection is closed nothing is written, but the window still opens and
                // stays registered.
                if (Elstep4Globals.Device.IsOpen)
                {
                    var data = new List<byte>
                    {
                        Convert.ToByte('\x1B'),
                        Convert.ToByte('\x23'),
                        Convert.ToByte('1'),
                        Convert.ToByte(':'),
                        Convert.ToByte('V'),
                        Convert.ToByte('\r'),

                        Convert.ToByte('\x1B'),
                        Convert.ToByte('\x1B'),
                        Convert.ToByte('\x1B')
                    };

                    // The whole sequence goes out as one command in a single Write, in the order
                    // listed.
                    var command = new Elstep4StreamWriteCommand(data.ToArray());
                    Elstep4Globals.Device.Write(command);
                }
            }
            catch (Exception err)
            {
                ProgramGlobals.UserMessages.ShowSystemError("Elterm24EmulatorWindow.Window_Loaded", err, "Fehler beim laden des Dialogs.");
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Unregistering first stops further data from being pushed into a window that is
                // closing.
                Elstep4Globals.Device.UnregisterCurrentReceiver();

                if (Elstep4Globals.Device.IsOpen)
                {
                    var data = new List<byte>
                    {
                        Convert.ToByte('\x1B'),
                        Convert.ToByte('\x1B'),
                        Convert.ToByte('\x1B'),
                        Convert.ToByte('\x1B')
                    };

                    var command = new Elstep4StreamWriteCommand(data.ToArray());
                    Elstep4Globals.Device.Write(command);
                }
            }
            catch (Exception err)
            {
                // Failures while closing are only logged, and nothing is shown to the user.
                ProgramGlobals.LOG.Write("Elterm24EmulatorWindow.Window_Loaded", "Fehler beim schließen des Dialogs.", err);
            }
        }

        /// <summary>
        /// Shared by every keypad command; it sends exactly one byte per key press.
        /// </summary>
        private void CommandBinding_Number_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only a RoutedUICommand carries the Text used as the byte, so other commands are
                // ignored.
                if (e.Command is RoutedUICommand)
                {
                    var routedUICommand = (RoutedUICommand)e.Command;

                    // For example, BtnF1 has Text "A", which gives 65; with ShiftState true, 65 |
                    // 128 gives 193.
                    byte value = Convert.ToByte(routedUICommand.Text[0]);
                    if (ShiftState != null)
                    {
                        if (ShiftState.Value == true)
                            value = (byte)(value | 128);
                    }

                    // A key press while the connection is closed is dropped without any message.
                    if (Elstep4Globals.Device.IsOpen)
                    {
                        var command = new Elstep4StreamWriteCommand(new[] { value });
                        Elstep4Globals.Device.Write(command);
                    }
                }
            }
            catch (Exception err)
            {
                ProgramGlobals.UserMessages.ShowSystemError("Elterm24EmulatorWindow.CommandBinding_Number_Executed", err, "Fehler beim senden des Befehls.");
            }
        }

        private void CommandBinding_Number_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Keys are always enabled, and whether the device is open is only checked when a key
            // is sent.
            e.CanExecute = true;
        }

        /// <summary>
        /// Called by the device with received bytes, possibly on a thread other than the UI thread.
        /// </summary>
        public void OnDataReceivded(IEnumerable<byte> data)
        {
            try
            {
                // Off the UI thread, Dispatcher.Invoke re-enters this method synchronously on the
                // UI thread, so the display is only changed there and the caller waits until that
                // is done.
                if (this.Dispatcher.CheckAccess() == true)
                {
                    DisplayContent.ShowData(data);
                    SetCursor();
                }
                else
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new DataReceivdedEventHandler(OnDataReceivded), data);
            }
            catch (Exception err)
            {
                // Failures are logged only, and nothing is shown to the user.
                ProgramGlobals.LOG.Write("Elterm24EmulatorWindow.OnDataReceivded", err);
            }
        }

        /// <summary>
        /// Moves the caret to the position the display reports, but only while the display reports
        /// the cursor as enabled; the text box must have focus for the caret to be seen.
        /// </summary>
        private void SetCursor()
        {
            if (DisplayContent.EnabledCursor == true)
            {
                TextBox_Display.SelectionStart = DisplayContent.Display_Pos;
                TextBox_Display.Focus();
            }
        }
    }
}
