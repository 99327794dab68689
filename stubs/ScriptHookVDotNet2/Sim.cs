// Stand-in for the game: a small world that the stand-in's members and natives read and change,
// with a small table of vehicle models in place of the game's files.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;

namespace StandIn
{
    public sealed class ModelInfo
    {
        public readonly string Name, Label, Text;
        public readonly int Class, Hash;
        public readonly float MaxSpeed, Acceleration, Braking, Traction;

        public ModelInfo(string name, int cls, string label, string text, float maxSpeed, float accel, float braking, float traction)
        {
            Name = name; Hash = Game.GenerateHash(name); Class = cls; Label = label; Text = text;
            MaxSpeed = maxSpeed; Acceleration = accel; Braking = braking; Traction = traction;
        }
    }

    public static class Sim
    {
        /// <summary>Name, class, label key, label text (null: the label has no text), max speed in m/s, acceleration, braking, traction.</summary>
        public static readonly ModelInfo[] Models =
        {
            new ModelInfo("issi2", 0, "ISSI2", "Issi", 38.5f, 0.22f, 0.60f, 2.05f),
            new ModelInfo("panto", 0, "PANTO", "Panto", 37.9f, 0.24f, 0.55f, 2.00f),
            new ModelInfo("blista", 0, "BLISTA", "Blista", 40.2f, 0.23f, 0.58f, 2.10f),
            new ModelInfo("issi4", 0, "ISSI4", "Issi Arena", 41.0f, 0.30f, 0.70f, 2.20f),
            new ModelInfo("schafter2", 1, "SCHAFTER2", "Schafter", 44.1f, 0.26f, 0.80f, 2.30f),
            new ModelInfo("primo", 1, "PRIMO", "Primo", 39.8f, 0.20f, 0.60f, 2.10f),
            new ModelInfo("fugitive", 1, "FUGITIVE", "Fugitive", 42.0f, 0.24f, 0.65f, 2.20f),
            new ModelInfo("baller", 2, "BALLER", "Baller", 40.6f, 0.22f, 0.50f, 2.05f),
            new ModelInfo("granger", 2, "GRANGER", "Granger", 38.4f, 0.18f, 0.45f, 2.00f),
            new ModelInfo("felon", 3, "FELON", "Felon", 43.0f, 0.25f, 0.70f, 2.25f),
            new ModelInfo("sentinel", 3, "SENTINEL", "Sentinel", 43.3f, 0.26f, 0.70f, 2.25f),
            new ModelInfo("dominator", 4, "DOMINATOR", "Dominator", 45.9f, 0.30f, 0.60f, 2.15f),
            new ModelInfo("gauntlet", 4, "GAUNTLET", "Gauntlet", 45.0f, 0.29f, 0.55f, 2.10f),
            new ModelInfo("impaler3", 4, "IMPALER3", "Impaler Apocalypse", 44.0f, 0.31f, 0.60f, 2.20f),
            new ModelInfo("ztype", 5, "ZTYPE", "Z-Type", 46.5f, 0.31f, 0.65f, 2.30f),
            new ModelInfo("monroe", 5, "MONROE", "Monroe", 47.1f, 0.32f, 0.70f, 2.35f),
            new ModelInfo("banshee", 6, "BANSHEE", "Banshee", 48.6f, 0.33f, 0.90f, 2.45f),
            new ModelInfo("alpha", 6, "ALPHA", "Alpha", 47.8f, 0.31f, 0.85f, 2.40f),
            new ModelInfo("zentorno", 7, "ZENTORNO", "Zentorno", 50.5f, 0.36f, 1.00f, 2.60f),
            new ModelInfo("adder", 7, "ADDER", "Adder", 50.0f, 0.32f, 0.95f, 2.55f),
            new ModelInfo("bati", 8, "BATI", "Bati 801", 49.2f, 0.40f, 1.10f, 1.90f),
            new ModelInfo("sadler", 11, "SADLER", "Sadler", 40.0f, 0.20f, 0.50f, 2.00f),
            new ModelInfo("tractor2", 11, "TRACTOR2", null, 22.5f, 0.10f, 0.30f, 1.80f),
            new ModelInfo("utillitruck", 11, "UTILLITRUCK", "Utility Truck", 33.0f, 0.14f, 0.35f, 1.85f),
            new ModelInfo("speedo", 12, "SPEEDO", "Speedo", 37.5f, 0.17f, 0.40f, 1.95f),
            new ModelInfo("burrito3", 12, "BURRITO", "Burrito", 38.0f, 0.17f, 0.40f, 1.95f),
            new ModelInfo("rumpo", 12, "RUMPO", "Rumpo", 38.2f, 0.18f, 0.42f, 1.95f),
        };

