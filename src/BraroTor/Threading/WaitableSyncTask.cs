/*
 * Adds a blocking wait to SyncObjectTask: Invoke signals an auto-reset event after storing the
 * result, and WaitDone blocks its caller until that signal.
 */
using System.Threading;

namespace BraroTor.Threading
{
    public class WaitableSyncTask : SyncObjectTask
    {
        private AutoResetEvent m_waitHandle = new AutoResetEvent(false);
        public WaitableSyncTask(SyncObjectTaskAction action, params object[] parameters) : base (action, parameters)
        {
        }

        public override void Invoke()
        {
            base.Invoke();
            m_waitHandle.Set();
        }

        public void WaitDone()
        {
            // This must not be called on the thread that drains UnitySyncObject's queue, since
            // Invoke would then never run. The auto-reset event also releases only one waiter per
            // Invoke.
            m_waitHandle.WaitOne();
        }
    }
}
