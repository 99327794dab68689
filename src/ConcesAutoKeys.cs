/*
 * Keeps a persisted set of vehicle keys, each identified by model hash and normalized plate and
 * carrying a locked flag, in a text file that Load reads and Save rewrites whole. GiveKeyFor,
 * HasKeyFor, TryGetKeyState, FindNearestOwnedVehicle and ToggleLock all rebuild the identity from
 * the live vehicle through BuildId and look it up in one shared static dictionary, so Load must
 * run first or every lookup misses. ToggleLock flips the stored flag, pushes it to the game
 * through ApplyLock, beeps and flashes the lights, then saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;

/// <summary>
/// Gestion persistante des clés (scripts/ConcesAutoKeys.ini)
/// - Stocke ModelHash + Plate + Locked
/// - Verrouillage via SET_VEHICLE_DOORS_LOCKED invoqué avec le handle du véhicule
/// </summary>
public static class ConcesAutoKeys
{
    /// <summary>
    /// Relative path, resolved against the process's current directory; Save creates the scripts
    /// folder if it is missing.
    /// </summary>
    private const string FilePath = "scripts\\ConcesAutoKeys.ini";

    /// <summary>
    /// Value identity of a key: two vehicles share a key only when both the model hash and the
    /// normalized plate match.
    /// </summary>
    private struct KeyId : IEquatable<KeyId>
    {
        public readonly int ModelHash;
        public readonly string Plate;

        public KeyId(int modelHash, string plate)
        {
            ModelHash = modelHash;
            // Normalizing here makes " ab12 " and "AB12" the same key; inner spaces stay, so "AB
            // 12" and "AB12" differ.
            Plate = (plate ?? "").Trim().ToUpperInvariant();
        }

        public bool Equals(KeyId other) => ModelHash == other.ModelHash && Plate == other.Plate;
        public override bool Equals(object obj) => obj is KeyId other && Equals(other);
        /// <summary>
        /// Combines both fields so that equal ids hash alike, as the dictionary requires.
        /// </summary>
        public override int GetHashCode() => (ModelHash, Plate).GetHashCode();
        /// <summary>
        /// Produces the "hash|plate" form that Save writes and TryParse reads back; model 42 with
        /// plate AB12 gives "42|AB12".
        /// </summary>
        public override string ToString() => $"{ModelHash}|{Plate}";

        public static bool TryParse(string s, out KeyId id)
        {
            id = default;
            if (string.IsNullOrWhiteSpace(s)) return false;
            var parts = s.Split('|');
            // Exactly one separator is required; any other shape is rejected and Load skips the
            // line.
            if (parts.Length != 2) return false;
            if (!int.TryParse(parts[0], out int mh)) return false;
            id = new KeyId(mh, (parts[1] ?? "").Trim());
            return true;
        }
    }

    private class KeyData
    {
        public bool Locked;
    }

    /// <summary>
    /// In-memory key store shared by every method here; KeyData is a class, so ToggleLock can flip
    /// Locked in place without reinserting the entry.
    /// </summary>
    private static readonly Dictionary<KeyId, KeyData> _keys = new Dictionary<KeyId, KeyData>();

    // ---------- I/O ----------
    public static void Load()
    {
        // Clearing first makes a reload replace all entries; a missing file leaves the store
        // empty.
        _keys.Clear();
        if (!File.Exists(FilePath)) return;

        try
        {
            foreach (var line in File.ReadAllLines(FilePath))
            {
                if (string.IsNullOrWhiteSpace(line) || line.StartsWith("#")) continue;
                var parts = line.Split(';');
                if (KeyId.TryParse(parts[0], out var id))
                {
                    bool locked = false;
                    // bool.TryParse accepts the "True"/"False" that Save writes, in any case; a
                    // missing or unreadable second field leaves the key unlocked, and a later line
                    // with the same id overwrites an earlier one.
                    if (parts.Length > 1) bool.TryParse(parts[1], out locked);
                    _keys[id] = new KeyData { Locked = locked };
                }
            }
        }
        catch (Exception ex)
        {
            // Entries parsed before the error stay in the store; the rest of the file is not read.
            UI.Notify("~r~Erreur lecture clés: " + ex.Message);
        }
    }

    public static void Save()
    {
        try
        {
            if (!Directory.Exists("scripts")) Directory.CreateDirectory("scripts");
            // Each entry becomes "hash|plate;Locked", e.g. "42|AB12;True", in the dictionary's
            // enumeration order.
            var lines = _keys.Select(kvp => $"{kvp.Key};{kvp.Value.Locked}");
            File.WriteAllLines(FilePath, lines);
        }
        catch (Exception ex)
        {
            UI.Notify("~r~Erreur sauvegarde clés: " + ex.Message);
        }
    }

    // ---------- API utilisée par le script ----------
    public static void GiveKeyFor(Vehicle v)
    {
        if (v == null || !v.Exists()) return;
        var id = BuildId(v);
        // An existing key keeps its lock state; only a new key starts unlocked.
        if (!_keys.ContainsKey(id)) _keys[id] = new KeyData { Locked = false };
        // Saves on every call, even when the key already existed.
        Save();
        UI.Notify("~b~Clé reçue~w~ pour ~c~" + (GetDisplayName(v) ?? v.DisplayName));
    }

    public static bool HasKeyFor(Vehicle v)
    {
        if (v == null || !v.Exists()) return false;
        return _keys.ContainsKey(BuildId(v));
    }

    public static bool TryGetKeyState(Vehicle v, out bool isLocked)
    {
        isLocked = false;
        if (v == null || !v.Exists()) return false;
        if (_keys.TryGetValue(BuildId(v), out var kd))
        {
            isLocked = kd.Locked;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Renvoie le véhicule clé le plus proche dans le rayon ('radius') autour du joueur.
    /// </summary>
    public static Vehicle FindNearestOwnedVehicle(float radius)
    {
        var player = Game.Player.Character;
        if (player == null || !player.Exists()) return null;

        var nearby = World.GetNearbyVehicles(player.Position, radius);
        Vehicle best = null;
        float bestDist = float.MaxValue;

        foreach (var v in nearby)
        {
            try
            {
                if (v == null || !v.Exists()) continue;
                // Vehicles without a key are skipped; an exception from one vehicle skips only
                // that vehicle.
                if (!_keys.ContainsKey(BuildId(v))) continue;

                float d = v.Position.DistanceTo(player.Position);
                // The strict comparison keeps the first vehicle found at an equal distance; null
                // comes back when none qualifies.
                if (d < bestDist)
                {
                    bestDist = d;
                    best = v;
                }
            }
            catch { }
        }

        return best;
    }

    /// <summary>
    /// Bascule verrouillé <-> déverrouillé pour un véhicule possédé par une clé.
    /// </summary>
    public static void ToggleLock(Vehicle v)
    {
        if (v == null || !v.Exists()) return;
        var id = BuildId(v);
        if (!_keys.TryGetValue(id, out var kd)) return;

        // This object is the one held in the dictionary, so the flipped value is what Save writes.
        kd.Locked = !kd.Locked;
        ApplyLock(v, kd.Locked);
        BlinkAndBeep(v, kd.Locked);
        Save();

        string name = GetDisplayName(v) ?? v.DisplayName;
        if (kd.Locked) UI.Notify("~r~Véhicule verrouillé~w~ : " + name);
        else UI.Notify("~g~Véhicule déverrouillé~w~ : " + name);
    }

    /// <summary>
    /// Applique l'état de verrou directement sur l'entité.
    /// </summary>
    public static void ApplyLock(Vehicle v, bool locked)
    {
        try
        {
            // 2 = VEHICLELOCK_LOCKED, 1 = VEHICLELOCK_UNLOCKED
            Function.Call(Hash.SET_VEHICLE_DOORS_LOCKED, v.Handle, locked ? 2 : 1);
        }
        catch { }
    }

    private static void BlinkAndBeep(Vehicle v, bool locked)
    {
        try
        {
            // Petit bip joué depuis le véhicule
            Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, -1, "CONFIRM_BEEP", v.Handle, "HUD_MINI_GAME_SOUNDSET", true, 0);

            // Clignotement léger des phares/feux
            Function.Call(Hash.SET_VEHICLE_LIGHTS, v.Handle, 2);
            // Pauses the calling script for 120 ms so the lights stay on briefly before being
            // reset; ToggleLock returns only after this delay.
            Script.Wait(120);
            Function.Call(Hash.SET_VEHICLE_LIGHTS, v.Handle, 0);
        }
        catch { }
    }

    /// <summary>
    /// The identity is read from the vehicle's current plate each time, so a vehicle whose plate
    /// changes no longer matches its key.
    /// </summary>
    private static KeyId BuildId(Vehicle v)
    {
        int hash = v.Model.Hash;
        string plate = v.NumberPlate ?? "";
        return new KeyId(hash, plate);
    }

    private static string GetDisplayName(Vehicle v)
    {
        try
        {
            // Resolves the model's label key, then its text; an empty or "NULL" text falls back to
            // the key itself, while an empty key or any exception returns null, and callers then
            // use v.DisplayName.
            string key = Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL, v.Model.Hash);
            if (!string.IsNullOrEmpty(key))
            {
                string label = Function.Call<string>(Hash._GET_LABEL_TEXT, key);
                if (!string.IsNullOrEmpty(label) && !label.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                    return label;
                return key;
            }
        }
        catch { }
        return null;
    }
}
