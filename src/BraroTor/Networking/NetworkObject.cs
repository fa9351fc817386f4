/*
 * Registry and binary state for objects shared between server and clients. Each object wraps a
 * blob that starts with its id (an int at 0), its ThatIsType byte at 4 and its ObjectState byte at
 * 5, and subclasses append their fields through createBlob. A static dictionary keyed by id holds
 * the live objects. The server mints ids with the parameterless constructor, while incoming blobs
 * are merged through Update and type answers through UpdateState. Destruction and type discovery
 * raise static events, which are queued onto UnitySyncObject.Singleton rather than raised on the
 * calling thread. All static state is shared by every instance and is read and written without
 * locks.
 */
using System.Collections.Generic;
using System.Linq;
using BraroTor.Threading;

namespace BraroTor.Networking
{
    using NObject = NetworkObject;

    public class NetworkObject
    {
        public delegate void DestroyedAction(NObject nObject);
        public delegate void ThatIsTypeDiscoveredAction(NObject nObject, SyncThatIsType type);

        #region Static Members

        public static event DestroyedAction OnDestroyedEvent;
        public static event ThatIsTypeDiscoveredAction OnTypeDiscoveredEvent;

        /// <summary>
        /// Maps each object id to the one instance currently registered for it; a later
        /// NetworkObject(int) for the same id replaces the entry.
        /// </summary>
        private static Dictionary<int, NObject> m_networkObjects = new Dictionary<int, NObject>();
        /// <summary>
        /// Last id handed out by the parameterless constructor. It is pre-incremented, so the first
        /// object gets id 1.
        /// </summary>
        private static int m_lastId = 0;
        private static bool m_server = false;

        #endregion

        #region Constructors

        public NetworkObject()
        {
            // Only logs when called outside the server; the object is still created and
            // registered.
            if (IsServer == false)
                UnityEngine.Debug.Log("Client calling server code.");
            // createBlob is virtual and is called here, so a subclass override runs before that
            // subclass's constructor body and cannot rely on its own fields being set.
            m_blob = createBlob(++m_lastId);
            // Registers the new object through the same path as received updates, which also runs
            // checkCreated and the destroyed check.
            Update(this);
        }

        public NetworkObject(int id)
        {
            // The fresh blob is kept only when the id is new; otherwise the existing object's blob
            // is adopted below.
            m_blob = createBlob(id);

            if (m_networkObjects.ContainsKey(id) == false)
            {
                m_networkObjects.Add(id, this);
                // Only a newly registered object starts its update watch.
                m_lastUpdate.Start();
            }
            else
            {
                // Takes over the registered object's blob and replaces that object in the
                // registry. This lets a more specific subclass instance stand in for an existing
                // id while keeping its state.
                m_blob = m_networkObjects[id].Blob;
                m_networkObjects[id] = this;
            }
        }

        public NetworkObject(BinaryBlob blob)
        {
            // Wraps a blob without registering it, such as a received copy handed to Update.
            m_blob = blob;
        }

        #endregion

        protected virtual BinaryBlob createBlob(int id)
        {
            // Writes the six header bytes every object shares: four for the id, then one for
            // ThatIsType and one for ObjectState, both zero.
            BinaryBlob nbblob = new BinaryBlob(0);
            nbblob.BlobWriter.Write(id);
            nbblob.BlobWriter.Write((byte)0); //ThatIsType
            nbblob.BlobWriter.Write((byte)0); //ObjectState
            return nbblob;
        }

        private Watch m_lastUpdate = new Watch();
        /// <summary>
        /// Ring buffer of the last three intervals between updates, in seconds; it starts as zeros.
        /// </summary>
        private float[] m_lastUpdateHistory = new float[3];
        private int m_historyCursor = 0;
        
        public Watch LastUpdate
        {
            get { return m_lastUpdate; }
        }

