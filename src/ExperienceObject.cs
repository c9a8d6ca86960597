using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Experience object connects the ExperienceObjectUI and InteractableObject to an ExperienceData
/// </summary>
public class ExperienceObject : MonoBehaviour
{
	public ExperienceData experienceData;
    public InteractableObject interactable;
    public ExperienceObjectUI experienceObjectUI;

    /// <summary>
    /// Cached so OnDisable removes the same delegate instances OnEnable added; new lambdas would
    /// not match and the listeners would stay.
    /// </summary>
    UnityAction onHover, onHoverExit;

	public virtual void Start ()
	{
		UpdateUI();
        DisplayHoveredUI(false);
	}

    /// <summary>
    /// Updates the UI based on the experience data
    /// </summary>
	public virtual void UpdateUI()
	{
		experienceObjectUI.UpdateUI(experienceData);
	}

    private void OnEnable()
    {
		// Looked up in OnEnable because it runs before Start.
		if (interactable == null)
			interactable = GetComponent<InteractableObject>();

		// Created once, so repeated enable and disable cycles add and remove the same delegates.
		if (onHover == null)
			onHover = () => { DisplayHoveredUI(true); };
		if (onHoverExit == null)
			onHoverExit = () => { DisplayHoveredUI(false); };

		// Here we add our listeners
		interactable.OnHover.AddListener(onHover);
		interactable.OnHoverExit.AddListener(onHoverExit);
		interactable.OnSelected.AddListener(LaunchExperience);
    }

    private void OnDisable()
    {
		interactable.OnHover.RemoveListener(onHover);
		interactable.OnHoverExit.RemoveListener(onHoverExit);
		interactable.OnSelected.RemoveListener(LaunchExperience);

	}

    /// <summary>
    /// Method to activate/deactivate UI from being displayed when the user
    /// hovers over the experience
    /// </summary>
    /// <param name="show">If set to <c>true</c>, show the UI, otherwise deactivate the UI</param>
    public virtual void DisplayHoveredUI(bool show)
    {
        experienceObjectUI.DisplayHoveredUI(show);
    }

    /// <summary>
    /// Launchs the experience using the singleton ExperienceLauncher instance
    /// </summary>
    public virtual void LaunchExperience()
    {
        // Panels still pass through so the launcher can raise OnExperienceLaunched for them.
        if (experienceData == null || experienceData.experienceType == ExperienceData.ExperienceType.None)
            return;

        Debug.Log("Selected: " + experienceData.title);
        ExperienceLauncher.Instance.LaunchExperience(experienceData);

    }
}
