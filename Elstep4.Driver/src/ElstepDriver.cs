/*
 * Drives the ELSTEP 4 controller over a serial port at a fixed 9600 baud, 8 data bits, no parity
 * and one stop bit, on top of SerialDevice. Outgoing commands are framed by Elstep4WriteCommand or
 * sent as raw key bytes by Elstep4StreamWriteCommand. Incoming bytes are cut into CR-terminated
 * Elstep4ReadCommand replies, or passed on unframed while an IDataReceiver is registered. SendMod,
 * the receiver stack and SelectedAxis are shared between caller threads and the receiver task and
 * are set under SyncRoot. When idle, the receiver task sends a status query periodically;
 * ReadNCProgram and ReadChannels set SendMod to 1 to suspend it while they query rows one by one.
 */
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using PELBEZA.ProgramFrame.DN2.DeviceDriver.SerialPort;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Progress;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.IO;

namespace Elstep4.Driver
{
    /// <summary>
    /// Steuergerät 4, kommuniziert über Seriell mit der UK
    /// </summary>
    public class ElstepDriver 
        : SerialDevice
    {
        #region Konstruktoren

        public ElstepDriver()
        {
            // Base-class timing settings: the receiver task's cycle wait and the time WriteAndRead
            // waits for a reply.
            ReceiverThreadCycleWaitTime = 100;
            CommandReadTimerout = 2000;
            #region Kommunikationsparameter werden fest vorgegeben

            // The line settings are fixed here; PortName is the only connection setting this class
            // exposes.
            Connection.BaudRate = 9600;
            Connection.DataBits = 8;
            Connection.Parity = Parity.None;
            Connection.StopBits = StopBits.One;

            #endregion

        }
        #endregion

        #region Daten

        /// <summary>
        /// Name des Ports
        /// </summary>
        public string PortName 
        {
            // Forwards straight to Connection, without the SyncRoot lock the other setters take.
            get { return Connection.PortName; }
            set { Connection.PortName = value; }
        }

        /// <summary>
        /// aktuelle Achse
        /// </summary>
        public int SelectedAxis 
        {
            // Used as the axis of every framed command built in this class, including the status
            // poll. Values outside 1 to 16 make Elstep4WriteCommand send "*" instead of a number.
            get { return pSelectedAxis; }
            set 
            {
                lock (SyncRoot)
                {
                    pSelectedAxis = value;
                }
            }
        }

        /// <summary>
        /// Kontrollmode
        /// </summary>
        public ElstepControlMode ControlMode
        {
            get { return pControlMode; }
            set
            {
                lock(SyncRoot)
                {
                    pControlMode = value;
                }

                // Only when the port is open is the mode sent right away, on the caller's thread,
                // which then blocks for about 8.7 seconds of pauses. Set while closed, it is only
                // stored, and opening the port does not send it.
                if (IsOpen) ChangeControlMode();
            }
        }

        /// <summary>
        /// Modus
        /// 0 = normal
        /// 1 = einlesen
        /// </summary>
        public int SendMod
        {
            // Value 1 routes replies to OnCom and the base handler and suspends the status poll in
            // ReceiverThreasTask; any other value takes the normal path.
            get { return pSendMod; }
            set
            {
                lock (SyncRoot)
                {
                    pSendMod = value;
                }
            }
        }

        /// <summary>
        /// Einlesezeile 
        /// </summary>
        public int SendZeile
        {
            get { return pSendZeile; }
            set
            {
                lock (SyncRoot)
                {
                    pSendZeile = value;
                }
            }
        }

        public int SendZeile1
        {
            get { return pSendZeile1; }
            set
            {
                lock (SyncRoot)
                {
                    pSendZeile1 = value;
                }
            }
        }

        public int SendZeile2
        {
            get { return pSendZeile2; }
            set
            {
                lock (SyncRoot)
                {
                    pSendZeile2 = value;
                }
            }
        }

        public int SendZeile3
        {
            get { return pSendZeile3; }
            set
            {
                lock (SyncRoot)
                {
                    pSendZeile3 = value;
                }
            }
        }

        /// <summary>
        /// Called with the reply's string form only while SendMod is 1; assignment replaces any
        /// earlier handler.
        /// </summary>
        public EL4ComEventHandler OnCom
        {
            get { return pOnCom; }
            set
            {
                lock (SyncRoot)
                {
                    pOnCom = value;
                }
            }
        }

        /// <summary>
        /// aktueller Empfangs-Listener
        /// </summary>
        protected IDataReceiver CurrentDataReceiver
        {
            // The most recently registered receiver, or null when the stack is empty. A pushed
            // null on top also reads as "no receiver".
            get 
            {
                lock (SyncRoot)
                {
                    if (pRegistredReceivers.Count <= 0) return null;
                    return pRegistredReceivers.Peek();
                }
            }
        }

        #endregion Daten

        #region Methoden

        /// <summary>
        /// Registrierungsempänger anmelden
        /// </summary>
        /// <param name="receiver"></param>
        public void RegisterReceiver(IDataReceiver receiver)
        {
            // While a receiver is current, framing is bypassed: IsCommandDataValid accepts any
            // data, replies are parsed by ReadEmulator24DataCommand, and outside SendMod 1 the raw
            // bytes go to this receiver instead of the base handler.
            lock (SyncRoot)
            {
                pRegistredReceivers.Push(receiver);
            }

        }

        /// <summary>
        /// Registrierung des aktuellen Empfängers aufheben
        /// </summary>
        public void UnregisterCurrentReceiver()
        {
            // Removes only the top receiver, so the previously registered one becomes current
            // again; does nothing on an empty stack.
            lock (SyncRoot)
            {
                if (pRegistredReceivers.Count > 0)
                {
                    pRegistredReceivers.Pop();
                }
            }

        }

        /// <summary>
        /// Ist die Befehlskette geschlossen?
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override bool IsCommandDataValid(IEnumerable<byte> data)
        {
            int count = 0;

            // With a receiver current, any buffered data counts as complete, so raw bytes are
            // never held back waiting for a CR.
            if (CurrentDataReceiver != null) return true;

            //Suche Maximale Tiefe
            foreach (byte b in data)
            {
                // The CR must lie within the first 30 bytes: "1:OK\r" has it at index 4 and is
                // accepted. When 30 bytes arrive without one, the check returns false at the 31st
                // byte. Empty data also returns false.
                if (count >= Command_Maximum_Length) return false;
                if (b == Command_ETX) return true;
                count++;
            }

            return false;
        }

        /// <summary>
        /// erstelle neuen Lese-Befehl
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected override ReadDeviceCommand CreateNewReadCommand(IEnumerable<byte> data, out int UsedCount,  WriteDiviceCommand cmd)
        {

            UsedCount = 0;

            // Both parsers start at offset 0 and may use the whole buffer length. The choice
            // mirrors the receiver check in IsCommandDataValid.
            if (CurrentDataReceiver != null)
            {
                return new ReadEmulator24DataCommand(data,0,GetLength(data),out UsedCount);
            }
            else
            {
                return new Elstep4ReadCommand(data, 0, GetLength(data), out UsedCount);
            }
        }

        /// <summary>
        /// Wird nach einem erfolgreichen Lesen aufgerufen,
        /// ließt man hier die Daten raus
        /// </summary>
        /// <param name="cmd"></param>
        protected override void OnCommandReceived(ReadDeviceCommand cmd)
        {
            // In read mode, OnCom sees the reply first and the base handler still runs. A
            // registered receiver is ignored here.
            if (SendMod == 1)
            {
                if (OnCom != null)
                {
                    OnCom(cmd.ToString());
                    base.OnCommandReceived(cmd);
                }
                else
                {
                    base.OnCommandReceived(cmd);
                }
            }
            else
            {
                // Taken once into a local so a receiver unregistered on another thread between the
                // check and the call is still the one notified. The base handler is skipped when a
                // receiver takes the data.
                IDataReceiver receiver = CurrentDataReceiver;
                if (receiver != null)
                {
                    receiver.OnDataReceivded(cmd.RecevedData);
                }
                else
                {
                    base.OnCommandReceived(cmd);
                }
            }
        }

        /// <summary>
        /// Modus an STG 4 senden
        /// </summary>
        public void ChangeControlMode()
        {
            // Pauses are 2 × 100 or 5 × 100 ms between single key writes. Each sequence totals 87
            // × 100 ms.
            int baseDelay = 100;

            // ElstepControlMode.None matches no case, so nothing is sent and the receive buffer is
            // kept.
            switch(ControlMode)
            {
                case ElstepControlMode.NCProgram:
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x9B})); //ESC oder 1B
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //SPACE
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //F3
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x0D, 0x1B})); //ENTER Dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[] { 0x1B })); //ESC
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //B
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x35})); //T
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //B
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x32})); //R
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x39})); //N
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    // This write is the only step where the NCProgram and Channels sequences
                    // differ: 0x31 here, 0x30 in the Channels branch.
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //L
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x46})); //F
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //H
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //L
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x0D, 0x1B})); //Enter dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x0D, 0x1B})); //Enter dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x9B})); //ESC oder 1B  
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //SPACE
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //F3
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[] { 0x0D, 0x1B })); //ENTER Dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[] { 0x0D, 0x1B })); //ENTER Dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);

                    // Drops bytes that arrived during the key sequence so they are not parsed as
                    // replies afterwards.
                    DiscardreceiveBuffer();
                    break;

                case ElstepControlMode.Channels:
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x9B})); //ESC oder 1B
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //SPACE
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //F3
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x0D, 0x1B})); //ENTER Dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x1B})); //ESC 
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //B
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x35})); //T
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //B
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x32})); //R
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x39})); //N
                    System.Threading.Thread.Sleep(2 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //L
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x46})); //F
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //H
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //L
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x0D, 0x1B})); //Enter dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x0D, 0x1B})); //Enter dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x9B})); //ESC oder 1B  
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x30})); //SPACE
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[]{0x31})); //F3
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[] { 0x0D, 0x1B })); //ENTER Dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);
                    Write(new Elstep4StreamWriteCommand(new byte[] { 0x0D, 0x1B })); //ENTER Dann ESC
                    System.Threading.Thread.Sleep(5 * baseDelay);

                    DiscardreceiveBuffer();

                    break;
            }
        }

        /// <summary>
        /// Reads rows FirstRow up to but not including LastRow, one string per row. FirstRow 5 and
        /// LastRow 8 send "N5 ?", "N6 ?" and "N7 ?" and return 3 entries. LastRow &lt;= FirstRow
        /// returns null without touching the port.
        /// </summary>
        public string[] ReadNCProgram(int FirstRow, int LastRow, IProgressState status)
        {
            int currentrow = FirstRow;
            int scrollpos = 0;
            // Attempts left for the current row. A success resets it to 3. After the third failure
            // in a row, the next pass throws outside the inner try and leaves through the finally
            // block.
            int retry = 3;
            
            if ((LastRow - FirstRow) <= 0) return null;
            string[] data = new string[LastRow - FirstRow];

            if (status != null)
            {
                status.ActualProgressStep.SetMaximum(Convert.ToSingle(data.Length));
                status.ActualProgressStep.Reset();
            }

            try
            {
                // Set before the first write so the receiver task stops sending status queries
                // that would mix with the row replies.
                SendMod = 1;
                Write(new Elstep4StreamWriteCommand(new byte[] { 0x1B, 0x1B }));
                while (scrollpos < data.Length)
                {

                    // With axis 1 and row 5 this goes out as "#1:N5 ?\r".
                    String cmd = "N" + currentrow + " ?";
                    if (retry <= 0)
                    { 
                        throw new Exception("Fehler beim laden der Daten.\r\nEs wurde keine Antwort empfangen."); 
                    }

                    try
                    {
                        Elstep4WriteCommand WCmd = new Elstep4WriteCommand(SelectedAxis, cmd);
                        System.Threading.Thread.Sleep(50);
                        ReadDeviceCommand RCmd = WriteAndRead(WCmd);
                        if (RCmd == null) 
                        {
                            throw new Exception("Keine Antwort empfangen.");
                        }
                        // Called directly so that, with SendMod 1, OnCom receives each row reply.
                        OnCommandReceived(RCmd);

                        // The whole string form of the reply is stored; it is not split into axis
                        // and data here.
                        data[scrollpos] = RCmd.ToString();
                        
                        retry = 3;
                        scrollpos++;
                        currentrow++;
                        if (status != null)
                        {
                            status.ActualProgressStep.NextStep();
                        }

                    }
                    catch (System.Exception)
                    {
                        retry--;
                        // Any exception in the attempt, including a null reply, costs one retry
                        // and a 400 ms pause before the same row is asked again.
                        Thread.Sleep(400);
                    }
                }
            }  
            finally
            {
                // Runs after success and after the retry exception. It sends four 0x1B bytes,
                // returns SendMod to 0 so status polling resumes, and closes the progress step.
                Write(new Elstep4StreamWriteCommand(new byte[] {0x1B,0x1B,0x1B,0x1B }));
                SendMod = 0;
                if (status != null)
                {
                    status.ActualProgressStep.DoFinish();
                }
            }
            return data;
        }

        /// <summary>
        /// Same flow, retry rule and cleanup as ReadNCProgram, but with "K" queries.
        /// </summary>
        public string[] ReadChannels(int FirstRow, int LastRow, IProgressState status)
        {
            int currentrow = FirstRow;
            int scrollpos = 0;
            int retry = 3;

            if ((LastRow - FirstRow) <= 0) return null;
            string[] data = new string[LastRow - FirstRow];

            if (status != null)
            {
                status.ActualProgressStep.SetMaximum(Convert.ToSingle(data.Length));
                status.ActualProgressStep.Reset();
            }

            try
            {
                SendMod = 1;
                Write(new Elstep4StreamWriteCommand(new byte[] { 0x1B, 0x1B }));
                while (scrollpos < data.Length)
                {

                    // The number sent is one above the row index: FirstRow 0 and LastRow 2 send
                    // "K1 ?" and "K2 ?".
                    String cmd = "K" + (currentrow + 1) + " ?";
                    if (retry <= 0)
                    {
                        throw new Exception("Fehler beim laden der Daten.\r\nEs wurde keine Antwort empfangen.");
                    }

                    try
                    {
                        Elstep4WriteCommand WCmd = new Elstep4WriteCommand(SelectedAxis, cmd);
                        System.Threading.Thread.Sleep(50);
                        ReadDeviceCommand RCmd = WriteAndRead(WCmd);
                        if (RCmd == null)
                        {
                            throw new Exception("Keine Antwort empfangen.");
                        }
                        OnCommandReceived(RCmd);

                        data[scrollpos] = RCmd.ToString();

                        retry = 3;
                        scrollpos++;
                        currentrow++;
                        if (status != null)
                        {
                            status.ActualProgressStep.NextStep();
                        }

                    }
                    catch (System.Exception)
                    {
                        retry--;
                        Thread.Sleep(400);
                    }
                }
            }
            finally
            {
                Write(new Elstep4StreamWriteCommand(new byte[] { 0x1B, 0x1B, 0x1B, 0x1B }));
                SendMod = 0;
                if (status != null)
                {
                    status.ActualProgressStep.DoFinish();
                }
            }
            return data;
        }

        /// <summary>
        /// Wird aufgerufen, sobald der COM-Port geöffnet wurde
        /// </summary>
        protected override void OnAfterOpen()
        {
            // Only the base behavior runs; the stored ControlMode is not sent when the port opens.
            base.OnAfterOpen();

        }

        /// <summary>
        /// beim lesen und schreiben
        /// </summary>
        /// <param name="Connection"></param>
        protected override void ReceiverThreasTask(IDeviceConnection Connection)
        {
            // Polls only while no receiver is current and SendMod is not 1. In that state the
            // counter counts 0 to 5, and on the call that finds 5 it resets and writes "S", so a
            // status query goes out every sixth cycle. The query, e.g. "#1:S\r", is written
            // without waiting, and its reply arrives through OnCommandReceived. While polling is
            // suspended the counter keeps its value.
            if (CurrentDataReceiver == null && SendMod != 1)
            {
                if (StatusCounter == 5)
                {
                    StatusCounter = 0;
                    //Lese die Statusmeldung von STG4
                    Elstep4WriteCommand WCmd = new Elstep4WriteCommand(SelectedAxis, "S");
                    Write(WCmd);
                }
                else
                {
                    StatusCounter++;
                }
            }
        }

        #region utils

        /// <summary>
        /// Liefert die Anzahl in der Collection zurück
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static int GetLength(IEnumerable<byte> data)
        {
            //schnelle einfache variante
            if (data is byte[]) return ((byte[])data).Length;
            // Any other sequence is enumerated an extra time just to count it.
            if (data is ICollection<byte>) return ((ICollection<byte>)data).Count;

            //langsame, aber universelle variante
            int count = 0;
            foreach (byte b in data) count++;
            return count;
        }
        #endregion

        #endregion

        #region private Felder

        /// <summary>
        /// Limits the search for the end of a reply in IsCommandDataValid.
        /// </summary>
        public const int Command_Maximum_Length = 30;
        /// <summary>
        /// CR ends replies in IsCommandDataValid and Elstep4ReadCommand.Parse, and is also the byte
        /// Elstep4WriteCommand appends.
        /// </summary>
        public const byte Command_ETX = 0x0D;

        /// <summary>
        /// Read and written only by ReceiverThreasTask, without locking.
        /// </summary>
        private int StatusCounter = 0;

        /// <summary>
        /// Volatile so the receiver task sees changes made by other threads; the setters also take
        /// SyncRoot.
        /// </summary>
        private volatile int pSendMod = 0;
        private volatile int pSendZeile = 0;
        private volatile int pSendZeile1 = 0;
        private volatile int pSendZeile2 = 0;
        private volatile int pSendZeile3 = 0;

        private EL4ComEventHandler pOnCom = null;
        /// <summary>
        /// Last in, first out: only the top entry receives data.
        /// </summary>
        private Stack<IDataReceiver> pRegistredReceivers = new Stack<IDataReceiver>();

        /// <summary>
        /// Default axis used until SelectedAxis is set.
        /// </summary>
        private volatile int pSelectedAxis = 1;
        /// <summary>
        /// Channels is only stored by default; it reaches the device when ChangeControlMode runs.
        /// </summary>
        private ElstepControlMode pControlMode = ElstepControlMode.Channels;

        #endregion
    }

    /// <summary>
    /// En von Befehlsfolgen, die als Stream an das Gerät übertragen werden sollen
    /// </summary>
    public class Elstep4StreamWriteCommand
        : WriteDiviceCommand
    {
        /// <summary>
        /// Sends the bytes as given, without an axis prefix or closing CR; params allows single
        /// bytes such as new Elstep4StreamWriteCommand(0x1B).
        /// </summary>
        public Elstep4StreamWriteCommand(params byte[] CommandData)
            : base(CommandData)
        {
            ;
        }
    }

    /// <summary>
    /// Signature of OnCom; receives the reply's string form.
    /// </summary>
    public delegate void EL4ComEventHandler(string s);

    /// <summary>
    /// Mode sent by ChangeControlMode; None makes it send nothing.
    /// </summary>
    public enum ElstepControlMode
    {
        /// <summary>
        /// NC-Programm
        /// </summary>
        NCProgram,

        /// <summary>
        /// Kanäle
        /// </summary>
        Channels,

        /// <summary>
        /// noch keine Auswahl
        /// </summary>
        None,
    }

    /// <summary>
    /// Interface, um eine direkte Antwort im Empfang des Devices als Benachrichtigung zu erhalten
    /// </summary>
    public interface IDataReceiver
    {
        /// <summary>
        /// Wird Aufgerufen, sobald ein Antwort des Gerätes eingetroffen ist
        /// </summary>
        void OnDataReceivded(IEnumerable<byte> data); 
    }
}