        public float LastUpdateAvg
        {
            // Mean over all three slots, so zeros still in the buffer pull it down. After
            // intervals of 0.1 and 0.2 the average is (0.1 + 0.2 + 0) / 3 = 0.1.
            get
            {
                float sum = 0;
                foreach (float ms in m_lastUpdateHistory)
                    sum += ms;
                return sum / m_lastUpdateHistory.Length;
            }
        }

        protected void updateLastUpdate()
        {
            // Records the time since the previous update and advances the cursor, wrapping at 3.
            // It then restarts the watch so the next interval is measured from now.
            m_lastUpdateHistory[m_historyCursor] = (float)LastUpdate.ElapsedSeconds;
            ++m_historyCursor;
            if (m_historyCursor == m_lastUpdateHistory.Length)
                m_historyCursor = 0;
            LastUpdate.Reset();
        }

        /// <summary>
        /// Process-wide role flag. It decides whether destroyed objects stay registered and whether
        /// type-discovery events fire.
        /// </summary>
        public static bool IsServer
        {
            get { return m_server; }
            set { m_server = value; }
        }

        public int ObjectId
        {
            get { return m_blob.ReadInt(0); }
            private set { m_blob.WriteInt(0, value); }
        }

        public bool IsSync
        {
            get { return false; }
        }

        public SyncThatIsType ThatIsType
        {
            // Stored as one byte, so only values up to 255 round-trip.
            get { return (SyncThatIsType)Blob.ReadByte(4); }
            set { Blob.WriteByte(4, (byte)value); }
        }

        public NetworkObjectState ObjectState
        {
            get { return (NetworkObjectState)(m_blob.ReadByte(5)); }
            // Every write runs the destroyed check, not only a write of Destroyed.
            set { m_blob.WriteByte(5, (byte)value); invokeDestroyed(); }
        }

        private void invokeDestroyed()
        {
            // An object whose type is DoesNotExist is treated as destroyed. The state byte is
            // written directly so the ObjectState setter is not re-entered.
            if (ThatIsType == SyncThatIsType.DoesNotExist)
                m_blob.WriteByte(5, (byte)NetworkObjectState.Destroyed);

            if (ObjectState == NetworkObjectState.Destroyed)
            {
                if (OnDestroyedEvent != null)
                {
                    // Each call made while the object is destroyed queues another event. The
                    // handler runs later, when UnitySyncObject drains its queue.
                    UnitySyncObject.Singleton.Enqueue(new SyncObjectTask(delegate(object[] objects)
                    {
                        OnDestroyedEvent(this);
                        return null;
                    }));
                }

                //Server is where objects can be destroyed (by game logic).
                //We need to store destroyed objects so that we can tell the client.
                if (IsServer == false)
                    RemoveObject(this);
            }
        }

        public static void RemoveObject(NObject nObject)
        {
            // Removing an id that is not registered leaves the dictionary unchanged.
            m_networkObjects.Remove(nObject.ObjectId);
        }

        /// <summary>
        /// volatile, so a flag set on one thread is seen by reads on another.
        /// </summary>
        private volatile bool m_isCreated = false;

        public bool IsCreated
        {
            get { return m_isCreated; }
            set { m_isCreated = value; }
        }

        public BinaryBlob Blob
        {
            get { return m_blob; }
            set 
            { 
                // Replacing the blob can change ThatIsType and ObjectState at once, so the
                // destroyed check is rerun.
                m_blob = value;
                invokeDestroyed();
            }
        }

        public static void Destroy(NObject nObject)
        {
            // Skipping an object that is already destroyed avoids queuing a second destroyed event
            // through the setter.
            if (nObject.ObjectState != NetworkObjectState.Destroyed)
                nObject.ObjectState = NetworkObjectState.Destroyed;
        }

        protected virtual void onDestroyed()
        {
        }

        public static void Clear()
        {
            m_networkObjects.Clear();
        }

        public static List<NObject> NetworkObjects
        {
            // Returns a copy of the values, so callers such as CleanUp and UnkownObjectIds can
            // remove entries while iterating.
            get { return m_networkObjects.Values.ToList(); }
        }

