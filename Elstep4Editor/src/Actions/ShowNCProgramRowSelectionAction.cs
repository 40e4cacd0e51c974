/*
 * Shows the NC program row selection dialog and returns the chosen range in a
 * RowSelectionActionResult, with the end row made exclusive. The result and the EndExecute event
 * are produced in finally, even when the dialog fails or is cancelled.
 */
namespace Elstep_4_Editor.Actions
{
    using PELBEZA.ProgramFrame.DN4;
    using PELBEZA.ProgramFrame.DN4.Actions;
    using PELBEZA.ProgramFrame.DN4.Default.Actions;
    using System;
    using Elstep_4_Editor.Dialogs;

    public class ShowNCProgramRowSelectionAction : BaseAction
    {
        public ShowNCProgramRowSelectionAction()
            : base("ShowNCProgramRowSelection", false, false)
        {
        }

        public override ActionResult Execute(object parameter)
        {
            bool actionSuccessful = false;
            object actionResult = null;

            ActionResult result = null;
            int firstRow = 0;
            int lastRow = 1;

            try
            {
                OnBeginExecute(new ActionEventArgs(this));

                firstRow = 0;
                lastRow = 10;

                var dlg = new NCProgramRowSelectionWindow();

                dlg.FirstRow = firstRow;
                // Row indices are zero-based, so the highest selectable index is RowCount - 1 of
                // the Main document's NC-Program; both bounds use this limit.
                dlg.FirstRowMaximum = (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("NC-Program", "RowCount") - 1;
                dlg.LastRow = lastRow;
                dlg.LastRowMaximum = dlg.FirstRowMaximum;

                // A non-null parameter only switches the dialog title to its send variant; its
                // value is not read.
                if (parameter != null)
                {
                    dlg.Title = ProgramGlobals.Translate["Title_SendNCProgramRowSelection"];
                }

                var answer = dlg.ShowDialog();

                if (answer.HasValue && answer.Value == true)
                {
                    firstRow = Convert.ToInt32(dlg.FirstRow);
                    // One is added so LastRow is exclusive: selecting rows 0 to 10 yields FirstRow
                    // 0 and LastRow 11.
                    lastRow = Convert.ToInt32(dlg.LastRow) + 1;

                    actionSuccessful = true;
                }

                actionResult = answer;
            }
            catch (UserException ex)
            {
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {
                ProgramGlobals.UserMessages.ShowSystemError("ShowNCProgramRowSelection", ex, "Fehler beim anzeigen des Dialogs aufgetreten.");
            }
            finally
            {
                // On cancel or error, Success is false and the range keeps its preset values 0 and
                // 10, or 0 and 1 if the failure came before they were set.
                result = new RowSelectionActionResult(this, actionSuccessful, actionResult, firstRow, lastRow);

                // Hier das Event aus lösen.
                OnEndExecute(new ActionEndEventArgs(this, result));
            }

            return result;
        }

        public override void Abort()
        {
            throw new NotSupportedException();
        }

        public class RowSelectionActionResult: ActionResult
        {
            public RowSelectionActionResult(IAction Source, bool Success, object Result, int FirstRow, int LastRow)
                : base(Source, Success, Result)
            {
                this.FirstRow = FirstRow;
                this.LastRow = LastRow;
            }

            public int FirstRow { get; private set; }
            public int LastRow { get; private set; }
        }
    }
}
