/*
 * Splits a texture into a 3x3 grid of separate textures in the constructor, then draws them around
 * any rectangle. Corners keep their size, edges span the rectangle along one axis, and the centre
 * fills the rest. All nine pieces share the size of topLeft, which Draw uses for every placement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace RollConcept
{
    public class Ninepatch
    {
        public Texture2D topLeft;
        Texture2D topMiddle;
        Texture2D topRight;

        Texture2D midLeft;
        Texture2D midMiddle;
        Texture2D midRight;

        Texture2D botLeft;
        Texture2D botMiddle;
        Texture2D botRight;


        public Ninepatch(Texture2D baseTexture, GraphicsDevice device)
        {

            // Integer division drops any remainder: a 50x50 texture gives 16x16 pieces, leaving
            // its last two pixel rows and columns unused.
            int width = baseTexture.Width / 3;
            int height = baseTexture.Height / 3;

            topLeft = new Texture2D(device, width, height);
            topMiddle = new Texture2D(device, width, height);
            topRight = new Texture2D(device, width, height);

            midLeft = new Texture2D(device, width, height);
            midMiddle = new Texture2D(device, width, height);
            midRight = new Texture2D(device, width, height);

            botLeft = new Texture2D(device, width, height);
            botMiddle = new Texture2D(device, width, height);
            botRight = new Texture2D(device, width, height);

            // One buffer serves all nine pieces: each SetData copies the pixels into its texture
            // before the next GetData overwrites the buffer, so each read must be followed by its
            // write.
            Color[] theseColors = new Color[width * height];
            baseTexture.GetData<Color>(0, new Rectangle(0, 0, width, height), theseColors, 0, (width * height));
            topLeft.SetData<Color>(theseColors);
            baseTexture.GetData<Color>(0, new Rectangle(width, 0, width, height), theseColors, 0, (width * height));
            topMiddle.SetData<Color>(theseColors);
            baseTexture.GetData<Color>(0, new Rectangle(width * 2, 0, width, height), theseColors, 0, (width * height));
            topRight.SetData<Color>(theseColors);


            baseTexture.GetData<Color>(0, new Rectangle(0, height, width, height), theseColors, 0, (width * height));
            midLeft.SetData<Color>(theseColors);
            baseTexture.GetData<Color>(0, new Rectangle(width, height, width, height), theseColors, 0, (width * height));
            midMiddle.SetData<Color>(theseColors);
            baseTexture.GetData<Color>(0, new Rectangle(width * 2, height, width, height), theseColors, 0, (width * height));
            midRight.SetData<Color>(theseColors);


            baseTexture.GetData<Color>(0, new Rectangle(0, height * 2, width, height), theseColors, 0, (width * height));
            botLeft.SetData<Color>(theseColors);
            baseTexture.GetData<Color>(0, new Rectangle(width, height * 2, width, height), theseColors, 0, (width * height));
            botMiddle.SetData<Color>(theseColors);
            baseTexture.GetData<Color>(0, new Rectangle(width * 2, height * 2, width, height), theseColors, 0, (width * height));
            botRight.SetData<Color>(theseColors);
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle rect, Color tint)
        {

            // The middle sizes are the rectangle's size minus two corner pieces; for example, a
            // 100x60 rectangle with 16x16 pieces gives a top middle of 68x16 and middle rows 28
            // high. The rectangle must be at least two pieces wide and tall for these sizes to
            // stay non-negative.
            int width = topLeft.Width;
            int height = topLeft.Height;


            spriteBatch.Draw(topLeft, new Rectangle(rect.Left, rect.Top, width, height), tint);
            // The source rectangle is given the destination's size, so the piece is not scaled;
            // how texels beyond the piece's own size appear depends on the SpriteBatch's sampler
            // state.
            spriteBatch.Draw(topMiddle, new Rectangle(rect.Left + width, rect.Top, rect.Width - (width * 2), height), new Rectangle(0, 0, (rect.Width - (width * 2)), height), tint);
            spriteBatch.Draw(topRight, new Rectangle(rect.Right - width, rect.Top, width, height), tint);

            spriteBatch.Draw(midLeft, new Rectangle(rect.Left, rect.Top + height, width, rect.Height - (height * 2)), new Rectangle(0, 0, width, (rect.Height - (height * 2))), tint);
            spriteBatch.Draw(midMiddle, new Rectangle(rect.Left + width, rect.Top + height, rect.Width - (width * 2), rect.Height - (height * 2)), new Rectangle(0, 0, (rect.Width - (width * 2)), (rect.Height - (height * 2))), tint);
            spriteBatch.Draw(midRight, new Rectangle(rect.Right - width, rect.Top + height, width, rect.Height - (height * 2)), new Rectangle(0, 0, width, (rect.Height - (height * 2))), tint);

            // Corners use a source rectangle of exactly the piece size, which draws the same as
            // passing no source rectangle, as the top corners do.
            spriteBatch.Draw(botLeft, new Rectangle(rect.Left, rect.Bottom - height, width, height), new Rectangle(0, 0, width, height), tint);
            spriteBatch.Draw(botMiddle, new Rectangle(rect.Left + width, rect.Bottom - height, rect.Width - (width * 2), height), new Rectangle(0, 0, (rect.Width - (width * 2)), height), tint);
            spriteBatch.Draw(botRight, new Rectangle(rect.Right - width, rect.Bottom - height, width, height), new Rectangle(0, 0, width, height), tint);
        }
    }
}
