// Stand-in for ScriptHookVDotNet v3's GTA.Native. Function.Call dispatches on the native's hash: the
// natives whose effect a job is read from act on the world of Sim.cs, and every other native returns
// the default of its type.
using System;
using System.Globalization;
using System.Linq;
using GTA.Math;
using SHVDN;

namespace GTA.Native
{
    /// <summary>The natives the mod calls, with their real hashes.</summary>
    public enum Hash : ulong
    {
        ATTACH_CAM_TO_ENTITY = 0xFEDB7D269E8C60E3,
        ATTACH_CAM_TO_PED_BONE = 0x61A3DBA14AB7F411,
        ATTACH_CAM_TO_VEHICLE_BONE = 0x8DB3F12A02CAEF72,
        DISABLE_CONTROL_ACTION = 0xFE99B66D079CF6BC,
        DISABLE_ON_FOOT_FIRST_PERSON_VIEW_THIS_UPDATE = 0xDE2EF5DA284CC8DF,
        DISPLAY_RADAR = 0xA0EBB943C300E693,
        DISPLAY_SNIPER_SCOPE_THIS_FRAME = 0x73115226F4814E62,
        DRAW_SPRITE = 0xE7FFAE5EBF23D890,
        GET_CAM_ACTIVE_VIEW_MODE_CONTEXT = 0x19CAFA3C87F7C2FF,
        GET_CAM_COORD = 0xBAC038F7459AE5AE,
        GET_CAM_ROT = 0x7D304C1C955E3E12,
        GET_ENTITY_BONE_INDEX_BY_NAME = 0xFB71170B7E76ACBA,
        GET_ENTITY_BONE_ROTATION = 0xCE6294A232D03786,
        GET_ENTITY_SPEED_VECTOR = 0x9A8D700A51CB7B0D,
        GET_FOLLOW_PED_CAM_VIEW_MODE = 0x8D4D46230B2C353A,
        GET_FOLLOW_VEHICLE_CAM_VIEW_MODE = 0xA4FF579AC0E3AAAE,
        GET_GAMEPLAY_CAM_COORD = 0x14D6F5678D8F1B37,
        GET_GAMEPLAY_CAM_ROT = 0x837765A25378F0BB,
        GET_GROUND_Z_AND_NORMAL_FOR_3D_COORD = 0x8BDC7BFC57A81E76,
        GET_HASH_KEY = 0xD24D37CC275948CC,
        GET_OFFSET_FROM_ENTITY_GIVEN_WORLD_COORDS = 0x2274BC1C4885E333,
        GET_SCREEN_COORD_FROM_WORLD_COORD = 0x34E82F05DF2974F5,
        GET_TEXTURE_RESOLUTION = 0x35736EE65BD00C11,
        HARD_ATTACH_CAM_TO_PED_BONE = 0x149916F50C34A40D,
        HAS_STREAMED_TEXTURE_DICT_LOADED = 0x0145F696AAAAD2E4,
        HIDE_HUD_COMPONENT_THIS_FRAME = 0x6806C51AD12B83B8,
        IS_CONTROL_PRESSED = 0xF3A21BCD95725A4A,
        IS_DISABLED_CONTROL_JUST_PRESSED = 0x91AEF906BCA88877,
        IS_DISABLED_CONTROL_PRESSED = 0xE2587F8CBBD87B1D,
        REQUEST_STREAMED_TEXTURE_DICT = 0xDFA2EF8E04127DD5,
        SET_CAM_AFFECTS_AIMING = 0x8C1DC7770C51DC8D,
        SET_CAM_SHAKE_AMPLITUDE = 0xD93DB43B82BC0D00,
        SET_CAM_VIEW_MODE_FOR_CONTEXT = 0x2A2173E46DAECD12,
        SET_CINEMATIC_BUTTON_ACTIVE = 0x51669F7D1FB53D9F,
        SET_FOLLOW_PED_CAM_VIEW_MODE = 0x5A4F9EDF1673F704,
        SET_FOLLOW_VEHICLE_CAM_VIEW_MODE = 0xAC253D7842768F48,
        SET_HUD_COMPONENT_POSITION = 0xAABB1F56E2A17CED,
        SET_MOVEMENT_MODE_OVERRIDE = 0x781DE8FA214E87D2,
        SET_PED_LOD_MULTIPLIER = 0xDC2C5C242AAC342B,
        SET_PED_STEALTH_MOVEMENT = 0x88CBB5CEB96B7BD2,
        SET_TIMECYCLE_MODIFIER = 0x2C933ABF17A1DF41,
        SET_TIMECYCLE_MODIFIER_STRENGTH = 0x82E7FFCD5B2326B3,
        SET_WEAPON_ANIMATION_OVERRIDE = 0x1055AC3A667F09D9,
        SHAKE_CAM = 0x6A25241C340D3822,
        SHOW_HUD_COMPONENT_THIS_FRAME = 0x0B4DF1FA60C0E664,
        STOP_CAM_SHAKING = 0xBDECF64367884AC3,
        GET_DISABLED_CONTROL_NORMAL = 0x11E65974A982637C,
        GET_WORLD_POSITION_OF_ENTITY_BONE = 0x44A8FCB8ED227738,
        SET_CAM_INHERIT_ROLL_VEHICLE = 0x45F1DE9C34B93AE6,
        SET_SCRIPTED_CAMERA_IS_FIRST_PERSON_THIS_FRAME = 0x469F2ECDEC046337,
        SET_CAR_HIGH_SPEED_BUMP_SEVERITY_MULTIPLIER = 0x84FD40F56075E816,
        SET_CAM_IS_INSIDE_VEHICLE = 0xA2767257A320FC82,
        ATTACH_CAM_TO_PED_BONE_2 = 0x149916F50C34A40D,
        INVALIDATE_VEHICLE_IDLE_CAM = 0x9E4CFFF989258472,
        CLEAR_PED_PROP = 0x0943E5B8E078E76E,
        GET_PED_PROP_INDEX = 0x898CC20EA75BACD8,
        GET_PED_PROP_TEXTURE_INDEX = 0xE131A28626F81AB2,
        SET_PED_PROP_INDEX = 0x93376B65A266EB5F,    }

