// Stand-in for Unity's audio types (the Unity engine is not available here): AudioClip is a named clip,
// AudioSource keeps its playing state; no sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Host helper (Unity makes clips on import): a silent clip with that name.
        public static AudioClip Create(string name)
        {
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        bool playing;
        bool paused;

        // The last clip given to PlayOneShot (the host may show it).
        public AudioClip lastOneShot { get; private set; }

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = clip != null;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            lastOneShot = oneShot;
        }
    }
}
