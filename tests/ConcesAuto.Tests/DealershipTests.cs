/*
 * Gives each test a fresh world and freshly loaded scripts, and checks the dealership's map blip,
 * its ground marker and the open hint, which show by distance from the lot. Tests run one at a
 * time, as they share Sim's and the host's static state.
 */
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The world and the scripts are static, so each test starts them anew as the host does.</summary>
public abstract class ScriptTest
{
    protected const string KeysFile = "scripts\\ConcesAutoKeys.ini";

    protected ScriptTest()
    {
        // Removed before the scripts load, so no keys file written by an earlier test is present.
        File.Delete(KeysFile);
        Host.Start(typeof(ConcesAuto).Assembly);
    }

    protected static string Frames(params string[] lines) => string.Concat(lines.Select(Host.Frame));
}

public class DealershipPointTests : ScriptTest
{
    [Fact]
    public void BlipMarkerAndHintAtTheDealershipOnly()
    {
        var blip = Assert.Single(Sim.Blips);
        Assert.Equal("Concessionnaire", blip.Name);
        Assert.Equal(GTA.BlipSprite.Garage, blip.Sprite);
        Assert.Equal(GTA.BlipColor.Blue, blip.Color);
        Assert.True(blip.IsShortRange);

        string near = Frames("");
        Assert.Contains("marker: VerticalCylinder at (-54.0, -1119.5, 29.0)", near);
        Assert.Contains("Ouvrir le concessionnaire", near);
        Assert.Equal(Sim.GroundZ, blip.Position.Z);

        // -1100 is 19.5 m from Start: the marker is drawn, the open hint is not.
        string within40 = Frames("goto -54 -1100");
        Assert.Contains("marker:", within40);
        Assert.DoesNotContain("Ouvrir le concessionnaire", within40);

        string far = Frames("goto 0 0");
        Assert.DoesNotContain("marker:", far);
        Assert.DoesNotContain("Ouvrir", far);
    }
}
