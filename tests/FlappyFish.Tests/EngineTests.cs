/*
 * Exercises the engine layer under the game: the XML layout tree, frame animations, polygon and
 * math helpers, value parsing, input mapping, screen fitting, sound and the message box. Most
 * tests build a game through TestGame's create and read pixels back from the 480x800 back buffer
 * to see what was drawn. The layout tests all load "layout.xml" through one helper and watch a
 * RecordingListener, which counts each callback the tree makes to it. GameActivity keeps its
 * scale, offsets and comma flag in static fields, so the tests that change them set them back
 * before they end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using DradeVia;
using Xunit;
using static FlappyFish.Tests.TestGame;

namespace FlappyFish.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Records each loaded element as "tag:name", in order, and counts the init, draw, update
        /// and dispose calls. Tests use it to see which nodes the tree hands to the listener, and
        /// how often.
        /// </summary>
        private class RecordingListener : CLayOutObjListener
        {
            public List<string> loaded = new List<string>();
            public int inits;
            public int draws;
            public int disposes;
            public int updates;

            public CLayoutObjXNA getNewInstance(GameActivity mGame)
            {
                return new CLayoutObjXNA(mGame);
            }

            /// <summary>
            /// Entries come out as, for example, "image:logo", which is the form the load test
            /// compares against.
            /// </summary>
            public void onLoadElement(string TagName, CLayoutObjXNA node, XNode root)
            {
                loaded.Add(TagName + ":" + node.name);
            }

            public void dispose(CLayoutObjXNA node)
            {
                disposes++;
            }

            public void onDrawElement(CLayoutObjXNA node, Color defaultSceneColor)
            {
                draws++;
            }

            public void onInitElement(CLayoutObjXNA node)
            {
                inits++;
            }

            public void onUpdateElement(CLayoutObjXNA node, float time)
            {
                updates++;
            }
        }

        /// <summary>
        /// The listener is attached before load is called so that the load and init callbacks reach
        /// it. The last four arguments are 0, 0, 1, 1.
        /// </summary>
        private static CLayoutObjXNA loadLayout(GameActivity mainGame, CLayOutObjListener listener)
        {
            CLayoutObjXNA root = new CLayoutObjXNA(mainGame);
            root.setListener(listener);
            root.load("layout.xml", 0, 0, 1, 1);
            return root;
        }

        /// <summary>
        /// Draws through the game's sprite batch with no transform matrix, so positions in the shot
        /// are raw back-buffer pixels. The buffer is cleared to black first, so any pixel still
        /// black was not drawn. The array holds 480*800 colours to match the back buffer size that
        /// the start test asserts.
        /// </summary>
        private static Color[] drawn(CFlappyFishGame game, Action draw)
        {
            Color[] shot = new Color[480 * 800];
            game.GraphicsDevice.Clear(Color.Black);
            game.mainGame.spriteBatch.Begin();
            draw();
            game.mainGame.spriteBatch.End();
            game.GraphicsDevice.GetBackBufferData(shot);
            return shot;
        }

        [Fact]
        public void Layout_LoadParsesEachAttributeKindAndTellsTheListener()
        {
            using (CFlappyFishGame game = create())
            {
                RecordingListener listener = new RecordingListener();
                CLayoutObjXNA root = loadLayout(game.mainGame, listener);

                // The listener sees every element in document order, the root included, but init
                // is expected only once for the whole load.
                Assert.Equal(new[] { "layout:root", "image:logo", "image:sized", "image:paged", "media:fish", "image:label", "include:inc", "image:play" }, listener.loaded);
                Assert.Equal(1, listener.inits);

                // The node is loaded as "logo" but looked up as "LOGO", so the lookup has to match
                // names regardless of case.
                CLayoutObjXNA logo = root.getObjByName("LOGO");
                Assert.Equal(new Rectangle(10, 20, 166, 48), new Rectangle(logo.Left, logo.Top, logo.Width, logo.Height));
                Assert.Equal(0.5f, logo.alpha);
                // The angle is compared to four decimal places because it is a float.
                Assert.Equal(MathHelper.PiOver2, logo.rotation, 4);
                Assert.Same(BlendState.Additive, logo.blendState);

                CLayoutObjXNA sized = root.getObjByName("sized");
                // sized is expected at 40 by 30, hidden, and with a layer speed of 0.5 on both
                // axes.
                Assert.Equal(new Point(40, 30), new Point(sized.Width, sized.Height));
                Assert.False(sized.visible);
                Assert.Equal(new Vector2(0.5f, 0.5f), new Vector2(sized.xspeed, sized.yspeed));

                CLayoutObjXNA paged = root.getObjByName("paged");
                Assert.Equal(new Vector2(2, 3), new Vector2(paged.xspeed, paged.yspeed));
                // With speeds 2 and 3, the expected Left is 1 + 2048 * 2 = 4097 and the expected
                // Top is 1024 * 3 = 3072. The position therefore moves by 2048 per unit of
                // horizontal speed and by 1024 per unit of vertical speed.
                Assert.Equal(new Point(1 + 2048 * 2, 1024 * 3), new Point(paged.Left, paged.Top));

                CLayoutObjXNA fish = root.getObjByName("fish");
                // The media node is expected to be 32 wide. The label's width is the font's
                // measured width of "Hi", cut to an int.
                Assert.Equal(32, fish.Width);
                CLayoutObjXNA label = root.getObjByName("label");
                Assert.Equal((int)game.mainGame.font.MeasureString("Hi").X, label.Width);

                CLayoutObjXNA inner = root.getObjByName("inner");
                // The node from the included file lands at 45,706 with xspeed 3. The next asserts
                // check the links in both directions: the include node's childobj is inner,
                // inner's parentobj is the include node, and the include node's parent is the
                // root.
                Assert.Equal(new Point(45, 706), new Point(inner.Left, inner.Top));
                Assert.Equal(3, inner.xspeed);
                Assert.Same(inner, root.getObjByName("inc").childobj);
                Assert.Same(root.getObjByName("inc"), inner.parentobj);
                Assert.Same(root, root.getObjByName("inc").parentobj);
                // An unknown name gives null rather than throwing.
                Assert.Null(root.getObjByName("missing"));
            }
        }

        [Fact]
        public void Layout_HitTestsOffsetsByLayerSpeedAlphaEditingAndDispose()
        {
            using (CFlappyFishGame game = create())
            {
                RecordingListener listener = new RecordingListener();
                CLayoutObjXNA root = loadLayout(game.mainGame, listener);
                CLayoutObjXNA play = root.getObjByName("play");
                CLayoutObjXNA logo = root.getObjByName("logo");
                CLayoutObjXNA paged = root.getObjByName("paged");

                // play: 130x50 at 200,300; edges count
                Assert.True(play.pointInObj(330, 350));
                // 330,350 is play's bottom-right corner and counts as inside. One pixel past the
                // right edge, x 331, is outside.
                Assert.False(play.pointInObj(331, 300));
                // A 10 by 10 quad at 190,290 misses play, while the same quad made 11 wide hits
                // it. The quad test is exact to the pixel on the left edge.
                Assert.True(play.qadInObj(190, 290, 11, 10));
                Assert.False(play.qadInObj(190, 290, 10, 10));
                // A node overlaps itself, while logo and play do not overlap.
                Assert.True(play.objInObj(play));
                Assert.False(play.objInObj(logo));

                // Offsets are scaled by each node's layer speed: 10,20 applied to paged (speeds
                // 2,3) gives 20,60. play moves as well, so 205,310, which was inside its original
                // box, no longer hits.
                root.addOffsetAll(root, 10, 20);
                Assert.Equal(new Vector2(20, 60), new Vector2(paged.XOffset, paged.YOffset));
                Assert.False(play.pointInObj(205, 310));
                // The root takes 7,8 exactly as given, but paged still ends at 14,24, which is two
                // and three times those values.
                root.setOffsetIgnoreSpeedAll(root, 7, 8);
                Assert.Equal(new Vector2(7, 8), new Vector2(root.XOffset, root.YOffset));
                Assert.Equal(new Vector2(14, 24), new Vector2(paged.XOffset, paged.YOffset));
                // addOffset adds to one node only, again times that node's speeds: 14 + 1*2 = 16
                // and 24 + 1*3 = 27.
                root.addOffset(paged, 1, 1);
                Assert.Equal(new Vector2(16, 27), new Vector2(paged.XOffset, paged.YOffset));

                // setAlphaAll sets every node. setAlpha afterwards changes logo alone, so play
                // keeps 0.25.
                root.setAlphaAll(0.25f);
                logo.setAlpha(1);
                Assert.Equal(new[] { 0.25f, 1, 0.25f }, new[] { root.alpha, logo.alpha, play.alpha });

                // A new node added after logo takes logo's old next node, sized, as its own next,
                // and the root can find it by name. removeObject unlinks it again.
                CLayoutObjXNA extra = new CLayoutObjXNA(game.mainGame);
                extra.name = "extra";
                logo.addObject(extra);
                Assert.Same(extra, root.getObjByName("extra"));
                Assert.Same(root.getObjByName("sized"), extra.nextobj);
                extra.removeObject();
                Assert.Null(root.getObjByName("extra"));

                CLayoutObjXNA fish = root.getObjByName("fish");
                // Disposing from the root reports to the listener once. It also clears the fish's
                // animation and the logo's texture.
                root.dispose(root);
                Assert.Equal(1, listener.disposes);
                Assert.Null(fish.anim);
                Assert.Null(logo.image);
            }
        }

        [Fact]
        public void Layout_DrawAllDrawsVisibleNodes_DrawOnlyItsOwn_UpdateAllAnimates()
        {
            using (CFlappyFishGame game = create())
            {
                RecordingListener listener = new RecordingListener();
                CLayoutObjXNA root = loadLayout(game.mainGame, listener);
                // The sample points lie inside play, inside the fish, and inside the hidden sized
                // node.
                Vector2 play = new Vector2(210, 310);
                Vector2 fish = new Vector2(5, 40);
                Vector2 hidden = new Vector2(30, 25);

                Color[] shot = drawn(game, () => root.drawAll(Color.White));
                // A full drawAll passes only one node to the listener's draw callback. The fish's
                // first frame is orange, and the hidden node leaves its area black.
                Assert.Equal(1, listener.draws);
                Assert.Equal(Play, pixel(shot, play));
                Assert.Equal(new Color(0xFF, 0x80, 0x00), pixel(shot, fish));
                Assert.Equal(Color.Black, pixel(shot, hidden));

                // One updateAll of 0.1 s calls the listener's update once and disposes nothing. It
                // also moves the fish to its lighter second frame.
                root.updateAll(0.1f);
                Assert.Equal(new[] { 1, 0 }, new[] { listener.updates, listener.disposes });
                Assert.Equal(new Color(0xFF, 0xA0, 0x40), pixel(drawn(game, () => root.drawAll(Color.White)), fish));

                // Calling draw on play alone paints play and none of the fish.
                shot = drawn(game, () => root.getObjByName("play").draw(Color.White));
                Assert.Equal(Play, pixel(shot, play));
                Assert.Equal(Color.Black, pixel(shot, fish));
            }
        }

        /// <summary>
        /// Both frames are loaded through the content manager, which returns the same cached
        /// texture for the same name. That lets Assert.Same compare them with the textures an
        /// animation loaded.
        /// </summary>
        private static Texture2D[] frames(CFlappyFishGame game)
        {
            return new[] { game.Content.Load<Texture2D>("gfx/player/1"), game.Content.Load<Texture2D>("gfx/player/2") };
        }

        [Fact]
        public void Anim_FramesAtFpsLoopNTimesThenEndOnTheLastFrame()
        {
            using (CFlappyFishGame game = create())
            {
                Texture2D[] tex = frames(game);
                CAnimObject anim = new CAnimObject(game.mainGame);
                // Two frames at 10 fps, so each frame lasts 0.1 s, with the run played 2 times.
                anim.init(tex, 2, 10, 2);
                anim.play();
                // Trace of the updates: after 0.05 s it is still on frame 0; at 0.1 s in total it
                // shows frame 1; at 0.2 s it is back on frame 0 for the second pass; a further 0.2
                // s runs past the end of that pass.
                anim.update(0.05f);
                Assert.Same(tex[0], anim.getTexture());
                anim.update(0.05f);
                Assert.Same(tex[1], anim.getTexture());
                anim.update(0.1f);
                Assert.Same(tex[0], anim.getTexture());
                Assert.False(anim.isEnd());
                anim.update(0.2f);
                // isEnd is true only on the update that ends the run, and the animation stops on
                // its last frame. The next update reports false and leaves the frame unchanged.
                Assert.True(anim.isEnd());
                Assert.True(anim.stopped);
                Assert.Same(tex[1], anim.getTexture());
                anim.update(0.2f);
                Assert.False(anim.isEnd());
                Assert.Same(tex[1], anim.getTexture());

                // A count of -1 loops without end. Five updates of 0.2 s each cover one whole
                // two-frame pass apiece, so they bring it back to frame 0 and it is still running.
                anim.play(-1);
                for (int i = 0; i < 5; i++)
                {
                    anim.update(0.2f);
                }
                Assert.False(anim.stopped);
                Assert.Same(tex[0], anim.getTexture());
            }
        }

        [Fact]
        public void Anim_KeyframesLoopOrHoldTheLast_ACopyStartsAtTheFirst()
        {
            using (CFlappyFishGame game = create())
            {
                Texture2D[] tex = frames(game);
                // Each keyframe pairs a frame index with its time: frame 0 for 0.1 s, then frame 1
                // for 0.2 s.
                float[][] keyframes = { new float[] { 0, 0.1f }, new float[] { 1, 0.2f } };
                CAnimObject looping = new CAnimObject(game.mainGame);
                looping.init(keyframes, 2, tex, true);
                CAnimObject once = new CAnimObject(game.mainGame);
                once.init(keyframes, 2, tex, false);
                // Both animations start on frame 0 without play being called. They reach frame 1
                // after 0.1 s and end after a further 0.2 s.
                foreach (CAnimObject anim in new[] { looping, once })
                {
                    Assert.Same(tex[0], anim.getTexture());
                    anim.update(0.1f);
                    Assert.Same(tex[1], anim.getTexture());
                    Assert.False(anim.isEnd());
                    anim.update(0.2f);
                    Assert.True(anim.isEnd());
                }
                // At the end, the looping animation wraps back to frame 0 while the other holds
                // its last frame.
                Assert.Same(tex[0], looping.getTexture());
                Assert.Same(tex[1], once.getTexture());

                CAnimObject single = new CAnimObject(game.mainGame);
                single.init(new[] { new float[] { 1, 0.1f } }, 1, tex, false);
                // The copy is taken before the original is updated and runs on its own clock. It
                // still shows the first keyframe's texture after the original has ended, and it
                // ends only after its own 0.1 s.
                CAnimObject copy = new CAnimObject(single, game.mainGame);
                single.update(0.1f);
                Assert.True(single.isEnd());
                Assert.Same(tex[1], copy.getTexture());
                copy.update(0.1f);
                Assert.True(copy.isEnd());
            }
        }

        [Fact]
        public void Anim_StopPauseResetFpsFramePosAndCopy()
        {
            using (CFlappyFishGame game = create())
            {
                Texture2D[] tex = frames(game);
                CAnimObject anim = new CAnimObject(game.mainGame);
                // Set to loop without end at 10 fps and never played. setFramePos jumps straight
                // to frame 1, and a copy made now keeps frame 1 through a 0.1 s update.
                anim.init(tex, 2, 10, -1);
                anim.setFramePos(1);
                Assert.Same(tex[1], anim.getTexture());
                CAnimObject copy = new CAnimObject(anim, game.mainGame);
                copy.update(0.1f);
                Assert.Same(tex[1], copy.getTexture());

                // While paused, an update does not advance the frame. stop returns to frame 0, and
                // later updates leave it there.
                anim.pause();
                anim.update(0.1f);
                Assert.Same(tex[1], anim.getTexture());
                anim.stop();
                Assert.Same(tex[0], anim.getTexture());
                anim.update(0.1f);
                Assert.Same(tex[0], anim.getTexture());

                anim.play(-1);
                // At 20 fps a frame lasts 0.05 s, so one update of 0.05 s advances to frame 1.
                // reset then goes back to frame 0.
                anim.setFps(20);
                anim.update(0.05f);
                Assert.Same(tex[1], anim.getTexture());
                anim.reset();
                Assert.Same(tex[0], anim.getTexture());
            }
        }

        [Fact]
        public void Anim_InitLoadsTheFilesListOrFrameOneAlone()
        {
            using (CFlappyFishGame game = create())
            {
                CAnimObject listed = new CAnimObject(game.mainGame);
                // "gfx/player" yields its listed frames, so after one frame time it shows
                // gfx/player/2. "gfx/player2" loads gfx/player2/1 alone.
                listed.init("gfx/player", 10, -1);
                listed.update(0.1f);
                Assert.Same(frames(game)[1], listed.getTexture());

                CAnimObject single = new CAnimObject(game.mainGame);
                single.init("gfx/player2", 10, -1);
                single.update(0.1f);
                Assert.Same(game.Content.Load<Texture2D>("gfx/player2/1"), single.getTexture());
            }
        }

        [Fact]
        public void Polygon_PointInside_LeftAndTopEdgesIn_RightAndBottomOut()
        {
            // The test shape is a 10 by 10 square with corners at 0,0 and 10,10.
            CVertices2D square = new CVertices2D(4);
            square.setPos(0, 0, 0);
            square.setPos(1, 10, 0);
            square.setPos(2, 10, 10);
            square.setPos(3, 0, 10);
            Assert.True(square.Intersects(new Vector2(5, 5)));
            Assert.False(square.Intersects(new Vector2(15, 5)));
            // Points on the left edge (x 0) and the top edge (y 0) count as inside. Points on the
            // right edge (x 10) and the bottom edge (y 10) do not.
            Assert.True(square.Intersects(new Vector2(0, 5)));
            Assert.True(square.Intersects(new Vector2(5, 0)));
            Assert.False(square.Intersects(new Vector2(10, 5)));
            Assert.False(square.Intersects(new Vector2(5, 10)));

            // a rectangle hits by a corner, around the polygon or across it, not on an edge's line beyond it
            Assert.True(square.Intersects(new Rectangle(-5, -5, 8, 8)));
            // The rectangle -5,-5 8x8 reaches 3,3, so one of its corners lies in the square. The
            // 30x30 one surrounds the square. The 2x30 strip from x 4 to 6 crosses it with no
            // corner inside. The 15,-1 5x2 rectangle covers y 0, but only beyond x 10.
            Assert.True(square.Intersects(new Rectangle(-5, -5, 30, 30)));
            Assert.True(square.Intersects(new Rectangle(4, -5, 2, 30)));
            Assert.False(square.Intersects(new Rectangle(15, -1, 5, 2)));

            CVertices2D rotated = new CVertices2D(2);
            // copyVerticesTo gives the two-vertex target all four vertices, as getVertex(3) shows.
            square.copyVerticesTo(rotated);
            Assert.Equal(new Vector2(0, 10), rotated.getVertex(3));
            // Rotating by pi/2 about the centre 5,5 moves vertex 0 from 0,0 to 10,0: its offset of
            // -5,-5 turns to 5,-5.
            square.getRotatedVertices(MathHelper.PiOver2, new Vector2(5, 5), rotated);
            Assert.Equal(10, rotated.getVertex(0).X, 4);
            Assert.Equal(0, rotated.getVertex(0).Y, 4);

            // After moving by 5,5, the square spans 5 to 15 on both axes.
            square.translate(new Vector2(5, 5));
            Assert.True(square.Intersects(new Vector2(12, 12)));
            Assert.False(square.Intersects(new Vector2(3, 3)));
        }

        [Fact]
        public void MathAndColours()
        {
            // Boxes that touch only at 10,10 count as colliding. Boxes 0.5 apart do not.
            Assert.True(MathHelperExtensions.collision2D(0, 0, 10, 10, 10, 10, 5, 5));
            Assert.False(MathHelperExtensions.collision2D(0, 0, 10, 10, 10.5f, 0, 5, 5));
            Vector2 v;
            // getSinCos puts the cosine times the length in X and the sine times the length in Y.
            // An angle of pi/2 with length 2 therefore gives 0,2.
            MathHelperExtensions.getSinCos(MathHelper.PiOver2, 2, out v);
            Assert.Equal(2, v.Y, 4);
            Assert.Equal(0, v.X, 4);
            MathHelperExtensions.rotateVector2(MathHelper.PiOver2, new Vector2(1, 0), out v);
            Assert.Equal(1, v.Y, 4);
            Assert.Equal(180, MathHelperExtensions.toDegrees(MathHelper.Pi), 3);
            Assert.Equal(MathHelper.Pi, MathHelperExtensions.toRadians(180), 5);
            // The Rectangle–point test includes the far edge at 10 and rejects 10.5.
            Assert.True(new Rectangle(0, 0, 10, 10).Intersects(new Vector2(10, 10)));
            Assert.False(new Rectangle(0, 0, 10, 10).Intersects(new Vector2(10, 10.5f)));
            Vector2Extensions.Sub(new Vector2(5, 5), new Vector2(1, 2), out v);
            Assert.Equal(new Vector2(4, 3), v);

            Color c;
            Color.White.copyColorFrom(new Color(1, 2, 3, 4), out c);
            Assert.Equal(new Color(1, 2, 3, 4), c);
            // copyColorIfLighter keeps the smaller value of each channel, here 50,100,50,100.
            // copyColorIfDarker keeps the larger, here 100,150,100,150.
            new Color(100, 100, 100, 100).copyColorIfLighter(new Color(50, 150, 50, 150), out c);
            Assert.Equal(new Color(50, 100, 50, 100), c);
            new Color(100, 100, 100, 100).copyColorIfDarker(new Color(50, 150, 50, 150), out c);
            Assert.Equal(new Color(100, 150, 100, 150), c);
            // From black with alpha 100 and a factor of 0.8, every channel comes out as 100. White
            // with a factor of 2 stays white.
            MiscHelper.getNewColorFromAlpha(new Color(0, 0, 0, 100), out c, 0.8f);
            Assert.Equal(new Color(100, 100, 100, 100), c);
            MiscHelper.getNewColorFromAlpha(Color.White, out c, 2);
            Assert.Equal(Color.White, c);
        }

        [Fact]
        public void Values_PrintAndParse_FloatInACommaCulture()
        {
            Assert.Equal("42", DradeVia.Integer.toString(42));
            Assert.Equal(-7, DradeVia.Integer.parseInt("-7"));
            Assert.True(Bool.parseBool(Bool.toString(true)));
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // German culture writes decimals with a comma, and constructing GameActivity in it
                // sets the static convertToComma flag. The finally block restores both the culture
                // and the flag so later tests are not affected.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                new GameActivity(null);
                Assert.True(GameActivity.convertToComma);
                // "1.5" still parses to 1.5 while toString writes "1,5". Both attribute readers
                // parse the "22.5" in the XML.
                Assert.Equal(1.5f, Float.parseFloat("1.5"));
                Assert.Equal("1,5", Float.toString(1.5f));
                XElement rotated = XElement.Parse("<image rotate=\"22.5\" />");
                Assert.Equal(22.5f, MiscHelper.parseFloatOfNamedNodeMapItem(rotated, "rotate"));
                Assert.Equal(22.5f, MiscHelper.parseFloatOfElementAttribute(rotated, "rotate"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                GameActivity.convertToComma = false;
            }
            // Back in the original culture with the flag cleared, parsing still gives 1.5.
            Assert.Equal(1.5f, Float.parseFloat("1.5"));
        }

        [Fact]
        public void Input_TouchAndMouseMapScreenToGamePoints()
        {
            new GameActivity(null);
            TouchCollection touches = new TouchCollection(new[] { new TouchLocation(0, TouchLocationState.Moved, new Vector2(190, 400)) });
            Assert.True(touches.AnyTouch());
            // The expected 100,160 undoes the 2.5 scale and -60 x shift asserted in the
            // screen-fitting test: (190 + 60) / 2.5 = 100 and 400 / 2.5 = 160.
            Assert.Equal(new Vector2(100, 160), touches.Position(0));
            // Asking for a touch index that does not exist gives Vector2.Zero.
            Assert.Equal(Vector2.Zero, touches.Position(1));
            // Pressed and Moved count as touching; Released does not. A mouse counts as touching
            // when its left button is down.
            Assert.True(new TouchCollection(new[] { new TouchLocation(0, TouchLocationState.Pressed, Vector2.Zero) }).AnyTouch());
            Assert.False(new TouchCollection(new[] { new TouchLocation(0, TouchLocationState.Released, Vector2.Zero) }).AnyTouch());

            MouseState mouse = new MouseState(190, 400, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Assert.True(mouse.AnyTouch());
            Assert.Equal(new Vector2(100, 160), mouse.Position(0));
            Assert.False(new MouseState().AnyTouch());
        }

        [Fact]
        public void Input_TouchPositionDragDeltaAndBackKey()
        {
            using (CFlappyFishGame game = startGame())
            {
                GameActivity mainGame = game.mainGame;
                // The drag delta is zero before any touch. After 160,500 then 170,520, it is the
                // change between the last two touched frames, 10,20.
                Assert.Equal(Vector2.Zero, mainGame.getDragDelta());
                frame(game, true, new Vector2(100, 500), frameTime);
                Assert.Equal(new Vector2(100, 500), mainGame.getCurrentTouchPos());
                frame(game, true, new Vector2(160, 500), frameTime);
                frame(game, true, new Vector2(170, 520), frameTime);
                Assert.Equal(new Vector2(10, 20), mainGame.getDragDelta());
                frame(game, false, new Vector2(170, 520), frameTime);

                // Holding Back in both frames is not a press; going from down to up is. The same
                // release also counts for the Back-or-B check and the any-button check.
                mainGame.previousBackKeyPressed = mainGame.currentBackKeyPressed = true;
                Assert.False(mainGame.isPressedBack());
                mainGame.currentBackKeyPressed = false;
                Assert.True(mainGame.isPressedBack());
                Assert.True(mainGame.isPressedBackOrB());
                Assert.True(mainGame.isPressedAnyButton());
            }
        }

        [Fact]
        public void ScreenFitting_ViewPortMathAndBeginDrawsThroughIt()
        {
            using (CFlappyFishGame game = create())
            {
                GameActivity mainGame = game.mainGame;
                // The 240x320 game is scaled by 800 / 320 = 2.5 to fill the 480x800 back buffer.
                // Its width then becomes 600, which overflows by 120, so x is shifted by -60, or
                // -24 in game units. The matrix therefore maps 240,320 to 240*2.5 - 60 = 540, 800.
                Assert.Equal(2.5f, GameActivity.scaleFactor);
                Assert.Equal(-60, GameActivity.xOffset);
                Assert.Equal(-24, GameActivity.scaledXOffset);
                Assert.Equal(new Vector2(540, 800), Vector2.Transform(new Vector2(240, 320), GameActivity.orthoMatrix));

                Texture2D logo = game.Content.Load<Texture2D>("gfx/logo");
                foreach (bool sorted in new[] { false, true })
                {
                    game.GraphicsDevice.Clear(Color.Black);
                    if (sorted)
                    {
                        mainGame.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, GameActivity.orthoMatrix);
                    }
                    else
                    {
                        mainGame.spriteBatch.Begin(GameActivity.orthoMatrix);
                    }
                    mainGame.spriteBatch.Draw(logo, new Vector2(100, 100), Color.White);
                    mainGame.spriteBatch.End();
                    Color[] shot = new Color[480 * 800];
                    game.GraphicsDevice.GetBackBufferData(shot);
                    // Drawn at 100,100 through the matrix, the logo starts at 100*2.5 - 60 = 190
                    // and 250. So 192,252 is inside it and 188,252 is just left of it, and both
                    // Begin overloads must give this same result.
                    Assert.Equal(Logo, pixel(shot, new Vector2(192, 252)));
                    Assert.Equal(Color.Black, pixel(shot, new Vector2(188, 252)));
                }

                // At a native 480x800 the scale is 1, there is no shift, and the safe area is the
                // whole screen, even with the 0.5 screen factor set.
                mainGame.setNativeResolution(480, 800);
                mainGame.setScaleScreenFactor(0.5f);
                Assert.Equal(1, GameActivity.scaleFactor);
                Assert.Equal(0, GameActivity.xOffset, 3);
                Assert.Equal(new Rectangle(0, 0, 480, 800), mainGame.tileSafeArea);
                // The scale values are static, so the original resolution is set back and the
                // viewport recomputed for later tests.
                mainGame.setNativeResolution(240, 320);
                mainGame.calcNewViewPort();
            }
        }

        [Fact]
        public void SoundPlaysUnlessNoSound_SpriteFontLoads()
        {
            using (CFlappyFishGame game = create())
            {
                CSound tap = new CSound(game.mainGame, "snd/tap");
                // The count of playing sounds rises by one for a play, and not at all once noSound
                // is set.
                int sounds = playingSounds();
                tap.play();
                Assert.Equal(sounds + 1, playingSounds());
                game.mainGame.noSound = true;
                tap.play();
                Assert.Equal(sounds + 1, playingSounds());

                // The loaded font covers at least space through tilde, and it measures wider for
                // more characters.
                SpriteFont font = SpriteFontExtensions.loadSpriteFont(game.mainGame, game.Content, "font");
                Assert.Contains(' ', font.Characters);
                Assert.Contains('~', font.Characters);
                Assert.True(font.MeasureString("88").X > font.MeasureString("8").X);
            }
        }

        [Fact]
        public void MessageBox_ShowsTheTextAndReturnsThePressedButton()
        {
            GameActivity.MessagePromptResult result = GameActivity.MessagePromptResult.None;
            // Show takes the text before the caption, but Guide.BeginShowMessageBox prints the
            // title first. It answers at once with the focus button, which comes back as Button1.
            // A null second button is also accepted.
            string said = output(() => result = GameActivity.Show("Text", "Caption", "Yes", "No"));
            Assert.Equal("MessageBox: Caption: Text [Yes] [No]\n", said);
            Assert.Equal(GameActivity.MessagePromptResult.Button1, result);
            Assert.Equal(GameActivity.MessagePromptResult.Button1, GameActivity.Show("Text", "Caption", "OK", null));
        }
    }
}
