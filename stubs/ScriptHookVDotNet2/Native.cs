// Stand-in for the game and ScriptHookVDotNet v2: native calls, answered by the small world in Sim.cs.
namespace GTA.Native
{
    /// <summary>
    /// The natives the scripts call. The first five carry the game's numbers; the other numbers are
    /// the stand-in's own.
    /// </summary>
    public enum Hash : ulong
    {
        GET_VEHICLE_CLASS_FROM_NAME = 0xDEDF1C8BD47C2200,
        GET_DISPLAY_NAME_FROM_VEHICLE_MODEL = 0xB215AAC32D25D019,
        _GET_LABEL_TEXT = 0x7B5280EBA9840C72,
        GET_GROUND_Z_FOR_3D_COORD = 0xC906A7DAB05C8D2B,
        GET_CLOSEST_VEHICLE_NODE_WITH_HEADING = 0xFF071FB798B803B0,
        ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME = 1,
        DESTROY_ALL_CAMS,
        DISABLE_CONTROL_ACTION,
        DRAW_RECT,
        FREEZE_ENTITY_POSITION,
        GET_VEHICLE_MODEL_ACCELERATION,
        GET_VEHICLE_MODEL_ESTIMATED_MAX_SPEED,
        GET_VEHICLE_MODEL_MAX_BRAKING,
        GET_VEHICLE_MODEL_MAX_TRACTION,
        PLAY_SOUND_FROM_ENTITY,
        PLAY_SOUND_FRONTEND,
        RENDER_SCRIPT_CAMS,
        SET_ENTITY_COLLISION,
        SET_TEXT_CENTRE,
        SET_TEXT_COLOUR,
        SET_TEXT_FONT,
        SET_TEXT_SCALE,
        SET_VEHICLE_DOORS_LOCKED,
        SET_VEHICLE_LIGHTS,
        SET_VEHICLE_NUMBER_PLATE_TEXT,
        _DRAW_TEXT,
        _SET_TEXT_ENTRY,
    }

    public static class Function
    {
        public static void Call(Hash hash, params object[] args) => StandIn.Sim.Native(hash, args);
        public static T Call<T>(Hash hash, params object[] args) => (T)StandIn.Sim.Native(hash, args);
    }

    public sealed class OutputArgument
    {
        internal object Value;
        public T GetResult<T>() => (T)Value;
    }
}
