/*
 * Hosts the fish game in a 480 by 800 window and passes each framework lifecycle call on to one
 * GameActivity object. Every Update first turns the left mouse button into a single-finger touch
 * through a private TouchPanel method found by reflection. It then records whether Back or Escape
 * is held, advances the game by the elapsed seconds, and exits once the game sets its exit flag.
 * Draw clears to black before the game draws.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace FlappyFish
{
    public class CFlappyFishGame : Game
    {
        GraphicsDeviceManager graphics;
        public GameActivity mainGame;
        private bool mouseDown;
        /// <summary>
        /// The method is looked up once, by its exact parameter types, and is invoked as a static
        /// method, which is why the call below passes a null target.
        /// </summary>
        private static MethodInfo addTouchEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.Static | BindingFlags.NonPublic, null,
            new Type[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        public CFlappyFishGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;
            Content.RootDirectory = "Content";
            mainGame = new GameActivity(Content);
        }

        protected override void Initialize()
        {
            TouchPanel.EnableMouseTouchPoint = true;
            TouchPanel.EnableMouseGestures = true;
            // The SpriteBatch needs GraphicsDevice, which exists by the time Initialize runs but
            // not in the constructor.
            mainGame.Initialize(new SpriteBatch(GraphicsDevice));
            base.Initialize();
        }

        protected override void LoadContent()
        {
            mainGame.LoadContent();
        }

        protected override void UnloadContent()
        {
            mainGame.UnloadContent();
        }

        // the touch screen: the left mouse button is one finger, as MonoGame's Windows platform feeds it
        public void addMouseTouch(MouseState mouse)
        {
            bool down = (mouse.LeftButton == ButtonState.Pressed);
            // Nothing is sent while the button stays up. A press gives Pressed, each held frame
            // gives Moved, and the first frame after release gives one Released.
            if (down || mouseDown)
            {
                TouchLocationState state = TouchLocationState.Released;
                if (down)
                {
                    state = mouseDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
                }
                // The touch id is always 0, so only one touch point ever exists.
                addTouchEvent.Invoke(null, new object[] { 0, state, new Vector2(mouse.X, mouse.Y), true });
            }
            mouseDown = down;
        }

        protected override void Update(GameTime gameTime)
        {
            addMouseTouch(Mouse.GetState());
            // Copying the old value before reading the new one lets the two fields show a change
            // from one frame to the next.
            mainGame.previousBackKeyPressed = mainGame.currentBackKeyPressed;
            mainGame.currentBackKeyPressed = (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed) || Keyboard.GetState().IsKeyDown(Keys.Escape);
            mainGame.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            // This check runs after Update, so a flag set during this frame's update is seen in
            // the same frame.
            if (mainGame.exitGame)
            {
                Exit();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            mainGame.Draw();
            base.Draw(gameTime);
        }

        protected override void OnActivated(object sender, EventArgs args)
        {
            mainGame.OnActivated();
            base.OnActivated(sender, args);
        }

        protected override void OnDeactivated(object sender, EventArgs args)
        {
            mainGame.OnDeactivated();
            base.OnDeactivated(sender, args);
        }

        static void Main()
        {
            using (CFlappyFishGame game = new CFlappyFishGame())
            {
                game.Run();
            }
        }
    }
}
