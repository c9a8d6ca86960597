// The engine's part of the walkthrough: the experience assets, the scenes built in code (scenes
// are not written as files here), the device at start, and the frames and input the engine
// passes on. The start and the tests both drive the world through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class World
{
    public const float FrameTime = 1f / 72f;
    public const string BaseScene = "Base", MainScene = "Condo V2", PhotoScene = "Photo360", VideoScene = "Video360", SuiteScene = "Model Suite";

    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
    {
        { BaseScene, BuildBase },
        { MainScene, BuildMain },
        { PhotoScene, BuildPhoto },
        { VideoScene, BuildVideo },
        { SuiteScene, BuildSuite },
    };

    public static readonly Vector3 PlayerStartPosition = new Vector3(0f, 1.6f, 0f), PlayerStartRotation = new Vector3(0f, 180f, 0f);

    // The assets, made once a world as Unity's are: the same objects across scene loads.
    public static ExperienceData Photo, Video, Suite, Panel, None;
    public static Animator Fade;
    public static Material ControllerMaterial, InExperienceControllerMaterial;

    /// <summary>
    /// Starts a new world: the assets, the headset worn with display rates 60, 72 and 90 (72
    /// current), the base scene, then "Condo V2" as the main scene, and a first frame.
    /// </summary>
    public static void Setup()
    {
        MakeAssets();
        OVRPlugin.userPresent = true;
        OVRManager.display.displayFrequenciesAvailable = new float[] { 60f, 72f, 90f };
        OVRManager.display.displayFrequency = 72f;
        EngineLoop.Start(Scenes, BaseScene);
        SceneManager.LoadScene(MainScene, LoadSceneMode.Additive);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(MainScene));
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// Runs frames until that much time has passed.
    /// </summary>
    public static void Wait(float seconds)
    {
        for (float waited = 0f; waited < seconds; waited += FrameTime)
            EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// A click of a controller button: down in one frame, up in the next.
    /// </summary>
    public static void Click(OVRInput.Button button)
    {
        OVRInput.Press(button);
        EngineLoop.Frame(FrameTime);
        OVRInput.Release(button);
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// What the pointer hovers and selects: the experience object of the experience called name,
    /// or null when no active object has it.
    /// </summary>
    public static InteractableObject Pointed(string name)
    {
        ExperienceObject target = UnityEngine.Object.FindObjectsOfType<ExperienceObject>()
            .FirstOrDefault(o => o.experienceData != null && o.experienceData.name == name);
        return target == null ? null : target.GetComponent<InteractableObject>();
    }

    static void MakeAssets()
    {
        Material videoSkybox = new Material { name = "Pool Deck Skybox" };
        videoSkybox.SetTexture("_MainTex", new RenderTexture { name = "Pool Deck Render Texture" });
        Photo = Experience("Kitchen", ExperienceData.ExperienceType.Photo, "A 360 photo of the kitchen");
        Photo.texture = new Texture { name = "Kitchen 360" };
        Photo.audioClip = new AudioClip { name = "Kitchen Ambience" };
        Photo.setPosition = Photo.setRotation = true;
        Photo.playerPosition = new Vector3(0f, 1.5f, 0f);
        Photo.playerRotation = new Vector3(0f, 90f, 0f);
        Video = Experience("Pool Deck", ExperienceData.ExperienceType.Video, "A 360 video of the pool deck");
        Video.material = videoSkybox;
        Video.videoClip = new VideoClip { name = "Pool Deck 360" };
        Video.audioClip = new AudioClip { name = "Pool Deck Audio" };
        Suite = Experience("Model Suite", ExperienceData.ExperienceType.Scene, "Walk through the model suite");
        Suite.sceneName = SuiteScene;
        Suite.setPosition = true;
        Suite.playerPosition = new Vector3(4f, 1.6f, -2f);
        Panel = Experience("Biz Magazine", ExperienceData.ExperienceType.Panel, "The building in the business magazine");
        Panel.titleType = ExperienceData.TitleType.Image;
        Panel.titleSprite = new Sprite { name = "Biz Magazine Cover" };
        None = Experience("Rooftop", ExperienceData.ExperienceType.None, "Coming soon");
        ControllerMaterial = new Material { name = "Controller" };
        InExperienceControllerMaterial = new Material { name = "Controller In Experience" };
    }

    static ExperienceData Experience(string name, ExperienceData.ExperienceType type, string description)
    {
        return new ExperienceData { name = name, title = name, experienceType = type, description = description };
    }

    static void BuildBase()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = PlayerStartPosition;
        player.transform.localEulerAngles = PlayerStartRotation;
        MeshRenderer[] controllers = { Child("Left Controller", player).AddComponent<MeshRenderer>(), Child("Right Controller", player).AddComponent<MeshRenderer>() };
        foreach (MeshRenderer controller in controllers)
            controller.sharedMaterial = ControllerMaterial;

        Fade = new GameObject("Fade").AddComponent<Animator>();
        LaunchedDataManager launchedDataManager = new GameObject("Launched Data Manager").AddComponent<LaunchedDataManager>();
        ExperienceLauncher launcher = new GameObject("Experience Launcher").AddComponent<ExperienceLauncher>();
        Inspect(launcher, "fadeAnimator", Fade);
        Inspect(launcher, "launchedDataManager", launchedDataManager);

        BackButtonManager backButtonManager = new GameObject("Back Button Manager").AddComponent<BackButtonManager>();
        backButtonManager.backButtonUI = new GameObject("Back Button UI");
        backButtonManager.backButtonUI.SetActive(false);
        new GameObject("Analytics Manager").AddComponent<AnalyticsManager>();

        DisplayManager displayManager = new GameObject("Display Manager").AddComponent<DisplayManager>();
        displayManager.levelText = new GameObject("Foveation Level Text").AddComponent<Text>();
        displayManager.frequencyText = new GameObject("Display Frequency Text").AddComponent<Text>();

        ControllerUIManager controllerUIManager = new GameObject("Controller UI Manager").AddComponent<ControllerUIManager>();
        controllerUIManager.selectionVisualizer = Child("Selection Visualizer", player);
        controllerUIManager.controllerRenderers = controllers;
        controllerUIManager.inExperienceControllerMaterial = InExperienceControllerMaterial;

        DebugDisplayManager debugDisplayManager = new GameObject("Debug Display Manager").AddComponent<DebugDisplayManager>();
        Inspect(debugDisplayManager, "debugText", new GameObject("Debug Text").AddComponent<TextMeshProUGUI>());
    }

    static void BuildMain()
    {
        ExperienceObject(Photo, true);
        ExperienceObject(Video, true);
        ExperienceObject(Suite, false);
        ExperienceObject(Panel, false);
        ExperienceObject(None, false);
    }

    static void BuildPhoto()
    {
        GameObject sphere = new GameObject("Photo Sphere");
        MeshRenderer sphereRenderer = sphere.AddComponent<MeshRenderer>();
        sphereRenderer.sharedMaterial = new Material { name = "Photo Sphere" };
        sphereRenderer.enabled = false;
        sphere.AddComponent<AudioSource>();
        sphere.AddComponent<Media360>();
    }

    static void BuildVideo()
    {
        GameObject videoPlayer = new GameObject("Video Player");
        videoPlayer.AddComponent<VideoPlayer>();
        videoPlayer.AddComponent<AudioSource>();
    }

    static void BuildSuite()
    {
        ExperienceObject(Photo, false);
    }

    /// <summary>
    /// An experience object with its card: the hovered UI holding the title text, title image,
    /// description and the type-icon panel with the photo, video and panel icons.
    /// </summary>
    static void ExperienceObject(ExperienceData data, bool animatedCard)
    {
        GameObject root = new GameObject(data.name);
        InteractableObject interactable = root.AddComponent<InteractableObject>();
        ExperienceObject experience = root.AddComponent<ExperienceObject>();
        GameObject card = Child("Card", root);
        if (animatedCard)
            card.AddComponent<Animator>();
        ExperienceObjectUI ui = card.AddComponent<ExperienceObjectUI>();
        ui.hoveredUI = Child("Hovered UI", card);
        ui.titleText = Child("Title", ui.hoveredUI).AddComponent<TextMeshProUGUI>();
        ui.titleImage = Child("Title Image", ui.hoveredUI).AddComponent<Image>();
        ui.descriptionText = Child("Description", ui.hoveredUI).AddComponent<TextMeshProUGUI>();
        ui.typeIconPanel = Child("Type Icons", ui.hoveredUI);
        ui.photoIcon = Child("Photo Icon", ui.typeIconPanel);
        ui.videoIcon = Child("Video Icon", ui.typeIconPanel);
        ui.panelIcon = Child("Panel Icon", ui.typeIconPanel);
        experience.experienceData = data;
        experience.interactable = interactable;
        experience.experienceObjectUI = ui;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Sets a serialized field as the inspector does, private ones included.
    /// </summary>
    static void Inspect(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
