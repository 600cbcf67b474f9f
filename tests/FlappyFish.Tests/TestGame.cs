/*
 * Test helpers that build a game, drive it frame by frame with made-up mouse input, and read back
 * what it draws and plays. create runs one real frame so the game is started, and startGame then
 * steps mainGame directly until its gameLoop exists and the splash is gone. Each frame call pushes
 * a MouseState into the game's feed before calling Update, and tap, playUntil and the short frame
 * overload all go through it. screenshot captures a 480 by 800 buffer, which pixel and anyWhite
 * read after mapping native coordinates through GameActivity's scale and offsets.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using FlappyFish;
using Xunit;

// one game at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlappyFish.Tests
{
    // the game as the start runs it, stepped by the tests; input comes through the start's mouse feed
    public static class TestGame
    {
        /// <summary>
        /// the time handed to each Update; playUntil counts it against its seconds, so one second
        /// is 20 frames.
        /// </summary>
        public const float frameTime = 0.05f;

        // the placeholder colours of Content/gfx
        public static readonly Color Splash = new Color(0x40, 0x20, 0x60);
        public static readonly Color Background = new Color(0x40, 0x80, 0xC0);
        public static readonly Color Logo = new Color(0xFF, 0xD0, 0x00);
        public static readonly Color Play = new Color(0xE0, 0x30, 0x30);
        public static readonly Color Bubble = new Color(0xE0, 0xF0, 0xFF);
        public static readonly Color Banner = new Color(0xD0, 0xD0, 0xD0);

        /// <summary>
        /// MonoGame's internal static list of sound instances now playing, read by playingSounds.
        /// </summary>
        private static FieldInfo playingInstances = typeof(SoundEffect).Assembly
            .GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool")
            .GetField("_playingInstances", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// looked up by name among public and non-public statics; create invokes it with no
        /// instance and no arguments.
        /// </summary>
        private static MethodInfo startSound = typeof(SoundEffect).Assembly
            .GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
            .GetMethod("EnsureInitialized", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        // a started game showing its splash screen (one frame run)
        public static CFlappyFishGame create()
        {
            CFlappyFishGame game = new CFlappyFishGame();
            // MonoGame shuts OpenAL down with a disposed game and does not start it again for the next one
            startSound.Invoke(null, null);
            game.IsFixedTimeStep = false;
            game.RunOneFrame();
            return game;
        }

        // a started game on its menu, the splash faded out
        public static CFlappyFishGame startGame()
        {
            CFlappyFishGame game = create();
            // steps until the menu's loop exists, with no limit on the number of steps.
            while (game.mainGame.gameLoop == null)
            {
                game.mainGame.Update(frameTime);
            }
            // one more frame, then a one-second step so the fade ends in a single update.
            game.mainGame.Update(frameTime);
            game.mainGame.Update(1.0f);
            return game;
        }

        // the centre of the obstacles' gap from now on
        public static FixedRandom gapAt(CFlappyFishGame game, int height)
        {
            // every Next(min, max) the game makes from now on returns height, so the gap centre is
            // fixed.
            FixedRandom random = new FixedRandom();
            random.height = height;
            game.mainGame.random = random;
            return random;
        }

        public static Vector2 onScreen(float nativeX, float nativeY)
        {
            // adds the offset before scaling: with a scale of 2 and offsets of 10 and 0, native
            // (100, 50) lands at (220, 100).
            return new Vector2((nativeX + GameActivity.scaledXOffset) * GameActivity.scaleFactor, (nativeY + GameActivity.scaledYOffset) * GameActivity.scaleFactor);
        }

        public static void frame(CFlappyFishGame game, bool down, Vector2 position, float time)
        {
            ButtonState left = down ? ButtonState.Pressed : ButtonState.Released;
            // the position is truncated to whole pixels; only the left button follows down.
            game.addMouseTouch(new MouseState((int)position.X, (int)position.Y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            game.mainGame.Update(time);
        }

        public static void frame(CFlappyFishGame game, bool down)
        {
            // a fixed screen point, not passed through onScreen.
            frame(game, down, new Vector2(240, 700), frameTime);
        }

        // pressed, released, and the frame that sees the release
        public static void tap(CFlappyFishGame game, Vector2 position)
        {
            frame(game, true, position, frameTime);
            frame(game, false, position, frameTime);
            frame(game, false, position, frameTime);
        }

        public static void playUntil(CFlappyFishGame game, Func<bool> done, float seconds)
        {
            // done is checked before each frame, so nothing runs if it already holds.
            for (float time = 0; time < seconds && !done(); time += frameTime)
            {
                frame(game, false);
            }
        }

        public static Color[] screenshot(CFlappyFishGame game)
        {
            Color[] shot = new Color[480 * 800];
            // cleared to black first so pixels the game leaves undrawn read as black.
            game.GraphicsDevice.Clear(Color.Black);
            game.mainGame.Draw();
            // the array must hold exactly the back buffer's 480 by 800 pixels.
            game.GraphicsDevice.GetBackBufferData(shot);
            return shot;
        }

        public static Color pixel(Color[] shot, Vector2 position)
        {
            // row-major: (10, 2) reads index 2 * 480 + 10 = 970.
            return shot[(int)position.Y * 480 + (int)position.X];
        }

        public static bool anyWhite(Color[] shot, Rectangle nativeArea)
        {
            for (int x = nativeArea.Left; x < nativeArea.Right; x++)
            {
                for (int y = nativeArea.Top; y < nativeArea.Bottom; y++)
                {
                    Color c = pixel(shot, onScreen(x, y));
                    // each channel must exceed 200, so Bubble and also Banner (208 per channel)
                    // count as white.
                    if (c.R > 200 && c.G > 200 && c.B > 200)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static int playingSounds()
        {
            return ((IList)playingInstances.GetValue(null)).Count;
        }

        public static string output(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                // restored even when the action throws; the exception then propagates and the
                // captured text is lost.
                Console.SetOut(console);
            }
            return writer.ToString();
        }

        public static void deleteFile(string name)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // a missing file is left alone rather than treated as an error.
                if (store.FileExists(name))
                {
                    store.DeleteFile(name);
                }
            }
        }
    }

    // the obstacles' gap centre chosen by the test; bubbles rise straight, grass comes at once
    public class FixedRandom : Random
    {
        public int height;

        public override int Next(int minValue, int maxValue)
        {
            // the bounds are ignored, so height need not lie in the range the game asks for.
            return height;
        }

        public override int Next(int maxValue)
        {
            // every single-bound draw gives 0.
            return 0;
        }
    }
}
