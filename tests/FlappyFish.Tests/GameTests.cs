/*
 * Drives the whole game through TestGame's helpers and checks what the player would see by reading
 * the back buffer. Each test runs frames with or without a touch, taps points on the menu, and
 * inspects the result. Menu points are passed through onScreen, while the ad banner's point is
 * used as it stands. Rounds are steered by the FixedRandom returned from gapAt: a height h gives a
 * gap from h - 40 to h + 40, so 75 gives 35..115. Scores and the rate state live in files, which
 * some tests delete first so that they start from nothing.
 */
using System.Threading;
using Microsoft.Xna.Framework;
using DradeVia;
using Xunit;
using static FlappyFish.Tests.TestGame;

namespace FlappyFish.Tests
{
    public class GameTests
    {
        /// <summary>
        /// These are menu points: the play button, the two fish radio buttons, and open sky, where
        /// the splash and background colours differ.
        /// </summary>
        private static readonly Vector2 playButton = onScreen(153, 119);
        private static readonly Vector2 flappyRadio = onScreen(88, 194);
        private static readonly Vector2 neonRadio = onScreen(151, 194);
        private static readonly Vector2 skyOnMenu = onScreen(30, 80);

        [Fact]
        public void Start_SplashThenGameDataFiveFramesLaterThenMenu()
        {
            using (CFlappyFishGame game = create())
            {
                GameActivity mainGame = game.mainGame;
                Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                // The game starts on the splash screen. After four frames nothing is loaded yet;
                // the fifth frame loads everything and switches to game mode, where a round not
                // yet begun counts as a death.
                Assert.Equal(EGMODE.GMODE_SPLASHSCREEN, mainGame.GameMode);
                Assert.Equal(Splash, pixel(screenshot(game), skyOnMenu));
                for (int i = 0; i < 4; i++)
                {
                    mainGame.Update(frameTime);
                }
                Assert.Null(mainGame.gameLoop);
                mainGame.Update(frameTime);
                Assert.True(mainGame.allLoaded);
                Assert.Equal(EGMODE.GMODE_GAME, mainGame.GameMode);
                Assert.True(mainGame.gameLoop.isDeath);
                // One frame is spent on the switch itself, then a long frame lets the fade finish.
                mainGame.Update(frameTime);
                mainGame.Update(1.0f);
                Assert.Equal(Background, pixel(screenshot(game), skyOnMenu));
            }
        }

        [Fact]
        public void Menu_ShowsLogoScoresButtonsAndBothFish()
        {
            using (CFlappyFishGame game = startGame())
            {
                // The scores are set just before the shot, so both must appear as white text in
                // the two areas checked by anyWhite. The area at 40,40, used for the running score
                // during play, stays free of white on the menu.
                game.mainGame.lastScore = 888;
                game.mainGame.highscore = 999;
                Color[] shot = screenshot(game);
                Assert.Equal(Logo, pixel(shot, onScreen(120, 64)));
                Assert.Equal(Play, pixel(shot, playButton));
                // Flappy's radio button is selected (white) and Neon's is not (grey). Each fish
                // may be on either of its two animation frames.
                Assert.Equal(Color.White, pixel(shot, onScreen(66, 172)));
                Assert.Equal(new Color(0x80, 0x80, 0x80), pixel(shot, onScreen(129, 172)));
                Assert.Contains(pixel(shot, flappyRadio), new[] { new Color(0xFF, 0x80, 0x00), new Color(0xFF, 0xA0, 0x40) });
                Assert.Contains(pixel(shot, neonRadio), new[] { new Color(0xC0, 0x00, 0xE0), new Color(0xE0, 0x60, 0xF0) });
                // These are the Facebook and More buttons, which the link test taps.
                Assert.Equal(new Color(0x3B, 0x59, 0x98), pixel(shot, onScreen(65, 285)));
                Assert.Equal(new Color(0x00, 0xA0, 0xA0), pixel(shot, onScreen(174, 285)));
                Assert.Equal(new Color(0xFF, 0x60, 0x60), pixel(shot, onScreen(62, 249)));
                Assert.Equal(new Color(0xFF, 0xFF, 0x60), pixel(shot, onScreen(141, 244)));
                Assert.True(anyWhite(shot, new Rectangle(76, 230, 30, 16)));
                Assert.True(anyWhite(shot, new Rectangle(169, 230, 30, 16)));
                Assert.False(anyWhite(shot, new Rectangle(40, 40, 20, 16)));
            }
        }

