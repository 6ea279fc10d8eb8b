/*
 * Singleton sound player built on one AudioSource that plays named effects and a rotating cheer
 * for correct words, and keeps a mute flag under the "Audio" preference key, where 1 means muted.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class AudioManager : Singleton<AudioManager> {

    public List<AudioClip> Sounds;
    public List<AudioClip> CorrectWordSounds;
    public GameObject SoundOnButton;
    public GameObject SoundOffButton;

    private int lastCorrectWordSound;
    private AudioSource audio;

    protected void Awake () {

        audio = GetComponent<AudioSource> ();

        lastCorrectWordSound = Random.Range (0, CorrectWordSounds.Count);

        // A stored 1 restores mute at startup and swaps which of the two sound buttons is visible.
        if (PlayerPrefs.GetInt ("Audio", 0) == 1) {
            SoundOnButton.SetActive (false);
            SoundOffButton.SetActive (true);
            audio.mute = true;
        }
    }

    public void ToggleSound (bool mute) {
        // The preference is written only when the state changes, and the button objects are not
        // switched here.
        if (audio.mute != mute) {

            audio.mute = mute;
            PlayerPrefs.SetInt ("Audio", mute ? 1 : 0);
        }
    }

    //Plays a sound by name.
    public void PlayLocal (string clip) {

        // The first clip whose name matches is played, and an unknown name plays nothing.
        for (int i = 0; i < Sounds.Count; i++) {
            if (Sounds[i].name == clip) {
                audio.PlayOneShot (Sounds[i]);
                break;
            }

        }
    }

    public static void Play (string clip) {
        GetInstance ().PlayLocal (clip);
    }

    public static void PlayCorrectWord () {
        GetInstance ().PlayCorrectWordInstanced ();
    }

    private void PlayCorrectWordInstanced () {

        // A step of 1 to Count-1 means the same cheer never repeats twice in a row when there are
        // several; with Count 4, last 2 and step 3, the result is 5 % 4 = 1.
        lastCorrectWordSound += Random.Range (1, CorrectWordSounds.Count);
        lastCorrectWordSound %= CorrectWordSounds.Count;

        audio.PlayOneShot (CorrectWordSounds[lastCorrectWordSound]);
    }
}
