/*
 * A document content that shows a grid of terminal rows numbered "T1" to "T10", each with data and
 * a comment. Clicking a row's number button sends that row's data to the device, followed by a
 * carriage return. Document properties expose the widths of the two columns, the row count, and
 * single rows by index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.DocumentContent;
using PELBEZA.ProgramFrame.DN4.Default.DocumentContent;
using System.Collections.ObjectModel;
using Elstep_4_Editor.ProgramFrame;

namespace Elstep_4_Editor.DocumentContent
{
  /// <summary>
  /// Interaktionslogik für TerminalListEditor.xaml
  /// </summary>
  public partial class TerminalListEditor : DefaultDocumentContentWrapper, IDocumentContent
  {

    #region Referenzdaten und Eigenschaften

    protected ObservableCollection<TerminalListItem> Items { get; private set; } 
    #endregion

    #region Konstruktoren

    public TerminalListEditor()
    {
      this.DocumentContentType = "Dialog";
      this.DocumentContentSource = null;
      this.IsContentModified = false;
      this.IsContentPrintable = true;
      this.IsContentEditable = true;

      this.Items = new ObservableCollection<TerminalListItem>();

      // Items is created before InitializeComponent, and Initialize runs after it because it needs
      // DataGrid_Parameters from the XAML.
      this.InitializeComponent();

      this.Initialize();
    }
    #endregion

    #region Methoden

    private void Initialize()
    {
      TerminalListItem tlItem;

      int rowCout = 10;

      this.DataGrid_Parameters.DataContext = this.Items;

      // The loop runs 1 to 10 inclusive, which gives ten rows numbered "T1" to "T10" with empty
      // data and comment.
      for (int I = 1; I <= rowCout; I++)
      {
        tlItem = new TerminalListItem();
        tlItem.Number = "T" + I;
        tlItem.Data = "";
        tlItem.Comment = "";
        this.Items.Add(tlItem);
      }
    }
    #endregion

    #region Ereignisse

    private void MenuItem_DeleteLanguageRow_Click(object sender, RoutedEventArgs e)
    {

    }

    private void Button_Column_Number_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Button btn = (Button)sender;
        // The button's Tag must be the row's TerminalListItem. Anything else makes the cast throw,
        // and the error is shown below.
        TerminalListItem tlItem = (TerminalListItem)btn.Tag;

        // Empty rows and a closed device send nothing; a failure is shown as a system error.
        if (!String.IsNullOrEmpty(tlItem.Data))
        {
          if (Elstep4Globals.Device.IsOpen)
          {
            // The data gets "\r" appended, so "ABC" is sent as "ABC\r".
            Elstep4.Driver.Elstep4WriteCommand ewCmd = new Elstep4.Driver.Elstep4WriteCommand(tlItem.Data + "\r");
            Elstep4Globals.Device.Write(ewCmd);
          }
        }
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("TerminalListEditor.Button_Column_Number_Click", ex, "Fehler beim senden des Befehls.");
      }
    }
    #endregion

    #region Implementierung Dokument-Eigenschaften

    public override void SetDocumentProperty(string PropertyName, object PropertyValue)
    {
      // Names are matched ignoring case. The value must be a DataGridLength or the cast throws.
      // Other names are ignored.
      if (String.Compare(PropertyName, "DataGridColumnWidth_Data", true) == 0)
        this.DataGridColumn_Data.Width = (DataGridLength)PropertyValue;
      else if (String.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
        this.DataGridColumn_Comment.Width = (DataGridLength)PropertyValue;
    }

    public override object GetDocumentProperty(string PropertyName)
    {
      string pn = PropertyName.ToLower();
      // "RowCount" is checked first because it also starts with "row" and would otherwise be
      // parsed as an index.
      if (String.Compare(PropertyName, "RowCount", true) == 0)
      {
        return this.Items.Count;
      }
      else if (pn.IndexOf("row") == 0)
      {
        // Whatever follows the first three letters is taken as a zero-based index: "Row3" returns
        // Items[3], the row "T4". Text that is not a number, or an index outside 0 to 9, throws.
        int pos = int.Parse(pn.Substring(3));
        return this.Items[pos];
      }
      else if (String.Compare(PropertyName, "DataGridColumnWidth_Data", true) == 0)
      {
        return this.DataGridColumn_Data.Width;
      }
      else if (String.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
      {
        return this.DataGridColumn_Comment.Width;
      }
      // Any other name goes to the base class.
      return base.GetDocumentProperty(PropertyName);
    }
    #endregion

  }
}
