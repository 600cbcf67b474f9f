/*
 * Runs one screen in two states, switched by isDeath: a side-scrolling game session and a
 * game-over menu drawn over the still scene. LoadContent loads textures, animations and sounds,
 * and must run before draw or update. It also leaves the screen in the menu state. Each update
 * either fades the menu in and handles taps on its buttons, or it scrolls the layers, spawns and
 * moves blockers, moves the player and bubbles, and checks collisions and scoring. The nested
 * Player, Bubble and Blocker classes reach back through the game's gameLoop field to the shared
 * lists, clip boxes, speed and sounds. They queue removals that update applies after its loops.
 */
namespace FlappyFish
{
    using System;
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;
    using DradeVia;
    using Microsoft.Xna.Framework.Graphics;

    public class CGameLoopScreen:GameScreen
    {
        #region variables
        /// <summary>
        /// Rotation and scale origin for the bubble sprite, so a scaled bubble stays placed around
        /// its position rather than its corner.
        /// </summary>
        private Vector2 bubbleOrigin = new Vector2(8.0f, 8.0f);
        /// <summary>
        /// Each tap rectangle's top-left matches the draw position of its button, so a button that
        /// moves needs both values changed.
        /// </summary>
        private Rectangle buttonPlayRect = new Rectangle(88, 94, 130, 50);

        private Vector2 buttonPlayPos = new Vector2(88, 94);
        private Texture2D bubbleTexture;
        public Texture2D backGround;
        private Texture2D ground;
        private Texture2D paralax1;
        private Texture2D paralax2;
        private Texture2D buttonPlay;
        private CSound tap;
        private CSound hit;


        private Vector2 logoPos = new Vector2(37, 40);
        private Vector2 lastScorePos = new Vector2(76, 230);
        private Vector2 lastScoreTexturePos = new Vector2(50, 237);
        private Vector2 highscorePos = new Vector2(169, 230);
        private Vector2 highscoreTexturePos = new Vector2(129, 232);

        private Texture2D logoTexture;
        private Texture2D lastScoreTexture;
        private Texture2D highscoreTexture;
        private Rectangle buttonHighscoreRect = new Rectangle(104, 269, 64, 64);

        private Vector2 buttonHighscorePos = new Vector2(104, 269);
        private Rectangle buttonFaceBookRect = new Rectangle(49, 269, 32, 32);

        private Vector2 buttonFaceBookPos = new Vector2(49, 269);
        private Rectangle buttonMoreGamesRect = new Rectangle(158, 269, 32, 32);

        private Vector2 buttonMoreGamesPos = new Vector2(158, 269);
        private Rectangle buttonRadioFlappyRect = new Rectangle(64, 170, 48, 48);
        private Texture2D buttonHighscore;
        private Texture2D buttonGPlus;
        private Texture2D buttonFaceBook;
        private Texture2D buttonMoreGames;
        private Texture2D buttonRadioActive;
        private Texture2D buttonRadioInactive;

        private Vector2 buttonRadioFlappyPos = new Vector2(64, 170);
        private Rectangle buttonRadioNeonRect = new Rectangle(127, 170, 48, 48);

        private Vector2 buttonRadioNeonPos = new Vector2(127, 170);
        private Vector2 menuFlappyPos = new Vector2(72, 178);
        private Vector2 menuNeonPos = new Vector2(135, 178);
        private Vector2 scorePos = new Vector2(40, 40);
        private Vector2 grasPos = new Vector2(320, 180);

