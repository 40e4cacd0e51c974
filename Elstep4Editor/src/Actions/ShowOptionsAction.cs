/*
 * Opens the program options dialog on the shared ProgramGlobals.UserOptions object and reports
 * whether the user confirmed it. The result's value is always null, so only its success flag
 * carries the answer. Errors are shown to the user rather than thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

using Elstep_4_Editor.Dialogs;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Default.Actions;

namespace Elstep_4_Editor.Actions
{
    public class ShowOptionsAction :  BaseAction
    {

        #region " Konstruktor "

        /// <summary>
        /// 
        /// </summary>
        public ShowOptionsAction()
            : base("ShowOptions", false, false)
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
            ProgramOptionsDialog optioneBox = null;
            bool? rVal = null;

            try
            {
                this.OnBeginExecute(new ActionEventArgs(this));

                optioneBox = new ProgramOptionsDialog();
                // Passes the global options object itself, with no copy made here, so any change
                // the dialog makes to it reaches the rest of the program.
                optioneBox.OptionData = ProgramGlobals.UserOptions;

                rVal = optioneBox.ShowDialog();

                // ShowDialog returns null or false when the window closes without confirming, and
                // both leave Success false.
                if (rVal.HasValue && rVal.Value)
                {
                    Success = true;
                }
            }
            catch (UserException ex)
            {//用户报错
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {//系统报错
                ProgramGlobals.UserMessages.ShowSystemError("ShowOptionsAction", ex, "Fehler beim anzeigen der Einstellungen aufgetreten.");
            }
            finally
            {
                // Built in finally, so OnEndExecute fires with a result even when the dialog
                // throws.
                ar = new ActionResult(this, Success, erg);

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
