// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Bodies start static; a body's shapes are centred on its origin.
    /// </summary>
    public static class BodyFactory
    {
        public static Body CreateBody(World world)
        {
            return new Body(world);
        }

        public static Body CreateCircle(World world, float radius, float density, Vector2 position)
        {
            Body body = CreateBody(world);
            body.Position = position;
            body.CreateFixture(new CircleShape(radius, density));
            return body;
        }

        public static Body CreateRectangle(World world, float width, float height, float density)
        {
            Body body = CreateBody(world);
            Vector2 half = new Vector2(width, height) / 2;
            body.CreateFixture(new PolygonShape(new Vertices { -half, new Vector2(half.X, -half.Y), half, new Vector2(-half.X, half.Y) }, density));
            return body;
        }
    }
}
