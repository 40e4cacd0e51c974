/*
 * Event data that names only the action an event concerns, set once at construction.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(IAction Source)
        {
            this.Source = Source;
        }

        public IAction Source { get; private set; }
    }
}
