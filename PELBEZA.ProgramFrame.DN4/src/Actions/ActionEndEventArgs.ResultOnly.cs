/*
 * Declares a constructor for action-end event arguments that takes an action result.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    public partial class ActionEndEventArgs : System.EventArgs
    {

        public ActionEndEventArgs(ActionResult res)
        {
        }

    }
}
