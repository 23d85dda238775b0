// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        private const int Iterations = 8;

        internal readonly List<Body> Bodies = new List<Body>();
        private readonly List<FixedMouseJoint> _joints = new List<FixedMouseJoint>();
        private readonly Vector2 _gravity;

        public World(Vector2 gravity)
        {
            _gravity = gravity;
        }

        public void AddJoint(FixedMouseJoint joint)
        {
            _joints.Add(joint);
        }

        public void RemoveJoint(FixedMouseJoint joint)
        {
            _joints.Remove(joint);
        }

        /// <summary>
        /// The first fixture whose shape holds the point, or null.
        /// </summary>
        public Fixture TestPoint(Vector2 point)
        {
            foreach (Body body in Bodies)
            {
                foreach (Fixture fixture in body.Fixtures)
                {
                    if (fixture.Shape.TestPoint(body.GetLocalPoint(point)))
                    {
                        return fixture;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Forces and joints change the velocities first, contacts then take out what would push
        /// bodies into each other, and last the bodies move and overlaps are eased apart.
        /// </summary>
        public void Step(float dt)
        {
            if (dt <= 0)
            {
                return;
            }
            foreach (Body body in Bodies)
            {
                if (body.BodyType == BodyType.Dynamic)
                {
                    if (!body.IgnoreGravity)
                    {
                        body.LinearVelocity += _gravity * dt;
                    }
                    body.AngularVelocity += body.Torque * body.InverseInertia * dt;
                }
                body.Torque = 0;
            }
            // Each joint pulls once, before any contact is solved. Farseer solves joints together
            // with contacts in every velocity iteration, so a contact here can undo part of a
            // joint's pull.
            foreach (FixedMouseJoint joint in _joints)
            {
                joint.Pull(dt);
            }

            List<Contact> contacts = new List<Contact>();
            for (int i = 0; i < Bodies.Count; i++)
            {
                for (int j = i + 1; j < Bodies.Count; j++)
                {
                    if (Bodies[i].BodyType == BodyType.Dynamic || Bodies[j].BodyType == BodyType.Dynamic)
                    {
                        foreach (Fixture a in Bodies[i].Fixtures)
                        {
                            foreach (Fixture b in Bodies[j].Fixtures)
                            {
                                Contact contact = Contact.Collide(a, b);
                                if (contact != null)
                                {
                                    contacts.Add(contact);
                                }
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < Iterations; i++)
            {
                foreach (Contact contact in contacts)
                {
                    contact.SolveVelocity();
                }
            }

            // Every dynamic body moves here, whatever its Awake value. Farseer steps only awake
            // bodies, grouped into islands, and lets bodies at rest fall asleep.
            foreach (Body body in Bodies)
            {
                if (body.BodyType == BodyType.Dynamic)
                {
                    body.Position += body.LinearVelocity * dt;
                    body.Rotation += body.AngularVelocity * dt;
                }
            }
            foreach (Contact contact in contacts)
            {
                contact.SolvePosition();
            }
        }
    }
}
