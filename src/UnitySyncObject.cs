/*
 * Lets background threads run code on the Unity main thread. Tasks go into a queue, or into a
 * delayed list, under a lock on the component. Each Update drains the queue, then runs every
 * delayed task whose delay in seconds has passed since it was queued. The last UnitySyncObject to
 * run Start becomes the static Singleton that other code uses, so calls made before that Start
 * find it null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BraroTor.Threading;
using BraroTor;

/// <summary>
/// The watch starts when the task is created, so invokeAt is a delay from enqueue. A value of 3
/// runs the task on the first Update at least 3 seconds later.
/// </summary>
class SyncObjectInvokeAtTask
{
    private SyncObjectTask m_task;
    private double m_invokeAt;
    private Watch m_watch = new Watch();

    public SyncObjectInvokeAtTask(SyncObjectTask task, double invokeAt)
    {
        m_task = task;
        m_invokeAt = invokeAt;
        m_watch.Start();
    }

    public SyncObjectTask Task
    { get { return m_task; } }

    public bool IsAt
    { get { return m_watch.ElapsedSeconds >= m_invokeAt; } }
}

/*
 * Unity SyncObject
 * 
 * Allows any thread to sync itself with the Unity App.
 * 
 * */

public class UnitySyncObject : MonoBehaviour
{
    private static UnitySyncObject m_singleton;

    private Queue<SyncObjectTask> m_taskQueue = new Queue<SyncObjectTask>();
    private List<SyncObjectInvokeAtTask> m_invokeAtTaskList = new List<SyncObjectInvokeAtTask>();

    void Start()
    {
        if (m_singleton != null) Debug.Log("Extra SyncObject");
        // A second instance replaces the first as Singleton after logging a message.
        m_singleton = this;
    }
    void Update()
    {
        try
        {
            // The lock is taken once per task, so other threads can enqueue between tasks. Tasks
            // queued by a running task are also run in this same Update.
            while (m_taskQueue.Count > 0)
            {
                lock (this)
                {
                    m_taskQueue.Dequeue().Invoke();
                }
            }

            for (int i = 0; i < m_invokeAtTaskList.Count; ++i)
            {
                lock (this)
                {
                    var ontask = m_invokeAtTaskList[i];
                    if (ontask.IsAt)
                    {
                        // The task is removed before it runs, so one that throws is not retried.
                        m_invokeAtTaskList.RemoveAt(i);
                        --i;
                        ontask.Task.Invoke();
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // An exception from any task ends this Update's processing, and the remaining tasks
            // wait for the next frame.
            Debug.Log(e);
        }
    }

    public static void DebugLog(object debug)
    {
        // Queuing the log lets any thread call this, provided Singleton is already set.
        m_singleton.Enqueue(new SyncObjectTask((objects) =>
            {
                Debug.Log(debug);
                return null;
            }));
    }

    public void Enqueue(SyncObjectTask task)
    {
        lock (this)
        {
            m_taskQueue.Enqueue(task);
        }
    }

    public void Enqueue(SyncObjectTask task, double invokeAt)
    {
        lock (this)
        {
            m_invokeAtTaskList.Add(new SyncObjectInvokeAtTask(task, invokeAt));
        }
    }

    public static UnitySyncObject Singleton
    {
        get
        {
            return m_singleton;
        }
    }
}
