/*
 * Holds a fixed number of 2D points forming a closed polygon, with the last point joined back to
 * the first, and tests points and rectangles against it. Points are set with setPos, shifted in
 * place with translate, or copied or rotated into a second instance that is used as output. Float,
 * also in this file, converts floats to and from text in the current culture.
 */
using System;
using System.Linq;using System.Text;using Microsoft.Xna.Framework;
namespace DradeVia{public class CVertices2D
	{
	    private Vector2[] vert;
	    private int  count;

    public CVertices2D(int count)
        {
        this.count = count;

        this.vert = new Vector2[count];
        for (int i = 0; i < count; i++) this.vert[i] = new Vector2();
    }
		
		public void setPos(int index, float x, float y)
		{
			vert[index].X=x;
            vert[index].Y=y;

        }
		
		public Vector2 getVertex(int index)
		{
			return vert[index];
		}

		
		public void copyVerticesTo(CVertices2D outVertices)
		{
            // If the sizes differ, the target first gets a fresh array of this length, so the copy
            // never runs past the target's end.
            if (this.count != outVertices.count)
            {
                outVertices.vert=null;                
                outVertices.vert= new Vector2[this.count];
                for (int i = 0; i < this.count; i++) outVertices.vert[i] = new Vector2();
                    outVertices.count=this.count;
                
            }
            for (int i = 0; i < this.count; i ++)
            {
                outVertices.vert[i]=vert[i];
            }			
		}
		
		public void translate(Vector2 pos)
		{
			for (int i = 0; i < count; i++)
			{
				vert[i].X += pos.X;
				vert[i].Y += pos.Y;
			}
		}
		
		/// <summary>
		/// outVertices must already hold at least count points, because it is not resized; this
		/// instance is left unchanged. A rotation of π/2 about (0,0) takes (1,0) to about (0,1).
		/// </summary>
		public void getRotatedVertices(float angle, Vector2 origin, CVertices2D outVertices)
		{
			float _cos = (float)Math.Cos(angle);
			float _sin = (float)Math.Sin(angle);
			for (int _c = 0; _c < this.count; _c++)
			{
				// Vertex "abziehen"
				outVertices.vert[_c].X = this.vert[_c].X-origin.X;
				outVertices.vert[_c].Y = this.vert[_c].Y-origin.Y;
			}
			for (int _c = 0; _c < this.count; _c++)
			{			
				// Rotation
				float rotX = outVertices.vert[_c].X*_cos-outVertices.vert[_c].Y*_sin;
				float rotY = outVertices.vert[_c].Y*_cos+outVertices.vert[_c].X*_sin;
				outVertices.vert[_c].X=rotX;
				outVertices.vert[_c].Y=rotY;
			}
			for (int _c = 0; _c < this.count; _c++)
			{
				// Vertex wieder "aufrechnen"
				outVertices.vert[_c].X+=origin.X;
				outVertices.vert[_c].Y+=origin.Y;
			}
		}
		
		/// <summary>
		/// Scratch vector shared by all instances and overwritten on each call.
		/// </summary>
		static  Vector2 tmpVector=new Vector2();
		/// <summary>
		/// Returns true if any rectangle corner lies inside the polygon, or else if any polygon
		/// edge reaches the rectangle; a polygon with no points gives false.
		/// </summary>
		public bool Intersects(Rectangle rect)
	    {
		    tmpVector.X = rect.X;
		    tmpVector.Y = rect.Y;
		    if(this.Intersects(tmpVector)) return true;		
		    tmpVector.X = rect.X+rect.Width;
		    tmpVector.Y = rect.Y;
		    if(this.Intersects(tmpVector)) return true;		
		    tmpVector.X = rect.X+rect.Width;
		    tmpVector.Y = rect.Y+rect.Height;
		    if(this.Intersects(tmpVector)) return true;		
		    tmpVector.X = rect.X;
		    tmpVector.Y = rect.Y+rect.Height;
		    if(this.Intersects(tmpVector)) return true;		
		    // an edge of the polygon that starts in the rectangle or runs through it
		    BoundingBox box = new BoundingBox(new Vector3(rect.X, rect.Y, 0), new Vector3(rect.X+rect.Width, rect.Y+rect.Height, 0));
		    // j trails i by one, so the first pass joins the last point to the first.
		    for (int i = 0, j = this.count-1; i < count; j = i++)
		    {
			    // The ray's direction is the whole edge vector, so a hit value of at most 1 is
			    // taken as lying on the edge itself.
			    float? hit = new Ray(new Vector3(vert[j], 0), new Vector3(vert[i]-vert[j], 0)).Intersects(box);
			    if(hit != null && hit <= 1) return true;
		    }
		    return(false);
		
	    }
		//      Ausgabe: true = innerhalb  false = außerhalb des Polygons
		public bool Intersects(Vector2 pos)
	    {
		    int i, j; 
		    bool c = false; 
		    for (i = 0, j = this.count-1; i < count; j = i++) 
		    { 
			    // The first check keeps only edges whose ends lie on opposite sides of pos.Y,
			    // which also rules out a zero divisor; the second asks whether the crossing lies
			    // to the right of pos, and each such edge flips c. For the square
			    // (0,0),(2,0),(2,2),(0,2) and the point (1,1), c flips once, at x=2, so the result
			    // is true.
			    if ( ((vert[i].Y> pos.Y) != (vert[j].Y>pos.Y)) 
				    
				&& 

				    (pos.X < (vert[j].X-vert[i].X) * (pos.Y-vert[i].Y) / (vert[j].Y-vert[i].Y) + vert[i].X) ) 

					    c = !c; 
		    } 
		    return c;		
	    } 
		
		
	}
    public class Float
    {
        public static string toString(float value)
        {
            return(value.ToString());
        }

        public static float parseFloat(string value)
        {
            if (FlappyFish.GameActivity.convertToComma)
            {
                value = value.Replace(".", ",");
            }
            return (float)System.Convert.ToDouble(value);
        }

    }

}
