/*
 * Builds a randomly shaded backdrop once, when the object is constructed, and draws it every frame
 * in three passes. First a grid of 64-pixel tiles is drawn with no transform. Then two scattered
 * sets of translucent rectangles are drawn under translations of 1% and 5% of Resources.cameraPos,
 * so the far layer drifts less than the near one and gives a parallax effect. Every shape comes
 * from one shared 1x1 white texture tinted for each draw, so Resources.device must exist before
 * construction.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    public class Background
    {
        List<BackgroundTile> bgTiles = new List<BackgroundTile>();
        List<BackgroundTile> farTiles = new List<BackgroundTile>();
        List<BackgroundTile> nearTiles = new List<BackgroundTile>();
        /// <summary>
        /// A single white pixel that SpriteBatch stretches and tints, so any size and colour can be
        /// drawn from it.
        /// </summary>
        Texture2D blank;
        public Background()
        {
            blank = new Texture2D(Resources.device, 1, 1);
            blank.SetData(new Color[] { Color.White });
            Initiate();
        }

        private void Initiate()
        {
            // Columns start at 0, 64, ..., 1408 and rows at 0, ..., 896, giving 23 by 15 = 345
            // tiles. The last ones overhang 1440x900 by 32 and 60 pixels.
            for (int x = 0; x < 1440; x += 64)
            {
                for (int y = 0; y < 900; y += 64)
                {
                    var bgTile = new BackgroundTile();
                    bgTile.rectangle = new Rectangle(x, y, 64, 64);
                    // Random.Next excludes its upper bound, so the grey level is 20, 21 or 22.
                    // Each border channel adds -5 to 4 to it, which lands in 15..26.
                    int rand = Resources.gameRandom.Next(20, 23);
                    var bgColor = new Color(rand, rand, rand)
                        ;
                    bgTile.borderColor = new Color(rand + Resources.gameRandom.Next(-5, 5), rand + Resources.gameRandom.Next(-5, 5), rand + Resources.gameRandom.Next(-5, 5)) { A = 255 };            
                    bgTile.color = bgColor;
                    bgTiles.Add(bgTile);
                }
            }

            // Far tiles get a grey of 20..59, alpha 100..199 and 20..69 pixels per side. They are
            // placed across a 2880x1800 area that spans one screen size left of and above the grid
            // as well as over it.
            for (int i = 0; i < 200; i++)
            {
                BackgroundTile bgTile = new BackgroundTile();

                int rand = Resources.gameRandom.Next(20, 60);
                bgTile.color = new Color(rand, rand, rand);
                bgTile.color.A = (byte)Resources.gameRandom.Next(100, 200);
                bgTile.rectangle = new Rectangle(Resources.gameRandom.Next(-1440, 1440), Resources.gameRandom.Next(-900, 900), Resources.gameRandom.Next(20, 70), Resources.gameRandom.Next(20, 70));
                farTiles.Add(bgTile);
            }

            // Near tiles are generated exactly like far tiles. They differ only in the parallax
            // factor and border used when drawing.
            for (int i = 0; i < 200; i++)
            {
                BackgroundTile bgTile = new BackgroundTile();

                int rand = Resources.gameRandom.Next(20, 60);
                bgTile.color = new Color(rand, rand, rand);
                bgTile.color.A = (byte)Resources.gameRandom.Next(100, 200);
                bgTile.rectangle = new Rectangle(Resources.gameRandom.Next(-1440, 1440), Resources.gameRandom.Next(-900, 900), Resources.gameRandom.Next(20, 70), Resources.gameRandom.Next(20, 70));
                nearTiles.Add(bgTile);
            }

        }

        /// <summary>
        /// Fills rect, then draws four edges borderSize thick. The left and top edges lie inside
        /// the fill, but the right and bottom edges start at Right and Bottom, one pixel past it.
        /// The bottom edge is widened by borderSize to cover the lower-right corner. Example: rect
        /// (0,0,64,64) with size 1 gives a right edge at x=64 and a bottom edge spanning x 0..64 at
        /// y=64. With borderSize 0 the edge draws have zero width or height.
        /// </summary>
        public void DrawRectangle(Rectangle rect, Color rectColor, Color borderColor, int borderSize, SpriteBatch spriteBatch)
        {

            spriteBatch.Draw(blank, rect, rectColor);
            spriteBatch.Draw(blank, new Rectangle(rect.Left, rect.Top, borderSize, rect.Height), borderColor);

            spriteBatch.Draw(blank, new Rectangle(rect.Right, rect.Top, borderSize, rect.Height), borderColor);
            spriteBatch.Draw(blank, new Rectangle(rect.Left, rect.Top, rect.Width, borderSize), borderColor);


            spriteBatch.Draw(blank, new Rectangle(rect.Left, rect.Bottom, rect.Width + borderSize, borderSize), borderColor);
        }

        public void DrawBackground(SpriteBatch spriteBatch)
        {
            // Example: cameraPos (1000, 500) shifts far tiles by (-10,-5) pixels and near tiles by
            // (-50,-25).
            Matrix farParallaxMatrix = Matrix.CreateTranslation(new Vector3(-Resources.cameraPos.X, -Resources.cameraPos.Y, 0) * 0.01f);
            Matrix nearParallaxMatrix = Matrix.CreateTranslation(new Vector3(-Resources.cameraPos.X, -Resources.cameraPos.Y, 0) * 0.05f);
            // The default Begin has no transform, so the grid stays fixed on screen whatever the
            // camera does.
            spriteBatch.Begin();
            foreach (var tile in bgTiles)
            {
                DrawRectangle(tile.rectangle, tile.color, tile.borderColor, 1, spriteBatch);
            }
            spriteBatch.End();


            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.AnisotropicClamp, null, null, null, farParallaxMatrix);
            foreach (var tile in farTiles)
            {
                // The border colour equals the fill and the size is 0, so far tiles appear as
                // plain rectangles.
                DrawRectangle(tile.rectangle, tile.color, tile.color, 0, spriteBatch);
            }
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.AnisotropicClamp, null, null, null, nearParallaxMatrix);
            foreach (var tile in nearTiles)
            {
                // Near tiles get a black 1-pixel outline and are drawn last, so they overlap the
                // far layer.
                DrawRectangle(tile.rectangle, tile.color, Color.Black, 1, spriteBatch);
            }
            spriteBatch.End();
        }
    }
}
