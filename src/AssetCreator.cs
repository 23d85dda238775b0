using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;

namespace RollConcept
{
    /// <summary>
    /// This class inits and renders the textures that are given to game objects when they are initialized. These include levelshapes and the main character.
    /// The class takes a polygon, splits it into convex polygons and renders that to a texture after applying a material like
    /// pavement, dots or waves. This class also draws lines with a blank texture.
    /// </summary>
    /// 
    public class AssetCreator
    {
        /// <summary>
        /// Filled by Initiate. Looking up a material before that throws KeyNotFoundException.
        /// </summary>
        private Dictionary<MaterialType, Texture2D> _materials = new Dictionary<MaterialType, Texture2D>();
        private BasicEffect _effect;
        private Effect textureShader;

        private Texture2D blank;

        public enum MaterialType
        {
            Blank,
            Dots,
            Squares,
            Waves,
            Pavement,
        }

        /// <summary>
        /// Inits materials and a blank texture, which is used to draw lines.
        /// </summary>
        public void Initiate()
        {
            _effect = new BasicEffect(Resources.device);

            _materials[MaterialType.Blank] = Resources.content.Load<Texture2D>("Materials/blank");
            _materials[MaterialType.Dots] = Resources.content.Load<Texture2D>("Materials/dots");
            _materials[MaterialType.Squares] = Resources.content.Load<Texture2D>("Materials/squares");
            _materials[MaterialType.Waves] = Resources.content.Load<Texture2D>("Materials/square1");
            _materials[MaterialType.Pavement] = Resources.content.Load<Texture2D>("Materials/pavement");

            // A 1×1 white pixel. DrawLine stretches it, and the white makes the tint come out as
            // exactly the given color.
            blank = new Texture2D(Resources.device, 1, 1);
            blank.SetData(new Color[] { Color.White });
        }
        /// <summary>
        /// Renders a texture from vertices and a given texture.
        /// verticesFill is the actual shape, which is placed over a given texture
        /// verticesOutline is the shape's outline, which will be visible aswell
        /// </summary>
        private Texture2D RenderTexture(int width, int height, Texture2D material, VertexPositionColorTexture[] verticesFill, VertexPositionColor[] verticesOutline)
        {
            List<VertexPositionColorTexture[]> verticesList = new List<VertexPositionColorTexture[]>(1);
            verticesList.Add(verticesFill);

            return RenderTexture(width, height, material, verticesList, verticesOutline);
        }

        /// <summary>
        /// The scene is centred on the origin, matching TextureFromVertices, which moves the
        /// polygon onto its bounding-box centre.
        /// </summary>
        private Texture2D RenderTexture(int width, int height, Texture2D material, List<VertexPositionColorTexture[]> verticesFill, VertexPositionColor[] verticesOutline)
        {
            // Translate scene so it is drawn inside the specified render target's bounds.
            Matrix translation = Matrix.CreateTranslation(-0.5f, -0.5f, 0);

            // Render scene to our render target

            PresentationParameters pp = Resources.device.PresentationParameters;
            // The target is 2 px larger than the shape bounds, so an outline on the edge is not
            // clipped. Each call allocates a new render target and returns it, so the caller owns
            // it.
            RenderTarget2D target = new RenderTarget2D(Resources.device, width+2, height+2, false, SurfaceFormat.Color, DepthFormat.None, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            // No culling, because the Y-flipped projection and the decomposed pieces can leave
            // triangles with either winding.
            Resources.device.RasterizerState = RasterizerState.CullNone;
            // Wrap addressing tiles the material, since texture coordinates run past 0..1.
            Resources.device.SamplerStates[0] = SamplerState.PointWrap;

            Resources.device.SetRenderTarget(target);
            Resources.device.Clear(Color.Transparent);
            // The negative height flips Y so that +Y points down, as in texture space.
            _effect.Projection = Matrix.CreateOrthographic(width + 2, -height-2, 0, 1);
            _effect.View = translation;

            _effect.TextureEnabled = true;
            _effect.Texture = material;
            _effect.VertexColorEnabled = true;
            // BasicEffect settings take effect only when a pass is applied, so Apply comes after
            // the texture is set.
            _effect.CurrentTechnique.Passes[0].Apply();
            for (int i = 0; i < verticesFill.Count; i++)
            {
                // Each array holds whole triangles, so Length / 3 is its triangle count.
                Resources.device.DrawUserPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleList, verticesFill[i], 0,
                    verticesFill[i].Length / 3);
            }
            // Texturing is switched off and re-applied, so the outline uses only its black vertex
            // color.
            _effect.TextureEnabled = false;
            _effect.CurrentTechnique.Passes[0].Apply();

            Resources.device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, verticesOutline, 0,
                verticesOutline.Length / 2);
            

