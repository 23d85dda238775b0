/*
 * Base for game states: a drawable component with a name and a Draw overload taking a SpriteBatch,
 * which forwards to the base Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    public class State : DrawableGameComponent
    {
        public string stateName;

        public State(Game game) : base(game)
        { 
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime);
        }
    }
}
