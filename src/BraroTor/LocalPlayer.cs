/*
 * The player on this machine: it reads local input, spawns its own ship, and respawns it after
 * death. SpawnPlayer creates the ship, takes the ship's network object id as the player id,
 * publishes it as PlayerSync.MyPlayer and subscribes OnDestroyed. OnDestroyed then queues
 * SpawnPlayer on the main thread 3 seconds later, which closes the respawn cycle. Input reads as 0
 * while the ship is destroyed.
 */
using UnityEngine;

using BraroTor.Networking;
using BraroTor.Threading;

namespace BraroTor
{
    public class LocalPlayer : Player, IPlayerController
    {
        public LocalPlayer(string playerName) : base(playerName)
        {
        }
        /*
         * GetAxis
         * 
         * OVERLOAD for <GetAxis(AxisCode)>
         */
        public float GetAxis(int axis)
        {
            // The int overload reads LocalInput directly and skips the destroyed-ship check that
            // the AxisCode overload makes.
            return LocalInput.GetAxis((AxisCode)axis).AxisValue;
        }

        /*
         * GetAxis
         * 
         * The players main input to move and attack. This is used by the local player's playerobject controller.
         */
        public float GetAxis(AxisCode code)
        {
            // The main thread calls this, so it cannot wait here for a task of its own; the ship
            // respawns through OnDestroyed, and a destroyed ship takes no input.
            if (NPlayerObject != null && NPlayerObject.ObjectState == NetworkObjectState.Destroyed)
            {
                return 0f;
            }
				
            // The cast to int routes to the overload above rather than back into this one.
            return GetAxis((int)code);
        }

        public void OnDestroyed()
        {
            Bootloader.OnPlayerRespawnTimer(30);
            // The task receives this player as objects[0] and is delayed 3 seconds by
            // UnitySyncObject before SpawnPlayer runs on the main thread.
            UnitySyncObject.Singleton.Enqueue(new SyncObjectTask((objects) =>
                {
                    ((LocalPlayer)objects[0]).SpawnPlayer();
                    return null;
                }, this), 3);
        }

        /*
         * SpawnPlayer
         * 
         * Spawns the playerobject for the local player
         */
        public override PlayerObject SpawnPlayer()
        {
            m_unityPlayerObject = PlayerObject.SpawnPlayer(this, PlayerColor).GetComponent<PlayerObject>();
            // The player id is taken from the new ship's network object, so it changes with each
            // respawn and is 0 before the first spawn.
            this.PlayerId = m_unityPlayerObject.NObject.ObjectId;

            PlayerSync.MyPlayer = m_unityPlayerObject;

            m_unityPlayerObject.OnDestroyedEvent += OnDestroyed;
            PlayerScore.Add(PlayerNetworkScore);
            return m_unityPlayerObject;
        }

        /*
         * GetMousePosition
         * 
         * Gets the mouse position in world space.
         */
        public Vector2 GetMousePosition()
        {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        public bool GetButtonDown(AxisCode code)
        {
            // GetButtonDown and GetButtonUp always throw NotSupportedException, so GetButton is
            // the only button query this controller answers.
            throw new System.NotSupportedException();
        }

        public bool GetButtonUp(AxisCode code)
        {
            throw new System.NotSupportedException();
        }

        public bool GetButton(AxisCode code)
        {
            // Any positive axis value counts as pressed, so a destroyed ship, whose axes read 0,
            // never reports a button.
            return GetAxis(code) > 0;
        }
    }
}