        public static NObject GetNetworkObject(int id)
        {
            if (m_networkObjects.ContainsKey(id))
                return m_networkObjects[id];
            return null;
        }

        protected BinaryBlob m_blob;

        public static void UpdateState(KeyValuePair<int, SyncThatIsType>[] thatIs)
        {
            // Applies each id and type pair in order; ids that are not registered are skipped.
            foreach (KeyValuePair<int, SyncThatIsType> scheme in thatIs)
                UpdateState(scheme);
        }

        public static void UpdateState(KeyValuePair<int, SyncThatIsType> thatIs)
        {
            UpdateState(thatIs.Key, thatIs.Value);
        }

        public static void UpdateState(int objectId, SyncThatIsType type)
        {
            if (m_networkObjects.ContainsKey(objectId))
            {
                // A type answer counts as an update, so the interval history is refreshed before
                // the type is stored.
                m_networkObjects[objectId].updateLastUpdate();
                m_networkObjects[objectId].ThatIsType = type;
            }
        }
        /// <summary>
        /// Gets a list of objects that have unkown type or have not been heard from in the last 300ms.
        /// </summary>
        public static int[] UnkownObjectIds
        {
            // Reading this resets the watch of every listed object. An object that stays silent is
            // therefore listed again only after another 0.3 seconds.
            get
            {
                List<int> ids = new List<int>();
                foreach (NObject nObject in NetworkObjects)
                {
                    if (nObject.ThatIsType == SyncThatIsType.DoesNotExist || nObject.m_lastUpdate.ElapsedSeconds > 0.3)
                    {
                        ids.Add(nObject.ObjectId);
                        nObject.updateLastUpdate();
                    }
                }
                return ids.ToArray();
            }
        }

        public static void CleanUp()
        {
            foreach (NObject nObject in NetworkObjects)
            {
                // On the server, destroyed objects stay registered until this sweep, so clients
                // can still be told about them.
                if (nObject.ObjectState == NetworkObjectState.Destroyed)
                    RemoveObject(nObject);
            }
        }

        private void checkCreated()
        {
            // Runs only on a client, once the type is known and the object has not yet been
            // announced.
            if(ThatIsType != SyncThatIsType.DoesNotExist && IsCreated == false && IsServer == false)
            {
                if (OnTypeDiscoveredEvent != null)
                {
                    // IsCreated is set only when a handler is attached, so with no handler a later
                    // call tries again.
                    IsCreated = true;
                    UnitySyncObject.Singleton.Enqueue(new SyncObjectTask(delegate(object[] objects)
                    {
                        OnTypeDiscoveredEvent(this, ThatIsType);
                        return null;
                    }));
                }
            }
        }

        public static void Update(NObject nbobject)
        {
            // A new id is added only if it is not already destroyed. A destroyed newcomer only
            // runs the destroyed check, which on a client queues the event and leaves the registry
            // as it was.
            if (m_networkObjects.ContainsKey(nbobject.ObjectId) == false)
            {
                if (nbobject.ObjectState != NetworkObjectState.Destroyed)
                {
                    nbobject.checkCreated();
                    m_networkObjects.Add(nbobject.ObjectId, nbobject);
                }
                else nbobject.invokeDestroyed();
            }
            else
            {
                // For a known id the registered instance is kept and only its blob is swapped, so
                // references held elsewhere stay valid. The incoming object itself is discarded.
                NObject obj = m_networkObjects[nbobject.ObjectId];
                obj.updateLastUpdate();
                obj.Blob = nbobject.Blob;
                obj.checkCreated();
            }
        }

        public override bool Equals(object obj)
        {
            NObject nObj = obj as NObject;
            if (nObj == null)
                return false;
            // Identity is the object id alone, matching GetHashCode, so two instances wrapping the
            // same id compare equal.
            return nObj.ObjectId == ObjectId;
        }

        public override int GetHashCode()
        {
            return ObjectId;
        }
    }
}
