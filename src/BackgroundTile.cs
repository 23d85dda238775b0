/*
 * Plain value holding one background rectangle's fill colour, border colour and bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    internal struct BackgroundTile
    {
        public Color color;
        public Color borderColor;
        public Rectangle rectangle;
    }
}
