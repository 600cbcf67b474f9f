/*
 * Adds a point-in-rectangle test where every edge counts as inside, so a point exactly at X+Width
 * or Y+Height still hits.
 */
using Microsoft.Xna.Framework;


namespace DradeVia
{
public static class RectangleExtensions
{
    public static bool Intersects(this Rectangle @this, Vector2 point)
    {
        if(point.X<@this.X) return (false);
        if(point.X>@this.X+@this.Width) return (false);
        if(point.Y<@this.Y) return (false);
        if(point.Y>@this.Y+@this.Height) return (false);
        return(true);
    }
}
}
