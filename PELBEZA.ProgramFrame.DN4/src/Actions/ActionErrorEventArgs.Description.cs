using System;
using PELBEZA.ProgramFrame.DN4.UserMessages;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    /// <summary>
    /// Event data for the Error event of IAction.
    /// </summary>
    public partial class ActionErrorEventArgs : System.EventArgs
    {
    }
}
