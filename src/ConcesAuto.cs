/*
 * A vehicle dealership script: it shows a marker at a fixed map spot, opens a menu when the player
 * stands on it, and lets the player buy a car that is then spawned on the nearest road. The
 * catalogue is built once in the constructor from the VehicleHash enum, filtered, grouped by
 * vehicle class and sorted by display name. OnTick runs every frame; it grounds the spot, draws
 * the marker and then routes input and drawing through the state in _state. Buying checks money,
 * spawns the car, gives it a plate and keys, and only then deducts the price.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Control = GTA.Control;

public class ConcesAuto : Script
{
    /// <summary>
    /// The marker is drawn only within this distance of the grounded spot; the prompt and opening
    /// need the player within ActivateDist.
    /// </summary>
    private const float ShowMarkerDist = 40.0f;
    private const float ActivateDist = 3.2f;

    private Blip _blip;
    /// <summary>
    /// Recomputed every tick from _spotBase with Z replaced by the ground height; the blip is moved
    /// to it at the end of each tick.
    /// </summary>
    private Vector3 _spot;
    private readonly Vector3 _spotBase = new Vector3(-54.004f, -1119.514f, 26.0f);

    /// <summary>
    /// Closed goes to Category through the prompt, Category to Vehicles on accept, Vehicles back to
    /// Category on cancel; Closed is reached by cancel in Category, the Escape key or a successful
    /// purchase.
    /// </summary>
    private enum UiState { Closed, Category, Vehicles }
    private UiState _state = UiState.Closed;

    /// <summary>
    /// Index into _cats, reset to 0 each time the menu opens; _itemIndex indexes the selected
    /// category's Models and is reset on opening and on entering a category.
    /// </summary>
    private int _catIndex = 0;          
    private int _itemIndex = 0;         

    private readonly List<Category> _cats = new List<Category>();
    /// <summary>
    /// Seeded once, so plates drawn in quick succession still differ.
    /// </summary>
    private readonly Random _plateRnd = new Random(Environment.TickCount ^ Game.GameTime);

    /// <summary>
    /// AllowedClasses filters models while collecting; ClassOrder sets the order categories are
    /// added to _cats, so a class allowed here but absent from ClassOrder would be collected and
    /// then dropped.
    /// </summary>
    private static readonly HashSet<int> AllowedClasses = new HashSet<int> { 0, 1, 2, 3, 4, 5, 6, 7, 11, 12 };
    private static readonly int[] ClassOrder = { 0, 1, 2, 3, 4, 5, 6, 7, 11, 12 };
    /// <summary>
    /// Matched case-insensitively against the lower-cased enum name; further models are excluded by
    /// display name in BuildAllCategories.
    /// </summary>
    private static readonly HashSet<string> ArenaBlocklist = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "issi4","issi5","issi6",
        "dominator4","dominator5","dominator6",
        "deathbike","deathbike2","deathbike3",
        "bruiser","bruiser2","bruiser3",
        "brutus","brutus2","brutus3",
        "cerberus","cerberus2","cerberus3",
        "zr380","zr3802","zr3803",
        "scarab","scarab2","scarab3",
        "imperator","imperator2","imperator3",
        "impaler2","monster3","monster4","monster5",
        "slamvan4","slamvan5","slamvan6"
    };

    /// <summary>
    /// Interval 0 makes OnTick run every frame. The catalogue error is only reported, so the script
    /// still loads with whatever categories were added before the exception, and the price setup
    /// runs either way.
    /// </summary>
    public ConcesAuto()
    {
        Interval = 0;
        Tick += OnTick;
        KeyUp += OnKeyUp;

        _blip = World.CreateBlip(_spotBase);
        if (_blip != null)
        {
            _blip.Sprite = BlipSprite.Garage;
            _blip.Color = BlipColor.Blue;
            _blip.Name = "Concessionnaire";
            _blip.IsShortRange = true;
        }

        try { BuildAllCategories(); }
        catch (Exception e) { UI.Notify("[ConcesAuto] ~r~Erreur catalogue : ~w~" + e.Message); }
        ConcesAutoPrices.Init();
    }

    /// <summary>
    /// A Windows key event, separate from the game controls polled in OnTick; Escape closes the
    /// menu from either open state.
    /// </summary>
    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        if (_state != UiState.Closed && e.KeyCode == Keys.Escape) _state = UiState.Closed;
    }

    private void OnTick(object sender, EventArgs e)
    {
        var p = Game.Player.Character;
        if (p == null || !p.Exists()) return;

        // Ground height is probed every frame, so the spot follows the terrain once it has loaded.
        _spot = new Vector3(_spotBase.X, _spotBase.Y, GetGroundZ(_spotBase));

        float d = p.Position.DistanceTo(_spot);
        if (d < ShowMarkerDist)
        {
            var marker = new Vector3(_spot.X, _spot.Y, _spot.Z + 0.02f);
            World.DrawMarker(
                MarkerType.VerticalCylinder,
                marker,
                Vector3.Zero, Vector3.Zero,
                new Vector3(2.2f, 2.2f, 0.28f),
                Color.FromArgb(160, 0, 160, 255),
                false, true, 0, false, null, null, false
            );

            // Menu input is handled later in this same tick, right after opening.
            if (_state == UiState.Closed && d < ActivateDist)
            {
                ConcesAutoStyle.DrawHintTopRight("~s~E / L1  ~c~•  Ouvrir le concessionnaire");
                if (IsJustPressed(Control.Context) || IsJustPressed(Control.FrontendLb))
                {
                    _state = UiState.Category;
                    _catIndex = 0; _itemIndex = 0;
                }
            }
        }

        // Runs regardless of distance, so walking away does not close an open menu.
        if (_state != UiState.Closed)
        {
            // Disabled controls are read through IsDisabledControlJustPressed, so the menu's own
            // frontend keys still register while the game ignores them; disabling must repeat each
            // frame.
            BlockControlsThisFrame();
            switch (_state)
            {
                case UiState.Category: HandleCategoryInput(); DrawCategoryMenu(); break;
                case UiState.Vehicles: HandleVehicleInput(); DrawVehicleMenu(); break;
            }
        }

        if (_blip != null) _blip.Position = _spot;
    }

    /// <summary>
    /// True when the control was just pressed, whether or not it is disabled this frame.
    /// </summary>
    private bool IsJustPressed(Control c) =>
        Game.IsControlJustPressed(0, c) || Game.IsDisabledControlJustPressed(0, c);

    private void BlockControlsThisFrame()
    {
        var toDisable = new[]
        {
            Control.Phone, Control.PhoneUp, Control.PhoneDown, Control.PhoneLeft, Control.PhoneRight,
            Control.PhoneSelect, Control.PhoneCancel, Control.FrontendUp, Control.FrontendDown,
            Control.FrontendLeft, Control.FrontendRight, Control.FrontendAccept, Control.FrontendCancel,
            Control.FrontendLb, Control.FrontendRb, Control.CharacterWheel, Control.SelectWeapon,
            Control.WeaponWheelNext, Control.WeaponWheelPrev, Control.VehicleCinCam,
            Control.RadioWheelLeftRight, Control.RadioWheelUpDown, Control.CursorScrollUp, Control.CursorScrollDown
        };
        foreach (var c in toDisable)
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)c, true);
    }

    private void HandleCategoryInput()
    {
        if (IsJustPressed(Control.FrontendCancel)) { _state = UiState.Closed; return; }

        // Up from the first row wraps to the last: with 10 categories, Wrap(-1, 0, 9) gives 9.
        if (IsJustPressed(Control.FrontendUp))   _catIndex = Wrap(_catIndex - 1, 0, _cats.Count - 1);
        if (IsJustPressed(Control.FrontendDown)) _catIndex = Wrap(_catIndex + 1, 0, _cats.Count - 1);

        if (IsJustPressed(Control.FrontendAccept))
        {
            _itemIndex = 0;
            _state = UiState.Vehicles;
        }
    }

    private void DrawCategoryMenu()
    {
        const float W = 0.26f;
        const float H = 0.40f;
        const float X = 0.82f;
        const float Y = 0.30f;

        ConcesAutoStyle.DrawPanel(X, Y, W, H, "Concessionnaire", "Sélectionnez une catégorie • Entrée");

        // Rows start 0.13 below the panel's top edge, leaving room for the title and subtitle.
        float top = (Y - (H / 2)) + 0.13f;
        float step = 0.035f;
        int maxVisible = 9;

        int total = _cats.Count;
        int half = maxVisible / 2;
        // Keeps the selection near the middle of a 9-row window. With 10 categories and index 8:
        // start 4, end 10, only 6 rows, so start moves back to 1 and rows 1 to 9 show.
        int start = Math.Max(0, _catIndex - half);
        int end = Math.Min(total, start + maxVisible);
        if (end - start < maxVisible) start = Math.Max(0, end - maxVisible);

        for (int i = start, row = 0; i < end; i++, row++)
        {
            float yy = top + (row * step);
            bool sel = (i == _catIndex);
            string label = $"{_cats[i].Name} ~c~({_cats[i].Models.Count})";
            ConcesAutoStyle.DrawSelectableRowCentered(label, X, yy, W, step, sel);
            ConcesAutoStyle.DrawSeparator(X, yy + step, W);
        }
    }

    private void HandleVehicleInput()
    {
        if (IsJustPressed(Control.FrontendCancel)) { _state = UiState.Category; return; }

        var cat = _cats[_catIndex];
        var items = cat.Models;

        if (IsJustPressed(Control.FrontendUp))   _itemIndex = Wrap(_itemIndex - 1, 0, items.Count - 1);
        if (IsJustPressed(Control.FrontendDown)) _itemIndex = Wrap(_itemIndex + 1, 0, items.Count - 1);

        if (IsJustPressed(Control.FrontendAccept))
        {
            string code = items[_itemIndex];

            // The price depends on the model's class, found from its hash.
            int cls       = GetVehicleClass(GetModelHash(code));
            int price     = ConcesAutoPrices.GetPriceFor(code, cls);
            // N0 in the invariant culture gives comma thousands separators, which become spaces:
            // 125000 becomes "125,000" then "125 000".
            string priceF = price.ToString("N0", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");

            int money = Game.Player.Money;
            // Money is checked before spawning and deducted only once the vehicle exists, so a
            // failed spawn costs nothing.
            if (money < price)
            {
                PlayError();
                UI.Notify($"~r~Fonds insuffisants~w~ : il faut ~g~{priceF} $~w~.");
                return;
            }

            bool ok = TrySpawnAtEntrance(code, out Vehicle car);
            if (ok)
            {
                int after = money - price;
                if (after < 0) after = 0;
                Game.Player.Money = after;

                // The key is given only for a vehicle that was created.
                ConcesAutoKeys.GiveKeyFor(car);
                PlayPurchase();
                string dn = GetDisplayName(code) ?? code;
                UI.Notify($"~g~Achat réussi~w~ : {dn} pour ~g~{priceF} $");
                _state = UiState.Closed;
            }
            else
            {
                PlayError();
                UI.Notify("~r~Impossible de créer le véhicule.");
            }
        }
    }

    private void DrawVehicleMenu()
    {
        const float W = 0.32f;
        const float H = 0.52f;
        const float X = 0.82f;
        const float Y = 0.36f;

        var cat = _cats[_catIndex];
        ConcesAutoStyle.DrawPanel(X, Y, W, H, $"Catégorie — {cat.Name}", "↑/↓ naviguer • Entrée acheter • Retour");

        float top = (Y - (H / 2)) + 0.13f;
        float step = 0.035f;
        int maxVisible = 12;

        int total = cat.Models.Count;
        if (total == 0)
        {
            ConcesAutoStyle.DrawTextCenter("(aucun modèle)", X, top + 0.020f, 0.40f, Color.White, bold: false);
        }
        else
        {
            int half = maxVisible / 2;
            int start = Math.Max(0, _itemIndex - half);
            int end = Math.Min(total, start + maxVisible);
            if (end - start < maxVisible) start = Math.Max(0, end - maxVisible);

            for (int i = start, row = 0; i < end; i++, row++)
            {
                float yy = top + (row * step);
                bool sel = (i == _itemIndex);

                string code = cat.Models[i];
                string nm = GetDisplayName(code);
                // The label falls back to the model code when the name is empty or the literal
                // "NULL".
                string label = !string.IsNullOrEmpty(nm) && nm != "NULL" ? nm : code;

                ConcesAutoStyle.DrawSelectableRowCentered(label, X, yy, W, step, sel);
                ConcesAutoStyle.DrawSeparator(X, yy + step, W);
            }

            const float priceHighlightH = 0.075f;
            const float priceBoxH = 0.048f;
            const float gapH = 0.014f;

            // The price boxes are stacked under the panel: bottom edge 0.36 + 0.26 = 0.62,
            // highlight centre 0.62 + 0.014 + 0.0375 = 0.6715, box centre 0.6715 + 0.0375 + 0.024
            // = 0.733.
            float priceHighlightY = Y + (H / 2) + gapH + (priceHighlightH / 2);
            float priceBoxY = priceHighlightY + (priceHighlightH / 2) + (priceBoxH / 2);

            // DrawSolid takes Y before X, unlike the other style calls.
            ConcesAutoStyle.DrawSolid(priceHighlightY, X, W, priceHighlightH, Color.FromArgb(230, 140, 90, 255));
            ConcesAutoStyle.DrawSolid(priceBoxY,      X, W, priceBoxH,      Color.FromArgb(185, 0, 0, 0));

            string selCode = cat.Models[_itemIndex];
            string selName = GetDisplayName(selCode);
            string bestName = !string.IsNullOrEmpty(selName) && selName != "NULL" ? selName : selCode;
            int cls = GetVehicleClass(GetModelHash(selCode));
            int price = ConcesAutoPrices.GetPriceFor(selCode, cls);
            string priceF = price.ToString("N0", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");

            ConcesAutoStyle.DrawTextCenter($"Prix: ~g~{priceF} $", X, priceHighlightY - 0.001f, 0.60f, Color.White, bold: false);
            ConcesAutoStyle.DrawTextCenter($"Modèle: {bestName}",    X, priceBoxY - 0.003f,       0.44f, Color.White, bold: false);
        }
    }

    /// <summary>
    /// Returns false on any failure with car left null; any exception is also turned into false.
    /// </summary>
    private bool TrySpawnAtEntrance(string modelName, out Vehicle car)
    {
        car = null;
        try
        {
            var model = new Model(modelName);
            // If the name alone does not resolve to a vehicle model, it is retried as a
            // VehicleHash enum name.
            if (!(model.IsInCdImage && model.IsValid && model.IsVehicle))
            {
                if (Enum.TryParse(modelName, true, out VehicleHash vh))
                    model = new Model(vh);
            }
            if (!(model.IsInCdImage && model.IsValid && model.IsVehicle)) return false;

            // Waits up to 10000 ms for the model to load; a model still not loaded aborts the
            // purchase.
            model.Request(10000);
            if (!model.IsLoaded) return false;

            Vector3 spawn;
            float heading;
            // Without a road node the spawn uses the next street position with heading 0.
            if (!GetClosestRoadWithHeading(_spot, out spawn, out heading))
            {
                spawn = World.GetNextPositionOnStreet(_spot);
                heading = 0f;
            }
            spawn.Z = GetGroundZ(spawn);

            foreach (var av in World.GetNearbyVehicles(spawn, 6.0f))
            {
                // Nearby vehicles are only released to the game, not deleted. Persistent ones, such
                // as cars bought before, are kept. A failure on one vehicle does not stop the purchase.
                try { if (av != null && av.Exists() && !av.IsPersistent) av.MarkAsNoLongerNeeded(); } catch { }
            }

            car = World.CreateVehicle(model, spawn, heading);
            if (car == null) return false;

            car.PlaceOnGround();
            // Persistent so the game keeps the car, and so the clean-up loop of a later purchase
            // skips it.
            car.IsPersistent = true;
            car.EngineRunning = true;

            string plate;
            int tries = 0;
            // Up to 30 plates are tried; after the 30th the last one is used even if it matched a
            // nearby plate.
            do
            {
                plate = GeneratePlate();
                tries++;
            } while (IsPlateInUseNearby(plate, spawn, 200f) && tries < 30);

            ApplyPlate(car, plate);

            var p = Game.Player.Character;
            // The player is seated as driver only when not already in a vehicle.
            if (!p.IsInVehicle()) p.SetIntoVehicle(car, VehicleSeat.Driver);

            // Releases the loaded model; the created vehicle stays.
            model.MarkAsNoLongerNeeded();
            return true;
        }
        catch { return false; }
    }

    private bool GetClosestRoadWithHeading(Vector3 around, out Vector3 pos, out float heading)
    {
        OutputArgument posOut = new OutputArgument();
        OutputArgument headOut = new OutputArgument();

        bool ok = Function.Call<bool>(
            Hash.GET_CLOSEST_VEHICLE_NODE_WITH_HEADING,
            around.X, around.Y, around.Z,
            posOut, headOut,
            1, 3, 0
        );

        // On failure pos is the input point and heading 0, and the caller uses its own fallback.
        if (ok)
        {
            pos = posOut.GetResult<Vector3>();
            heading = headOut.GetResult<float>();
            return true;
        }

        pos = around; heading = 0f;
        return false;
    }

    private string GeneratePlate()
    {
        const string digits = "0123456789";
        const string letters = "ABCDEFGHJKLMNPRSTUVWXYZ";
        // One Random, seeded once from tick count XOR game time, so the retry loop in
        // TrySpawnAtEntrance gets a new plate on each try.
        string part1 = $"{digits[_plateRnd.Next(digits.Length)]}{digits[_plateRnd.Next(digits.Length)]}";
        // Two digits, three letters and three digits give an 8-character plate; the letter set
        // leaves out I, O and Q.
        string part2 = $"{letters[_plateRnd.Next(letters.Length)]}{letters[_plateRnd.Next(letters.Length)]}{letters[_plateRnd.Next(letters.Length)]}";
        string part3 = $"{digits[_plateRnd.Next(digits.Length)]}{digits[_plateRnd.Next(digits.Length)]}{digits[_plateRnd.Next(digits.Length)]}";
        return part1 + part2 + part3;
    }

    /// <summary>
    /// Plates are trimmed and compared case-insensitively; vehicles that throw while being read are
    /// skipped.
    /// </summary>
    private bool IsPlateInUseNearby(string plate, Vector3 around, float radius = 100f)
    {
        var vehs = World.GetNearbyVehicles(around, radius);
        foreach (var v in vehs)
        {
            try
            {
                if (v == null || !v.Exists()) continue;
                string pl = (v.NumberPlate ?? "").Trim();
                if (string.Equals(pl, plate, StringComparison.OrdinalIgnoreCase)) return true;
            }
            catch { }
        }
        return false;
    }

    private void ApplyPlate(Vehicle v, string plate)
    {
        try
        {
            // The plate is set through the property and the native call; any exception is ignored,
            // leaving whatever plate took effect.
            v.NumberPlate = plate;
            Function.Call(Hash.SET_VEHICLE_NUMBER_PLATE_TEXT, v.Handle, plate);
        }
        catch { }
    }

    /// <summary>
    /// Collects models into buckets keyed by class, then adds one category per class in ClassOrder,
    /// sorted by display name. Models that fail any check, or throw, are skipped one by one.
    /// </summary>
    private void BuildAllCategories()
    {
        var buckets = new Dictionary<int, List<string>>();

        foreach (VehicleHash vh in Enum.GetValues(typeof(VehicleHash)))
        {
            try
            {
                var model = new Model(vh);
                if (!(model.IsVehicle && model.IsValid) || !model.IsInCdImage)
                    continue;

                string name = vh.ToString().ToLowerInvariant();
                if (ArenaBlocklist.Contains(name)) continue;

                // Models whose display name contains any of these three words are left out,
                // whatever their enum name.
                string dn = GetDisplayName(name) ?? "";
                if (dn.IndexOf("Apocalypse", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    dn.IndexOf("Future Shock", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    dn.IndexOf("Nightmare", StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;

                // The class comes from the enum value, which is the model hash.
                int cls = GetVehicleClass((int)vh);
                if (!AllowedClasses.Contains(cls)) continue;

                if (!buckets.TryGetValue(cls, out var list))
                {
                    list = new List<string>();
                    buckets[cls] = list;
                }
                list.Add(name);
            }
            catch { }
        }

        foreach (var cls in ClassOrder)
        {
            if (!buckets.TryGetValue(cls, out var list) || list.Count == 0)
                continue;

            // Sorted by display name, or by code when the name is empty or "NULL", ignoring case
            // in the current culture.
            list = list.OrderBy(code => {
                string n = GetDisplayName(code);
                return string.IsNullOrEmpty(n) || n.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? code : n;
            }, StringComparer.CurrentCultureIgnoreCase).ToList();

            _cats.Add(new Category(GetClassNameFr(cls), list));
        }
    }

    /// <summary>
    /// Returns -1 when the native call fails, a value outside AllowedClasses.
    /// </summary>
    private int GetVehicleClass(int modelHash)
    {
        try { return Function.Call<int>(Hash.GET_VEHICLE_CLASS_FROM_NAME, modelHash); }
        catch { return -1; }
    }

    private string GetClassNameFr(int classId)
    {
        switch (classId)
        {
            case 0:  return "Compacts";
            case 1:  return "Berlines";
            case 2:  return "SUVs";
            case 3:  return "Coupés";
            case 4:  return "Muscle";
            case 5:  return "Sports classiques";
            case 6:  return "Sports";
            case 7:  return "Super";
            case 11: return "Utilitaires";
            case 12: return "Vans";
            default: return $"Classe {classId}";
        }
    }

    /// <summary>
    /// Probes from 20 units above the point so ground just above it is found; if none is found the
    /// input Z is kept.
    /// </summary>
    private float GetGroundZ(Vector3 pos)
    {
        OutputArgument zOut = new OutputArgument();
        bool found = Function.Call<bool>(
            Hash.GET_GROUND_Z_FOR_3D_COORD,
            pos.X, pos.Y, pos.Z + 20f,
            zOut, false
        );
        return found ? zOut.GetResult<float>() : pos.Z;
    }

    /// <summary>
    /// Resolves by model name first, then by enum name; when neither works, or on an exception, the
    /// model name itself is returned.
    /// </summary>
    private string GetDisplayName(string modelName)
    {
        try
        {
            var model = new Model(modelName);
            if (model.IsInCdImage && model.IsValid && model.IsVehicle)
                return GetDisplayName(model.Hash);
            if (Enum.TryParse(modelName, true, out VehicleHash vh))
                return GetDisplayName((int)vh);
        }
        catch { }
        return modelName;
    }

    /// <summary>
    /// Returns the label text for the model's display key, the key itself when the text is empty or
    /// "NULL", and null on an empty key or an exception.
    /// </summary>
    private string GetDisplayName(int modelHash)
    {
        try
        {
            string key = Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL, modelHash);
            if (string.IsNullOrEmpty(key)) return null;
            string txt = Function.Call<string>(Hash._GET_LABEL_TEXT, key);
            if (!string.IsNullOrEmpty(txt) && !txt.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                return txt;
            return key;
        }
        catch { return null; }
    }

    /// <summary>
    /// Enum names give their enum value; other names are hashed with Game.GenerateHash, and a null
    /// name is hashed as "null".
    /// </summary>
    private int GetModelHash(string modelName)
    {
        try
        {
            if (Enum.TryParse(modelName, true, out VehicleHash vh))
                return (int)vh;

            return Game.GenerateHash(modelName);
        }
        catch { return Game.GenerateHash(modelName ?? "null"); }
    }

    private void PlayError()
    {
        try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ERROR", "HUD_FRONTEND_DEFAULT_SOUNDSET", true); } catch { }
    }

    private void PlayPurchase()
    {
        try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "PURCHASE", "HUD_FRONTEND_DEFAULT_SOUNDSET", true); } catch { }
    }

    /// <summary>
    /// Wraps past either end: Wrap(10, 0, 9) gives 0 and Wrap(-1, 0, 9) gives 9.
    /// </summary>
    private int Wrap(int v, int min, int max)
    { if (v < min) return max; if (v > max) return min; return v; }

    private class Category
    {
        public string Name { get; private set; }
        public List<string> Models { get; private set; }
        public Category(string name, IEnumerable<string> models)
        {
            Name = name;
            // Blank model names are dropped, and a null sequence gives an empty list, so Models is
            // not null.
            Models = (models != null ? models.Where(s => !string.IsNullOrWhiteSpace(s)).ToList() : null) ?? new List<string>();
        }
    }
}
