/*
 * Lets the user place and drag the two end points and two handles of a cubic Bézier curve with the
 * mouse, and resamples the curve into Farseer Vertices on every Update. A coordinate of
 * Vector2.Zero means "not placed yet". Successive clicks fill pos1, pos2, handle1 and handle2 in
 * that order. Holding the button over a placed point drags it. EditState reads vertices once the
 * curve is finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework.Input;
namespace RollConcept
{

    /// <summary>
    /// A bezier curve class that manages the positions of its points and converts it to Farseer Physics Vertices that it uses to create level geometry.
    /// </summary>
    public class BCurve
    {
        public Vector2 pos1;
        public Vector2 pos2;
        public Vector2 handle1;
        public Vector2 handle2;

        /// <summary>
        /// Cleared and refilled on every Update rather than replaced, so any other object holding
        /// this same Vertices instance sees each rebuild.
        /// </summary>
        public Vertices vertices = new Vertices();

        public BCurve()
        {
            pos1 = pos2 = handle1 = handle2 = Vector2.Zero;
        }

        public void Update(Vector2 cameraPos, MouseState oldMouse, int mouseX, int mouseY)
        {
            // Mouse movement since the previous frame; the drag test below shifts each point's hit
            // box by this delta so a point is still caught during a fast drag.
            Vector2 cameraOffset = new Vector2(Mouse.GetState().X - oldMouse.X, Mouse.GetState().Y - oldMouse.Y);

            // A fresh click (pressed now, released last frame) places the first point still at
            // zero; once all four are set, clicks only drag. A point clicked exactly at (0,0)
            // stays "unplaced" and is taken by the next click.
            if (Mouse.GetState().LeftButton == ButtonState.Pressed && oldMouse.LeftButton == ButtonState.Released)
            {

                if (pos1 == Vector2.Zero)
                {
                    pos1 = new Vector2(mouseX, mouseY);
                }
                else if (pos2 == Vector2.Zero)
                {
                    pos2 = new Vector2(mouseX, mouseY);
                }
                else if (handle1 == Vector2.Zero)
                {
                    handle1 = new Vector2(mouseX, mouseY);
                }
                else if (handle2 == Vector2.Zero)
                {
                    handle2 = new Vector2(mouseX, mouseY);
                }
            }
            // While the button is held, only the first point in this order whose 16x16 box
            // overlaps the 16x16 box at the mouse snaps to the mouse, so overlapping points cannot
            // be dragged together.
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                if (new Rectangle(mouseX, mouseY, 16, 16).Intersects(new Rectangle((int)pos1.X + (int)cameraOffset.X, (int)pos1.Y + (int)cameraOffset.Y, 16, 16)))
                {
                    pos1 = new Vector2(mouseX, mouseY);
                }
                else if (new Rectangle(mouseX, mouseY, 16, 16).Intersects(new Rectangle((int)pos2.X + (int)cameraOffset.X, (int)pos2.Y + (int)cameraOffset.Y, 16, 16)))
                {
                    pos2 = new Vector2(mouseX, mouseY);
                }
                else if (new Rectangle(mouseX, mouseY, 16, 16).Intersects(new Rectangle((int)handle1.X + (int)cameraOffset.X, (int)handle1.Y + (int)cameraOffset.Y, 16, 16)))
                {
                    handle1 = new Vector2(mouseX, mouseY);
                }
                else if (new Rectangle(mouseX, mouseY, 16, 16).Intersects(new Rectangle((int)handle2.X + (int)cameraOffset.X, (int)handle2.Y + (int)cameraOffset.Y, 16, 16)))
                {
                    handle2 = new Vector2(mouseX, mouseY);
                }
            }

            //CALCULATE CURVE VERTICES
            {
                // The strip's positions are copied in order with Z dropped, so the vertex count
                // equals the sample count of the strip.
                vertices.Clear();

                VertexPositionColor[] strip = CurveHelper.bezierCurve(pos1, pos2, handle1, handle2);

                for (int i = 0; i < strip.Length; i++)
                {
                    Vector2 pos = new Vector2(strip[i].Position.X, strip[i].Position.Y);
                    vertices.Add(pos);
                }
            }
        }

        public void DrawHandles(SpriteBatch spriteBatch)
        {
            // Each marker is pulled 8 pixels up and left of its point; unplaced points still draw,
            // just above and left of the origin.
            Vector2 center = new Vector2(8, 8);
            spriteBatch.Draw(Resources.selector, pos1 - center,Color.Red);
            spriteBatch.Draw(Resources.selector, pos2 - center, Color.Red);

            spriteBatch.Draw(Resources.selector, handle1 - center, Color.Blue);
            spriteBatch.Draw(Resources.selector, handle2 - center, Color.Blue);

            // Handle lines appear only once both handles are placed; both ends get the same
            // 8-pixel shift, so the line keeps its direction.
            if (handle1 != Vector2.Zero && handle2 != Vector2.Zero)
            {
                Resources.Assets.DrawLine(spriteBatch, 2, Color.White, pos1 + new Vector2(8, 8), handle1 + new Vector2(8, 8));
                Resources.Assets.DrawLine(spriteBatch, 2, Color.White, pos2 + new Vector2(8, 8), handle2 + new Vector2(8, 8));
            }
        }
    }
}
