/*
 * Abstract device driver that talks to the device through an IDeviceConnection, which the subclass
 * creates when the object is constructed. Open starts a background receiver thread that polls the
 * connection for bytes and appends them to a shared byte queue. In default receive mode that
 * thread also asks the subclass to validate and parse commands from the queue and raises
 * CommandReceived. Read and WriteAndRead switch to read-and-write mode, so the thread only buffers
 * bytes while the caller polls the queue itself until a command is parsed or the timeout ends.
 * Write and the thread's reads both lock SyncConnection, and Close clears DoRun and
 * Thread_Receiver, which ends the thread's loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PELBEZA.ProgramFrame.DN2.DeviceDriver.Exceptions;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    public abstract class Divice
    {
        /// <summary>
        /// In this mode the receiver thread parses buffered bytes itself and raises
        /// CommandReceived.
        /// </summary>
        public const int ReceiveMode_Default = 0;

        /// <summary>
        /// In this mode the receiver thread only buffers bytes, and the caller of Read does the
        /// parsing.
        /// </summary>
        public const int ReceiveMode_ReadAndWrite = 1;

        /// <summary>
        /// Volatile so the receiver thread sees each change without taking a lock; writes still go
        /// through SyncRoot in the property setter.
        /// </summary>
        private volatile int pReceiveMode = ReceiveMode_Default;

        #region Events

        /// <summary>
        /// Private backing delegates behind the public events; the On... methods below invoke them.
        /// </summary>
        private event EventHandler evOpened;
        private event EventHandler evClosed;
        private event EventHandler evConnectionBroken;
        private event ReceiveCommandEventHandler evCommandReceived;
        private event CommandSendEventHandler evCommandSended;
        private event DeviceErrorEventHandler evError;

        /// <summary>
        /// Opened
        /// </summary>
        public event EventHandler Opened
        {
            add
            {
                evOpened += value;
            }
            remove
            {
                evOpened -= value;
            }
        }
        /// <summary>
        /// Closed
        /// </summary>
        public event EventHandler Closed
        {
            add
            {
                evClosed += value;
            }
            remove
            {
                evClosed -= value;
            }
        }
        /// <summary>
        /// ConnectionBroken
        /// </summary>
        public event EventHandler ConnectionBroken
        {
            add
            {
                evConnectionBroken += value;
            }
            remove
            {
                evConnectionBroken -= value;
            }
        }
        /// <summary>
        /// CommandReceived
        /// </summary>
        public event ReceiveCommandEventHandler CommandReceived
        {
            add
            {
                evCommandReceived += value;
            }
            remove
            {
                evCommandReceived -= value;
            }
        }
        /// <summary>
        /// CommandSended
        /// </summary>
        public event CommandSendEventHandler CommandSended
        {
            add
            {
                evCommandSended += value;
            }
            remove
            {
                evCommandSended -= value;
            }
        }
        /// <summary>
        /// Error
        /// </summary>
        public event DeviceErrorEventHandler Error
        {
            add
            {
                evError += value;
            }
            remove
            {
                evError -= value;
            }
        }
        #endregion


        /// <summary>
        /// Assigned by DoCreateConntecten during construction; it stays null if an override of that
        /// method does not set it.
        /// </summary>
        protected IDeviceConnection Connection
        { get; private set; }

        /// <summary>
        /// Reports false when no connection was created rather than throwing.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (Connection == null)
                    return false;

                return Connection.IsOpen;
            }
        }

        /// <summary>
        /// The receiver thread reads this once per cycle to decide whether it should parse data
        /// itself.
        /// </summary>
        protected int ReceiveMode
        {
            get
            { return pReceiveMode; }
            set
            {
                lock (SyncRoot)
                {
                    pReceiveMode = value;
                }
            }
        }

        /// <summary>
        /// Milliseconds WriteAndRead sleeps after writing and before it starts polling for the
        /// answer.
        /// </summary>
        private volatile int pWaitTimeBeetweenWriteAndRead = 5;
        protected int WaitTimeBeetweenWriteAndRead
        {
            get
            { return pWaitTimeBeetweenWriteAndRead; }
            set
            {
                lock (SyncRoot)
                {
                    pWaitTimeBeetweenWriteAndRead = value;
                }
            }
        }

        /// <summary>
        /// Total milliseconds Read keeps polling before it throws ReadCommandException.
        /// </summary>
        private volatile int pCommandReadTimerout = 50;
        public int CommandReadTimerout
        {
            get
            { return pCommandReadTimerout; }
            set
            {
                lock (SyncRoot)
                {
                    pCommandReadTimerout = value;
                }
            }
        }

        /// <summary>
        /// Milliseconds Read sleeps between polls of the receive buffer.
        /// </summary>
        private volatile int pCycleWaitTime = 1;
        protected int CycleWaitTime
        {
            get
            { return pCycleWaitTime; }
            set
            {
                lock (SyncRoot)
                {
                    pCycleWaitTime = value;
                }
            }
        }

        /// <summary>
        /// Milliseconds the receiver thread sleeps per cycle. The thread copies this value once at
        /// its start, so a change takes effect only for the next thread, after the next Open.
        /// </summary>
        private volatile int pReceiverThreadCycleWaitTime = 5;
        protected int ReceiverThreadCycleWaitTime
        {
            get
            { return pReceiverThreadCycleWaitTime; }
            set
            {
                lock (SyncRoot)
                {
                    pReceiverThreadCycleWaitTime = value;
                }
            }
        }

        /// <summary>
        /// Guards only the property setters of this class.
        /// </summary>
        private readonly object pSyncRoot = new object();
        protected object SyncRoot
        {
            get { return pSyncRoot; }
        }

        /// <summary>
        /// Held around Connection.Write and Connection.Read so a write and the receiver thread's
        /// read never run at the same time.
        /// </summary>
        private readonly object pSyncConnection = new object();
        protected object SyncConnection
        {
            get { return pSyncConnection; }
        }

        /// <summary>
        /// Filled by the receiver thread. It is drained either by that thread in default mode or by
        /// Read, which dequeues the bytes each parsed command used.
        /// </summary>
        private readonly ThreadQueue<byte> Received_Data = new ThreadQueue<byte>();



        private volatile bool pDoRun;
        protected bool DoRun
        {
            get
            { return pDoRun; }
            set
            {
                lock (SyncRoot)
                {
                    pDoRun = value;
                }
            }
        }

        /// <summary>
        /// Identifies the current receiver thread. A thread that no longer matches this value
        /// leaves its loop and stays silent about read errors and fatal failures.
        /// </summary>
        private volatile Thread Thread_Receiver;

        /// <summary>
        /// Subclasses report whether the buffer holds a complete command. With this default of
        /// false nothing is ever parsed, so Read always times out.
        /// </summary>
        protected virtual bool IsCommandDataValid(IEnumerable<byte> data)
        {
            return false;
        }

        /// <summary>
        /// Called once per receiver cycle after parsing, on the receiver thread, with the live
        /// connection. An exception thrown from it ends the thread through the outer catch.
        /// </summary>
        protected virtual void ReceiverThreasTask(IDeviceConnection Connection)
        {

        }

        protected abstract IDeviceConnection CreateNewConnection();
        /// <summary>
        /// Parses the buffered bytes and reports through UsedCount how many leading bytes to drop.
        /// All callers in this class pass null for cmd.
        /// </summary>
        protected abstract ReadDeviceCommand CreateNewReadCommand(IEnumerable<byte> data, out int UsedCount, WriteDiviceCommand cmd);

        /// <summary>
        /// The virtual call runs the subclass's CreateNewConnection before the subclass constructor
        /// body, so that override cannot depend on fields set in that body.
        /// </summary>
        public Divice()
        {
            DoCreateConntecten();
        }

        protected virtual void DoCreateConntecten()
        {
            Connection = CreateNewConnection();
        }

        /// <summary>
        /// WriteAndRead calls this before writing so that stale bytes are not parsed as the
        /// response.
        /// </summary>
        protected virtual void DiscardreceiveBuffer()
        {
            Received_Data.Clear();
        }

        /// <summary>
        /// Öffnet die Verbindung zum Gerät.
        /// </summary>
        public void Open()
        {
            // Opening twice throws before any hook runs. Any failure after that, including one
            // thrown by an Opened handler, is wrapped in OpenException; in that last case the
            // connection and receiver thread are already running.
            if (IsOpen)
            {
                throw new OpenException("Die Verbindung ist bereits hergestellt.");
            }

            try
            {
                OnBeforeOpen();
                Connection.Open();
                OnAfterOpen();
                OnOpened(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                throw new OpenException("Fehler beim herstellen der Verbindung.", ex);
            }
        }

        protected virtual void OnBeforeOpen()
        {
            // Drops bytes left over from an earlier session so they are not parsed as new
            // commands.
            Received_Data.Clear();
        }

        protected virtual void OnAfterOpen()
        {
            // DoRun must be true before the thread starts, or its first loop check would end it.
            // An override that skips the base call starts no receiver thread.
            DoRun = true;
            Thread_Receiver = new Thread(Run_Receiver);
            Thread_Receiver.Start(this);
        }



        /// <summary>
        /// Trennt die Verbindung zum Gerät.
        /// </summary>
        public void Close()
        {
            // Mirrors Open: closing when not open throws CloseException, and every later failure
            // is wrapped in one.
            if (!IsOpen)
            {
                throw new CloseException("Es besteht keine Verbindung.");
            }

            try
            {
                OnBeforeClose();
                Connection.Close();
                OnAfterClose();
                OnClosed(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                throw new CloseException("Fehler beim trennen der Verbindung.", ex);
            }
        }
        protected virtual void OnBeforeClose()
        {
            // The receiver thread finishes its current cycle and exits; Close does not wait for
            // it. A thread that is no longer Thread_Receiver also ends after a quick Open, and
            // reports no errors from the closed connection.
            DoRun = false;

            Thread_Receiver = null;
        }
        protected virtual void OnAfterClose()
        {

        }

        #region Methoden, die bei entsprechenden Ereignissen aufgerufen werden

        protected virtual void OnOpened(EventArgs args)
        {
            if (evOpened != null)
            {
                evOpened(this, args);
            }
        }

        protected virtual void OnClosed(EventArgs args)
        {
            if (evClosed != null)
            {
                evClosed(this, args);
            }
        }

        protected virtual void OnConnectionBroken(EventArgs args)
        {
            if (evConnectionBroken != null)
            {
                evConnectionBroken(this, args);
            }
        }

        /// <summary>
        /// Raised on the receiver thread in default mode and on the calling thread from Read, so
        /// handlers may run on either thread.
        /// </summary>
        protected virtual void OnCommandReceived(ReadDeviceCommand cmd)
        {
            if (evCommandReceived != null)
                evCommandReceived(this, new ReceiveCommandEventArgs(cmd));
        }

        protected virtual void OnCommandSended(WriteDiviceCommand cmd)
        {
            if (evCommandSended != null)
            {
                evCommandSended(this, new CommandSendEventArgs(cmd));
            }
        }

        /// <summary>
        /// Invoked on the receiver thread, so handlers must not assume they run on the thread that
        /// opened the device.
        /// </summary>
        protected virtual void OnError(DeviceErrorEventArgs args)
        {
            if (evError != null)
            {
                evError(this, args);
            }
        }
        #endregion

        /// <summary>
        /// Schickt Daten zum Gerät.
        /// </summary>
        /// <param name="command">Der Befehl.</param>
        public void Write(WriteDiviceCommand command)
        {
            // Null data or zero-length data returns without writing and without raising
            // CommandSended. If Connection.Write throws, the exception propagates and no event is
            // raised.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandData == null || command.CommandData.Length == 0)
            {
                // keine Daten da, nichts machen.
                return;
            }

            try
            {
                Monitor.Enter(SyncConnection);
                Connection.Write(command.CommandData, 0, command.CommandData.Length);
            }
            finally
            {
                Monitor.Exit(SyncConnection);
            }

            // Raised after the lock is released, so handlers that call Write or Read do not hold
            // SyncConnection.
            OnCommandSended(command);
        }

        /// <summary>
        /// Liest/wartet solange, bis ein vollständige Befehl empfangen wurde, oder ein Zeitüberschreitung aufgetreten ist.
        /// </summary>
        public ReadDeviceCommand Read()
        {
            // Returns a non-null command or throws: the loop exits early only after a parse that
            // consumed bytes and produced a command.
            ReadDeviceCommand result = null;

            bool switchedModeBackAtEnd = false;

            try
            {
                bool bCmdFond = false;
                int CyceleWait = this.CycleWaitTime;
                // Switches mode only when another mode is active. When WriteAndRead has already
                // set read-and-write mode, Read leaves the mode alone and WriteAndRead's finally
                // restores it.
                switchedModeBackAtEnd = ReceiveMode != ReceiveMode_ReadAndWrite;

                if (switchedModeBackAtEnd)
                {
                    ReceiveMode = ReceiveMode_ReadAndWrite;
                }

                DateTime StartTime = DateTime.Now;
                TimeSpan waited = DateTime.Now - StartTime;
                // The buffer is checked before the first sleep, so an answer already buffered is
                // returned at once. With a 50 ms timeout and a 1 ms cycle, the loop runs at most
                // about 50 polls, and fewer when Sleep overshoots.
                while (!bCmdFond && waited.TotalMilliseconds < CommandReadTimerout)
                {
                    if (IsCommandDataValid(Received_Data))
                    {
                        int UsedCount = 0;

                        result = CreateNewReadCommand(Received_Data, out UsedCount, null);
                        // A parse with no used bytes or a null result does not count as found, but
                        // any bytes it reports as used are still dropped.
                        if (UsedCount != 0 && result != null)
                        {
                            bCmdFond = true;
                        }

                        // Drops the consumed bytes from the front. It stops early if the queue is
                        // shorter: for example, UsedCount 7 with 5 bytes buffered drops 5.
                        while (UsedCount > 0 && Received_Data.Count > 0)
                        {
                            Received_Data.Dequeue();
                            UsedCount--;
                        }
                    }

                    Thread.Sleep(CyceleWait);
                    waited = DateTime.Now - StartTime;
                }

                if (!bCmdFond)
                {
                    throw new ReadCommandException("Zeitüberschreitung beim warten auf die Antwort.", null);
                }
            }
            finally
            {
                if (switchedModeBackAtEnd)
                {
                    ReceiveMode = ReceiveMode_Default;
                }
            }
            // Raised after the mode is restored, on the caller's thread.
            if (result != null)
            {
                OnCommandReceived(result);
            }
            return result;
        }

        /// <summary>
        /// Clears the receive buffer, writes, waits, then reads the answer, and restores default
        /// mode even when the write throws or Read times out. A null command ends in
        /// ArgumentNullException from Write.
        /// </summary>
        public ReadDeviceCommand WriteAndRead(WriteDiviceCommand command)
        {
            ReadDeviceCommand result = null;
            try
            {
                ReceiveMode = ReceiveMode_ReadAndWrite;
                DiscardreceiveBuffer();

                Write(command);
                Thread.Sleep(WaitTimeBeetweenWriteAndRead);
                result = Read();
            }
            finally
            {
                ReceiveMode = ReceiveMode_Default;
            }
            return result;
        }


        /// <summary>
        /// Body of the receiver thread; Open passes the device as the thread argument.
        /// </summary>
        private static void Run_Receiver(object args)
        {
            Divice Device = null;
            bool Weiter;


            // Reused every cycle; its length caps how many bytes one cycle reads.
            byte[] puffer = new byte[2048];
            int ReceiverCycleWait;
            try
            {
                Device = (Divice)args;
                IDeviceConnection Connection = Device.Connection;


                ReceiverCycleWait = Device.ReceiverThreadCycleWaitTime;

                Weiter = true;
                while (Weiter)
                {
                    if (Connection.GetByteToReadCount() > 0)
                    {
                        // Queries the count again and caps it at the buffer length: with 5000
                        // bytes available, 2048 are read now and the rest in later cycles.
                        int Count_toRead = Connection.GetByteToReadCount();
                        int Count_Read = 0;
                        if (Count_toRead > puffer.Length)
                            Count_toRead = puffer.Length;

                        try
                        {
                            Monitor.Enter(Device.SyncConnection);
                            Count_Read = Connection.Read(puffer, 0, Count_toRead);

                        }
                        catch (Exception ex)
                        {
                            // After a failed read Count_Read stays 0, so nothing is enqueued; the
                            // error is reported only by the current receiver thread.
                            if (Device.Thread_Receiver == Thread.CurrentThread)
                                Device.OnError(new DeviceErrorEventArgs(DeviceErrorKind.ErrorReadData, ex));
                        }
                        finally
                        {
                            Monitor.Exit(Device.SyncConnection);
                        }
                        for (int i = 0; i < Count_Read; i++)
                        {
                            Device.Received_Data.Enqueue(puffer[i]);
                        }

                    }




                    // Leser arbeitet

                    try
                    {
                        ReadDeviceCommand Command;
                        int UsedBytes;
                        bool CommandFond;
                        // Taken once so that the mode check and the parse in this cycle agree.
                        int CurrentReceiveMode = Device.ReceiveMode;
                        if (CurrentReceiveMode == ReceiveMode_Default && Device.IsCommandDataValid(Device.Received_Data))
                        {
                            UsedBytes = 0;
                            CommandFond = false;
                            
                            Command = Device.CreateNewReadCommand(Device.Received_Data, out UsedBytes, null);
                            // As in Read, a command counts as found only with used bytes and a
                            // parsed command; used bytes are dropped either way.
                            if (UsedBytes > 0 && Command != null)
                            {
                                CommandFond = true;
                            }

                            while (UsedBytes > 0 && Device.Received_Data.Count > 0)
                            {
                                Device.Received_Data.Dequeue();
                                UsedBytes -= 1;
                            }

                            if (CommandFond == true)
                            {
                                Device.OnCommandReceived(Command);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from validation, parsing or CommandReceived handlers are
                        // reported as ProcessData, and the loop keeps running.
                        Device.OnError(new DeviceErrorEventArgs(DeviceErrorKind.ProcessData, ex));
                    }

                    // Thread Task
                    Device.ReceiverThreasTask(Connection);

                    Thread.Sleep(ReceiverCycleWait);

                    // Stops after Close clears DoRun or after a newer Open replaces
                    // Thread_Receiver.
                    Weiter = Device.DoRun && Device.Thread_Receiver == Thread.CurrentThread;
                }
            }
            catch (Exception ex)
            {
                // Any other failure ends the thread. The current thread reports it as Unknown,
                // closes the device while ignoring close errors, and then raises ConnectionBroken.
                if (Device.Thread_Receiver != Thread.CurrentThread) return;
                Device.OnError(new DeviceErrorEventArgs(DeviceErrorKind.Unknown, ex));
                try
                {
                    Device.Close();
                }
                catch (Exception)
                {
                }
                Device.OnConnectionBroken(EventArgs.Empty);
            }

        }
    }
}
