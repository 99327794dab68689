// Stand-in for the game and ScriptHookVDotNet v2: the members the scripts call, over the small
// world in Sim.cs. Nothing here is drawn or played; it is recorded for the host to print.
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GTA.Math;
using GTA.Native;
using StandIn;

namespace GTA
{
    public abstract class Script
    {
        /// <summary>
        /// Interval is never read here: the host ticks each script once per typed line, where
        /// ScriptHookVDotNet waits Interval milliseconds between ticks.
        /// </summary>
        public int Interval { get; set; }
        public event EventHandler Tick;
        public event EventHandler Aborted;
        public event KeyEventHandler KeyUp;

        /// <summary>Pauses the running script, as the game's frame goes on without it.</summary>
        public static void Wait(int ms) => Thread.Sleep(ms);

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
        internal void RaiseKeyUp(Keys key) => KeyUp?.Invoke(this, new KeyEventArgs(key));
        internal void RaiseAborted() => Aborted?.Invoke(this, EventArgs.Empty);
    }

    public static class UI
    {
        public static void Notify(string message) => Sim.Notifications.Add(message);
    }

    public static class Game
    {
        public static Player Player => Sim.Player;
        public static int GameTime => Sim.GameTime;
        public static float LastFrameTime => Sim.FrameSeconds;

        /// <summary>Jenkins one-at-a-time hash of the lower-cased name, as the game's model hashes.</summary>
        public static int GenerateHash(string input)
        {
            uint h = 0;
            foreach (char c in input.ToLowerInvariant())
            {
                h += c; h += h << 10; h ^= h >> 6;
            }
            h += h << 3; h ^= h >> 11; h += h << 15;
            return (int)h;
        }

        /// <summary>
        /// Both checks ignore the index argument, which picks the control group in the game.
        /// </summary>
        public static bool IsControlJustPressed(int index, Control control) =>
            Sim.Pressed.Contains(control) && !Sim.Disabled.Contains((int)control);

        public static bool IsDisabledControlJustPressed(int index, Control control) =>
            Sim.Pressed.Contains(control) && Sim.Disabled.Contains((int)control);
    }

    public sealed class Player
    {
        public Ped Character { get; } = new Ped();
        public int Money { get; set; }
    }

    public sealed class Ped
    {
        public Vector3 Position { get; set; }
        public float Heading { get; set; }
        public Vehicle CurrentVehicle { get; internal set; }

        /// <summary>Heading 0 faces north (+Y) and grows counter-clockwise.</summary>
        public Vector3 ForwardVector
        {
            get
            {
                double r = Heading * System.Math.PI / 180.0;
                return new Vector3((float)-System.Math.Sin(r), (float)System.Math.Cos(r), 0f);
            }
        }

        /// <summary>
        /// Always true here, unlike the game, where a ped can stop existing.
        /// </summary>
        public bool Exists() => true;
        public bool IsInVehicle() => CurrentVehicle != null && CurrentVehicle.Exists();

