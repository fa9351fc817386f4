/*
 * Wraps a Stopwatch to measure elapsed time. A new Watch is not running and reads zero until Start
 * or Reset is called. Reset restarts from zero whether or not the watch was running.
 * WaitElapsedMilliseconds sleeps until a given total has elapsed since the last start, which lets
 * Loop keep a fixed pace and lets callers compare ages in seconds or milliseconds.
 */
using System.Threading;

namespace BraroTor
{
    /*
     * Watch
     * 
     * Stopwatch class which handles computer ticks and returns time lapsed in different measures.
     */

    public class Watch
    {
        private System.Diagnostics.Stopwatch m_stopWatch = new System.Diagnostics.Stopwatch();
        public Watch()
        {

        }

        /*
         * Start 
         * 
         * Starts the current stop watch.
         */
        public void Start()
        {
            m_stopWatch.Start();
        }

        /*
         * Reset
         * 
         * Resets the current Stop watch (time) without stopping.
         */
        public void Reset()
        {
            // Nothing in this class stops the stopwatch, so one that is not running was never
            // started and already reads zero.
            if (m_stopWatch.IsRunning)
                m_stopWatch.Reset();
            m_stopWatch.Start();
        }

        /*
         * ElapsedSeconds Property
         * 
         * Gets the elapsed time in stop watch, formated in seconds.
         * 
         */

        public double ElapsedSeconds
        {
            get
            {
                return m_stopWatch.Elapsed.TotalSeconds;
            }
        }

        /*
         * ElapsedMilliseconds Property
         * 
         * Gets the elapsed time in the stop watch, formated in milliseconds.
         * 
         */
        public long ElapsedMilliseconds
        {
            get
            {
                return m_stopWatch.ElapsedMilliseconds;
            }
        }

        /*
         * WaitElapsedMilliseconds
         * 
         * Waits until time elapsed lapses the maximum given, if the total time elapsed is more than the given then this program
         * doesn't block the main thread.
         * 
         */
        public void WaitElapsedMilliseconds(long elapsed)
        {
            // With 4 ms elapsed and a target of 10, this sleeps 6 ms; past the target the result
            // is zero or negative and it returns at once.
            int sleepTime = (int)(elapsed - this.ElapsedMilliseconds);
            if (sleepTime > 0)
                Thread.Sleep(sleepTime);
        }
    }
}
