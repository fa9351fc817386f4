/*
 * Wraps a MemoryStream as a byte buffer whose fields are read and written at fixed byte offsets,
 * which the network object classes use to lay out their state. Every positioned accessor locks the
 * blob, saves the stream position, and seeks to the offset. It then uses the shared BinaryReader
 * or BinaryWriter and puts the position back, so offset access leaves the sequential position
 * untouched. The nested StringBlob appends length-prefixed strings at the end of the same stream
 * and can read them back as a list from a given offset.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using Color = UnityEngine.Color;

namespace BraroTor.Networking
{
    public class BinaryBlob : IDisposable
    {
        /// <summary>
        /// Reader and writer both sit on this one stream, so they share a single Position; that is
        /// why every accessor saves and restores it.
        /// </summary>
        private MemoryStream m_memoryStream;
        private BinaryReader m_memoryReader;
        private BinaryWriter m_memoryWriter;
        private StringBlob m_stringBlob;
        private float m_timeTick;

        public BinaryBlob()
        {
            m_stringBlob = new StringBlob(this);
            m_memoryStream = new MemoryStream();
            m_memoryReader = new BinaryReader(m_memoryStream);
            m_memoryWriter = new BinaryWriter(m_memoryStream);
            m_timeTick = tick();
        }

        /// <summary>
        /// Wraps the given array at its fixed length, so the stream cannot grow and writes past its
        /// end throw. The other constructors give an expandable stream.
        /// </summary>
        public BinaryBlob(byte[] buffer)
        {
            m_stringBlob = new StringBlob(this);
            m_memoryStream = new MemoryStream(buffer);
            m_memoryReader = new BinaryReader(m_memoryStream);
            m_memoryWriter = new BinaryWriter(m_memoryStream);
        }

        /// <summary>
        /// size is only the starting capacity; the stream length is still zero until something is
        /// written.
        /// </summary>
        public BinaryBlob(int size)
        {
            m_stringBlob = new StringBlob(this);
            m_memoryStream = new MemoryStream(size);
            m_memoryReader = new BinaryReader(m_memoryStream);
            m_memoryWriter = new BinaryWriter(m_memoryStream);
        }

        private float tick()
        {
            return 0f;
        }

        /// <summary>
        /// Returns what tick() gave at construction or at the last write that updates it;
        /// WriteColor does not update it, while ReadBytes does.
        /// </summary>
        public float LastWrite
        {
            get { return m_timeTick; }
        }

        /// <summary>
        /// Reads four bytes at pos as a little-endian float; pos must leave four bytes before the
        /// stream end.
        /// </summary>
        public float ReadFloat(long pos)
        {
            float ret = 0;
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                ret = BlobReader.ReadSingle();
                m_memoryStream.Position = rpos;
            }
            return ret;
        }

        public void WriteFloat(long pos, float nval)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                BlobWriter.Write(nval);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
        }

        public short ReadShort(long pos)
        {
            short ret = 0;  
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                ret = BlobReader.ReadInt16();
                m_memoryStream.Position = rpos;
            }
            return ret;
        }

        public int ReadInt(long pos)
        {
            int ret = 0;
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                ret = BlobReader.ReadInt32();
                m_memoryStream.Position = rpos;
            }
            return ret;
        }

        public Color32 ReadColor(long pos)
        {
            // Colors take three bytes, r, g and b. Alpha is not stored and always comes back as
            // 125, and the green starting value is overwritten by every completed read.
            Color32 ret = Color.green;
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                byte[] rets = BlobReader.ReadBytes(3);
                ret = new Color32(rets[0], rets[1], rets[2], 125);
                m_memoryStream.Position = rpos;
            }
            return ret;
        }

        public void WriteColor(long pos, Color32 val)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                // Only r, g and b are written; the alpha of val is dropped.
                byte[] wvals = new byte[] { val.r, val.g, val.b };
                BlobWriter.Write(wvals);
                m_memoryStream.Position = rpos;
            }
        }

        public void WriteInt64(long pos, long nval)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                BlobWriter.Write(nval);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
        }

        public long ReadInt64(long pos)
        {
            long ret;
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                ret = BlobReader.ReadInt64();
                m_memoryStream.Position = rpos;
            }
            return ret;
        }

        public void WriteShort(long pos, short nval)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                BlobWriter.Write(nval);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
        }

        public void WriteInt(long pos, int nval)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                BlobWriter.Write(nval);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
        }

        public void WriteBytes(long pos, byte[] bytes)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                // On an expandable stream, writing past the current length extends it and
                // zero-fills any gap between the old end and pos.
                m_memoryStream.Write(bytes, 0, bytes.Length);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
        }

        public byte[] ReadBytes(long pos, int count)
        {
            byte[] ret = new byte[count];
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                // Read may return fewer than count bytes near the end of the stream; the unread
                // tail of ret stays zero.
                m_memoryStream.Read(ret, 0, count);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
            return ret;
        }

        public byte ReadByte(long pos)
        {
            byte ret = 0;
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                ret = BlobReader.ReadByte();
                m_memoryStream.Position = rpos;
            }
            return ret;
        }

        public void WriteByte(long pos, byte nval)
        {
            lock (this)
            {
                long rpos = m_memoryStream.Position;
                m_memoryStream.Position = pos;
                BlobWriter.Write(nval);
                m_memoryStream.Position = rpos;
                m_timeTick = tick();
            }
        }

        /// <summary>
        /// A Vector2 occupies eight bytes, x at pos and y at pos + 4. Each half takes the lock on
        /// its own, so another thread can run between the two reads.
        /// </summary>
        public Vector2 ReadVector2(long pos)
        {
            return new Vector2(ReadFloat(pos), ReadFloat(pos + 4));
        }

        public void WriteVector2(long pos, Vector2 nval)
        {
            WriteFloat(pos, nval.x);
            WriteFloat(pos + 4, nval.y);
        }

        /// <summary>
        /// Neither Position nor Size takes the lock. Position is the cursor BlobReader and
        /// BlobWriter use when called directly, as the createBlob methods do.
        /// </summary>
        public long Position
        {
            get { return m_memoryStream.Position; }
            set { m_memoryStream.Position = value; }
        }

        public long Size
        {
            get { return m_memoryStream.Length; }
        }

        public byte[] Buffer
        {
            get
            {
                byte[] ret = new byte[0];
                lock (this)
                {
                    // ToArray copies the first Length bytes into a new array, so the result is a
                    // snapshot that later writes do not change.
                    ret = m_memoryStream.ToArray();
                }
                return ret;
            }
        }

        public BinaryBlob Copy()
        {
            // The copy wraps that snapshot through the byte[] constructor, so it cannot grow past
            // the current size.
            return new BinaryBlob(this.Buffer);
        }

        public BinaryReader BlobReader
        {
            get { return m_memoryReader; }
        }

        public BinaryWriter BlobWriter
        {
            get { return m_memoryWriter; }
        }

        public StringBlob Strings
        {
            get { return m_stringBlob; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose and Close do the same thing: they close the shared stream, after which no
            // accessor can be used.
            m_memoryStream.Close();
        }

        public void Close()
        {
            m_memoryStream.Close();
        }

        #endregion

        #region StringBlob

        /// <summary>
        /// Holds a cached list of strings read from the blob; the list changes only when
        /// SetPosition runs.
        /// </summary>
        public class StringBlob : IEnumerable<string>
        {
            private BinaryBlob m_blob;
            private List<string> m_strings = new List<string>();

            internal StringBlob(BinaryBlob blob)
            {
                m_blob = blob;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return (m_strings.GetEnumerator() as System.Collections.IEnumerator);
            }

            public void SetPosition(long pos)
            {
                // Reads BinaryReader length-prefixed strings from pos until the stream end or
                // until a read fails, replacing the cached list. The stream is left at pos
                // afterwards.
                long opos = pos;
                m_strings.Clear();
                m_blob.m_memoryStream.Position = pos;
                while (true)
                {
                    if (m_blob.m_memoryStream.Position == m_blob.m_memoryStream.Length)
                        break;
                    try
                    {
                        m_strings.Add(m_blob.BlobReader.ReadString());
                    }
                    catch  { break; }
                }
                m_blob.m_memoryStream.Position = opos;
            }

            public string GetString(int index)
            {
                return this.m_strings[index];
            }

            public string this[int index]
            {
                get { return GetString(index); }
            }

            public void WriteString(string data)
            {
                lock (m_blob)
                {
                    long opos = m_blob.m_memoryStream.Position;
                    // Appends at the end of the stream whatever the current position is, then
                    // restores it. The cached list is not updated until SetPosition runs again.
                    m_blob.m_memoryStream.Seek(0, SeekOrigin.End);
                    m_blob.BlobWriter.Write(data);
                    m_blob.m_memoryStream.Position = opos;
                }
            }

            public IEnumerator<string> GetEnumerator()
            {
                return m_strings.GetEnumerator();
            }
        }

        #endregion
    }
}
