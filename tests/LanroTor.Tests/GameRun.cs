using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

// GameGlobals and the stand-in's devices are static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanroTor.Tests
{
    /// <summary>
    /// Starts Game1 as Program does, from a clean slate, and steps it frame by frame with Tick,
    /// fed through the stand-in's input lines; what it prints is kept in Output.
    /// </summary>
    sealed class GameRun : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        public readonly Game1 Game;
        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "lanrotor-tests-" + Guid.NewGuid());

        public GameRun(int seed = 1)
        {
            InputLines.Reset();
            SignedInGamer.Reset();
            Guide.SimulateTrialMode = true;
            StorageDevice.RootFolder = SaveFolder;
            GameGlobals.randomGen = new Random(seed);
            GameGlobals.networkSession = null;
            GameGlobals.storageDevice = null;
            GameGlobals.storageResult = null;
            GameGlobals.cueMusicMain = null;
            GameGlobals.cueMusicMenu = null;
            GameGlobals.musicvolume = 1.0f;
            GameGlobals.soundeffectsVolume = 1.0f;
            GameGlobals.gameMode = GameEnums.GameType.Elimination;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Survival;
            GameGlobals.lstHighscores = new List<Highscore>();
            GameGlobals.lstHighscoresEasy = new List<Highscore>();
            GameGlobals.lstHighscoresMedium = new List<Highscore>();
            GameGlobals.lstHighscoresHard = new List<Highscore>();
            GameGlobals.lstHighscoresExpert = new List<Highscore>();
            Console.SetOut(output);
            Game = new Game1();
        }

        public string Output { get { return output.ToString(); } }

        /// <summary>The last line printed for the screen (sound lines left out).</summary>
        public string Screen
        {
            get { return Output.Split('\n').Select(l => l.TrimEnd('\r')).Last(l => l.Length > 0 && !l.StartsWith("sound: ")); }
        }

        /// <summary>Feeds the lines and ticks until they have all been taken, then once more.</summary>
        public void Play(params string[] lines)
        {
            foreach (string line in lines)
                InputLines.Feed(line);
            do
                Game.Tick();
            while (!InputLines.Done);
            Game.Tick();
        }

        /// <summary>Forgets what has been printed so far.</summary>
        public void ClearOutput()
        {
            output.GetStringBuilder().Clear();
        }

        public GameScreen[] Screens
        {
            get { return Game.Components.OfType<ScreenManager>().Single().GetScreens(); }
        }

        public T Top<T>() where T : GameScreen
        {
            return Screens.OfType<T>().Last();
        }

        public GameplayScreen Gameplay { get { return Top<GameplayScreen>(); } }

        public bool Exited { get { return (bool)typeof(Game).GetField("exitRequested", Any).GetValue(Game); } }

        public Player Seat(int i) { return GameGlobals.players[i]; }

        /// <summary>Intro, then the title (Enter skips the logo).</summary>
        public void ToTitle() { Play("Enter", "60"); }

        /// <summary>Title, sign-in, and setup with the main menu up.</summary>
        public void ToSetup()
        {
            ToTitle();
            Play("Enter", "", "Enter", "60");
        }

        /// <summary>Setup, seat 1 joined, and a new game of the given Game Setup entry (0 Survival ... 4 Expert).</summary>
        public void ToNewGame(int level)
        {
            ToSetup();
            Play("X", "", "Enter", "30");
            for (int i = 0; i < level; i++)
                Play("Down", "");
            Play("Enter", "");
        }

        /// <summary>Waits out the countdown.</summary>
        public void ToPlaying() { Play("300"); }

        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }
}
