/*
 * Opens the terminal window as a modal dialog inside the begin/end execute events; errors while
 * creating or showing it are reported to the user and give a failed result.
 */
using System;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using PELBEZA.ProgramFrame.DN4.Actions;

namespace Elstep_4_Editor.Actions
{
  public class ShowTerminalAction : BaseAction, IAction
  {
    public ShowTerminalAction() : base("ShowTerminal", false, false)
    {
    }

    public override ActionResult Execute(object parameter)
    {
      bool success = false;
      object value = null;
      ActionResult actionResult = null;
      Dialogs.TerminalWindow win = null;
      try
      {
        OnBeginExecute(new ActionEventArgs(this));
        win = new Dialogs.TerminalWindow();
        // ShowDialog blocks until the window closes, so success is set only after the user
        // dismisses it.
        win.ShowDialog();
        success = true;
      }
      catch (UserException uex)
      {
        ProgramGlobals.UserMessages.ShowInputError(uex.Message);
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("ShowTerminal", ex, "Fehler beim anzeigen des Terminal Fensters.");
      }
      finally
      {
        actionResult = new ActionResult(this, success, value);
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
