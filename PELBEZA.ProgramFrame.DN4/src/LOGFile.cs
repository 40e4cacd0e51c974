/*
 * Appends log entries to a text file as XML-like LogItem blocks and keeps the file to a maximum
 * number of entries. Each Write overload queues an item on a locked TQueue and calls doProcess,
 * which starts a worker thread when none is running. The worker drains the queue into the file,
 * then counts entries with a regex and, when there are too many, rewrites the file without the
 * oldest ones. The running flag is shared between callers and the worker, and a worker that
 * finished writing while items are still queued starts another.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace PELBEZA.ProgramFrame.DN4
{
    public class LOGFile
    {
        /// <summary>
        /// The {0} placeholder is filled with the entry's time in dateFormat.
        /// </summary>
        public const String LogItemOpenTag = "<LogItem date=\"{0}\">";
        public const String LogItemCloseTag = "\r\n</LogItem>";
        /// <summary>
        /// Matches one whole entry from its opening to its closing tag; the lazy quantifiers stop
        /// at the first closing tag, so adjacent entries match separately.
        /// </summary>
        public const String LogItemPattern = "\\<LogItem.*?\\>[\\s\\S]*?\\</LogItem\\>";

        public const String CategoryOpenTag = "\r\n\t<Category>";
        public const String CategoryCloseTag = "</Category>";
        public const String MessageOpenTag = "\r\n\t<Message>";
        public const String MessageCloseTag = "</Message>";
        public const String ExceptionOpenTag = "\r\n\t<Exception>";
        public const String ExceptionCloseTag = "</Exception>";
        public const String VersionTag = "\r\n\t<Version Software=\"{0}\" Hardware=\"{1}\"/>";

        private const RegexOptions LogRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        /// <summary>
        /// One queued entry; its time is taken when the item is built at the Write call, not when
        /// the worker writes it.
        /// </summary>
        private class LogItem
        {
            private readonly DateTime logTime;
            private readonly String category;
            private readonly String message;
            private readonly Exception exception;

            public LogItem(string category, string message, Exception exception)
            {
                this.logTime = DateTime.Now;
                this.category = category;
                this.message = message;
                this.exception = exception;
            }

            public DateTime LogTime{ get { return logTime;}}
            public String Category { get { return category; } }
            public String Message { get { return message; } }
            public Exception Exception { get { return exception; } }
        }

        /// <summary>
        /// Items waiting for the worker; its SyncRoot also guards the decision in doProcess to
        /// start a worker.
        /// </summary>
        TQueue<LogItem> toProcess;
        /// <summary>
        /// True while a worker thread is starting or running; set by doProcess and cleared in run's
        /// finally block.
        /// </summary>
        volatile bool running;
        /// <summary>
        /// "HH" is the 24-hour clock, so 01:00 and 13:00 are told apart.
        /// </summary>
        String dateFormat = "yyyy-MM-dd HH:mm:ss";
        String filename = String.Empty;
        int maximumLogs = 250;
        Thread thread_task;

        public LOGFile()
        {
            this.toProcess = new TQueue<LogItem>();
            this.SoftwareVersion = new Version();
            this.HardwareVersion = new Version();

        }

        public LOGFile(String filename, int maximumLogs)
        {
            this.filename = filename;
            this.maximumLogs = maximumLogs;
            this.toProcess = new TQueue<LogItem>();
        }

        public int MaximumLogs
        {
            get{return maximumLogs;}
            set 
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException("MaximumLogs", value, "Es muss ein Wert >= 1 übergebene werden.");
                maximumLogs = value; 
            }
        }

        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        public Version SoftwareVersion
        {
            get;
            set;
        }

        public Version HardwareVersion
        {
            get;
            set;
        }


        /// <summary>
        /// Worker loop that appends queued items and keeps going until the queue has been empty for
        /// the 50 ms since the worker started, then trims the file. All errors are swallowed, and
        /// running is cleared in every case; items written meanwhile start a new worker.
        /// </summary>
        private static void run(object args)
        {

            LOGFile owner = (LOGFile)args;
            bool written = false;
            try
            {
                owner.running = true;
                LogItem item = null;
                // Opens in append mode and creates the file if needed; UTF8 matches the encoding
                // used when the file is read back for counting and trimming.
                using (StreamWriter sw = new StreamWriter(owner.filename, true, Encoding.UTF8))
                {

                    StopWatch SW = new StopWatch();
                    SW.Reset();
                    do
                    {
                        item = null;
                        // Count is checked first because Dequeue on an empty queue throws
                        // InvalidOperationException.
                        if (owner.toProcess.Count != 0)
                            item = owner.toProcess.Dequeue();

                        if (item != null)
                        {
                            // The entry is written in order: open tag with time, versions, then
                            // category, message and exception when present, then the close tag.
                            sw.Write(String.Format(LogItemOpenTag, item.LogTime.ToString(owner.dateFormat)));

                            sw.Write(String.Format(VersionTag, owner.SoftwareVersion, owner.HardwareVersion));

                            if (!item.Category.Equals(String.Empty))
                            {
                                sw.Write(CategoryOpenTag);
                                // SecurityElement.Escape turns <, >, &, quotes and apostrophes
                                // into entities, so the text does not form tags that the counting
                                // regex would see.
                                sw.Write(System.Security.SecurityElement.Escape(item.Category));
                                sw.Write(CategoryCloseTag);
                            }

                            if (!item.Message.Equals(String.Empty))
                            {
                                sw.Write(MessageOpenTag);
                                sw.Write(System.Security.SecurityElement.Escape(item.Message));
                                sw.Write(MessageCloseTag);
                            }

                            if (item.Exception != null)
                            {
                                sw.Write(ExceptionOpenTag);
                                sw.Write(System.Security.SecurityElement.Escape(item.Exception.ToString()));
                                sw.Write(ExceptionCloseTag);
                            }

                            // WriteLine adds a line break after the close tag, so entries are
                            // separated by newlines in the file.
                            sw.WriteLine(LogItemCloseTag);
                        }

                    } while (item != null || SW.RunTimeMillisecond < 50);

                    sw.Flush();
                    sw.Close();

                }
                // Set only after the file was written and closed, so if opening or writing fails,
                // finally does not start another worker.
                written = true;


                int totalLogCount = getLogCount(owner);

                if (totalLogCount > owner.maximumLogs)
                {
                    // Removes 10 percent of the maximum beyond the excess, spacing out the
                    // rewrites. For example, with maximumLogs 500 and 503 entries, the extra is
                    // 50, and 503-500+50 = 53 of the oldest entries are removed, leaving 450.
                    int extraRemoveCount = (int)(((float)owner.maximumLogs / 100) * 10);
                    removeLogItems(owner, totalLogCount - owner.maximumLogs + extraRemoveCount);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared before the restart check so that doProcess below can start a new worker;
                // otherwise items queued after the loop ended would wait for the next Write or
                // Flush.
                owner.running = false;
                if (written && owner.toProcess.Count != 0)
                    owner.doProcess();
            }
           
        }

        /// <summary>
        /// Returns an empty string when the file is missing or cannot be read, which getLogCount
        /// treats as zero entries.
        /// </summary>
        private static String getLogFileContents(LOGFile owner)
        {
            String logContent = String.Empty;

            if (File.Exists(owner.filename))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(owner.filename, Encoding.UTF8))
                    {
                        logContent = sr.ReadToEnd();
                        sr.Close();
                    }
                }
                catch (Exception)
                {
                }
            }

            return logContent;          
        }

        private static int getLogCount(LOGFile owner)
        {
            int result = 0;

            String logFileContent = getLogFileContents(owner);
            if (!logFileContent.Equals(String.Empty))
            {
                try
                {
                    // Each match is one complete entry; trailing text without a closing tag is not
                    // counted.
                    MatchCollection matches = Regex.Matches(logFileContent, LogItemPattern, LogRegexOptions);

                    result = matches.Count;
                }
                catch (Exception)
                { }
            }

            return result;
        }

        /// <summary>
        /// Rewrites the file, keeping the matches after the first removeCount ones; new entries are
        /// appended at the end, so the dropped ones are the oldest.
        /// </summary>
        private static void removeLogItems(LOGFile owner, int removeCount)
        {
            String logFileContent = getLogFileContents(owner);
            try
            {
                MatchCollection matches = Regex.Matches(logFileContent, LogItemPattern, LogRegexOptions);
                // The old file is deleted and then recreated by the append-mode writer, so only
                // the kept matches remain.
                if (File.Exists(owner.filename))
                    File.Delete(owner.filename);

                using (StreamWriter sw = new StreamWriter(owner.filename, true, Encoding.UTF8))
                {
                    // Starting at removeCount skips the oldest entries; when removeCount is at
                    // least the match count, the new file is empty.
                    for(int i = removeCount; i < matches.Count;i++)
                    {
                        Match m = matches[i];
                        sw.WriteLine(m.Value);
                    }
                    sw.Flush();
                    sw.Close();

                }

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Every Write overload does the same two steps, queueing the item and then making sure a
        /// worker is running, and returns without waiting for the file write.
        /// </summary>
        public void Write(String category, String message, Exception ex)
        {
            this.toProcess.Enqueue(new LogItem(category, message, ex));
            this.doProcess();
        }

        public void Write(String category, String message)
        {
            this.toProcess.Enqueue(new LogItem(category, message, null));
            this.doProcess();
        }

        public void Write(String message)
        {
            this.toProcess.Enqueue(new LogItem(String.Empty, message, null));
            this.doProcess();
        }

        public void Write(String category, Exception ex)
        {
            this.toProcess.Enqueue(new LogItem(category, String.Empty, ex));
            this.doProcess();
        }

        public void Write(Exception ex)
        {
            this.toProcess.Enqueue(new LogItem(String.Empty, String.Empty, ex));
            this.doProcess();
        }

        /// <summary>
        /// Starts a worker only if items are queued; it does not wait for them to be written.
        /// </summary>
        public void Flush()
        {
            if (this.toProcess.Count == 0)
                return;

            this.doProcess();
        }
        /// <summary>
        /// Running is set here, under the queue's lock, before the thread starts, so a second call
        /// before the thread runs does not start another worker.
        /// </summary>
        private void doProcess()
        {
            lock (this.toProcess.SyncRoot)
            {
                if (!running)
                {
                    running = true;
                    thread_task = new Thread(new ParameterizedThreadStart(LOGFile.run));
                    thread_task.Start(this);
                }
            }
        }      
    }
}
