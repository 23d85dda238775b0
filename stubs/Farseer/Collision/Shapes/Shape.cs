// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Collision.Shapes
{
    /// <summary>
    /// A fixture's outline in body coordinates. Area and Inertia (the second moment of area about
    /// the body's origin) give the body its mass once multiplied by Density.
    /// </summary>
    public abstract class Shape
    {
        internal float Density;
        internal float Area;
        internal float Inertia;

        internal abstract bool TestPoint(Vector2 localPoint);

        internal abstract AABB ComputeAABB(Body body);
    }

    /// <summary>
    /// A circle centred on its body's origin.
    /// </summary>
    public class CircleShape : Shape
    {
        internal readonly float Radius;

        public CircleShape(float radius, float density)
        {
            Radius = radius;
            Density = density;
            Area = MathHelper.Pi * radius * radius;
            Inertia = Area * radius * radius / 2;
        }

        internal override bool TestPoint(Vector2 localPoint)
        {
            return localPoint.LengthSquared() <= Radius * Radius;
        }

        internal override AABB ComputeAABB(Body body)
        {
            return new AABB(body.Position - new Vector2(Radius), body.Position + new Vector2(Radius));
        }
    }

    /// <summary>
    /// A convex polygon, kept with a positive signed area so that each edge's normal points out.
    /// </summary>
    public class PolygonShape : Shape
    {
        internal readonly Vertices Vertices;
        internal readonly Vector2[] Normals;

        public PolygonShape(Vertices vertices, float density)
        {
            Vertices = new Vertices(vertices);
            if (Vertices.GetSignedArea() < 0)
            {
                Vertices.Reverse();
            }
            Density = density;
            Normals = new Vector2[Vertices.Count];
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vector2 a = Vertices[i], b = Vertices.NextVertex(i);
                Normals[i] = Vector2.Normalize(new Vector2(b.Y - a.Y, a.X - b.X));
                // The triangle from the origin to this edge.
                float cross = Vertices.Cross(a, b);
                Area += cross / 2;
                Inertia += cross / 12 * (Vector2.Dot(a, a) + Vector2.Dot(a, b) + Vector2.Dot(b, b));
            }
        }

        internal override bool TestPoint(Vector2 localPoint)
        {
            for (int i = 0; i < Vertices.Count; i++)
            {
                if (Vector2.Dot(Normals[i], localPoint - Vertices[i]) > 0)
                {
                    return false;
                }
            }
            return true;
        }

        internal override AABB ComputeAABB(Body body)
        {
            return new Vertices(Vertices.ConvertAll(body.GetWorldPoint)).GetCollisionBox();
        }
    }
}
