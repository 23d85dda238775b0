using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace RollConcept
{
    public static class CurveHelper
    {
        public static Color UNLIT = Color.Black; //Sets the vertex emission color
        public const int SUBDIVISIONS = 32; //Number of bezier curve subdivisions
        public const int THICKNESS = 8; //Thickness of each side of the ball trail

        #region Bezier Curve
        //Bezier curve function to generate an array of points along a bezier curve
        public static VertexPositionColor[] bezierCurve(Vector2 start, Vector2 end, Vector2 c1, Vector2 c2)
        {
            // SUBDIVISIONS + 1 points let t run from 0 to 1 inclusive in steps of 1/32. The first
            // point is start and the last is end.
            VertexPositionColor[] vList = new VertexPositionColor[SUBDIVISIONS + 1];
            for (int i = 0; i < SUBDIVISIONS + 1; ++i)
            {
                float t = i * (1.0f / SUBDIVISIONS);
                // Cubic Bézier in Bernstein form: (1-t)³·start + 3t(1-t)²·c1 + 3t²(1-t)·c2 +
                // t³·end.
                vList[i] = new VertexPositionColor(new Vector3(
                   (float)(start.X * Math.Pow(1 - t, 3) + c1.X * 3 * t * Math.Pow(1 - t, 2) + c2.X * 3 * Math.Pow(t, 2) * (1 - t) + end.X * Math.Pow(t, 3)),
                   (float)(start.Y * Math.Pow(1 - t, 3) + c1.Y * 3 * t * Math.Pow(1 - t, 2) + c2.Y * 3 * Math.Pow(t, 2) * (1 - t) + end.Y * Math.Pow(t, 3))
                    , 0), CurveHelper.UNLIT);
            }
            return vList;

        }
        #endregion

        #region Curve to strips
        //This function takes an array of points (a bezier curve) and converts it to a triangle strip
        //This is used in the movable platforms
        public static VertexPositionColor[] curveToStrip(VertexPositionColor[] curve)
        {
            // Two vertices per curve point, one on each side. 33 points give 66 vertices, which is
            // 64 strip triangles. At least 2 points are needed, or index i - 1 below goes out of
            // range.
            VertexPositionColor[] returnList = new VertexPositionColor[curve.Length * 2];

            VertexPositionColor[] leftSide = new VertexPositionColor[curve.Length];
            VertexPositionColor[] rightSide = new VertexPositionColor[curve.Length];


            for (int i = 0; i < curve.Length; i++)
            {
                // Each normal comes from the next point. The last point has no next, so the
                // previous point is used instead. That reverses the direction, so the offset signs
                // are swapped to keep each side on the same side.
                if (i < curve.Length - 1)
                {
                    Vector2 p0 = new Vector2(curve[i].Position.X, curve[i].Position.Y);
                    Vector2 p1 = new Vector2(curve[i + 1].Position.X, curve[i + 1].Position.Y);
                    Vector2 p2 = perpendicularPoint(p0, p1);

                    // THICKNESS / 2 is integer division, giving 4 units from the curve on each
                    // side.
                    leftSide[i] = new VertexPositionColor(new Vector3(distanceToPoint(p0, p2, THICKNESS / 2)
                        , 0), CurveHelper.UNLIT);
                    rightSide[i] = new VertexPositionColor(new Vector3(distanceToPoint(p0, p2, -THICKNESS / 2)
                        , 0), CurveHelper.UNLIT);
                }
                else //The last point's perpendicular point is taken by using an earlier curve point
                {
                    Vector2 p0 = new Vector2(curve[i].Position.X, curve[i].Position.Y);
                    Vector2 p1 = new Vector2(curve[i - 1].Position.X, curve[i - 1].Position.Y);
                    Vector2 p2 = perpendicularPoint(p0, p1);

                    leftSide[i] = new VertexPositionColor(new Vector3(distanceToPoint(p0, p2, -THICKNESS / 2)
                        , 0), CurveHelper.UNLIT);
                    rightSide[i] = new VertexPositionColor(new Vector3(distanceToPoint(p0, p2, THICKNESS / 2)
                        , 0), CurveHelper.UNLIT);
                }
            }

            //Triangle strip is created from perpendicular points of the curve
            for (int i = 0; i < curve.Length; ++i)
            {
                returnList[i * 2] = rightSide[i];
                returnList[i * 2 + 1] = leftSide[i];
            }
            return returnList;
        }
        #endregion

        #region TriangleStrip helper functions
        /// <summary>
        /// Rotates the vector p1→p2 by 90°: (dx, dy) becomes (dy, -dx). The result keeps the
        /// segment's length and is not normalized.
        /// </summary>
        public static Vector2 perpendicularPoint(Vector2 p1, Vector2 p2)
        {
            return new Vector2(p2.Y - p1.Y, -1 * (p2.X - p1.X));
        }

        /// <summary>
        /// Returns the point toTravel units from MoveFrom along Direction. Direction (3,4) has
        /// length 5, so toTravel 4 gives MoveFrom + (2.4, 3.2). Direction must not be of zero length,
        /// because the length is the divisor.
        /// </summary>
        public static Vector2 distanceToPoint(Vector2 MoveFrom, Vector2 Direction, int toTravel)
        {
            Vector2 mTo = new Vector2(MoveFrom.X + Direction.X, MoveFrom.Y + Direction.Y);

            float distance = (float)Math.Sqrt(Math.Pow(MoveFrom.X - (mTo.X), 2) + Math.Pow(MoveFrom.Y - (mTo.Y), 2));
            float xDiff = MoveFrom.X - mTo.X;
            float yDiff = MoveFrom.Y - mTo.Y;
            float scale = -1 * (toTravel / distance);


            xDiff *= scale;
            yDiff *= scale;
            return new Vector2(MoveFrom.X + xDiff, MoveFrom.Y + yDiff);
        }
        #endregion

    }
}
