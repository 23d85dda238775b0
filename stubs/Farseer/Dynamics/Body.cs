// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Dynamic,
    }

    /// <summary>
    /// A rigid body whose centre of mass is its origin. Restitution and Friction count for all of
    /// its fixtures, also those created after they are set.
    /// </summary>
    public class Body
    {
        internal readonly List<Fixture> Fixtures = new List<Fixture>();
        internal float Torque;
        internal float InverseMass;
        internal float InverseInertia;
        private BodyType _bodyType;
        private float _inertia;

        internal Body(World world)
        {
            world.Bodies.Add(this);
        }

        public BodyType BodyType
        {
            get { return _bodyType; }
            set { _bodyType = value; UpdateInverseMass(); }
        }

        public bool IsStatic
        {
            get { return _bodyType == BodyType.Static; }
            set { BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        }

        public Vector2 Position { get; set; }
        public float Rotation { get; internal set; }
        public Vector2 LinearVelocity { get; set; }
        public float AngularVelocity { get; set; }
        public float Mass { get; private set; }
        public float Restitution { get; set; }
        public float Friction { get; set; } = 0.2f;
        public bool IgnoreGravity { get; set; }
        /// <summary>
        /// Awake is only stored, and the step in this stub never reads it; Farseer leaves a body
        /// that is not awake out of the step until something wakes it.
        /// </summary>
        public bool Awake { get; set; } = true;

        public void ApplyTorque(float torque)
        {
            Torque += torque;
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            LinearVelocity += impulse * InverseMass;
        }

        public Fixture CreateFixture(Shape shape)
        {
            Fixture fixture = new Fixture(this, shape);
            Fixtures.Add(fixture);
            Mass += shape.Density * shape.Area;
            _inertia += shape.Density * shape.Inertia;
            UpdateInverseMass();
            return fixture;
        }

        private void UpdateInverseMass()
        {
            // A dynamic body whose fixtures give no mass gets zero inverse mass here, so nothing
            // moves it, whereas Farseer gives such a body a mass of one. Mass here also adds up
            // for a static body, which Farseer gives a mass of zero.
            bool moves = _bodyType == BodyType.Dynamic && Mass > 0;
            InverseMass = moves ? 1 / Mass : 0;
            InverseInertia = moves ? 1 / _inertia : 0;
        }

        internal Vector2 GetWorldPoint(Vector2 localPoint)
        {
            return Position + Rotate(localPoint, Rotation);
        }

        internal Vector2 GetLocalPoint(Vector2 worldPoint)
        {
            return Rotate(worldPoint - Position, -Rotation);
        }

        /// <summary>
        /// The velocity of the point that lies offset from the origin.
        /// </summary>
        internal Vector2 GetVelocity(Vector2 offset)
        {
            return LinearVelocity + new Vector2(-AngularVelocity * offset.Y, AngularVelocity * offset.X);
        }

        internal void ApplyImpulse(Vector2 impulse, Vector2 offset)
        {
            LinearVelocity += impulse * InverseMass;
            AngularVelocity += InverseInertia * Vertices.Cross(offset, impulse);
        }

        internal static Vector2 Rotate(Vector2 vector, float angle)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return new Vector2(cos * vector.X - sin * vector.Y, sin * vector.X + cos * vector.Y);
        }
    }

    public class Fixture
    {
        internal readonly Shape Shape;

        internal Fixture(Body body, Shape shape)
        {
            Body = body;
            Shape = shape;
        }

        public Body Body { get; private set; }
    }
}
