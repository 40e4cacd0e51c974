/*
 * Lets the user choose a file name to save to through the Microsoft.Win32 SaveFileDialog,
 * returning the path and the pattern of the chosen filter in the nested ActionResult. Filter and
 * Title are translation keys resolved on every Execute; SelectedFilterIndex is applied only when
 * zero or more, and InitialDirectory only when not empty. The same four settings are reachable by
 * name through SetOption and GetOption. Execute reports BeginExecute inside its try block and
 * EndExecute from its finally block, so listeners see both events on success, on cancel and after
 * caught errors alike.
 */
using System;
using System.Windows.Controls;
using System.Windows;

using Microsoft.Win32;

using PELBEZA.ProgramFrame.DN4.Actions;

namespace PELBEZA.ProgramFrame.DN4.Default.Actions
{
    public class SaveFileDlgAction : BaseAction, IAction
    {

        /// <summary>
        /// Shares its name with the framework's ActionResult, so inside this class the short name
        /// means this nested type, and the framework type must be written out in full, as in the
        /// Execute override's signature.
        /// </summary>
        public class ActionResult : PELBEZA.ProgramFrame.DN4.Actions.ActionResult
        {
            public ActionResult(IAction Source, bool Success, string SelectedPath, string SelectedFilter)
                : base(Source, Success, SelectedPath)
            {
                this.SelectedPath = SelectedPath;
                this.SelectedFilter = SelectedFilter;
            }
            public string SelectedPath
            {
                get;
                private set;
            }
            public string SelectedFilter
            {
                get;
                private set;
            }
        }


        /// <summary>
        /// SetOption and GetOption refer to these entries by position, index 0 to 3, so the order
        /// here fixes which property each key reaches.
        /// </summary>
        public static readonly string[] OptionKeys = new string[] { "Filter", "SelectedFilterIndex", "Title", "InitialDirectory" };

        /// <summary>
        /// Neither threaded nor abortable; -1 and an empty InitialDirectory mean those two settings
        /// are left off the dialog.
        /// </summary>
        public SaveFileDlgAction() : base("SaveFileDialog", false, false)
        {
            Filter = "SaveFileDlg_Filter";
            Title = "SaveFileDlg_Title";
            SelectedFilterIndex = -1;
            InitialDirectory = string.Empty;
        }

        public string Filter
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public int SelectedFilterIndex
        {
            get;
            set;
        }

        public string InitialDirectory
        {
            get;
            set;
        }

        #region IAction Members

        public override PELBEZA.ProgramFrame.DN4.Actions.ActionResult Execute(object parameter)
        {
            SaveFileDialog dlg = null;
            bool success = false;
            string selectedPath = string.Empty;
            string selectedFilter = string.Empty;

            ActionResult result = null;

            try
            {
                this.OnBeginExecute(new ActionEventArgs(this));

                dlg = new SaveFileDialog();                
                dlg.Filter = ProgramGlobals.Translate[this.Filter];
                dlg.Title = ProgramGlobals.Translate[this.Title];

                // Applied before ShowDialog; the dialog counts FilterIndex from 1, so 1 preselects
                // the first description and pattern pair of the translated filter.
                if (this.SelectedFilterIndex >= 0)
                    dlg.FilterIndex = this.SelectedFilterIndex;
                if (!string.IsNullOrEmpty(this.InitialDirectory))
                    dlg.InitialDirectory = this.InitialDirectory;

                // Blocks until the dialog closes; a null or false result means cancel, which
                // leaves success false and both strings empty.
                bool ? showResult = dlg.ShowDialog();
                if (showResult.HasValue && showResult.Value)
                {

                    success = true;
                    selectedPath = dlg.FileName;

                    string allfilters = dlg.Filter;
                    string[] filters = allfilters.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
                    // Picks the pattern half of the selected pair: with the filter
                    // "Data|*.dat|Text|*.txt" and FilterIndex 1, (1-1)*2+1 = 1 gives "*.dat".
                    int selectedFilterIndex = (dlg.FilterIndex - 1) * 2 + 1;
                    selectedFilter = filters[selectedFilterIndex];
                }
            }
            catch (UserException uex)
            {
                // Caught exceptions are shown to the user and not rethrown; control continues to
                // finally, so the caller gets a result either way, with success as it was when the
                // exception occurred.
                ProgramGlobals.UserMessages.ShowInputError(uex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("SaveFileDlgAction" , ex , "Fehler beim auswählen einer Datei.");
            }
            finally
            {
                dlg = null;
                // Creating the result and raising EndExecute in finally gives every path an
                // EndExecute event and a non-null return value.
                result = new ActionResult(this, success, selectedPath, selectedFilter);
                this.OnEndExecute(new ActionEndEventArgs(this, result));
            }
            return result;
        }

        public override void Abort()
        {
            // Unsupported, consistent with the false abort flag passed to the base constructor.
            throw new NotSupportedException();
        }


        public override string[] GetOptionKeys()
        {
            return SaveFileDlgAction.OptionKeys;
        }

        public override void SetOption(string Key, object Value)
        {
            // Key match ignores case; the casts throw InvalidCastException for a wrong value type
            // (SelectedFilterIndex needs a boxed int), and unrecognized keys fall through to the
            // base, which does nothing.
            if (string.Compare(Key, SaveFileDlgAction.OptionKeys[0], true) == 0)
                this.Filter = (string)Value;
            else if (string.Compare(Key, SaveFileDlgAction.OptionKeys[1], true) == 0)
                this.SelectedFilterIndex = (int)Value;
            else if (string.Compare(Key, SaveFileDlgAction.OptionKeys[2], true) == 0)
                this.Title = (string)Value;
            else if (string.Compare(Key, SaveFileDlgAction.OptionKeys[3], true) == 0)
                this.InitialDirectory = (string)Value;
            else
                base.SetOption(Key, Value);
        }

        public override object GetOption(string Key)
        {
            // Unrecognized keys return null from the base; SelectedFilterIndex comes back as a
            // boxed int.
            if (string.Compare(Key, SaveFileDlgAction.OptionKeys[0], true) == 0)
                return this.Filter;
            else if (string.Compare(Key, SaveFileDlgAction.OptionKeys[1], true) == 0)
                return this.SelectedFilterIndex;
            else if (string.Compare(Key, SaveFileDlgAction.OptionKeys[2], true) == 0)
                return this.Title;
            else if (string.Compare(Key, SaveFileDlgAction.OptionKeys[3], true) == 0)
                return this.InitialDirectory;
            else
                return base.GetOption(Key);
        }

        #endregion
    }
}
