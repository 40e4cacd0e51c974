/*
 * Event data for a failed action: the action, a message text and the exception, all set once in
 * the constructor and read-only to outside code afterwards.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    public partial class ActionErrorEventArgs : EventArgs
    {
        public ActionErrorEventArgs(IAction Source, string Message, Exception Exception)
        {
            this.Source = Source;
            this.Message = Message;
            this.Exception = Exception;
        }

        public IAction Source { get; private set; }
        public Exception Exception { get; private set; }
        public String Message { get; private set; }
    }
}
