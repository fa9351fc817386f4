using UnityEngine;

/// <summary>
/// Expires the object after Lifetime seconds, or earlier when Expire is called. The installed
/// watcher is told once; without a watcher nothing happens.
/// </summary>
public class LifeExistance : MonoBehaviour
{
    public float Lifetime = 5;

    private ILifetimeWatcher m_watcher;
    private float m_age = 0;
    private bool m_expired = false;

    public void InstallLifeWatcher(ILifetimeWatcher watcher)
    {
        m_watcher = watcher;
    }

    void Update()
    {
        m_age += Time.deltaTime;
        if (m_age >= Lifetime)
        {
            Expire();
        }
    }

    public void Expire()
    {
        if (!m_expired)
        {
            m_expired = true;
            if (m_watcher != null)
                m_watcher.Expire(gameObject);
        }
    }
}
