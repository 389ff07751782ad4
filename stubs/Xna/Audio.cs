// Stand-in for XACT audio in XNA 3.1 (Microsoft.Xna.Framework.Audio), written for this machine
// where the framework is not served. There is no sound device and no project file is read: a cue
// knows whether it is playing and writes "sound: <cue name>" when it starts; a category keeps its
// volume.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate,
    }

    public class AudioCategory
    {
        internal float Volume = 1.0f;

        public void SetVolume(float volume) { Volume = volume; }
    }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { }

        public AudioCategory GetCategory(string name) { return new AudioCategory(); }

        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }

        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public Cue GetCue(string name) { return new Cue(name); }

        public void Dispose() { }
    }

    public class Cue
    {
        internal Cue(string name) { Name = name; }

        public string Name { get; private set; }
        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            Console.WriteLine("sound: " + Name);
        }

        public void Stop(AudioStopOptions options) { IsPlaying = false; }
    }
}
