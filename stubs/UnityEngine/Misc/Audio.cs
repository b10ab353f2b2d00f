// Stand-in for Unity's engine: audio clips, sources and listener. No sound; the states are kept.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        // With no sound behind it, a clip plays on until another one is played.
        public bool isPlaying => playing && clip != null;

        public void Play() { playing = true; }

        // A one-shot plays beside the clip and leaves its state alone.
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour { }
}
