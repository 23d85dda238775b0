/*
 * Keeps one level's shapes and draws each in list order. LoadLevel stores the caller's list by
 * reference, so later changes to that list show up in drawing, and DrawLevel needs LoadLevel to
 * have run first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace RollConcept
{
    class Level
    {
        public List<LevelShape> levelShapes;

        public Level()
        {
        }

        public void LoadLevel(List<LevelShape> newShapes)
        {
            levelShapes = newShapes;
        }

        public void DrawLevel(SpriteBatch spriteBatch)
        {
            foreach (LevelShape item in levelShapes)
            {
                item.DrawShape(spriteBatch);
            }
        }
    }
}