        [Fact]
        public void ChooseFish_NeonWithTapSound_DivesAndRisesAtItsOwnSpeeds()
        {
            using (CFlappyFishGame game = startGame())
            {
                CGameLoopScreen gameLoop = game.mainGame.gameLoop;
                int sounds = playingSounds();
                // Tapping Neon plays one sound and swaps the radio highlight.
                tap(game, neonRadio);
                Assert.Equal(sounds + 1, playingSounds());
                Color[] shot = screenshot(game);
                Assert.Equal(new Color(0x80, 0x80, 0x80), pixel(shot, onScreen(66, 172)));
                Assert.Equal(Color.White, pixel(shot, onScreen(129, 172)));

                // Each measured 0.1 s frame follows one frame in the same touch state. Holding the
                // touch moves Neon 17 down, and letting go moves it 12 up.
                tap(game, playButton);
                frame(game, true);
                int y = gameLoop.clipRectNeon.Y;
                frame(game, true, Vector2.Zero, 0.1f);
                Assert.Equal(y + 17, gameLoop.clipRectNeon.Y);
                frame(game, false);
                y = gameLoop.clipRectNeon.Y;
                frame(game, false, Vector2.Zero, 0.1f);
                Assert.Equal(y - 12, gameLoop.clipRectNeon.Y);
            }
        }

        [Fact]
        public void Collisions_EachFishHitsWithItsOwnBox_PassedPairsScore()
        {
            using (CFlappyFishGame game = startGame())
            {
                CGameLoopScreen gameLoop = game.mainGame.gameLoop;
                // gap from 35 to 115; the fish rests at the top: Flappy's box 32..57, Neon's 36..51
                FixedRandom random = gapAt(game, 75);
                // Flappy's box top at 32 lies above the gap's top at 35, so the first pair ends
                // the round with a score of 0.
                tap(game, playButton);
                playUntil(game, () => gameLoop.isDeath, 10);
                Assert.True(gameLoop.isDeath);
                Assert.Equal(0, gameLoop.score);

                // the menu fades in before it takes taps
                game.mainGame.Update(0.6f);
                // Neon's box 36..51 fits within 35..115, so it scores.
                tap(game, neonRadio);
                tap(game, playButton);
                playUntil(game, () => gameLoop.isDeath || gameLoop.score == 1, 15);
                // gap from -26 to 54: Flappy's box would touch the lower block, Neon's passes;
                // the pairs already in flight pass first
                random.height = 14;
                // Neon's box 36..51 fits within -26..54 with 3 to spare. Flappy's box would reach
                // 57, past 54.
                playUntil(game, () => gameLoop.isDeath || gameLoop.score == 4, 15);
                Assert.False(gameLoop.isDeath);
                Assert.Equal(4, gameLoop.score);
                // gap from 160 to 240
                random.height = 200;
                // A gap of 160..240 lies below both boxes, so the next pair ends the round, and
                // its score is kept as lastScore.
                playUntil(game, () => gameLoop.isDeath, 10);
                Assert.True(gameLoop.isDeath);
                Assert.Equal(gameLoop.score, game.mainGame.lastScore);
            }
        }

