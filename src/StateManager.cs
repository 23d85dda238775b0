/*
 * Holds the single current State and forwards each Update and Draw to it. ChangeState only swaps
 * the reference, so callers must initialise states themselves. currentState must be set before the
 * first Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    public static class StateManager
    {
        public static State currentState;

        public static void ChangeState(State newState)
        {
            currentState = newState;
        }

        public static void Update(GameTime gameTime)
        {
            currentState.Update(gameTime);
        }

        public static void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            currentState.Draw(gameTime, spriteBatch);
        }
    }
}
