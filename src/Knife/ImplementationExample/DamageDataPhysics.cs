/*
 * Carries a damage amount paired with a Unity physics RaycastHit as one value.
 */
using UnityEngine;

namespace Knife.ImplementationExample
{
    public struct DamageDataPhysics
    {
        public float DamageAmount;
        public RaycastHit HitInfo;
    }
}