        /// <summary>The ground is flat at this height everywhere.</summary>
        public const float GroundZ = 29.0f;
        /// <summary>Where the player starts: the dealership lot.</summary>
        public static readonly Vector3 Start = new Vector3(-54.004f, -1119.514f, GroundZ);
        /// <summary>
        /// Every frame advances time by exactly 33 ms, where the game's frame time varies.
        /// </summary>
        public const int FrameMs = 33;

        public static Player Player;
        public static int GameTime, NextHandle;
        public static float FrameSeconds;
        public static readonly List<Vehicle> Vehicles = new List<Vehicle>();
        public static readonly List<Blip> Blips = new List<Blip>();
        public static readonly List<Camera> Cameras = new List<Camera>();
        public static Camera RenderingCamera;
        public static readonly HashSet<int> Loaded = new HashSet<int>();

        // This frame's input and output; DISABLE_CONTROL_ACTION lasts one frame.
        public static readonly HashSet<Control> Pressed = new HashSet<Control>();
        public static readonly HashSet<int> Disabled = new HashSet<int>();
        public static readonly List<string> Notifications = new List<string>();
        public static readonly List<string> Sounds = new List<string>();
        public static readonly List<string> Events = new List<string>();
        public static readonly List<string> Markers = new List<string>();
        public static readonly List<(float X, float Y, string Text)> Texts = new List<(float, float, string)>();
        public static readonly List<float[]> Rects = new List<float[]>();
        private static string _pendingText;

        /// <summary>A new world: the player on foot at the dealership with 1 000 000 $, nothing else.</summary>
        public static void Reset()
        {
            Player = new Player { Money = 1000000 };
            Player.Character.Position = Start;
            NextHandle = 1;
            Vehicles.Clear(); Blips.Clear(); Cameras.Clear(); RenderingCamera = null; Loaded.Clear();
            // NextFrame empties the per-frame lists, and GameTime is then set back so the first
            // frame counts as 33 ms.
            NextFrame();
            GameTime = 0;
        }

        /// <summary>Starts a frame: time goes on, and last frame's input and drawings are gone.</summary>
        public static void NextFrame()
        {
            GameTime += FrameMs; FrameSeconds = FrameMs / 1000f;
            Pressed.Clear(); Disabled.Clear();
            Notifications.Clear(); Sounds.Clear(); Events.Clear(); Markers.Clear(); Texts.Clear(); Rects.Clear();
        }

        public static void Log(string message) => Events.Add(message);

        public static ModelInfo FindModel(int hash) => Models.FirstOrDefault(m => m.Hash == hash);

        /// <summary>The road is the street along y = -1128, with a node every 10 m, heading west to east.</summary>
        public static Vector3 RoadNode(Vector3 around, out float heading)
        {
            heading = 270f;
            // Math.Round sends midpoints to the even ten: X -54 gives -50, X -55 gives -60 and X
            // -45 gives -40.
            return new Vector3((float)System.Math.Round(around.X / 10f) * 10f, -1128f, GroundZ);
        }

        private static Vehicle VehicleOf(object handle) => Vehicles.FirstOrDefault(v => v.Handle == (int)handle);
        private static float F(object o) => Convert.ToSingle(o);

