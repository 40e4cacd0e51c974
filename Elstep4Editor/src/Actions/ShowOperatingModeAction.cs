/*
 * Opens the axis-and-mode dialog modally as a framework action. Begin and end events are raised
 * around the dialog, and the dialog's outcome becomes the action's success flag.
 */
using Elstep_4_Editor.Dialogs;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using System;

namespace Elstep_4_Editor.Actions
{
  /// <summary>
  /// Zeigt das AxisAndModeWindow an
  /// </summary>
  public class ShowOperatingModeAction : BaseAction, IAction
  {
    /// <summary>
    /// ctor
    /// </summary>
    public ShowOperatingModeAction()
      : base("ShowAxisAndMode", false, false)
    { }

    public override ActionResult Execute(object parameter)
    {
      bool success = false;
      object returnValue = null;
      ActionResult result = null;

      try
      {
        OnBeginExecute(new ActionEventArgs(this));

        AxisAndModeWindow dlg = new AxisAndModeWindow();
        bool? dlgResult = dlg.ShowDialog();
        // ShowDialog returns a nullable bool, and only an explicit true counts as success, so
        // cancelling or closing the window leaves success false.
        success = (dlgResult.HasValue && dlgResult.Value == true);
      }
      catch (UserException uex)
      {
        ProgramGlobals.UserMessages.ShowInputError(uex.Message);
      }
      catch (Exception ex)
      {
        ProgramGlobals.UserMessages.ShowSystemError("ShowElterm24Emulator",
          ex, "Fehler beim anzeigen von Elterm 24 Emulator.");
      }
      finally
      {
        // This is built in finally, so a result and the end event are produced even after a caught
        // exception, with success still false.
        result = new ActionResult(this, success, returnValue);
        OnEndExecute(new ActionEndEventArgs(this, result));
      }
      return result;
    }

    public override void Abort()
    {
      // A running dialog cannot be cancelled through the action, so callers get
      // NotSupportedException.
      throw new NotSupportedException();
    }
  }
}
