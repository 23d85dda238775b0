// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// Where two fixtures touch in this step: up to two points along one normal, which points from
    /// body A toward body B, with the impulses that keep the bodies apart.
    /// </summary>
    public class Contact
    {
        private const float BounceSpeed = 1f;
        private const float Slop = 0.005f;
        private const float Correction = 0.2f;

        private class Point
        {
            public Vector2 Position;
            public float Depth;
            public float NormalImpulse;
            public float TangentImpulse;
            public float TargetSpeed;
        }

        private readonly Body _a, _b;
        private readonly Vector2 _normal;
        private readonly float _friction, _restitution;
        /// <summary>
        /// The world builds new contacts each step, so every impulse starts from zero. Farseer
        /// keeps a contact's impulses from the previous step and applies them first, which is warm
        /// starting.
        /// </summary>
        private readonly List<Point> _points = new List<Point>();

        private Contact(Body a, Body b, Vector2 normal)
        {
            _a = a;
            _b = b;
            _normal = normal;
            _friction = (float)Math.Sqrt(a.Friction * b.Friction);
            _restitution = Math.Max(a.Restitution, b.Restitution);
        }

        private void Add(Vector2 position, float depth)
        {
            Point point = new Point { Position = position, Depth = depth };
            // Only an approach faster than BounceSpeed bounces, so resting bodies stay at rest.
            float approach = Vector2.Dot(RelativeVelocity(point), _normal);
            point.TargetSpeed = approach < -BounceSpeed ? -_restitution * approach : 0;
            _points.Add(point);
        }

        /// <summary>
        /// The contact of two fixtures, or null where they do not touch. Two circles never touch.
        /// </summary>
        internal static Contact Collide(Fixture a, Fixture b)
        {
            if (!a.Shape.ComputeAABB(a.Body).Overlaps(b.Shape.ComputeAABB(b.Body)))
            {
                return null;
            }
            if (a.Shape is PolygonShape polygonA)
            {
                if (b.Shape is PolygonShape polygonB)
                {
                    return CollidePolygons(a.Body, polygonA, b.Body, polygonB);
                }
                return CollidePolygonAndCircle(a.Body, polygonA, b.Body, (CircleShape)b.Shape);
            }
            if (b.Shape is PolygonShape polygon)
            {
                return CollidePolygonAndCircle(b.Body, polygon, a.Body, (CircleShape)a.Shape);
            }
            return null;
        }

        private static Contact CollidePolygonAndCircle(Body polygonBody, PolygonShape polygon, Body circleBody, CircleShape circle)
        {
            Vector2 center = polygonBody.GetLocalPoint(circleBody.Position);
            int face = 0;
            float separation = float.MinValue;
            for (int i = 0; i < polygon.Vertices.Count; i++)
            {
                float s = Vector2.Dot(polygon.Normals[i], center - polygon.Vertices[i]);
                if (s > circle.Radius)
                {
                    return null;
                }
                if (s > separation)
                {
                    separation = s;
                    face = i;
                }
            }
            Vector2 normal = polygon.Normals[face];
            float depth = circle.Radius - separation;
            // Outside the polygon the nearest point of the face may be one of its ends.
            if (separation > 0)
            {
                Vector2 start = polygon.Vertices[face], edge = polygon.Vertices.NextVertex(face) - start;
                float along = MathHelper.Clamp(Vector2.Dot(center - start, edge) / edge.LengthSquared(), 0, 1);
                Vector2 offset = center - (start + edge * along);
                if (offset.Length() > circle.Radius)
                {
                    return null;
                }
                normal = Vector2.Normalize(offset);
                depth = circle.Radius - offset.Length();
            }
            Contact contact = new Contact(polygonBody, circleBody, Body.Rotate(normal, polygonBody.Rotation));
            contact.Add(circleBody.Position - contact._normal * circle.Radius, depth);
            return contact;
        }

        /// <summary>
        /// The face along which the two overlap least is the reference; the other polygon's edge
        /// that faces it most, cut to the reference face's width, gives the points below it.
        /// </summary>
        private static Contact CollidePolygons(Body bodyA, PolygonShape a, Body bodyB, PolygonShape b)
        {
            Vector2[] verticesA = a.Vertices.ConvertAll(bodyA.GetWorldPoint).ToArray();
            Vector2[] verticesB = b.Vertices.ConvertAll(bodyB.GetWorldPoint).ToArray();
            Vector2[] normalsA = Array.ConvertAll(a.Normals, n => Body.Rotate(n, bodyA.Rotation));
            Vector2[] normalsB = Array.ConvertAll(b.Normals, n => Body.Rotate(n, bodyB.Rotation));
            int faceA = FindLeastOverlap(verticesA, normalsA, verticesB, out float separationA);
            int faceB = FindLeastOverlap(verticesB, normalsB, verticesA, out float separationB);
            if (separationA > 0 || separationB > 0)
            {
                return null;
            }
            if (separationB > separationA + 0.001f)
            {
                return ClipEdges(bodyB, verticesB, normalsB[faceB], faceB, bodyA, verticesA, normalsA);
            }
            return ClipEdges(bodyA, verticesA, normalsA[faceA], faceA, bodyB, verticesB, normalsB);
        }

        private static int FindLeastOverlap(Vector2[] vertices, Vector2[] normals, Vector2[] others, out float separation)
        {
            int face = 0;
            separation = float.MinValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                float nearest = float.MaxValue;
                foreach (Vector2 other in others)
                {
                    nearest = Math.Min(nearest, Vector2.Dot(normals[i], other - vertices[i]));
                }
                if (nearest > separation)
                {
                    separation = nearest;
                    face = i;
                }
            }
            return face;
        }

        private static Contact ClipEdges(Body referenceBody, Vector2[] reference, Vector2 normal, int face, Body incidentBody, Vector2[] incident, Vector2[] incidentNormals)
        {
            int edge = 0;
            for (int i = 1; i < incident.Length; i++)
            {
                if (Vector2.Dot(incidentNormals[i], normal) < Vector2.Dot(incidentNormals[edge], normal))
                {
                    edge = i;
                }
            }
            Vector2[] points = { incident[edge], incident[(edge + 1) % incident.Length] };
            Vector2 start = reference[face], end = reference[(face + 1) % reference.Length];
            Vector2 tangent = Vector2.Normalize(end - start);
            if (!ClipSegment(points, -tangent, -Vector2.Dot(tangent, start)) || !ClipSegment(points, tangent, Vector2.Dot(tangent, end)))
            {
                return null;
            }
            Contact contact = new Contact(referenceBody, incidentBody, normal);
            foreach (Vector2 point in points)
            {
                float separation = Vector2.Dot(normal, point - start);
                if (separation <= 0)
                {
                    contact.Add(point, -separation);
                }
            }
            return contact._points.Count > 0 ? contact : null;
        }

        /// <summary>
        /// Keeps the part of the segment where Dot(normal, point) is at most offset.
        /// </summary>
        private static bool ClipSegment(Vector2[] points, Vector2 normal, float offset)
        {
            float d0 = Vector2.Dot(normal, points[0]) - offset, d1 = Vector2.Dot(normal, points[1]) - offset;
            if (d0 > 0 && d1 > 0)
            {
                return false;
            }
            Vector2 cut = points[0] + (points[1] - points[0]) * (d0 / (d0 - d1));
            if (d0 > 0)
            {
                points[0] = cut;
            }
            else if (d1 > 0)
            {
                points[1] = cut;
            }
            return true;
        }

        private Vector2 RelativeVelocity(Point point)
        {
            return _b.GetVelocity(point.Position - _b.Position) - _a.GetVelocity(point.Position - _a.Position);
        }

        private float EffectiveMass(Point point, Vector2 direction)
        {
            float crossA = Common.Vertices.Cross(point.Position - _a.Position, direction);
            float crossB = Common.Vertices.Cross(point.Position - _b.Position, direction);
            return 1 / (_a.InverseMass + _b.InverseMass + _a.InverseInertia * crossA * crossA + _b.InverseInertia * crossB * crossB);
        }

        private void ApplyImpulse(Point point, Vector2 impulse)
        {
            _a.ApplyImpulse(-impulse, point.Position - _a.Position);
            _b.ApplyImpulse(impulse, point.Position - _b.Position);
        }

        /// <summary>
        /// One pass of impulses: friction, at most friction times the push so far, then the push
        /// that stops the bodies closing in, which never pulls them together.
        /// </summary>
        internal void SolveVelocity()
        {
            Vector2 tangent = new Vector2(-_normal.Y, _normal.X);
            foreach (Point point in _points)
            {
                float limit = _friction * point.NormalImpulse;
                float tangentImpulse = MathHelper.Clamp(point.TangentImpulse - Vector2.Dot(RelativeVelocity(point), tangent) * EffectiveMass(point, tangent), -limit, limit);
                ApplyImpulse(point, tangent * (tangentImpulse - point.TangentImpulse));
                point.TangentImpulse = tangentImpulse;

                float normalImpulse = Math.Max(point.NormalImpulse + (point.TargetSpeed - Vector2.Dot(RelativeVelocity(point), _normal)) * EffectiveMass(point, _normal), 0);
                ApplyImpulse(point, _normal * (normalImpulse - point.NormalImpulse));
                point.NormalImpulse = normalImpulse;
            }
        }

        /// <summary>
        /// Moves the bodies apart by a part of their deepest overlap, each by its share of the
        /// inverse mass.
        /// </summary>
        internal void SolvePosition()
        {
            // This moves positions only, once per step, and uses the depth found before the bodies
            // moved. Farseer's position solver also turns the bodies and measures the overlap
            // again over several passes.
            float depth = 0;
            foreach (Point point in _points)
            {
                depth = Math.Max(depth, point.Depth);
            }
            float share = Correction * Math.Max(depth - Slop, 0) / (_a.InverseMass + _b.InverseMass);
            _a.Position -= _normal * share * _a.InverseMass;
            _b.Position += _normal * share * _b.InverseMass;
        }
    }
}
