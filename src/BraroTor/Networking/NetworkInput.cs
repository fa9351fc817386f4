/*
 * Input packets sent from client to server. The payload holds the mouse position as two floats,
 * then a short axis count, then one six-byte entry per axis. NetworkAxis carries a single axis id
 * and value pair read from or written to that layout.
 */
using UnityEngine;

namespace BraroTor.Networking
{
    public class NetworkAxis
    {
        private short m_axis;
        private float m_axisVal;

        public NetworkAxis(short axis, float axisVal)
        {
            m_axis = axis;
            m_axisVal = axisVal;
        }

        public short Axis
        {
            get
            {
                return m_axis;
            }
        }

        public float AxisValue
        {
            get
            {
                return m_axisVal;
            }
        }
    }

    /// <summary>
    /// Upstream packet. 
    /// Client -> Server
    /// </summary>
    public class NetworkInput : TransportPacket
    {
        public NetworkInput()
            : base(TransportPacketType.Input, new BinaryBlob())
        {
            // Reserves the default layout: mouse x at 0, mouse y at 4 and a zero axis count at 8,
            // so a fresh packet reports no axes.
            Payload.BlobWriter.Write((float)0);//Mouse
            Payload.BlobWriter.Write((float)0);
            Payload.BlobWriter.Write((short)0);
        }

        /// <summary>
        /// Wraps a received payload as it is; nothing is written, so the blob is expected to follow
        /// the layout above.
        /// </summary>
        public NetworkInput(BinaryBlob blob)
            : base(TransportPacketType.Input, blob)
        {
        }

        public NetworkAxis[] Axis
        {
            get
            {
                // Each entry is a short axis id followed by a float value, and entry i starts at
                // 10 + 6i. For example, the third entry (i = 2) has its id at 22 and its value at
                // 24.
                NetworkAxis[] axis = new NetworkAxis[Payload.ReadShort(8)];
                for (int i = 0; i < axis.Length; ++i)
                {
                    int index = Payload.ReadShort(10 + i * 6);
                    float val = Payload.ReadFloat(10 + i * 6 + 2);
                    axis[i] = new NetworkAxis((short)index, val);
                }
                return axis;
            }
            set
            {
                // The count is written first, and the entries go to the same offsets the getter
                // reads.
                Payload.WriteShort(8, (short)value.Length);
                for (int i = 0; i < value.Length; ++i)
                {
                    Payload.WriteShort(10 + i * 6, value[i].Axis);
                    Payload.WriteFloat(10 + i * 6 + 2, value[i].AxisValue);
                }
            }
        }

        public Vector2 MousePosition
        {
            get { return new Vector2(Payload.ReadFloat(0), Payload.ReadFloat(4)); }
            set { Payload.WriteVector2(0, value); }
        }
    }
}
