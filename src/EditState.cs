/*
 * Level editor state: each Update pans the camera, then handles keyboard and mouse input for the
 * current mode, and finally records this frame's mouse and keyboard so the next frame can detect
 * fresh presses. Polygon mode collects clicked vertices into polyVerts. Curve mode edits
 * temporaryShape's BCurve, and Curve_End appends extra vertices to the sampled curve. A finished
 * shape gets a texture and joins levelShapes, which L writes to a text file. Initialize must run
 * before Update or Draw, since it creates the lists and the shader.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Common;
using System.IO;
using System.Globalization;

namespace RollConcept
{
    public class EditState : State
    {
        public enum EditType
        {
            Polygon,
            Curve,
            /// <summary>
            /// Second phase of a curve: the curve is frozen and further left clicks append free
            /// vertices after its samples.
            /// </summary>
            Curve_End
        }

        private MouseState oldMouse;
        private KeyboardState oldKeyboard;
        private int mouseX, mouseY;

        private Camera editCamera = new Camera();

        /// <summary>
        /// Grid step for mouse snapping; with 1, world coordinates are only truncated to whole
        /// units.
        /// </summary>
        private int gridSize = 1;
        private EditType currentType = EditType.Curve;

        private Vertices polyVerts;
        private List<LevelShape> levelShapes;
        private BasicEffect shader;
        /// <summary>
        /// Shape being built in the curve modes; it is replaced by a new instance after it is
        /// finished or when the mode changes.
        /// </summary>
        private LevelShape temporaryShape = new LevelShape();

        public EditState(Game game) : base(game)
        {
            stateName = "Edit";
        }

        /// <summary>
        /// Writes the shape count, then for each shape "|x,y,n," followed by n "vx:vy/" pairs; for
        /// example, one shape at (10,20) with vertices (10,20) and (30,40) gives
        /// "1|10,20,2,10:20/30:40/". The invariant culture keeps '.' as the decimal mark so it
        /// never clashes with the ',' separator. The file is overwritten each time.
        /// </summary>
        private void SaveLevel()
        {
            StreamWriter writer = new StreamWriter("test.txt");
            writer.Write(levelShapes.Count);
            foreach (LevelShape item in levelShapes)
            {
                writer.Write("|" + item.position.X.ToString(CultureInfo.InvariantCulture) +","+ item.position.Y.ToString(CultureInfo.InvariantCulture) + "," + item.vertices.Count + ",");
                foreach (Vector2 vert in item.vertices)
                {
                    writer.Write(vert.X.ToString(CultureInfo.InvariantCulture)+":"+vert.Y.ToString(CultureInfo.InvariantCulture)+"/");
                }
            }

            writer.Close();
            Notifications.AddNotification(new Popup(Resources.popupTexture2, Color.LimeGreen, Resources.screenCenter + new Vector2(0,-256), "Saved Level!", 0.5f, 0, 0.5f));

        }


        /// <summary>
        /// Identity view and world, plus vertex colours, let Draw supply only a projection that
        /// maps world units to the screen.
        /// </summary>
        public override void Initialize()
        {
            polyVerts = new Vertices();
            levelShapes = new List<LevelShape>();

            shader = new BasicEffect(Resources.device);
            shader.VertexColorEnabled = true;
            shader.View = Matrix.Identity;
            shader.World = Matrix.Identity;

        }

        /// <summary>
        /// Must run before oldMouse is updated in Update, because the pan amount is the mouse delta
        /// from the previous frame.
        /// </summary>
        private void UpdateCamera()
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Space) || Mouse.GetState().MiddleButton == ButtonState.Pressed)
            {
                Vector2 offsetMouse = new Vector2(Mouse.GetState().X, Mouse.GetState().Y) - new Vector2(oldMouse.X, oldMouse.Y);
                // Negated so the world follows the cursor: dragging right moves the camera left.
                offsetMouse = -offsetMouse;
                editCamera.Move(offsetMouse);
            }
            editCamera.updateMatrix();
        }

        private void UpdateEditor()
        {
            KeyboardState keyboard = Keyboard.GetState();
            // Shift switches between Curve and Polygon, and leaves Curve_End for Curve; any curve
            // in progress is discarded, but polyVerts is kept.
            if (keyboard.IsKeyDown(Keys.LeftShift) && oldKeyboard.IsKeyUp(Keys.LeftShift))
            {
                if (currentType == EditType.Curve)
                {
                    currentType = EditType.Polygon;
                }
                else if (currentType == EditType.Polygon)
                {
                    currentType = EditType.Curve;
                }
                else if (currentType == EditType.Curve_End)
                {
                    currentType = EditType.Curve;
                }
                temporaryShape = new LevelShape();
            }
            if (keyboard.IsKeyDown(Keys.L) && oldKeyboard.IsKeyUp(Keys.L))
            {
                SaveLevel();
            }


            // Changing state does not return, so the rest of this method still runs for the
            // current frame.
            if (Keyboard.GetState().IsKeyDown(Keys.Escape) && oldKeyboard.IsKeyUp(Keys.Escape))
            {
                StateManager.ChangeState(Resources.menuState);
            }

            // Screen position plus camera position gives world coordinates, snapped down to the
            // grid; for example, with gridSize 16, a position of 37 gives 37/16 = 2.3125, which
            // truncates to 2, giving 32.
            mouseX = (int)((Mouse.GetState().X + editCamera.Pos.X) / gridSize) * gridSize;
            mouseY = (int)((Mouse.GetState().Y + editCamera.Pos.Y) / gridSize) * gridSize;


            // Snaps the cursor to any existing vertex within 16 units. Because mouseX and mouseY
            // change inside the loop, later vertices are measured from the snapped point, and the
            // last match wins.
            for (int x = 0; x < levelShapes.Count; x++)
            {
                foreach (Vector2 vert in levelShapes[x].vertices)
                {

                    float dist = Vector2.Distance(new Vector2(mouseX, mouseY), vert);
                    if (dist < 16)
                    {
                        mouseX = (int)vert.X;
                        mouseY = (int)vert.Y;
                    }
                }
            }


            if (currentType == EditType.Polygon)
            {
                if (Mouse.GetState().LeftButton == ButtonState.Pressed && oldMouse.LeftButton == ButtonState.Released)
                {
                    polyVerts.Add(new Vector2(mouseX, mouseY));
                }

                if (Mouse.GetState().RightButton == ButtonState.Pressed && oldMouse.RightButton == ButtonState.Released)
                {
                    // A right click with fewer than three vertices is ignored.
                    if (polyVerts.Count > 2)
                    {
                        // The minimum X and Y over all vertices give the top-left corner where the
                        // shape's texture is drawn.
                        Vector2 smallest = new Vector2(100000, 100000);
                        foreach (var item in polyVerts)
                        {
                            if (item.X < smallest.X)
                            {
                                smallest.X = item.X;
                            }
                            if (item.Y < smallest.Y)
                            {
                                smallest.Y = item.Y;
                            }
                        }
                        // The vertices are copied so that clearing polyVerts does not empty the
                        // new shape.
                        Vertices tempVert = new Vertices();
                        for (int i = 0; i < polyVerts.Count; i++)
                        {
                            tempVert.Add(polyVerts[i]);
                        }
                        LevelShape shape = new LevelShape(tempVert, smallest);
                        shape.CompileTexture();
                        levelShapes.Add(shape);
                        polyVerts.Clear();
                    }
                }
            }
            else if (currentType == EditType.Curve)
            {
                // BCurve.Update runs only in this mode, so the curve's vertices are rebuilt only
                // while the curve is being edited.
                temporaryShape.curve.Update(editCamera.Pos, oldMouse, mouseX, mouseY);

                if (Mouse.GetState().RightButton == ButtonState.Pressed && oldMouse.RightButton == ButtonState.Released)
                {
                    currentType = EditType.Curve_End;
                    // The shape takes the curve's own Vertices instance, not a copy; from here on,
                    // appended points go into that same list.
                    temporaryShape.vertices = temporaryShape.curve.vertices;
                }
            }
            else if (currentType == EditType.Curve_End)
            {
                if (Mouse.GetState().LeftButton == ButtonState.Pressed && oldMouse.LeftButton == ButtonState.Released)
                {
                    temporaryShape.vertices.Add(new Vector2(mouseX, mouseY));
                }

                if (Mouse.GetState().RightButton == ButtonState.Pressed && oldMouse.RightButton == ButtonState.Released)
                {
                    Vector2 smallest = new Vector2(100000, 100000);
                    foreach (var item in temporaryShape.vertices)
                    {
                        if (item.X < smallest.X)
                        {
                            smallest.X = item.X;
                        }
                        if (item.Y < smallest.Y)
                        {
                            smallest.Y = item.Y;
                        }
                    }
                    // The shape's position is the minimum corner of the curve samples plus any
                    // added points, as in polygon mode.
                    temporaryShape.position = smallest;
                    temporaryShape.CompileTexture();
                    levelShapes.Add(temporaryShape);
                    temporaryShape = new LevelShape();
                    currentType = EditType.Curve;
                }
            }
        }


        /// <summary>
        /// The order matters: the edit steps compare the current input with oldMouse and
        /// oldKeyboard, which must still hold the previous frame's values.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            UpdateCamera();
            UpdateEditor();
            oldMouse = Mouse.GetState();
            oldKeyboard = Keyboard.GetState();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            string typeName = "";
            switch (currentType)
            {
                case EditType.Curve:
                    {
                        typeName = "Curve";
                        break;
                    }
                case EditType.Curve_End:
                    {
                        typeName = "Curve - End";
                        break;
                    }
                case EditType.Polygon:
                    {
                        typeName = "Polygon";
                        break;
                    }
                default:
                    break;
            }


            // The mode label gets its own batch with no transform, so it stays in the screen
            // corner while the camera pans.
            spriteBatch.Begin();
            spriteBatch.DrawString(Resources.gameFont, typeName, Vector2.Zero, Color.White); 
            spriteBatch.End();

            // Everything in this batch is in world coordinates, moved by the camera transform.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearClamp, null, null, null, editCamera.Transform);

            spriteBatch.Draw(Resources.cursor, new Vector2(mouseX - 8, mouseY - 8), Color.White);
            foreach (LevelShape levelShape in levelShapes)
            {
                levelShape.DrawShape(spriteBatch);
            }

            if (currentType == EditType.Polygon)
            {
                // Preview lines join consecutive clicks only; the closing edge appears once the
                // shape is finished.
                for (int i = 0; i < polyVerts.Count-1; i++)
                {
                    Resources.Assets.DrawLine(spriteBatch, 4, Color.Black, polyVerts[i], polyVerts[i + 1]);
                }
            }
            else if (currentType == EditType.Curve)
            {
                // Left and right span the viewport from the camera's X, and bottom and top are
                // swapped, so Y grows downward as in screen space. This lines up the triangle
                // strip with the sprites drawn under the camera transform.
                shader.Projection = Matrix.CreateOrthographicOffCenter(editCamera.Pos.X, Resources.device.Viewport.Width + editCamera.Pos.X,Resources.device.Viewport.Height + editCamera.Pos.Y, editCamera.Pos.Y, 0, -1f);
                // With deferred sorting these sprites are queued until End, so they appear on top
                // of the strip drawn immediately below.
                temporaryShape.curve.DrawHandles(spriteBatch);

                foreach (EffectPass pass in shader.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    if (temporaryShape.curve.handle1 != Vector2.Zero && temporaryShape.curve.handle2 != Vector2.Zero)
                    {
                        VertexPositionColor[] strip = CurveHelper.bezierCurve(temporaryShape.curve.pos1, temporaryShape.curve.pos2, temporaryShape.curve.handle1, temporaryShape.curve.handle2);
                        VertexPositionColor[] curveStrip = CurveHelper.curveToStrip(strip);
                        // A triangle strip of n vertices holds n - 2 triangles.
                        Resources.device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, curveStrip, 0, curveStrip.Length - 2);
                    }
                }
            }
            else if (currentType == EditType.Curve_End)
            {
                // The last point is marked in orange to show where the next click will connect.
                spriteBatch.Draw(Resources.selector, temporaryShape.vertices[temporaryShape.vertices.Count - 1] - new Vector2(8, 8), Color.Orange);
                for (int i = 0; i < temporaryShape.vertices.Count - 1; i++)
                {
                    Resources.Assets.DrawLine(spriteBatch, 4, Color.Black, temporaryShape.vertices[i], temporaryShape.vertices[i + 1]);
                }
            }
           

            spriteBatch.End();
        }
    }
}
