/*
 * Runs the playable level: a Farseer physics world with a player-controlled circle, a loose box
 * and a static ground body whose fixtures come from a level file. Initialize must run before
 * Update or Draw, because it creates the world, bodies and camera, then loads the level into the
 * ground body. Each Update reads the keyboard to roll and jump the circle and moves the camera so
 * the circle sits at screen centre. It then publishes the camera position for the background
 * parallax, steps physics and handles mouse dragging of dynamic bodies. Physics works in metres
 * and drawing in pixels, converted by MeterInPixels.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using System.IO;
using System.Globalization;

namespace RollConcept
{
    public class PlayingState : State
    {
        /// <summary>
        /// 64 pixels per physics metre. Body positions are multiplied by it for drawing, and pixel
        /// inputs are divided by it for physics.
        /// </summary>
        private const float MeterInPixels = 64f;
        
        /// <summary>
        /// Built once with the state object, not in Initialize. The background pattern persists
        /// across replays, and the same Level instance receives LoadLevel on every Initialize.
        /// </summary>
        Background testBg = new Background();
        Level testLevel = new Level();
        KeyboardState oldKeyState;
        MouseState oldMouseState;
        World world;

        /// <summary>
        /// Circle position in metres when the current mouse drag began; the camera glide after
        /// release starts from here.
        /// </summary>
        private Vector2 prevCirclePos;

        Body circleBody;
        Body groundBody;
        Body boxBody;
        Camera camera;

        /// <summary>
        /// Non-null exactly while a body is being dragged, and Update keeps the camera still during
        /// that time.
        /// </summary>
        FixedMouseJoint fixedMouseJoint;
        /// <summary>
        /// Glide progress from 0 to 1. Its default of 0 means the first play also glides, from
        /// prevCirclePos (initially zero) to the circle.
        /// </summary>
        float camera_Lerp;
        float cursorRot;
        public PlayingState(Game game)
            : base(game)
        {
            stateName = "Playing";
        }

        void LoadLevelFromTexture(Texture2D texture)
        {
            uint[] data = new uint[texture.Width * texture.Height];
            texture.GetData(data);
            // Reads the texture as packed 32-bit pixels and traces the outlines of its solid areas
            // into polygons.
            List<Vertices> verts = PolygonTools.CreatePolygon(data, texture.Width, 1f, 1, true, false);
            foreach (Vertices vert in verts)
            {
                // Farseer polygon shapes must be convex, so each outline is split into convex
                // pieces before becoming fixtures.
                List<Vertices> vertList = BayazitDecomposer.ConvexPartition(vert);
                // Dividing by MeterInPixels turns pixels into metres.
                Vector2 scaler = new Vector2(1f / MeterInPixels);
                foreach (Vertices piece in vertList)
                {
                    piece.Scale(ref scaler);
                }

                foreach (var v in vertList)
                {
                    PolygonShape shape = new PolygonShape(v, 1f);
                    // Every fixture goes on the one static groundBody with density 1, so
                    // groundBody must already exist.
                    groundBody.CreateFixture(shape);
                }
            }
        }

        /// <summary>
        /// Expects '|'-separated records: a shape count, then 'x,y,n,verts' for each shape, where
        /// verts is n 'vx:vy' pairs joined by '/'. Example: '1|10,20,3,0:0/64:0/0:64' gives one
        /// shape at (10,20) with three vertices. Vertices are in pixels.
        /// </summary>
        void LoadLevelFromFile(string file)
        {
            List<LevelShape> shapeList = new List<LevelShape>();
            // The path is relative, so it resolves against the process's current working
            // directory.
            StreamReader sr = new StreamReader(file);
            string input = sr.ReadToEnd();
            sr.Close();
            char[] mainSplitter = { '|' };
            char[] fieldSplitter = { ',' };
            char[] vertexSplitter = { '/' };
            char[] coordinateSplitter = { ':' };
            string[] mainContent = input.Split(mainSplitter);
            int count = Convert.ToInt32(mainContent[0]);
            Console.WriteLine("Loading Level: " + file + "\nTotal Shapes: " + count);
            // Records 1..count are read, so the file needs at least count records after the header
            // or indexing throws IndexOutOfRangeException. Any extra records are ignored.
            for (int i = 1; i < count + 1; i++)
            {
                Console.WriteLine("Loading Shape # " + i);
                LevelShape l = new LevelShape();
                string[] sCont = mainContent[i].Split(fieldSplitter);
                string[] vertCont = sCont[3].Split(vertexSplitter);
                // InvariantCulture makes '.' the decimal separator on every locale.
                l.position = new Vector2((float)Convert.ToDouble(sCont[0], CultureInfo.InvariantCulture), (float)Convert.ToDouble(sCont[1], CultureInfo.InvariantCulture));
                // Only the first n entries of the '/' list are used, and fewer than n throws.
                for (int e = 0; e < Convert.ToInt32(sCont[2]); e++)
                {
                    string[] split = vertCont[e].Split(coordinateSplitter);
                    Vector2 Vertex;
                    Vertex.X = (float)Convert.ToDouble(split[0], CultureInfo.InvariantCulture);
                    Vertex.Y = (float)Convert.ToDouble(split[1], CultureInfo.InvariantCulture);
                    l.vertices.Add(Vertex);
                }
                l.CompileTexture();
                shapeList.Add(l);
            }

             Vector2 scaler = new Vector2(1f / MeterInPixels);
             for (int r = 0; r < count; r++)
             {
                 // A failure for one shape is logged and the loop moves on. That shape gets no
                 // collision but is still passed to testLevel.LoadLevel.
                 try
                 {
                     List<Vertices> vertList = BayazitDecomposer.ConvexPartition(shapeList[r].vertices);
                     foreach (var v in vertList)
                     {
                         // Scaling by 1/64 converts pixel vertices to metres, so (64,0) becomes
                         // (1,0).
                         v.Scale(ref scaler);
                         PolygonShape shape = new PolygonShape(v, 1f);
                         groundBody.CreateFixture(shape);
                     }
                 }
                 catch
                 {
                     Console.WriteLine("FAILED TO CREATE COLLISION MESH FOR A SHAPE---BUG. NEED TO FIX");
                 }
             }

            testLevel.LoadLevel(shapeList);
        }

        public override void Initialize()
        {
            // Gravity is 9.8 × 1.5 = 14.7 m/s² along +Y, which points down, as on screen.
            world = new World(new Vector2(0, 9.8f * 1.5f));
            
            camera = new Camera();

            Vector2 cPos = new Vector2(0f, 0f);
            // Radius (Width - 4) / 128 halves the sprite width and converts pixels to metres, so a
            // 68-pixel sprite gives 64 / 128 = 0.5 m.
            circleBody = BodyFactory.CreateCircle(world, (Resources.circleSprite.Width - 4) / 128f, 1.5f, cPos);
            circleBody.BodyType = BodyType.Dynamic;
            circleBody.Restitution = 0.1f;
            circleBody.Friction = 12.5f;

            // Static body with no fixtures yet. Level loading attaches every ground shape to it,
            // so it must exist before LoadLevelFromFile.
            groundBody = BodyFactory.CreateBody(world);
            groundBody.IsStatic = true;
            groundBody.Restitution = 0.1f;
            groundBody.Friction = 1f;

            boxBody = BodyFactory.CreateRectangle(world, 1f, 1f, 0.6f);
            boxBody.BodyType = BodyType.Dynamic;
            // The circle is at the origin, so the box starts at (555, 0.5) metres.
            boxBody.Position = circleBody.Position + new Vector2(555f, 0.5f);
            LoadLevelFromFile("test.txt");

            Notifications.AddNotification(new Popup(Resources.popupTexture2, Color.GreenYellow, Resources.screenCenter + new Vector2(0f, -128f), "Welcome to the game!\nWASD to move\nSpace to jump\nLShift to disable player gravity", 2f, 2f, 2f));
        }

        private void HandleMouse()
        {
            Vector2 mouseWorldPos = (camera.Pos + new Vector2(Mouse.GetState().X, Mouse.GetState().Y)) / MeterInPixels;
            MouseState mouseState = Mouse.GetState();
            // Starts a drag only on the press edge (released last call, pressed now) and only when
            // no drag is active.
            if (mouseState.LeftButton == ButtonState.Pressed && oldMouseState.LeftButton == ButtonState.Released && fixedMouseJoint == null)
            {
                // mouseWorldPos adds camera.Pos to the screen position and divides by 64. This
                // matches the view because the camera's zoom stays 1 and its rotation 0 here.
                Fixture mouseFixture = world.TestPoint(mouseWorldPos);
                if (mouseFixture != null)
                {
                    // Only dynamic bodies such as the circle or the box can be grabbed, never the
                    // static ground.
                    if (mouseFixture.Body.BodyType == BodyType.Dynamic)
                    {
                        fixedMouseJoint = new FixedMouseJoint(mouseFixture.Body, mouseWorldPos);
                        // Scaling the maximum force by mass gives every body the same reachable
                        // acceleration, 1000 m/s².
                        fixedMouseJoint.MaxForce = 1000.0f * mouseFixture.Body.Mass;
                        fixedMouseJoint.CollideConnected = true;
                        mouseFixture.Body.Awake = true;
                        world.AddJoint(fixedMouseJoint);
                        // Saved so the camera, frozen during the drag, can glide back from this
                        // point after release.
                        prevCirclePos = circleBody.Position;
                    }
                }
            }
            if (fixedMouseJoint != null)
            {
                // Each call moves the joint target to the cursor, so the body keeps being pulled
                // toward it.
                fixedMouseJoint.WorldAnchorB = mouseWorldPos;
            }
            if (Mouse.GetState().LeftButton == ButtonState.Released && oldMouseState.LeftButton == ButtonState.Pressed)
            {
                if (fixedMouseJoint != null)
                {
                    world.RemoveJoint(fixedMouseJoint);
                    fixedMouseJoint = null;
                    // Resetting to 0 restarts the camera glide from prevCirclePos to the circle.
                    camera_Lerp = 0f;
                }

            }
            // Stored last so the next call can detect press and release edges.
            oldMouseState = Mouse.GetState();
        }

        private void HandleKeyboard()
        {
            KeyboardState newState = Keyboard.GetState();

            // Holding Shift removes gravity from the circle only; releasing it restores gravity on
            // the next update.
            if (newState.IsKeyDown(Keys.LeftShift))
            {
                circleBody.IgnoreGravity = true;
            }
            else
            {
               circleBody.IgnoreGravity = false;
            }
                //ROLL LEFT
                if (newState.IsKeyDown(Keys.A) && circleBody.AngularVelocity > -35f)
                {
                    // Torque is applied only while the spin is under 35 rad/s in that direction,
                    // which caps the rolling speed the keys can reach.
                    circleBody.ApplyTorque(-12f);
                }

                //ROLL RIGHT
                if (newState.IsKeyDown(Keys.D) && circleBody.AngularVelocity < 35f)
                {
                    circleBody.ApplyTorque(12f);
                }

        

            // Fires once per press because it requires Space to have been up in the previous
            // update; -10 on Y pushes upward.
            if (newState.IsKeyDown(Keys.Space) && oldKeyState.IsKeyUp(Keys.Space))
            {
                circleBody.ApplyLinearImpulse(new Vector2(0, -10f));
            }



            if (newState.IsKeyDown(Keys.Escape) && oldKeyState.IsKeyUp(Keys.Escape))
            {
                
                // The world is left as it is. A new Space press in the menu calls Initialize,
                // which rebuilds it.
                StateManager.ChangeState(Resources.menuState);
            }
             
            oldKeyState = newState;
        }

        public override void Update(GameTime gameTime)
        {
            HandleKeyboard();
            if (fixedMouseJoint == null)
            {
                 // Subtracting screenCenter makes camera.Pos the view's top-left corner, so the
                 // circle lands at screen centre.
                 Vector2 circlePos = (circleBody.Position * MeterInPixels) - Resources.screenCenter;
                Vector2 prevPos = (prevCirclePos * MeterInPixels) - Resources.screenCenter;
                if (camera_Lerp < 1f)
                {
                    float lerpSpeed = 0.025f;
                    // With deltaFps at 1 the glide takes 40 updates, and SmoothStep eases its
                    // start and end. Example: at camera_Lerp 0.5 the camera is halfway between
                    // prevPos and circlePos.
                    camera_Lerp += lerpSpeed * Resources.deltaFps;
                    if (camera_Lerp >= 1f)
                    {
                        camera_Lerp = 1f;
                    }
                    camera.Pos = Vector2.Lerp(prevPos, circlePos, MathHelper.SmoothStep(0f, 1f, camera_Lerp));
                }
                else if (camera_Lerp >= 1f)
                {
                    // Once the glide ends, the camera follows the circle exactly.
                    camera.Pos = circlePos;
                }
                
            }
            camera.updateMatrix();
            // Shared with Background, which offsets its parallax layers from this value during
            // Draw.
            Resources.cameraPos = camera.Pos;
            // The camera was placed from the circle's position before this step, so it trails the
            // physics by one step.
            world.Step(Resources.delta);
            
            HandleMouse();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            // Background opens its own batches without the camera, so it is drawn first and under
            // everything else.
            testBg.DrawBackground(spriteBatch);
            Vector2 circlePos = circleBody.Position * MeterInPixels;
            float rotation = circleBody.Rotation;
            Vector2 origin = new Vector2(Resources.circleSprite.Width / 2f, Resources.circleSprite.Height / 2f);

            // Additive blending brightens the areas where trail particles overlap.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, SamplerState.AnisotropicClamp, null, null, null, camera.Transform);

            ParticleManager.Draw(spriteBatch);

            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.AnisotropicClamp, null, null, null, camera.Transform);
            
           

            Color color = new Color();
                // The hue follows the total game time in seconds. Negative sine and cosine values
                // wrap when cast to byte.
                color.R = (byte)(Math.Sin(gameTime.TotalGameTime.TotalMilliseconds * 0.001f) * 155);
                color.G = (byte)(Math.Cos(gameTime.TotalGameTime.TotalMilliseconds * 0.001f) * 155);
                color.A = 255;
                // One trail particle is spawned per Draw call, at the circle's pixel position,
                // with a quarter of its velocity.
                ParticleManager.AddParticle(new TrailParticle(circleBody.Position * MeterInPixels, circleBody.LinearVelocity / 4f, color));
            

            // The three sprite layers share the base sprite's centre as origin and turn at 1, 0.2
            // and 0.6 times the body's rotation. The top layer takes the cycling trail colour.
            spriteBatch.Draw(Resources.circleSprite, circlePos, null, new Color(225, 225, 225), rotation, origin, 1f, SpriteEffects.None, 0);
            spriteBatch.Draw(Resources.circleSprite_1, circlePos, null, new Color(225, 225, 225), rotation * 0.20f, origin, 1f, SpriteEffects.None, 0);
            spriteBatch.Draw(Resources.circleSprite_2, circlePos, null, color, rotation * 0.60f, origin, 1f, SpriteEffects.None, 0);

            spriteBatch.Draw(Resources.box, (boxBody.Position * MeterInPixels), null, new Color(255, 255, 255), boxBody.Rotation, new Vector2(Resources.box.Width / 2, Resources.box.Height / 2), 1f, SpriteEffects.None, 0);
            testLevel.DrawLevel(spriteBatch);
            // The cursor spins 0.025 radians per deltaFps unit.
            cursorRot += 0.025f * Resources.deltaFps;
            // Mouse screen position plus camera.Pos is the cursor's world-pixel position, which
            // the camera transform maps back to where the mouse actually is.
            Vector2 Position = camera.Pos + new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
            spriteBatch.Draw(Resources.cursor, Position, null, new Color(255, 255, 255), cursorRot, new Vector2(Resources.cursor.Width / 2, Resources.cursor.Height / 2), 1f, SpriteEffects.None, 0);
            spriteBatch.End();
        }


    }
}
