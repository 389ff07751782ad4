/*
 * Each test drives the whole program through its own GameRun, disposed at the end: Play takes key
 * names, seat-prefixed keys such as P3.X, repeated keys such as Right*6 and plain numbers, and the
 * test then checks Output, Screen, the screen stack, seat state and the static GameGlobals. Screen
 * strings follow the GraphicsDevice stub, the strings drawn in one frame joined by " | ". ToTitle,
 * ToSetup, ToNewGame and ToPlaying bring a run to successively later states, and GameRun.Get reads
 * gameplay fields by name. Trial mode sits in the static Guide.SimulateTrialMode, which Job08 and
 * Job10 switch off mid-test.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace LanroTor.Tests
{
    /// <summary>One test a job of ../shared/JOBS.md, run from the program's start.</summary>
    public class JobTests
    {
        /// <summary>
        /// Seven items in draw order, index 0 New Game to 6 Quit; the Up and Down counts in later
        /// tests are traced against this list.
        /// </summary>
        const string MainMenu = "New Game | Highscores | How to Play | Credits | Audio Settings | Unlock Game | Quit";

        [Fact]
        public void Job01_StartShowsTheLogoThenLoadingThenTheTitleWithMenuMusic()
        {
            using (GameRun run = new GameRun())
            {
                // Splitting the run checks both sides of the logo's end: after 110 the logo must
                // still be up, and 60 more must pass Loading and reach the title.
                run.Play("110");
                Assert.Single(run.Screens.OfType<IntroScreen>());
                Assert.DoesNotContain("Loading", run.Output);

                run.Play("60");
                string output = run.Output;
                // Output keeps every printed frame line in order, so comparing first positions
                // puts the loading frame before the title frame.
                Assert.True(output.IndexOf("Loading") < output.IndexOf("[press start]"));
                Assert.Equal("[press start]", run.Screen);
                Assert.Contains("sound: menumusic", output);
                Assert.Empty(run.Screens.OfType<IntroScreen>());
            }
        }

        [Fact]
        public void Job02_SignInThenSetupOpensTheMainMenuAndASession()
        {
            using (GameRun run = new GameRun())
            {
                run.ToTitle();
                run.Play("Enter", "10");
                // The first Enter only signs the profiles in; the game stays on StartScreen until
                // a second Enter, so the two steps are asserted apart.
                Assert.Equal(4, Gamer.SignedInGamers.Count);
                Assert.Equal(GameEnums.GameState.StartScreen, GameGlobals.currentGameState);

                run.Play("Enter", "60");
                Assert.Equal(GameEnums.GameState.SetupScreen, GameGlobals.currentGameState);
                Assert.Single(run.Screens.OfType<MainMenuScreen>());
                Assert.Contains("join | join | join | join", run.Screen);
                Assert.Contains(MainMenu, run.Screen);
                // The session holds a local gamer for each of the four signed-in profiles.
                Assert.Equal(4, GameGlobals.networkSession.LocalGamers.Count);
            }
        }

        [Fact]
        public void Job03_MenuSelectionWrapsAtBothEndsWithASound()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Cleared so the count below sees only the sounds of these moves, not any played
                // on the way to setup.
                run.ClearOutput();
                // Up from New Game wraps to Quit, Down from Quit back to New Game; three more
                // reach Credits.
                run.Play("Up", "", "Down", "", "Down", "", "Down", "", "Down", "");
                // Five moves in all, one navigate1 line each; a wrap counts like any other move.
                Assert.Equal(5, run.Output.Split('\n').Count(l => l.StartsWith("sound: navigate1")));

                run.Play("Enter", "30");
                Assert.Single(run.Screens.OfType<CreditsScreen>());
            }
        }

        [Fact]
        public void Job04_XJoinsASeatAsItsProfileAndAgainHandsItBack()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Seats are 0-based: X with no prefix acts for seat 0, shown as Player 1, and P3.X
                // acts for seat 2, Player 3.
                run.Play("X", "5");
                Assert.False(run.Seat(0).IsBot);
                Assert.Equal("Player 1", run.Seat(0).Name);
                Assert.StartsWith("cancel | join | join | join", run.Screen);

                run.Play("P3.X", "5");
                Assert.False(run.Seat(2).IsBot);
                Assert.Equal("Player 3", run.Seat(2).Name);

                // A second X from seat 0 leaves: the seat turns back into the Easy bot named after
                // its color, and the row now shows seat 2 as the only joined seat.
                run.Play("X", "5");
                Assert.True(run.Seat(0).IsBot);
                Assert.Equal("Green (Easy)", run.Seat(0).Name);
                Assert.StartsWith("join | join | cancel | join", run.Screen);
            }
        }

        [Fact]
        public void Job05_NewGameNeedsAJoinedSeatThenSetsUpTheBotsAndCountsDown()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Enter on New Game with no joined seat shows this message instead of the mode
                // menu; the next Enter closes it before X joins.
                run.Play("Enter", "30");
                Assert.Contains("You need to press X to join | before starting a new game", run.Screen);

                run.Play("Enter", "30", "X", "", "Enter", "30");
                Assert.NotNull(GameGlobals.storageDevice);
                Assert.Contains("Survival | Easy | Medium | Hard | Expert | Back | Progress through Endless", run.Screen);

                // Two Downs from Survival land on Medium, whose description replaces Survival's;
                // the level numbers given to ToNewGame follow this list, 0 Survival and 1 Easy.
                run.Play("Down", "", "Down", "10");
                Assert.Contains("Eliminate Medium | Opponents", run.Screen);
                run.Play("Enter", "60");
                Assert.Equal(GameEnums.GameState.Playing, GameGlobals.currentGameState);
                // Seat 0 stays the human; the three bots carry the chosen difficulty in their
                // names, picture and cursor speed.
                Assert.Equal(new[] { "Player 1", "Red (Medium)", "Blue (Medium)", "Yellow (Medium)" }, GameGlobals.players.Select(p => p.Name));
                Assert.Same(GameGlobals.texRubeX, run.Seat(3).picture);
                Assert.Equal(GameGlobals.cursorSpeedMedium, run.Seat(1).CursorSpeed);
                Assert.Empty(run.Screens.OfType<MenuScreen>());
                Assert.False(GameGlobals.cueMusicMenu.IsPlaying);
                Assert.True(GameGlobals.cueMusicMain.IsPlaying);

                run.ToPlaying();
                string output = run.Output;
                // Each marker is a countdown string drawn last in a printed frame line. Requiring
                // 0 < three proves the 3 was found, and the chain then orders the four frames; any
                // missing marker gives -1 and breaks the chain.
                int three = output.IndexOf("| 3\n"), two = output.IndexOf("| 2\n"), one = output.IndexOf("| 1\n"), go = output.IndexOf("| GO!");
                Assert.True(0 < three && three < two && two < one && one < go);
            }
        }

        [Fact]
        public void Job06_ARoundIsPlayedScoredAndTheNextOneIsHarder()
        {
            using (GameRun run = new GameRun())
            {
                run.ToNewGame(1);
                run.ToPlaying();
                // The cursor starts on the corner (0, 6); a held arrow crosses a cell in about
                // six updates.
                run.Play("Right*6", "");
                Assert.Equal(1, run.Seat(0).locX);
                // Enter places a chip on [1, 6], which takes Green's light; chipsLeft falling to 0
                // after one placement shows the first round gives one chip.
                run.Play("Enter", "");
                Assert.Equal(GameEnums.PlayerColor.Green, GameRun.Get<GameBoard[,]>(run.Gameplay, "gameboard")[1, 6].light);
                Assert.Equal(0, run.Seat(0).chipsLeft);

                run.Play("1000");
                Assert.Contains("HaXors", run.Screen);
                Assert.Contains("LooZ3rs", run.Screen);
                // Every player ends the round with exactly one point or one strike, so Score plus
                // Strikes is 1 for all four.
                Assert.All(GameGlobals.players, p => Assert.Equal(1, p.Score + p.Strikes));

                run.Play("Enter", "30");
                // Node count and chips are read back from the gameplay object; the second round
                // has three nodes and two chips each.
                Assert.Equal(3, GameRun.Get<int>(run.Gameplay, "nNodes"));
                Assert.All(GameGlobals.players, p => Assert.Equal(2, p.chipsLeft));
            }
        }

        /// <summary>
        /// Ends a game (Easy, Elimination, unless another level is given): Blue and Yellow are
        /// out, the loser is on its last strike and the board already leans to the winner.
        /// </summary>
        static void LastRound(GameRun run, int level = 1, GameEnums.PlayerColor winner = GameEnums.PlayerColor.Green, int loser = 1)
        {
            // Columns 2 to 6 of rows 0 to 3, twenty cells, take the winner's light with every
            // click flag cleared, before the last round starts.
            run.ToNewGame(level);
            GameBoard[,] board = GameRun.Get<GameBoard[,]>(run.Gameplay, "gameboard");
            for (int x = 2; x < 7; x++)
                for (int y = 0; y < 4; y++)
                {
                    board[x, y].light = winner;
                    board[x, y].greenClick = board[x, y].redClick = board[x, y].blueClick = board[x, y].yellowClick = false;
                }
            // Seats 2 and 3, Blue and Yellow, are set both Eliminated and done, leaving seat 0 and
            // seat 1 to play.
            foreach (int seat in new[] { 2, 3 })
            {
                run.Seat(seat).Eliminated = true;
                run.Seat(seat).done = true;
            }
            // Three strikes put the loser on its last one; seat 0's score of 20 is what Job08
            // expects to become 21 after this round.
            run.Seat(loser).Strikes = 3;
            run.Seat(0).Score = 20;
            run.ToPlaying();
            run.Play("Enter", "1000");
        }

        [Fact]
        public void Job07_TheGameEndsWithOneSeatOrNoHumanLeftAndReturnsToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                LastRound(run);
                Assert.True(run.Seat(1).Eliminated);
                Assert.Contains("Red (Easy) Eliminated", run.Screen);

                run.Play("Enter", "60");
                Assert.Equal(GameEnums.GameState.StartScreen, GameGlobals.currentGameState);
                // Back at the title every seat is an Easy bot again and the menu music has
                // replaced the main cue.
                Assert.All(GameGlobals.players, p => Assert.True(p.IsBot && p.aiDifficulty == GameEnums.AIDifficulty.Easy));
                Assert.True(GameGlobals.cueMusicMenu.IsPlaying);
                Assert.False(GameGlobals.cueMusicMain.IsPlaying);
            }
            // In Survival the game ends when the last human goes out.
            using (GameRun run = new GameRun())
            {
                // Level 0 is Survival; Red owns the board and seat 0, Player 1, takes the last
                // strike, so the only human goes out while a bot still plays.
                LastRound(run, 0, GameEnums.PlayerColor.Red, 0);
                Assert.Contains("Player 1 Eliminated", run.Screen);
                run.Play("Enter", "60");
                Assert.Equal(GameEnums.GameState.StartScreen, GameGlobals.currentGameState);
            }
        }

        [Fact]
        public void Job08_AHumanAtTheEndIsRankedSavedAndShownOnlyOutOfTrial()
        {
            using (GameRun run = new GameRun())
            {
                LastRound(run);
                // Trial mode is left as the run starts it, so only the notice is printed and no
                // highscore screen opens.
                Assert.Contains("Saving/Loading of Highscores | is disabled in Trial Mode.", run.Output);
                Assert.Empty(run.Screens.OfType<HighscoreScreen>());
            }
            using (GameRun run = new GameRun())
            {
                Guide.SimulateTrialMode = false;
                LastRound(run);
                // Seat 0's 20 plus this round's point gives 21 at the head of the Easy table, and
                // the table is kept at ten entries.
                Assert.Equal("Player 1", GameGlobals.lstHighscoresEasy[0].PlayerName);
                Assert.Equal(21, GameGlobals.lstHighscoresEasy[0].Score);
                Assert.Equal(10, GameGlobals.lstHighscoresEasy.Count);
                // The table is written as XML in a folder named after the game under the run's
                // save folder.
                string file = File.ReadAllText(Path.Combine(run.SaveFolder, GameGlobals.GameName, GameGlobals.GameHighscoreName));
                Assert.Contains("<PlayerName>Player 1</PlayerName>", file);
                Assert.Contains("NEW HIGHSCORE", run.Output);
                Assert.Single(run.Screens.OfType<HighscoreScreen>());
            }
        }

        [Fact]
        public void Job09_PauseResumesRestartsAndExitsToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                run.ToNewGame(1);
                run.ToPlaying();
                run.Play("Escape", "30");
                Assert.Equal(GameEnums.GameState.Playing, GameGlobals.currentGameState);
                Assert.Contains("Resume | New Game | Audio Settings | How to Play | Exit Game", run.Screen);
                // Y from the pause menu opens How to Play on page 1 of 7; the two Enters then
                // close it and resume from the pause menu.
                run.Play("Y", "30");
                Assert.Contains("1 / 7", run.Screen);
                run.Play("Enter", "30", "Enter", "30");
                Assert.Empty(run.Screens.OfType<PauseMenuScreen>());

                // New Game starts afresh at once.
                run.Seat(0).Score = 5;
                run.Play("Escape", "30", "Down", "", "Enter", "30");
                Assert.Equal(0, run.Seat(0).Score);
                Assert.True(GameRun.Get<bool>(run.Gameplay, "LevelCountdownStart"));

                run.ToPlaying();
                // Up from Resume wraps to Exit Game, the last item, which asks for confirmation
                // first.
                run.Play("Escape", "30", "Up", "", "Enter", "30");
                Assert.Contains("Are you sure you want to | Exit your current game?", run.Screen);
                run.Play("Enter", "60");
                Assert.Equal(GameEnums.GameState.StartScreen, GameGlobals.currentGameState);
                Assert.All(GameGlobals.players, p => Assert.True(p.IsBot));
                Assert.Equal("[press start]", run.Screen);
            }
        }

        [Fact]
        public void Job10_HighscoresFromTheMenuPageThroughTheTables()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // One Down from New Game selects Highscores.
                run.Play("Down", "", "Enter", "30");
                Assert.Contains("TOP HaXors | Survival", run.Screen);
                Assert.Contains("is disabled in Trial Mode.", run.Screen);
                run.Play("Escape", "30", "Enter", "30");
                Assert.Empty(run.Screens.OfType<HighscoreScreen>());
                // In trial mode nothing is written: the save folder is not even created.
                Assert.False(Directory.Exists(run.SaveFolder));

                Guide.SimulateTrialMode = false;
                // With trial off the same Enter reopens Highscores and now creates the file
                // holding the default table.
                run.Play("Enter", "30");
                Assert.True(File.Exists(Path.Combine(run.SaveFolder, GameGlobals.GameName, GameGlobals.GameHighscoreName)));
                Assert.Contains("Jonathan | 10 | Adrian | 9", run.Screen);
                // LeftAlt from Survival wraps back to Expert; two RightAlts then go Expert to
                // Survival to Easy.
                run.Play("LeftAlt", "5");
                Assert.Contains("| Expert | Close", run.Screen);
                run.Play("RightAlt", "5", "RightAlt", "5");
                Assert.Contains("| Easy | Close", run.Screen);
                run.Play("Enter", "30");
                Assert.Empty(run.Screens.OfType<HighscoreScreen>());
            }
        }

        [Fact]
        public void Job11_HowToPlayPagesWrapAndClose()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                run.Play("Y", "30");
                Assert.EndsWith("1 / 7", run.Screen);
                // Left on page 1 wraps to page 7; two Rights then go 7 to 1 to 2.
                run.Play("Left", "5");
                Assert.EndsWith("7 / 7", run.Screen);
                run.Play("Right", "5", "Right", "5");
                Assert.EndsWith("2 / 7", run.Screen);
                run.Play("Escape", "30");
                Assert.Empty(run.Screens.OfType<ControlsScreen>());
            }
        }

        [Fact]
        public void Job12_CreditsOpenAndClose()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Three Downs from New Game reach Credits, index 3 of MainMenu.
                run.Play("Down", "", "Down", "", "Down", "", "Enter", "30");
                Assert.Contains("| Credits |", run.Screen);
                run.Play("Escape", "30");
                Assert.Empty(run.Screens.OfType<CreditsScreen>());
            }
        }

        /// <summary>
        /// Reads a static MusicManager field by name through reflection with GameRun.Any as binding
        /// flags; GetValue(null) serves only a static field, and a name not found makes GetField
        /// return null, so the call throws NullReferenceException.
        /// </summary>
        static AudioCategory Category(string field)
        {
            return (AudioCategory)typeof(MusicManager).GetField(field, GameRun.Any).GetValue(null);
        }

        [Fact]
        public void Job13_AudioSettingsStepTheVolumesWithinZeroAndOne()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Three Ups from New Game go Quit, Unlock Game, Audio Settings.
                run.Play("Up", "", "Up", "", "Up", "", "Enter", "30");
                Assert.Contains("Music | Effects", run.Screen);
                run.Play("Left*5", "");
                // The third argument is xUnit's precision: both values are rounded to three
                // decimals before comparing, so float error from repeated steps does not count.
                Assert.Equal(0.95f, GameGlobals.musicvolume, 3);
                // The volume must reach the MusicManager audio category as well as GameGlobals.
                Assert.Equal(0.95f, Category("musiccategory").Volume, 3);

                // Cleared so the yellowclick count covers only the effects steps.
                run.ClearOutput();
                run.Play("Down", "", "Right*3", "", "Left*2", "");
                Assert.Equal(0.98f, GameGlobals.soundeffectsVolume, 3);
                Assert.Equal(0.98f, Category("soundfxcategory").Volume, 3);
                Assert.Equal(3, run.Output.Split('\n').Count(l => l == "sound: yellowclick"));
                run.Play("Enter", "30");
                Assert.Empty(run.Screens.OfType<OptionsScreen>());
            }
        }

        [Fact]
        public void Job14_UnlockAsksForLiveWhichRefusesSoTheGameStaysInTrial()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Two Ups from New Game select Unlock Game.
                run.Play("Up", "", "Up", "", "Enter", "30");
                Assert.Contains("You will need to sign into | XBOX Live", run.Screen);
                run.Play("Enter", "30");
                // Live refuses, so once the message is closed the game is still in trial and still
                // offers Unlock Game.
                Assert.True(Guide.IsTrialMode);
                Assert.DoesNotContain("XBOX Live", run.Screen);
                Assert.Contains("Unlock Game", run.Screen);
            }
        }

        [Fact]
        public void Job15_QuitAsksFirstAndYesEndsTheProgram()
        {
            using (GameRun run = new GameRun())
            {
                run.ToTitle();
                // Escape on the title opens the quit box over it, so the frame shows the title
                // text first, then the box.
                run.Play("Escape", "30");
                Assert.Equal("[press start] | Are you sure you want | to exit the game? | Yes | No", run.Screen);
                // No hands the input back to the title, where Escape asks again.
                run.Play("Escape", "30", "Escape", "30");
                Assert.False(run.Exited);
                // After No and a second Escape exactly one box is open, so No closed the first
                // rather than leaving it stacked.
                Assert.Single(run.Screens.OfType<MessageBoxScreen>());
                // Enter alone, with no number after it, selects Yes and ends the run.
                run.Play("Enter");
                Assert.True(run.Exited);
            }
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Up from New Game wraps to Quit, which asks the same question from the menu.
                run.Play("Up", "", "Enter", "30");
                Assert.Contains("Are you sure you want | to exit the game?", run.Screen);
                run.Play("Enter");
                Assert.True(run.Exited);
            }
        }

        [Fact]
        public void Job16_BackingOutOfSetupMakesEverySeatAnEasyBot()
        {
            using (GameRun run = new GameRun())
            {
                run.ToSetup();
                // Seat 0 joins first so the test shows that backing out also turns a joined human
                // back into a bot.
                run.Play("X", "5", "Escape", "60");
                Assert.Equal(GameEnums.GameState.StartScreen, GameGlobals.currentGameState);
                Assert.Equal(new[] { "Green (Easy)", "Red (Easy)", "Blue (Easy)", "Yellow (Easy)" }, GameGlobals.players.Select(p => p.Name));
                Assert.All(GameGlobals.players, p => Assert.True(p.IsBot));
                Assert.Empty(run.Screens.OfType<MainMenuScreen>());
                Assert.True(GameGlobals.cueMusicMenu.IsPlaying);
                Assert.Equal("[press start]", run.Screen);
            }
        }
    }
}
