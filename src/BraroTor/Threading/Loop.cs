/*
 * Runs an action over and over on a background thread, starting a new pass at most once per
 * IterationInterval milliseconds (10 by default). Each pass runs the action, sleeps for what is
 * left of the interval and resets the watch. Exceptions are logged through UnitySyncObject and the
 * loop carries on. Stop sets a flag that is checked before each pass.
 */
using System;
using System.Threading;

namespace BraroTor.Threading
{
    /*
     * Loop
     * 
     * Creates a raw invokable loop that iterates through the given action.
     * 
     */
    public class Loop
    {
        private Action m_iteration;

        private bool m_exit = false;
        private Watch m_watch = new Watch();
        private long m_iterationInterval = 10;

        public Loop(Action iteration)
        {
            m_iteration = iteration;
        }

        public void Start()
        {
            var thread = new Thread(main);
            // As a background thread, it does not keep the process alive once the foreground
            // threads end.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            m_exit = true;
        }

        private void main()
        {
            while (!m_exit)
            {
                try
                {
                    m_iteration();
                    // An action that takes 3 ms leads to a 7 ms sleep, and one that takes 15 ms
                    // leads to none. The first pass always waits the full interval, because the
                    // watch starts only at its first Reset.
                    m_watch.WaitElapsedMilliseconds(m_iterationInterval);
                }
                catch(Exception e)
                {
                    // A throwing action skips the wait, so a failing action repeats without pause.
                    UnitySyncObject.DebugLog(e);
                }
                m_watch.Reset();
            }
        }

        /*
         * IterationInterval Property
         * 
         * Gets / Sets the iteration interval of the specific sync iteration loop
         * 
         */
        public long IterationInterval
        {
            get
            {
                return m_iterationInterval;
            }
            set
            {
                m_iterationInterval = value;
            }
        }
    }
}
