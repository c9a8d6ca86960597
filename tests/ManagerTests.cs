/*
 * Checks the display manager's foveation and refresh-rate cycling and its readout of the latest
 * debug message.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ManagerTests : WorldTest
{
    [Fact]
    public void FoveationCyclesThroughItsLevelsWithTheirLabels()
    {
        DisplayManager display = Find<DisplayManager>();
        Assert.Equal("Off", display.levelText.text);
        // From Off each call steps to Low, Medium, High and back to Off, the label following the
        // level.
        foreach (var (level, label) in new[] { (OVRManager.TiledMultiResLevel.LMSLow, "Low"), (OVRManager.TiledMultiResLevel.LMSMedium, "Medium"),
            (OVRManager.TiledMultiResLevel.LMSHigh, "High"), (OVRManager.TiledMultiResLevel.Off, "Off") })
        {
            display.CycleFoveationLevel();
            Assert.Equal(level, OVRManager.tiledMultiResLevel);
            Assert.Equal(label, display.levelText.text);
        }
    }

    [Fact]
    public void DisplayRateGoesToTheHighestThenCyclesAndWraps()
    {
        DisplayManager display = Find<DisplayManager>();
        Assert.Equal("72", display.frequencyText.text);
        // From 72 the rate jumps to the highest, 90; cycling then goes from 90 to 60 and from 60
        // to 72, so it wraps from the top rate to the bottom.
        display.SetDisplayToHighest();
        Assert.Equal(90f, OVRManager.display.displayFrequency);
        Assert.Equal("90", display.frequencyText.text);
        display.CycleDisplayFrequency();
        Assert.Equal(60f, OVRManager.display.displayFrequency);
        Assert.Equal("60", display.frequencyText.text);
        display.CycleDisplayFrequency();
        Assert.Equal(72f, OVRManager.display.displayFrequency);
    }

    [Fact]
    public void DebugDisplayShowsTheLatestMessage()
    {
        // Only the newest message stays on screen, replacing the earlier one.
        TextMeshProUGUI debugText = Object.FindObjectsOfType<TextMeshProUGUI>().Single(t => t.name == "Debug Text");
        VirtualMadisonUtilities.DebugLog("first");
        VirtualMadisonUtilities.DebugLog("second");
        Assert.Equal("second", debugText.text);
    }
}
