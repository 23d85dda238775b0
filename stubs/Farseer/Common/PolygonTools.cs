// Stands in for Farseer Physics, which NuGet does not serve: only the members RollConcept calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public static class PolygonTools
    {
        /// <summary>
        /// Traces the outline, in pixel corners, of each part of the pixels whose alpha is above
        /// alphaTolerance. Pixels that touch at a corner count as one part; holes are not traced.
        /// </summary>
        public static List<Vertices> CreatePolygon(uint[] data, int width, float hullTolerance, byte alphaTolerance, bool multiPartDetection, bool holeDetection)
        {
            int height = data.Length / width;
            bool Solid(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && (data[y * width + x] >> 24) > alphaTolerance;

            List<Vertices> parts = new List<Vertices>();
            bool[] seen = new bool[data.Length];
            for (int start = 0; start < data.Length; start++)
            {
                if (seen[start] || !Solid(start % width, start / width))
                {
                    continue;
                }
                // Marks the whole part so it is traced only once.
                Stack<int> open = new Stack<int>();
                open.Push(start);
                seen[start] = true;
                while (open.Count > 0)
                {
                    int pixel = open.Pop();
                    for (int ny = pixel / width - 1; ny <= pixel / width + 1; ny++)
                    {
                        for (int nx = pixel % width - 1; nx <= pixel % width + 1; nx++)
                        {
                            if (Solid(nx, ny) && !seen[ny * width + nx])
                            {
                                seen[ny * width + nx] = true;
                                open.Push(ny * width + nx);
                            }
                        }
                    }
                }

                // The first pixel of a part in scan order has empty pixels above and to the left, so
                // its top edge, walked to the right with the part on the right hand, is outline.
                int startX = start % width, startY = start / width;
                int cx = startX, cy = startY, dx = 1, dy = 0;
                Vertices outline = new Vertices { new Vector2(cx, cy) };
                while (true)
                {
                    cx += dx;
                    cy += dy;
                    if (cx == startX && cy == startY)
                    {
                        break;
                    }
                    // The two pixels beside the edge straight ahead, on the left and right hand.
                    bool leftSolid = Solid(cx + (dx + dy > 0 ? 0 : -1), cy + (dy - dx > 0 ? 0 : -1));
                    bool rightSolid = Solid(cx + (dx - dy > 0 ? 0 : -1), cy + (dx + dy > 0 ? 0 : -1));
                    int turnX = dx, turnY = dy;
                    if (leftSolid)
                    {
                        turnX = dy;
                        turnY = -dx;
                    }
                    else if (!rightSolid)
                    {
                        turnX = -dy;
                        turnY = dx;
                    }
                    if (turnX != dx || turnY != dy)
                    {
                        outline.Add(new Vector2(cx, cy));
                    }
                    dx = turnX;
                    dy = turnY;
                }
                parts.Add(outline);
                if (!multiPartDetection)
                {
                    break;
                }
            }
            return parts;
        }
    }
}
