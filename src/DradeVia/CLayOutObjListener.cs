/*
 * Declares callbacks for CLayoutObjXNA objects: creating one for a game, loading it from an XML
 * node, then initializing, updating with elapsed time, drawing and disposing it.
 */
namespace DradeVia
{
    #region using
    using Microsoft.Xna.Framework;
    using System.Xml.Linq;
    using FlappyFish;
    #endregion
    public interface CLayOutObjListener
    {
        CLayoutObjXNA getNewInstance(GameActivity mGame);
        void onLoadElement(string TagName, CLayoutObjXNA node, XNode root);
        void dispose(CLayoutObjXNA node);
        void onDrawElement(CLayoutObjXNA node, Color defaultSceneColor);
        void onInitElement(CLayoutObjXNA node);
        void onUpdateElement(CLayoutObjXNA node, float time);
    }
}
