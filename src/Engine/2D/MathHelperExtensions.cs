/*
 * Static 2D helpers for axis-aligned box overlap, turning an angle into a scaled vector, rotating
 * a point about the origin and converting between radians and degrees.
 */
using System;
using System.Text;using Microsoft.Xna.Framework;
namespace DradeVia{
	public static class MathHelperExtensions{
		/// <summary>
		/// Each box is given as a corner plus a size, and touching edges count as a hit: with x1=0,
		/// sx1=10 and x2=10 the test 10 &gt; 10 is false, so the boxes collide.
		/// </summary>
		public static bool collision2D(float x1, float y1, float sx1, float sy1,
    	float x2, float y2, float sx2, float sy2)
        {
    		
    		if (x1 > (x2+sx2))
    		{
        		return(false);//keine Kollision
    		}
    		if (y1 > (y2+sy2))
    		{
        		return(false);//keine Kollision
    		}
    		if (x2 > (x1+sx1))
    		{
        		return(false);//keine Kollision
    		}
    		if (y2 > (y1+sy1))
    		{
        		return(false);//keine Kollision
    		}
    		return(true);  //Kollision  
       }
		
		public static void getSinCos(float rotation, float scale, out Vector2 outVec)
		{
			outVec=Vector2.Zero;
            outVec.Y = (float)System.Math.Sin(rotation)*scale;
            outVec.X = (float)System.Math.Cos(rotation)*scale;
		}

        /// <summary>
        /// Rotates point about (0,0) by rotation radians.
        /// </summary>
        public static void rotateVector2(float rotation, Vector2 point, out Vector2 outVec)
        {
            outVec=Vector2.Zero;
            float _cos = (float)System.Math.Cos(rotation);
            float _sin = (float)System.Math.Sin(rotation);

				outVec.X = point.X*_cos-point.Y*_sin;
				outVec.Y = point.Y*_cos+point.X*_sin;
        }
		public static float toDegrees (float rad)
		{
			// 57.29578 is 180/π.
			return (rad*57.29578f);
		}
		public static float toRadians (float deg)
		{
			return (deg*0.0174532925f);
		}
		
	}
}
