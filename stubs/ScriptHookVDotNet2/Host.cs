// Stand-in for ScriptHookVDotNet's host: loads the scripts, then runs one frame per typed line and
// prints what the scripts did in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GTA;
using Control = GTA.Control;

namespace StandIn
{
    public static class Host
    {
        public static readonly List<Script> Scripts = new List<Script>();
        private static Assembly _assembly;

        /// <summary>
        /// Only these keys press a game control here; any other Keys name reaches the scripts only
        /// as KeyUp.
        /// </summary>
        private static readonly Dictionary<Keys, Control> KeyControls = new Dictionary<Keys, Control>
        {
            { Keys.E, Control.Context }, { Keys.Q, Control.FrontendLb }, { Keys.Return, Control.FrontendAccept },
            { Keys.Back, Control.FrontendCancel }, { Keys.Escape, Control.FrontendCancel },
            { Keys.Up, Control.FrontendUp }, { Keys.Down, Control.FrontendDown },
            { Keys.Left, Control.FrontendLeft }, { Keys.Right, Control.FrontendRight },
        };

        public static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConcesAuto.dll");
            Console.Write(Start(Assembly.LoadFrom(path)));
            string line;
            while ((line = Console.ReadLine()) != null) Console.Write(Frame(line));
            Console.Write(Abort());
        }

        /// <summary>A new world, then every Script subclass of the assembly created as the host does.</summary>
        public static string Start(Assembly scripts)
        {
            Sim.Reset();
            _assembly = scripts;
            return Load();
        }

        private static string Load()
        {
            int blips = Sim.Blips.Count;
            Scripts.Clear();
            foreach (var type in _assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
                Scripts.Add((Script)Activator.CreateInstance(type));
            var sb = new StringBuilder();
            foreach (var b in Sim.Blips.Skip(blips))
                sb.AppendLine($"blip: {b.Name} at {b.Position} sprite {b.Sprite} colour {b.Color} short range {b.IsShortRange}");
            return sb.Append(Drain()).ToString();
        }

        /// <summary>Aborted on each script, as when the scripts unload.</summary>
        public static string Abort()
        {
            foreach (var s in Scripts) s.RaiseAborted();
            return Drain();
        }

        /// <summary>
        /// One frame: a Keys name (released for KeyUp, its controls pressed), an empty line,
        /// "goto X Y", "money N" or "Insert" (the scripts reloaded, the world kept); then every
        /// script ticks.
        /// </summary>
        public static string Frame(string line)
        {
            Sim.NextFrame();
            // GameTime / FrameMs counts frames: Start leaves GameTime at 0, so the first line
            // prints frame 1.
            var sb = new StringBuilder($"-- frame {Sim.GameTime / Sim.FrameMs}: {line}\n");
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string cmd = words.Length > 0 ? words[0] : "";
            var ped = Sim.Player.Character;
            if (cmd == "goto" && words.Length == 3)
            {
                ped.CurrentVehicle = null;
                ped.Position = new GTA.Math.Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), Sim.GroundZ);
            }
            else if (cmd == "money" && words.Length == 2) Sim.Player.Money = int.Parse(words[1]);
            else if (cmd == "Insert")
            {
                // Insert aborts and recreates the scripts but keeps Sim's world, so earlier blips
                // stay and Load prints only those added after.
                sb.Append(Abort());
                sb.Append(Load());
            }
            else if (Enum.TryParse(cmd, out Keys key) && cmd.Any(char.IsLetter))
            {
                if (KeyControls.TryGetValue(key, out Control control)) Sim.Pressed.Add(control);
                foreach (var s in Scripts) s.RaiseKeyUp(key);
            }
            else if (cmd != "") sb.AppendLine("unknown line: " + line);

            foreach (var s in Scripts) s.RaiseTick();
            sb.Append(Drain());
            foreach (var m in Sim.Markers) sb.AppendLine("marker: " + m);
            foreach (var t in Sim.Texts) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "text ({0:0.000}, {1:0.000}): {2}", t.X, t.Y, t.Text));

            var car = ped.IsInVehicle() ? ped.CurrentVehicle : null;
            sb.Append($"status: at {ped.Position} money {Sim.Player.Money}");
            if (car != null) sb.Append($" in {Sim.FindModel(car.Model.Hash).Name} plate {car.NumberPlate} doors {car.DoorLock}");
            if (Sim.RenderingCamera != null) sb.Append($" camera at {Sim.RenderingCamera.Position} on {Sim.RenderingCamera.Target}");
            return sb.AppendLine().ToString();
        }

        /// <summary>What the scripts did since the last call: notifications, sounds, world changes.</summary>
        private static string Drain()
        {
            var sb = new StringBuilder();
            foreach (var n in Sim.Notifications) sb.AppendLine("notify: " + n);
            foreach (var s in Sim.Sounds) sb.AppendLine("sound: " + s);
            foreach (var e in Sim.Events) sb.AppendLine("world: " + e);
            Sim.Notifications.Clear(); Sim.Sounds.Clear(); Sim.Events.Clear();
            return sb.ToString();
        }
    }
}
