    /*
     * Document tab that edits an NC program as a grid of rows, each holding a G-function number,
     * its input mask, parameter text and comment. Items is bound to the grid and sized from the
     * user options. Insert, delete and clear shift or reset contents between the existing rows
     * instead of changing the row count. GFF templates supply masks and default parameters, and
     * key 99 is the empty-row template. The context menu or a typed number applies a template to a
     * row. The document host calls the same operations by name through SetDocumentProperty and
     * reads rows and column widths through GetDocumentProperty.
     */
    using PELBEZA.ProgramFrame.DN4;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELBEZA.ProgramFrame.DN4.Data;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using System.Windows;

    namespace Elstep_4_Editor.DocumentContent
    {
        /// <summary>
        /// Interaktionslogik für NCProgramEditor.xaml
        /// </summary>
        public partial class NCProgramEditor : PELBEZA.ProgramFrame.DN4.Default.DocumentContent.DefaultDocumentContentWrapper
        {

            /// <summary>
            /// The editing commands keep the row objects and overwrite their properties; only
            /// SetRowCount adds or removes entries.
            /// </summary>
            protected ObservableCollection<NCProgramEditorItem> Items { get; private set; }

            /// <summary>
            /// Konstruktor
            /// </summary>
            public NCProgramEditor()
            {
                this.DocumentContentType = "TabItem";
                this.DocumentContentSource = null;
                IsContentModified = false;
                IsContentPrintable = true;
                IsContentEditable = true;

                // Items must exist before Initialize, which binds it as the grid's DataContext and
                // fills it.
                Items = new ObservableCollection<NCProgramEditorItem>();

                this.InitializeComponent();

                this.Initialize();

                // The row commands and the template menu all act on the one SelectedItem, so
                // selection is limited to a single row.
                this.DataGrid_NCProgram.SelectionMode = DataGridSelectionMode.Single;
            }


            private void Initialize()
            {
                // The options object is cast to the program's own options type; any other options
                // object throws InvalidCastException during construction.
                int rowCount = ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount;
                this.DataGrid_NCProgram.DataContext = this.Items;
                SetRowCount(rowCount);
            }


            private void ResetParameters()
            {
                // Keeps every row's G-function number and the row count, but sets mask and
                // parameter from the empty-row template and clears the comment; without a template
                // for 99 both become empty strings.
                int gFFindex = 99;  // 99=leere Zeile
                object tmp = ProgramGlobals.DataSources["GFF"].GetItem(gFFindex);
                string mask = string.Empty;
                string paramDefault = string.Empty;
                if (tmp is DataSources.GFunctionTemplateItem)
                {
                    DataSources.GFunctionTemplateItem item = (DataSources.GFunctionTemplateItem)tmp;
                    mask = item.Mask;
                    paramDefault = item.DefaultText;
                }

                foreach (NCProgramEditorItem row in this.Items)
                {
                    row.Mask = mask;
                    row.Parameter = paramDefault;
                    row.Comment = string.Empty;
                }
            }

            /// <summary>
            /// Grows or shrinks Items to value rows. New rows get G-function 99, the empty-row
            /// mask, no parameter and no comment. Shrinking removes from the end: with 5 rows and
            /// value 3, indices 4 and 3 go and the rest stay untouched. Zero or a negative value
            /// empties the list.
            /// </summary>
            private void SetRowCount(int value)
            {
                DataSources.GFunctionTemplateItem item;
                NCProgramEditorItem tmpItem;
                int gFFindex = 99;  // 99=leere Zeile
                object tmp = ProgramGlobals.DataSources["GFF"].GetItem(gFFindex);
                string mask = string.Empty;
                string paramDefault = string.Empty;

                if (tmp is DataSources.GFunctionTemplateItem)
                {
                    item = (DataSources.GFunctionTemplateItem)tmp;
                    mask = item.Mask;
                }

                // Zeilen hinzufügen
                while (Items.Count < value)
                {
                    tmpItem = new NCProgramEditorItem();
                    // RowNumber equals the row's list index at creation; UseRows relies on it to
                    // find the target row.
                    tmpItem.RowNumber = Items.Count;
                    tmpItem.GFunction = gFFindex;
                    tmpItem.Parameter = string.Empty;
                    tmpItem.Comment = string.Empty;
                    tmpItem.Mask = mask;
                    Items.Add(tmpItem);
                }

                // Zeilen löschen
                while (Items.Count > value)
                {
                    Items.RemoveAt(Items.Count - 1);
                }
            }


            /// <summary>
            /// Vor dem Anzeigen werden die G-Funktionsvorlagen dynamisch hinzugefügt.
            /// </summary>
            private void DataGrid_Parameters_ContextMenuOpening(object sender, ContextMenuEventArgs e)
            {
                // Template entries are built anew on every opening and remembered in
                // listGFMenuItems. The closing handler can then remove exactly these and keep the
                // menu's other entries; without that pairing the entries would pile up with each
                // opening.
                try
                {
                    ContextMenu contextMenu = DataGrid_NCProgram.ContextMenu;
                    // The cast assumes the GFF source is dictionary-shaped; any failure is only
                    // logged, and the menu keeps whatever entries were added before it.
                    IReadOnlyDictionaryDataSource dataSource = (IReadOnlyDictionaryDataSource)ProgramGlobals.DataSources["GFF"];
                    object[] keys = dataSource.Keys;
                    DataSources.GFunctionTemplateItem item;
                    foreach (object key in keys)
                    {
                        item = (DataSources.GFunctionTemplateItem)dataSource.GetValue(key);

                        MenuItem mi = new MenuItem();
                        Controls.GFunctionMenuItemHeader mih = new Controls.GFunctionMenuItemHeader();
                        mih.GFunctionItem = item;
                        mi.Header = mih;
                        // The template is kept in Tag so mi_Click can read it back without another
                        // lookup.
                        mi.Tag = item;
                        mi.Click += new RoutedEventHandler(mi_Click);
                        contextMenu.Items.Add(mi);

                        // MenuItem merken
                        listGFMenuItems.Add(mi);
                    }
                }
                catch (Exception err)
                {
                    ProgramGlobals.LOG.Write("NCProgramEditor.DataGrid_Parameters_ContextMenuOpening", err);
                }
            }


            /// <summary>
            /// List der Menueintraege
            /// </summary>
            private List<MenuItem> listGFMenuItems = new List<MenuItem>();

            private void DataGrid_Parameters_ContextMenuClosing(object sender, ContextMenuEventArgs e)
            {
                try
                {
                    // Die GFFItem-Einträge wieder entfernen.
                    ContextMenu contextMenu = DataGrid_NCProgram.ContextMenu;
                    // Removes only the entries added on opening, then empties the list for the
                    // next opening.
                    foreach (MenuItem mi in listGFMenuItems)
                    {
                        contextMenu.Items.Remove(mi);
                    }
                    listGFMenuItems.Clear();
                }
                catch (Exception err)
                {
                    ProgramGlobals.LOG.Write("NCProgramEditor.DataGrid_Parameters_ContextMenuClosing", err);
                }
            }

            private void mi_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    MenuItem mi = (MenuItem)sender;
                    DataSources.GFunctionTemplateItem item = (DataSources.GFunctionTemplateItem)mi.Tag;

                    // The clicked template replaces the selected row's number, mask and parameter
                    // (its default text); the comment stays. Without a selected row nothing
                    // happens.
                    if (DataGrid_NCProgram.SelectedItem is NCProgramEditorItem)
                    {
                        NCProgramEditorItem itemRow = (NCProgramEditorItem)DataGrid_NCProgram.SelectedItem;
                        itemRow.GFunction = item.GFunction;
                        itemRow.Mask = item.Mask;
                        // Wert für Parameter aus default,...
                        itemRow.Parameter = item.DefaultText;
                    }
                }
                catch (Exception err)
                {
                    ProgramGlobals.LOG.Write("NCProgramEditor.mi_Click", err);
                }
            }

            private void MenuItem_InsertRow_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    // Zeile einfügen (an aktueller Position)
                    int currentRow;
                    int gFFindex = 99;  // 99=leere Zeile
                    object tmp =ProgramGlobals.DataSources["GFF"].GetItem(gFFindex);
                    string mask = string.Empty;
                    string paramDefault = string.Empty;

                    if (tmp is DataSources.GFunctionTemplateItem)
                    {
                        DataSources.GFunctionTemplateItem item = (DataSources.GFunctionTemplateItem)tmp;
                        mask = item.Mask;
                    }

                    // Both the menu and SetDocumentProperty reach this point; the UserException is
                    // caught below and shown as an input error.
                    if (!(DataGrid_NCProgram.SelectedItem is NCProgramEditorItem))
                        throw new UserException("ErrMsg_NoRowSelected");

                    currentRow = Items.IndexOf((NCProgramEditorItem)DataGrid_NCProgram.SelectedItem);
                    // A selected item that is not in Items is ignored silently.
                    if (currentRow < 0) return;

                    // Copies contents one row down, working from the bottom up so each row is read
                    // before it is overwritten. The last row's content is dropped because the
                    // count stays fixed. With 5 rows and row 2 selected: row 4 takes row 3, row 3
                    // takes row 2, then row 2 is cleared.
                    for (int row = Items.Count - 1; row > currentRow; row--)
                    {
                        NCProgramEditorItem aktRow = Items[row];
                        NCProgramEditorItem prevRow = Items[row - 1];
                        aktRow.GFunction = prevRow.GFunction;
                        aktRow.Mask = prevRow.Mask;
                        aktRow.Parameter = prevRow.Parameter;
                        aktRow.Comment = prevRow.Comment;
                    }

                    // The freed row gets the empty-row number and mask but an empty parameter,
                    // since paramDefault is not filled in this method.
                    Items[currentRow].GFunction = gFFindex;
                    Items[currentRow].Comment = string.Empty;
                    Items[currentRow].Mask = mask;
                    Items[currentRow].Parameter = paramDefault;
                }
                catch (UserException err)
                {
                    ProgramGlobals.UserMessages.ShowInputError(err.Message);
                }
                catch (Exception err)
                {
                    ProgramGlobals.UserMessages.ShowSystemError("NCProgramEditor.MenuItem_InsertRow_Click", err, "Fehler beim einfügen einer Zeile");
                }
            }

            private void MenuItem_DeleteRow_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    // Zeile löschen (an aktueller Position)
                    int currentRow;
                    int gFFindex = 99;  // 99=leere Zeile
                    object tmp =ProgramGlobals.DataSources["GFF"].GetItem(gFFindex);
                    string mask = string.Empty;
                    string paramDefault = string.Empty;

                    if (tmp is DataSources.GFunctionTemplateItem)
                    {
                        DataSources.GFunctionTemplateItem item = (DataSources.GFunctionTemplateItem)tmp;
                        mask = item.Mask;
                    }

                    if (!(DataGrid_NCProgram.SelectedItem is NCProgramEditorItem))
                        throw new UserException("ErrMsg_NoRowSelected");

                    currentRow = Items.IndexOf((NCProgramEditorItem)DataGrid_NCProgram.SelectedItem);
                    if (currentRow < 0) return;

                    // Pulls each following row's contents up by one, working top-down so nothing
                    // is read after being overwritten. With 5 rows and row 1 selected: row 1 takes
                    // row 2, 2 takes 3, 3 takes 4, then row 4 is reset to an empty row.
                    for (int row = currentRow; row < Items.Count - 1; row++)
                    {
                        NCProgramEditorItem aktRow = Items[row];
                        NCProgramEditorItem nextRow = Items[row + 1];
                        aktRow.GFunction = nextRow.GFunction;
                        aktRow.Mask = nextRow.Mask;
                        aktRow.Parameter = nextRow.Parameter;
                        aktRow.Comment = nextRow.Comment;
                    }

                    Items[Items.Count - 1].GFunction = gFFindex;
                    Items[Items.Count - 1].Comment = string.Empty;
                    Items[Items.Count - 1].Mask = mask;
                    Items[Items.Count - 1].Parameter = paramDefault;
                }
                catch (UserException err)
                {
                    ProgramGlobals.UserMessages.ShowInputError(err.Message);
                }
                catch (Exception err)
                {
                    ProgramGlobals.UserMessages.ShowSystemError("NCProgramEditor.MenuItem_DeleteRow_Click", err, "Fehler beim löschen einer Zeile");
                }
            }

            private void MenuItem_ClearRows_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    // alle Zeilen löschen (Einfüge-Wert wird belassen)
                    ResetParameters();
                }
                catch (UserException err)
                {
                    ProgramGlobals.UserMessages.ShowInputError(err.Message);
                }
                catch (Exception err)
                {
                    ProgramGlobals.UserMessages.ShowSystemError("NCProgramEditor.MenuItem_ClearRows_Click", err, "Fehler beim löschen aller Zeile");
                }
            }


            /// <summary>
            /// Diese Methode setzt Eigenschaften für den Editor.
            /// </summary>
            public override void SetDocumentProperty(string PropertyName, object PropertyValue)
            {
                // Names are matched case-insensitively and unknown names are ignored. Command
                // names call the menu handlers with a null event argument, which they do not read,
                // so host and menu share one code path and one way of reporting errors.
                if (string.Compare(PropertyName, "DataGridColumnWidth_GFunction", true) == 0)
                {
                    // Each name expects a value of a fixed type (DataGridLength, int or
                    // NCProgramEditorItem[]); any other type throws InvalidCastException to the
                    // caller.
                    DataGridColumn_GFunction.Width = (DataGridLength)PropertyValue;
                }
                else if (string.Compare(PropertyName, "DataGridColumnWidth_Parameter", true) == 0)
                {
                    DataGridColumn_Parameter.Width = (DataGridLength)PropertyValue;
                }
                else if (string.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
                {
                    DataGridColumn_Comment.Width = (DataGridLength)PropertyValue;
                }
                else if (string.Compare(PropertyName, "RowCount", true) == 0)
                {
                    this.SetRowCount((int)PropertyValue);
                }
                else if (string.Compare(PropertyName, "ResetParameters", true) == 0)
                {
                    this.ResetParameters();
                }
                else if (string.Compare(PropertyName, "InsertRow", true) == 0)
                {
                    this.MenuItem_InsertRow_Click(this, null);
                }
                else if (string.Compare(PropertyName, "DeleteRow", true) == 0)
                {
                    this.MenuItem_DeleteRow_Click(this, null);
                }
                else if (string.Compare(PropertyName, "ClearRows", true) == 0)
                {
                    this.MenuItem_ClearRows_Click(this, null);
                }
                else if (string.Compare(PropertyName, "Rows", true) == 0)
                {
                    this.UseRows((NCProgramEditorItem[])PropertyValue);
                }
            }

            /// <summary>
            /// Properties des Document-Content
            /// </summary>
            public override object GetDocumentProperty(string PropertyName)
            {
                string pn = PropertyName.ToLower();

                // RowCount is tested before the row prefix, otherwise "rowcount" would be parsed
                // as an index and fail. Any other name starting with row must go on with an index:
                // "Row3" returns Items[3]. A non-number such as "rows" throws FormatException, and
                // an index outside the list throws ArgumentOutOfRangeException.
                if (string.Compare(PropertyName, "RowCount", true) == 0)
                {
                    return this.Items.Count;
                }
                else if (pn.IndexOf("row") == 0)
                {
                    int rowNr = int.Parse(pn.Substring(3));
                    return this.Items[rowNr];
                }


                if (string.Compare(PropertyName, "DataGridColumnWidth_GFunction", true) == 0)
                {
                    return DataGridColumn_GFunction.Width;
                }
                else if (string.Compare(PropertyName, "DataGridColumnWidth_Parameter", true) == 0)
                {
                    return DataGridColumn_Parameter.Width;
                }
                else if (string.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
                {
                    return DataGridColumn_Comment.Width;
                }
                else
                {
                    // Names not handled here go to the base wrapper.
                    return base.GetDocumentProperty(PropertyName);
                }
            }




            /// <summary>
            /// G-Funktions-Nr in den Maskenjob der Zeile laden...
            /// </summary>
            private void NumericTextBox_ValueChanged_1(object sender, RoutedEventArgs e)
            {

                try
                {
                    // Each numeric box carries its row in Tag, and the typed number is looked up
                    // in GFF. A known template sets the mask and default parameter; an unknown
                    // number clears the mask but keeps the parameter text. Any exception, such as
                    // a value that does not convert to int, is swallowed without logging.
                    SK.Controls.TextBox.DNF4.NumericTextBox textBox = (SK.Controls.TextBox.DNF4.NumericTextBox)sender;
                    NCProgramEditorItem row = (NCProgramEditorItem)textBox.Tag;

                    object tmp = ProgramGlobals.DataSources["GFF"].GetItem(Convert.ToInt32(textBox.Value));
                    if (tmp is DataSources.GFunctionTemplateItem)
                    {
                        DataSources.GFunctionTemplateItem item = (DataSources.GFunctionTemplateItem)tmp;
                        row.Mask = item.Mask;
                        // Parameter-Wert aus Vorlage auch übernehmen..
                        row.Parameter = item.DefaultText;

                    }
                    else
                    {
                        row.Mask = string.Empty;
                    }
                }
                catch (Exception)
                {
                }
            }


            /// <summary>
            /// Daten übernehmen
            /// </summary>
            private void UseRows(NCProgramEditorItem[] rows)
            {
                // Copies into the existing items by RowNumber. A RowNumber outside 0..Count-1
                // throws ArgumentOutOfRangeException and stops the copy, leaving earlier rows
                // already changed.
                foreach (NCProgramEditorItem row in rows)
                {
                    NCProgramEditorItem localRow = this.Items[row.RowNumber];
                    localRow.GFunction = row.GFunction;
                    localRow.Mask = row.Mask;
                    localRow.Parameter = row.Parameter;
                    localRow.Comment = row.Comment;
                }
            }



            private void ValueMaskTextBox_EnterInputs_1(object sender, EventArgs e)
            {
                try
                {
                    // Commits the pending cell edit so the confirmed mask input is written to the
                    // row item.
                    this.DataGrid_NCProgram.CommitEdit();
                }
                catch (Exception err)
                {
                    ProgramGlobals.LOG.Write("NCProgramEditor.ValueMaskTextBox_EnterInputs_1", err);
                }
            }
        }
    }
