/*
 * Controls foveation level and display refresh rate and shows both in UI text. Start applies the
 * serialized foveation level and, if setToHighestFreq is set, switches to the fastest available
 * frequency. The two Cycle methods each advance one step through foveation levels or available
 * frequencies and wrap around at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayManager : MonoBehaviour
{
    // User interface.
    public Text levelText;
    public Text frequencyText;

    // Foveation.
    public OVRManager.TiledMultiResLevel currentFoveationLevel;

    // Display frequency.
    public bool setToHighestFreq;

    private bool buttonPressed;
    /// <summary>
    /// Index into displayFrequenciesAvailable used by CycleDisplayFrequency; it stays 0 unless
    /// SetDisplayToHighest finds a higher rate.
    /// </summary>
    private int frequencyIndex;

    void Start()
    {
        levelText.text = "Off";
        SetFoveationLevel(currentFoveationLevel);

        if (setToHighestFreq)
        {
            SetDisplayToHighest();
        }

        frequencyText.text = OVRManager.display.displayFrequency.ToString();
    }

    public void SetFoveationLevel(OVRManager.TiledMultiResLevel level)
    {
        currentFoveationLevel = level;
        OVRManager.tiledMultiResLevel = currentFoveationLevel;
        // Shows the enum name, while CycleFoveationLevel writes short labels such as Low.
        levelText.text = level.ToString();
    }

    public void CycleFoveationLevel()
    {

        // The order is Off, LMSLow, LMSMedium, LMSHigh, then back to Off; a level matching no case
        // is left unchanged but still written below.
        switch (currentFoveationLevel)
        {
            case OVRManager.TiledMultiResLevel.Off:
                currentFoveationLevel = OVRManager.TiledMultiResLevel.LMSLow;
                levelText.text = "Low";
                break;

            case OVRManager.TiledMultiResLevel.LMSLow:
                currentFoveationLevel = OVRManager.TiledMultiResLevel.LMSMedium;
                levelText.text = "Medium";
                break;

            case OVRManager.TiledMultiResLevel.LMSMedium:
                currentFoveationLevel = OVRManager.TiledMultiResLevel.LMSHigh;
                levelText.text = "High";
                break;

            case OVRManager.TiledMultiResLevel.LMSHigh:
                currentFoveationLevel = OVRManager.TiledMultiResLevel.Off;
                levelText.text = "Off";
                break;
        }

        OVRManager.tiledMultiResLevel = currentFoveationLevel;
    }

    public void SetDisplayToHighest()
    {
        float currentFrequency = OVRManager.display.displayFrequency;

        //find the highest display frequency available
        for (int i = 0; i < OVRManager.display.displayFrequenciesAvailable.Length; i++)
        {
            // Strict greater-than keeps the current rate when nothing is higher; for example,
            // current 72 with available 60, 72, 90 picks 90 at index 2.
            if (OVRManager.display.displayFrequenciesAvailable[i] > currentFrequency)
            {
                currentFrequency = OVRManager.display.displayFrequenciesAvailable[i];
                frequencyIndex = i;
            }
        }

        OVRManager.display.displayFrequency = currentFrequency;
        frequencyText.text = currentFrequency.ToString();
    }

    public void CycleDisplayFrequency()
    {
        // With three frequencies and index 2, the increment gives 3, which wraps to 0.
        frequencyIndex++;

        if (frequencyIndex >= OVRManager.display.displayFrequenciesAvailable.Length)
        {
            frequencyIndex = 0;
        }

        float newDisplayFrequency = OVRManager.display.displayFrequenciesAvailable[frequencyIndex];

        OVRManager.display.displayFrequency = newDisplayFrequency;
        frequencyText.text = newDisplayFrequency.ToString();
    }
}
