/*
 * Carries a damage amount paired with a GPURaycastDecalsTargetInfo hit record as one value.
 */
using Knife.Tools;

namespace Knife.ImplementationExample
{
    public struct DamageDataGPURaycast
    {
        public float DamageAmount;
        public GPURaycastDecalsTargetInfo HitInfo;
    }
}
