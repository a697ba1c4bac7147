using UnityEngine;

namespace TanksMP
{
    public static class AudioManager
    {
        /// <summary>
        /// Plays the clip from a new source at the position, after the delay.
        /// </summary>
        public static void Play3D(AudioClip clip, Vector3 position, float delay, float volume)
        {
            var source = new GameObject("Audio " + clip.name).AddComponent<AudioSource>();
            source.transform.position = position;
            source.clip = clip;
            source.volume = volume;
            source.PlayDelayed(delay);
        }
    }
}
