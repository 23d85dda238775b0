/*
 * A moving sprite with a lifetime; ParticleManager calls its Update and Draw and removes it once
 * IsDead is set. It moves on every Update, scaled by Resources.deltaFps. Drag, ageing checks and
 * fading run only on 1/60 ticks counted by timeD. TrailParticle fills the fields for a drifting,
 * fading trail dot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    public class Particle
    {
        protected Vector2 position;
        protected Vector2 velocity;
        protected float rotation;
        protected Color color;
        protected Texture2D texture;
        protected float aliveTime;
        protected float time;
        protected float timeD;
        protected float scale;
        protected bool fades;
        protected float airResistance = 1f;
        public bool IsDead;
        public Particle()
        {

        }

        public virtual void Update()
        {
            time += Resources.delta;
            timeD += Resources.delta;
            position += velocity * Resources.deltaFps;
            // timeD is reset to zero rather than reduced by 1/60, so any overshoot is dropped and
            // a long frame counts as one tick.
            if (timeD >= 1f / 60f)
            {
                velocity *= airResistance;
                timeD = 0f;
                if (time > aliveTime)
                {
                    if (fades)
                    {
                        // Starting from alpha 255, losing four per tick gives 251, ..., 7, 3. At 3
                        // the particle dies, 63 ticks (about 1.05 s) after aliveTime passed.
                        color.A -= 4;
                        if (color.A <= 5)
                        {
                            IsDead = true;
                        }
                    }
                    else
                    {
                        IsDead = true;
                    }
                }
            
            }
        }

        public virtual void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(texture, new Rectangle((int)position.X, (int)position.Y, (int)(texture.Width * scale), (int)(texture.Height * scale)), null, color, rotation, new Vector2(texture.Width / 2, texture.Height / 2), SpriteEffects.None, 0f);
        }
    }

    class TrailParticle : Particle
    {
        public TrailParticle(Vector2 pos, Vector2 vel, Color col)
        {
            texture = Resources.trailParticle;
            position = pos + new Vector2(Resources.gameRandom.Next(-5, 5), Resources.gameRandom.Next(-5, 5));
            velocity =  vel;
            color = col;
            aliveTime = 1f + (float)Resources.gameRandom.NextDouble();
            fades = true;
            scale = 0.60f;
            // After 60 ticks the velocity keeps 0.985^60, about 40% of its starting value.
            airResistance = 0.985f;
        }
    }
}
