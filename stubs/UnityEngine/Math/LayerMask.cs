// Stand-in for UnityEngine.LayerMask: a bit mask of physics layers, interchangeable with int.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { mask = mask }; }
    }
}
