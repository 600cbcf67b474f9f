/*
 * Adds MouseState helpers: a pressed check on the left button and a position mapped into game
 * coordinates.
 */
using System.Text;using Microsoft.Xna.Framework;using Microsoft.Xna.Framework.Input;
namespace DradeVia{
	public static class MouseStateExtensions {
		public static bool AnyTouch (this MouseState mouseState)
		{
			if (mouseState.LeftButton == ButtonState.Pressed) return (true);
			return (false);
		}
		
		public static Vector2 Position(this MouseState mouseState, int stub)
		{
			Vector3 v = new Vector3(mouseState.X, mouseState.Y, 0);
			// The position is divided by scaleFactor before the offsets are subtracted, so the
			// offsets are in game units: mouse (200,100) with scale 2 and offsets (10,0) gives
			// (90,50).
			v = v * (1f / FlappyFish.GameActivity.scaleFactor);
			v.Y -= FlappyFish.GameActivity.scaledYOffset;
			v.X -= FlappyFish.GameActivity.scaledXOffset;
			return (new Vector2(v.X, v.Y));
		}
	}
}
