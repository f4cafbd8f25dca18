/*
 * Draws a body-camera style HUD layer. DrawOverlay hides several native HUD components for the
 * frame, then draws a timestamp line with caller text and a logo sprite near the top right of the
 * screen. DrawReticle places a sprite where the gameplay camera's view ray meets the world. Load
 * copies the logo choice, sizes and offsets from CameraManager.OverlaySettings into static fields
 * that DrawOverlay reads, so it must run before the first draw. The constructor runs it once, and
 * the menu handlers run it again after each change. Both draw methods act for a single frame and
 * must be called every tick.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;

namespace ViewPointV
{
    class Overlay: Script
    {
        /// <summary>
        /// Cached copies of the overlay settings, filled by Load. The 1 suffix belongs to the text
        /// block and the 2 suffix to the logo, matching the keys read below.
        /// </summary>
        static private string texturePath;
        static private int logoSize;
        static private float textSize;
        static private int offsetX2;
        static private int offsetY2;
        static private int offsetX1;
        static private int offsetY1;
        public Overlay()
        {
            Load();
        }

        public static void Load()
        {
            // Only the two exact strings compared here select a texture; any other stored value
            // leaves texturePath as it was before this call.
            if (CameraManager.OverlaySettings.GetValue<string>("SETTINGS", "logo", "Axon") == "Axon")
            {
                texturePath = "scripts\\ViewPointV\\Overlay\\logo.png";
            }
            else if(CameraManager.OverlaySettings.GetValue<string>("SETTINGS", "logo", "Axon") == "Motorola")
            {
                texturePath = "scripts\\ViewPointV\\Overlay\\logo2.png";
            }
            logoSize = (CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "logoSize", 24));
            offsetX2 = (CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetX2", 0));
            offsetY2 = (CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetY2", 0));
            // The stored integer is turned into a text scale by dividing by 40, so the default 5
            // gives 0.125.
            textSize = (CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "textSize", 5))/40.0f;
            offsetX1 = (CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetX1", 0));
            offsetY1 = (CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetY1", 0));
        }
        public static void DrawOverlay(string customText)
        {
            // These hide calls last only for the current frame, which is why they are issued again
            // on every call.
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 2);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 3);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 7);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 9);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 22);

            // Positions are in a fixed 1280x720 canvas, not the real resolution. With zero offsets
            // the text starts at x 960 (1280 minus a quarter) and y 10. The X offset is subtracted
            // and the Y offset added, so larger values move the text left and down.
            float screenWidth = 1280f;
            float screenHeight = 720f;

            float aspectRatio = screenWidth / screenHeight;
            float textX = screenWidth - (screenWidth / 4f) - offsetX1;
            float textY = 10 + offsetY1;

            // With no offset the logo sits at about x 1224.3 (1280 minus 1280/23) and y 15,
            // shifted by offsetX2 and offsetY2 the same way as the text.
            float logoX = screenWidth - (screenWidth / 23f) - offsetX2;
            float logoY = 15 + offsetY2;

            // Adjust the size of the sprite based on the aspect ratio
            float spriteSize = logoSize * aspectRatio;

            // The logo is square. The default logoSize 24 times 1280/720 gives a side of about
            // 42.7 canvas units.
            SizeF spriteSizeF = new SizeF(spriteSize, spriteSize);
            PointF textPosition = new PointF(textX, textY);
            PointF logoPosition = new PointF(logoX, logoY);

            // The first line is the local date and time, written as year-month-day, a space and T,
            // then hour:minute:second, followed by a literal Z. customText goes on the second
            // line.
            TextElement textElement = new TextElement(DateTime.Now.ToString("yyyy'-'MM'-'dd' T'HH':'mm':'ss") + "Z" + "\n" + customText , textPosition, textSize, Color.WhiteSmoke, (GTA.UI.Font)3, Alignment.Left);
            textElement.Enabled = true;
            textElement.Draw();

            // A new text element and sprite are built on every call and drawn once, so texturePath
            // must already have been set by Load.
            CustomSprite sprite = new CustomSprite(texturePath, spriteSizeF, logoPosition);
            sprite.Enabled = true;
            sprite.Draw();
        }
        /// <summary>
        /// Returns the world point the gameplay camera is looking at: the first hit along a
        /// 1000-unit ray, or the ray's far end when nothing is hit.
        /// </summary>
        private static Vector3 RayCast()
        {
            Vector3 camPos = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);
            Vector3 camRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT);

            // Camera rotation comes in degrees. Pitch (X) and heading (Z) are turned into radians
            // and combined into a forward vector, where the cosine of pitch shrinks the horizontal
            // part as the camera tilts up or down.
            float zRot = camRot.Z * (float)(Math.PI / 180.0);
            float xRot = camRot.X * (float)(Math.PI / 180.0);
            float cosX = (float)Math.Abs(Math.Cos(xRot));

            // Convert to direction, represented by a vector.
            Vector3 camDirection = new Vector3((float)Math.Sin(zRot) * cosX * -1f, (float)Math.Cos(zRot) * cosX, (float)Math.Sin(xRot));
            camDirection.Normalize();
            // How far
            float distance = 1000f;
            // Raycast in the given direction, at the given distance.
            RaycastResult rayCast = World.Raycast(camPos, camPos + (camDirection * distance), (IntersectFlags)511, null);
            // Wether there was a collision
            if (rayCast.DidHit)
            {
                return rayCast.HitPosition;
            }
            else
            {
                // Otherwise just return one ended on distance.
                return camPos + (camDirection * distance);
            }
        }
        /// <summary>
        /// Projects a world position to screen coordinates, which the native writes into its two
        /// output arguments.
        /// </summary>
        private static Vector2 World3DToScreen2D(Vector3 pos)
        {
             var x = new OutputArgument();
             var y = new OutputArgument();
             Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, pos.X, pos.Y, pos.Z, x, y);
             return new Vector2(x.GetResult<float>(), y.GetResult<float>());
        }
        private static Color col = Color.GhostWhite;
        /// <summary>
        /// Called per frame. It draws nothing until the texture dictionary is streamed in, and it
        /// requests the dictionary on each frame where it is not yet loaded.
        /// </summary>
        public static void DrawReticle()
        {
            Vector2 screenCoordinates = World3DToScreen2D(RayCast());
            float x = screenCoordinates.X;
            float y = screenCoordinates.Y;
            string textureDict = "srange_gen";
            string textureName = "hits_dot";
            Vector3 reticleSize = Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, textureDict, textureName);
            // Sprite size is the texture's pixel size as a fraction of the screen resolution,
            // divided by 5. For a 64-pixel-wide texture on a 1920-wide screen that is 64/1920/5,
            // about 0.0067.
            float sizeX = reticleSize.X / GTA.UI.Screen.Resolution.Width / 5;
            float sizeY = reticleSize.Y / GTA.UI.Screen.Resolution.Height / 5;
            float rotation = 0.0f;
            
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, x, y, sizeX, sizeY, rotation, col.R, col.G, col.B, col.A);
            }
            else
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, false);
            }
        }
    }
}