        [Fact]
        public void PlayRound_BubbleAndTap_PairsCount_HitEndsSavesAndFadesMenuIn()
        {
            // The file is deleted first so that the loaded scores can only come from this round.
            deleteFile("highscore");
            using (CFlappyFishGame game = startGame())
            {
                CGameLoopScreen gameLoop = game.mainGame.gameLoop;
                FixedRandom random = gapAt(game, 60);
                tap(game, playButton);
                Assert.False(gameLoop.isDeath);
                Assert.Equal(0, gameLoop.score);

                int sounds = playingSounds();
                // Two frames with the finger down give only one sound, so the sound comes on the
                // press and not while held. A bubble shows 4 below the top of Flappy's box.
                frame(game, true);
                frame(game, true);
                Assert.Equal(sounds + 1, playingSounds());
                Assert.Equal(Bubble, pixel(screenshot(game), onScreen(100, gameLoop.clipRectFlappy.Y + 4)));
                frame(game, false);

                // A gap centred at 60 lets Flappy through. After two pairs the running score is
                // drawn at the top left, an area the menu leaves blank.
                playUntil(game, () => gameLoop.score == 2, 15);
                Assert.Equal(2, gameLoop.score);
                Assert.True(anyWhite(screenshot(game), new Rectangle(40, 40, 20, 16)));

                random.height = 200;
                sounds = playingSounds();
                // The hit plays one sound. The play button is hidden at first and appears after
                // 0.6 s of fade-in.
                playUntil(game, () => gameLoop.isDeath, 10);
                Assert.True(gameLoop.isDeath);
                Assert.Equal(sounds + 1, playingSounds());
                Assert.Equal(Background, pixel(screenshot(game), playButton));
                game.mainGame.Update(0.6f);
                Assert.Equal(Play, pixel(screenshot(game), playButton));

                int score = gameLoop.score;
                // Both fields are overwritten before reloading, so equal values show the score was
                // saved to the file at death.
                game.mainGame.highscore = game.mainGame.lastScore = -1;
                game.mainGame.loadHighscore();
                Assert.Equal(score, game.mainGame.lastScore);
                Assert.Equal(score, game.mainGame.highscore);
            }
        }

        [Fact]
        public void Back_EndsTheRoundAndSavesWithoutHitSound()
        {
            deleteFile("highscore");
            using (CFlappyFishGame game = startGame())
            {
                CGameLoopScreen gameLoop = game.mainGame.gameLoop;
                gapAt(game, 60);
                tap(game, playButton);
                playUntil(game, () => gameLoop.score == 1, 10);

                Thread.Sleep(300);
                FrameworkDispatcher.Update();
                int sounds = playingSounds();
                // the Back key down in the frame before; the start reads it as let go in this one
                game.mainGame.currentBackKeyPressed = true;
                game.RunOneFrame();
                // Ending a round with Back adds no sound, unlike a hit, but still saves the score
                // of 1.
                Assert.True(gameLoop.isDeath);
                Assert.Equal(sounds, playingSounds());
                game.mainGame.loadHighscore();
                Assert.Equal(1, game.mainGame.lastScore);
            }
        }

        [Fact]
        public void ScoresLast_MissingFileIsZero_LowerKeepsHighscore_RestartShowsThem()
        {
            deleteFile("highscore");
            using (CFlappyFishGame game = startGame())
            {
                // With no file, both scores read 0. Saving 7 and then 3 keeps 7 as the highscore
                // while lastScore becomes 3, and a fresh game reads both back.
                Assert.Equal(0, game.mainGame.lastScore);
                Assert.Equal(0, game.mainGame.highscore);
                game.mainGame.gameLoop.score = 7;
                game.mainGame.saveHighscore();
                game.mainGame.gameLoop.score = 3;
                game.mainGame.saveHighscore();
            }
            using (CFlappyFishGame game = startGame())
            {
                Assert.Equal(3, game.mainGame.lastScore);
                Assert.Equal(7, game.mainGame.highscore);
                game.mainGame.gameLoop.score = 9;
                // A higher score replaces the stored highscore.
                game.mainGame.saveHighscore();
                game.mainGame.loadHighscore();
                Assert.Equal(9, game.mainGame.highscore);
            }
        }