    public class InputArgument
    {
        internal readonly object Value;
        internal InputArgument(object value) { Value = value; }

        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(byte value) => new InputArgument((int)value);
        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(double value) => new InputArgument((float)value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Hash value) => new InputArgument(value);
        public static implicit operator InputArgument(Entity value) => new InputArgument(value?.Handle ?? 0);
        public static implicit operator InputArgument(Camera value) => new InputArgument(value?.Handle ?? -1);
    }

    public class OutputArgument : InputArgument
    {
        public OutputArgument() : base(null) { }
        internal object Result;
        public T GetResult<T>() => Result is T value ? value : default(T);
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments) => Dispatch(hash, arguments);

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            object result = Dispatch(hash, arguments);
            // Natives with no case here return null, so this gives default(T), such as false or 0;
            // in the game each native runs and returns its real value.
            return result is T value ? value : default(T);
        }

        static object Dispatch(Hash hash, InputArgument[] a)
        {
            int I(int i) => Convert.ToInt32(a[i].Value, CultureInfo.InvariantCulture);
            float F(int i) => Convert.ToSingle(a[i].Value, CultureInfo.InvariantCulture);
            bool B(int i) => (bool)a[i].Value;
            string S(int i) => (string)a[i].Value;
            string Offset(int i) => Sim.Describe(new Vector3(F(i), F(i + 1), F(i + 2)));
            CamState cam = a.Length > 0 && a[0].Value is int handle ? Sim.Cam(handle) : null;

            switch (hash)
            {
                case Hash.ATTACH_CAM_TO_ENTITY:
                    if (cam != null) { cam.Attachment = $"entity {I(1)} offset {Offset(2)}"; }
                    return null;
                case Hash.ATTACH_CAM_TO_PED_BONE:
                    if (cam != null) { cam.Attachment = $"ped {I(1)} bone {I(2)} offset {Offset(3)}"; }
                    return null;
                case Hash.HARD_ATTACH_CAM_TO_PED_BONE:
                    if (cam != null) { cam.Attachment = $"ped {I(1)} bone {I(2)} rotation {Offset(3)} offset {Offset(6)}"; }
                    return null;
                case Hash.ATTACH_CAM_TO_VEHICLE_BONE:
                    if (cam != null) { cam.Attachment = $"vehicle {I(1)} bone {I(2)} rotation {Offset(4)} offset {Offset(7)}"; }
                    return null;
                case Hash.GET_CAM_COORD: return cam?.Position ?? Vector3.Zero;
                case Hash.GET_CAM_ROT: return cam?.Rotation ?? Vector3.Zero;
                case Hash.SET_FOLLOW_PED_CAM_VIEW_MODE: Sim.FollowPedViewMode = I(0); return null;
                case Hash.GET_FOLLOW_PED_CAM_VIEW_MODE: return Sim.FollowPedViewMode;
                case Hash.SET_FOLLOW_VEHICLE_CAM_VIEW_MODE: Sim.ContextViewModes[Sim.ViewModeContext] = I(0); return null;
                case Hash.GET_FOLLOW_VEHICLE_CAM_VIEW_MODE:
                    return Sim.ContextViewModes.TryGetValue(Sim.ViewModeContext, out int mode) ? mode : 1;
                case Hash.GET_CAM_ACTIVE_VIEW_MODE_CONTEXT: return Sim.ViewModeContext;
                case Hash.SET_CAM_VIEW_MODE_FOR_CONTEXT: Sim.ContextViewModes[I(0)] = I(1); return null;
                // Only the control id is read; the pad index in a[0] and the third argument are
                // ignored, unlike the game.
                case Hash.DISABLE_CONTROL_ACTION: Sim.Disabled.Add(I(1)); return null;
                case Hash.IS_CONTROL_PRESSED: return Sim.IsHeld(I(1)) && !Sim.Disabled.Contains(I(1));
                case Hash.IS_DISABLED_CONTROL_PRESSED: return Sim.IsHeld(I(1));
                case Hash.IS_DISABLED_CONTROL_JUST_PRESSED: return Sim.IsJustPressed(I(1));
                case Hash.DISPLAY_RADAR: Sim.RadarShown = B(0); return null;
                case Hash.SET_TIMECYCLE_MODIFIER: Sim.Timecycle = S(0); return null;
                case Hash.SET_TIMECYCLE_MODIFIER_STRENGTH: Sim.TimecycleStrength = F(0); return null;
                case Hash.GET_GAMEPLAY_CAM_COORD: return Sim.GameplayPosition;
                case Hash.GET_GAMEPLAY_CAM_ROT: return Sim.GameplayRotation;
                // Ignores the entity and the relative flag: every entity reports Sim.VehicleSpeed
                // along Y, while the game returns that entity's own velocity.
                case Hash.GET_ENTITY_SPEED_VECTOR: return new Vector3(0f, Sim.VehicleSpeed, 0f);
                case Hash.GET_ENTITY_BONE_INDEX_BY_NAME:
                    // The index comes from a fixed list of five bone names for any entity, and an
                    // unknown name gives -1; in the game it depends on the entity's skeleton.
                    return Array.IndexOf(new[] { "chassis", "seat_dside_f", "door_dside_f", "interiorlight", "Gun_Main_Bone" }, S(1));
                // The dictionary counts as loaded at once; the game streams it in over later
                // frames.
                case Hash.REQUEST_STREAMED_TEXTURE_DICT: Sim.LoadedTextureDicts.Add(S(0)); return null;
                case Hash.HAS_STREAMED_TEXTURE_DICT_LOADED: return Sim.LoadedTextureDicts.Contains(S(0));
                // Ignores the texture name in a[1]: any texture of a requested dictionary is 64 by
                // 64, otherwise 4 by 4, unlike the game's real texture sizes.
                case Hash.GET_TEXTURE_RESOLUTION: return Sim.LoadedTextureDicts.Contains(S(0)) ? new Vector3(64f, 64f, 0f) : new Vector3(4f, 4f, 0f);
                case Hash.DRAW_SPRITE:
                    Sim.Sprites.Add(string.Format(CultureInfo.InvariantCulture, "{0}/{1} at ({2:0.###}, {3:0.###}) size {4:0.####}", S(0), S(1), F(2), F(3), F(4)));
                    return null;
                case Hash.SHOW_HUD_COMPONENT_THIS_FRAME: Sim.HudShown.Add(I(0).ToString(CultureInfo.InvariantCulture)); return null;
                case Hash.GET_SCREEN_COORD_FROM_WORLD_COORD:
                    bool onScreen = Sim.WorldToScreen(new Vector3(F(0), F(1), F(2)), out float x, out float y);
                    ((OutputArgument)a[3]).Result = x;
                    ((OutputArgument)a[4]).Result = y;
                    return onScreen;
                default:
                    return null;
            }
        }
    }
}
