/*
 * Shows the splash image at the origin under the game's orthographic matrix, and uses its update
 * calls to start the game's data load once. LoadContent must run before draw, because draw uses
 * backGround.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using DradeVia;

namespace FlappyFish
{
    public class CSplashScreen : GameScreen
    {
        SpriteBatch spriteBatch;
        GameActivity mainGame;
        public Texture2D backGround;
        float loadGameData;

        public CSplashScreen(GameActivity mGame)
        {
            mainGame = mGame;
            spriteBatch = mainGame.spriteBatch;
        }
        public void draw(Color defaultSceneColor)
        {
            spriteBatch.Begin(GameActivity.orthoMatrix);
            spriteBatch.Draw(backGround, Vector2.Zero, defaultSceneColor);
            spriteBatch.End();
        }
        public void update(float time)
        {
            // loadGameData counts update calls, not seconds. It is 5 on the sixth call, so
            // mainGame.loadGameData runs once, after five earlier updates.
            if (loadGameData == 5)
                mainGame.loadGameData();
            loadGameData++;
        }
        public  void LoadContent(ContentManager Content)
        {
            backGround = Content.Load<Texture2D>("gfx/splashScreen");
        }
    }
}
