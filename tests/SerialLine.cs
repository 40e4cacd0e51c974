/*
 * Starts socat to link two raw pseudo-terminals at unique /tmp paths, waits for both, and
 * optionally opens the device end at 9600 baud 8N1 with DeviceStandIn serving it on a background
 * thread. Dispose closes that port, then stops socat.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Elstep4Device;

namespace Elstep4.Tests
{
    /// <summary>
    /// Two linked pseudo-terminals from socat; the device stand-in answers on the device end.
    /// </summary>
    public sealed class SerialLine : IDisposable
    {
        private readonly Process pSocat;
        private SerialPort pDevicePort;

        public SerialLine(bool withDevice)
        {
            // Eight hex GUID characters keep the paths distinct between instances.
            string name = Guid.NewGuid().ToString("N").Substring(0, 8);
            this.HostPort = "/tmp/ttyHost" + name;
            this.DevicePort = "/tmp/ttyDevice" + name;
            this.pSocat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", this.HostPort, this.DevicePort)) { UseShellExecute = false });
            // Polls at most 100 times at 50 ms, about 5 seconds, and continues silently if the
            // links never appear.
            for (int i = 0; i < 100 && !(File.Exists(this.HostPort) && File.Exists(this.DevicePort)); i++)
            {
                Thread.Sleep(50);
            }
            if (withDevice)
            {
                this.pDevicePort = new SerialPort(this.DevicePort, 9600, Parity.None, 8, StopBits.One);
                this.pDevicePort.Open();
                // A local copy is what the thread lambda captures.
                SerialPort port = this.pDevicePort;
                new Thread(() => new DeviceStandIn().Run(port)) { IsBackground = true }.Start();
            }
        }

        public string HostPort { get; private set; }
        public string DevicePort { get; private set; }

        public void Dispose()
        {
            if (this.pDevicePort != null) this.pDevicePort.Close();
            if (!this.pSocat.HasExited) this.pSocat.Kill();
            // Waits until socat has ended before returning.
            this.pSocat.WaitForExit();
        }
    }
}
