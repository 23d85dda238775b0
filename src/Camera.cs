/*
 * Holds a 2D view position, zoom and rotation and turns them into a matrix for SpriteBatch.
 * Setting Pos, Zoom or Rotation changes nothing drawn until updateMatrix rebuilds Transform. That
 * matrix translates by -Pos first, then scales, then rotates about the origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RollConcept
{
    public class Camera
    {
        private float zoom;
        /// <summary>
        /// Changed only by updateMatrix or the Transform setter; a value set directly is replaced
        /// on the next updateMatrix.
        /// </summary>
        private Matrix transform;
        private Vector2 pos;
        private float rotation;

        public Camera()
        {
            zoom = 1f;
            rotation = MathHelper.ToRadians(0f);
            pos = Vector2.Zero;
        }

        public float Zoom
        {
            get { return zoom; }
            set { zoom = value;
            // Zoom is clamped below at 0.1 and has no upper bound.
            if (zoom < 0.1f)
            {
                zoom = 0.1f;
            }
            }

        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public void Move(Vector2 amount)
        {
            pos += amount;
        }

        public Vector2 Pos
        {
            get { return pos; }
            set { pos = value;
            }
        }

        public Matrix Transform
        {
            get { return transform; }
            set { transform = value; }
        }

        public void updateMatrix()
        {
            transform = Matrix.CreateTranslation(new Vector3(-pos.X, -pos.Y, 0)) *
                Matrix.CreateScale(new Vector3(Zoom, Zoom, 0f)) *
                Matrix.CreateRotationZ(rotation);
        }
    }
}
