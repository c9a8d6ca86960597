using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine;

/// <summary>
/// Handles the launching of all experiences including scenes, 360 media
/// </summary>
public class ExperienceLauncher : MonoBehaviour
{
    /// <summary>
    /// The launched data manager. Used to save data of which experiences the user has played
    /// </summary>
    [SerializeField] LaunchedDataManager launchedDataManager;

    /// <summary>
    /// The animator that fades from one experience to another
    /// </summary>
    [SerializeField] Animator fadeAnimator;


    /// <summary>
    /// Event that is called when the experience mode is changed 
    /// </summary>
    public event ExperienceLauncherEvent OnExperienceModeChange;
    /// <summary>
    /// Event that is called immediately before an experience fades out
    /// </summary>
    public event ExperienceLauncherEvent OnExperienceTransitionBegin;
    /// <summary>
    /// Event that is called immediately after an experience fades in
    /// </summary>
    public event ExperienceLauncherEvent OnExperienceTransitionEnd;
    public delegate void ExperienceLauncherEvent();

    /// <summary>
    /// Event that is called immediately when an experience is launched
    /// </summary>
    public event ExperienceLaunchedEvent OnExperienceLaunched;
    public delegate void ExperienceLaunchedEvent(ExperienceData data);

    /// <summary>
    /// The current operating mode
    /// </summary>
    public ExperienceMode mode = ExperienceMode.Main;
    /// <summary>
    /// Gets a value indicating whether this instance is transitioning. Used to stop 
    /// experiences being launched while another experience is being faded
    /// </summary>
    /// <value><c>true</c> if this instance is transitioning; otherwise, <c>false</c>.</value>
    public bool IsTransitioning { get { return isTransitioning;} }
    bool isTransitioning = false;

    /// <summary>
    /// The fading time when transitioning between experiences
    /// </summary>
    [SerializeField] float fadeTime = 1f;
    /// <summary>
    /// The delay in the screen fading back in after an experience has been faded out
    /// </summary>
    [SerializeField] float fadeDelay = 1f;

    /// <summary>
    /// In the build index, these scenes are loaded last, represent the scenes that represent how the experience is viewed
    /// </summary>
    const string mainSceneName = "Condo V2", photoSceneName = "Photo360", videoSceneName = "Video360";

    GameObject player;
    // Starting position of the player. Used to reset the player when returning to the main experience
    Vector3 playerStartRotation, playerStartPosition;
    // The current experience launched. When not null, the current scene should be unloaded before launching a new experience
    ExperienceData currentExperience;
    // The stack that stores previously visited experiences. Used for pressing back from one experience to another,
    // ending up at the main experience when there are no 'back' experiences on the stack
    Stack<ExperienceData> previouslyVisitedExperiences = new Stack<ExperienceData>();

