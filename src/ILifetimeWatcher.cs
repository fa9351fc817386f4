using UnityEngine;

/// <summary>
/// Told by LifeExistance when the object's lifetime is over.
/// </summary>
public interface ILifetimeWatcher
{
    void Expire(GameObject gObject);
}
