// Stand-in for the Unity engine (headless): AudioClip.
namespace UnityEngine
{
    /// <summary>A named clip with a length; it plays nothing.</summary>
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip();
            c.name = name;
            c.samples = lengthSamples;
            c.channels = channels;
            c.frequency = frequency;
            return c;
        }

        public bool SetData(float[] data, int offsetSamples) { return data != null; }

        /// <summary>Host/test helper: a blank named clip of the given length in seconds.</summary>
        public static AudioClip Placeholder(string name, float seconds = 1f)
        {
            return Create(name, Mathf.Max(1, (int)(seconds * 44100)), 1, 44100, false);
        }
    }
}
