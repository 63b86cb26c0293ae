// Stand-in for XNA 3.1's Keyboard: reports the keys typed in the terminal that runs the game, each down for one
// frame with its Shift/Alt/Ctrl as LeftShift/LeftAlt/LeftControl, plus the keys a test holds.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private static readonly object sync = new object();
        private static readonly Queue<Keys[]> typed = new Queue<Keys[]>();
        private static readonly HashSet<Keys> held = new HashSet<Keys>();
        private static Keys[] frameKeys = new Keys[0];
        private static Thread reader;

        public static KeyboardState GetState()
        {
            lock (sync)
            {
                var keys = new List<Keys>(held);
                keys.AddRange(frameKeys);
                return new KeyboardState(keys.ToArray());
            }
        }

        // Test hooks: held keys stay down across frames until released.
        public static void Hold(params Keys[] keys)
        {
            lock (sync)
            {
                held.UnionWith(keys);
            }
        }

        public static void Release(params Keys[] keys)
        {
            lock (sync)
            {
                held.ExceptWith(keys);
            }
        }

        // Called by Game at the start of every step: a typed key is down in the frame after it was typed and up in
        // the one after that, so the same key typed twice reads as two presses.
        internal static void NextFrame()
        {
            lock (sync)
            {
                if (frameKeys.Length > 0 || typed.Count == 0)
                    frameKeys = new Keys[0];
                else
                    frameKeys = typed.Dequeue();
            }
        }

        // Called once by Game.Run: reads the terminal's keys on a background thread.
        internal static void StartTerminal()
        {
            lock (sync)
            {
                if (reader != null || Console.IsInputRedirected)
                    return;
                reader = new Thread(ReadTerminal) { IsBackground = true, Name = "Keyboard" };
                reader.Start();
            }
        }

        private static void ReadTerminal()
        {
            try
            {
                while (true)
                {
                    Keys[] keys = FromConsole(Console.ReadKey(true));
                    if (keys != null)
                    {
                        lock (sync)
                        {
                            typed.Enqueue(keys);
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // no console to read from
            }
        }

        // ConsoleKey uses the same virtual-key codes as Keys; keys the stand-in does not know are dropped.
        private static Keys[] FromConsole(ConsoleKeyInfo info)
        {
            var key = (Keys)(int)info.Key;
            if (!Enum.IsDefined(key))
                return null;
            var keys = new List<Keys> { key };
            if ((info.Modifiers & ConsoleModifiers.Shift) != 0)
                keys.Add(Keys.LeftShift);
            if ((info.Modifiers & ConsoleModifiers.Alt) != 0)
                keys.Add(Keys.LeftAlt);
            if ((info.Modifiers & ConsoleModifiers.Control) != 0)
                keys.Add(Keys.LeftControl);
            return keys.ToArray();
        }
    }
}
