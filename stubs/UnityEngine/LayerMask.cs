// Stand-in for the Unity engine: layer masks (one bit per layer).
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_mask = intVal;
            return mask;
        }
    }
}
