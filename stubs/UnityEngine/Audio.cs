// Stand-in for the Unity engine (UnityEngine): audio types that keep their settings; no sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