    /// <summary>
    /// Launches rely on fadeAnimator and launchedDataManager, which only an instance placed in a
    /// scene has assigned; one created here has neither.
    /// </summary>
    static ExperienceLauncher _instance;
    /// <summary>
    /// 
    /// Gets instance of the scene manager.
    /// 
    /// Finds the launcher in the loaded scenes, or creates a new GameObject
    /// holding one when none exists.
    /// 
    /// </summary>
    /// <value>The instance.</value>
    public static ExperienceLauncher Instance
    {
        get
        {
            if (_instance == null)
            {
                // find instance in scene
                _instance = FindObjectOfType<ExperienceLauncher>();
                if (_instance == null)
                {
                    // if no object exists in scene, create a singleton object
                    GameObject go = new GameObject("VirtualSolnolorSceneManager");
                    _instance = go.AddComponent<ExperienceLauncher>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Launches the experience.
    /// </summary>
    /// <param name="experienceData">Experience data of the experience to launch.</param>
    /// <param name="isBack">True when flowing backwards through experiences</param>
    public void LaunchExperience(ExperienceData experienceData, bool isBack = false)
    {
        StartCoroutine(ExperienceLaunchSequence(experienceData, isBack));
    }

    /// <summary>
    /// Responsible for launching all experiences
    /// </summary>
    /// <returns>The launch sequence.</returns>
    /// <param name="experienceData">Experience data of the experience to launch.</param>
    /// <param name="isBack">True when flowing backwards through experiences</param>
    IEnumerator ExperienceLaunchSequence(ExperienceData experienceData, bool isBack = false)
    {
        // Checked before any event fires, so a launch during a fade is dropped silently and
        // listeners never hear of it.
        if (isTransitioning)//> Only launch a new experience when the current one isn't fading
            yield break;

        // Raised before the panel and null checks, so listeners also receive panel selections,
        // which open no transition.
        if (OnExperienceLaunched != null)
            OnExperienceLaunched.Invoke(experienceData);

        // Null, panel and None data stop here: no fade, no transition events, no history entry,
        // and nothing is recorded as played.
        if (experienceData == null || experienceData.experienceType == ExperienceData.ExperienceType.Panel
            || experienceData.experienceType == ExperienceData.ExperienceType.None)
            yield break;

        if(OnExperienceTransitionBegin != null)
            OnExperienceTransitionBegin.Invoke();

        switch (experienceData.experienceType)
        {
            case ExperienceData.ExperienceType.Panel:
            case ExperienceData.ExperienceType.None:
                yield break;
            case ExperienceData.ExperienceType.Video:
                // Set before the launch coroutine starts so a second launch or a back press during
                // the fade is rejected.
                isTransitioning = true;
                yield return StartCoroutine(LaunchVideoSphere(experienceData));
                break;

            case ExperienceData.ExperienceType.Photo:
                isTransitioning = true;
                yield return StartCoroutine(LaunchPhotoSphere(experienceData));
                break;

            case ExperienceData.ExperienceType.Scene:
                isTransitioning = true;
                yield return StartCoroutine(LaunchSceneExperience(experienceData));
                break;
        }

        // Only forward launches push; a back launch has already popped its target, so pushing
        // would re-add it. Main is never pushed because it is represented by a null current
        // experience, which is why an empty stack means back goes to main.
        if (!isBack && currentExperience != null)
            previouslyVisitedExperiences.Push(currentExperience);

        // Updated only after the load, because UnloadScenes reads the previous experience's
        // sceneName to unload it.
        currentExperience = experienceData;

        // Reached even when the launch coroutine skipped its work because its scene was already
        // loaded.
        launchedDataManager.SetExperiencePlayed(experienceData);
        isTransitioning = false;
        if (OnExperienceTransitionEnd != null)
            OnExperienceTransitionEnd.Invoke();
    }

    /// <summary>
    /// Returns to the main experience.
    /// </summary>
    /// <returns>The to main.</returns>
    public IEnumerator ReturnToMain()
    {
        // Set for the whole switch so a second back press or a launch during the fade is rejected.
        isTransitioning = true;
        // The current experience is cleared only after the switch, since UnloadScenes needs it to
        // unload the scene being left.
        yield return StartCoroutine(LaunchMainScene());
        // A null argument tells listeners the main walkthrough is showing again.
        if (OnExperienceLaunched != null)
            OnExperienceLaunched.Invoke(null);
        currentExperience = null;
        isTransitioning = false;
    }

    /// <summary>
    /// Handles the back button being pressed. Navigates backwards through experiences
    /// </summary>
    public void HandleBackButton()
    {
        if (isTransitioning)
            return;

        // An empty stack means the visitor is one step from main, so back returns there.
        if (previouslyVisitedExperiences.Count <= 0)
            StartCoroutine(ReturnToMain());
        else
            LaunchExperience(previouslyVisitedExperiences.Pop(), true);
    }

    /// <summary>
    /// Sets whether or not the experience such as videos/photos/portal doors they are hideable/occur based on user interaction
    /// </summary>
    /// <param name="active">Whether or not experiences are interactable</param>
    public void SetExperiencesActive(bool active)
    {
        // Disabling the component runs its OnDisable, which removes its hover and select
        // listeners. Only objects found now are affected; ones loaded later keep their own state.
        ExperienceObject[] experiences = FindObjectsOfType<ExperienceObject>();

        foreach (ExperienceObject experience in experiences)
            if (experience != null)
                experience.enabled = active;
    }

    private void OnEnable()
    {
        BackButtonManager.Instance.OnBackButtonClicked += HandleBackButton;
        BackButtonManager.Instance.OnTouchBackButtonClicked += HandleBackButton;
    }

    private void OnDisable()
    {
        BackButtonManager.Instance.OnBackButtonClicked -= HandleBackButton;
        BackButtonManager.Instance.OnTouchBackButtonClicked -= HandleBackButton;
    }

    // Use this for initialization
    void Start()
    {
        // Only the start pose is captured here; the player field is looked up lazily when a launch
        // first moves the player.
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            // Rotation is stored local and position world; the reset writes them back the same
            // way.
            playerStartRotation = player.transform.localEulerAngles;
            playerStartPosition = player.transform.position;
        }
    }

    /// <summary>
    /// Launches the photo sphere experience, unloading all scenes to prepare for this experience (media experiences have their own scene).
    /// </summary>
    /// <returns>The photo sphere.</returns>
    /// <param name="data">Experience data with info on material to show etc.</param>
    IEnumerator LaunchPhotoSphere(ExperienceData data)
    {
        // If the photo scene is already loaded the whole step is skipped, with no fade and no
        // texture change.
        if (!SceneManager.GetSceneByName(photoSceneName).isLoaded)
        {
            // Fading out first hides the unloading scenes and the player jump from the visitor.
            yield return StartCoroutine(FadeOut());
            // Unloads are started, not awaited, so the new scene loads while the old ones are
            // still going away.
            UnloadScenes();
            if (data != null)
            {
                if (player == null)
                    player = GameObject.FindWithTag("Player");

                // The player is moved while the screen is dark.
                if (data.setRotation)
                    player.transform.localEulerAngles = data.playerRotation;
                if (data.setPosition)
                    player.transform.position = data.playerPosition;
            }
            yield return StartCoroutine(SetLoadedScene(photoSceneName));

            // The photo scene must hold a Media360 whose object also has a MeshRenderer.
            Media360 media = FindObjectOfType<Media360>();
            media.SetMediaVisible(true);
            media.SetAudioClip(data.audioClip);
            media.PlayAudio();
            MeshRenderer sphereRenderer = media.gameObject.GetComponent<MeshRenderer>();
            // The material property gives this renderer its own copy, so the shared material asset
            // keeps its texture.
            sphereRenderer.material.SetTexture("_MainTex", data.texture);

            yield return null;

            // The mode change is announced while the screen is still dark, before fading in.
            mode = ExperienceMode.Photo;
            if (OnExperienceModeChange != null)
                OnExperienceModeChange.Invoke();

            // With defaults (fadeTime 1, fadeDelay 1) a photo launch takes about 1 s out, the
            // load, one frame, 1 s delay and 1 s in: roughly 3 s plus loading.
            yield return new WaitForSeconds(fadeDelay);
            yield return StartCoroutine(FadeIn());

        }
    }

    /// <summary>
    /// Launches the video sphere experience, unloading all scenes to prepare for this experience (media experiences have their own scene).
    /// </summary>
    /// <returns>The video sphere.</returns>
    /// <param name="data">Experience data with info on video to show etc.</param>
    IEnumerator LaunchVideoSphere(ExperienceData data)
    {
        // If the video scene is already loaded the whole step is skipped.
        if (!SceneManager.GetSceneByName(videoSceneName).isLoaded)
        {
            yield return StartCoroutine(FadeOut());
            UnloadScenes();
            if (data != null)
            {
                if (player == null)
                    player = GameObject.FindWithTag("Player");

                if (data.setRotation)
                    player.transform.localEulerAngles = data.playerRotation;
                if (data.setPosition)
                    player.transform.position = data.playerPosition;
            }
            yield return StartCoroutine(SetLoadedScene(videoSceneName));
            // Set after the video scene is active, since RenderSettings belong to the active
            // scene.
            if (data.material != null)
                RenderSettings.skybox = data.material;
            
            VideoPlayer videoPlayer = FindObjectOfType<VideoPlayer>();
            AudioSource audioSource = videoPlayer.GetComponent<AudioSource>();
            if (videoPlayer != null)
            {
                audioSource.clip = data.audioClip;
                audioSource.Play();
                // The skybox material must hold a RenderTexture in _MainTex; any other texture
                // casts to null.
                videoPlayer.targetTexture = RenderSettings.skybox.GetTexture("_MainTex") as RenderTexture;
                videoPlayer.clip = data.videoClip;
                videoPlayer.Play();
            }


            // With defaults this fixed second plus fadeDelay plus the fades makes a video launch
            // about 4 s plus loading.
            yield return new WaitForSeconds(1f);

            mode = ExperienceMode.Video;
            if (OnExperienceModeChange != null)
                OnExperienceModeChange.Invoke();

            yield return new WaitForSeconds(fadeDelay);
            yield return StartCoroutine(FadeIn());
        }
        
    }

    /// <summary>
    /// Launches the scene experience with the data info passed in
    /// </summary>
    /// <returns>The scene experience.</returns>
    /// <param name="data">Info about the experience</param>
    IEnumerator LaunchSceneExperience(ExperienceData data)
    {
        yield return StartCoroutine(SwitchScenesAndSetPlayer(data.sceneName, data));
    }

    /// <summary>
    /// Launches the main scene, resetting the player to start position.
    /// </summary>
    /// <returns>The main scene.</returns>
    IEnumerator LaunchMainScene()
    {
        yield return StartCoroutine(SwitchScenesAndSetPlayer(mainSceneName, null, true));
    }

    /// <summary>
    /// Unloads all scenes that can display experiences
    /// </summary>
    void UnloadScenes()
    {
        // Every scene that can show an experience is unloaded so only one scene's lighting and
        // rendering is active after the switch.
        if (SceneManager.GetSceneByName(mainSceneName).isLoaded)
        {
            SceneManager.UnloadSceneAsync(mainSceneName);
        }

        if (SceneManager.GetSceneByName(videoSceneName).isLoaded)
        {
            SceneManager.UnloadSceneAsync(videoSceneName);
        }

        if (SceneManager.GetSceneByName(photoSceneName).isLoaded)
        {
            SceneManager.UnloadSceneAsync(photoSceneName);
        }

        if (currentExperience != null)
        {
            // Photo and video scenes are covered above; this catches the scene of a Scene-type
            // experience.
            if (SceneManager.GetSceneByName(currentExperience.sceneName).isLoaded)
            {
                SceneManager.UnloadSceneAsync(currentExperience.sceneName);
            }
        }
    }

    /// <summary>
    /// Loads a scene and waits until this scene is loaded, then sets this scene as the active
    /// (rendering and lightmap reference) scene. This is to avoid having 2 rendering/lighting
    /// pipelines running at any point
    /// </summary>
    /// <returns>The loaded scene.</returns>
    /// <param name="sceneName">Scene name.</param>
    IEnumerator SetLoadedScene(string sceneName)
    {
        // LoadScene completes on a later frame, so the scene is polled until it reports loaded.
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        while (!SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            yield return null;
        }
        // SetActiveScene accepts only a loaded scene, hence the wait above.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    /// <summary>
    /// Unloads all scenes that are opened in the experience but only the scene
    /// that is about to be openned, doing so to avoid multiple lighting and rendering
    /// pipelines running at the same time.
    /// Also sets the player up, either returning to the start position or moving & rotating
    /// to the position & rotation specified in the passed in data param.
    /// </summary>
    /// <returns>The scenes and set player.</returns>
    /// <param name="sceneName">Name of the scene to switch to</param>
    /// <param name="data">ExperienceData for the scene to control player position, rotation</param>
    /// <param name="resetPlayer">Whether or not to reset the player. If true, player will be moved back to start position.</param>
    IEnumerator SwitchScenesAndSetPlayer(string sceneName, ExperienceData data = null, bool resetPlayer = false)
    {
        // Switching to a scene that is already loaded does nothing: no fade, no player move, no
        // mode change.
        if (!SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            yield return StartCoroutine(FadeOut());
            UnloadScenes();
            if (player == null)
                player = GameObject.FindWithTag("Player");

            // A reset takes priority over any position or rotation in the data.
            if (resetPlayer) {
                player.transform.localEulerAngles = playerStartRotation;
                player.transform.position = playerStartPosition;
            }
            else if (data != null)
            {

                if (data.setRotation)
                    player.transform.localEulerAngles = data.playerRotation;
                if (data.setPosition)
                    player.transform.position = data.playerPosition;
            }

            yield return StartCoroutine(SetLoadedScene(sceneName));
			// A fixed second after loading, before the mode event and the fade delay.
			yield return new WaitForSeconds(1);
            // Any scene other than main counts as Scene mode.
            if (sceneName == mainSceneName)
                mode = ExperienceMode.Main;
            else
                mode = ExperienceMode.Scene;
            if (OnExperienceModeChange != null)
                OnExperienceModeChange.Invoke();
            yield return new WaitForSeconds(fadeDelay);
            yield return StartCoroutine(FadeIn());
        }

        yield return null;
    }

    /// <summary>
    /// Fades the screen back in
    /// </summary>
    /// <returns>None</returns>
    IEnumerator FadeIn()
    {
        // The wait assumes the fade animation lasts about fadeTime; the next step runs when it
        // ends.
        fadeAnimator.SetBool("FadeOut", false);
        yield return new WaitForSeconds(fadeTime);
    }

    /// <summary>
    /// Fades out the screen
    /// </summary>
    /// <returns>None</returns>
    IEnumerator FadeOut()
    {
        fadeAnimator.SetBool("FadeOut", true);
        yield return new WaitForSeconds(fadeTime);
    }

    public enum ExperienceMode : int
    {
        Photo, Video, Main, Scene
    }
}
