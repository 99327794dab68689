/*
 * Drives the dealership menu with simulated key frames and checks its screens, navigation,
 * purchases and prices. Each test presses keys through Frames, then reads the returned output,
 * drawn texts, disabled controls, spawned vehicles, player money or KeysFile. The last test
 * queries ConcesAutoPrices directly for its fallbacks and overrides.
 */
using System.Linq;
using GTA;
using StandIn;
using Xunit;

public class MenuTests : ScriptTest
{
    /// <summary>
    /// The category labels drawn on the opening screen, each with its model count; Vans, reached by
    /// wrapping Up, is not among them.
    /// </summary>
    private static readonly string[] Categories =
    {
        "Compacts ~c~(3)", "Berlines ~c~(3)", "SUVs ~c~(2)", "Coupés ~c~(2)", "Muscle ~c~(2)",
        "Sports classiques ~c~(2)", "Sports ~c~(2)", "Super ~c~(2)", "Utilitaires ~c~(3)"
    };

    [Fact]
    public void CategoriesThenModelsThenBackAndClosed()
    {
        Frames("E", "");
        Assert.Equal(Categories, Sim.Texts.Select(t => t.Text).Where(t => t.Contains("~c~(")));
        // FrontendAccept is disabled while the menu is open, so Return only drives the menu.
        Assert.Contains((int)Control.FrontendAccept, Sim.Disabled);

        string models = Frames("Return", "");
        Assert.Contains("Catégorie — Compacts", models);
        // Model names are picked by their vertical band, leaving out the "> " cursor marker.
        var names = Sim.Texts.Where(t => t.Y > 0.2f && t.Y < 0.6f && t.Text != "> ").Select(t => t.Text);
        Assert.Equal(new[] { "Blista", "Issi", "Panto" }, names);
        Assert.Contains("Prix: ~g~16 000 $", models);
        Assert.Contains("Modèle: Blista", models);

        Assert.Contains("Sélectionnez une catégorie", Frames("Back", ""));
        Frames("Back");
        Assert.DoesNotContain("Concessionnaire", Frames(""));
        // Once closed, the menu draws nothing and no control stays disabled.
        Assert.Empty(Sim.Disabled);
    }

    [Fact]
    public void UpAndDownWrapAndEveryWayCloses()
    {
        // Q also opens the menu; Up on the first category wraps to the last, Vans.
        Assert.Contains("Vans ~c~(3)", Frames("Q", "Up", ""));
        Assert.Contains("Catégorie — Vans", Frames("Return", ""));
        // Up on Burrito, the first Vans model, wraps to Speedo.
        Assert.Contains("Modèle: Speedo", Frames("Up", ""));
        Assert.Contains("Modèle: Burrito", Frames("Down", ""));
        Assert.Contains("Catégorie — Compacts", Frames("Back", "Down", "Return", ""));
        Assert.DoesNotContain("Catégorie", Frames("Escape", ""));
    }

    [Fact]
    public void BuyingSeatsThePlayerInANewPlatedCarAndTakesThePrice()
    {
        // Down and Return pick Berlines, then Down and Return pick its second model, primo.
        string bought = Frames("E", "Down", "Return", "Down", "Return");
        var car = Assert.Single(Sim.Vehicles);
        var player = Sim.Player.Character;
        Assert.Same(car, player.CurrentVehicle);
        Assert.Equal("primo", Sim.FindModel(car.Model.Hash).Name);
        Assert.Equal(new GTA.Math.Vector3(-50f, -1128f, Sim.GroundZ), car.Position);
        Assert.True(car.IsPersistent);
        // Money starts at 1 000 000 and is charged the class 1 table price of primo, 9 000 $.
        Assert.Equal(1000000 - ConcesAutoPrices.GetPriceFor("primo", 1), Sim.Player.Money);
        Assert.Contains("Clé reçue", bought);
        Assert.Contains("sound: PURCHASE", bought);
        Assert.Contains("Achat réussi~w~ : Primo pour ~g~9 000 $", bought);
        Assert.Equal($"{car.Model.Hash}|{car.NumberPlate};False", System.IO.File.ReadAllText(KeysFile).Trim());
        Assert.DoesNotContain("Catégorie", Frames(""));
    }

    [Fact]
    public void EveryPlateHasTwoDigitsThreeLettersWithoutIOQAndThreeDigitsAndEveryCarIsKept()
    {
        // goto puts the player back at the dealer before each of the 30 purchases.
        for (int i = 0; i < 30; i++) Frames("goto -54.004 -1119.514", "E", "Return", "Return");
        var plates = Sim.Vehicles.Select(v => v.NumberPlate).ToList();
        Assert.Equal(30, plates.Distinct().Count());
        // Three letters from A to Z without I, O or Q, between two and three digits.
        Assert.All(plates, p => Assert.Matches("^[0-9]{2}[A-HJ-NPR-Z]{3}[0-9]{3}$", p));
        Assert.All(Sim.Vehicles, v => Assert.True(v.IsPersistent));
    }

    [Fact]
    public void TooLittleMoneyKeepsTheMoneyAndMakesNoCar()
    {
        // Issi costs 18 000 $, so 16 000 $ is refused.
        string refused = Frames("money 16000", "E", "Return", "Down", "Return");
        Assert.Contains("sound: ERROR", refused);
        Assert.Contains("Fonds insuffisants~w~ : il faut ~g~18 000 $", refused);
        Assert.Equal(16000, Sim.Player.Money);
        Assert.Empty(Sim.Vehicles);
        Assert.Contains("Catégorie — Compacts", Frames(""));
    }

    [Fact]
    public void MenuPricesFollowTheTableTheClassAndSetOnline()
    {
        // Two Ups from Compacts wrap to Utilitaires; Up in its models then wraps to the last one.
        Frames("E", "Up", "Up", "Return");
        Assert.Contains("Prix: ~g~30 000 $", Frames("Up", ""));
        Assert.Contains("Modèle: TRACTOR2", Frames("Up", ""));
        Frames("Down");
        // The key is trimmed and case-insensitive; the finally restores the price because
        // overrides are static and shared with other tests.
        ConcesAutoPrices.SetOnline(" UTILLITRUCK ", 41000);
        try { Assert.Contains("Prix: ~g~41 000 $", Frames("")); }
        finally { ConcesAutoPrices.SetOnline("utillitruck", 30000); }
    }

    [Fact]
    public void PriceFallbacksAndOverrides()
    {
        Assert.Equal(725000, ConcesAutoPrices.GetPriceFor(" ZenTorno ", 7));
        // Unknown or null models fall back on a class price: class 12 gives 26 000, class 8 gives
        // 20 000, class 0 gives 15 000.
        Assert.Equal(26000, ConcesAutoPrices.GetPriceFor("nomodel", 12));
        Assert.Equal(15000, ConcesAutoPrices.GetPriceFor(null, 0));
        Assert.Equal(20000, ConcesAutoPrices.GetPriceFor("nomodel", 8));
        ConcesAutoPrices.SetOnline("Essai1", 12345);
        Assert.Equal(12345, ConcesAutoPrices.GetPriceFor("essai1", 0));
        // A negative override is clamped to 0.
        ConcesAutoPrices.SetOnline("essai1", -500);
        Assert.Equal(0, ConcesAutoPrices.GetPriceFor("essai1", 0));
    }
}
