using System;

namespace PELBEZA.ProgramFrame.DN4.Progress
{
    /// <summary>
    ///  EventArgs für die Worker Process Komponente
    /// </summary>
    public partial class ProcessStateEventArgs : EventArgs
    {
    }
}