        /// <summary>
        /// The seat is ignored and the ped is moved to the vehicle's position at once.
        /// </summary>
        public void SetIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            CurrentVehicle = vehicle;
            Position = vehicle.Position;
        }
    }

    public sealed class Vehicle
    {
        public int Handle { get; internal set; }
        public Model Model { get; internal set; }
        public Vector3 Position { get; set; }
        public float Heading { get; set; }
        public string NumberPlate { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsInvincible { get; set; }
        public bool CanBeVisiblyDamaged { get; set; } = true;
        public float DirtLevel { get; set; }
        public bool EngineRunning { get; set; }
        // Set by the natives: SET_VEHICLE_DOORS_LOCKED, SET_VEHICLE_LIGHTS, FREEZE_ENTITY_POSITION, SET_ENTITY_COLLISION.
        public int DoorLock { get; internal set; }
        public int Lights { get; internal set; }
        public bool Frozen { get; internal set; }
        public bool Collision { get; internal set; } = true;

        public string DisplayName => Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL, Model.Hash);

        public bool Exists() => Sim.Vehicles.Contains(this);
        public void PlaceOnGround() => Position = new Vector3(Position.X, Position.Y, Sim.GroundZ);
        public void MarkAsNoLongerNeeded()
        {
            IsPersistent = false;
            Sim.Log($"vehicle {Handle} no longer needed");
        }

        public void Delete()
        {
            if (Sim.Vehicles.Remove(this)) Sim.Log($"vehicle {Handle} deleted");
        }
    }

    public sealed class Model
    {
        public Model(int hash) { Hash = hash; }
        public Model(string name) : this(Game.GenerateHash(name)) { }
        public Model(VehicleHash hash) : this((int)hash) { }

        public int Hash { get; }
        // Every model of the stand-in's table is a vehicle in the game files.
        public bool IsInCdImage => Sim.FindModel(Hash) != null;
        public bool IsValid => IsInCdImage;
        public bool IsVehicle => IsInCdImage;
        public bool IsLoaded => Sim.Loaded.Contains(Hash);

        public void Request(int timeout)
        {
            if (IsInCdImage) Sim.Loaded.Add(Hash);
        }

        public void MarkAsNoLongerNeeded() => Sim.Loaded.Remove(Hash);
    }

    public sealed class Blip
    {
        public BlipSprite Sprite { get; set; }
        public BlipColor Color { get; set; }
        public string Name { get; set; }
        public bool IsShortRange { get; set; }
        public Vector3 Position { get; set; }
    }

    public sealed class Camera
    {
        public Vector3 Position { get; set; }
        public string Target { get; private set; }

        public void PointAt(Vehicle vehicle) => Target = "vehicle " + vehicle.Handle;
        public void PointAt(Vector3 position) => Target = position.ToString();
    }

    public static class World
    {
        public static Blip CreateBlip(Vector3 position)
        {
            var blip = new Blip { Position = position };
            Sim.Blips.Add(blip);
            return blip;
        }

        public static void DrawMarker(MarkerType type, Vector3 pos, Vector3 dir, Vector3 rot, Vector3 scale, Color color,
            bool bobUpAndDown = false, bool faceCamera = false, int unk = 2, bool rotate = false,
            string textureDict = null, string textureName = null, bool drawOnEntity = false)
        {
            Sim.Markers.Add($"{type} at {pos} scale {scale} colour {color.A},{color.R},{color.G},{color.B}");
        }

        public static Vehicle[] GetNearbyVehicles(Vector3 position, float radius) =>
            Sim.Vehicles.Where(v => v.Position.DistanceTo(position) <= radius).ToArray();

        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading)
        {
            var info = Sim.FindModel(model.Hash);
            if (info == null) return null;
            var v = new Vehicle { Handle = Sim.NextHandle++, Model = model, Position = position, Heading = heading };
            // The plate is the handle padded to eight digits, e.g. handle 3 gives 00000003, not a
            // plate chosen by the game.
            v.NumberPlate = v.Handle.ToString("D8");
            Sim.Vehicles.Add(v);
            Sim.Log($"vehicle {v.Handle} created: {info.Name} at {position} heading {heading:0}");
            return v;
        }

        public static Vector3 GetNextPositionOnStreet(Vector3 position) => Sim.RoadNode(position, out _);

        /// <summary>
        /// Rotation and field of view are dropped; only the position is kept.
        /// </summary>
        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fov)
        {
            var cam = new Camera { Position = position };
            Sim.Cameras.Add(cam);
            Sim.Log($"camera created at {position}");
            return cam;
        }

        public static Camera RenderingCamera
        {
            get => Sim.RenderingCamera;
            set
            {
                Sim.RenderingCamera = value;
                Sim.Log(value == null ? "rendering: game camera" : "rendering: script camera");
            }
        }
    }
}
