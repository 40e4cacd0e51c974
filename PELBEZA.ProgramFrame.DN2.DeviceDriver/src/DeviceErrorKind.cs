/*
 * Categories of receiver failures: connection read, data processing, anything else.
 */
namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    public enum DeviceErrorKind
    {
        Unknown,
        ErrorReadData,
        ProcessData
    }
}
