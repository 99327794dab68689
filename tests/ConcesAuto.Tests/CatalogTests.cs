using System.Linq;
using StandIn;
using Xunit;

public class CatalogTests : ScriptTest
{
    [Fact]
    public void OpensWithSheetAndPreviewThenClosesAndRemovesIt()
    {
        string open = Frames("F6");
        Assert.Contains("Compacts ~c~(3)", open);
        Assert.Contains("Fiche véhicule", open);
        Assert.Contains("Prix: ~g~16 000 $", open);
        // 40.2 m/s × 3.6 = 144.72 km/h, so the expected text has the speed cut to a whole number,
        // not rounded to 145.
        Assert.Contains("Vitesse max: 144 km/h", open); // 40.2 m/s
        Assert.Contains("Accélération: 0.23", open);
        Assert.Contains("Freinage: 0.58", open);
        Assert.Contains("Traction: 2.10", open);
        Assert.Contains("Catégorie: Compacts", open);

        var preview = Assert.Single(Sim.Vehicles);
        Assert.Equal("blista", Sim.FindModel(preview.Model.Hash).Name);
        Assert.True(preview.Frozen);
        Assert.False(preview.Collision);
        Assert.Equal(4, preview.DoorLock);
        Assert.Equal(6.5f, preview.Position.DistanceTo(Sim.Start), 2);
        var cam = Assert.Single(Sim.Cameras);
        Assert.Same(cam, Sim.RenderingCamera);
        var before = cam.Position;
        // Two frames with no input pass, after which the camera must have moved.
        Frames("", "");
        Assert.NotEqual(before, cam.Position);

        Frames("F6");
        Assert.Empty(Sim.Vehicles);
        Assert.Empty(Sim.Cameras);
        Assert.Null(Sim.RenderingCamera);
    }

    [Fact]
    public void OpensOnlyWithin12MetresAndClosesPast15()
    {
        // From Start (-54, -1119.514) the point -1106 is 13.5 m away, past the 12 m limit; -1108
        // is 11.5 m, inside it.
        string far = Frames("goto -54 -1106", "F6");
        Assert.Contains("uniquement sur le ~b~parking du concessionnaire", far);
        Assert.DoesNotContain("Fiche véhicule", far);
        Assert.Empty(Sim.Vehicles);

        Assert.Contains("Fiche véhicule", Frames("goto -54 -1108", "F6"));
        // -1105 is 14.5 m away and keeps the catalog open; -1104 is 15.5 m, past 15, and closes
        // it.
        Assert.DoesNotContain("quitté", Frames("goto -54 -1105"));
        Assert.Contains("Vous avez quitté le parking du concessionnaire.", Frames("goto -54 -1104"));
        Assert.Empty(Sim.Vehicles);
        Assert.DoesNotContain("Fiche véhicule", Frames(""));
    }

    [Fact]
    public void ArrowsWrapAndKeepOnePreviewOfTheSelectedModel()
    {
        Frames("F6");
        Assert.Contains("Catégorie: Utilitaires", Frames("Left", "Left"));
        Assert.Contains("Catégorie: Compacts", Frames("Right", "Right"));
        Frames("Down");
        Assert.Equal("issi2", Sim.FindModel(Assert.Single(Sim.Vehicles).Model.Hash).Name);
        Frames("Up", "Up");
        Assert.Equal("panto", Sim.FindModel(Assert.Single(Sim.Vehicles).Model.Hash).Name);
        Frames("Right");
        Assert.Equal("fugitive", Sim.FindModel(Assert.Single(Sim.Vehicles).Model.Hash).Name);
    }

    [Fact]
    public void EscapeBackAndUnloadingRemoveThePreview()
    {
        foreach (var close in new[] { "Escape", "Back" })
        {
            Frames("F6");
            Assert.Single(Sim.Vehicles);
            Assert.DoesNotContain("Fiche véhicule", Frames(close, ""));
            Assert.Empty(Sim.Vehicles);
            Assert.Null(Sim.RenderingCamera);
        }
        Frames("F6");
        Host.Abort();
        Assert.Empty(Sim.Vehicles);
        Assert.Empty(Sim.Cameras);
    }
}
