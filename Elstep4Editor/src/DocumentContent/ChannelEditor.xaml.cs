/*
 * Edits a fixed table of 63 channels, numbered 1 to 63, in a DataGrid bound to Items. After
 * Initialize no rows are added or removed. Insert, delete, clear and the Rows import only rewrite
 * the Mask, ChannelData and Comment of existing items, so the count and the channel numbers stay
 * fixed. Blank contents come from template item 0 of the KFF data source. SetDocumentProperty and
 * GetDocumentProperty expose these operations and values under string names.
 */
namespace Elstep_4_Editor.DocumentContent
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Collections.ObjectModel;
    using PELBEZA.ProgramFrame.DN4.Default.DocumentContent;
    using PELBEZA.ProgramFrame.DN4;
    using Elstep_4_Editor.DataSources;

    /// <summary>
    /// Interaction logic for ChannelEditor.xaml
    /// </summary>
    public partial class ChannelEditor : DefaultDocumentContentWrapper
    {
        //////////////////////////////////////////////////////////////////////////
        // Construtor

        public ChannelEditor()
            : base()
        {
            this.DocumentContentType = "TabItem";
            this.DocumentContentSource = null;

            this.IsContentModified = false;
            this.IsContentPrintable = true;
            this.IsContentEditable = true;

            // Items must exist before Initialize fills it, and Initialize must follow
            // InitializeComponent because it uses DataGrid_Channels.
            this.Items = new ObservableCollection<ChannelEditorItem>();

            this.InitializeComponent();
            this.Initialize();

            // Single selection makes SelectedItem the one row that insert and delete act on.
            DataGrid_Channels.SelectionMode = DataGridSelectionMode.Single;
        }

        //////////////////////////////////////////////////////////////////////////
        // Properties

        protected ObservableCollection<ChannelEditorItem> Items { get; private set; }

        //////////////////////////////////////////////////////////////////////////
        // Methods

        public override void SetDocumentProperty(string PropertyName, object PropertyValue)
        {
            // Names are matched case-insensitively; unknown names are ignored without a call to
            // the base class.
            if (string.Compare(PropertyName, "DataGridColumnWidth_ChannelData", true) == 0)
            {
                DataGridColumn_ChannelData.Width = (DataGridLength)PropertyValue;
            }
            else if (string.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
            {
                DataGridColumn_Comment.Width = (DataGridLength)PropertyValue;
            }
            else if (string.Compare(PropertyName, "ResetParameters", true) == 0)
            {
                this.ResetParameters();
            }
            else if (string.Compare(PropertyName, "InsertRow", true) == 0)
            {
                // The menu handlers are reused with a null event argument; they act on the row
                // currently selected in the grid and report their own errors.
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
                // The value must be a ChannelEditorItem array; any other type throws
                // InvalidCastException out of this method.
                this.UseRows((ChannelEditorItem[])PropertyValue);
            }
        }

        public override object GetDocumentProperty(string PropertyName)
        {
            string value = PropertyName.ToLower();

            // RowCount is tested before the row prefix because rowcount also starts with row and
            // would otherwise reach int.Parse.
            if (string.Compare(PropertyName, "RowCount", true) == 0)
            {
                return this.Items.Count;
            }
            else if (value.IndexOf("row") == 0)
            {
                // The text after row is a zero-based index, so Row5 returns Items[5], the item
                // with ChannelNumber 6. A non-numeric suffix throws FormatException, and an index
                // outside 0 to 62 throws ArgumentOutOfRangeException.
                int i = int.Parse(value.Substring(3));
                return this.Items[i];
            }
            else if (string.Compare(PropertyName, "DataGridColumnWidth_ChannelData", true) == 0)
            {
                return this.DataGridColumn_ChannelData.Width;
            }
            else if (string.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
            {
                return this.DataGridColumn_Comment.Width;
            }
            else
            {
                return base.GetDocumentProperty(PropertyName);
            }
        }

        private void Initialize()
        {
            ChannelEditorItem item;
            // Fixed channel count; the editor's row count stays at this value for its whole life.
            int length = 63;
            var templateItem = (ChannelTemplateItem)ProgramGlobals.DataSources.GetDataSourceItem("KFF", 0);

            this.DataGrid_Channels.DataContext = this.Items;

            this.Items.Clear();

            for (int i = 1; i <= length; i++)
            {
                item = new ChannelEditorItem();
                item.ChannelNumber = i;
                item.Mask = templateItem.Mask;
                item.ChannelData = templateItem.DefaultText;

                this.Items.Add(item);
            }
        }

        /// <summary>
        /// Restores every row to the template's mask and default text and empties its comment,
        /// keeping the channel numbers.
        /// </summary>
        private void ResetParameters()
        {
            var templateItem = (ChannelTemplateItem)ProgramGlobals.DataSources.GetDataSourceItem("KFF", 0);

            foreach (var item in this.Items)
            {
                item.Mask = templateItem.Mask;
                item.ChannelData = templateItem.DefaultText;
                item.Comment = string.Empty;
            }
        }

        /// <summary>
        /// Daten übernehmen; ChannelNumber der gelesenen Zeile ist der Index in Items.
        /// </summary>
        private void UseRows(ChannelEditorItem[] rows)
        {
            foreach (ChannelEditorItem row in rows)
            {
                // Each row copies its mask, data and comment into an existing item, so the table
                // keeps 63 items; a ChannelNumber of 63 or more throws
                // ArgumentOutOfRangeException.
                ChannelEditorItem localRow = this.Items[row.ChannelNumber];
                localRow.Mask = row.Mask;
                localRow.ChannelData = row.ChannelData;
                localRow.Comment = row.Comment;
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Eventhandler

        /// <summary>
        /// Behandelt die Ereignisse Klick des Menüpunktes "Eingabe einer Zeile davor einfügen"
        /// </summary>
        private void MenuItem_InsertRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var templateItem = (ChannelTemplateItem)ProgramGlobals.DataSources.GetDataSourceItem("KFF", 0);

                // A missing selection raises a UserException with a message key, which the handler
                // below shows as an input error.
                if (!(DataGrid_Channels.SelectedItem is ChannelEditorItem))
                {
                    throw new UserException("ErrMsg_NoRowSelected");
                }

                int index = this.Items.IndexOf((ChannelEditorItem)DataGrid_Channels.SelectedItem);

                // An item not found in Items ends the call without any change.
                if (index < 0)
                {
                    return;
                }

                // Copies run from the bottom up, so each row takes its upper neighbour's content
                // before that neighbour is overwritten, and the last row's content is dropped.
                // With index 2, rows 62 to 3 take the contents of rows 61 to 2, then row 2 is
                // blanked.
                for (int i = this.Items.Count - 1; i > index; i--)
                {
                    ChannelEditorItem newItem = Items[i];
                    ChannelEditorItem oldItem = Items[i - 1];

                    newItem.Mask = oldItem.Mask;
                    newItem.ChannelData = oldItem.ChannelData;
                    newItem.Comment = oldItem.Comment;
                }

                Items[index].Comment = string.Empty;
                Items[index].Mask = templateItem.Mask;
                Items[index].ChannelData = templateItem.DefaultText;
            }
            catch (UserException ex)
            {
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("ChannelEditor.MenuItem_InsertRow_Click", ex, "Fehler beim einfügen einer Zeile");
            }
        }

        /// <summary>
        /// Behandelt die Ereignisse Klick des Menüpunktes "Löschen einer Zeile"
        /// </summary>
        private void MenuItem_DeleteRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var templateItem = (ChannelTemplateItem)ProgramGlobals.DataSources.GetDataSourceItem("KFF", 0);

                if (!(DataGrid_Channels.SelectedItem is ChannelEditorItem))
                {
                    throw new UserException("ErrMsg_NoRowSelected");
                }

                int index = Items.IndexOf((ChannelEditorItem)DataGrid_Channels.SelectedItem);

                if (index < 0)
                {
                    return;
                }

                // Copies run top-down, pulling each lower neighbour up. With index 2, rows 2 to 61
                // take the contents of rows 3 to 62, then row 62 is blanked, so the deleted
                // content is lost.
                for (int i = index; i < Items.Count - 1; i++)
                {
                    ChannelEditorItem newItem = Items[i];
                    ChannelEditorItem oldItem = Items[i + 1];

                    newItem.Mask = oldItem.Mask;
                    newItem.ChannelData = oldItem.ChannelData;
                    newItem.Comment = oldItem.Comment;
                }

                Items[Items.Count - 1].Comment = string.Empty;
                Items[Items.Count - 1].Mask = templateItem.Mask;
                Items[Items.Count - 1].ChannelData = templateItem.DefaultText;
            }
            catch (UserException ex)
            {
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("ChannelEditor.MenuItem_DeleteRow_Click", ex, "Fehler beim löschen einer Zeile");
            }
        }

        /// <summary>
        /// Behandelt die Ereignisse Klick des Menüpunktes "clear all Rows"
        /// </summary>
        private void MenuItem_ClearRows_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetParameters();
            }
            catch (UserException ex)
            {
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("ChannelEditor.MenuItem_ClearRows_Click", ex, "Fehler beim löschen aller Zeile");
            }
        }

        /// <summary>
        /// Behandelt die Ereignisse Betätigung der Eingabe der Maske.
        /// </summary>
        private void ValueMaskTextBox_EnterInputs_1(object sender, EventArgs e)
        {
            try
            {
                // Commits the pending cell edit so the value typed into the mask box reaches the
                // bound item; failures are only logged, not shown.
                DataGrid_Channels.CommitEdit();
            }
            catch (Exception ex)
            {
                ProgramGlobals.LOG.Write("ChannelEditor.ValueMaskTextBox_EnterInputs_1", ex);
            }
        }
    }
}
