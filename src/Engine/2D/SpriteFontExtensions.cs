/*
 * Loads a SpriteFont asset by name through the given ContentManager, which caches loaded assets.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DradeVia
{
    public static class SpriteFontExtensions
    {
        public static SpriteFont loadSpriteFont(FlappyFish.GameActivity mGame, ContentManager Content, string filename)
        {
            return (Content.Load<SpriteFont>(filename));
        }
    }
}
