/*
 * Binds three UI scrollbars and their on/off toggles to the AudioManager levels. Start copies the
 * current levels into the bars. Each change handler writes straight to the matching AudioManager
 * property, which clamps the value and applies it to the live sources.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettings : MonoBehaviour {

		public Scrollbar SoundsScroll;
		public Scrollbar MusicScroll;
		public Scrollbar MasterScroll;


		// Use this for initialization
		void Start () {
				// All three bars must be assigned, or none of them is initialised.
				if (SoundsScroll != null && MusicScroll != null && MasterScroll != null) {
						SoundsScroll.value = AudioManager.SfxVolume;
						MusicScroll.value = AudioManager.MusicVolume;
						MasterScroll.value = AudioManager.AudioMasterVolume;
				} else
						Debug.Log ("One of the SoundSettings Scrollbars in UI has not been set!");
		}

		// Update is called once per frame
		void Update () {

		}

		public void OnSoundVolChange (float value)
		{
				AudioManager.SfxVolume = value;
		}

		public void OnMusicVolChange (float value)
		{
				AudioManager.MusicVolume = value;
		}

		public void OnMasterVolChange (float value)
		{
				AudioManager.AudioMasterVolume = value;
		}

		public void ToggleSoundFX (bool value)
		{
				// Turning a channel off zeroes its level and locks its bar. The bar keeps the old
				// value, so turning the channel back on restores the level from it. The master and
				// music toggles below follow the same pattern.
				if (value == false) {
						AudioManager.SfxVolume = 0.0f;
						SoundsScroll.interactable = false;

				} else {
						AudioManager.SfxVolume = SoundsScroll.value;
						SoundsScroll.interactable = true;
	
				}
		}

		public void ToggleMaster (bool value)
		{
				if (value == false) {
						AudioManager.AudioMasterVolume = 0.0f;
						MasterScroll.interactable = false;

				} else {
						AudioManager.AudioMasterVolume = MasterScroll.value;
						MasterScroll.interactable = true;
				}	
		}

		public void ToggleMusic (bool value)
		{
				if (value == false) {
						AudioManager.MusicVolume = 0.0f;
						MusicScroll.interactable = false;

				} else {
						AudioManager.MusicVolume = MusicScroll.value;
						MusicScroll.interactable = true;
	
				}
		}
}
