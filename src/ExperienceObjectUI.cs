using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component to display experience UI
/// </summary>
public class ExperienceObjectUI : MonoBehaviour
{
	/// <summary>
	/// The UI object to display when the object is hovered over.
	/// </summary>
	public GameObject hoveredUI;

	/// <summary>
	/// The text of the experience title
	/// </summary>
	public TMPro.TextMeshProUGUI titleText;
	/// <summary>
	/// The image to display if using an image as a title
	/// </summary>
	public Image titleImage;
	/// <summary>
	/// The experience description text.
	/// </summary>
	public TMPro.TextMeshProUGUI descriptionText;
	/// <summary>
	/// The photo icon for 360 photos
	/// </summary>
	public GameObject photoIcon;
	/// <summary>
	/// The video icon for 360 videos
	/// </summary>
	public GameObject videoIcon;
	/// <summary>
	/// The panel icon for panels such as info panels.
	/// </summary>
	public GameObject panelIcon;
    /// <summary>
    /// The type icon panel that either has the photoIcon, videoIcon OR panelIcon as a child.
    /// </summary>
    public GameObject typeIconPanel;

    Animator animator;

    public void Awake()
    {
        // Awake runs before any Start, so the animator is known before the first DisplayHoveredUI
        // call.
        animator = gameObject.GetComponent<Animator>();
    }

    public void Start()
    {
        DisplayHoveredUI(false);
    }

    /// <summary>
    /// Method to activate/deactivate UI from being displayed when the user
    /// hovers over the experience
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void DisplayHoveredUI(bool show)
    {
        if (hoveredUI != null)
        {
            // With an animator the Open parameter drives visibility and hoveredUI stays active;
            // without one the object is toggled directly.
            if (animator != null)
            {
                animator.SetBool("Open", show);
            }
            else
            {
                hoveredUI.SetActive(show);
            }
        }
    }

    /// <summary>
    /// Updates the ExperienceUI to display appropriate information.
    /// </summary>
    /// <param name="experienceData">The experience data.</param>
    public void UpdateUI(ExperienceData experienceData)
	{
		// The text branch requires titleText; the image branch uses both titleText and titleImage
		// without checks.
		if(titleText != null && experienceData.titleType == ExperienceData.TitleType.Text)
		{
			titleText.gameObject.SetActive(true);
			if(titleImage != null)
				titleImage.gameObject.SetActive(false);
			titleText.text = experienceData.title;
		}
		else if(experienceData.titleType == ExperienceData.TitleType.Image)
		{
			titleText.gameObject.SetActive(false);
			titleImage.gameObject.SetActive(true);
			titleImage.sprite = experienceData.titleSprite;
		}

		if(descriptionText != null)
		{
			descriptionText.text = experienceData.description;
		}

		switch(experienceData.experienceType)
		{
			case ExperienceData.ExperienceType.Photo:
				photoIcon.SetActive(true);
				videoIcon.SetActive(false);
				panelIcon.SetActive(false);
				break;
			case ExperienceData.ExperienceType.Video:
			// Scene experiences share the video icon.
			case ExperienceData.ExperienceType.Scene:
				photoIcon.SetActive(false);
				videoIcon.SetActive(true);
				panelIcon.SetActive(false);
				break;
			case ExperienceData.ExperienceType.Panel:
				photoIcon.SetActive(false);
				videoIcon.SetActive(false);
				panelIcon.SetActive(true);
				// The offset is added on every call, so the title's grandparent moves again each
				// time: two calls raise it by 0.488.
				titleText.transform.parent.parent.localPosition += new Vector3(0f, 0.244f, 0.01f);
				break;
            // Only the panel is hidden; the icons keep their current state.
            default: // None so hide the icons
                typeIconPanel.SetActive(false);
                break;
		}
	}
}