        private Texture2D upperBlock;
        private Texture2D lowerBlock;
        /// <summary>
        /// Public because Bubble.update adds itself here through the game's gameLoop field; the
        /// list is emptied after the bubble loop in update.
        /// </summary>
        public List<Bubble> removeBubbels = new List<Bubble>();
        private CAnimObject playerFlappyAnim;
        private CAnimObject playerNeonAnim;
        /// <summary>
        /// Collision box for skin 0. Its X is only set in reset, and Player.update rewrites its Y
        /// every frame around the player's position.
        /// </summary>
        public Rectangle clipRectFlappy = new Rectangle(88, 148, 25, 25);
        /// <summary>
        /// Neon collision box, 10 pixels shorter than the other one; Player.reset moves its X to
        /// 92.
        /// </summary>
        public Rectangle clipRectNeon = new Rectangle(88, 148, 25, 15);
        private GameActivity mainGame;
        private List<Bubble> bubbels = new List<Bubble>();
        private List<Blocker> blocker = new List<Blocker>();
        private List<Blocker> removeBlocker = new List<Blocker>();
        private SpriteBatch spriteBatch;
        public int score;
        private Texture2D grasTexture;
        /// <summary>
        /// Opacity of the menu overlay. Death sets it to 0 and update raises it, and menu taps are
        /// ignored until it reaches 1.
        /// </summary>
        private float GameOverAlpha = 1.0f;
        /// <summary>
        /// Countdown that must run out before the grass can come back; randomGras refills it.
        /// </summary>
        private float grasTimer = 0;
        private Player player;
        /// <summary>
        /// Scratch vector, overwritten before each use in draw to place the second copy of a tiled
        /// layer.
        /// </summary>
        private Vector2 tmpVector = new Vector2();
        private Vector2 groundPos = new Vector2(0, 304);
        private Vector2 paralax1Pos = new Vector2(0, 220);
        private Vector2 paralax2Pos = new Vector2(0, 270);
        private float nextBlocker = 0;
        /// <summary>
        /// Scroll accumulator for spawning blockers; after each spawn check it lies between -128
        /// and 0.
        /// </summary>
        private float xPos = 0;
        private Color tmpColor = new Color();
        /// <summary>
        /// 0 selects the flappy skin, and any other value selects neon, for drawing, collision
        /// boxes and player speeds.
        /// </summary>
        int playerIndex = 0;
        /// <summary>
        /// Horizontal scroll speed in pixels per time unit, shared with Blocker.update; reset and
        /// LoadContent set it to 50.
        /// </summary>
        private float XSpeed = 0;
        /// <summary>
        /// Starts true, so the first frames show the menu; it also marks the state after a death or
        /// a back press.
        /// </summary>
        public bool isDeath = true;
        #endregion


        #region init
        /// <summary>
        /// Only stores the game, its sprite batch and a new Player; textures, animations and sounds
        /// come from LoadContent, which draw and update rely on.
        /// </summary>
        public CGameLoopScreen(GameActivity mGame)
        {
            mainGame = mGame;
            spriteBatch = mainGame.spriteBatch;
            player = new Player(mainGame);
        }

