/*
 * Shows the channel row selection dialog and returns the chosen range in a
 * RowSelectionActionResult. The first row is converted to a zero-based index and the last row is
 * kept as entered. The dialog opens on rows 1 to 10, with the last row limited by the channel
 * count of the "Main" document. A non-null parameter only switches the window title to the send
 * variant.
 */
using System;

using System.Windows;
using System.Windows.Ink;

using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using Elstep_4_Editor.Dialogs;

namespace Elstep_4_Editor.Actions
{
    /// <summary>
    /// 
    /// </summary>
    public class ShowChannelRowSelectionAction : BaseAction
    {
        /// <summary>
        /// 
        /// </summary>
        public class RowSelectionActionResult : ActionResult
        {
            /// <summary>
            /// 
            /// </summary>
            /// <param name="Source"></param>
            /// <param name="Success"></param>
            /// <param name="Result"></param>
            /// <param name="FirstRow"></param>
            /// <param name="LastRow"></param>
            public RowSelectionActionResult(IAction Source, bool Success, object Result, int FirstRow, int LastRow)
                : base(Source, Success, Result)
            {
                // When filled by Execute, FirstRow is zero-based while LastRow keeps the dialog's
                // one-based value, so the pair covers the zero-based rows FirstRow to LastRow - 1.
                this.FirstRow = FirstRow;
                this.LastRow = LastRow;
            }

            /// <summary>
            /// 
            /// </summary>
            public int FirstRow
            {
                get;
                private set;
            }

            /// <summary>
            /// 
            /// </summary>
            public int LastRow
            {
                get;
                private set;
            }
        }

        #region " Konstruktor "

        /// <summary>
        /// 
        /// </summary>
        public ShowChannelRowSelectionAction()
            : base("ShowChannelRowSelection", false, false)
        {
        }

        #endregion " Konstruktor "

        #region " Methoden "

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override ActionResult Execute(object parameter)
        {
            bool Success = false;
            object erg = null;
            string FileName = string.Empty;
            ActionResult ar = null;

            // These values reach the result whenever the dialog is not confirmed: 1 and 1 if
            // OnBeginExecute throws, otherwise the preset 1 and 10 set below.
            int SelectionStart = 1;
            int SelectionEnd = 1;

            try
            {
                this.OnBeginExecute(new ActionEventArgs(this));


                SelectionStart = 1;
                SelectionEnd = 10;
                ChannelRowSelectionWindow rsw = new ChannelRowSelectionWindow();
                rsw.FirstRow = SelectionStart;
                // FirstRowMaximum is fixed to the preset end of 10, while LastRowMaximum follows
                // the channel count.
                rsw.FirstRowMaximum = SelectionEnd;

                rsw.LastRow = SelectionEnd;
                rsw.LastRowMaximum = ((int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "RowCount"));

                if (parameter != null)
                {
                    rsw.Title = ProgramGlobals.Translate["Title_SendChannelRowSelection"];
                }

                bool? result = rsw.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // A zero-based start with an unchanged end gives a half-open range. Choosing 3
                    // to 7 yields SelectionStart 2 and SelectionEnd 7, which spans five rows.
                    SelectionStart = Convert.ToInt32(rsw.FirstRow) - 1;
                    SelectionEnd = Convert.ToInt32(rsw.LastRow);

                    Success = true;
                }

                // erg holds the dialog's bool? answer, including false or null on cancel; only
                // Success tells whether the range was confirmed.
                erg = result;

            }
            catch (UserException ex)
            {//用户报错
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {//系统报错
                ProgramGlobals.UserMessages.ShowSystemError("ShowChannelRowSelection", ex, "Fehler beim anzeigen des Dialogs aufgetreten.");
            }
            finally
            {
                // Built in finally, so a result with both bounds is returned even after an error.
                ar = new RowSelectionActionResult(this, Success, erg, SelectionStart, SelectionEnd);

                this.OnEndExecute(new ActionEndEventArgs(this, ar));
            }

            return ar;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="System.NotSupportedException">Diese Funktion wird noch nicht unterstützt.</exception>
        public override void Abort()
        {
            throw new NotSupportedException();
        }

        #endregion " Methoden "
    }
}
