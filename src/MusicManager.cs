using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace LanroTor
{
    /// <summary>
    /// Static wrapper over a single XACT engine, wave bank and sound bank. Initialize must run
    /// before any play, volume or update call, because the fields are null until then.
    /// </summary>
    public static class MusicManager
    {
        private static AudioEngine engine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;
        private static Cue noteCue;
        private static Cue musicCue;
        private static AudioCategory musiccategory;
        private static AudioCategory soundfxcategory;

        #region Music Volume

        /// <summary>
        /// Update the volume of the music
        /// </summary>
        /// <param name="volume">Volume between 0.0 (silence) and 1.0 (full volume)</param>
        public static void UpdateMusicVolume(float volume)
        {
            // Scales every cue in the "Music" category. Volume runs from 0 (silent) to 1 (full).
            musiccategory.SetVolume(volume);
        }

        /// <summary>
        /// Update the volume of soundfx
        /// </summary>
        /// <param name="volume">Volume between 0.0 (silence) and 1.0 (full volume)</param>
        public static void UpdateSoundFXVolume(float volume)
        {
            // Sound effects are the cues in XACT's "Default" category, so this changes every cue
            // that has no other category.
            soundfxcategory.SetVolume(volume);

        }
        #endregion

        #region Playing

        /// <summary>
        /// Play a note or sound effect, from the sound bank
        /// </summary>
        /// <param name="name">Name of the sound effect to play</param>
        public static Cue Play(string name)
        {
            // Every call fetches a new cue instance. Overlapping calls with the same name play on
            // top of each other.
            Cue cue = soundBank.GetCue(name);
            cue.Play();

            // Only the last cue started is remembered, so PlayWithCutoff can stop just that one.
            noteCue = cue;

            return cue;
        }

        /// <summary>
        /// Plays a piece of music, through the music channel
        /// </summary>
        /// <param name="name">Name/title of background music to play</param>
        public static Cue PlayMusic(string name)
        {
            musicCue = soundBank.GetCue(name);
            musicCue.Play();

            return musicCue;
        }

        /// <summary>
        /// Plays a note, but stops the last one first
        /// </summary>
        /// <param name="name">Name of sound effect to play</param>
        public static Cue PlayWithCutoff(string name)
        {
            if (noteCue != null)
            {
                // Stopped at once rather than faded, so the new note replaces the old one without
                // overlap.
                noteCue.Stop(AudioStopOptions.Immediate);
            }

            return Play(name);
        }

        public static void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }


        /// <summary>
        /// Set up variables when the game starts
        /// </summary>
        public static void Initialize()
        {
            // The wave bank and sound bank need this engine, so it is created first.
            engine = new AudioEngine("Content/Audio/lanrotor.xgs");
            waveBank = new WaveBank(engine, "Content/Audio/gameWavs.xwb");
            soundBank = new SoundBank(engine, "Content/Audio/gameSounds.xsb");

            musiccategory = engine.GetCategory("Music");
            soundfxcategory = engine.GetCategory("Default");
        }

        /// <summary>
        /// This must be called along with the engine, on each frame to 
        /// keep XACT in the loop
        /// </summary>
        public static void Update()
        {
            engine.Update();
        }

        #endregion

        /// <summary>
        /// When closing the game, dispose of these objects
        /// </summary>
        public static void Shutdown()
        {
            // Disposed in reverse order of creation, with the engine last, after the banks that
            // depend on it.
            soundBank.Dispose();
            waveBank.Dispose();
            engine.Dispose();
        }
    }
}
