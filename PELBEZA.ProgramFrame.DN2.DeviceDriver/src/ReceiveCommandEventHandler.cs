/*
 * Handler signature for CommandReceived, raised once per parsed command.
 */
namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    public delegate void ReceiveCommandEventHandler(object sender, ReceiveCommandEventArgs e);
}