        internal static object Native(Hash hash, object[] a)
        {
            Vehicle v;
            switch (hash)
            {
                case Hash.GET_VEHICLE_CLASS_FROM_NAME:
                    return FindModel((int)a[0])?.Class ?? 0;
                case Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL:
                    return FindModel((int)a[0])?.Label ?? "CARNOTFOUND";
                case Hash._GET_LABEL_TEXT:
                    return Models.FirstOrDefault(m => m.Label == (string)a[0])?.Text ?? "NULL";
                case Hash.GET_VEHICLE_MODEL_ESTIMATED_MAX_SPEED:
                    return FindModel((int)a[0])?.MaxSpeed ?? 0f;
                case Hash.GET_VEHICLE_MODEL_ACCELERATION:
                    return FindModel((int)a[0])?.Acceleration ?? 0f;
                case Hash.GET_VEHICLE_MODEL_MAX_BRAKING:
                    return FindModel((int)a[0])?.Braking ?? 0f;
                case Hash.GET_VEHICLE_MODEL_MAX_TRACTION:
                    return FindModel((int)a[0])?.Traction ?? 0f;
                case Hash.GET_GROUND_Z_FOR_3D_COORD:
                    // Ground is reported only when the probe height is at or above the flat
                    // GroundZ; a lower probe finds none.
                    if (F(a[2]) < GroundZ) return false;
                    ((OutputArgument)a[3]).Value = GroundZ;
                    return true;
                case Hash.GET_CLOSEST_VEHICLE_NODE_WITH_HEADING:
                    ((OutputArgument)a[3]).Value = RoadNode(new Vector3(F(a[0]), F(a[1]), F(a[2])), out float heading);
                    ((OutputArgument)a[4]).Value = heading;
                    return true;
                case Hash.DISABLE_CONTROL_ACTION:
                    Disabled.Add((int)a[1]);
                    return null;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                    _pendingText = (string)a[0];
                    return null;
                case Hash._DRAW_TEXT:
                    Texts.Add((F(a[0]), F(a[1]), _pendingText));
                    return null;
                case Hash.DRAW_RECT:
                    Rects.Add(a.Select(F).ToArray());
                    return null;
                case Hash._SET_TEXT_ENTRY:
                case Hash.SET_TEXT_FONT:
                case Hash.SET_TEXT_SCALE:
                case Hash.SET_TEXT_COLOUR:
                case Hash.SET_TEXT_CENTRE:
                    return null; // text style: nothing is rendered here
                case Hash.PLAY_SOUND_FRONTEND:
                case Hash.PLAY_SOUND_FROM_ENTITY:
                    // Only the sound name, the second argument, is recorded; the sound set and
                    // entity are not.
                    Sounds.Add((string)a[1]);
                    return null;
                case Hash.SET_VEHICLE_NUMBER_PLATE_TEXT:
                    if ((v = VehicleOf(a[0])) != null) v.NumberPlate = (string)a[1];
                    return null;
                case Hash.SET_VEHICLE_DOORS_LOCKED:
                    if ((v = VehicleOf(a[0])) != null) { v.DoorLock = (int)a[1]; Log($"vehicle {v.Handle} doors {v.DoorLock}"); }
                    return null;
                case Hash.SET_VEHICLE_LIGHTS:
                    if ((v = VehicleOf(a[0])) != null) { v.Lights = (int)a[1]; Log($"vehicle {v.Handle} lights {v.Lights}"); }
                    return null;
                case Hash.FREEZE_ENTITY_POSITION:
                    if ((v = VehicleOf(a[0])) != null) { v.Frozen = (bool)a[1]; Log($"vehicle {v.Handle} frozen {v.Frozen}"); }
                    return null;
                case Hash.SET_ENTITY_COLLISION:
                    if ((v = VehicleOf(a[0])) != null) { v.Collision = (bool)a[1]; Log($"vehicle {v.Handle} collision {v.Collision}"); }
                    return null;
                case Hash.RENDER_SCRIPT_CAMS:
                    // Only a false first argument acts here, ending the script camera; a true one
                    // changes nothing, as the camera renders once World.RenderingCamera is set.
                    if (!(bool)a[0] && RenderingCamera != null) World.RenderingCamera = null;
                    return null;
                case Hash.DESTROY_ALL_CAMS:
                    if (Cameras.Count > 0) Log($"{Cameras.Count} camera(s) destroyed");
                    Cameras.Clear();
                    return null;
                default:
                    // Any native outside this list throws here, where the game would run it.
                    throw new NotSupportedException("native " + hash);
            }
        }
    }
}
