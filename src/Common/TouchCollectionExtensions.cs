/*
 * Extension methods on XNA touch collections: one reports whether any touch is pressed or moving,
 * the other converts a touch's screen position into native game coordinates by undoing the scale
 * and offsets that GameActivity.calcNewViewPort publishes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;


namespace DradeVia
{
  public static class TouchCollectionExtensions
  {
    public static bool AnyTouch(this TouchCollection touchState)
    {
      foreach (TouchLocation touch in touchState)
      {
        if ((touch.State == TouchLocationState.Pressed)
        || (touch.State == TouchLocationState.Moved))
        {
          return true;
        }
      }
      return false;
    }
    
    public static Vector2 Position(this TouchCollection touchState, int num)
    {
      // An index past the end yields the zero vector instead of throwing.
      if (num >= touchState.Count)
      {
        return Vector2.Zero;
      }

      Vector3 result = new Vector3(touchState[num].Position.X, touchState[num].Position.Y, 0);
      
      result *= 1.0f / FlappyFish.GameActivity.scaleFactor;
      result.Y -= FlappyFish.GameActivity.scaledYOffset;
      result.X -= FlappyFish.GameActivity.scaledXOffset;
      
      return new Vector2( result.X, result.Y );
    }
  }
}
