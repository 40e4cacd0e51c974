/*
 * Shows the application info window modally as a framework action. Execute raises OnBeginExecute,
 * opens the dialog and waits until it closes. In a finally block it then builds the ActionResult
 * and raises OnEndExecute, so listeners get the end event even when showing the dialog fails. User
 * exceptions are reported as input errors and all other exceptions as system errors. Abort is not
 * supported.
 */
using System;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Default.Actions;

namespace Elstep_4_Editor.Actions
{
    public class ShowAboutBoxAction : BaseAction, IAction
    {
        public ShowAboutBoxAction()
            : base("ShowAboutBox", false, false)
        {
        }

        public override ActionResult Execute(object parameter)
        {
            bool result = false;
            object returnValue = null;
            string errorMessage = String.Empty;
            ActionResult actionResult = null;
            ApplicationInfoWindow aboutBox = null;

            try
            {
                OnBeginExecute(new ActionEventArgs(this));
            
                aboutBox = new ApplicationInfoWindow();
                aboutBox.ShowDialog();

                // Success is recorded only if the modal dialog opened and closed without throwing.
                result = true;
            }
            catch (UserException err)
            {
                ProgramGlobals.UserMessages.ShowInputError(err.Message);
            }
            catch (Exception err)
            {
                ProgramGlobals.UserMessages.ShowSystemError("ShowOptionsAction", err, "Fehler beim anzeigen der Einstellungen aufgetreten.");
            }
            finally
            {
                // returnValue stays null on every path, so callers can only use the success flag.
                actionResult = new ActionResult(this, result, returnValue);
                OnEndExecute(new ActionEndEventArgs(this, actionResult));
            }

            return actionResult;
        }

        public override void Abort()
        {
            throw new NotSupportedException();
        }
    }
}
