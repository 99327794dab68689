/*
 * Checks the vehicle key feature: buying a car through the menu gives a key, U locks or unlocks
 * the nearest owned car, and each key's lock state is saved to KeysFile as a line of model hash,
 * '|', plate, ';', True or False. The two helpers spawn plated cars and pull one car's line from
 * that file, so assertions read the saved state rather than in-memory flags.
 */
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using StandIn;
using Xunit;

public class KeysTests : ScriptTest
{
    /// <summary>
    /// Spawns a car on the ground at (x, y) with heading 0; the plate matters because keys are
    /// matched by model hash plus plate.
    /// </summary>
    private static Vehicle Car(string model, string plate, float x, float y)
    {
        var v = World.CreateVehicle(new Model(model), new Vector3(x, y, Sim.GroundZ), 0f);
        v.NumberPlate = plate;
        return v;
    }

    /// <summary>
    /// Single fails the test if the car's prefix starts no line or several lines, so a missing or
    /// duplicated key shows up here.
    /// </summary>
    private static string Line(Vehicle v) => File.ReadAllLines(KeysFile).Single(l => l.StartsWith(v.Model.Hash + "|" + v.NumberPlate));

    [Fact]
    public void BoughtCarLocksStaysOpenForItsDriverAndUnlocks()
    {
        // E opens the menu and the two Returns take the first category and its first model,
        // seating the player in a bought Blista.
        Frames("E", "Return", "Return");
        var car = Sim.Player.Character.CurrentVehicle;

        string locked = Frames("U");
        Assert.Contains("Véhicule verrouillé~w~ : Blista", locked);
        Assert.Contains("sound: CONFIRM_BEEP", locked);
        // Doors go to lock state 2, then the lights flash on (2) and off (0), in that order.
        Assert.Contains($"world: vehicle {car.Handle} doors 2\nworld: vehicle {car.Handle} lights 2\nworld: vehicle {car.Handle} lights 0\n", locked);
        Assert.EndsWith(";True", Line(car));

        // After a quiet frame with its owner inside, the locked car reads door state 1 while the
        // saved flag stays True.
        Frames("");
        Assert.Equal(1, car.DoorLock);
        Assert.EndsWith(";True", Line(car));

        Assert.Contains("Véhicule déverrouillé~w~ : Blista", Frames("U"));
        Assert.EndsWith(";False", Line(car));
    }

    [Fact]
    public void UTogglesTheNearestOwnedCarWithin12Metres()
    {
        Assert.Contains("Aucun véhicule avec clé à proximité.", Frames("goto 0 0", "U"));
        var owned = Car("panto", "11AAA111", 5f, 0f);
        var stranger = Car("panto", "22BBB222", 3f, 0f);
        var farther = Car("adder", "33CCC333", 0f, 8f);
        var beyond = Car("sadler", "44DDD444", 0f, -12.5f);
        // stranger is nearest at 3 m but has no key, owned at 5 m beats farther at 8 m, and beyond
        // at 12.5 m is past the 12 m limit.
        foreach (var v in new[] { owned, farther, beyond }) ConcesAutoKeys.GiveKeyFor(v);

        Frames("U");
        Assert.Equal(new[] { 2, 0, 0, 0 }, new[] { owned, stranger, farther, beyond }.Select(v => v.DoorLock));
        // From (0, -25) beyond is again 12.5 m away, so nothing is in range.
        Assert.Contains("Aucun véhicule", Frames("goto 0 -25", "U"));
        Assert.Equal(0, beyond.DoorLock);
    }

    [Fact]
    public void KeysSurviveAReloadAndAreSavedOnUnload()
    {
        Frames("E", "Return", "Return", "U");
        var car = Sim.Player.Character.CurrentVehicle;
        File.Delete(KeysFile);

        // Insert reloads the script; the line coming back after the delete shows the unload saved
        // the keys, and the later unlock shows the reload restored them.
        Frames("Insert");
        Assert.EndsWith(";True", Line(car));
        Assert.Contains("Véhicule déverrouillé", Frames("U"));

        File.Delete(KeysFile);
        // Aborting the host saves again, now with the unlocked state.
        Host.Abort();
        Assert.EndsWith(";False", Line(car));
    }

    [Fact]
    public void FileLinesAreReadAsTheCodeSays()
    {
        var a = Car("panto", "AAA111", 0f, 0f);
        var b = Car("panto", "BBB222", 0f, 0f);
        var c = Car("panto", "CCC333", 0f, 0f);
        var d = Car("panto", "DDD444", 0f, 0f);
        var otherModel = Car("adder", "AAA111", 0f, 0f);
        int h = a.Model.Hash;
        // Comment and blank lines are skipped, the plate is trimmed and upper-cased, a missing or
        // unreadable state counts as unlocked, the later DDD444 line wins, and lines with an extra
        // '|', no '|' or a non-numeric hash are dropped.
        File.WriteAllLines(KeysFile, new[]
        {
            "# clés", "", $"{h}| aaa111 ;True", $"{h}|BBB222", $"{h}|CCC333;peut-être",
            $"{h}|DDD444;False", $"{h}|DDD444;True", $"{h}|EEE|555;True", $"{h};True", "x|FFF666;True"
        });
        ConcesAutoKeys.Load();

        // otherModel shares plate AAA111 with a but has another model hash, so it holds no key.
        foreach (var (car, owned, locked) in new[] { (a, true, true), (b, true, false), (c, true, false), (d, true, true), (otherModel, false, false) })
        {
            Assert.Equal(owned, ConcesAutoKeys.TryGetKeyState(car, out bool isLocked));
            Assert.Equal(locked, isLocked);
        }

        ConcesAutoKeys.Save();
        // Sorted before comparing because the order Save writes lines in is not asserted.
        Assert.Equal(new[] { $"{h}|AAA111;True", $"{h}|BBB222;False", $"{h}|CCC333;False", $"{h}|DDD444;True" },
            File.ReadAllLines(KeysFile).OrderBy(l => l));
    }
}
