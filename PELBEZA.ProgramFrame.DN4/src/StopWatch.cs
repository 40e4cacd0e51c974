/*
 * Measures elapsed wall-clock time in milliseconds from construction, from a given start time or
 * from the last Reset, using DateTime.Now; LOGFile's worker uses it to time its 50 ms wait.
 */
using System;

namespace PELBEZA.ProgramFrame.DN4
{
    public class StopWatch : Exception
    {
        DateTime startTime;

        public StopWatch()
        {
            this.Reset();
        }

        public StopWatch(DateTime startTime)
        {
            this.startTime = startTime;
        }

        public void Reset()
        {
            this.startTime = DateTime.Now;
        }

        public double RunTimeMillisecond{get { return (DateTime.Now - startTime).TotalMilliseconds; }}
    }
}
