// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// A damped spring from a point of the body to WorldAnchorB, pulling with at most MaxForce.
    /// </summary>
    public class FixedMouseJoint
    {
        private const float Frequency = 5f;
        private const float DampingRatio = 0.7f;

        private readonly Body _body;
        private readonly Vector2 _localAnchor;

        public FixedMouseJoint(Body body, Vector2 worldAnchor)
        {
            _body = body;
            _localAnchor = body.GetLocalPoint(worldAnchor);
            WorldAnchorB = worldAnchor;
        }

        public float MaxForce { get; set; }
        public bool CollideConnected { get; set; }
        public Vector2 WorldAnchorB { get; set; }

        internal void Pull(float dt)
        {
            Vector2 offset = Body.Rotate(_localAnchor, _body.Rotation);
            float omega = MathHelper.TwoPi * Frequency;
            Vector2 force = _body.Mass * (omega * omega * (WorldAnchorB - _body.Position - offset)
                - 2 * DampingRatio * omega * _body.GetVelocity(offset));
            if (force.Length() > MaxForce)
            {
                force *= MaxForce / force.Length();
            }
            _body.ApplyImpulse(force * dt, offset);
        }
    }
}
