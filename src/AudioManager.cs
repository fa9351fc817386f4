/*
 * Keeps music, effects and master volume levels in the 0 to 1 range and pushes the product of each
 * level and master onto Unity audio sources. Music goes to one source taken from the main camera.
 * Effects go to every source on an object tagged AudioClip, which is the tag PlayClipAtPoint gives
 * the objects it spawns. SaveOptions writes the levels back to AppValues, and the static
 * initializers read them from there.
 */
using System.Collections.Generic;
using BraroTor;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    public const string MASTERVOLUME_ID = "masterVolume";
    public const string MUSICVOLUME_ID = "musicVolume";
    public const string SFXVOLUME_ID = "sfxVolume";

    /// <summary>
    /// An empty stored value means nothing was saved, so music defaults to 0.5 and effects and
    /// master to 1; otherwise the string that SaveOptions wrote is parsed back with
    /// Convert.ToSingle.
    /// </summary>
    static float m_musicVolume = AppValues.GetValue(MUSICVOLUME_ID) == string.Empty ? 0.5f : System.Convert.ToSingle(AppValues.GetValue(MUSICVOLUME_ID));
    static float m_sfxVolume = AppValues.GetValue(SFXVOLUME_ID) == string.Empty ? 1f : System.Convert.ToSingle(AppValues.GetValue(SFXVOLUME_ID));
    public static float m_masterVolume = AppValues.GetValue(MASTERVOLUME_ID) == string.Empty ? 1f : System.Convert.ToSingle(AppValues.GetValue(MASTERVOLUME_ID)) ;

    public static float AudioMasterVolume {
        get { return m_masterVolume; }
        set {
            // Master has no source of its own, so after clamping it re-runs both level setters,
            // which multiply their stored level by the new master; e.g. music 0.8 with master 0.5
            // gives the music source 0.4.
            float newValue = Mathf.Max(0f, Mathf.Min(value, 1f));
            m_masterVolume = newValue;
            MusicVolume = m_musicVolume;
            SfxVolume = m_sfxVolume;
        }
    }

    // Music
    public static float MusicVolume {
        get {
            return m_musicVolume;
        }
        set {
            float newValue = Mathf.Max(0f, Mathf.Min(value, 1f));
            m_musicVolume = newValue;
            MusicSource.volume = newValue * AudioMasterVolume;
        }
    }

    // SFX
    public static float SfxVolume {
        get {
            return m_sfxVolume;
        }
        set {
            float newValue = Mathf.Max(0f, Mathf.Min(value, 1f));
            m_sfxVolume = newValue;
            // SfxSources runs a new tag search on each read, so clips spawned since the last
            // change are included.
            foreach (AudioSource sfxSource in SfxSources) {
                sfxSource.volume = newValue * AudioMasterVolume;
            }
        }
    }

    static AudioSource m_musicSrc;
    public static AudioSource MusicSource {
        get {
            // The source is found lazily on first use, and the setter ignores null, so a found
            // source is never cleared.
            if (m_musicSrc == null) {
                m_musicSrc = Camera.main.GetComponent<AudioSource>();
            }
            return m_musicSrc;
        }
        set {
            if (value != null)
                m_musicSrc = value;
        }
    }

    public static List<AudioSource> SfxSources {
        get {
            List<AudioSource> sfxSources = new List<AudioSource>();
            GameObject[] audioHolders = GameObject.FindGameObjectsWithTag("AudioClip");
            foreach (GameObject audioholder in audioHolders) {
                AudioSource audioSource = audioholder.GetComponent<AudioSource>();

                if (audioSource != null) {
                    sfxSources.Add(audioSource);
                }
            }
            return sfxSources;
        }
    }
	
		// Return a AudioSource
	public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position, float spatialBlend = 0f, bool loop = false) {
        GameObject asc = new GameObject("AudioSource: " + clip.name);
        asc.tag = "AudioClip";
        asc.transform.position = position;
        AudioSource audioSource = asc.AddComponent (typeof(AudioSource)) as AudioSource;

        audioSource.clip = clip;
        // This sets the volume at spawn; later level changes reach this source through SfxVolume
        // because of the AudioClip tag.
        audioSource.volume = SfxVolume * AudioMasterVolume;
        audioSource.spatialBlend = spatialBlend;
        audioSource.dopplerLevel = 0.0f;

        audioSource.maxDistance = 500;
        audioSource.minDistance = 5;
        audioSource.Play();

        if (loop) {
            audioSource.loop = true;
        } else {
            // One-shot holders destroy themselves after the clip length, while looping ones stay
            // alive; the returned source lets the caller parent or stop them.
            Destroy(asc, clip.length);
        }
        return audioSource;
	}

    /// <summary>
    /// Refreshes the volume of the sounds to match current settings.
    /// </summary>
    public static void Refresh() {
        MusicVolume = m_musicVolume;
        SfxVolume = m_sfxVolume;
    }

    public static void SaveOptions() {
        AppValues.SetValue(MASTERVOLUME_ID, m_masterVolume.ToString());
        AppValues.SetValue(MUSICVOLUME_ID, m_musicVolume.ToString());
        AppValues.SetValue(SFXVOLUME_ID, m_sfxVolume.ToString());
    }
}
