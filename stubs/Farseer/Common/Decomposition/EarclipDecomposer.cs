// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common.Decomposition
{
    public static class EarclipDecomposer
    {
        /// <summary>
        /// Splits a simple polygon, in either winding, into triangles that cover it exactly. Doubled
        /// points and points on a straight line are dropped; a polygon that crosses itself gives
        /// only the triangles found before no ear is left.
        /// </summary>
        public static List<Vertices> ConvexPartition(Vertices vertices)
        {
            List<Vertices> pieces = new List<Vertices>();
            List<Vector2> ring = new List<Vector2>(vertices);
            float winding = Math.Sign(vertices.GetSignedArea());
            while (ring.Count >= 3)
            {
                int ear = FindEar(ring, winding);
                if (ear < 0)
                {
                    break;
                }
                Vector2 before = ring[(ear + ring.Count - 1) % ring.Count];
                Vector2 after = ring[(ear + 1) % ring.Count];
                if (Vertices.Cross(ring[ear] - before, after - ring[ear]) != 0)
                {
                    pieces.Add(new Vertices { before, ring[ear], after });
                }
                ring.RemoveAt(ear);
            }
            return pieces;
        }

        /// <summary>
        /// A corner that turns with the polygon's winding and holds no other point is an ear; a
        /// corner that does not turn at all encloses nothing and goes first.
        /// </summary>
        private static int FindEar(List<Vector2> ring, float winding)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                Vector2 a = ring[(i + ring.Count - 1) % ring.Count], b = ring[i], c = ring[(i + 1) % ring.Count];
                float turn = Vertices.Cross(b - a, c - b) * winding;
                if (turn == 0)
                {
                    return i;
                }
                if (turn < 0)
                {
                    continue;
                }
                bool empty = true;
                foreach (Vector2 p in ring)
                {
                    if (p != a && p != b && p != c &&
                        Vertices.Cross(b - a, p - a) * winding >= 0 &&
                        Vertices.Cross(c - b, p - b) * winding >= 0 &&
                        Vertices.Cross(a - c, p - c) * winding >= 0)
                    {
                        empty = false;
                        break;
                    }
                }
                if (empty)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public static class BayazitDecomposer
    {
        public static List<Vertices> ConvexPartition(Vertices vertices)
        {
            return EarclipDecomposer.ConvexPartition(vertices);
        }
    }
}
