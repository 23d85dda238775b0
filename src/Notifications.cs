/*
 * Shows timed on-screen messages that fade in, stay, then fade out. Notifications holds the live
 * popups: each Update advances every popup's clock and drops those whose time has run out, and
 * Draw paints the rest into a SpriteBatch the caller has already begun. Popups read
 * Resources.notificationFont and Resources.device, so they can only be built after resources are
 * loaded.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace RollConcept
{
    /// <summary>
    /// Times are counted in 60-fps frames: seconds times 60, and each Update adds the frames that
    /// have passed (Resources.deltaFps). curTime starts at -fadeInTime, so a
    /// negative value means fading in, 0 to maxTime means fully shown, and maxTime to maxTime +
    /// fadeOutTime means fading out.
    /// </summary>
    public class Popup
    {
        Color color;
        Ninepatch texture;
        string text;
        Rectangle rect;
        float curTime;
        float maxTime;
        float fadeOutTime;
        float fadeInTime;

        public bool isDead;

        public Popup(Texture2D texture, Color color, Vector2 position, string text, float fadeInTimeInSeconds, float timeInSeconds, float fadeOutTimeInSeconds)
        {
            this.color = color;
            this.texture = new Ninepatch(texture, Resources.device);
            this.fadeOutTime = fadeOutTimeInSeconds * 60.0f;
            this.maxTime = timeInSeconds * 60.0f;
            this.fadeInTime = fadeInTimeInSeconds * 60.0f;
            curTime = -this.fadeInTime;
            this.text = text;
            // The box's top-left is position minus half the measured text size, and it is 32 wider
            // and 16 taller than the text. With Draw's 16, 8 text offset, that leaves margins of
            // 16 on the left and right and 8 on the top and bottom.
            rect = new Rectangle((int)position.X - (int)Resources.notificationFont.MeasureString(text).X/2, (int)position.Y - (int)Resources.notificationFont.MeasureString(text).Y/2
                , (int)Resources.notificationFont.MeasureString(text).X + 32, (int)Resources.notificationFont.MeasureString(text).Y + 16);
        }

        public void Update()
        {
            curTime += Resources.deltaFps;
            // Uses >=, so with maxTime 120 and fadeOutTime 30 the popup dies once its clock
            // reaches 150.
            if (curTime >= maxTime + fadeOutTime)
            {
                isDead = true;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            float alpha = 1.0f;
            
            if (curTime < 0)
            {
                // Fade in: with fadeInTime 30, curTime -15 gives alpha 0.5 and curTime 0 gives 1.
                // A zero fade-in never reaches this branch, because curTime then starts at 0.
                alpha = 1.0f + (1.0f / fadeInTime) * curTime;
            }else if (curTime >= maxTime)
            {
                // Fade out: with maxTime 120 and fadeOutTime 30, curTime 135 gives alpha 0.5.
                alpha = 1.0f + (1.0f / fadeOutTime) * -(curTime - maxTime);
            }
            texture.Draw(spriteBatch, rect, color * alpha);
            spriteBatch.DrawString(Resources.notificationFont, text, new Vector2(rect.Left + 16, rect.Top + 8), color * alpha);
        }
    }

    public static class Notifications
    {
        private static List<Popup> items = new List<Popup>();

        public static void AddNotification(Popup popup)
        {
            items.Add(popup);
        }

        public static void Update()
        {
            // Dead popups are collected first and removed after the loop, because removing from a
            // List while a foreach is enumerating it throws.
            List<Popup> itemsToRemove = new List<Popup>();
            foreach (Popup item in items)
            {
                item.Update();
                if (item.isDead)
                {
                    itemsToRemove.Add(item);
                }
            }

            foreach (Popup item in itemsToRemove)
            {
                items.Remove(item);
            }
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            foreach (Popup item in items)
            {
                item.Draw(spriteBatch);
            }
        }


    }
}