        [Fact]
        public void RatePrompt_OnTheStartAfterFiveCountedOnes_ThenNeverAgain()
        {
            deleteFile("sState");
            using (CFlappyFishGame game = startGame())
            {
                string said = output(() =>
                {
                    // The loop numbers these loads as starts 2 to 5, and none of them prompts.
                    for (int start = 2; start <= 5; start++)
                    {
                        game.mainGame.loadGameData();
                    }
                });
                Assert.DoesNotContain("MessageBox", said);
                Assert.False(game.mainGame.isRated);

                // The next load asks. The box answers at once with its focus button, which opens
                // the review page and stores isRate in sState.
                said = output(() => game.mainGame.loadGameData());
                Assert.Contains("MessageBox: Flappy Fish: If you like this game, please support us and rate this game! [Rate] [No Thanks]", said);
                Assert.Contains("MarketplaceReviewTask", said);
                XDoc state = MiscHelper.openDoc("sState");
                Assert.True(MiscHelper.parseBooleanOfElementAttribute(MiscHelper.loadDoc(state), "isRate"));
                MiscHelper.closeOpenDoc(state);

                // Once the game is rated, a later load prints nothing.
                Assert.Equal("", output(() => game.mainGame.loadGameData()));
            }
        }

        [Fact]
        public void MoreAndFacebook_OpenTheMarketplaceSearchAndTheBrowser()
        {
            using (CFlappyFishGame game = startGame())
            {
                // Each button prints one line: More searches the marketplace for a fixed term, and
                // Facebook opens a web page.
                Assert.Equal("MarketplaceSearchTask: TorleRio\n", output(() => tap(game, onScreen(174, 285))));
                Assert.Equal("WebBrowserTask: http://www.facebook.com/TorleRio\n", output(() => tap(game, onScreen(65, 285))));
            }
        }

        [Fact]
        public void AdBanner_DrawnOnTop_TapOpensItsLink_HideAndShowSwitchIt()
        {
            // This point is in back-buffer pixels, at the top centre of the 480-wide screen.
            Vector2 ad = new Vector2(240, 40);
            using (CFlappyFishGame game = startGame())
            {
                Assert.Equal(Banner, pixel(screenshot(game), ad));
                // A tap opens the Uri that SomaAd.GetAd sets.
                Assert.Equal("WebBrowserTask: http://localhost/\n", output(() => tap(game, ad)));

                // hideAd removes both the banner and its tap response. hideSmaato hides the banner
                // even after showAd, and showSmaato brings it back.
                game.mainGame.hideAd();
                Assert.NotEqual(Banner, pixel(screenshot(game), ad));
                Assert.Equal("", output(() => tap(game, ad)));
                game.mainGame.showAd();
                game.mainGame.hideSmaato();
                Assert.NotEqual(Banner, pixel(screenshot(game), ad));
                game.mainGame.showSmaato();
                Assert.Equal(Banner, pixel(screenshot(game), ad));
            }
        }

        [Fact]
        public void Fade_PreviousScreenFadesOutOverTheNewOne()
        {
            using (CFlappyFishGame game = create())
            {
                // Runs frames until the game screen exists.
                while (game.mainGame.gameLoop == null)
                {
                    game.mainGame.Update(frameTime);
                }
                // the switch's own frame does not count
                game.mainGame.Update(frameTime);
                // Right after the switch, the splash still covers the sky. 0.25 s later the sky's
                // green and blue lie strictly between the splash and background colours, and after
                // 0.3 s more, 0.55 s in all, the fade is complete.
                Assert.Equal(Splash, pixel(screenshot(game), skyOnMenu));
                game.mainGame.Update(0.25f);
                Color half = pixel(screenshot(game), skyOnMenu);
                Assert.InRange(half.G, Splash.G + 1, Background.G - 1);
                Assert.InRange(half.B, Splash.B + 1, Background.B - 1);
                game.mainGame.Update(0.3f);
                Assert.Equal(Background, pixel(screenshot(game), skyOnMenu));
            }
        }
    }
}
