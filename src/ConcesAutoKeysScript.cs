using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;

/// <summary>
/// Script: Clés + verrouillage
/// - Touche U : verrouille/déverrouille le véhicule le plus proche possédé par une clé dans un rayon de 12 m
/// - Quand le joueur est à bord d'un de ses véhicules verrouillés, les portes sont déverrouillées
/// </summary>
public class ConcesAutoKeysScript : Script
{
    private const Keys ToggleKey = Keys.U;

    public ConcesAutoKeysScript()
    {
        // An interval of zero runs OnTick every frame, so a locked owned car is unlocked as soon
        // as the player is inside.
        Interval = 0;
        KeyUp += OnKeyUp;
        Tick += OnTick;
        Aborted += OnAborted;
        // Keys are loaded once, when the script starts. Changes made after that point come from
        // this script alone.
        ConcesAutoKeys.Load();
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != ToggleKey) return;

        // Cherche le véhicule clé le plus proche
        var v = ConcesAutoKeys.FindNearestOwnedVehicle(12f);
        if (v == null || !v.Exists())
        {
            UI.Notify("~c~Aucun véhicule avec clé à proximité.");
            return;
        }

        // Bascule (1 clé = 2 états)
        ConcesAutoKeys.ToggleLock(v);
    }

    private void OnTick(object sender, EventArgs e)
    {
        try
        {
            var player = Game.Player.Character;
            if (player != null && player.Exists() && player.IsInVehicle())
            {
                // Si le véhicule courant est un véhicule clé et qu'il est verrouillé,
                // on déverrouille les portes tant que le joueur est à bord
                var pv = player.CurrentVehicle;
                if (pv != null && pv.Exists() && ConcesAutoKeys.TryGetKeyState(pv, out bool locked))
                {
                    if (locked)
                    {
                        // Only the entity's doors are changed. The stored state stays locked, so
                        // the car is locked again by the next toggle, not when the player leaves.
                        ConcesAutoKeys.ApplyLock(pv, false);
                    }
                }
            }
        }
        catch { }
    }

    private void OnAborted(object sender, EventArgs e)
    {
        // Saving on abort keeps the file in step when scripts are reloaded. Each toggle already
        // saves as well.
        ConcesAutoKeys.Save();
    }
}
