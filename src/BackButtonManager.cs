/*
 * Turns controller button presses into back-button events and shows the back-button UI whenever
 * the experience launcher is outside Main mode. Instance finds or creates a single shared
 * component, and Awake destroys the GameObject of any second copy. Update tracks press and release
 * of two buttons and raises an event only when a release follows a press that this component saw.
 */
using UnityEngine;

public class BackButtonManager : MonoBehaviour
{
    private static BackButtonManager _instance;
    public static BackButtonManager Instance
    {
        get
        {
            // The scene is searched first so a component placed in the editor is used; a new
            // GameObject is created only when none is found.
            if (_instance == null)
            {
                // Search
                _instance = FindObjectOfType<BackButtonManager>();

                if (_instance == null)
                {
                    // Create
                    GameObject newGameObj = new GameObject("VirtualMadisonBackButtonManager");
                    // AddComponent runs Awake on the new component, which finds _instance still
                    // null and registers itself before this assignment sets the same value.
                    _instance = newGameObj.AddComponent<BackButtonManager>();
                }
            }

            return _instance;
        }
    }

    public GameObject backButtonUI;
    private bool backButtonPressed;
    private bool touchBackPressed;

    public delegate void BackButtonEvent();
    public event BackButtonEvent OnBackButtonClicked;
    public event BackButtonEvent OnTouchBackButtonClicked;

    /// <summary>
    /// Runs on each mode change, so the back UI is visible in every mode except Main.
    /// </summary>
    public void HandleExperienceModeChanged()
    {
        if (ExperienceLauncher.Instance.mode != ExperienceLauncher.ExperienceMode.Main)
        {
            SetBackButtonUIActive(true);
        }
        else
        {
            SetBackButtonUIActive(false);
        }
    }

    private void SetBackButtonUIActive(bool active)
    {
        backButtonUI.SetActive(active);
    }

    private void Awake()
    {
        // The first instance wins; a later copy destroys its whole GameObject, not just this
        // component.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    private void OnEnable()
    {
        ExperienceLauncher.Instance.OnExperienceModeChange += HandleExperienceModeChanged;
    }

    private void OnDisable()
    {
        ExperienceLauncher.Instance.OnExperienceModeChange -= HandleExperienceModeChanged;
    }
    
    void Update()
    {
        // A new One press also clears any pending Back press, so releasing Back afterwards raises
        // no Back event until Back is pressed again.
        if (OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active))
        {
            touchBackPressed = true;
            backButtonPressed = false;
        }

        // The event fires on release rather than press, and only if the matching press was seen,
        // so a button already held when this component started raises nothing.
        if (touchBackPressed && OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active))
        {
            touchBackPressed = false;
            if (OnTouchBackButtonClicked != null)
                OnTouchBackButtonClicked();
        }

        if (OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active))
        {
            touchBackPressed = false;
        }

        // Back Button
        if (OVRInput.GetDown(OVRInput.Button.Back, OVRInput.Controller.Active))
        {
            backButtonPressed = true;
        }

        // Same press-then-release rule as the One button, raising OnBackButtonClicked.
        if (backButtonPressed && OVRInput.GetUp(OVRInput.Button.Back, OVRInput.Controller.Active))
        {
            backButtonPressed = false;
            if (OnBackButtonClicked != null)
                OnBackButtonClicked();
        }

        if (OVRInput.GetUp(OVRInput.Button.Back, OVRInput.Controller.Active))
        {
            backButtonPressed = false;
        }
    }
}
