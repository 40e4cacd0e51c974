namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    /// <param name="sender">Das aufrufende Objekt.</param>
    /// <param name="e">Ein Objekt das die Daten enthält.</param>
    public delegate void CommandSendEventHandler(object sender, CommandSendEventArgs e);
}
