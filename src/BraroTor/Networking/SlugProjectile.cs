/*
 * Slug variant of the network projectile, adding no fields beyond the shared projectile layout.
 */
using UnityEngine;

namespace BraroTor.Networking
{
    public class SlugProjectile : NetworkProjectile
    {
        public SlugProjectile()
            : base(ProjectileType.Slug)
        {
        }

        public SlugProjectile(int id)
            : base(id)
        {
        }
    }
}
