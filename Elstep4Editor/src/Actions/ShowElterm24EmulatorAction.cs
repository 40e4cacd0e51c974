    /*
     * Opens the emulator window as a modal dialog and reports the outcome through the base
     * action's begin and end events. Execute raises the begin event and blocks in ShowDialog until
     * the window closes. An input problem (UserException) is shown as an input error, and any
     * other exception as a system error. The end event fires in every case, with an ActionResult
     * whose value is always null.
     */
    using PELBEZA.ProgramFrame.DN4;
    using System;
    using PELBEZA.ProgramFrame.DN4.Default.Actions;
    using PELBEZA.ProgramFrame.DN4.Actions;

    namespace Elstep_4_Editor.Actions
    {
        public class ShowElterm24EmulatorAction : BaseAction
        {
            public ShowElterm24EmulatorAction()
                : base("ShowElterm24Emulator", false, false)
            {
            }

            public override ActionResult Execute(object parameter)
            {
                bool result = false;
                object resultValue = null;
                string resultMessage = string.Empty;
                ActionResult actionResult = null;
                Dialogs.Elterm24EmulatorWindow box = null;

                try
                {
                    OnBeginExecute(new ActionEventArgs(this));

                    box = new Dialogs.Elterm24EmulatorWindow();
                    // ShowDialog returns only after the user closes the window, so result turns
                    // true only when showing and closing finished without an exception.
                    box.ShowDialog();

                    result = true;
                }
                catch (UserException ex)
                {
                    ProgramGlobals.UserMessages.ShowInputError(ex.Message);
                }
                catch (Exception e)
                {
                    ProgramGlobals.UserMessages.ShowSystemError("ShowElterm24Emulator", e, "Fehler beim anzeigen von Elterm 24 Emulator.");
                }
                finally
                {
                    // Building the result in finally gives end-event listeners a result even when
                    // the dialog failed; result is then still false.
                    actionResult = new ActionResult(this, result, resultValue);
                    OnEndExecute(new ActionEndEventArgs(this, actionResult));
                }

                return actionResult;
            }

            public override void Abort()
            {
                // Abort always throws, so callers cannot cancel this action while the modal window
                // is open.
                throw new NotSupportedException();
            }
        }
    }
