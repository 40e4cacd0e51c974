/*
 * Shows the parameters stored in the user configuration ini file as rows of a data grid, and
 * exposes row and column-width values through the document property interface. The constructor
 * sets the document flags and creates the Items collection. It then builds the XAML controls,
 * binds the grid to Items in Initialize and fills Items in ReInitialize, so the grid and the
 * collection must exist before that binding. The ini section that is read depends on the selected
 * UI culture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Default.DocumentContent;
using PELBEZA.ProgramFrame.DN4.DocumentContent;
using PELBEZA.ProgramFrame.DN4.Default;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Elstep_4_Editor.DocumentContent
{
    /// <summary>
    /// Interaktionslogik für ParameterEditor.xaml
    /// </summary>
    public partial class ParameterEditor : DefaultDocumentContentWrapper
    {
        /// <summary>
        /// Ini section to read; it stays German unless the selected culture is en-US or fr-FR.
        /// </summary>
        private string SectionP = "ElstepParamD";
        public ParameterEditor()
        {
            this.DocumentContentType = "TabItem";
            this.DocumentContentSource = null;

            this.IsContentModified = false;

            this.IsContentPrintable = true;
            this.IsContentEditable = true;

            Items = new ObservableCollection<ParameterEditorItem>();

            InitializeComponent();

            Initialize();

            ReInitialize();
        }

        /// <summary>
        /// Only assigned in the constructor, so the grid binding set in Initialize keeps seeing
        /// every refill.
        /// </summary>
        protected ObservableCollection<ParameterEditorItem> Items { get; private set; }

        private void Initialize()
        {
            if (String.Compare(ProgramGlobals.Translate.SelectedCulture, "de-DE", true) == 0)
            {
                SectionP = "ElstepParamD";
            }
            if (String.Compare(ProgramGlobals.Translate.SelectedCulture, "en-US", true) == 0)
            {
                SectionP = "ElstepParamE";
            }
            if (String.Compare(ProgramGlobals.Translate.SelectedCulture, "fr-FR", true) == 0)
            {
                SectionP = "ElstepParamF";
            }

            this.DataGrid_Parameters.DataContext = Items;
        }

        private void ReInitialize()
        {
            // Numbers are parsed with German formatting, where ',' is the decimal separator,
            // whatever the UI culture.
            System.IFormatProvider provider = System.Globalization.CultureInfo.GetCultureInfo("de-DE").NumberFormat;

            // Repeats the section choice from Initialize; a culture other than these three keeps
            // the previous section.
            if (String.Compare(ProgramGlobals.Translate.SelectedCulture, "de-DE", true) == 0)
            {
                SectionP = "ElstepParamD";
            }
            if (String.Compare(ProgramGlobals.Translate.SelectedCulture, "en-US", true) == 0)
            {
                SectionP = "ElstepParamE";
            }
            if (String.Compare(ProgramGlobals.Translate.SelectedCulture, "fr-FR", true) == 0)
            {
                SectionP = "ElstepParamF";
            }

            IniFile IniUserElstep4 = new IniFile(ProgramInfo.UserConfigureIniFile);

            
            string[] parameters = IniUserElstep4.GetKeys(SectionP);

            // Clearing rather than replacing the collection keeps the bound grid in step.
            Items.Clear();

            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterEditorItem item = new ParameterEditorItem();

                // Key and stored value are joined with ';' so that fields 0, 1 and 2 of the entry
                // can be read with GetTeiString.
                string entry = parameters[i] + ";" + IniUserElstep4.Read(SectionP, parameters[i], string.Empty);

                // Rows are numbered from 1, following the order of the returned keys.
                item.ParameterNumber = i+1;
                item.Code = EL4Helper.GetTeiString(entry,0);
                item.Format = EL4Helper.GetTeiString(entry,1);

                Match match;
                String value = EL4Helper.GetTeiString(entry, 2);

               // Expects three numbers separated by '/', each with an optional sign and an
               // optional '.' or ',' fraction, e.g. "10.5/0/100".
               match=Regex.Match(value,@"([+-]??[0-9]+[\,|\.]?[0-9]*)\/([+-]??[0-9]+[\,|\.]?[0-9]*)\/([+-]??[0-9]+[\,|\.]?[0-9]*)");
               // Without a match the item keeps its default Standard, Min and Max values and is
               // still added.
               if (match.Success)
               {
                   // '.' becomes ',' to suit the German provider, so "10.5" parses as 10.5.
                   item.Standard=Convert.ToDouble(match.Groups[1].Value.Replace('.',','),provider);
                   item.Min = Convert.ToDouble(match.Groups[2].Value.Replace('.', ','), provider);
                   item.Max = Convert.ToDouble(match.Groups[3].Value.Replace('.', ','), provider);
               }
               Items.Add(item);
            }
        }

        #region Event handler

        private void MenuItem_DeleteLanguageRow_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region IDocumentContent implementation

        public override void SetDocumentProperty(string PropertyName, object PropertyValue)
        {
            if (String.Compare(PropertyName, "DataGridColumnWidth_ParameterValue", true) == 0)
            {
                // Throws InvalidCastException if the value is not a DataGridLength; unknown names
                // are ignored.
                DataGridColumn_ParameterValue.Width = (DataGridLength)PropertyValue;
            }
            else if (String.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
            {
                DataGridColumn_Comment.Width = (DataGridLength)PropertyValue;
            }
        }

        public override object GetDocumentProperty(string PropertyName)
        {
            string PropertyNameLower = PropertyName.ToLower();
            // Tested before the "row" prefix, which "RowCount" also starts with.
            if (String.Compare(PropertyName, "RowCount", true) == 0)
            {
                return Items.Count;
            }
            else if (PropertyNameLower.IndexOf("row") == 0)
            {
                // The suffix is a zero-based index: "Row3" returns Items[3], the item with
                // ParameterNumber 4; a non-numeric or out-of-range suffix throws.
                int rowIndex = int.Parse(PropertyNameLower.Substring(3));

                return Items[rowIndex];
            }
            else if (String.Compare(PropertyName, "DataGridColumnWidth_ParameterValue", true) == 0)
            {
                return DataGridColumn_ParameterValue.Width;
            }
            else if (String.Compare(PropertyName, "DataGridColumnWidth_Comment", true) == 0)
            {
                return DataGridColumn_Comment.Width;
            }
            else
            {
                return base.GetDocumentProperty(PropertyName);
            }
        }
        #endregion
    }
}
