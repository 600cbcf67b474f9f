/*
 * Sub writes vector1 minus vector2 into result, so (3,4) minus (1,1) gives (2,3).
 */
using Microsoft.Xna.Framework;

namespace DradeVia
{
    public static class Vector2Extensions
    {
        public static void Sub(Vector2 vector1, Vector2 vector2, out Vector2 result)
        {
            result = Vector2.Subtract(vector1, vector2);
        }
    }
}