            // Restores the back buffer, so later drawing goes to the screen again.
            Resources.device.SetRenderTarget(null);
            return target;
        }
        /// <summary>
        /// Creates a texture from a vertices list, a material type, a color and a materialscale.
        /// </summary>
        public Texture2D TextureFromVertices(Vertices vertices, MaterialType type, Color color, float materialScale)
        {
            // Create the decomposed polygon. 
            Vertices currentList = new Vertices(vertices);

            // Centring on the bounding box makes the polygon fit the origin-centred view. For
            // example, bounds (10,20)-(110,70) give size 100×50 and a 102×52 target.
            AABB box = currentList.GetCollisionBox();
            currentList.Translate(-box.Center);
            Vector2 size = new Vector2(box.UpperBound.X - box.LowerBound.X, box.UpperBound.Y - box.LowerBound.Y);

            List<Vertices> decomposed;

            // Convex polygons are used as they are. Others are split into convex pieces so each
            // can be fan-triangulated.
            if (!currentList.IsConvex())
            {
                decomposed = EarclipDecomposer.ConvexPartition(currentList);
            }
            else //If the polygon is convex, don't do anything to it
            {
                decomposed = new List<Vertices>();
                decomposed.Add(currentList);
            }
            List<VertexPositionColorTexture[]> verticesArrayList = new List<VertexPositionColorTexture[]>(decomposed.Count);
            // Texture coordinate = position × scale / width. With scale 1 and a 64-wide material,
            // the material repeats every 64 units. The width is used for both axes.
            materialScale = materialScale / _materials[type].Width;
            //Create a triangle list from the decomposed polygon
            for (int i = 0; i < decomposed.Count; i++)
            {
                // A fan from vertex 0 turns n vertices into n - 2 triangles. This is valid because
                // each piece is convex, and a piece needs at least 3 vertices.
                verticesArrayList.Add(new VertexPositionColorTexture[3 * (decomposed[i].Count - 2)]);
                for (int j = 0; j < decomposed[i].Count - 2; j++)
                {
                    verticesArrayList[i][3 * j].Position = new Vector3(decomposed[i][0], 0);
                    verticesArrayList[i][3 * j + 1].Position = new Vector3(decomposed[i].NextVertex(j), 0);
                    verticesArrayList[i][3 * j + 2].Position = new Vector3(decomposed[i].NextVertex(j + 1), 0);
                    Vector2 first = decomposed[i][0];
                    Vector2 second = decomposed[i].NextVertex(j);
                    Vector2 third = decomposed[i].NextVertex(j + 1);
                    Console.WriteLine(first.ToString());
                    Console.WriteLine(second.ToString());
                    Console.WriteLine(third.ToString());
                    verticesArrayList[i][3 * j].TextureCoordinate = first * materialScale;
                    verticesArrayList[i][3 * j + 1].TextureCoordinate = second * materialScale;
                    verticesArrayList[i][3 * j + 2].TextureCoordinate = third * materialScale;

                    verticesArrayList[i][3 * j].Color = verticesArrayList[i][3 * j + 1].Color =
                        verticesArrayList[i][3 * j + 2].Color = color;
                }
            }

            //create a boundary for the object
            VertexPositionColor[] outline = new VertexPositionColor[2 * currentList.Count];
            // The outline uses the undivided polygon, so inner partition edges are not drawn.
            // NextVertex wraps the last vertex to the first, which closes the loop.
            for (int i = 0; i < currentList.Count; i++)
            {
                outline[2 * i].Position = new Vector3(currentList[i], 0);
                outline[2 * i + 1].Position = new Vector3(currentList.NextVertex(i), 0);
                outline[2 * i].Color = outline[2 * i + 1].Color =
                    Color.Black;
            }

            // Sizes are truncated to whole pixels.
            return RenderTexture((int)size.X, (int)size.Y, _materials[type], verticesArrayList, outline);
        }

        /// <summary>
        /// Stretches the 1×1 pixel to length by width and rotates it to the segment angle. The
        /// origin is zero, so the line starts at point1 and its thickness lies on one side of the
        /// segment, not centred on it.
        /// </summary>
        public void DrawLine(SpriteBatch batch, float width, Color color, Vector2 point1, Vector2 point2)
        {
            float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);
            float length = Vector2.Distance(point1,point2);

            batch.Draw(blank, point1, null, color, angle, Vector2.Zero, new Vector2(length, width), SpriteEffects.None, 0);
        }
    }

    

}
