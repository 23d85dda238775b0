// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// A polygon's points, in order; the last point joins the first.
    /// </summary>
    public class Vertices : List<Vector2>
    {
        public Vertices()
        {
        }

        public Vertices(IList<Vector2> vertices) : base(vertices)
        {
        }

        public Vector2 NextVertex(int index)
        {
            return this[(index + 1) % Count];
        }

        public AABB GetCollisionBox()
        {
            AABB box = new AABB(this[0], this[0]);
            foreach (Vector2 vertex in this)
            {
                box.LowerBound = Vector2.Min(box.LowerBound, vertex);
                box.UpperBound = Vector2.Max(box.UpperBound, vertex);
            }
            return box;
        }

        public void Translate(Vector2 vector)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] += vector;
            }
        }

        public void Scale(ref Vector2 value)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] *= value;
            }
        }

        /// <summary>
        /// True when every corner turns the same way; points on a straight line are passed over.
        /// </summary>
        public bool IsConvex()
        {
            if (Count < 3)
            {
                return false;
            }
            bool left = false, right = false;
            for (int i = 0; i < Count; i++)
            {
                float turn = Cross(NextVertex(i) - this[i], NextVertex(i + 1) - NextVertex(i));
                left |= turn > 0;
                right |= turn < 0;
            }
            return !(left && right);
        }

        /// <summary>
        /// Positive when the points run from +X toward +Y, negative in the other winding.
        /// </summary>
        internal float GetSignedArea()
        {
            float area = 0;
            for (int i = 0; i < Count; i++)
            {
                area += Cross(this[i], NextVertex(i));
            }
            return area / 2;
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
    }
}
