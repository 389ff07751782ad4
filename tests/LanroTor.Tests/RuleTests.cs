/*
 * Exercises the gameplay rules directly on the GameplayScreen that GameRun brings up at the title.
 * Each test builds state by hand, with links from Link, lit nodes from Light and seat fields from
 * Seat, then calls a screen method by name and asserts on the board, on GameGlobals.players or on
 * the screen left on top. xUnit builds a new instance for every test, so the constructor and
 * Dispose wrap each test. The board is seven by seven and is addressed as board[x, y].
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using Color = LanroTor.GameEnums.PlayerColor;

namespace LanroTor.Tests
{
    /// <summary>
    /// The rules the jobs rest on, called on the game's own GameplayScreen as it stands on the
    /// title, with nothing ticking in between.
    /// </summary>
    public class RuleTests : IDisposable
    {
        readonly GameRun run;
        readonly GameplayScreen game;
        readonly GameBoard[,] board;
        readonly List<Connections> links;

        public RuleTests()
        {
            run = new GameRun();
            run.ToTitle();
            game = run.Gameplay;
            board = GameRun.Get<GameBoard[,]>(game, "gameboard");
            links = GameRun.Get<List<Connections>>(game, "nodeConnections");
            // Every test starts with no links, whatever the title left in the list.
            links.Clear();
        }

        public void Dispose() { run.Dispose(); }

        /// <summary>A link drawn from (ax, ay) to (bx, by), owned by one colour or neutral (Empty).</summary>
        void Link(int ax, int ay, int bx, int by, Color color)
        {
            Connections link = new Connections();
            link.nodeA = board[ax, ay].node;
            link.nodeB = board[bx, by].node;
            // Empty sets all four flags, yet CountConnections is expected to count such a neutral
            // link for no colour.
            link.bGreen = color == Color.Green || color == Color.Empty;
            link.bRed = color == Color.Red || color == Color.Empty;
            link.bBlue = color == Color.Blue || color == Color.Empty;
            link.bYellow = color == Color.Yellow || color == Color.Empty;
            links.Add(link);
        }

        void Place(int x, int y, Color color)
        {
            // ClearConnections runs before every placement, as it does before each
            // CountConnections call in the tests.
            GameRun.Call(game, "ClearConnections");
            GameRun.Call(game, "ChangeLight", x, y, color);
        }

        void Light(Color color, int count, ref int next)
        {
            // Lights count nodes from index next, column by column. Index i is board[i / 7, i %
            // 7], so 0 to 6 fill x = 0 and 7 starts x = 1. next is left one past the last node
            // lit, so the following call carries on from there.
            for (int i = 0; i < count; i++, next++)
                board[next / 7, next % 7].light = color;
        }

        /// <summary>
        /// The round result is read from the message box that CheckForWinner leaves on top.
        /// </summary>
        MessageBoxScreen RoundBox() { return run.Top<MessageBoxScreen>(); }

        [Fact]
        public void AFillFollowsEachLinkOnceAndEndsOnALoop()
        {
            Link(1, 6, 2, 6, Color.Red);
            // The fill crosses the red link to (2,6), clears its redClick, and stops there because
            // no link reaches (3,6).
            Place(1, 6, Color.Green);
            Assert.Equal(Color.Green, board[2, 6].light);
            Assert.False(board[2, 6].redClick);
            Assert.Equal(Color.Empty, board[3, 6].light);

            // Four links round a square lead back to where the fill began.
            links.Clear();
            // The four links close a loop from (3,3) back to (3,3). Place must return, and it must
            // turn every corner yellow.
            Link(3, 3, 4, 3, Color.Blue);
            Link(4, 3, 4, 4, Color.Blue);
            Link(4, 4, 3, 4, Color.Blue);
            Link(3, 4, 3, 3, Color.Blue);
            Place(3, 3, Color.Yellow);
            Assert.All(new[] { board[3, 3], board[4, 3], board[4, 4], board[3, 4] }, n => Assert.Equal(Color.Yellow, n.light));
        }

        [Fact]
        public void CountConnectionsCountsOnlyTheLinksOfTheColourAsked()
        {
            Link(3, 3, 4, 3, Color.Red);
            Link(3, 3, 3, 4, Color.Red);
            Link(3, 3, 2, 3, Color.Green);
            Link(3, 3, 3, 2, Color.Empty);
            int node = board[3, 3].node;
            // Of the four links at (3,3), two are red, one is green and one is neutral. Red counts
            // 2, Green 1 and Blue 0.
            Assert.Equal(2, (int)GameRun.Call(game, "CountConnections", node, Color.Red));
            GameRun.Call(game, "ClearConnections");
            Assert.Equal(1, (int)GameRun.Call(game, "CountConnections", node, Color.Green));
            GameRun.Call(game, "ClearConnections");
            Assert.Equal(0, (int)GameRun.Call(game, "CountConnections", node, Color.Blue));

            // A link back from a neighbour is counted once, and the count ends.
            Link(4, 3, 3, 3, Color.Red);
            // Adding the red link from (4,3) back to (3,3) raises the red count from 2 to 3 and
            // does not loop.
            GameRun.Call(game, "ClearConnections");
            Assert.Equal(3, (int)GameRun.Call(game, "CountConnections", node, Color.Red));
        }

        [Fact]
        public void ARoundRewardsTheMostNodesAndAFourthStrikeEliminates()
        {
            int next = 0;
            // Green lights (0,0) to (0,2), Red (0,3) to (0,5) and Blue (0,6); Yellow lights none.
            Light(Color.Green, 3, ref next);
            Light(Color.Red, 3, ref next);
            Light(Color.Blue, 1, ref next);
            run.Seat(0).Strikes = 1;
            run.Seat(3).Strikes = 3;

            GameRun.Call(game, "CheckForWinner");
            // Green and Red tie on three nodes, and each scores one.
            Assert.Equal(new[] { 1, 1, 0, 0 }, GameGlobals.players.Select(p => p.Score));
            // Green's strike falls from 1 to 0 and Blue's rises from 0 to 1. Yellow stays at 3 but
            // is marked eliminated.
            Assert.Equal(new[] { 0, 0, 1, 3 }, GameGlobals.players.Select(p => p.Strikes));
            Assert.Equal(new[] { false, false, false, true }, GameGlobals.players.Select(p => p.Eliminated));
            Assert.Equal("HaXors\nGreen (Easy)\nRed (Easy)\n\nLooZ3rs\nBlue (Easy)\nYellow (Easy) Eliminated", GameRun.Get<string>(RoundBox(), "message"));
            Assert.False(GameRun.Get<bool>(game, "GameOver"));

            // The round ends at once when the board is full, chips or not.
            Light(Color.Green, 49 - next, ref next);
            // next is 7 here, so 42 more green nodes fill all 49. CheckForOpenBoard returns false,
            // and every player is done.
            Assert.False((bool)GameRun.Call(game, "CheckForOpenBoard"));
            Assert.All(GameGlobals.players, p => Assert.True(p.done));
        }

        [Fact]
        public void SurvivalBringsTheEliminatedBackOneLevelHarderAndRoundsGrowToTheirCaps()
        {
            // Every seat starts on three strikes. Yellow alone lights a node, so the other three
            // take the eliminating strike.
            GameGlobals.gameMode = GameEnums.GameType.Survival;
            run.Seat(0).IsBot = false;
            run.Seat(3).IsBot = false;
            run.Seat(2).aiDifficulty = GameEnums.AIDifficulty.Expert;
            run.Seat(2).Name = "Blue (Expert)";
            foreach (Player seat in GameGlobals.players.Skip(1))
                seat.Strikes = 3;
            run.Seat(0).Strikes = 3;
            int next = 0;
            Light(Color.Yellow, 1, ref next);
            GameRun.Set(game, "nNodes", 23);
            GameRun.Set(game, "nChips", 6);

            GameRun.Call(game, "CheckForWinner");
            Assert.Equal(new[] { true, true, true, false }, GameGlobals.players.Select(p => p.Eliminated));
            // Accepting the round alert brings the eliminated seats back.
            GameRun.Call(game, "mbAlert_Accepted", null, EventArgs.Empty);

            // Green and Red move from Easy to Medium, and Blue, already Expert, stays Expert.
            Assert.Equal(new[] { "Green (Medium)", "Red (Medium)", "Blue (Expert)", "Yellow (Easy)" }, GameGlobals.players.Select(p => p.Name));
            // Seat 0 was human before elimination and returns as a bot.
            Assert.All(GameGlobals.players.Take(3), p => Assert.True(p.IsBot && !p.Eliminated));
            Assert.Equal(0, run.Seat(1).Strikes);
            Assert.Same(GameGlobals.texRubeX, run.Seat(1).picture);
            Assert.Equal(GameEnums.AIDifficulty.Expert, run.Seat(2).aiDifficulty);
            // nNodes stays 23, and every seat, Yellow included, gets 6 chips.
            Assert.Equal(23, GameRun.Get<int>(game, "nNodes"));
            Assert.All(GameGlobals.players, p => Assert.Equal(6, p.chipsLeft));
        }

        [Fact]
        public void AHighscoreGoesAboveAnEqualScoreAndAScoreBelowAllIsLeftOut()
        {
            Guide.SimulateTrialMode = false;
            GameGlobals.gameDifficulty = GameEnums.GameDifficulty.Hard;
            GameGlobals.storageDevice = new Microsoft.Xna.Framework.Storage.StorageDevice();
            // The Hard table holds 9, 5 and 3.
            Set(GameGlobals.lstHighscoresHard, 9, 5, 3);
            run.Seat(1).IsBot = false;
            run.Seat(1).Name = "Player 2";
            run.Seat(1).Score = 5;
            run.Seat(1).Eliminated = true;
            run.Seat(2).IsBot = false;
            run.Seat(2).Score = 2;
            run.Seat(2).Eliminated = true;

            // Seat 1 is human with 5 and ranks above the existing 5, pushing the 3 off the
            // three-row table. Seat 2 is human with 2, lower than every row, and is left out.
            GameRun.Call(game, "CheckForHighscore", 0);
            Assert.Equal(new[] { 9, 5, 5 }, GameGlobals.lstHighscoresHard.Select(h => h.Score));
            Assert.Equal("Player 2", GameGlobals.lstHighscoresHard[1].PlayerName);
            // Only the second seat's index field marks a row, row 1; the others hold -1.
            Assert.Equal(new[] { -1, 1, -1, -1 }, new[] { "selectedIndex", "selectedIndex2", "selectedIndex3", "selectedIndex4" }.Select(f => GameRun.Get<int>(run.Top<HighscoreScreen>(), f)));

            // Each seat is ranked once a game.
            GameRun.Call(game, "CheckForHighscore", 0);
            // A second call leaves the table unchanged, so seat 1 is not entered twice.
            Assert.Equal(new[] { 9, 5, 5 }, GameGlobals.lstHighscoresHard.Select(h => h.Score));
        }

        static void Set(List<Highscore> table, params int[] scores)
        {
            table.Clear();
            // Each row is named "P" followed by its score, so the row taken by a seat can be told
            // apart.
            table.AddRange(scores.Select(s => new Highscore { PlayerName = "P" + s, Score = s }));
        }

        [Fact]
        public void HighscoresAreWrittenReadBackAndABadFileIsReported()
        {
            GameGlobals.storageDevice = new Microsoft.Xna.Framework.Storage.StorageDevice();
            Set(GameGlobals.lstHighscoresMedium, 7, 4);
            GameRun.Call(game, "SaveHighscores");
            Set(GameGlobals.lstHighscoresMedium, 1);
            // The saved 7 and 4 replace the in-memory 1. The Easy table comes back with ten rows,
            // although this test never filled it.
            GameRun.Call(game, "LoadHighscores");
            Assert.Equal(new[] { 7, 4 }, GameGlobals.lstHighscoresMedium.Select(h => h.Score));
            Assert.Equal(10, GameGlobals.lstHighscoresEasy.Count);

            string file = Path.Combine(run.SaveFolder, GameGlobals.GameName, GameGlobals.GameHighscoreName);
            // Overwriting the saved file makes the next load fail. The failure is expected to drop
            // the storage device and show the error box.
            File.WriteAllText(file, "not xml");
            GameRun.Call(game, "LoadHighscores");
            Assert.Null(GameGlobals.storageDevice);
            Assert.Equal("There was a problem\nLoading Highscores", GameRun.Get<string>(run.Top<MessageBoxScreen>(), "message"));
        }

        [Fact]
        public void ABotAimsAtTheNodeWithMostLinksOfItsColourElseTheFirstFreeNode()
        {
            Player red = run.Seat(1);
            red.aiDifficulty = GameEnums.AIDifficulty.Medium;
            red.FirstMove = true;
            // On an empty board with no links, the Medium bot's first move targets (0,6).
            GameRun.Call(game, "AIMove", 1);
            Assert.Equal(new Point(0, 6), new Point(red.locTargetX, red.locTargetY));

            // Red's best node is (3,3), with two red links. Green's (5,5) has three links, but
            // they are not Red's colour and do not count.
            Link(3, 3, 4, 3, Color.Red);
            Link(3, 3, 3, 4, Color.Red);
            Link(5, 5, 5, 6, Color.Green);
            Link(5, 5, 6, 5, Color.Green);
            Link(5, 5, 4, 5, Color.Green);
            // redClick and FirstMove are both reset, so the second call starts the way the first
            // did.
            board[0, 6].redClick = false;
            red.FirstMove = true;
            GameRun.Call(game, "AIMove", 1);
            Assert.Equal(new Point(3, 3), new Point(red.locTargetX, red.locTargetY));
        }

        [Fact]
        public void TheSkySphereHasEveryVertexAtItsRadiusAndEveryIndexWithinIt()
        {
            // Five by five segments give 6 × 6 = 36 vertices and 5 × 5 quads. Each quad has two
            // triangles of three indices, 150 in all. Every vertex must lie within one decimal
            // place of the radius 10000, and TileUVs(16, 8) must bring the last vertex's texture
            // coordinate to (16, 8).
            SphereBox sphere = new SphereBox(10000, 5, 5);
            sphere.TileUVs(16, 8);
            Assert.Equal(36, sphere.vertices.Length);
            Assert.All(sphere.vertices, v => Assert.Equal(10000, Math.Sqrt(v.Position.X * v.Position.X + v.Position.Y * v.Position.Y + v.Position.Z * v.Position.Z), 1));
            Assert.Equal(new Vector2(16, 8), sphere.vertices.Last().TextureCoordinate);
            Assert.Equal(5 * 5 * 6, sphere.indices.Length);
            Assert.All(sphere.indices, i => Assert.InRange(i, 0, sphere.vertices.Length - 1));
        }
    }
}
