/*
 * Event data carrying the progress state an event reports, fixed at construction.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4.Progress
{
    public partial class ProcessStateEventArgs : EventArgs
    {
        public ProcessStateEventArgs(IProgressState progressState)
        {
            this.ProgressState = progressState;
        }

        public IProgressState ProgressState { get; private set; }
    }
}
