using System;
using GTA;
using GTA.Math;
using GTA.Native;

namespace ViewPointV
{
    /// <summary>
    /// Easing and mapping helpers shared by the cameras, and the head hiding used by the cameras
    /// that sit inside the player's head.
    /// </summary>
    internal static class HelperFunctions
    {
        // Hat (anchor 0) and glasses (anchor 1) taken off by HideHeadAndProps; -1 means none kept.
        private static int hatIndex = -1, hatTexture, glassesIndex = -1, glassesTexture;

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>
        /// Eases from a toward b the shortest way round 360 degrees: from 350 toward 10 it turns
        /// +20, not -340. The result is not wrapped, so it stays comparable with a's range.
        /// </summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 540) % 360 - 180;
            return a + delta * t;
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>Maps value from fromMin..fromMax onto toMin..toMax, without clamping.</summary>
        public static float Remap(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }

        public static float CubicEaseInOut(float t)
        {
            return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
        }

        /// <summary>The Catmull-Rom spline through p1 (t = 0) and p2 (t = 1), shaped by p0 and p3.</summary>
        public static float CatmullRom(float p0, float p1, float p2, float p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>
        /// Projects a world point to normalized screen coordinates from 0 to 1, the space
        /// DRAW_SPRITE expects.
        /// </summary>
        public static Vector2 World3DToScreen2D(Vector3 pos)
        {
            OutputArgument x = new OutputArgument();
            OutputArgument y = new OutputArgument();
            Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, pos.X, pos.Y, pos.Z, x, y);
            return new Vector2(x.GetResult<float>(), y.GetResult<float>());
        }

        /// <summary>
        /// Hides the player's head, from the neck bone to the head bone the cameras sit on, and
        /// takes off the hat and glasses, keeping them for RestoreHeadAndProps.
        /// </summary>
        public static void HideHeadAndProps()
        {
            Ped player = Game.Player.Character;
            CameraManager.AddBoneDraw(player.Handle, (int)Bone.SKEL_Neck_1, 31086);
            int hat = Function.Call<int>(Hash.GET_PED_PROP_INDEX, player, 0);
            int glasses = Function.Call<int>(Hash.GET_PED_PROP_INDEX, player, 1);
            // A prop already taken off reads -1, so a second call keeps what the first one kept.
            if (hat != -1) { hatIndex = hat; hatTexture = Function.Call<int>(Hash.GET_PED_PROP_TEXTURE_INDEX, player, 0); }
            if (glasses != -1) { glassesIndex = glasses; glassesTexture = Function.Call<int>(Hash.GET_PED_PROP_TEXTURE_INDEX, player, 1); }
            Function.Call(Hash.CLEAR_PED_PROP, player, 0);
            Function.Call(Hash.CLEAR_PED_PROP, player, 1);
        }

        public static void RestoreHeadAndProps()
        {
            Ped player = Game.Player.Character;
            if (hatIndex != -1) { Function.Call(Hash.SET_PED_PROP_INDEX, player, 0, hatIndex, hatTexture, true); }
            if (glassesIndex != -1) { Function.Call(Hash.SET_PED_PROP_INDEX, player, 1, glassesIndex, glassesTexture, true); }
            hatIndex = -1;
            glassesIndex = -1;
            CameraManager.RemoveBoneDraw(player.Handle);
        }
    }
}
