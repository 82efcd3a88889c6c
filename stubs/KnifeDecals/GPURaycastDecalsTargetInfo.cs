// Stand-in for Knife deferred decals' GPU raycast hit record: src only names the type.
namespace Knife.Tools
{
    public struct GPURaycastDecalsTargetInfo
    {
    }
}
