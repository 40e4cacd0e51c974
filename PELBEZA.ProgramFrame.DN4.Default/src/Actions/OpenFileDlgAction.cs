/*
 * Lets the user pick an existing file through the Microsoft.Win32 OpenFileDialog and wraps the
 * outcome in an OpenFileDlgActionResult that carries the chosen path and the pattern of the chosen
 * filter. Filter and Title hold translation keys that are resolved through
 * ProgramGlobals.Translate each time Execute runs, while SelectedFilterIndex and InitialDirectory
 * are passed to the dialog only when set. The four settings can also be read and written by name
 * through SetOption and GetOption using the keys in OptionKeys. Execute raises BeginExecute first
 * and EndExecute last, the latter from a finally block so it fires even after an error.
 */
using System;
using System.Windows.Controls;
using System.Windows;

using Microsoft.Win32;

using PELBEZA.ProgramFrame.DN4.Actions;

namespace PELBEZA.ProgramFrame.DN4.Default.Actions
{
    public class OpenFileDlgAction : BaseAction, IAction
    {

        /// <summary>
        /// SetOption and GetOption address these keys by index 0 to 3, so reordering the array
        /// changes which property each key reaches.
        /// </summary>
        public static readonly string[] OptionKeys = new string[] { "Filter", "SelectedFilterIndex", "Title", "InitialDirectory" };

        /// <summary>
        /// Result returned by Execute; SelectedPath is also passed to the base result as its third
        /// argument. On cancel both strings stay empty and Success is false.
        /// </summary>
        public class OpenFileDlgActionResult : ActionResult
        {
            public OpenFileDlgActionResult(IAction Source, bool Success, string SelectedPath, string SelectedFilter)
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
        /// Not threaded and without abort support, so Abort throws. Filter and Title start as
        /// translation keys; -1 and an empty InitialDirectory mean those two settings are not
        /// passed to the dialog.
        /// </summary>
        public OpenFileDlgAction() : base("OpenFileDialog", false, false)
        {
            Filter = "OpenFileDlg_Filter";
            Title = "OpenFileDlg_Title";
            SelectedFilterIndex = -1;
            InitialDirectory = string.Empty;
        }

        public string Filter
        {
            get;
            set;
        }

        public int SelectedFilterIndex
        {
            get;
            set;
        }

        public string Title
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

        public override ActionResult Execute(object parameter)
        {
            OpenFileDialog dlg = null;
            bool success = false;
            string selectedPath = string.Empty;
            string selectedFilter = string.Empty;
            OpenFileDlgActionResult result = null;

            try
            {
                // Raised inside the try, so an exception thrown by a BeginExecute handler is
                // reported by the catch blocks and still ends in a result and an EndExecute event.
                this.OnBeginExecute(new ActionEventArgs(this));

                dlg = new OpenFileDialog();
                dlg.Filter = ProgramGlobals.Translate[this.Filter];
                dlg.Title = ProgramGlobals.Translate[this.Title];
                
                if (this.SelectedFilterIndex >= 0)
                    dlg.FilterIndex = this.SelectedFilterIndex;
                if (!string.IsNullOrEmpty(this.InitialDirectory))
                    dlg.InitialDirectory = this.InitialDirectory;

                // ShowDialog blocks until the dialog closes; null or false (the user cancelled)
                // skips the block, leaving success false and both strings empty.
                bool? showResult = dlg.ShowDialog();
                if (showResult.HasValue && showResult.Value)
                {

                    success = true;
                    selectedPath = dlg.FileName;

                    string allfilters = dlg.Filter;
                    string[] filters = allfilters.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
                    // FilterIndex counts from 1 and the split list alternates description and
                    // pattern, so this picks the pattern of the chosen entry: for
                    // "Text|*.txt|All|*.*" and FilterIndex 2, (2-1)*2+1 = 3 gives "*.*".
                    int selectedFilterIndex = (dlg.FilterIndex - 1) * 2 + 1;

                    selectedFilter = filters[selectedFilterIndex];
                }
            }
            catch (UserException uex)
            {
                // UserException messages are shown as input errors and any other exception as a
                // system error; neither is rethrown, and success keeps whatever value it had when
                // the exception occurred.
                ProgramGlobals.UserMessages.ShowInputError(uex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("OpenFileDlgAction", ex, "Fehler beim auswählen einer Datei.");
            }
            finally
            {
                dlg = null;
                // Built in finally so every path, including cancel and caught exceptions, raises
                // EndExecute with a result and returns a non-null one.
                result = new OpenFileDlgActionResult(this, success, selectedPath, selectedFilter);
                this.OnEndExecute(new ActionEndEventArgs(this, result));
            }
        
            return result;
        }

        public override void Abort()
        {
            // Matches the false IsAbortSupported flag passed to the base; callers can check that
            // flag before calling Abort.
            throw new NotSupportedException();
        }


        public override string[] GetOptionKeys()
        {
            return OpenFileDlgAction.OptionKeys;
        }

        public override void SetOption(string Key, object Value)
        {
            // Keys match ignoring case; the casts throw InvalidCastException when Value has the
            // wrong type, for example a long or a string for SelectedFilterIndex, and unknown keys
            // go to the base, which ignores them.
            if (string.Compare(Key, OpenFileDlgAction.OptionKeys[0], true) == 0)
                this.Filter = (string)Value;
            else if (string.Compare(Key, OpenFileDlgAction.OptionKeys[1], true) == 0)
                this.SelectedFilterIndex = (int)Value;
            else if (string.Compare(Key, OpenFileDlgAction.OptionKeys[2], true) == 0)
                this.Title = (string)Value;
            else if (string.Compare(Key, OpenFileDlgAction.OptionKeys[3], true) == 0)
                this.InitialDirectory = (string)Value;
            else
                base.SetOption(Key, Value);
        }

        public override object GetOption(string Key)
        {
            // SelectedFilterIndex comes back boxed as an int; unknown keys get null from the base.
            if (string.Compare(Key, OpenFileDlgAction.OptionKeys[0], true) == 0)
                return this.Filter;
            else if (string.Compare(Key, OpenFileDlgAction.OptionKeys[1], true) == 0)
                return this.SelectedFilterIndex;
            else if (string.Compare(Key, OpenFileDlgAction.OptionKeys[2], true) == 0)
                return this.Title;
            else if (string.Compare(Key, OpenFileDlgAction.OptionKeys[3], true) == 0)
                return this.InitialDirectory;
            else
                return base.GetOption(Key);
        }

        #endregion
    }

}
