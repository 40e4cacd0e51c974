/*
 * Event data that carries an action together with the ActionResult it produced; both values are
 * fixed when the object is constructed.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    public partial class ActionEndEventArgs : EventArgs
    {
        public ActionEndEventArgs(IAction Source, ActionResult Result)
        {
            this.Source = Source;
            this.Result = Result;
        }

        public IAction Source { get; private set; }
        public ActionResult Result { get; private set; }
    }
}
