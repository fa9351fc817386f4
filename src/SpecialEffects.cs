using UnityEngine;

/// <summary>
/// Particle effects placed in the world. Each prefab carries a LifeExistance, and a
/// ParticleFxWatcher destroys the effect when its lifetime runs out.
/// </summary>
public class SpecialEffects
{
    public static void CreateExplosion(Vector3 position, float magnitude)
    {
        GameObject explosion = createEffect("Prefabs/Effects/Explosion", position);
        explosion.transform.localScale *= magnitude;
    }

    public static void CreateProjectileImpactEffect(Vector3 position)
    {
        createEffect("Prefabs/Effects/ProjectileImpact", position);
    }

    private static GameObject createEffect(string prefab, Vector3 position)
    {
        GameObject effect = GameObject.Instantiate(Resources.Load(prefab), position, Quaternion.identity) as GameObject;
        effect.GetComponent<LifeExistance>().InstallLifeWatcher(new ParticleFxWatcher());
        return effect;
    }
}