        #endregion
        #region draw
        /// <summary>
        /// Draws back to front: background, both parallax layers, blockers, player, bubbles, grass,
        /// ground, and then the menu or the live score.
        /// </summary>
        public void draw(Color defaultSceneColor)
        {
            spriteBatch.Begin(GameActivity.orthoMatrix);
            spriteBatch.Draw(backGround, Vector2.Zero, defaultSceneColor);

            spriteBatch.Draw(paralax1, paralax1Pos, defaultSceneColor);
            // Each tiled layer is drawn twice, 512 apart. With paralax1Pos.X at -300 the copies
            // land at -300 and 212, and update wraps X by 512 before it passes -512.
            tmpVector.X = paralax1Pos.X + 512;
            tmpVector.Y = paralax1Pos.Y;
            spriteBatch.Draw(paralax1, tmpVector, defaultSceneColor);

            spriteBatch.Draw(paralax2, paralax2Pos, defaultSceneColor);
            tmpVector.X = paralax2Pos.X + 512;
            tmpVector.Y = paralax2Pos.Y;
            spriteBatch.Draw(paralax2, tmpVector, defaultSceneColor);


            foreach (Blocker bloc in blocker)
            {
                spriteBatch.Draw(upperBlock, bloc.upperPos, defaultSceneColor);
                spriteBatch.Draw(lowerBlock, bloc.lowerPos, defaultSceneColor);
            }

            // The player is drawn only while alive. It is tilted -0.1 radians while up is set and
            // +0.1 otherwise, rotated around player.origin.
            if (!isDeath)
            {
                if (playerIndex == 0)
                {
                    spriteBatch.Draw(playerFlappyAnim.getTexture(), player.pos, null, defaultSceneColor, (player.up) ? -0.1f : 0.1f, player.origin, 1, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(playerNeonAnim.getTexture(), player.pos, null, defaultSceneColor, (player.up) ? -0.1f : 0.1f, player.origin, 1, SpriteEffects.None, 0);
                }
            }
            foreach (Bubble bubble in bubbels)
            {
                spriteBatch.Draw(bubbleTexture, bubble.pos, null, defaultSceneColor, 0, bubbleOrigin, bubble.scale, SpriteEffects.None, 0);
            }

            // Grass past -300 is skipped; update uses the same threshold to decide when it may
            // respawn.
            if (grasPos.X > -300)
            {
                spriteBatch.Draw(grasTexture, grasPos, defaultSceneColor);
            }
            spriteBatch.Draw(ground, groundPos, defaultSceneColor);
            tmpVector.X = groundPos.X + 512;
            tmpVector.Y = groundPos.Y;
            spriteBatch.Draw(ground, tmpVector, defaultSceneColor);

            // Menu elements use the scene color faded by GameOverAlpha. The radio pair shows which
            // playerIndex is chosen, and both skins are previewed.
            if (isDeath)
            {
                MiscHelper.getNewColorFromAlpha(defaultSceneColor, out tmpColor, GameOverAlpha);
                spriteBatch.Draw(logoTexture, logoPos, tmpColor);
                spriteBatch.Draw(lastScoreTexture, lastScoreTexturePos, tmpColor);
                spriteBatch.DrawString(mainGame.font, "" + mainGame.lastScore, lastScorePos, tmpColor);
                spriteBatch.Draw(highscoreTexture, highscoreTexturePos, tmpColor);
                spriteBatch.DrawString(mainGame.font, "" + mainGame.highscore, highscorePos, tmpColor);
                spriteBatch.Draw(buttonPlay, buttonPlayPos, tmpColor);
                spriteBatch.Draw(buttonFaceBook, buttonFaceBookPos, tmpColor);
                spriteBatch.Draw(buttonMoreGames, buttonMoreGamesPos, tmpColor);
                if (playerIndex == 0)
                {
                    spriteBatch.Draw(buttonRadioActive, buttonRadioFlappyPos, tmpColor);
                    spriteBatch.Draw(buttonRadioInactive, buttonRadioNeonPos, tmpColor);

                }
                else
                {
                    spriteBatch.Draw(buttonRadioInactive, buttonRadioFlappyPos, tmpColor);
                    spriteBatch.Draw(buttonRadioActive, buttonRadioNeonPos, tmpColor);
                }
                spriteBatch.Draw(playerFlappyAnim.getTexture(), menuFlappyPos, tmpColor);
                spriteBatch.Draw(playerNeonAnim.getTexture(), menuNeonPos, tmpColor);
            }
            else
            {
                spriteBatch.DrawString(mainGame.font, "" + score, scorePos, defaultSceneColor);
            }
            spriteBatch.End();
        }

        #endregion



        /// <summary>
        /// Ends a run: saves the high score through the game, restarts the menu fade from 0 and
        /// plays the hit sound. The back-button branch in update repeats these steps without the
        /// sound.
        /// </summary>
        private void death()
        {
            isDeath = true;
            mainGame.saveHighscore();
            GameOverAlpha = 0;
            hit.play();
        }
        #region update
        public void update(float time)
        {
            // Both animations advance in every state because the menu previews both skins.
            playerFlappyAnim.update(time);
            playerNeonAnim.update(time);
            if (isDeath)
            {
                if (GameOverAlpha < 1)
                {
                    // Starting from 0 at twice the elapsed time, alpha reaches 1 once 0.5 time
                    // units have passed.
                    GameOverAlpha += time * 2.0f;
                }
                else
                {
                    // A tap counts on release: touched last frame but not now. The position comes
                    // from the previous state because the current one holds no touch.
                    if (!mainGame.currentToucheState.AnyTouch() && mainGame.previouseToucheState.AnyTouch())
                    {
                        // Buttons are checked in order and the first hit wins; Play calls reset,
                        // which clears isDeath and starts a run.
                        if (buttonPlayRect.Intersects(mainGame.previouseToucheState.Position(0)))
                        {
                            reset();
                        }
                        else if (buttonRadioFlappyRect.Intersects(mainGame.previouseToucheState.Position(0)))
                        {
                            playerIndex = 0;
                            tap.play();
                        }
                        else if (buttonRadioNeonRect.Intersects(mainGame.previouseToucheState.Position(0)))
                        {
                            playerIndex = 1;
                            tap.play();
                        }
                        else if (buttonMoreGamesRect.Intersects(mainGame.previouseToucheState.Position(0)))
                        {
                            // Opens a marketplace search. Any exception is caught and ignored, so
                            // a failed launch leaves the menu running.
                            try
                            {
                                Microsoft.Phone.Tasks.MarketplaceSearchTask marketplaceSearchTask = new Microsoft.Phone.Tasks.MarketplaceSearchTask();

                                marketplaceSearchTask.SearchTerms = "TorleRio";
                                marketplaceSearchTask.Show();
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else if (buttonFaceBookRect.Intersects(mainGame.previouseToucheState.Position(0)))
                        {
                            // Opens a web page in the browser; any exception is caught and
                            // ignored, as with the marketplace search.
                            try
                            {
                                Microsoft.Phone.Tasks.WebBrowserTask webBrowserTask = new Microsoft.Phone.Tasks.WebBrowserTask();
                                webBrowserTask.Uri = new Uri("http://www.facebook.com/TorleRio");
                                webBrowserTask.Show();
                            }
                            catch { }
                        }
                        else if (buttonHighscoreRect.Intersects(mainGame.previouseToucheState.Position(0)))
                        {
                        }
                    }

                }
            }
            else
            {
                if (mainGame.isPressedBack())
                {
                    isDeath = true;
                    mainGame.saveHighscore();
                    GameOverAlpha = 0;
                }
                else
                {


                    // Speed grows by 0.5 per time unit while below 200. From 50 it takes about 300
                    // time units, and the last step may go slightly past 200.
                    if (XSpeed < 200)
                    {
                        XSpeed += time * 0.5f;
                    }


                    player.update(time);
                    xPos -= time * XSpeed;
                    // The overshoot is carried over. If xPos hits -130 it becomes -2 and the
                    // blocker starts at 348, so blockers stay exactly 128 pixels of scroll apart.
                    if (xPos <= -128)
                    {
                        xPos += 128;
                        Blocker blok = new Blocker(mainGame, 350 + xPos);
                        blocker.Add(blok);
                    }

                    grasTimer -= time;
                    // Grass returns at X 400 only when the timer has expired and the old grass has
                    // passed -300. The timer keeps falling below zero while it waits.
                    if (grasTimer <= 0 && grasPos.X < -300)
                    {
                        grasPos.X = 400;
                        randomGras();
                    }


                    // Grass and ground scroll at 1.2 times XSpeed, the near parallax at 0.9 and
                    // the far one at 0.7. Each tiled layer wraps by 512 to match its two copies in
                    // draw.
                    grasPos.X -= time * XSpeed * 1.2f;
                    groundPos.X -= time * XSpeed * 1.2f;
                    if (groundPos.X < -512)
                    {
                        groundPos.X += 512;
                    }

                    paralax1Pos.X -= time * XSpeed * 0.7f;
                    if (paralax1Pos.X < -512)
                    {
                        paralax1Pos.X += 512;
                    }

                    paralax2Pos.X -= time * XSpeed * 0.9f;
                    if (paralax2Pos.X < -512)
                    {
                        paralax2Pos.X += 512;
                    }

                    // Bubbles only queue themselves during this loop. Removing from a List inside
                    // foreach would throw, so removal happens afterwards and the queue is cleared.
                    foreach (Bubble bubble in bubbels)
                    {
                        bubble.update(time);
                    }
                    foreach (Bubble bubble in removeBubbels)
                    {
                        bubbels.Remove(bubble);
                    }
                    removeBubbels.Clear();

                    // Each blocker moves, then its upper and lower boxes are tested against the
                    // current skin's box. A hit calls death and returns at once, skipping later
                    // blockers, scoring and the removal pass for this frame.
                    foreach (Blocker bloc in blocker)
                    {
                        bloc.update(time);
                        if (playerIndex == 0)
                        {
                            if (bloc.lowerClipRect.Intersects(clipRectFlappy))
                            {
                                death();
                                return;
                            }
                            if (bloc.upperClipRect.Intersects(clipRectFlappy))
                            {
                                death();
                                return;
                            }
                        }
                        else
                        {
                            if (bloc.lowerClipRect.Intersects(clipRectNeon))
                            {
                                death();
                                return;
                            }
                            if (bloc.upperClipRect.Intersects(clipRectNeon))
                            {
                                death();
                                return;
                            }
                        }
                        // A blocker scores once, when its left edge passes X 88; isCount stops it
                        // counting again.
                        if ((bloc.isCount == false) && (bloc.lowerPos.X < 88))
                        {
                            bloc.isCount = true;
                            score++;
                        }
                    }

                    // Blockers that Blocker.update queued after scrolling off screen are removed
                    // here, after the loop, for the same reason as bubbles.
                    foreach (Blocker blok in removeBlocker)
                    {
                        blocker.Remove(blok);
                    }
                    removeBlocker.Clear();
                }

            }
        }







        #endregion
        #region helper

        /// <summary>
        /// Starts a new run: clears blockers and bubbles, puts the player and clip boxes back,
        /// zeroes the scroll positions, sets speed to 50 and score to 0, and rearms the grass
        /// timer. grasPos is left where it is.
        /// </summary>
        private void reset()
        {

            blocker.Clear();
            bubbels.Clear();
            player.reset();
            groundPos.X = 0;
            paralax1Pos.X = 0;
            paralax2Pos.X = 0;
            XSpeed = 50;
            xPos = 0;
            isDeath = false;
            score = 0;
            randomGras();
        }

        private void randomGras()
        {
            // Next(10000) returns 0 to 9999, so the timer is 1.0 to 10.999; a draw of 2500 gives
            // 3.5.
            grasTimer = 1 + mainGame.random.Next(10000) / 1000.0f;

        }

        #region helptypes
        /// <summary>
        /// Spawned at the player's position on each new touch; it rises while swaying sideways
        /// until it leaves the top.
        /// </summary>
        public class Bubble
        {
            public Vector2 pos;
            public float scale;
            public float angle;
            private float startX;
            private float speed;
            private GameActivity mainGame;

            public Bubble(GameActivity mGame, Vector2 posit)
            {
                mainGame = mGame;
                pos = new Vector2(posit.X, posit.Y);
                startX = pos.X;
                // A random phase of 0 to 359 degrees keeps bubbles from swaying in step.
                angle = MathHelperExtensions.toRadians(mainGame.random.Next(360));
                // Scale runs from 0.5 to 0.999, so speed runs from 25 to just under 50, and bigger
                // bubbles rise faster.
                scale = 0.5f + (mainGame.random.Next(500) / 1000.0f);
                speed = scale * 50;
            }
            public void update(float time)
            {
                angle += time;
                pos.Y -= time * speed;
                // Sways 10 pixels either side of the spawn X; since angle grows by time, a full
                // sway takes 2π time units.
                pos.X = startX + 10 * (float)Math.Sin(angle);
                if (pos.Y < -64)
                {
                    mainGame.gameLoop.removeBubbels.Add(this);
                }
            }
        }
        /// <summary>
        /// Moves only vertically; X stays at 100, and the clip boxes in gameLoop follow its Y.
        /// </summary>
        public class Player
        {
            private GameActivity mainGame;

            public Vector2 pos = new Vector2(100, 160);
            public Vector2 origin = new Vector2(16, 16);
            public bool up = true;

            public Player(GameActivity mGame)
            {
                mainGame = mGame;
            }

            /// <summary>
            /// Besides the position, moves both clip boxes back. The neon box's X becomes 92, not
            /// the 88 of its initializer.
            /// </summary>
            public void reset()
            {
                pos.X = 100;
                pos.Y = 160;
                mainGame.gameLoop.clipRectFlappy.X = 88;
                mainGame.gameLoop.clipRectFlappy.Y = 148;
                mainGame.gameLoop.clipRectNeon.X = 92;
                mainGame.gameLoop.clipRectNeon.Y = 148;

            }

            public void update(float time)
            {
                // The clamp to 50–288 runs before this frame's move, so Y can overshoot by one
                // step, and the clip boxes use that moved value.
                if (pos.Y > 288)
                {
                    pos.Y = 288;
                }
                if (pos.Y < 50)
                {
                    pos.Y = 50;
                }


                // A new touch plays the tap sound and spawns a bubble. While touching, Y grows by
                // 150 per time unit (170 for neon); without touch it shrinks by 100 (120 for
                // neon). up records the direction for the tilt in draw.
                if (mainGame.currentToucheState.AnyTouch())
                {
                    if (!mainGame.previouseToucheState.AnyTouch())
                    {
                        mainGame.gameLoop.tap.play();
                        Bubble bubble = new Bubble(mainGame, pos);
                        mainGame.gameLoop.bubbels.Add(bubble);
                    }
                    if (mainGame.gameLoop.playerIndex == 0)
                    {
                        pos.Y += time * 150;
                    }
                    else
                    {
                        pos.Y += time * 170;
                    }
                    up = false;
                }
                else
                {
                    if (mainGame.gameLoop.playerIndex == 0)
                    {
                        pos.Y -= time * 100;
                    }
                    else
                    {
                        pos.Y -= time * 120;
                    }
                    up = true;
                }

                // Centers each box vertically on pos.Y: with pos.Y at 160 the flappy box's Y is
                // 147.5, truncated to 147.
                mainGame.gameLoop.clipRectFlappy.Y = (int)(pos.Y - 12.5f);
                mainGame.gameLoop.clipRectNeon.Y = (int)(pos.Y - 7.5f);
            }
        }

        /// <summary>
        /// A pair of obstacles sharing one X, with a gap between them; they scroll at the screen's
        /// XSpeed.
        /// </summary>
        public class Blocker
        {
            /// <summary>
            /// Set once this blocker has added to the score.
            /// </summary>
            public bool isCount;

            public Rectangle upperClipRect = new Rectangle(0, 0, 32, 256);
            public Vector2 upperPos = new Vector2();

            public Rectangle lowerClipRect = new Rectangle(0, 0, 32, 256);
            public Vector2 lowerPos = new Vector2();

            private GameActivity mainGame;
            public Blocker(GameActivity mGame, float xpos)
            {
                mainGame = mGame;
                upperPos.X = xpos;
                lowerPos.X = xpos;
                // height is 100 to 219. The upper box's bottom edge sits at height - 40 and the
                // lower box's top at height + 40, giving an 80-pixel gap. For height 150 the upper
                // box spans -146 to 110 and the lower box starts at 190.
                int height = mainGame.random.Next(100, 220);
                upperClipRect.Y = -256 + (height - 40);
                lowerClipRect.Y = 320 - (320 - height - 40);
                lowerPos.Y = lowerClipRect.Y;
                upperPos.Y = upperClipRect.Y;
            }

            public void update(float time)
            {
                // Only upperPos is scrolled; lowerPos copies it, and both boxes take the truncated
                // X.
                upperPos.X -= time * mainGame.gameLoop.XSpeed;
                lowerPos.X = upperPos.X;
                upperClipRect.X = (int)upperPos.X;
                lowerClipRect.X = (int)lowerPos.X;
                // Queued for removal once past -260; update removes it after its blocker loop.
                if (upperPos.X < -260)
                {
                    mainGame.gameLoop.removeBlocker.Add(this);
                }
            }
        }
        #endregion
        #endregion

        #region LoadContent
        /// <summary>
        /// Loads every texture and sound, builds both looping skin animations and starts them, and
        /// sets speed to 50. It then enters the menu state and arms the grass timer; it must run
        /// before the first draw or update.
        /// </summary>
        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            XSpeed = 50;
            buttonRadioActive = Content.Load<Texture2D>("gfx/radioActive");
            buttonRadioInactive = Content.Load<Texture2D>("gfx/radioInactive");
            buttonFaceBook = Content.Load<Texture2D>("gfx/buttonFacebook");
            buttonHighscore = Content.Load<Texture2D>("gfx/buttonHighscore");
            buttonMoreGames = Content.Load<Texture2D>("gfx/buttonMore");
            buttonGPlus = Content.Load<Texture2D>("gfx/buttonGPlus");
            bubbleTexture = Content.Load<Texture2D>("gfx/bubble");
            lastScoreTexture = Content.Load<Texture2D>("gfx/iconLastScore");
            highscoreTexture = Content.Load<Texture2D>("gfx/iconHighscore");
            logoTexture = Content.Load<Texture2D>("gfx/logo");
            grasTexture = Content.Load<Texture2D>("gfx/grass");
            buttonPlay = Content.Load<Texture2D>("gfx/buttonPlay");

            backGround = Content.Load<Texture2D>("gfx/background");
            ground = Content.Load<Texture2D>("gfx/ground");
            paralax1 = Content.Load<Texture2D>("gfx/para1");
            paralax2 = Content.Load<Texture2D>("gfx/para2");


            upperBlock = Content.Load<Texture2D>("gfx/upperBlock");
            lowerBlock = Content.Load<Texture2D>("gfx/lowerBlock");
            playerFlappyAnim = new CAnimObject(mainGame);
            playerFlappyAnim.init(new Texture2D[] { Content.Load<Texture2D>("gfx/player/1"), Content.Load<Texture2D>("gfx/player/2") }, 2, 15, -1);
            playerFlappyAnim.play();
            playerNeonAnim = new CAnimObject(mainGame);
            playerNeonAnim.init(new Texture2D[] { Content.Load<Texture2D>("gfx/player2/1"), Content.Load<Texture2D>("gfx/player2/2") }, 2, 15, -1);
            playerNeonAnim.play();
            isDeath = true;
            tap = new CSound(mainGame, "snd/tap");
            hit = new CSound(mainGame, "snd/hit");
            randomGras();
        }
        #endregion
    }
}
