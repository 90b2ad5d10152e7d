// Stand-in for UnityEngine's AudioSource: silent; a clip plays for its length in game time, or on while it loops.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        [NonSerialized] float playedAt = -1;

        public bool isPlaying => playedAt >= 0 && isActiveAndEnabled && clip != null && (loop || Time.time - playedAt < clip.length);
        public void Play() => playedAt = Time.time;
    }
}
