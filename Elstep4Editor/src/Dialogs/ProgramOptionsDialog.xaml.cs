/*
 * An options dialog for the user interface language, the serial port name and the NC program row
 * count. Window_Loaded fills the lists from the translation service and the user options. The port
 * list is refilled from the system's serial ports each time its drop-down opens. OK runs
 * InputValidation and then UseChangings, which writes the choices to the user options, switches
 * the language, saves, and passes the row count to the NC-Program document. Picking a category in
 * the tree view selects the tab page named in its Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4;
using System.IO.Ports;
using System.Collections.ObjectModel;

namespace Elstep_4_Editor.Dialogs
{
  /// <summary>
  /// Interaktionslogik für ProgramOptionsDialog.xaml
  /// </summary>
  public partial class ProgramOptionsDialog : Window
  {

    public ProgramOptionsDialog()
    {
      // The collections are created before InitializeComponent so that they exist when the
      // bindings from the XAML are set up. Their setters are private and raise no change
      // notification.
      this.AviableCultures = new ObservableCollection<CultureItem>();
      this.AviablePortNames = new ObservableCollection<String>();
      this.AviableNCRowCount = new ObservableCollection<int>();

      this.InitializeComponent();
      this.Title = ProgramGlobals.Translate["Title_ProgramOptions"];

      this.AviableNCRowCount.Clear();
      // These are the fixed row-count choices. StoreOptionsToGUI appends the saved count if it is
      // not one of them.
      this.AviableNCRowCount.Add(50);
      this.AviableNCRowCount.Add(150);
      this.AviableNCRowCount.Add(500);
      this.AviableNCRowCount.Add(1000);
    }

    /// <summary>
    /// The default is null. InputValidation rejects a null selection, so UseChangings can read
    /// SelectedCulture.ISO without a null check.
    /// </summary>
    public static readonly DependencyProperty SelectedCulture_Property =
      DependencyProperty.Register("SelectedCulture", typeof(CultureItem), typeof(ProgramOptionsDialog), new FrameworkPropertyMetadata(null));    
    public CultureItem SelectedCulture
    {
      get { return (CultureItem)this.GetValue(ProgramOptionsDialog.SelectedCulture_Property); }
      set { this.SetValue(ProgramOptionsDialog.SelectedCulture_Property, value); }
    }

    #region Hilfseigenschaften

    public ObservableCollection<CultureItem> AviableCultures { get; private set; }

    private object optionData;
    public object OptionData
    {
      get { return this.optionData; }
      set { this.optionData = value; }
    }

    public ObservableCollection<String> AviablePortNames { get; private set; }


    public ObservableCollection<int> AviableNCRowCount { get; private set; }

    #endregion

    #region Hilfs-Methoden

    protected virtual void StoreOptionsToGUI()
    {
      CultureItem cItem;
      // Each entry of CultureDictionary becomes a CultureItem with the key as ISO code and the
      // value as display text. The entry whose key matches the current culture, ignoring case,
      // becomes SelectedCulture.
      foreach (KeyValuePair<string, string> culture in ProgramGlobals.Translate.CultureDictionary)
      {
        cItem = new CultureItem();
        cItem.ISO = culture.Key;
        cItem.Text = culture.Value;

        this.AviableCultures.Add(cItem);

        if (String.Compare(ProgramGlobals.Translate.SelectedCulture, cItem.ISO, true) == 0)
          this.SelectedCulture = cItem;
      }

      if (!String.IsNullOrEmpty(((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).SelectedPortName))
      {
        // The port list is empty until the drop-down first opens, so the saved port is added here
        // so that the combo box can show it as selected.
        if (this.AviablePortNames.IndexOf(((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).SelectedPortName) < 0)
          this.AviablePortNames.Add(((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).SelectedPortName);

        this.ComboBox_PortName.SelectedItem = ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).SelectedPortName;
      }

      // Example: a saved row count of 300 is not among 50/150/500/1000, so it is appended and then
      // selected.
      if (this.AviableNCRowCount.IndexOf(((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount) < 0)
        this.AviableNCRowCount.Add(((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount);
      this.ComboBox_NCRowCount.SelectedItem = ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount;
    }

    /// <summary>
    /// The checks run in order: port, row count, language. The first one that fails throws a
    /// UserException, which buttonOk_Click shows as an input error, and the dialog stays open.
    /// </summary>
    protected virtual void InputValidation()
    {
      if (this.ComboBox_PortName.SelectedIndex == -1)
        throw new UserException(ProgramGlobals.Translate["ErrMsg_NoPortSelected"]);

      if (this.ComboBox_NCRowCount.SelectedIndex == -1)
        throw new UserException(ProgramGlobals.Translate["ErrMsg_NoNCRowCount"]);

      if (this.SelectedCulture == null)
        throw new UserException(ProgramGlobals.Translate["ErrMsg_NoLanguageSelected"]);
    }

    /// <summary>
    /// Runs only after InputValidation has passed, so a port, a row count and a language are
    /// selected.
    /// </summary>
    protected virtual void UseChangings()
    {
      ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).SelectedLanguage = this.SelectedCulture.ISO;
      ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).SelectedPortName = (String)this.ComboBox_PortName.SelectedItem;
      ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount = (int)this.ComboBox_NCRowCount.SelectedItem;

      // This comparison is case-sensitive, so "de" and "DE" count as different and the culture is
      // set again. The setter is skipped only on an exact match.
      if (String.Compare(ProgramGlobals.Translate.SelectedCulture, this.SelectedCulture.ISO) != 0)
        ProgramGlobals.Translate.SelectedCulture = this.SelectedCulture.ISO;
      ProgramGlobals.UserOptions.Save();
      // The new row count is sent to the NC-Program document only after the options have been
      // saved.
      ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "RowCount", ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount);
    }

    #endregion

    #region Ereignisse

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        this.StoreOptionsToGUI();
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("ProgramOptionsDialog.Window_Loaded", ex, "Fehler beim laden des Einstellungsdialogs");
      }
    }

    private void treeViewCategories_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      try
      {
        if (e.NewValue is TreeViewItem)
        {
          TreeViewItem tvi = (TreeViewItem)e.NewValue;
          // The Tag holds the name of a TabItem in this window, which FindName looks up. Tree
          // items without a string Tag change nothing.
          if (tvi.Tag is String)
          {
            TabItem tabitem = (TabItem)this.FindName((String)tvi.Tag);
            tabControlPages.SelectedItem = tabitem;
          }
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("ProgramOptionsDialog.treeViewCategories_SelectedItemChanged", ex, "Es ist ein Fehler bein ändern der Kategorie aufgetreten.", ex);
      }
    }

    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        this.InputValidation();

        this.UseChangings();

        this.DialogResult = true;
      }
      catch (UserException ex)
      {
        ProgramGlobals.UserMessages.ShowInputError(ex.Message);
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("ProgramOptionsDialog.buttonOk_Click", ex, ProgramGlobals.Translate["ErrorMsg_UseOptions"]);
      }
    }

    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
    }

    private void ComboBox_DropDownOpened_1(object sender, EventArgs e)
    {
      try
      {
        // The list is rebuilt from SerialPort.GetPortNames each time, so a port that is not
        // present now disappears from the choices. Failures are only logged.
        this.AviablePortNames.Clear();
        String[] pns = SerialPort.GetPortNames();
        foreach (String pname in pns)
        {
          this.AviablePortNames.Add(pname);
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.LOG.Write("ProgramOptionsDialog.ComboBox_DropDownOpened_1", ex);
      }
    }
    #endregion

    /// <summary>
    /// A language choice: ISO is the key from CultureDictionary and Text its display name. Both
    /// start as empty strings.
    /// </summary>
    public class CultureItem
    {
      public CultureItem()
      {
        this.ISO = String.Empty;
        this.Text = String.Empty;
      }

      public String ISO { get; set; }
      public String Text { get; set; }
    }
  }
}
