/*
 * Wraps a delegate and its arguments so that one thread can hand work to the Unity main thread.
 * UnitySyncObject calls Invoke there, which stores the delegate's result and only then sets
 * IsDone.
 */
namespace BraroTor.Threading
{
    /*
     * SyncObjectAction
     * 
     * Enables any thread to sync itself with method invokation with the main thread.
     * 
     */
    public delegate object SyncObjectTaskAction(object[] parameters);

    public class SyncObjectTask
    {
        /*
         * Constructor
         * 
         * Assigns a single sync object action with paramters within the constructor.
         * 
         */
        private SyncObjectTaskAction m_action;
        private object[] m_parameters;

        /// <summary>
        /// Because of params, the delegate receives the arguments as one array, so the first
        /// argument is objects[0].
        /// </summary>
        public SyncObjectTask(SyncObjectTaskAction action, params object[] parameters)
        {
            m_action = action;
            m_parameters = parameters;
        }

        /*
         * Invoke
         * 
         * Invokes the action within the main thread.
         */
        private object m_returnValue = null;
        private bool m_done = false;

        public virtual void Invoke()
        {
            // If the action throws, IsDone stays false and ReturnValue stays null.
            m_returnValue = m_action(m_parameters);
            m_done = true;
        }

        /*
         * ReturnValue Property
         * 
         * Gets the value returned by the specified action / function within the sync object task.
         * 
         */
        public object ReturnValue { get
        {
            return m_returnValue;
        } }

        public bool IsDone { get { return m_done; } }
    }
}
