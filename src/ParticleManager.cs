/*
 * Keeps one global list of live particles. Update advances each one and drops those that report
 * IsDead. Draw renders the rest into a SpriteBatch the caller has already begun.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    public static class ParticleManager
    {
        static List<Particle> particleList = new List<Particle>();

        public static void Update()
        {
            // Removal waits for a second loop because changing a List during foreach throws
            // InvalidOperationException.
            var removeList = new List<Particle>();
            foreach (var p in particleList)
            {
                p.Update();
                if (p.IsDead)
                {
                    removeList.Add(p);
                }
            }
            foreach (var p in removeList)
            {
                particleList.Remove(p);
            }
        }

        public static void Draw(SpriteBatch spritebatch)
        {
            foreach (var p in particleList)
            {
                p.Draw(spritebatch);
            }
        }

        public static void AddParticle(Particle particle)
        {
            particleList.Add(particle);
        }
    }
}
