/*
 * Main window: it registers message handlers, data sources and actions with ProgramGlobals, builds
 * the editor tabs, and serves as the IDocumentContentManager "Main", tracking tabs and dialogs in
 * dictionaries keyed by document id. CommandBinding_Executed routes the commands defined here to
 * named actions or to property calls on the editors through that document manager. Sending to the
 * device is a handshake held in shared fields of Elstep4Globals.Device: Device_SendData sets the
 * row counters and an OnCom callback, and each acknowledge passed to that callback sends the next
 * command. Device events are moved to the UI thread, and EnabledTeachin keeps the teach-in toggle
 * and menu item in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Elstep_4_Editor.Actions;
using Elstep_4_Editor.DataSources;
using Elstep_4_Editor.DocumentContent;
using Elstep_4_Editor.ProgramFrame;
using Elstep4.Driver;
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Data;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using PELBEZA.ProgramFrame.DN4.Default.DocumentContent;
using PELBEZA.ProgramFrame.DN4.Default.UserMessages;
using PELBEZA.ProgramFrame.DN4.DocumentContent;
using PELBEZA.ProgramFrame.DN4.UserMessages;
using lib = System.Windows;
using Microsoft.Win32;

namespace Elstep_4_Editor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window, IDocumentContentManager
    {
        /// <summary>
        /// A name/value pair passed through the params array of NewDocumentContent to switch a tab
        /// option. NewDocumentContent reads only the name "CloseButton.Visibility", compared
        /// without regard to case, and ignores any other name. Both properties are set once in the
        /// constructor and are read-only from outside.
        /// </summary>
        private class DocumentBooleanParameter
        {
            public DocumentBooleanParameter(string ParameterName, bool ParameterValue)
            {
                this.Name = ParameterName;
                this.Value = ParameterValue;
            }
            public string Name { get; private set; }
            public bool Value { get; private set; }
        }

        #region Properties

        /// <summary>
        /// Text of the last received device command, shown in the status bar.
        /// Device_CommandReceived fills it after making control characters visible. Device_Closed
        /// resets it to an empty string, which is also the registered default.
        /// </summary>
        public static readonly DependencyProperty StatusBarItem_ReceivedCmdProperty =
            DependencyProperty.Register("StatusBarItem_ReceivedCmd",
                                        typeof(string),
                                        typeof(MainWindow),
                                        new lib.FrameworkPropertyMetadata("")
                                       );

        /// <summary>
        /// Setting a dependency property from a thread other than the UI thread throws, which is
        /// why Device_CommandReceived moves to the dispatcher before writing here.
        /// </summary>
        public string StatusBarItem_ReceivedCmd
        {
            get { return (string)GetValue(StatusBarItem_ReceivedCmdProperty); }
            set { SetValue(StatusBarItem_ReceivedCmdProperty, value); }
        }

        /// <summary>
        /// The counterpart for the last sent command. Device_CommandSended fills it and
        /// Device_Closed clears it.
        /// </summary>
        public static readonly DependencyProperty StatusBarItem_SendCmdProperty =
            DependencyProperty.Register("StatusBarItem_SendCmd",
                                        typeof(string),
                                        typeof(MainWindow),
                                        new lib.FrameworkPropertyMetadata("")
                                       );

        public string StatusBarItem_SendCmd
        {
            get { return (string)GetValue(StatusBarItem_SendCmdProperty); }
            set { SetValue(StatusBarItem_SendCmdProperty, value); }
        }

        /// <summary>
        /// Teach-in state that the toggle button and the menu item mirror. It defaults to false.
        /// Every change, whether from code or from either control, runs
        /// OnEnabledTeachinValueChanged through the static callback below. Device_SendData and
        /// Device_ReceiveData set it to false before a transfer starts.
        /// </summary>
        public static readonly DependencyProperty EnabledTeachinProperty =
            DependencyProperty.Register("EnabledTeachin", 
                                        typeof(bool), 
                                        typeof(MainWindow), 
                                        new lib.PropertyMetadata(false, new PropertyChangedCallback(OnEnabledTeachinValueChanged))
                                       );

        /// <summary>
        /// The dependency property system requires a static callback. It casts the owner back to
        /// MainWindow and forwards to the instance method. The property is registered with
        /// MainWindow as owner type, so the cast holds for the window that raised the change.
        /// </summary>
        private static void OnEnabledTeachinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainWindow form = (MainWindow)d;
            form.OnEnabledTeachinValueChanged();
        }

        public bool EnabledTeachin
        {
            get { return (bool)GetValue(EnabledTeachinProperty); }
            set { SetValue(EnabledTeachinProperty, value); }
        }

        #endregion

        #region Commands

        #region Command - NewFile
        /// <summary>
        /// Routed commands for the menus and toolbars. Each takes a display text, a name, the owner
        /// type MainWindow and, where one is given, a gesture collection built by
        /// Helper.CreateInputGestureCollection from a key, the modifiers and the shortcut text
        /// shown in the menu. Executing and enabling all of them go through CommandBinding_Executed
        /// and CommandBinding_CanExecute. Those methods compare the command by reference against
        /// these static fields, so a command must be one of these instances to be handled.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand NewFileCmd = new System.Windows.Input.RoutedUICommand("New",
                                                                                                                           "NewFile",
                                                                                                                           typeof(MainWindow),
                                                                                                                           Helper.CreateInputGestureCollection(System.Windows.Input.Key.N,
                                                                                                                                                               System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                               "Strg+N"
                                                                                                                                                              )
                                                                                                                      );
        #endregion
        #region Command - OpenNCProgram
        /// <summary>
        /// Opens an NC program. CommandBinding_Executed selects filter index 2 on the open dialog
        /// before running it.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand OpenNCProgramCmd = new System.Windows.Input.RoutedUICommand("NC-Programm",
                                                                                                                                "OpenNCProgram",
                                                                                                                                typeof(MainWindow),
                                                                                                                                Helper.CreateInputGestureCollection(System.Windows.Input.Key.O,
                                                                                                                                                                    System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                    "Strg+O"
                                                                                                                                                                   )
                                                                                                                           );
        #endregion
        #region Command - OpenChannelList
        /// <summary>
        /// Opens a channel list. It differs from OpenNCProgramCmd only in selecting filter index 1
        /// on the open dialog.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand OpenChannelListCmd = new System.Windows.Input.RoutedUICommand("Kanal-Liste",
                                                                                                                                   "OpenChannelList",
                                                                                                                                   typeof(MainWindow),
                                                                                                                                   Helper.CreateInputGestureCollection(System.Windows.Input.Key.K,
                                                                                                                                                                       System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                       "Strg+K"
                                                                                                                                                                      )
                                                                                                                              );
        #endregion
        #region Command - SaveFile
        /// <summary>
        /// Enabled only while pOpenedfile holds a path; see CommandBinding_CanExecute.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand SaveFileCmd = new System.Windows.Input.RoutedUICommand("Speichern",
                                                                                                                           "SaveFile",
                                                                                                                           typeof(MainWindow),
                                                                                                                           Helper.CreateInputGestureCollection(System.Windows.Input.Key.S,
                                                                                                                                                               System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                               "Strg+S"
                                                                                                                                                              )
                                                                                                                      );
        #endregion
        #region Command - SaveFileAs
        /// <summary>
        /// Has no shortcut. The handler picks the save dialog's filter and title from the control
        /// mode in the user options before showing it.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand SaveAsFileCmd = new System.Windows.Input.RoutedUICommand("Speichern unter",
                                                                                                                              "SaveFileAs",
                                                                                                                              typeof(MainWindow)
                                                                                                                         );
        #endregion
        #region Command - PrinterSetup
        public static readonly System.Windows.Input.RoutedUICommand PrinterSetupCmd = new System.Windows.Input.RoutedUICommand("Seiten einrichten",
                                                                                                                                "PrinterSetup",
                                                                                                                                typeof(MainWindow)
                                                                                                                               );
        #endregion
        #region Command - PrintPreview
        public static readonly System.Windows.Input.RoutedUICommand PrintPreviewCmd = new System.Windows.Input.RoutedUICommand("Seitenansicht",
                                                                                                                               "PrintPreview",
                                                                                                                               typeof(MainWindow)
                                                                                                                              );
        #endregion
        #region Command - Print
        public static readonly System.Windows.Input.RoutedUICommand PrintCmd = new System.Windows.Input.RoutedUICommand("Drucker",
                                                                                                                        "Print",
                                                                                                                        typeof(MainWindow),
                                                                                                                        Helper.CreateInputGestureCollection(System.Windows.Input.Key.P,
                                                                                                                                                            System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                            "Strg+P"
                                                                                                                                                           )
                                                                                                                       );
        #endregion
        #region Command - CloseProgram
        /// <summary>
        /// Closes the main window. This raises Closed, and Window_Closed then closes an open device
        /// connection.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand CloseProgramCmd = new System.Windows.Input.RoutedUICommand("Beenden",
                                                                                                                                "CloseProgram",
                                                                                                                                typeof(MainWindow)
                                                                                                                               );
        #endregion
        #region Command - InsertRow
        /// <summary>
        /// Insert, remove and clear act only on the selected tab, and only when it is the NC
        /// program editor or the channel editor. Ctrl+Insert inserts a row, Ctrl+Delete removes
        /// one, and Ctrl+Shift+Delete clears all rows.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand InsertRowCmd = new System.Windows.Input.RoutedUICommand("InsertRow",
                                                                                                                            "InsertRow",
                                                                                                                            typeof(MainWindow),
                                                                                                                            Helper.CreateInputGestureCollection(System.Windows.Input.Key.Insert,
                                                                                                                                                                System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                "Strg+Einf"
                                                                                                                                                               )
                                                                                                                       );
        #endregion
        #region Command - RemoveRow
        public static readonly System.Windows.Input.RoutedUICommand RemoveRowCmd = new System.Windows.Input.RoutedUICommand("RemoveRowCmd",
                                                                                                                            "RemoveRowCmd",
                                                                                                                            typeof(MainWindow),
                                                                                                                            Helper.CreateInputGestureCollection(System.Windows.Input.Key.Delete,
                                                                                                                                                                System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                "Strg+Entf"
                                                                                                                                                               )
                                                                                                                       );
        #endregion
        #region Command - ClearRows
        /// <summary>
        /// Uses the same key as RemoveRowCmd with Shift added, so the two commands are told apart
        /// only by the modifier set.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand ClearRowsCmd = new System.Windows.Input.RoutedUICommand("ClearRowsCmd",
                                                                                                                             "ClearRowsCmd",
                                                                                                                             typeof(MainWindow),
                                                                                                                             Helper.CreateInputGestureCollection(System.Windows.Input.Key.Delete,
                                                                                                                                                                 System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift,
                                                                                                                                                                 "Umsch+Strg+Entf"
                                                                                                                                                                )
                                                                                                                        );
        #endregion
        #region Command - DeviceConnectionOpen
        /// <summary>
        /// Enabled only while no device connection is open. The handler copies the port name from
        /// the user options before opening.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceConnectionOpenCmd = new System.Windows.Input.RoutedUICommand("DeviceConnectionOpen",
                                                                                                                                       "DeviceConnectionOpen",
                                                                                                                                       typeof(MainWindow)
                                                                                                                                      );
        #endregion
        #region Command - DeviceConnectionClose
        /// <summary>
        /// CommandBinding_CanExecute enables this only while the device is open.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceConnectionCloseCmd = new System.Windows.Input.RoutedUICommand("DeviceConnectionOpen",
                                                                                                                                        "DeviceConnectionOpen",
                                                                                                                                        typeof(MainWindow)
                                                                                                                                       );
        #endregion
        #region Command - DeviceAxisNumber
        /// <summary>
        /// Runs the action named "ShowAxisAndMode". CommandBinding_CanExecute enables it regardless
        /// of the connection state.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceAxisNumberCmd = new System.Windows.Input.RoutedUICommand("DeviceAxisNumber",
                                                                                                                                   "DeviceAxisNumber",
                                                                                                                                   typeof(MainWindow),
                                                                                                                                   Helper.CreateInputGestureCollection(System.Windows.Input.Key.A,
                                                                                                                                                                       System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                       "Strg+A"
                                                                                                                                                                      )
                                                                                                                              );
        #endregion
        #region Command - DeviceSendData
        /// <summary>
        /// Needs an open connection. After a row range is chosen, it starts the acknowledge-driven
        /// transfer in Device_SendData.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceSendDataCmd = new System.Windows.Input.RoutedUICommand("DeviceSendData",
                                                                                                                                  "DeviceSendData",
                                                                                                                                  typeof(MainWindow),
                                                                                                                                  Helper.CreateInputGestureCollection(System.Windows.Input.Key.T,
                                                                                                                                                                      System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                      "Strg+T"
                                                                                                                                                                     )
                                                                                                                             );
        #endregion
        #region Command - DeviceReceiveData
        /// <summary>
        /// Needs an open connection. It runs the ReadDataFromDevice action, and that action's end
        /// event fills the editors.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceReceiveDataCmd = new System.Windows.Input.RoutedUICommand("DeviceReceiveData",
                                                                                                                                     "DeviceReceiveData",
                                                                                                                                     typeof(MainWindow),
                                                                                                                                     Helper.CreateInputGestureCollection(System.Windows.Input.Key.R,
                                                                                                                                                                         System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                         "Strg+R"
                                                                                                                                                                        )
                                                                                                                                );
        #endregion
        #region Command - DeviceTeachin
        /// <summary>
        /// Enabled only with an open connection. The teach-in state itself is switched by the
        /// toggle button and menu item handlers at the end of the class.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceTeachinCmd = new System.Windows.Input.RoutedUICommand("DeviceTeachin",
                                                                                                                                  "DeviceTeachin",
                                                                                                                                  typeof(MainWindow),
                                                                                                                                  Helper.CreateInputGestureCollection(System.Windows.Input.Key.I,
                                                                                                                                                                      System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                      "Strg+I"
                                                                                                                                                                     )
                                                                                                                             );
        #endregion
        #region Command - DeviceElterm24Emulator
        /// <summary>
        /// Opens the emulator window through an action, and is enabled even without a connection.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceElterm24EmulatorCmd = new System.Windows.Input.RoutedUICommand("DeviceElterm24Emulator",
                                                                                                                                         "DeviceElterm24Emulator",
                                                                                                                                         typeof(MainWindow),
                                                                                                                                         Helper.CreateInputGestureCollection(System.Windows.Input.Key.E,
                                                                                                                                                                             System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                             "Strg+E"
                                                                                                                                                                            )
                                                                                                                                    );
        #endregion
        #region Command  DeviceTerminal
        /// <summary>
        /// Opens the terminal window through the "ShowTerminal" action, and is enabled even without
        /// a connection.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand DeviceTerminalCmd = new System.Windows.Input.RoutedUICommand("DeviceTerminal",
                                                                                                                                  "DeviceTerminal",
                                                                                                                                  typeof(MainWindow),
                                                                                                                                  Helper.CreateInputGestureCollection(System.Windows.Input.Key.M,
                                                                                                                                                                      System.Windows.Input.ModifierKeys.Control,
                                                                                                                                                                      "Strg+M"
                                                                                                                                                                     )
                                                                                                                             );
        #endregion
        #region Command - ShowOptions
        /// <summary>
        /// Runs the ShowOptions action. The other handlers read the port name, control mode and
        /// default directory from ProgramGlobals.UserOptions each time they run rather than keeping
        /// copies.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand ShowOptionsCmd = new System.Windows.Input.RoutedUICommand("Einstellungen",
                                                                                                                               "ShowOptions",
                                                                                                                               typeof(MainWindow)
                                                                                                                              );
        #endregion
        #region Command - ShowHelpPCEditor
        public static readonly System.Windows.Input.RoutedUICommand ShowHelpPCEditorCmd = new System.Windows.Input.RoutedUICommand("HelpPCEditor",
                                                                                                                                    "HelpPCEditor",
                                                                                                                                    typeof(MainWindow),
                                                                                                                                    Helper.CreateInputGestureCollection(System.Windows.Input.Key.F1,
                                                                                                                                                                        System.Windows.Input.ModifierKeys.None,
                                                                                                                                                                        "F1"
                                                                                                                                                                       )
                                                                                                                               );
        #endregion
        #region Command - ShowAboutBox
        public static readonly System.Windows.Input.RoutedUICommand ShowAboutBoxCmd = new System.Windows.Input.RoutedUICommand("Info",
                                                                                                                                "ShowAboutBox",
                                                                                                                                typeof(MainWindow)
                                                                                                                               );
        #endregion

        /// <summary>
        /// Every registered document content by id, whether a tab or a dialog, hidden or visible.
        /// The id is also stored in the TabItem's Tag and in the close button's Tag, which is how
        /// tab selection and closing find the entry again.
        /// </summary>
        private readonly Dictionary<string, IDocumentContent> DocumentContentItems = new Dictionary<string, IDocumentContent>();
        /// <summary>
        /// Tabs taken out of TabControl_Main by HideDocumentContent, keyed by id.
        /// ShowDocumentContent can then insert the same TabItem again with its header and content
        /// intact.
        /// </summary>
        private readonly Dictionary<string, TabItem> HiddenTabItems = new Dictionary<string, TabItem>();
        /// <summary>
        /// Dialog contents that are not currently shown. The shown methods move a dialog id between
        /// this dictionary and VisibleDialogs: ShowDocumentContent moves it out when it opens a
        /// window, and VisibleDialogs_Closed moves it back.
        /// </summary>
        private readonly Dictionary<string, IDocumentContent> HiddenDialogItems = new Dictionary<string, IDocumentContent>();
        /// <summary>
        /// Windows currently showing a dialog content, keyed by id. HideDocumentContent looks them
        /// up here to close them.
        /// </summary>
        private readonly Dictionary<string, lib.Window> VisibleDialogs = new Dictionary<string, lib.Window>();
        /// <summary>
        /// Path of the file last opened or saved through the dialogs. An empty value disables
        /// SaveFileCmd; otherwise SaveFile receives this path when saving without a dialog.
        /// </summary>
        private string pOpenedfile = string.Empty;

        #endregion

        
        #region Constructors
        // -------------------------------------------------------
        public MainWindow()
        {
            // InitializeComponent creates TabControl_Main and the other named elements that
            // Initialize fills. Register runs before Initialize, so the message handlers, the data
            // sources and the "Main" document manager entry already exist when the tabs are built.
            InitializeComponent();
            this.Register();
            this.Initialize();
        }
        #endregion

        #region Eventhandler

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        
        /// <summary>
        /// Closes the device connection when the window has closed. The inner try logs a failing
        /// Close under its own tag, so it can be told apart from a failure reading IsOpen. Neither
        /// failure is shown to the user.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Elstep4Globals.Device.IsOpen)
                {
                    try
                    {
                        Elstep4Globals.Device.Close();
                    }
                    catch (Exception ex1)
                    {
                        ProgramGlobals.LOG.Write("MainWindow.Window_Closed/Device Close", ex1);
                    }
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.Window_Closed", ex);
            }
        }

        #endregion

        #region Initialize-Members

        /// <summary>
        /// Registers with the ProgramGlobals services: user message handlers first, then data
        /// sources, then actions, and last this window as document manager "Main". The order
        /// matters where a later step uses an earlier one. ReloadDataSources needs both collections
        /// registered, and the handlers can only be attached to "ReadDataFromDevice" after that
        /// action has been added to ActionList.
        /// </summary>
        private void Register()
        {
            // Handlers for the four message kinds. The ShowSystemError, ShowInputError, ShowInfo
            // and ShowQuestion calls in this window are shown through them.
            ProgramGlobals.UserMessages.RegisterSystemErrorMessagerHandler(new SystemErrorMessage());
            ProgramGlobals.UserMessages.RegisterInputErrorMessagerHandler(new InputErrorMessage());
            ProgramGlobals.UserMessages.RegisterInfoMessagerHandler(new InfoMessage());
            ProgramGlobals.UserMessages.RegisterQuestionMessagerHandler(new QuestionMessage());

            // - DataSources -----------------------------------------------
            ProgramGlobals.DataSources.Register(new DataSources.GFunctionTemplateCollection());
            ProgramGlobals.DataSources.Register(new DataSources.ChannelTemplateCollection());
            // Loads both template collections right away. Failures are only logged.
            ReloadDataSources();
            
            // - Actions und Handler ---------------------------------------
            ProgramGlobals.ActionList.Register(new OpenFileDlgAction());   // Default Action
            // Actions are later addressed by name strings, such as "OpenFileDialog", "OpenFile",
            // "SaveFileDialog" and "SaveFile", through ProgramGlobals.ActionList.
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.OpenFileAction());
            ProgramGlobals.ActionList.Register(new SaveFileDlgAction());   // Default Action
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.SaveFileAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowOptionsAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowAboutBoxAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowElterm24EmulatorAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowOperatingModeAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowTerminalAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowChannelRowSelectionAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ShowNCProgramRowSelectionAction());
            ProgramGlobals.ActionList.Register(new Elstep_4_Editor.Actions.ReadDataFromDeviceAction());
            // The three ReadDataFromDevice events may be raised off the UI thread. Each handler
            // checks Dispatcher.CheckAccess and, if needed, invokes itself again on the UI thread.
            ProgramGlobals.ActionList["ReadDataFromDevice"].BeginExecute += ReadDataFromDevice_BeginExecute;
            ProgramGlobals.ActionList["ReadDataFromDevice"].EndExecute += ReadDataFromDevice_EndExecute;
            ProgramGlobals.ActionList["ReadDataFromDevice"].Error += ReadDataFromDevice_Error;

            // - Dokumenten Manager rgistrieren ----------------------------
            ProgramGlobals.DocumentManager.Register("Main", this);
        }

        /// <summary>
        /// Prepares the window after Register. It subscribes to culture changes and creates the
        /// default file directory and the user configuration file when they are missing. It then
        /// creates the four editor tabs, hides the one the control mode does not use, and
        /// subscribes to the device events. Failures in the directory and configuration steps are
        /// only logged, so the window still opens.
        /// </summary>
        private void Initialize()
        {
            ProgramGlobals.Translate.CultureChanged += Translate_CultureChanged;

            #region Prüfen ob alle Verzeichnisse vorhanden sind

            try
            {
                // The directory comes from the user options, and an empty value skips creation.
                // CreateDirectory also creates any missing parent folders.
                string Directory = ((UserOptions)ProgramGlobals.UserOptions).DefaultFileDirectory;

                if (!string.IsNullOrEmpty(Directory) && !System.IO.Directory.Exists(Directory))
                {
                    // Verzeichnis anlegen
                    System.IO.Directory.CreateDirectory(Directory);
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Fehler beim erzeugen des Standard Dateien Ordner.", ex);    // kein UserMessage senden da dann die Anzeige nicht angezeigt wird -> BUG in der UserMessage
            }

            #endregion

            #region Prüfen ob eine Konfigurationsdatei für den Benutzer vorhanden ist. Wenn nicht wird diese aus der Vorlage kopiert.

            try
            {
                // Copies the default configuration only when the user file is missing and the
                // default file exists, so an existing user file is left as it is.
                if (!File.Exists(ProgramInfo.UserConfigureIniFile) &&
                    File.Exists(ProgramInfo.DefaultConfigureIniFile))
                {
                    using (FileStream Src = new FileStream(ProgramInfo.DefaultConfigureIniFile, FileMode.Open, FileAccess.Read))
                    {
                        using (FileStream Dest = new FileStream(ProgramInfo.UserConfigureIniFile, FileMode.Create, FileAccess.Write))
                        {

                            // Copies in blocks of at most 1024 bytes. Length holds the bytes still
                            // to copy. Each pass asks for the smaller of that and the buffer size,
                            // then subtracts what Read actually returned. For a 2500-byte file the
                            // passes request 1024, 1024 and 452 bytes.
                            byte[] Buffer = new byte[1024];
                            int Count;
                            long Length = Src.Length;
                            while (Length > 0)
                            {
                                if (Length >= Buffer.Length)
                                    Count = Buffer.Length;
                                else Count = (int)Length;

                                // Read may return fewer bytes than requested, so only that many
                                // are written and subtracted.
                                Count = Src.Read(Buffer, 0, Count);
                                Length -= Count;

                                Dest.Write(Buffer, 0, Count);

                            }
                            Dest.Close();
                        }
                        Src.Close();
                    }
                    // The template collections are loaded again after the copy, in addition to the
                    // load in Register.
                    this.ReloadDataSources();
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Fehler beim anlegen der Benutzer Ini-Datei.", ex);
            }
            #endregion

            // The window title comes from the translation table. Unlike the tab headers it is read
            // once and not bound, so it does not follow a later culture change.
            this.Title = ProgramGlobals.Translate["MainWindow_Title"];

            #region -  NC-Program (Kontentbereich) - 
            // The four editors are created as tabs without close buttons, and
            // CreateBindetTextBlock binds each header to the translation table. Each
            // NewDocumentContent call selects its new tab, so the last one created stays selected
            // until the control mode switch below picks a tab.
            NewDocumentContent( "NC-Program",
                                CreateBindetTextBlock("TabHeader_NCProgram"),
                                new NCProgramEditor(),
                                new DocumentBooleanParameter("CloseButton.Visibility", false)
                              );
            #endregion
            #region -  Channels (Kontentbereich) - 
            NewDocumentContent( "Channels",
                                CreateBindetTextBlock("TabHeader_Channels"),
                                new ChannelEditor(),
                                new DocumentBooleanParameter("CloseButton.Visibility", false)
                              );
            #endregion
            #region -  Parameters (Kontentbereich) - 
            NewDocumentContent( "Parameters",
                                CreateBindetTextBlock("TabHeader_Parameters"),
                                new ParameterEditor(),
                                new DocumentBooleanParameter("CloseButton.Visibility", false)
                              );
            #endregion
            #region -  Terminal List (Kontentbereich) - 
            NewDocumentContent( "TerminalList",
                                CreateBindetTextBlock("TabHeader_Parameters"),
                                new TerminalListEditor(),
                                new DocumentBooleanParameter("CloseButton.Visibility", false)
                              );
            #endregion
          
            // - Den NC-Programm Bereich bzw den Kanal-Bereich verstecken -
            Elstep4Globals.Device.ControlMode = ((UserOptions)ProgramGlobals.UserOptions).ControlMode;
            // Only one of the two editors stays visible. NCProgram hides the channel tab and
            // selects the NC program; Channels does the reverse. The mode is copied from the user
            // options into Device.ControlMode first, and the send and receive code later branch on
            // Device.ControlMode. A mode that matches neither case leaves both tabs visible.
            switch (Elstep4Globals.Device.ControlMode)
            {
                case ElstepControlMode.NCProgram:
                    // HideDocumentContent clears the selection if the hidden tab was selected. The
                    // next line then selects the remaining tab by id.
                    this.HideDocumentContent("Channels");
                    this.SelectedDocumentContentID = "NC-Program";

                    break;
                case ElstepControlMode.Channels:
                    this.HideDocumentContent("NC-Program");
                    this.SelectedDocumentContentID = "Channels";
                    
                    break;
            }

            // - Events für die Verbindung registrieren
            Elstep4Globals.Device.Opened += this.Device_Opened;
            // The open, close, receive and send handlers move to the UI thread themselves, because
            // they update the connection label and the status bar.
            Elstep4Globals.Device.Closed += this.Device_Closed;
            Elstep4Globals.Device.ConnectionBroken += this.Device_ConnectionBroken;
            Elstep4Globals.Device.Error += this.Device_Error;
            Elstep4Globals.Device.CommandReceived += this.Device_CommandReceived;
            Elstep4Globals.Device.CommandSended += this.Device_CommandSended;

        }

        /// <summary>
        /// Builds a header TextBlock whose Text is bound to ProgramGlobals.Translate through an
        /// indexer path. For the key "TabHeader_Channels" the path is "[TabHeader_Channels]", so
        /// the displayed text is what Translate's indexer returns for that key.
        /// </summary>
        private static TextBlock CreateBindetTextBlock(string key)
        {
            Binding Bin = new Binding();
            Bin.Source = ProgramGlobals.Translate;
            Bin.Path = new PropertyPath("[" + key + "]");

            TextBlock TB = new TextBlock();
            TB.SetBinding(TextBlock.TextProperty, Bin);
            return TB;
        }

        /// <summary>
        /// Loads the two template collections by their keys "GFF" and "KFF". Both loads share one
        /// try block, so an exception from the first skips the second. The error is only written to
        /// the log.
        /// </summary>
        private void ReloadDataSources()
        {
            // GF-Templates
            try
            {
                ((DataSources.GFunctionTemplateCollection)ProgramGlobals.DataSources["GFF"]).Load();
                ((DataSources.ChannelTemplateCollection)ProgramGlobals.DataSources["KFF"]).Load();
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Load GFukt", ex);     // Kein UserMessage da ansonsten nur ein Fehlerhinweis ausgegeben wird
            }
        }

        /// <summary>
        /// Only moves itself to the UI thread; once running there, the body does nothing more.
        /// </summary>
        private void ReadDataFromDevice_BeginExecute(object sender, ActionEventArgs args)
        {
            try
            {
                if (!this.Dispatcher.CheckAccess())
                {
                    // Invoke with DispatcherPriority.Send runs the handler on the UI thread and
                    // blocks the calling thread until it returns. The return that follows keeps
                    // the rest of the body from running on the wrong thread.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new ActionEventHandler(this.ReadDataFromDevice_BeginExecute), sender, args);
                    return;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.ReadDataFromDevice_BeginExecute", ex);
            }
        }

        /// <summary>
        /// Puts the rows read by ReadDataFromDeviceAction into the matching editor. The result type
        /// decides the target: an NCProgramEditorItem array is passed as "Rows" to "NC-Program",
        /// and a ChannelEditorItem array to "Channels". Failed reads and other result types change
        /// nothing here.
        /// </summary>
        private void ReadDataFromDevice_EndExecute(object sender, ActionEndEventArgs args)
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    if (args.Result is Actions.ReadDataFromDeviceAction.ReadDataFromDeviceActionResult)
                    {
                        Actions.ReadDataFromDeviceAction.ReadDataFromDeviceActionResult Res = (Actions.ReadDataFromDeviceAction.ReadDataFromDeviceActionResult)args.Result;
                        if (Res.IsSuccess)
                        {
                            if (Res.Result is NCProgramEditorItem[])
                            {
                                NCProgramEditorItem[] Items = (NCProgramEditorItem[])Res.Result;
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "Rows", Items);
                            }
                            else if (Res.Result is ChannelEditorItem[])
                            {
                                ChannelEditorItem[] Items = (ChannelEditorItem[])Res.Result;
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "Rows", Items);
                            }
                        }
                    }
                }
                else
                {
                    // When called from another thread, it runs the same handler again on the UI
                    // thread and stops here.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new ActionEndEventHandler(this.ReadDataFromDevice_EndExecute), sender, args);
                    return;
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.ReadDataFromDevice_EndExecute", ex);
            }
        }

        /// <summary>
        /// Shows the read error to the user on the UI thread, with the exception and message taken
        /// from the action's event arguments.
        /// </summary>
        private void ReadDataFromDevice_Error(object sender, ActionErrorEventArgs args)
        {
            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    ProgramGlobals.UserMessages.ShowSystemError("MainWindow.ReadDataFromDevice_Error-1", args.Exception, args.Message);
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new ActionErrorEventHandler(this.ReadDataFromDevice_Error), sender, args);
                    return;
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.ReadDataFromDevice_EndExecute", ex);
            }
        }

        #region Translate_CultureChanged
        /// <summary>
        /// EventHandler wird ausgeführt wenn die Kultur für die Anwendung geändert wurde.
        /// </summary>
        /// <param name="sender">Auslöser des Ereignisses</param>
        /// <param name="e">Eventargumente</param>
        private void Translate_CultureChanged(object sender, EventArgs e)
        {
            try
            {
                // Only the GFunctionTemplateCollection under "GFF" is reloaded on a culture
                // change; the "KFF" collection keeps what it loaded before. The inner catch logs a
                // load failure, so the outer catch only sees errors around it.
                try
                {
                    // GF-Templates in der neuen Sprache
                    ((DataSources.GFunctionTemplateCollection)ProgramGlobals.DataSources["GFF"]).Load();
                }
                catch (Exception ex)
                {
                    ProgramGlobals.LOG.Write("MainForm.Translate_CultureChanged Load GFukt", ex);     // Kein UserMessage da ansonsten nur ein Fehlerhinweis ausgegeben wird
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainForm.Translate_CultureChanged", ex);
            }
        }
        #endregion

        #endregion

        #region CommandHandler

        // ---------------------------
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Dispatches the commands defined above. Each branch compares e.Command by reference
            // with one static field. A UserException from any branch becomes an input error
            // message; other exceptions become a system error naming the command. Branches with
            // their own try block show their system errors themselves, so those errors do not
            // reach these catches.
            try
            {
                if (e.Command == NewFileCmd)
                {
                    #region -  Neue Datei - (File-Menü)  --------------------------
                    // The reset happens only when ShowQuestion returns 3; any other answer leaves
                    // both editors unchanged. Both the NC program editor and the channel editor
                    // receive "ResetParameters" with a null value, whichever of them is visible.
                    int Res = ProgramGlobals.UserMessages.ShowQuestion("Title_QuestionBeforeNew", "QuestionBeforeNew");
                    if (Res == 3)
                    {
                        try
                        {
                            ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "ResetParameters", null);
                            ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "ResetParameters", null);
                        }
                        catch (Exception ex)
                        {
                            ProgramGlobals.UserMessages.ShowSystemError("Command New Executed", ex, ex.Message);
                        }
                    }
                    #endregion
                }
                else if (e.Command == OpenNCProgramCmd)
                {
                    #region -  Datei öffnen (NC_Programm) - (File-Menü)  -----------------
                    // Filter index 2 is used for NC programs and 1 for channel lists. The initial
                    // directory is the default file directory from the user options.
                    ProgramGlobals.ActionList.SetOption("OpenFileDialog", "SelectedFilterIndex", 2);
                    ProgramGlobals.ActionList.SetOption("OpenFileDialog", "InitialDirectory", ((UserOptions)ProgramGlobals.UserOptions).DefaultFileDirectory);
                    ActionResult Res = ProgramGlobals.ActionList.Execute("OpenFileDialog");

                    // Only a finished and successful dialog result is passed on. The same result
                    // object goes to "OpenFile", and its SelectedPath is then stored in
                    // pOpenedfile, which enables SaveFileCmd.
                    if (Res.IsFinish && Res.IsSuccess)
                    {
                        ProgramGlobals.ActionList.Execute("OpenFile", Res);
                        // pOpenedfile setzen
                        this.pOpenedfile = ((OpenFileDlgAction.OpenFileDlgActionResult)Res).SelectedPath;
                    }
                    #endregion
                }
                else if (e.Command == OpenChannelListCmd)
                {
                    #region -  Datei öffnen (Kanal_Liste) - (File-Menü) -------------------
                    // Same sequence as the NC program branch, with filter index 1.
                    ProgramGlobals.ActionList.SetOption("OpenFileDialog", "SelectedFilterIndex", 1);
                    ProgramGlobals.ActionList.SetOption("OpenFileDialog", "InitialDirectory", ((UserOptions)ProgramGlobals.UserOptions).DefaultFileDirectory);
                    ActionResult Res = ProgramGlobals.ActionList.Execute("OpenFileDialog");

                    if (Res.IsFinish && Res.IsSuccess)
                    {
                        ProgramGlobals.ActionList.Execute("OpenFile", Res);
                        // pOpenedfile setzen
                        this.pOpenedfile = ((OpenFileDlgAction.OpenFileDlgActionResult)Res).SelectedPath;
                    }
                    #endregion
                }
                else if (e.Command == SaveFileCmd)
                {
                    #region -  Datei speichern - (File-Menü)  ---------------------------
                    // Saves to the path of the last opened or saved file without showing a dialog.
                    // CanExecute keeps this command disabled while that path is empty.
                    ProgramGlobals.ActionList.Execute("SaveFile", this.pOpenedfile);
                    #endregion
                }
                else if (e.Command == SaveAsFileCmd)
                {
                    #region -  Datei speichern unter - (File-Menü)  --------------------
                    // The filter and title are resource keys chosen from the control mode in the
                    // user options. A mode that matches neither case keeps whatever filter and
                    // title were set on the action before.
                    switch (((UserOptions)ProgramGlobals.UserOptions).ControlMode)
                    {
                        case ElstepControlMode.Channels:
                            ProgramGlobals.ActionList.SetOption("SaveFileDialog", "Filter", "SaveFileDlg_Channels_Filter");
                            ProgramGlobals.ActionList.SetOption("SaveFileDialog", "Title", "SaveFileDlg_Channels_Title");
                            break;
                        case ElstepControlMode.NCProgram:
                            ProgramGlobals.ActionList.SetOption("SaveFileDialog", "Filter", "SaveFileDlg_NCProgram_Filter");
                            ProgramGlobals.ActionList.SetOption("SaveFileDialog", "Title", "SaveFileDlg_NCProgram_Title");
                            break;
                    }

                    ProgramGlobals.ActionList.SetOption("SaveFileDialog", "InitialDirectory", ((UserOptions)ProgramGlobals.UserOptions).DefaultFileDirectory);
                    ActionResult Res = ProgramGlobals.ActionList.Execute("SaveFileDialog");

                    // On success the dialog result is handed to SaveFile, and its SelectedPath
                    // becomes the path that plain Save uses later.
                    if (Res.IsFinish && Res.IsSuccess)
                    {
                        ProgramGlobals.ActionList.Execute("SaveFile", Res);
                        // pOpenedfile setzen
                        this.pOpenedfile = ((SaveFileDlgAction.ActionResult)Res).SelectedPath;
                    }
                    #endregion
                }
                else if (e.Command == PrinterSetupCmd)
                {
                    #region -  Drucker einrichten  - (File-Menü)  ----------------------

                    #endregion
                }
                else if (e.Command == PrintPreviewCmd)
                {
                    #region -  Seitenansicht - (File-Menü)  ----------------------------

                    #endregion
                }
                else if (e.Command == PrintCmd)
                {
                    #region -  Drucken - (File-Menü)  ----------------------------------

                    #endregion
                }
                else if (e.Command == CloseProgramCmd)
                {
                    #region -  Programm Beenden - (File-Menü)  -------------------------
                    this.Close();
                    #endregion
                }
                else if (e.Command == InsertRowCmd)
                {
                    #region -  Neue Zeile einfügen - (Menü Edit)  ----------------------
                    // Row commands go only to the selected editor. A selected tab other than the
                    // NC program or channel editor does nothing, and CanExecute disables the
                    // command in that case.
                    try
                    {
                        if (this.SelectedDocumentContent != null)
                        {
                            if (this.SelectedDocumentContent.DocumentContentID.Equals("NC-Program"))
                            {
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "InsertRow", null);
                            }
                            else if (this.SelectedDocumentContent.DocumentContentID.Equals("Channels"))
                            {
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "InsertRow", null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ProgramGlobals.UserMessages.ShowSystemError("Befehl Ausführung Zeile einfügen", ex, ex.Message);
                    }

                    #endregion
                }
                else if (e.Command == RemoveRowCmd)
                {
                    #region -  Zeile löschen - (Menü Edit)  ----------------------------
                    try
                    {
                        if (this.SelectedDocumentContent != null)
                        {
                            if (this.SelectedDocumentContent.DocumentContentID.Equals("NC-Program"))
                            {
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "DeleteRow", null);
                            }
                            else if (this.SelectedDocumentContent.DocumentContentID.Equals("Channels"))
                            {
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "DeleteRow", null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ProgramGlobals.UserMessages.ShowSystemError("Befehl Ausführung Zeile löschen", ex, ex.Message);
                    }

                    #endregion
                }
                else if (e.Command == ClearRowsCmd)
                {
                    #region -  Alle Zeile löschen - (Menü Edit)  -----------------------
                    try
                    {
                        if (this.SelectedDocumentContent != null)
                        {
                            if (this.SelectedDocumentContent.DocumentContentID.Equals("NC-Program"))
                            {
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "ClearRows", null);
                            }
                            else if (this.SelectedDocumentContent.DocumentContentID.Equals("Channels"))
                            {
                                ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "ClearRows", null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ProgramGlobals.UserMessages.ShowSystemError("Befehl Ausführung Zeile löschen", ex, ex.Message);
                    }

                    #endregion
                }
                else if (e.Command == ShowOptionsCmd)
                {
                    #region -  Programm Einstellungen - (Menü Extras)  -----------------
                    ProgramGlobals.ActionList.Execute("ShowOptions");
                    #endregion
                }
                else if (e.Command == DeviceSendDataCmd)
                {

                    #region  Daten an das Gerät übertragen  - (Menü Gerät)  ---=
                    // The row range comes from the row selection action for the device's current
                    // control mode. A cancelled or failed selection breaks out without sending.
                    // For sending, the selection actions are executed with true; for receiving,
                    // they are executed without an argument.
                    switch (Elstep4Globals.Device.ControlMode)
                    {
                        case ElstepControlMode.NCProgram:
                            #region -  NC Programm -
                            // - Selektierte Zeile bestimmen
                            ShowNCProgramRowSelectionAction.RowSelectionActionResult NCRes = (ShowNCProgramRowSelectionAction.RowSelectionActionResult)ProgramGlobals.ActionList.Execute("ShowNCProgramRowSelection", true);
                            // The result is cast to the action's own result type, so any other
                            // type throws InvalidCastException, which the outer catch reports as a
                            // system error.
                            if (!NCRes.IsSuccess)
                                break;

                            // - Senden starten
                            this.Device_SendData(NCRes.FirstRow, NCRes.LastRow);

                            #endregion
                            break;
                        case ElstepControlMode.Channels:
                            #region -  Kanaldaten -

                            ShowChannelRowSelectionAction.RowSelectionActionResult ChannelRes = (ShowChannelRowSelectionAction.RowSelectionActionResult)ProgramGlobals.ActionList.Execute("ShowChannelRowSelection", true);
                            if (!ChannelRes.IsSuccess)
                                break;

                            // - Senden starten
                            this.Device_SendData(ChannelRes.FirstRow, ChannelRes.LastRow);

                            #endregion
                            break;
                    }

                    #endregion
                }
                else if (e.Command == DeviceReceiveDataCmd)
                {
                    
                    #region  Daten vom Gerät empfangen  - (Menü Gerät)  ---=

                    // Receiving runs the ReadDataFromDevice action with the chosen first and last
                    // rows as an int array. The rows arrive in ReadDataFromDevice_EndExecute,
                    // which passes them to the editors.
                    ElstepControlMode CM = Elstep4Globals.Device.ControlMode;
                    switch (CM)
                    {
                        case ElstepControlMode.NCProgram:
                            #region -  NC Programm -
                            //Auswahlbereich aller zu empfangenden Zeilen
                            ShowNCProgramRowSelectionAction.RowSelectionActionResult NCRes = (ShowNCProgramRowSelectionAction.RowSelectionActionResult)ProgramGlobals.ActionList.Execute("ShowNCProgramRowSelection");
                            if (!NCRes.IsSuccess)
                                break;

                            ProgramGlobals.ActionList.Execute("ReadDataFromDevice", new int[] { NCRes.FirstRow, NCRes.LastRow });

                            #endregion
                            break;
                        case ElstepControlMode.Channels:
                            #region -  Kanaldaten -
                            //Auswahlbereich aller zu empfangenden Zeilen
                            ShowChannelRowSelectionAction.RowSelectionActionResult ChannelRes = (ShowChannelRowSelectionAction.RowSelectionActionResult)ProgramGlobals.ActionList.Execute("ShowChannelRowSelection");
                            if (!ChannelRes.IsSuccess)
                                break;

                            ProgramGlobals.ActionList.Execute("ReadDataFromDevice", new int[] { ChannelRes.FirstRow, ChannelRes.LastRow });

                            #endregion
                            break;
                    }
                    
                    #endregion
                }
                else if (e.Command == DeviceAxisNumberCmd)
                {
                    #region  Achsnummer ändern  - (Menü Gerät)  ---=

                    ProgramGlobals.ActionList.Execute("ShowAxisAndMode");

                    #endregion
                }
                else if (e.Command == DeviceTeachinCmd)
                {
                    #region  Teachin an/aus  - (Menü Gerät)  ---=
                    #endregion
                }
                else if (e.Command == DeviceElterm24EmulatorCmd)
                {
                    #region  Elterm 24 Emulator starten  - (Menü Gerät)  ---=

                    ProgramGlobals.ActionList.Execute("ShowElterm24Emulator");

                    #endregion
                }
                else if (e.Command == DeviceTerminalCmd)
                {
                    #region  Terminal bei Bedarf öffnen  - (Menü Gerät)  ---=

                    ProgramGlobals.ActionList.Execute("ShowTerminal");

                    #endregion
                }
                else if (e.Command == DeviceConnectionOpenCmd)
                {
                    #region -  Verbindung mit der Achssteuerung herstellen -
                    // The port name is copied from the user options on every open, so a port
                    // changed in the options takes effect on the next connect. Open and Close are
                    // called through the Divice type.
                    Elstep4Globals.Device.PortName = ((UserOptions)ProgramGlobals.UserOptions).SelectedPortName;
                    ((PELBEZA.ProgramFrame.DN2.DeviceDriver.Divice)Elstep4Globals.Device).Open();
                    #endregion
                }
                else if (e.Command == DeviceConnectionCloseCmd)
                {
                    #region -  Verbindung mit der Achssteuerung schließen -

                    ((PELBEZA.ProgramFrame.DN2.DeviceDriver.Divice)Elstep4Globals.Device).Close();

                    #endregion
                }
                else if (e.Command == ShowHelpPCEditorCmd)
                {
                    #region -  Hilfe anzeigen - (Menü Extras)  -------------------------

                    #endregion
                }
                else if (e.Command == ShowAboutBoxCmd)
                {
                    #region -  Über das Programm - (Menü Extras)  ----------------------
                    ProgramGlobals.ActionList.Execute("ShowAboutBox");
                    #endregion
                }

            }
            catch (PELBEZA.ProgramFrame.DN4.UserException ex)
            {
                // A UserException message goes straight to the user as an input error, without the
                // system error wrapper.
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {
                // For routed commands the error text gets the command's Name; other command
                // objects are passed as they are.
                if (e.Command is System.Windows.Input.RoutedCommand)
                {
                    ProgramGlobals.UserMessages.ShowSystemError("Elstep_4_Editor.MainWindow.CommandBinding_Executed", ex, "ErrorMsg_ExecuteCommand", (object)((System.Windows.Input.RoutedCommand)e.Command).Name);
                }
                else
                {
                    ProgramGlobals.UserMessages.ShowSystemError("Elstep_4_Editor.MainWindow.CommandBinding_Executed", ex, "ErrorMsg_ExecuteCommand", e.Command);
                }

            }
        }
        
        /// <summary>
        /// Enables commands from the connection state, the opened file path and the selected tab.
        /// IsOpen is false when the device object is null. Every command without its own branch,
        /// including the print, options, help and about commands, is enabled. An exception here is
        /// shown to the user as a system error.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                bool IsOpen = (Elstep4Globals.Device != null && Elstep4Globals.Device.IsOpen);
                // SaveFileCmd depends only on this value, which is set by opening a file or by
                // save-as.
                bool IsFileOpen = !String.IsNullOrEmpty(pOpenedfile);

                if (e.Command == MainWindow.SaveFileCmd)
                {
                    e.CanExecute = IsFileOpen;
                }
                else if (e.Command == MainWindow.DeviceConnectionOpenCmd)
                {
                    e.CanExecute = !IsOpen;
                }
                else if (e.Command == MainWindow.DeviceConnectionCloseCmd)
                {
                    e.CanExecute = IsOpen;
                }
                else if (e.Command == MainWindow.DeviceSendDataCmd)
                {
                    e.CanExecute = IsOpen;
                }
                else if (e.Command == MainWindow.DeviceReceiveDataCmd)
                {
                    e.CanExecute = IsOpen;
                }
                else if (e.Command == MainWindow.DeviceElterm24EmulatorCmd)
                {
                    e.CanExecute = true;
                }
                else if (e.Command == MainWindow.DeviceTerminalCmd)
                {
                    e.CanExecute = true;
                }
                else if (e.Command == MainWindow.DeviceTeachinCmd)
                {
                    e.CanExecute = IsOpen;
                }
                else if (e.Command == MainWindow.DeviceAxisNumberCmd)
                {
                    e.CanExecute = true;
                }
                else if (e.Command == MainWindow.InsertRowCmd)
                {
                    // Row editing needs a selected tab that is the NC program editor or the
                    // channel editor.
                    e.CanExecute = (this.SelectedDocumentContent != null
                                    &&
                                    (
                                     this.SelectedDocumentContent.DocumentContentID.Equals("NC-Program")
                                     ||
                                     this.SelectedDocumentContent.DocumentContentID.Equals("Channels")
                                     )
                                   );
                }
                else if (e.Command == MainWindow.RemoveRowCmd)
                {
                    e.CanExecute = (this.SelectedDocumentContent != null
                                    &&
                                    (this.SelectedDocumentContent.DocumentContentID.Equals("NC-Program")
                                     ||
                                     this.SelectedDocumentContent.DocumentContentID.Equals("Channels")
                                     )
                                   );
                }
                else if (e.Command == MainWindow.ClearRowsCmd)
                {
                    e.CanExecute = (this.SelectedDocumentContent != null
                                    &&
                                    (
                                     this.SelectedDocumentContent.DocumentContentID.Equals("NC-Program")
                                     ||
                                     this.SelectedDocumentContent.DocumentContentID.Equals("Channels")
                                     )
                                   );
                }
                else
                {
                    e.CanExecute = true;
                }
            }
            catch (Exception ex)
            {
                if (e.Command is System.Windows.Input.RoutedCommand)
                {
                    ProgramGlobals.UserMessages.ShowSystemError("Elstep_4_Editor.MainWindow.CommandBinding_CanExecute", ex, "ErrorMsg_ExecuteCommand", (object)((System.Windows.Input.RoutedCommand)e.Command).Name);
                }
                else
                {
                    ProgramGlobals.UserMessages.ShowSystemError("Elstep_4_Editor.MainWindow.CommandBinding_CanExecute", ex, "ErrorMsg_ExecuteCommand", e.Command);
                }

            }
        }
        #endregion
 
        #region IDocumentContentManager

        /// <summary>
        /// Backing field for the selected document. The setter below and
        /// TabControl_Main_SelectionChanged keep it in step with TabControl_Main.
        /// </summary>
        IDocumentContent pSelectedDocumentContent;
        /// <summary>
        /// Ermittelt oder legt den ausgewählten Dokumentbereich fest.
        /// </summary>
        public IDocumentContent SelectedDocumentContent
        {
            get { return pSelectedDocumentContent; }
            set
            {
                // Only registered contents may be selected. A null value is allowed; it clears the
                // selection without touching the tab control.
                if (value != null && !this.DocumentContentItems.ContainsValue(value))
                {
                    throw new System.ArgumentException("Das Dokumentist nicht registriert.", "SelectedDocumentContent");
                }
                pSelectedDocumentContent = value;
                if (pSelectedDocumentContent != null)
                {
                    TabItem TB = this.GetDocumentContentTabItem(pSelectedDocumentContent.DocumentContentID);
                    // This check stops a loop. Setting SelectedItem raises SelectionChanged, which
                    // sets SelectedDocumentContentID, which comes back to this setter. On that
                    // second pass the tab is already selected, so nothing more happens.
                    if (this.TabControl_Main.SelectedItem != TB)
                    {
                        this.TabControl_Main.SelectedItem = TB;
                    }
                }
            }
        }

        /// <summary>
        /// Ermittelt oder legt das Dokument fest, welches zurzeit ausgewählt ist.
        /// </summary>
        public System.String SelectedDocumentContentID
        {
            get 
            {
                // Returns an empty string when nothing is selected, so callers such as
                // ShowDocumentContent can call Equals on the result without a null check.
                if (this.SelectedDocumentContent == null)
                    return String.Empty;
                else
                    return this.SelectedDocumentContent.DocumentContentID;
            }
            set 
            {

                // An unknown id throws ArgumentException, and a null id makes ContainsKey throw
                // ArgumentNullException. TabControl_Main_SelectionChanged catches either one and
                // logs it.
                if (!this.DocumentContentItems.ContainsKey(value))
                {
                    throw new System.ArgumentException("Es ist kein Dokument mit der  ID " + value + " registriert.", "SelectedDocumentContentID");
                }
                this.SelectedDocumentContent = this.DocumentContentItems[value];
            }
        }

        private TabItem GetDocumentContentTabItem(string ID)
        {
            // Scans the visible tabs for the one whose Tag equals the id. Hidden tabs are not in
            // Items, so they give null. The typed loop variable casts every item, so the tab
            // control must hold only TabItems.
            foreach (TabItem TI in this.TabControl_Main.Items)
            {
                if (TI.Tag.Equals(ID))
                {
                    return TI;
                }
            }

            return null;
        }

        /// <summary>
        /// Ermittelt das Dokument mit der angegebenen ID.
        /// </summary>
        /// <returns>Das IDocumentContent Objekt</returns>
        public IDocumentContent GetDocumentContent(string ID)
        {
            // The dictionary indexer throws KeyNotFoundException for an unregistered id. The null
            // checks in SetDocumentProperty and GetDocumentProperty therefore only catch a null
            // stored under a registered id.
            return this.DocumentContentItems[ID];
        }

        /// <summary>
        /// Ermittelt die ID des angegeben Dokumentobjekts.
        /// </summary>
        /// <param name="content">Dokumengtobjekt</param>
        /// <returns>ID des Objekts</returns>
        public string GetDocumentContentID(IDocumentContent content)
        {
            // A reverse lookup by reference equality over all entries. It returns String.Empty
            // when the object is not registered, and RemoveDocumentContent(string) answers that
            // with false.
            foreach (KeyValuePair<string, IDocumentContent> item in this.DocumentContentItems)
            {
                if (item.Value == content)
                {
                    return item.Key;
                }
            }

            return String.Empty;
        }

        public string NewDocumentContent(string id, object header, IDocumentContent content, params object[] args)
        {
            // Registers a content under id and builds its presentation from DocumentContentType,
            // compared without regard to case. "TabItem" gets a new tab. "Dialog" is only stored
            // until ShowDocumentContent opens it. Any other type, or content that is not a
            // UIElement, is not registered. The id is returned unchanged in every case, and a
            // duplicate id makes Dictionary.Add throw ArgumentException.
            if (content is UIElement && String.Compare(content.DocumentContentType, "TabItem", true) == 0)
            {
                #region - Erzeugen eines neuen Dokuments bzw eines Tabulators -
                // Tabs get a close button unless a DocumentBooleanParameter named
                // "CloseButton.Visibility" says false. When several such parameters are passed,
                // the last one wins.
                bool CloseButton_Visible = true;

                #region Parameterauswertung
                if (args != null)
                {
                    foreach (object item in args)
                    {
                        if (item is DocumentBooleanParameter)
                        {
                            DocumentBooleanParameter Param = (DocumentBooleanParameter)item;
                            if (String.Compare(Param.Name, "CloseButton.Visibility", true) == 0)
                            {
                                CloseButton_Visible = Param.Value;
                            }
                        }
                    }
                }

                #endregion

                Grid GR = null;
                UIElement Header;
                // A header that is already a UIElement is used as is, as with the bound TextBlocks
                // from CreateBindetTextBlock. Any other object is shown through ToString, and null
                // gives an empty TextBlock.
                if (header is UIElement)
                {
                    Header = (UIElement)header;
                }
                else
                {
                    TextBlock L = new TextBlock();
                    if (header != null)
                        L.Text = header.ToString();
                    Header = L;
                }
                
                
                // The grid positions are set even without a close button; they only take effect
                // when the header is placed in the grid below.
                System.Windows.Controls.Grid.SetColumn(Header, 0);
                System.Windows.Controls.Grid.SetRow(Header, 0);

                if (CloseButton_Visible)
                {
                    
                    #region Closebutton vorhanden
                    // The close button is 16 by 16 and styled from the CloseTabButtonStyle
                    // resource. It carries the id in Tag, so Button_CloseMainTab_Click knows which
                    // document to remove. FindResource throws if that style cannot be found.
                    Button Button_X = new Button();

                    Button_X.Width = 16;
                    Button_X.Height = 16;
                    Button_X.HorizontalAlignment = HorizontalAlignment.Right;
                    Button_X.Margin = new Thickness(3, 0, 0, 0);
                    Button_X.Style = (Style)this.FindResource("CloseTabButtonStyle");
                    Button_X.Tag = id;
                    Button_X.Click += new System.Windows.RoutedEventHandler(this.Button_CloseMainTab_Click);

                    System.Windows.Controls.Grid.SetColumn(Button_X, 1);
                    System.Windows.Controls.Grid.SetRow(Button_X, 0);

                    // Two auto-sized columns: the header goes in column 0 and the button in column
                    // 1, so the tab header is as wide as the text plus the button.
                    GR = new Grid();
                    ColumnDefinition COL = new ColumnDefinition();
                    COL.Width = GridLength.Auto;
                    GR.ColumnDefinitions.Add(COL);
                    COL = new ColumnDefinition();
                    COL.Width = new GridLength(0, GridUnitType.Auto);
                    GR.ColumnDefinitions.Add(COL);

                    GR.Children.Add(Header);
                    GR.Children.Add(Button_X);
                    #endregion

                }

                if (content != null)
                {

                    // With a close button the tab header is the grid; otherwise it is the bare
                    // header element. The tab holds the content object itself as Content, and
                    // RemoveDocumentContent and HideDocumentContent rely on that when they match
                    // tabs by reference.
                    TabItem TI = new TabItem();
                    if (CloseButton_Visible)
                    {
                        TI.Header = GR;
                    }
                    else
                    {
                        TI.Header = Header;
                    }
                    TI.Content = content;
                    TI.Tag = id;

                    // InitDocument runs before the tab is added and selected. The id is registered
                    // before the tab is added, because adding and selecting the tab raises
                    // SelectionChanged, which looks up the id in DocumentContentItems.
                    content.InitDocument(id);

                    this.DocumentContentItems.Add(id, content);

                    this.TabControl_Main.Items.Add(TI);
                    // Selecting the new tab raises SelectionChanged, which makes it the
                    // SelectedDocumentContent through the id registered just above.
                    this.TabControl_Main.SelectedItem = TI;
                }
                else
                {
                    DefaultDocumentContentWrapper DCC = new DefaultDocumentContentWrapper();
                    DCC.Children.Add((UIElement)content);
                    DCC.InitDocument(id);
                    TabItem TI = new TabItem();
                    TI.Header = GR;
                    TI.Content = DCC;
                    TI.Tag = id;

                    this.TabControl_Main.Items.Add(TI);
                    this.TabControl_Main.SelectedItem = TI;

                    this.DocumentContentItems.Add(id, content);
                }
                #endregion
            }
            else if (content is UIElement && String.Compare(content.DocumentContentType, "Dialog", true) == 0)
            {
                #region - Erzeugen eines neuen Dialogs -
                // A dialog gets no tab. It is registered and parked in HiddenDialogItems until
                // ShowDocumentContent opens it in its own window.
                this.DocumentContentItems.Add(id, content);
                this.HiddenDialogItems.Add(id, content);

                #endregion
            }

            return id;
        }

        public string NewDocumentData(string id, string command, object header, params object[] args)
        {
            // Creates a closable tab that shows plain text. Only the command "Text", in any case,
            // is handled; any other command registers nothing and just returns the id. args[0]
            // must be the text string; otherwise ArgumentException is thrown before anything is
            // built.
            if (String.Compare(command, "Text", true) == 0)
            {
                #region - Erzeugen eines neuen Dokuments mit einem einfachen Textbereich bzw eines Tabulators -

                if (args == null || args.Length < 1 || !(args[0] is String))
                {
                    throw new System.ArgumentException("Dokument kann nicht angelegt werden. Es wurde kein Text übergeben.", "args");
                }
                
                Grid GR;
                UIElement Header;
                if (header is UIElement)
                {
                    Header = (UIElement)header;
                }
                else
                {
                    TextBlock L = new TextBlock();
                    if (header != null)
                    L.Text = header.ToString();
                    Header = L;
                }

                // The text sits in a TextBox stretched over the tab, with an automatic horizontal
                // scroll bar and an always-visible vertical one.
                TextBox DCL = new TextBox();

                DCL.Text = (string)args[0];
                DCL.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                DCL.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                DCL.HorizontalAlignment = HorizontalAlignment.Stretch;
                DCL.VerticalAlignment = VerticalAlignment.Stretch;

                System.Windows.Controls.Grid.SetColumn(Header, 0);
                System.Windows.Controls.Grid.SetRow(Header, 0);

                // The close button and header grid are built the same way as in
                // NewDocumentContent, with the id in the button's Tag.
                Button Button_X = new Button();

                Button_X.Width = 16;
                Button_X.Height = 16;
                Button_X.HorizontalAlignment = HorizontalAlignment.Right;
                Button_X.Margin = new Thickness(3, 0, 0, 0);
                Button_X.Style = (Style)this.FindResource("CloseTabButtonStyle");
                Button_X.Tag = id;
                Button_X.Click += new System.Windows.RoutedEventHandler(this.Button_CloseMainTab_Click);

                System.Windows.Controls.Grid.SetColumn(Button_X, 1);
                System.Windows.Controls.Grid.SetRow(Button_X, 0);

                GR = new Grid();
                ColumnDefinition COL = new ColumnDefinition();
                COL.Width = GridLength.Auto;
                GR.ColumnDefinitions.Add(COL);
                COL = new ColumnDefinition();
                COL.Width = new GridLength(0, GridUnitType.Auto);
                GR.ColumnDefinitions.Add(COL);

                GR.Children.Add(Header);
                GR.Children.Add(Button_X);

                // The TextBox is wrapped in a DefaultDocumentContentWrapper. That wrapper, not the
                // TextBox, is both the tab's Content and the registered document, and this shared
                // identity lets RemoveDocumentContent match the tab by reference.
                DefaultDocumentContentWrapper DCC = new DefaultDocumentContentWrapper();
                DCC.Children.Add((UIElement)DCL);
                TabItem TI = new TabItem();
                TI.Header = GR;
                TI.Content = DCC;
                TI.Tag = id;

                this.TabControl_Main.Items.Add(TI);
                this.TabControl_Main.SelectedItem = TI;

                this.DocumentContentItems.Add(id, DCC);
                #endregion
            }

            return id;
        }

        public bool RemoveDocumentContent(IDocumentContent content)
        {
            // Removes by object, looking up its id first. An unregistered object yields an empty
            // id and therefore false.
            return RemoveDocumentContent(this.GetDocumentContentID(content));
        }

        public bool RemoveDocumentContent(string id)
        {
            if (String.IsNullOrEmpty(id) || !this.DocumentContentItems.ContainsKey(id))
            {
                return false;
            }

            IDocumentContent C = this.DocumentContentItems[id];
                
            // Only visible tabs are searched, matched by Content reference. A hidden tab or a
            // dialog has no entry in Items, so the loop ends without a match, the method returns
            // false, and the registration stays in place.
            foreach (Object o in this.TabControl_Main.Items)
            {
                if (o is TabItem)
                {
                    TabItem TI = (TabItem)o;
                    if (TI.Content == C)
                    {
                        this.DocumentContentItems.Remove(id);
                        this.TabControl_Main.Items.Remove(TI);
                        if (C != null)
                        {
                            // InitDocument with an empty string is the counterpart of
                            // InitDocument(id) in NewDocumentContent: it is called on content that
                            // no longer has an id.
                            C.InitDocument(String.Empty);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public bool HideDocumentContent(string id)
        {
            // Hides a content without unregistering it: a tab moves from TabControl_Main into
            // HiddenTabItems, and a visible dialog window is closed. It returns false for an
            // unknown or already hidden id, for a dialog that is not showing, and for any other
            // content type.
            if (String.IsNullOrEmpty(id) || !this.DocumentContentItems.ContainsKey(id))
            {
                return false;
            }

            if (HiddenTabItems.ContainsKey(id))
            {
                return false;
            }

            IDocumentContent DC = this.DocumentContentItems[id];
            // The selection is cleared first, so it does not keep pointing at a content whose tab
            // is about to disappear.
            if (this.SelectedDocumentContent == DC)
            {
                this.SelectedDocumentContent = null;
            }

            #region -  Daten im TabControle ausblenden -
            if (String.Compare(DC.DocumentContentType, "TabItem", true) == 0)
            {
                foreach (Object o in this.TabControl_Main.Items)
                {
                    if (o is TabItem)
                    {
                        TabItem TI = (TabItem)o;
                        if (TI.Content == DC)
                        {
                            // The TabItem object itself is kept, with its header and close button,
                            // so ShowDocumentContent can put it back unchanged.
                            HiddenTabItems.Add(id, TI);
                            this.TabControl_Main.Items.Remove(TI);

                            return true;
                        }
                    }
                }
            }
            #endregion

            #region - Dialog ausblenden -
            else if (String.Compare(DC.DocumentContentType, "Dialog", true) == 0)
            {
                Window W;
                this.VisibleDialogs.TryGetValue(id, out W);
                if (W != null)
                {
                    // Closing raises Closed, and VisibleDialogs_Closed moves the content back to
                    // HiddenDialogItems; this method does not touch the dictionaries itself.
                    W.Close();
                    W = null;

                    return true;
                }
            }
            #endregion

            return false;
        }

        public bool ShowDocumentContent(string id, object parameter)
        {

            // Makes a registered content visible again. A tab is reinserted from HiddenTabItems at
            // the index given as an Int32 parameter, or appended after the last tab, and then
            // selected; for example, with three tabs visible the default position is 3. A dialog
            // goes into a new modal tool window. The method returns false for unknown ids, for a
            // tab that is not hidden and for a dialog that is already showing.
            int Position = this.TabControl_Main.Items.Count;
            if (String.IsNullOrEmpty(id) || !this.DocumentContentItems.ContainsKey(id))
            {
                return false;
            }

            // An id that is already selected returns true at once, before any type check.
            if (this.SelectedDocumentContentID.Equals(id))
            {
                return true;
            }

            if (parameter is Int32)
            {
                Position = (Int32)parameter;
            }

            IDocumentContent DC = this.DocumentContentItems[id];
            if (String.Compare(DC.DocumentContentType, "TabItem", true) == 0)
            {
                if (!HiddenTabItems.ContainsKey(id))
                {
                    return false;
                }
                TabItem TI = HiddenTabItems[id];
                // An Int32 position outside the range 0 to Count makes Items.Insert throw.
                this.TabControl_Main.Items.Insert(Position, TI);

                this.TabControl_Main.SelectedItem = TI;

                // The entry leaves the hidden list only after the insert. SelectedDocumentContent
                // is then set explicitly, in addition to the SelectionChanged path.
                HiddenTabItems.Remove(id);
                this.SelectedDocumentContent = DC;
            }
            else if (String.Compare(DC.DocumentContentType, "Dialog", true) == 0)
            {
                if (!HiddenDialogItems.ContainsKey(id))
                {
                    return false;
                }
                IDocumentContent DCC = HiddenDialogItems[id];
                // Each showing gets a fresh Window around the same content: sized to its content,
                // not resizable, in tool window style and centred on screen. The id goes in Tag so
                // VisibleDialogs_Closed can find the entry.
                Window W = new Window();
                W.Content = (UIElement)DCC;
                W.Tag = id;
                W.SizeToContent = SizeToContent.WidthAndHeight;
                W.Width = Double.NaN;
                W.Height = Double.NaN;
                W.ResizeMode = ResizeMode.NoResize;
                W.WindowStyle = WindowStyle.ToolWindow;
                W.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                W.Closed += new EventHandler(VisibleDialogs_Closed);

                // The id moves from hidden to visible before ShowDialog, which blocks until the
                // window is closed; the Closed handler then moves it back to HiddenDialogItems.
                this.VisibleDialogs.Add(id, W);
                HiddenDialogItems.Remove(id);

                W.ShowDialog();
            }


            return true;
        }

        public void ClearDocumentContents()
        {
            try
            {
                // Removes every registered content. The keys are copied to an array first, because
                // RemoveDocumentContent removes from DocumentContentItems, and changing a
                // Dictionary while enumerating it throws InvalidOperationException. Ids that
                // RemoveDocumentContent cannot remove, such as hidden tabs and dialogs, stay
                // registered. Any exception is shown as a system error.
                string[] KeyArray = new string[this.DocumentContentItems.Count];
                int i = 0;
                foreach (KeyValuePair<string, IDocumentContent> item in this.DocumentContentItems)
                {
                    KeyArray[i] = item.Key;
                    i++;
                }

                foreach (string item in KeyArray)
                {
                    this.RemoveDocumentContent(item);
                }
                // Cleared explicitly, because the selection may still point at a content that was
                // just removed.
                this.SelectedDocumentContent = null;

            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("MainWindow.ClearDocumentContents", ex, "ErrorMsg_CloseDocument");
            }

        }

        private void Button_CloseMainTab_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The close button's Tag holds the document id set when the tab was built.
                this.RemoveDocumentContent((string)((Button)sender).Tag);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("MainWindow.Button_CloseMainTab_Click", ex, "ErrorMsg_CloseDocument");
            }
        }


        private void VisibleDialogs_Closed(object sender, EventArgs e)
        {
            // Runs whenever a dialog window closes, for any reason. It moves the id from
            // VisibleDialogs back to HiddenDialogItems and clears the window's Content. A WPF
            // element can belong to only one parent at a time, so clearing Content lets the same
            // element be placed in the next window that ShowDocumentContent creates.
            try
            {
                Window W = (Window)sender;
                string ID = (string)W.Tag;

                VisibleDialogs.Remove(ID);
                HiddenDialogItems.Add(ID, (IDocumentContent)W.Content);
                W.Content = null;
                W = null;
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.VisibleDialogs_Closed", ex);
            }
        }


        private void TabControl_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps SelectedDocumentContent in step with the tab the user picks. A tab with a
            // string Tag selects the content registered under that id; a tab without one, or no
            // selection at all, clears it. An unregistered Tag makes the ID setter throw, and that
            // is only logged.
            try
            {
                TabControl TC = (TabControl)sender;
                if (TC.SelectedItem is TabItem)
                {
                    TabItem TI = (TabItem)TC.SelectedItem;
                    if (TI.Tag is string)
                    {
                        this.SelectedDocumentContentID = (string)TI.Tag;
                    }
                    else
                    {
                        this.SelectedDocumentContent = null;
                    }
                }
                else
                {
                    this.SelectedDocumentContent = null;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.TabControl_Main_SelectionChanged", ex);
            }
        }

        public void SetDocumentProperty(string ID, string PropertyName, object PropertyValue)
        {
            // Forwards a named property to the content registered under ID. The command handlers
            // and the transfer methods use this to insert, delete and clear rows, to reset the
            // editors and to pass rows, with names such as "InsertRow" and "Rows" that the content
            // interprets.
            IDocumentContent DC = this.GetDocumentContent(ID);
            if (DC == null)
            {
                throw new ArgumentException("Es ist kein Dokument mit der ID " + ID + " registriert.", "ID");
            }

            DC.SetDocumentProperty(PropertyName, PropertyValue);
        }

        public object GetDocumentProperty(string ID, string PropertyName)
        {
            // Reads a named property from a content. The transfer code uses "RowCount" of
            // "Parameters" and "row" plus an index to fetch single rows.
            IDocumentContent DC = this.GetDocumentContent(ID);
            if (DC == null)
            {
                throw new ArgumentException("Es ist kein Dokument mit der ID " + ID + " registriert.", "ID");
            }

            return DC.GetDocumentProperty(PropertyName);
        }
        #endregion

        #region Communikation

        private void Device_SendData(int FirstRow, int LastRow)
        {
            // Starts sending rows to the device. It stores the range on the device object:
            // SendZeile1 is the first row, SendZeile2 the row where editor rows stop, and
            // SendZeile3 that value plus the parameter row count. SendZeile is the counter that
            // each acknowledge advances. OnCom gets the handler for the current mode and SendMod
            // is set to 1. The handler is then called once with "START" to send the first command.
            try
            {
                // Teach-in is switched off before a transfer, and the toggle button and menu item
                // follow through the property callback.
                this.EnabledTeachin = false;

                switch (Elstep4Globals.Device.ControlMode)
                {
                    case ElstepControlMode.NCProgram:
                        #region - NC PRogramm -
                        Elstep4Globals.Device.SendZeile1 = FirstRow;
                        Elstep4Globals.Device.SendZeile2 = LastRow;
                        // Example: FirstRow 0, LastRow 3 and 2 parameter rows give SendZeile1 = 0,
                        // SendZeile2 = 3 and SendZeile3 = 5. The cast to int throws if "RowCount"
                        // does not return a boxed int, and the outer catch shows that as a send
                        // error.
                        Elstep4Globals.Device.SendZeile3 = Elstep4Globals.Device.SendZeile2 + (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "RowCount");

                        Elstep4Globals.Device.SendZeile = Elstep4Globals.Device.SendZeile1;
                        Elstep4Globals.Device.OnCom = Device_SendNCProgramData;
                        Elstep4Globals.Device.SendMod = 1;
                        // Sends the first command directly; each following command is sent from
                        // the acknowledge of the previous one.
                        Device_SendNCProgramData("START");
                        #endregion
                        break;
                    case ElstepControlMode.Channels:
                        #region - Kanal -
                        Elstep4Globals.Device.SendZeile1 = FirstRow;
                        Elstep4Globals.Device.SendZeile2 = LastRow;
                        Elstep4Globals.Device.SendZeile3 = Elstep4Globals.Device.SendZeile2 + (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "RowCount");

                        Elstep4Globals.Device.SendZeile = Elstep4Globals.Device.SendZeile1;
                        Elstep4Globals.Device.OnCom = Device_SendChannelData;
                        Elstep4Globals.Device.SendMod = 1;
                        Device_SendChannelData("START");
                        #endregion
                        break;
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("MainForm.Device_SendData", ex, "Fehler beim senden der Daten.");
            }
        }

        private void Device_SendNCProgramData(string S)
        {
            // Handshake step for an NC program transfer, called first with "START" and then with
            // each reply. A reply containing the acknowledge prefix advances SendZeile; "START"
            // sends without advancing; any other text sends nothing and leaves the counter as it
            // is. With SendZeile1 = 0, SendZeile2 = 3 and SendZeile3 = 5 it sends rows 0, 1 and 2,
            // then parameters 0 and 1, then "E": six commands in all.
            int Flag = 0;
            // For axis 2 the expected prefix is "A2:". Because IndexOf is used, the prefix may
            // appear anywhere in the reply.
            string RecStr = String.Format("A{0}:", Elstep4Globals.Device.SelectedAxis); //--- Bestätigungszeichen vom Steuergerät
            // Only the string used for matching loses its trailing carriage returns. The "START"
            // check below compares the untrimmed S, case-sensitively.
            string St = S.TrimEnd('\r');

            if (St.IndexOf(RecStr) >= 0)
            {
                //--- Senden nächste Zeile
                Elstep4Globals.Device.SendZeile = Elstep4Globals.Device.SendZeile + 1;
                // The transfer ends once SendZeile passes SendZeile3. The command sent at
                // SendZeile == SendZeile3 is the closing "E". Its acknowledge pushes SendZeile to
                // SendZeile3 + 1, sets SendMod to 0 and clears OnCom, so that a later read does
                // not hand its replies to this handler.
                if (Elstep4Globals.Device.SendZeile > Elstep4Globals.Device.SendZeile3)
                {
                    Elstep4Globals.Device.SendMod = 0;
                    Elstep4Globals.Device.OnCom = null;
                }
                else
                    Flag = 1;
            }
            else
            {
                if (String.Compare(S, "START", false) == 0)
                {
                    Flag = 1;
                }
            }

            if (Flag != 0)
            {
                #region --- HOST-Kommando bilden
                WriteDiviceCommand Res = null;
                // Editor rows are fetched by the property name "row" plus the counter, for example
                // "row2", so SendZeile indexes the editor directly.
                if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile2)
                {
                    // The property value is cast to NCProgramEditorItem, so any other type throws
                    // InvalidCastException out of this handler.
                    NCProgramEditorItem DataRow = (NCProgramEditorItem)GetDocumentProperty("NC-Program", "row" + Elstep4Globals.Device.SendZeile);
                    Double[] Para;
                    Elstep_4_Editor.EL4Helper.GetWertF(out Para, DataRow.Parameter);

                    // When EL4Helper.GetWertF yields no numbers from the row's Parameter text,
                    // only "N" with RowNumber and GFunction is sent; for example, RowNumber 10 and
                    // GFunction 1 give "N10 1".
                    if (Para == null || Para.Length == 0)
                    {
                        Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, String.Format("N{0} {1}", DataRow.RowNumber, DataRow.GFunction));
                    }
                    else
                    {
                        // The en-GB number format writes '.' as the decimal separator, so 2.5 is
                        // sent as "2.5" whatever the UI culture. Each value is appended after one
                        // space, for example "N10 1 2.5 100".
                        IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("N{0} {1}", DataRow.RowNumber, DataRow.GFunction);
                        foreach (Double item in Para)
                        {
                            sb.AppendFormat(" {0}", Convert.ToString(item, ifp));
                        }

                        Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                    }
                }
                else if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile3)
                {
                    IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
                    // Parameter rows are counted from zero after the editor rows. With SendZeile2
                    // = 3, counter 3 fetches "row0" and counter 4 fetches "row1". Each is sent as
                    // its Code, one space and its value in the en-GB format.
                    int Z = Elstep4Globals.Device.SendZeile - Elstep4Globals.Device.SendZeile2;
                    StringBuilder sb = new StringBuilder();
                    ParameterEditorItem DataRow = (ParameterEditorItem)GetDocumentProperty("Parameters", "row" + Z);
                    sb.Append(DataRow.Code);
                    sb.AppendFormat(" {0}", Convert.ToString(DataRow.ParameterValue, ifp));
                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                }
                else
                {
                    // Reached when the counter equals SendZeile3. The "E" sent here is the last
                    // command, and its acknowledge ends the transfer above.
                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, "E");
                }
                #endregion

                if (Res != null)
                {
                    // Write hands the command to the device driver. The next step only happens
                    // when its acknowledge comes back through OnCom.
                    Elstep4Globals.Device.Write(Res);
                }
            }
        }

        private void Device_SendChannelData(string S)
        {
            // The same handshake as Device_SendNCProgramData, for channel lists. Editor rows come
            // from "Channels" and are sent as "K" with ChannelNumber and the numbers from
            // ChannelData, for example "K3 1 2.5". Parameter rows and the closing "E" are built
            // the same way, and the counter rules are identical.
            int Flag = 0;
            string RecStr = String.Format("A{0}:", Elstep4Globals.Device.SelectedAxis); //--- Bestätigungszeichen vom Steuergerät
            string St = S.TrimEnd('\r');

            if (St.IndexOf(RecStr) >= 0)
            {
                //--- Senden nächste Zeile
                Elstep4Globals.Device.SendZeile = Elstep4Globals.Device.SendZeile + 1;
                // After the acknowledge of "E" the counter passes SendZeile3. SendMod 0 and a
                // cleared OnCom end the transfer, as in the NC program handler.
                if (Elstep4Globals.Device.SendZeile > Elstep4Globals.Device.SendZeile3)
                {
                    Elstep4Globals.Device.SendMod = 0;
                    Elstep4Globals.Device.OnCom = null;
                }
                else
                    Flag = 1;
            }
            else
            {
                if (String.Compare(S, "START", false) == 0)
                {
                    Flag = 1;
                }
            }

            if (Flag != 0)
            {
                #region --- HOST-Kommando bilden
                WriteDiviceCommand Res = null;
                if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile2)
                {
                    ChannelEditorItem DataRow = (ChannelEditorItem)GetDocumentProperty("Channels", "row" + Elstep4Globals.Device.SendZeile);
                    Double[] Para;
                    Elstep_4_Editor.EL4Helper.GetWertF(out Para, DataRow.ChannelData);

                    if (Para == null || Para.Length == 0)
                    {
                        // Without numbers, the command is only "K" and the channel number.
                        Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, String.Format("K{0}", DataRow.ChannelNumber));
                    }
                    else
                    {
                        IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("K{0}", DataRow.ChannelNumber);
                        foreach (Double item in Para)
                        {
                            sb.AppendFormat(" {0}", Convert.ToString(item, ifp));
                        }

                        Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                    }
                }
                else if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile3)
                {
                    IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
                    int Z = Elstep4Globals.Device.SendZeile - Elstep4Globals.Device.SendZeile2;
                    StringBuilder sb = new StringBuilder();
                    ParameterEditorItem DataRow = (ParameterEditorItem)GetDocumentProperty("Parameters", "row" + Z);
                    sb.Append(DataRow.Code);
                    sb.AppendFormat(" {0}", Convert.ToString(DataRow.ParameterValue, ifp));
                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                }
                else
                {
                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, "E");
                }
                #endregion

                if (Res != null)
                {
                    Elstep4Globals.Device.Write(Res);
                }
            }
        }
        
        private void Device_ReceiveData(int FirstRow, int LastRow)
        {
            try
            {
                // Sets up a receive run through OnCom, with the same counters as Device_SendData:
                // editor rows below SendZeile2 and parameter rows up to SendZeile3. The handler is
                // called once with "START" to send the first query.
                this.EnabledTeachin = false;

                switch (Elstep4Globals.Device.ControlMode)
                {
                    case ElstepControlMode.NCProgram:
                        #region - NC Programm -
                        Elstep4Globals.Device.SendZeile1 = FirstRow;
                        Elstep4Globals.Device.SendZeile2 = LastRow;
                        Elstep4Globals.Device.SendZeile3 = Elstep4Globals.Device.SendZeile2 + (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "RowCount");

                        Elstep4Globals.Device.SendZeile = Elstep4Globals.Device.SendZeile1;
                        Elstep4Globals.Device.OnCom = DeviceReceiveNCProgramData;
                        DeviceReceiveNCProgramData("START");
                        #endregion
                        break;
                    case ElstepControlMode.Channels:
                        #region - Kanal -
                        Elstep4Globals.Device.SendZeile1 = FirstRow;
                        Elstep4Globals.Device.SendZeile2 = LastRow;
                        Elstep4Globals.Device.SendZeile3 = Elstep4Globals.Device.SendZeile2 + (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "RowCount");

                        Elstep4Globals.Device.SendZeile = Elstep4Globals.Device.SendZeile1;
                        Elstep4Globals.Device.OnCom = DeviceReceiveChannelData;
                        Elstep4Globals.Device.SendMod = 1;
                        DeviceReceiveChannelData("START");
                        #endregion
                        break;
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("MainForm.Device_ReceiveData", ex, "Fehler beim empfangen der Daten.");
            }
        }
        

        private void DeviceReceiveNCProgramData(string S)
        {
            // Receive step for NC program rows. On an acknowledge reply, S is parsed with
            // EL4Helper.GetWertF. For an editor row, the value at index 1 becomes GFunction and
            // the values from index 2 on are joined with single spaces into Parameter; for a
            // parameter row, the value at index 1 becomes ParameterValue. With "START", the query
            // for the current counter is sent.
            int Flag = 0;

            string RecStr = String.Format("A{0}:", Elstep4Globals.Device.SelectedAxis); //--- Bestätigungszeichen vom Steuergerät

            string St = S.TrimEnd('\r');

            if (St.IndexOf(RecStr) >= 0)
            {
                if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile2)
                {
                    IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
                    StringBuilder sb = new StringBuilder();
                    NCProgramEditorItem DataRow = (NCProgramEditorItem)GetDocumentProperty("NC-Program", "row" + Elstep4Globals.Device.SendZeile);
                    Double[] para;
                    Elstep_4_Editor.EL4Helper.GetWertF(out para, S);

                    // Example: if GetWertF yields 5, 1, 2.5 and 100, GFunction becomes 1 and
                    // Parameter becomes "2.5 100". A reply that yields fewer than two values
                    // throws IndexOutOfRangeException at para[1].
                    DataRow.GFunction = Convert.ToInt32(para[1]);
                    for (int i = 2; i < para.Length; ++i)
                    {
                        if (sb.Length != 0)
                        {
                            sb.Append(" ");
                        }
                        sb.Append(Convert.ToString(para[i], ifp));
                    }
                    DataRow.Parameter = sb.ToString();
                }
                else
                    if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile3)
                    {
                        int Z = Elstep4Globals.Device.SendZeile - Elstep4Globals.Device.SendZeile2;

                        ParameterEditorItem DataRow = (ParameterEditorItem)GetDocumentProperty("Parameters", "row" + Z);

                        Double[] para;
                        Elstep_4_Editor.EL4Helper.GetWertF(out para, S);
                        // Only the value at index 1 is stored as the parameter's value.
                        DataRow.ParameterValue = para[1];
                    }
            }
            else
            {
                if (String.Compare(S, "START", false) == 0)
                {
                    Flag = 1;
                }
            }

            if (Flag == 1)
            {
                #region --- HOST-Kommando bilden
                WriteDiviceCommand Res = null;
                if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile2)
                {
                    StringBuilder sb = new StringBuilder();

                    // The query uses the counter itself as the row number, for example "N4 ?" for
                    // counter 4. Parameter rows are queried by their Code followed by " ?".
                    sb.AppendFormat("N{0} ?", Elstep4Globals.Device.SendZeile);

                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                }
                else if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile3)
                {
                    int Z = Elstep4Globals.Device.SendZeile - Elstep4Globals.Device.SendZeile2;
                    StringBuilder sb = new StringBuilder();
                    ParameterEditorItem DataRow = (ParameterEditorItem)GetDocumentProperty("Parameters", "row" + Z);
                    sb.Append(DataRow.Code);
                    sb.Append(" ?");
                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                }

                #endregion

                if (Res != null)
                {
                    Elstep4Globals.Device.Write(Res);
                }
            }
        }

        private void DeviceReceiveChannelData(string S)
        {
            // Receive step for channel rows, built like DeviceReceiveNCProgramData. For an editor
            // row, every value from index 1 on is joined into ChannelData, so the values 3, 1 and
            // 2.5 give "1 2.5". Parameter rows take the value at index 1. Queries are "K" plus the
            // counter and " ?", or the parameter Code and " ?".
            int Flag = 0;

            string RecStr = String.Format("A{0}:", Elstep4Globals.Device.SelectedAxis); //--- Bestätigungszeichen vom Steuergerät

            string St = S.TrimEnd('\r');

            if (St.IndexOf(RecStr) >= 0)
            {
                if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile2)
                {
                    IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
                    StringBuilder sb = new StringBuilder();
                    ChannelEditorItem DataRow = (ChannelEditorItem)GetDocumentProperty("Channels", "row" + Elstep4Globals.Device.SendZeile);
                    Double[] para;
                    Elstep_4_Editor.EL4Helper.GetWertF(out para, S);

                    for (int i = 1; i < para.Length; ++i)
                    {
                        if (sb.Length != 0)
                        {
                            sb.Append(" ");
                        }
                        sb.Append(Convert.ToString(para[i], ifp));
                    }
                    DataRow.ChannelData = sb.ToString();
                }
                else
                    if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile3)
                    {
                        int Z = Elstep4Globals.Device.SendZeile - Elstep4Globals.Device.SendZeile2;

                        ParameterEditorItem DataRow = (ParameterEditorItem)GetDocumentProperty("Parameters", "row" + Z);

                        Double[] para;
                        Elstep_4_Editor.EL4Helper.GetWertF(out para, S);
                        DataRow.ParameterValue = para[1];
                    }
            }
            else
            {
                if (String.Compare(S, "START", false) == 0)
                {
                    Flag = 1;
                }
            }

            if (Flag == 1)
            {
                #region --- HOST-Kommando bilden
                WriteDiviceCommand Res = null;
                if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile2)
                {
                    StringBuilder sb = new StringBuilder();

                    sb.AppendFormat("K{0} ?", Elstep4Globals.Device.SendZeile);

                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                }
                else if (Elstep4Globals.Device.SendZeile < Elstep4Globals.Device.SendZeile3)
                {
                    int Z = Elstep4Globals.Device.SendZeile - Elstep4Globals.Device.SendZeile2;
                    StringBuilder sb = new StringBuilder();
                    ParameterEditorItem DataRow = (ParameterEditorItem)GetDocumentProperty("Parameters", "row" + Z);
                    sb.Append(DataRow.Code);
                    sb.Append(" ?");
                    Res = new Elstep4.Driver.Elstep4WriteCommand(Elstep4Globals.Device.SelectedAxis, sb.ToString());
                }

                #endregion

                if (Res != null)
                {
                    Elstep4Globals.Device.Write(Res);
                }
            }
        }
        #endregion

        #region Events der Verbindung
        private void Device_Opened(object sender, EventArgs e)
        {
            try
            {
                // Marks the connection as open by setting Label_ConnectionState.Tag to true on the
                // UI thread; Device_Closed sets it back to null.
                if (this.Dispatcher.CheckAccess())
                {
                    this.Label_ConnectionState.Tag = true;
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new EventHandler(this.Device_Opened), sender, e);
                    return;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Elterm24EmulatorWindow.OnDataReceivded", ex);
            }
        }

        private void Device_Closed(object sender, EventArgs e)
        {
            try
            {
                // Resets the connection label's Tag to null and clears both status bar texts, so
                // no command from the closed session stays visible.
                if (this.Dispatcher.CheckAccess())
                {
                    this.Label_ConnectionState.Tag = null;
                    this.StatusBarItem_ReceivedCmd = String.Empty;
                    this.StatusBarItem_SendCmd = String.Empty;
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new EventHandler(this.Device_Closed), sender, e);
                    return;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("Elterm24EmulatorWindow.OnDataReceivded", ex);
            }
        }

        private void Device_Error(object sender, DeviceErrorEventArgs e)
        {

        }

        private void Device_ConnectionBroken(object sender, EventArgs e)
        {

        }

        private void Device_CommandReceived(object sender, ReceiveCommandEventArgs e)
        {
            try
            {
                // Shows the last received command in the status bar, with its control characters
                // made visible by ConvertParseCommandText.
                if (this.Dispatcher.CheckAccess())
                {
                    string St = ConvertParseCommandText(e.ReceivedCommand.ToString());
                    this.StatusBarItem_ReceivedCmd = St;
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new ReceiveCommandEventHandler(this.Device_CommandReceived), sender, e);
                    return;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.Device_CommandReceived", ex);
            }
        }

        private void Device_CommandSended(object sender, CommandSendEventArgs e)
        {
            try
            {
                // Shows the last sent command the same way, using the command's ToString text.
                if (this.Dispatcher.CheckAccess())
                {
                    string St = ConvertParseCommandText(e.Command.ToString());
                    this.StatusBarItem_SendCmd = St;
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new CommandSendEventHandler(this.Device_CommandSended), sender, e);
                    return;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("MainWindow.Device_CommandSended", ex);
            }
        }

        private static string ConvertParseCommandText(string text)
        {
            // Makes control characters readable in the status bar. CR, LF, tab and the character
            // with code 27 are replaced by bracketed names, so "X\r\n" is shown as "X[CR][LF]".
            StringBuilder sb = new StringBuilder(text);

            sb.Replace("\r", "[CR]");
            sb.Replace("\n", "[LF]");
            sb.Replace("\t", "[Tab]");
            sb.Replace(Convert.ToChar(27).ToString(), "[Esc]");


            return sb.ToString();
        }
        #endregion

        private void OnEnabledTeachinValueChanged()
        {
            // Pushes EnabledTeachin into the toggle button and the menu item. Each control is set
            // only when it differs, because setting IsChecked raises Checked or Unchecked, whose
            // handlers write EnabledTeachin again. The comparisons make that round trip stop after
            // one pass.
            try
            {
                Boolean ID_Value = this.EnabledTeachin;
                if (this.ToggleButton_Device_Teachin.IsChecked != ID_Value)
                {
                    this.ToggleButton_Device_Teachin.IsChecked = ID_Value;
                }

                if (this.MenuItem_Device_Teachin.IsChecked != this.EnabledTeachin)
                {
                    this.MenuItem_Device_Teachin.IsChecked = this.EnabledTeachin;
                }
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write(ex);
            }
        }

        private void ToggleButton_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                #region - Verbindung an/aus -

                // The toggle button's Checked and Unchecked share this logic: the current
                // IsChecked, not the event that fired, decides the state. A null IsChecked counts
                // as off. EnabledTeachin is written only when it differs, and the menu item is set
                // to match.
                if (this.ToggleButton_Device_Teachin.IsChecked.HasValue && this.ToggleButton_Device_Teachin.IsChecked.Value)
                {
                    if (!this.EnabledTeachin)
                    {
                        this.EnabledTeachin = true;
                    }
                    this.MenuItem_Device_Teachin.IsChecked = true;
                }
                else
                {
                    if (this.EnabledTeachin)
                    {
                        this.EnabledTeachin = false;
                    }
                    this.MenuItem_Device_Teachin.IsChecked = false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write(ex);
            }

        }

        private void ToggleButton_Device_Teachin_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                #region - Verbindung an/aus -

                // Same body as ToggleButton_Checked_1, so unchecking the toggle switches teach-in
                // off and unchecks the menu item.
                if (this.ToggleButton_Device_Teachin.IsChecked.HasValue && this.ToggleButton_Device_Teachin.IsChecked.Value)
                {
                    if (!this.EnabledTeachin)
                    {
                        this.EnabledTeachin = true;
                    }
                    this.MenuItem_Device_Teachin.IsChecked = true;
                }
                else
                {
                    if (this.EnabledTeachin)
                    {
                        this.EnabledTeachin = false;
                    }
                    this.MenuItem_Device_Teachin.IsChecked = false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write(ex);
            }
        }

        private void MenuItem_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item counterpart: its IsChecked is a plain bool, and the toggle button
                // is set to match it.
                if (this.MenuItem_Device_Teachin.IsChecked)
                {
                    if (!this.EnabledTeachin)
                    {
                        this.EnabledTeachin = true;
                    }
                    this.ToggleButton_Device_Teachin.IsChecked = true;
                }
                else
                {
                    if (this.EnabledTeachin)
                    {
                        this.EnabledTeachin = false;
                    }
                    this.ToggleButton_Device_Teachin.IsChecked = false;
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write(ex);
            }
        }

        private void MenuItem_Device_Teachin_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same body as MenuItem_Checked_1, bound to the menu item's Unchecked event.
                if (this.MenuItem_Device_Teachin.IsChecked)
                {
                    if (!this.EnabledTeachin)
                    {
                        this.EnabledTeachin = true;
                    }
                    this.ToggleButton_Device_Teachin.IsChecked = true;
                }
                else
                {
                    if (this.EnabledTeachin)
                    {
                        this.EnabledTeachin = false;
                    }
                    this.ToggleButton_Device_Teachin.IsChecked = false;
                }

            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write(ex);
            }
        }

    }
}
