// Stand-in for the Oculus Integration's OVR classes (the headset and its controllers), written
// from how src/ calls them. The start plays the device: it puts the headset on or off, presses
// and releases buttons, and sets the display rates.
using System.Collections.Generic;
using UnityEngine;

public static class OVRPlugin
{
    /// <summary>
    /// Whether the headset is worn.
    /// </summary>
    public static bool userPresent;
}

public static class OVRInput
{
    public enum Button { One, Back }
    public enum Controller { Active }

    static readonly Dictionary<Button, int> downFrames = new Dictionary<Button, int>(), upFrames = new Dictionary<Button, int>();

    /// <summary>
    /// The button goes down in the next frame.
    /// </summary>
    public static void Press(Button button) { downFrames[button] = EngineLoop.frameCount + 1; }

    /// <summary>
    /// The button goes up in the next frame.
    /// </summary>
    public static void Release(Button button) { upFrames[button] = EngineLoop.frameCount + 1; }

    public static bool GetDown(Button button, Controller controller) { return InThisFrame(downFrames, button); }
    public static bool GetUp(Button button, Controller controller) { return InThisFrame(upFrames, button); }

    static bool InThisFrame(Dictionary<Button, int> frames, Button button)
    {
        return frames.TryGetValue(button, out int frame) && frame == EngineLoop.frameCount;
    }
}

public class OVRManager
{
    public enum TiledMultiResLevel { Off, LMSLow, LMSMedium, LMSHigh }

    public static TiledMultiResLevel tiledMultiResLevel;
    public static OVRDisplay display = new OVRDisplay();
}

public class OVRDisplay
{
    public float displayFrequency;
    public float[] displayFrequenciesAvailable = new float[0];
}
