/*
 * Menu screen that shows a two-line prompt and polls the keyboard on every update to switch
 * states. Space shows a loading popup, rebuilds the playing state through Initialize and then
 * switches to it. Left Control switches to the edit state without initialising anything.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RollConcept
{
    public class MenuState : State
    {
        private bool drawPlay = true;
        public MenuState(Game game)
            : base(game)
        {
            stateName = "Menu";
        }



        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (drawPlay)
            {
                spriteBatch.Begin();
                spriteBatch.DrawString(Resources.gameFont, "Press space to play!\nPress control to edit!", new Vector2(25f, 25f), Color.White);
                spriteBatch.End();
            }
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState newState = Keyboard.GetState();

            if (newState.IsKeyDown(Keys.Space))
            {
                Notifications.AddNotification(new Popup(Resources.popupTexture2, Color.Orange, Resources.screenCenter + new Vector2(0f, -256f), "Loading map...", 0.5f, 1f, 0.5f));
                Resources.playingState.Initialize();
                StateManager.ChangeState(Resources.playingState);

            }

            // This is checked after Space. If both keys are down in the same update, the playing
            // state is still initialised, but the edit state ends up current.
            if (Keyboard.GetState().IsKeyDown(Keys.LeftControl))
            {
                StateManager.ChangeState(Resources.editState);
            }
        }
    }
}
