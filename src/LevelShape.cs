/*
 * Holds one piece of level geometry: its outline vertices, the top-left position where its texture
 * is drawn, a generated texture, and a BCurve used while the shape is edited. CompileTexture must
 * be called before DrawShape, which draws the texture as-is at position.
 */
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace RollConcept
{
    public class LevelShape
    {
        public Vector2 position;
        public Texture2D texture;
        public Vertices vertices = new Vertices();
        public BCurve curve = new BCurve();

        public LevelShape()
        {
        }

        public LevelShape(Vertices verts, Vector2 pos)
        {
            vertices = verts;
            position = pos;
        }


        public void CompileTexture()
        {
            Color tint = new Color();
            // The same random value for R, G and B gives a grey between 55 and 199; alpha is 200
            // to 254, since Next excludes its upper bound.
            tint.R = tint.G = tint.B = (byte)Resources.gameRandom.Next(55, 200);
            tint.A = (byte)Resources.gameRandom.Next(200, 255);
            texture = Resources.Assets.TextureFromVertices(vertices, AssetCreator.MaterialType.Squares, tint, 0.5f);
        }

        public void DrawShape(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, Color.White);
        }
    }
}
