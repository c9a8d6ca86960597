using UnityEngine;

/// <summary>
/// Saves which experiences the user has played
/// </summary>
public class LaunchedDataManager : MonoBehaviour
{
    /// <summary>
    /// Saves that the experience was played, under a key made from its name
    /// </summary>
    /// <param name="experienceData">The experience that was launched</param>
    public void SetExperiencePlayed(ExperienceData experienceData)
    {
        PlayerPrefs.SetInt(experienceData.name + " Played", 1);
    }
}
