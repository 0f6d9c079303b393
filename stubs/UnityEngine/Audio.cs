// Stand-in for the Unity engine (UnityEngine): sound (AudioClip, AudioSource, AudioListener); playing a sound prints it
// with the volume heard.
using System.Globalization;

namespace UnityEngine
{
    // A silent placeholder clip: `new AudioClip { name = "Step1" }`.
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play() {
            if (clip != null) {
                Report(clip, volume);
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) {
            Report(clip, volume);
        }

        // The volume heard: the sound's own, times the listener's.
        private static void Report(AudioClip clip, float volume) {
            Debug.Log("Sound: " + clip.name + " volume " + (volume * AudioListener.volume).ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
