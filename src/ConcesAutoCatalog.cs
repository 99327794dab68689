/*
 * Lists vehicles for sale at a fixed dealership parking spot and shows a rotating 3D preview of
 * the selected one. The constructor fills `_cats` once from the `VehicleHash` enum, filtered by
 * vehicle class, a blocklist and display-name keywords. `OnKeyUp` opens and closes the menu and
 * moves `_catIndex`/`_itemIndex`. `OnTick` draws the spot marker and, while `_open`, blocks
 * controls, draws both panels, spawns the preview vehicle and camera if needed and moves the
 * camera. `_previewModel`, `_previewVeh` and `_previewCam` are shared by those steps, and
 * `DestroyPreview` clears all three on every close path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using GTA;
using GTA.Native;
using GTA.Math;

public class ConcesAutoCatalog : Script
{
    /// <summary>
    /// Named list of spawn codes for one vehicle class; the constructor accepts a null sequence as
    /// an empty list and drops null or whitespace codes.
    /// </summary>
    private sealed class Category
    {
        public string Name { get; private set; }
        public List<string> Models { get; private set; }
        public Category(string name, IEnumerable<string> models)
        {
            Name = name;
            Models = models == null ? new List<string>() : models.Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
        }
    }

    /// <summary>
    /// Recomputed from `_spotBase` on every tick and every key release, using the ground height
    /// found under it.
    /// </summary>
    private Vector3 _spot;
    /// <summary>
    /// The marker shows within 40 m, the menu opens within 12 m, and `OnTick` closes it beyond 15
    /// m, so small movements after opening do not close it.
    /// </summary>
    private const float ShowMarkerDist = 40f;
    private const float OpenDist       = 12f;

    // ===== PREVIEW 3D (caméra + véhicule) =====
    private Vehicle _previewVeh;
    private Camera  _previewCam;
    /// <summary>
    /// Orbit radius and height above the orbit centre, in metres. `OrbitSpd` is in radians per
    /// second, so one full turn takes about 2π/0.35 ≈ 18 s.
    /// </summary>
    private const float CamDist   = 6.00f;
    private const float CamHeight = 1.80f;
    private const float OrbitSpd  = 0.35f;

    // ===== UI/Contrôle =====
    private const Keys ToggleKey = Keys.F6;

    /// <summary>
    /// Z is only a starting height, because `GetGroundZ` probes downward from 20 m above it.
    /// </summary>
    private readonly Vector3 _spotBase = new Vector3(-54.004f, -1119.514f, 26f);

    private bool _open = false;
    /// <summary>
    /// `_catIndex` indexes `_cats`, and `_itemIndex` indexes the `Models` list of that category.
    /// </summary>
    private int _catIndex = 0, _itemIndex = 0;
    private readonly List<Category> _cats = new List<Category>();
    /// <summary>
    /// Class ids as returned by `GET_VEHICLE_CLASS_FROM_NAME`. `ClassOrder` below sets the menu
    /// order, and a class bucketed here but missing there would never be shown.
    /// </summary>
    private static readonly HashSet<int> AllowedClasses = new HashSet<int>
    { 0,1,2,3,4,5,6,7,11,12 };
    private static readonly int[] ClassOrder = new[] { 0,1,2,3,4,5,6,7,11,12 };
    /// <summary>
    /// Matched case-insensitively against the lowercased enum name built in `BuildAllCategories`.
    /// </summary>
    private static readonly HashSet<string> ArenaBlocklist = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {  "issi4","issi5","issi6","dominator4","dominator5","dominator6","deathbike","deathbike2","deathbike3",
        "bruiser","bruiser2","bruiser3","brutus","brutus2","brutus3","cerberus","cerberus2","cerberus3",
        "zr380","zr3802","zr3803","scarab","scarab2","scarab3","imperator","imperator2","imperator3",
        "impaler2","monster3","monster4","monster5","slamvan4","slamvan5","slamvan6"}; 

    /// <summary>
    /// Spawn code of the vehicle now previewed. Null makes `EnsurePreview` spawn again on the next
    /// tick.
    /// </summary>
    private string _previewModel = null;
    /// <summary>
    /// Camera orbit angle in radians, reset to 0 for each new preview.
    /// </summary>
    private float _orbit = 0f;

    public ConcesAutoCatalog()
    {
        // An interval of 0 runs `OnTick` every frame, which the marker, the per-frame control
        // blocking and the camera need.
        Interval = 0;

        KeyUp += OnKeyUp;
        Tick  += OnTick;
        // Removes the preview vehicle and camera when the script is aborted, so neither stays in
        // the world.
        Aborted += (s,e) => DestroyPreview();

        try
        {
            BuildAllCategories();
            ConcesAutoPrices.Init();
        }
        catch (Exception ex)
        {
            // If categories or prices fail to build, the script still runs; `_cats` keeps only
            // what was added before the exception.
            UI.Notify("[Catalogue] ~r~Init error: ~w~" + ex.Message);
        }
    }

    // ----------------- Input -----------------
    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        // Same spot computation as in `OnTick`, so a key press works on the current ground height
        // even before the first tick.
        _spot = new Vector3(_spotBase.X, _spotBase.Y, GetGroundZ(_spotBase));

        var player = Game.Player.Character;
        if (player == null || !player.Exists()) return;
        float distToSpot = player.Position.DistanceTo(_spot);

        if (e.KeyCode == ToggleKey)
        {
            if (_open) { _open = false; DestroyPreview(); }
            else
            {
                // Opening is refused beyond `OpenDist`, but closing with F6 works at any distance.
                if (distToSpot > OpenDist)
                {
                    UI.Notify("~c~Le ~w~catalogue~c~ s’ouvre uniquement sur le ~b~parking du concessionnaire~c~.");
                    return;
                }
                _open = true;
                // Clearing the model makes the next tick spawn a fresh preview.
                _previewModel = null;
            }
            return;
        }

        // The navigation keys below only act while the menu is open.
        if (!_open) return;

        if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Back)
        {
            _open = false;
            DestroyPreview();
            return;
        }

        // Switching category wraps around the ends (with 10 categories, Left from 0 gives 9) and
        // restarts at the first item. Clearing `_previewModel` forces a new spawn.
        if (e.KeyCode == Keys.Left)  { _catIndex = Wrap(_catIndex - 1, 0, _cats.Count - 1); _itemIndex = 0; _previewModel = null; return; }
        if (e.KeyCode == Keys.Right) { _catIndex = Wrap(_catIndex + 1, 0, _cats.Count - 1); _itemIndex = 0; _previewModel = null; return; }

        if (e.KeyCode == Keys.Up)
        {
            if (_cats.Count == 0) return;
            var list = _cats[_catIndex].Models;
            if (list.Count == 0) return;
            // Wraps inside the current list; with 5 models, Up from 0 selects 4. `EnsurePreview`
            // sees the new code differ from `_previewModel` and respawns.
            _itemIndex = Wrap(_itemIndex - 1, 0, list.Count - 1);
            return;
        }
        if (e.KeyCode == Keys.Down)
        {
            if (_cats.Count == 0) return;
            var list = _cats[_catIndex].Models;
            if (list.Count == 0) return;
            _itemIndex = Wrap(_itemIndex + 1, 0, list.Count - 1);
            return;
        }
    }


    // ----------------- Main loop -----------------
    private void OnTick(object sender, EventArgs e)
    {
        var player = Game.Player.Character;
        if (player == null || !player.Exists()) return;

        // Ground height is looked up every frame, so the marker follows the terrain height at the
        // spot.
        _spot = new Vector3(_spotBase.X, _spotBase.Y, GetGroundZ(_spotBase));

        float d = player.Position.DistanceTo(_spot);
        if (d < ShowMarkerDist)
        {
            // Raised 2 cm so the cylinder is not hidden by the ground; it is 2.2 m wide, 0.28 m
            // tall and semi-transparent blue.
            var mpos = new Vector3(_spot.X, _spot.Y, _spot.Z + 0.02f);
            World.DrawMarker(
                MarkerType.VerticalCylinder,
                mpos,
                Vector3.Zero, Vector3.Zero,
                new Vector3(2.2f, 2.2f, 0.28f),
                Color.FromArgb(140, 0, 160, 255)
            );

            // Petit panneau annonce à droite, uniquement si pas déjà ouvert et si proche
            if (!_open && d <= OpenDist)
            {
                ConcesAutoStyle.DrawHintTopRight("~s~F6  ~c~•  Ouvrir le catalogue");
            }
        }


        if (!_open) return;

        // Éviter que le joueur agisse sous le menu
        BlockControlsThisFrame();

        // UI + Preview
        DrawUi();
        // Runs after drawing, so the UI appears even on the frame where a vehicle is still being
        // requested.
        EnsurePreview();
        UpdatePreviewCamera();

        // Auto-close beyond 15 m, with the same cleanup as a manual close.
        if (d > 15f) { _open = false; DestroyPreview(); UI.Notify("~c~Vous avez quitté le parking du concessionnaire."); }
    }

    // ----------------- UI -----------------
    private void DrawUi()
    {
        // Panneau GAUCHE : Catégories + Liste (style Concept Auto)
        float lx = 0.18f, lyCenter = 0.32f, lwidth = 0.28f, lheight = 0.46f;

        // The left panel frame is drawn even when no category exists, and the method stops right
        // after it.
        ConcesAutoStyle.DrawPanel(
            lx, lyCenter, lwidth, lheight,
            "Catalogue — Catégories",
            "←/→ changer • ↑/↓ parcourir • F6 fermer"
        );

        if (_cats.Count == 0) return;

        // Sous-titre catégorie
        string catTitle = _cats[_catIndex].Name + string.Format(" ~c~({0})", _cats[_catIndex].Models.Count);
        // The title shows the category name and its model count, e.g. "Sports (42)".
        ConcesAutoStyle.DrawTextCenter(catTitle, lx, lyCenter - lheight/2f + 0.07f, 0.55f, Color.White);

        // Liste centrée
        float yStart = lyCenter - lheight/2f + 0.12f;
        float rowH  = 0.035f;
        int   rowsPerPage = 10;

        var items = _cats[_catIndex].Models;
        int count = items.Count;
        if (count == 0)
        {
            ConcesAutoStyle.DrawTextCenter("(aucun modèle)", lx, yStart + 0.02f, 0.42f, Color.White);
            return;
        }
        else
        {
            // Shows a 10-row window centred on the selection when possible. With 25 models: index
            // 12 shows 7–16; index 23 first gives 18–24, then shifts back to 15–24 to keep 10
            // rows; index 2 shows 0–9. With 4 models, all 4 are shown.
            int half = rowsPerPage / 2;
            int firstVisible = Math.Max(0, _itemIndex - half);
            int lastVisible  = Math.Min(count, firstVisible + rowsPerPage);
            if (lastVisible - firstVisible < rowsPerPage) firstVisible = Math.Max(0, lastVisible - rowsPerPage);

            for (int i = firstVisible, row = 0; i < lastVisible; i++, row++)
            {
                float y = yStart + row * rowH;
                bool selected = (i == _itemIndex);
                string code  = items[i];
                string name = GetDisplayName(code);
                // Falls back to the spawn code when the game gives no label or the text "NULL".
                string display = string.IsNullOrEmpty(name) || name == "NULL" ? code : name;

                ConcesAutoStyle.DrawSelectableRowCentered(display, lx, y, lwidth, rowH, selected);
                ConcesAutoStyle.DrawSeparator(lx, y + rowH, lwidth); // trait de séparation
            }
        }

        // ---------------- Panneau DROITE : Fiche véhicule ----------------
        float rx = 0.78f, ryCenter = 0.32f, rwidth = 0.36f, rheight = 0.50f;
        ConcesAutoStyle.DrawPanel(rx, ryCenter, rwidth, rheight, "Fiche véhicule", "Aperçu 3D actif");

        // Modèle courant
        string cur = items[_itemIndex];
        string curName = GetDisplayName(cur);
        if (string.IsNullOrEmpty(curName) || curName == "NULL") curName = cur;

        // Prix + Stats
        int    vclass  = GetVehicleClass(GetModelHash(cur));
        int    price   = ConcesAutoPrices.GetPriceFor(cur, vclass);
        // Groups thousands with spaces, French style: 1250000 becomes "1,250,000", then "1 250
        // 000".
        string priceFR = price.ToString("N0", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");

        // Raw per-model values from the game, each 0 if its native call throws.
        float maxSpeedMs = GetModelEstimatedMaxSpeed(cur); // m/s
        float accel      = GetModelAcceleration(cur);
        float brake      = GetModelMaxBraking(cur);
        float trac       = GetModelMaxTraction(cur);

        // Bande PRIX (au-dessus du nom)
        const float priceH = 0.090f;
        const float nameH  = 0.055f;
        const float padOut = 0.014f;

        // Screen Y grows downward, so both bands sit below the right panel. Price centre = 0.32 +
        // 0.25 + 0.014 + 0.045 = 0.629, and name centre = 0.629 + 0.045 + 0.0275 = 0.7015.
        float priceY = ryCenter + rheight/2f + padOut + priceH/2f;
        float nameY  = priceY + priceH/2f + nameH/2f;

        ConcesAutoStyle.DrawSolid(priceY, rx, rwidth, priceH, Color.FromArgb(230, 140, 90, 255));
        ConcesAutoStyle.DrawSolid(nameY,  rx, rwidth, nameH,  Color.FromArgb(185,  0,  0,  0 ));

        ConcesAutoStyle.DrawTextCenter("Prix: ~g~" + priceFR + " $", rx, priceY - 0.002f, 0.62f, Color.White);
        ConcesAutoStyle.DrawTextCenter(curName,                     rx, nameY  - 0.003f, 0.46f, Color.White);

        // Stats
        float sTop   = ryCenter - rheight/2f + 0.14f;
        float sRow   = 0.035f;

        // Converts m/s to km/h and truncates, e.g. 50.9 m/s × 3.6 = 183.24, shown as "183".
        string vmaxKmh = ((int)(maxSpeedMs * 3.6f))
             .ToString("N0", System.Globalization.CultureInfo.InvariantCulture)
             .Replace(",", " ");
        ConcesAutoStyle.DrawTextCenter("Vitesse max: " + vmaxKmh + " km/h", rx, sTop + 0*sRow, 0.42f, Color.White);
        ConcesAutoStyle.DrawTextCenter($"Accélération: {accel:0.00}",     rx, sTop + 1*sRow, 0.42f, Color.White);
        ConcesAutoStyle.DrawTextCenter($"Freinage: {brake:0.00}",         rx, sTop + 2*sRow, 0.42f, Color.White);
        ConcesAutoStyle.DrawTextCenter($"Traction: {trac:0.00}",          rx, sTop + 3*sRow, 0.42f, Color.White);
        // Row 4 is skipped, leaving a blank line before the category.
        ConcesAutoStyle.DrawTextCenter("Catégorie: " + GetClassNameFr(vclass), rx, sTop + 5*sRow, 0.40f, Color.White);
    }

    // ----------------- Preview 3D: caméra + véhicule -----------------
    private void EnsurePreview()
    {
        var list = _cats[_catIndex].Models;
        // Skips spawning when the index is outside the current list, e.g. for an empty category.
        if (_itemIndex < 0 || _itemIndex >= list.Count) return;
        string model = list[_itemIndex];

        // Keeps the existing vehicle while it still exists and shows the same model, compared
        // case-insensitively. A vehicle removed by the game is therefore respawned.
        if (_previewVeh != null && _previewVeh.Exists() && string.Equals(_previewModel, model, StringComparison.OrdinalIgnoreCase))
            return;

        CreatePreview(model);
    }

    private void CreatePreview(string modelName)
    {
        // Clearing first keeps at most one preview vehicle and camera alive.
        DestroyPreview();
        try
        {
            var player = Game.Player.Character;
            // Spawns 6.5 m in front of the player at ground height.
            Vector3 spawnPos = player.Position + player.ForwardVector * 6.5f;
            spawnPos.Z = GetGroundZ(spawnPos);

            // Face au joueur
            float spawnHeading = player.Heading + 180f;

            // RÉSOUDRE le modèle par hash si besoin (AP/Apocalypse ou noms perso)
            Model m = new Model(modelName);
            // If the code is not a loadable vehicle model, it retries by parsing it as a
            // `VehicleHash` name.
            if (!(m.IsInCdImage && m.IsValid && m.IsVehicle))
            {
                VehicleHash vh;
                if (Enum.TryParse(modelName, true, out vh))
                    m = new Model(vh);
            }
            if (!(m.IsInCdImage && m.IsValid && m.IsVehicle)) return;

            // Blocks up to 10000 ms waiting for the model; on timeout nothing is spawned.
            m.Request(10000);              // timeout généreux
            if (!m.IsLoaded) return;

            _previewVeh = World.CreateVehicle(m, spawnPos, spawnHeading);
            if (_previewVeh == null || !_previewVeh.Exists())
            {
                // The requested model is released even when vehicle creation fails.
                m.MarkAsNoLongerNeeded();  // IMPORTANT: on n’oublie pas de libérer le modèle
                return;
            }

            // Propriétés d’affichage pour “montrer” l’AP
            _previewVeh.PlaceOnGround();
            // Persistent, undamageable and clean, with the engine running for display.
            _previewVeh.IsPersistent = true;
            _previewVeh.IsInvincible = true;
            _previewVeh.CanBeVisiblyDamaged = false;
            _previewVeh.DirtLevel = 0f;
            _previewVeh.EngineRunning = true;

            // Sans collision + geler + verrouiller les portes
            Function.Call(Hash.SET_ENTITY_COLLISION, _previewVeh.Handle, false, false);
            Function.Call(Hash.FREEZE_ENTITY_POSITION, _previewVeh.Handle, true);
            Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED, _previewVeh.Handle, 4);

            // Caméra preview
            _orbit = 0f;
            // Starts behind the vehicle (−Y) at orbit radius and height with a 55° field of view.
            // `UpdatePreviewCamera` moves it onto the orbit on the next frame.
            _previewCam = World.CreateCamera(_previewVeh.Position + new Vector3(0f, -CamDist, CamHeight), Vector3.Zero, 55f);
            if (_previewCam != null)
            {
                // Switches the view to the script camera; `DestroyPreview` switches back.
                World.RenderingCamera = _previewCam;
                _previewCam.PointAt(_previewVeh);
            }
            m.MarkAsNoLongerNeeded();  // modèle déjà “bloqué” en mémoire via l’entité
            // Set only on success. After any failure `_previewModel` stays null, so
            // `EnsurePreview` tries again on every tick.
            _previewModel = modelName;
        }
        catch
        {
            // Any exception removes whatever was partly created.
            DestroyPreview();
        }
    }

    private void UpdatePreviewCamera()
    {
        if (_previewVeh == null || !_previewVeh.Exists()) return;
        if (_previewCam == null) return;

        // léger tournoiement autour
        float dt = Game.LastFrameTime; // sûr en frame
        // Frame-rate-independent: the angle grows by 0.35 × frame seconds, e.g. about 0.0058 rad
        // at 60 fps.
        _orbit += OrbitSpd * dt;

        // The orbit centre is 0.6 m above the vehicle origin and is also the point the camera
        // looks at.
        Vector3 center = _previewVeh.Position + new Vector3(0f, 0f, 0.6f);
        // Circle of radius `CamDist` around the centre: at angle 0 the camera is 6 m along +X, and
        // at π/2 it is 6 m along +Y.
        float ox = (float)Math.Cos(_orbit) * CamDist;
        float oy = (float)Math.Sin(_orbit) * CamDist;
        Vector3 camPos = center + new Vector3(ox, oy, CamHeight);

        _previewCam.Position = camPos;
        _previewCam.PointAt(center);
    }

    private void DestroyPreview()
    {
        try
        {
            // Each cleanup step has its own try, so a failure in one still lets the others run.
            if (World.RenderingCamera != null) World.RenderingCamera = null;
        }
        catch { }

        try
        {
            // Désactiver et détruire les caméras script
            Function.Call(Hash.RENDER_SCRIPT_CAMS, false, false, 0, true, true);
            Function.Call(Hash.DESTROY_ALL_CAMS, true);
            _previewCam = null;
        }
        catch { }

        try
        {
            // dégèle + réactive les collisions + suppression sûre
            if (_previewVeh != null && _previewVeh.Exists())
            {
                // si on avait figé la position, on dégèle
                Function.Call(Hash.FREEZE_ENTITY_POSITION, _previewVeh.Handle, false);

                // réactive les collisions
                Function.Call(Hash.SET_ENTITY_COLLISION, _previewVeh.Handle, true, true);

                // libère le modèle et supprime
                _previewVeh.MarkAsNoLongerNeeded();
                _previewVeh.Delete();
            }
        }
        catch { }
        finally
        {
            // References are cleared even if deletion throws, so `EnsurePreview` spawns anew next
            // time.
            _previewVeh = null;
            _previewModel = null;
        }
    }
    // ----------------- Catégories -----------------
    private void BuildAllCategories()
    {
        // Spawn codes grouped by vehicle class id.
        var buckets = new Dictionary<int, List<string>>();

        // Every enum value is tested. Models that are not vehicles, are invalid, are absent from
        // the game files, or throw are skipped.
        foreach (VehicleHash vh in Enum.GetValues(typeof(VehicleHash)))
        {
            try
            {
                var m = new Model(vh);
                if (!m.IsVehicle || !m.IsValid || !m.IsInCdImage) continue;

                // code en minuscules pour spawn
                string code = vh.ToString().ToLowerInvariant();

                // 1) --- Blocklist dédiée à l'arène ---
                if (ArenaBlocklist.Contains(code)) continue;

                // 2) --- Filtre par nom (Apocalypse / Future Shock / Nightmare) ---
                string dn = GetDisplayName(code) ?? "";
                // Models whose display name contains these variant names are excluded.
                if (dn.IndexOf("Apocalypse",   StringComparison.OrdinalIgnoreCase) >= 0) continue;
                if (dn.IndexOf("Future Shock", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                if (dn.IndexOf("Nightmare",    StringComparison.OrdinalIgnoreCase) >= 0) continue;

                // 3) --- Classes souhaitées (Street + Utilities/Vans) ---
                int cls = GetVehicleClass((int)vh);
                // Class −1, returned when the lookup fails, is not allowed, so such models are
                // skipped too.
                if (!AllowedClasses.Contains(cls)) continue;

                List<string> list;
                if (!buckets.TryGetValue(cls, out list)) { list = new List<string>(); buckets[cls] = list; }
                list.Add(code);
            }
            catch { }
        }

        // Categories are added in `ClassOrder` order; empty classes get no category.
        foreach (var classId in ClassOrder)
        {
            List<string> models;
            if (!buckets.TryGetValue(classId, out models) || models.Count == 0) continue;

            // tri par nom FR
            models = models.OrderBy(code =>
            {
                // Sorted by displayed name with current-culture, case-insensitive comparison,
                // using the code when no name exists.
                string n = GetDisplayName(code);
                return string.IsNullOrEmpty(n) || n.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? code : n;
            }, StringComparer.CurrentCultureIgnoreCase).ToList();

            _cats.Add(new Category(GetClassNameFr(classId), models));
        }
    }


    // ----------------- UX -----------------
    private void BlockControlsThisFrame()
    {
        GTA.Control[] block = {
            GTA.Control.Phone,
            GTA.Control.PhoneUp, GTA.Control.PhoneDown, GTA.Control.PhoneLeft, GTA.Control.PhoneRight, GTA.Control.PhoneSelect, GTA.Control.PhoneCancel,
            GTA.Control.FrontendUp, GTA.Control.FrontendDown, GTA.Control.FrontendLeft, GTA.Control.FrontendRight,
            GTA.Control.FrontendAccept, GTA.Control.FrontendCancel, GTA.Control.FrontendLb, GTA.Control.FrontendRb,
            GTA.Control.CharacterWheel, GTA.Control.SelectWeapon, GTA.Control.WeaponWheelNext, GTA.Control.WeaponWheelPrev,
            GTA.Control.VehicleCinCam, GTA.Control.RadioWheelLeftRight, GTA.Control.RadioWheelUpDown,
            GTA.Control.CursorScrollUp, GTA.Control.CursorScrollDown
        };
        // Disables each control in input group 0 for the current frame only, which is why `OnTick`
        // calls this every frame while open.
        foreach (var c in block) Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)c, true);
    }

    /// <summary>
    /// This and the three methods below return the model statistic for a spawn code, or 0 if the
    /// native call throws.
    /// </summary>
    private float GetModelEstimatedMaxSpeed(string modelName)
    {
        int hash = GetModelHash(modelName);
        try { return Function.Call<float>(Hash.GET_VEHICLE_MODEL_ESTIMATED_MAX_SPEED, hash); }
        catch { return 0f; }
    }
    private float GetModelAcceleration(string modelName)
    {
        int hash = GetModelHash(modelName);
        try { return Function.Call<float>(Hash.GET_VEHICLE_MODEL_ACCELERATION, hash); }
        catch { return 0f; }
    }
    private float GetModelMaxBraking(string modelName)
    {
        int hash = GetModelHash(modelName);
        try { return Function.Call<float>(Hash.GET_VEHICLE_MODEL_MAX_BRAKING, hash); }
        catch { return 0f; }
    }
    private float GetModelMaxTraction(string modelName)
    {
        int hash = GetModelHash(modelName);
        try { return Function.Call<float>(Hash.GET_VEHICLE_MODEL_MAX_TRACTION, hash); }
        catch { return 0f; }
    }

    /// <summary>
    /// Returns −1 if the native call throws.
    /// </summary>
    private int GetVehicleClass(int modelHash)
    {
        try { return Function.Call<int>(Hash.GET_VEHICLE_CLASS_FROM_NAME, modelHash); }
        catch { return -1; }
    }

    /// <summary>
    /// Menu names for the class ids in `ClassOrder`; any other id shows as "Classe N".
    /// </summary>
    private string GetClassNameFr(int classId)
    {
        switch (classId)
        {
            case 0: return "Compacts";
            case 1: return "Berlines";
            case 2: return "SUVs";
            case 3: return "Coupés";
            case 4: return "Muscle";
            case 5: return "Sports classiques";
            case 6: return "Sports";
            case 7: return "Super";
            case 11: return "Utilitaires";
            case 12: return "Vans";
            default: return "Classe " + classId;
        }
    }

    /// <summary>
    /// Resolves through `Model`, then through `VehicleHash` parsing. Returns `modelName` itself if
    /// neither path is taken or an exception occurs, and may return null when the hash lookup does.
    /// </summary>
    private string GetDisplayName(string modelName)
    {
        try
        {
            var m = new Model(modelName);
            if (m.IsInCdImage && m.IsValid && m.IsVehicle)
                return GetDisplayName(m.Hash); // FR/EN via GXT
            // fallback si modèle non CD (ex : AP déjà streamé)
            VehicleHash vh;
            if (Enum.TryParse(modelName, true, out vh))
                return GetDisplayName((int)vh);
        }
        catch { }
        return modelName;
    }

    /// <summary>
    /// Gets the label key, then its localized text. Returns the key when the text is empty or
    /// "NULL", and null when there is no key or a call throws.
    /// </summary>
    private string GetDisplayName(int modelHash)
    {
        try
        {
            string key = Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL, modelHash);
            if (string.IsNullOrEmpty(key)) return null;
            string txt = Function.Call<string>(Hash._GET_LABEL_TEXT, key);
            if (!string.IsNullOrEmpty(txt) && !txt.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return txt;
            return key;
        }
        catch { return null; }
    }

    /// <summary>
    /// Prefers the enum value, otherwise hashes the name with `Game.GenerateHash`. A null name is
    /// hashed as "null".
    /// </summary>
    private int GetModelHash(string modelName)
    {
        try
        {
            VehicleHash vh;
            if (Enum.TryParse(modelName, true, out vh)) return (int)vh;
            return Game.GenerateHash(modelName);
        }
        catch { return Game.GenerateHash(modelName ?? "null"); }
    }

    /// <summary>
    /// Probes downward from 20 m above `pos`. If no ground is found, the input Z is returned
    /// unchanged.
    /// </summary>
    private float GetGroundZ(Vector3 pos)
    {
        OutputArgument z = new OutputArgument();
        bool ok = Function.Call<bool>(Hash.GET_GROUND_Z_FOR_3D_COORD, pos.X, pos.Y, pos.Z + 20f, z, false);
        return ok ? z.GetResult<float>() : pos.Z;
    }

    /// <summary>
    /// Wraps to the opposite end: Wrap(−1, 0, 9) = 9 and Wrap(10, 0, 9) = 0. Any value past an end
    /// also maps to the opposite end.
    /// </summary>
    private int Wrap(int v, int min, int max) { if (v < min) return max; if (v > max) return min; return v; }
}
