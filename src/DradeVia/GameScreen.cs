/*
 * Declares a screen contract: load content first, then update by elapsed time and draw with a
 * scene color.
 */
namespace DradeVia
{
    #region using
    using Microsoft.Xna.Framework;
    #endregion
    public interface GameScreen
    {
        void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content);
        void draw(Color defaultSceneColor);
        void update(float time);
    }
}
