// Stand-in for the stepper-axis controller: answers on the serial port given as the argument.
using System;
using System.IO.Ports;

namespace Elstep4Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Aufruf: Elstep4Device <Schnittstelle>");
                return 2;
            }
            using (SerialPort port = new SerialPort(args[0], 9600, Parity.None, 8, StopBits.One))
            {
                port.Open();
                Console.WriteLine("Gerät antwortet auf " + args[0]);
                new DeviceStandIn().Run(port);
            }
            return 0;
        }
    }
}
