// Stand-in for XNA 3.1 input (Microsoft.Xna.Framework.Input), written for this machine where the
// framework is not served. The keyboard and the four pads are fed by lines of text (InputLines):
// Game.Run reads them from standard input, tests feed them through the same queue. Each line is
// one update's input: its tokens are held for that update, then released. A token is a Keys name
// (Enter, Escape, Up, X, LeftAlt, ...) or a pad, a dot and a Buttons name (P2.Start, P1.DPadDown,
// P1.LeftThumbstickRight for the left stick fully over); "token*N" holds it for N updates; a line
// holding only a number N is N updates with nothing pressed. A pad is connected once named.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None,
        Back, Tab, Enter, Escape, Space,
        Left, Up, Right, Down,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
    }

    public enum Buttons
    {
        DPadUp, DPadDown, DPadLeft, DPadRight,
        Start, Back,
        LeftStick, RightStick, LeftShoulder, RightShoulder, BigButton,
        A, B, X, Y,
        LeftTrigger, RightTrigger,
        LeftThumbstickLeft, LeftThumbstickRight, LeftThumbstickUp, LeftThumbstickDown,
        RightThumbstickLeft, RightThumbstickRight, RightThumbstickUp, RightThumbstickDown,
    }

    public struct KeyboardState
    {
        readonly HashSet<Keys> down;

        internal KeyboardState(HashSet<Keys> down) { this.down = down; }

        public bool IsKeyDown(Keys key) { return down != null && down.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left) : this() { Left = left; }

        public Vector2 Left { get; private set; }
    }

    public struct GamePadState
    {
        readonly HashSet<Buttons> down;

        internal GamePadState(bool isConnected, HashSet<Buttons> down)
        {
            IsConnected = isConnected;
            this.down = down;
            ThumbSticks = new GamePadThumbSticks(new Vector2(
                (down.Contains(Buttons.LeftThumbstickRight) ? 1 : 0) - (down.Contains(Buttons.LeftThumbstickLeft) ? 1 : 0),
                (down.Contains(Buttons.LeftThumbstickUp) ? 1 : 0) - (down.Contains(Buttons.LeftThumbstickDown) ? 1 : 0)));
        }

        public bool IsConnected { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }

        public bool IsButtonDown(Buttons button) { return down != null && down.Contains(button); }
        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() { return InputLines.Keyboard(); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return InputLines.Pad((int)playerIndex); }
    }

    /// <summary>The queue of input lines and the device state of the current update.</summary>
    public static class InputLines
    {
        static readonly object sync = new object();
        static readonly Queue<string> lines = new Queue<string>();
        static readonly Dictionary<string, int> held = new Dictionary<string, int>();
        static int idleUpdates;
        static HashSet<Keys> keys = new HashSet<Keys>();
        static HashSet<Buttons>[] pads = NoButtons();
        static readonly bool[] connected = new bool[4];

        /// <summary>Queues one line; it is taken when every line before it has run out.</summary>
        public static void Feed(string line)
        {
            lock (sync)
                lines.Enqueue(line);
        }

        /// <summary>Drops queued lines, releases everything and disconnects the pads.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                lines.Clear();
                held.Clear();
                idleUpdates = 0;
                keys = new HashSet<Keys>();
                pads = NoButtons();
                Array.Clear(connected, 0, connected.Length);
            }
        }

        /// <summary>True once every queued line has been taken and has run out.</summary>
        internal static bool Done
        {
            get
            {
                lock (sync)
                    return lines.Count == 0 && held.Count == 0 && idleUpdates == 0;
            }
        }

        /// <summary>Moves on one update: the current line goes on, or the next one starts.</summary>
        internal static void NextUpdate()
        {
            lock (sync)
            {
                if (held.Count == 0 && idleUpdates == 0 && lines.Count > 0)
                    Start(lines.Dequeue());

                HashSet<Keys> newKeys = new HashSet<Keys>();
                HashSet<Buttons>[] newPads = NoButtons();
                if (idleUpdates > 0)
                {
                    idleUpdates--;
                }
                else
                {
                    foreach (string token in new List<string>(held.Keys))
                    {
                        Press(token, newKeys, newPads);
                        if (--held[token] == 0)
                            held.Remove(token);
                    }
                }
                keys = newKeys;
                pads = newPads;
            }
        }

        internal static KeyboardState Keyboard()
        {
            lock (sync)
                return new KeyboardState(keys);
        }

        internal static GamePadState Pad(int index)
        {
            lock (sync)
                return new GamePadState(connected[index], pads[index]);
        }

        static void Start(string line)
        {
            string text = line.Trim();
            int updates;
            if (text.Length == 0)
            {
                idleUpdates = 1;
                return;
            }
            if (int.TryParse(text, out updates))
            {
                idleUpdates = updates;
                return;
            }
            foreach (string part in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                string token = part;
                int times = 1;
                int star = part.IndexOf('*');
                if (star > 0 && int.TryParse(part.Substring(star + 1), out times))
                    token = part.Substring(0, star);
                int pad = PadOf(token);
                if (pad >= 0)
                    connected[pad] = true;
                if (times > 0)
                    held[token] = times;
            }
        }

        static int PadOf(string token)
        {
            if (token.Length > 3 && token[0] == 'P' && token[2] == '.' && token[1] >= '1' && token[1] <= '4')
                return token[1] - '1';
            return -1;
        }

        static void Press(string token, HashSet<Keys> newKeys, HashSet<Buttons>[] newPads)
        {
            int pad = PadOf(token);
            Keys key;
            Buttons button;
            if (pad >= 0 && Enum.TryParse(token.Substring(3), out button))
                newPads[pad].Add(button);
            else if (pad < 0 && Enum.TryParse(token, out key))
                newKeys.Add(key);
            else
                Console.Error.WriteLine("input: unknown token " + token);
        }

        static HashSet<Buttons>[] NoButtons()
        {
            return new[] { new HashSet<Buttons>(), new HashSet<Buttons>(), new HashSet<Buttons>(), new HashSet<Buttons>() };
        }
    }
}
