using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Common;

namespace RollConcept
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            
            //The game is rendered in 1440x900 pixels
            graphics.PreferMultiSampling = true;
            graphics.PreferredBackBufferWidth = 1440;
            graphics.PreferredBackBufferHeight = 900;

           // Vsync is off so the fixed 256 Hz step is not held to the display refresh rate.
           graphics.SynchronizeWithVerticalRetrace = false;

            //Fixed timestep for extra performance

            TargetElapsedTime = TimeSpan.FromSeconds(1.0f / 256.0f);
            // Update runs at 256 Hz, so delta is normally about 0.0039 s and deltaFps about 0.234.
            IsFixedTimeStep = true;

            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            //Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// Where we initialize important game variables.
        /// </summary>
        protected override void Initialize()
        {
            // Applied again now that the device exists, so the multisample count is clamped to what
            // the device supports before AssetCreator reads it for its render targets.
            graphics.PreferMultiSampling = true;
            graphics.ApplyChanges();

            // This runs before base.Initialize, which is where LoadContent creates spriteBatch.
            // Anything built during resource loading therefore cannot use it.
            Resources.LoadResources(this);

            //We start with the main menu
            StateManager.ChangeState(Resources.menuState);
            
            base.Initialize();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Set the delta (time between each frame in seconds and 60fps delta)
            Resources.delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Resources.deltaFps = Resources.delta * 60.0f;

            //Check for states
            StateManager.Update(gameTime);
            //Update all particles
            ParticleManager.Update();
            //Update all popups
            Notifications.Update();

            //Write FPS in title
            Window.Title = "RollConcept - " + (1.0f / Resources.delta).ToString() + " FPS";

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //Draw background
            GraphicsDevice.Clear(Color.SlateGray);

            //Draw game
            StateManager.Draw(gameTime, spriteBatch);

            //Draw popups
            spriteBatch.Begin();
            
            // Popups are drawn in their own batch after the state has drawn. They appear on top,
            // in plain screen coordinates.
            Notifications.Draw(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
