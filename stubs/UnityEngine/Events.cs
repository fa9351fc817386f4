// Stand-in for the Unity engine: events that UI components raise and the level wires to handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners that point at components are re-pointed at the copies when an object is instantiated.
        internal List<Delegate> m_listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in m_listeners.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in m_listeners.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
