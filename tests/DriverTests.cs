/*
 * Exercises ElstepDriver over a serial line pair: opening and closing, the status poll that
 * arrives without any request, writing and reading back NC rows, channels and parameters, a
 * timeout when nothing answers, and handing raw bytes to a registered receiver. The replies
 * expected here match the answering side of the line: it acknowledges writes with "A1:" and an
 * empty text, stores rows as G plus a two-digit number, answers "S" with "S", and echoes printable
 * bytes that arrive outside a '#' frame. Because the driver delivers data on its own receiver
 * thread, tests collect it in concurrent queues and poll with WaitFor. The last test checks
 * command framing and reply parsing without any port.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Elstep4.Driver;
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using PELBEZA.ProgramFrame.DN2.DeviceDriver.Exceptions;
using Xunit;

namespace Elstep4.Tests
{
    public class DriverTests
    {
        /// <summary>
        /// Collects every byte the driver hands to a registered receiver; a concurrent queue is
        /// used because the bytes arrive on the driver's receiver thread while the test reads them.
        /// </summary>
        private class Receiver : IDataReceiver
        {
            public readonly ConcurrentQueue<byte> Bytes = new ConcurrentQueue<byte>();
            public void OnDataReceivded(IEnumerable<byte> data) { foreach (byte b in data) this.Bytes.Enqueue(b); }
        }

        /// <summary>
        /// Records the id of each thread that enters ReceiverThreasTask, so that the test can count
        /// how many receiver threads are still running after a reopen.
        /// </summary>
        private class Watched : ElstepDriver
        {
            public readonly ConcurrentDictionary<int, bool> Threads = new ConcurrentDictionary<int, bool>();
            protected override void ReceiverThreasTask(IDeviceConnection Connection)
            {
                this.Threads[Thread.CurrentThread.ManagedThreadId] = true;
                base.ReceiverThreasTask(Connection);
            }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Up to 100 tries, 50 ms apart, or about five seconds; it returns false instead of
            // hanging, so the Assert.True around it fails cleanly.
            for (int i = 0; i < 100; i++)
            {
                if (condition()) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        private static ElstepDriver Connect(SerialLine line)
        {
            // Opens the driver on the host side of the line; each caller must Close it in finally
            // so that the port is released before the line is disposed.
            ElstepDriver driver = new ElstepDriver();
            driver.PortName = line.HostPort;
            driver.Open();
            return driver;
        }

        [Fact]
        public void Connect_OpensAndClosesAndRefusesWrongUse()
        {
            using (SerialLine line = new SerialLine(true))
            {
                Watched driver = new Watched();
                driver.PortName = line.HostPort;
                driver.Open();
                Assert.True(driver.IsOpen);
                // Opening twice and closing twice are refused with the driver's own exception
                // types, not ignored.
                Assert.Throws<OpenException>(() => driver.Open());
                driver.Close();
                Assert.False(driver.IsOpen);
                Assert.Throws<CloseException>(() => driver.Close());

                // opened again at once: only the new receiver thread goes on
                driver.Open();
                // Threads are recorded on each entry into ReceiverThreasTask: after 300 ms the ids
                // are cleared, and any id gathered in the next 500 ms belongs to a thread that is
                // still receiving, of which exactly one may exist.
                Thread.Sleep(300);
                driver.Threads.Clear();
                Thread.Sleep(500);
                driver.Close();
                Assert.Single(driver.Threads);
            }

            ElstepDriver missing = new ElstepDriver();
            // The GUID makes the device path certain not to exist, so Open must fail with
            // OpenException.
            missing.PortName = "/tmp/ttyFehlt" + Guid.NewGuid().ToString("N");
            Assert.Throws<OpenException>(() => missing.Open());
        }

        [Fact]
        public void StatusPoll_ComesBackThroughCommandReceived()
        {
            using (SerialLine line = new SerialLine(true))
            {
                ElstepDriver driver = Connect(line);
                ConcurrentQueue<string> received = new ConcurrentQueue<string>();
                driver.CommandReceived += (s, e) => received.Enqueue(e.ReceivedCommand.ToString());
                try
                {
                    // Nothing is sent here; the "A1:S\r" reply arrives only because the driver
                    // polls the status on its own and passes each reply to CommandReceived.
                    Assert.True(WaitFor(() => received.Contains("A1:S\r")));
                }
                finally
                {
                    driver.Close();
                }
            }
        }

        [Fact]
        public void SendAndReceive_RowsAndChannelsComeBackAsSent()
        {
            using (SerialLine line = new SerialLine(true))
            {
                ElstepDriver driver = Connect(line);
                try
                {
                    // the send job: in SendMod 1 every acknowledge reaches OnCom
                    ConcurrentQueue<string> acknowledged = new ConcurrentQueue<string>();
                    // In SendMod 1 each acknowledge goes to OnCom, so the four writes must produce
                    // four "A1:\r" entries before the reads begin.
                    driver.SendMod = 1;
                    driver.OnCom = s => acknowledged.Enqueue(s);
                    // Stored as row 0 with G01 and the values "0 1000"; read back below as "G01 0
                    // 1000", while row 2 is never written and comes back as "G99".
                    driver.Write(new Elstep4WriteCommand(1, "N0 1 0 1000"));
                    driver.Write(new Elstep4WriteCommand(1, "N1 3 250"));
                    driver.Write(new Elstep4WriteCommand(1, "K1 0 2000 0"));
                    driver.Write(new Elstep4WriteCommand(1, "VM 1500"));
                    Assert.True(WaitFor(() => acknowledged.Count(s => s == "A1:\r") == 4));
                    // OnCom is cleared and SendMod is set back to 0 before reading, so that the
                    // replies reach the read calls and not the send callback.
                    driver.OnCom = null;
                    driver.SendMod = 0;

                    // the receive job
                    Assert.Equal(new[] { "A1:G01 0 1000\r", "A1:G03 250\r", "A1:G99\r" }, driver.ReadNCProgram(0, 3, null));
                    // Channel 2 was never written and answers with just its name, "K2".
                    Assert.Equal(new[] { "A1:K1 0 2000 0\r", "A1:K2\r" }, driver.ReadChannels(0, 2, null));
                    Assert.Equal("A1:VM 1500\r", driver.WriteAndRead(new Elstep4WriteCommand(1, "VM ?")).ToString());
                    // With 3 as both its first and second argument, ReadNCProgram returns null
                    // rather than an array.
                    Assert.Null(driver.ReadNCProgram(3, 3, null));
                }
                finally
                {
                    driver.Close();
                }
            }
        }

        [Fact]
        public void ReadNCProgram_EndsWithAnErrorWhenTheDeviceIsSilent()
        {
            using (SerialLine line = new SerialLine(false))
            {
                ElstepDriver driver = Connect(line);
                // Shortens the reply wait to 100 ms, so that the silent line fails quickly.
                driver.CommandReadTimerout = 100;
                try
                {
                    // Assert.Throws requires exactly Exception, not a subclass; afterwards the
                    // driver must have put SendMod back to 0.
                    Exception error = Assert.Throws<Exception>(() => driver.ReadNCProgram(0, 2, null));
                    Assert.Contains("keine Antwort", error.Message);
                    Assert.Equal(0, driver.SendMod);
                }
                finally
                {
                    driver.Close();
                }
            }
        }

        [Fact]
        public void RegisteredReceiver_GetsTheRawBytesUntilItIsUnregistered()
        {
            using (SerialLine line = new SerialLine(true))
            {
                ElstepDriver driver = Connect(line);
                ConcurrentQueue<string> received = new ConcurrentQueue<string>();
                Receiver receiver = new Receiver();
                driver.RegisterReceiver(receiver);
                driver.CommandReceived += (s, e) => received.Enqueue(e.ReceivedCommand.ToString());
                try
                {
                    // ESC is not printable and gets no echo, but '7' and '8' are echoed, and the
                    // "V" frame is answered with ESC "E" and a ready text, so the receiver should
                    // see "78", ESC, "E" and then the rest.
                    driver.Write(new Elstep4StreamWriteCommand(0x1B, (byte)'7', (byte)'8'));
                    driver.Write(new Elstep4WriteCommand(1, "V"));
                    Assert.True(WaitFor(() => Encoding.ASCII.GetString(receiver.Bytes.ToArray()).EndsWith("bereit\r")));
                    Assert.StartsWith("78\x1b" + "E", Encoding.ASCII.GetString(receiver.Bytes.ToArray()));
                    // While a receiver is registered, even the status poll replies bypass
                    // CommandReceived.
                    Assert.Empty(received);

                    // Once the receiver is unregistered, the poll replies must reach
                    // CommandReceived again.
                    driver.UnregisterCurrentReceiver();
                    Assert.True(WaitFor(() => received.Contains("A1:S\r")));
                }
                finally
                {
                    driver.Close();
                }
            }
        }

        [Fact]
        public void Framing_AddressesAxesAndEndsRepliesAtCarriageReturn()
        {
            // Axes 1 to 16 are written into the frame; 0 and 17 are both sent as "*".
            Assert.Equal("#16:S\r", Elstep4WriteCommand.Parse(16, "S"));
            Assert.Equal("#*:S\r", Elstep4WriteCommand.Parse(0, "S"));
            Assert.Equal("#*:S\r", Elstep4WriteCommand.Parse(17, "S"));

            int used;
            // The leading "\n" is skipped, and the reply runs through its CR and the line feeds
            // after it: 1 + 10 bytes gives used = 11, and the incomplete "A2:" is left for a later
            // read.
            byte[] data = Encoding.ASCII.GetBytes("\nA2:K1 5\r\n\nA2:");
            Elstep4ReadCommand reply = new Elstep4ReadCommand(data, 0, data.Length, out used);
            Assert.Equal("A2:K1 5\r\n\n", reply.ToString());
            Assert.Equal(11, used);
            Assert.Equal(2, reply.AxisNumber);

            data = Encoding.ASCII.GetBytes("A2:K1 5");
            // With no CR, the reply is incomplete and no bytes are consumed.
            new Elstep4ReadCommand(data, 0, data.Length, out used);
            Assert.Equal(0, used);

            // a leftover CR before the reply, and a reply behind the offset
            data = Encoding.ASCII.GetBytes("\rA1:S\r");
            Assert.Equal("A1:S\r", new Elstep4ReadCommand(data, 0, data.Length, out used).ToString());
            Assert.Equal(6, used);
            data = Encoding.ASCII.GetBytes("A1:\rA2:S\r");
            // The reply starts at offset 4, and used counts 5 bytes from that offset, not up to
            // the absolute end.
            Assert.Equal("A2:S\r", new Elstep4ReadCommand(data, 4, data.Length, out used).ToString());
            Assert.Equal(5, used);

            // raw bytes for a registered receiver: from the offset, at most MaxCount
            data = Encoding.ASCII.GetBytes("78\x1b" + "E");
            // Offset 2 with at most 1 byte takes only the ESC.
            Assert.Equal(new byte[] { 0x1B }, new ReadEmulator24DataCommand(data, 2, 1, out used).RecevedData);
            Assert.Equal(1, used);
        }
    }
}
