/*
 * Shared global state for the game: loaded textures and fonts, the graphics device, the content
 * manager, one random source, the game states, the asset creator, frame timing and the camera
 * position. LoadResources fills it and must run after the graphics device exists. Until it has
 * run, every field except gameRandom is null or zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace RollConcept
{
    static class Resources
    {
        //Textures
        public static Texture2D circleSprite;
        public static Texture2D circleSprite_1;
        public static Texture2D circleSprite_2;
        public static Texture2D groundSprite;
        public static Texture2D popupTexture2;
        public static Texture2D trailParticle;
        public static Texture2D cursor;
        public static Texture2D selector;
        public static Texture2D box;

        //Fonts
        public static SpriteFont notificationFont;
        public static SpriteFont gameFont;
        public static Vector2 screenCenter;

        public static GraphicsDevice device;

        public static ContentManager content;

        /// <summary>
        /// One shared Random, so every caller draws from a single sequence.
        /// </summary>
        public static Random gameRandom = new Random();

        //States
        public static MenuState menuState;
        public static PlayingState playingState;
        public static EditState editState;
        public static AssetCreator Assets;

        /// <summary>
        /// delta is the seconds since the last Update. deltaFps is the same span in 60-fps frames, so
        /// 1/256 s gives about 0.234.
        /// </summary>
        public static float delta;
        public static float deltaFps;

        public static Vector2 cameraPos;

        /// <summary>
        /// Order matters: AssetCreator.Initiate reads device and content, so both are assigned
        /// before Assets is created. The states are created last, once the textures, fonts and
        /// asset creator are ready.
        /// </summary>
        public static void LoadResources(Game game)
        {
            device = game.GraphicsDevice;
            circleSprite = game.Content.Load<Texture2D>("circleSprite");
            circleSprite_1 = game.Content.Load<Texture2D>("circleSprite_1");
            circleSprite_2 = game.Content.Load<Texture2D>("circleSprite_2");
            groundSprite = game.Content.Load<Texture2D>("groundSprite");
            popupTexture2 = game.Content.Load<Texture2D>("popupTexture2");
            trailParticle = game.Content.Load<Texture2D>("trailParticle");
            cursor = game.Content.Load<Texture2D>("cursor");
            selector = game.Content.Load<Texture2D>("selector");
            box = game.Content.Load<Texture2D>("box");
            gameFont = game.Content.Load<SpriteFont>("gameFont");
            notificationFont = game.Content.Load<SpriteFont>("notificationFont");
            
            Viewport viewport = device.Viewport;
            // Taken from the viewport at load time, so it reflects the back buffer size that is in
            // effect then.
            screenCenter = new Vector2(viewport.Width / 2f, viewport.Height / 2f);

            content = game.Content;

            Assets = new AssetCreator();
            Assets.Initiate();

            //States
            menuState = new MenuState(game);
            playingState = new PlayingState(game);
            editState = new EditState(game);
            // Of the three states, only editState gets an Initialize call here.
            editState.Initialize();
        }

    }
}
