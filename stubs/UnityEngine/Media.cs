// Stand-in for the Unity engine: sprites, fonts, renderers, particles, sound and animation, as state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }

    // Plays from the start, as with Unity's "play on awake"; a system that does not loop stops
    // by itself once duration seconds of game time have passed since it started.
    public class ParticleSystem : Component
    {
        public Color startColor = new Color(1f, 1f, 1f, 1f);
        public bool loop = true;
        public float duration = 5f;

        private bool m_playing = true;
        [NonSerialized] private float m_startTime = Time.time;

        public bool isPlaying
        {
            get { return m_playing && (loop || Time.time - m_startTime < duration); }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    // Plays nothing: a play only records that the source is playing until its clip's length has passed.
    // With playOnAwake, an enabled source with a clip plays when its object awakes.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float volume = 1f;
        public bool loop;
        public float spatialBlend;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        private bool m_playing;
        [NonSerialized] private float m_startTime;

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); }
        }

        private void Awake()
        {
            if (playOnAwake && enabled && clip != null)
            {
                Play();
            }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // Animates nothing: Play records the state that was asked for, and while the animator is on,
    // the state's clip runs for its length and sends its events as messages to the object.
    public class Animator : Behaviour
    {
        // The clip of each state, by state name, as the animator controller holds them.
        public Dictionary<string, AnimationClip> States = new Dictionary<string, AnimationClip>();

        [NonSerialized] private float m_stateTime;

        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
            m_stateTime = 0f;
        }

        internal void Advance(float dt)
        {
            AnimationClip clip;
            if (!isActiveAndEnabled || CurrentState == null || !States.TryGetValue(CurrentState, out clip)
                || m_stateTime > clip.length)
            {
                return;
            }
            float before = m_stateTime;
            m_stateTime += dt;
            foreach (AnimationEvent animationEvent in clip.events)
            {
                if (animationEvent.time >= before && animationEvent.time < m_stateTime)
                {
                    gameObject.SendMessage(animationEvent.functionName);
                }
            }
        }
    }

    // There is no screen to draw on: labels are not drawn.
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }
    }
}
