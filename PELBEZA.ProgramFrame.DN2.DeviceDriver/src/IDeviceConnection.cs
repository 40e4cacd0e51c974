/*
 * Transport contract used by Divice: open and close, poll the readable byte count, and read or
 * write byte ranges.
 */
namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    public interface IDeviceConnection
    {
        bool IsOpen
        { get; }
        void Open();
        void Close();

        int GetByteToReadCount();

        void Write(byte[] Buffer, int Offset, int Count);
        void Write(string Text);
        int Read(byte[] Buffer, int Offset, int Count);

    }
}
