/*
 * Checks what launching each kind of experience does to scenes, player, media, controllers and
 * mode, and how Back, button One and transitions move between them. Launches go through the
 * pointer's selection and a five-second wait, so each check runs after the transition has
 * finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

public class LaunchTests : WorldTest
{
    [Fact]
    public void PhotoLaunchShowsTheSphereWithItsTextureAndAudio()
    {
        // A photo launch replaces the main scene with the photo scene, moves the player to the
        // experience's pose and plays its texture and audio on the sphere.
        Launch(World.Photo);

        Assert.False(IsLoaded(World.MainScene));
        Assert.True(IsLoaded(World.PhotoScene));
        Transform player = GameObject.FindWithTag("Player").transform;
        Assert.Equal(World.Photo.playerPosition, player.position);
        Assert.Equal(World.Photo.playerRotation, player.localEulerAngles);
        Media360 sphere = Find<Media360>();
        MeshRenderer sphereRenderer = sphere.GetComponent<MeshRenderer>();
        Assert.True(sphereRenderer.enabled);
        Assert.Same(World.Photo.texture, sphereRenderer.sharedMaterial.GetTexture("_MainTex"));
        AudioSource audio = sphere.GetComponent<AudioSource>();
        Assert.Same(World.Photo.audioClip, audio.clip);
        Assert.True(audio.isPlaying);
        // Inside an experience the back button shows, the controllers take the in-experience
        // material, the selection visualizer hides and the play counter for Kitchen reaches 1.
        Assert.Equal(ExperienceLauncher.ExperienceMode.Photo, Launcher.mode);
        Assert.True(BackButtonManager.Instance.backButtonUI.activeSelf);
        ControllerUIManager controllers = Find<ControllerUIManager>();
        Assert.All(controllers.controllerRenderers, r => Assert.Same(World.InExperienceControllerMaterial, r.sharedMaterial));
        Assert.False(controllers.selectionVisualizer.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Kitchen Played"));
    }

    [Fact]
    public void VideoLaunchPlaysTheClipIntoTheSkyboxTexture()
    {
        Launch(World.Video);

        // The video plays into the texture of the skybox material, so the clip is seen through the
        // skybox rather than through the sphere.
        Assert.Same(World.Video.material, RenderSettings.skybox);
        VideoPlayer video = Find<VideoPlayer>();
        Assert.Same(World.Video.videoClip, video.clip);
        Assert.Same(World.Video.material.GetTexture("_MainTex"), video.targetTexture);
        Assert.True(video.isPlaying);
        AudioSource audio = video.GetComponent<AudioSource>();
        Assert.Same(World.Video.audioClip, audio.clip);
        Assert.True(audio.isPlaying);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Video, Launcher.mode);
    }

    [Fact]
    public void SceneLaunchLoadsItsSceneAndKeepsTheControllersLook()
    {
        // A scene launch loads its own scene and keeps the controllers' own look and visible
        // selector, unlike a photo launch.
        Launch(World.Suite);

        Assert.True(IsLoaded(World.SuiteScene));
        Assert.False(IsLoaded(World.MainScene));
        Assert.Equal(World.Suite.playerPosition, GameObject.FindWithTag("Player").transform.position);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Scene, Launcher.mode);
        ControllerUIManager controllers = Find<ControllerUIManager>();
        // Both renderers now hold the first one's original material.
        Assert.Same(controllers.controllerRenderers[0].sharedMaterial, controllers.controllerRenderers[1].sharedMaterial);
        Assert.NotSame(World.InExperienceControllerMaterial, controllers.controllerRenderers[0].sharedMaterial);
        Assert.True(controllers.selectionVisualizer.activeSelf);
    }

    [Fact]
    public void PanelIsAnnouncedWithoutATransitionAndNoneDoesNothing()
    {
        List<ExperienceData> heard = new List<ExperienceData>();
        // Collects every launch announcement to show which selections are announced.
        Launcher.OnExperienceLaunched += heard.Add;

        World.Pointed(World.Panel.name).OnSelected.Invoke();
        // The panel is announced without starting a fade, while selecting None gives no
        // announcement, leaves the mode at Main and counts no play for the panel.
        Assert.False(World.Fade.GetBool("FadeOut"));
        Launch(World.None);

        Assert.Equal(new[] { World.Panel }, heard);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Main, Launcher.mode);
        Assert.True(IsLoaded(World.MainScene));
        Assert.Equal(0, PlayerPrefs.GetInt("Biz Magazine Played"));
    }

    [Fact]
    public void BackWalksTheHistoryToMain()
    {
        // Two launches build a history: Back from the photo returns to the suite, and button One
        // from the suite goes on to the main scene.
        Launch(World.Suite);
        Launch(World.Photo);

        World.Click(OVRInput.Button.Back);
        World.Wait(5f);
        Assert.True(IsLoaded(World.SuiteScene));
        Assert.False(IsLoaded(World.PhotoScene));
        Assert.Equal(ExperienceLauncher.ExperienceMode.Scene, Launcher.mode);

        World.Click(OVRInput.Button.One);
        World.Wait(5f);
        Assert.True(IsLoaded(World.MainScene));
        Assert.False(IsLoaded(World.SuiteScene));
        Assert.Equal(ExperienceLauncher.ExperienceMode.Main, Launcher.mode);
        Transform player = GameObject.FindWithTag("Player").transform;
        // Back at the main scene the player stands at the start pose again and the back button is
        // hidden.
        Assert.Equal(World.PlayerStartPosition, player.position);
        Assert.Equal(World.PlayerStartRotation, player.localEulerAngles);
        Assert.False(BackButtonManager.Instance.backButtonUI.activeSelf);
    }

    [Fact]
    public void ButtonOnePressedWhileBackIsHeldCancelsThatBack()
    {
        Launch(World.Photo);

        // Back is held across two frames while One is pressed, and its later release then triggers
        // nothing.
        OVRInput.Press(OVRInput.Button.Back);
        EngineLoop.Frame(World.FrameTime);
        OVRInput.Press(OVRInput.Button.One);
        EngineLoop.Frame(World.FrameTime);
        OVRInput.Release(OVRInput.Button.Back);
        World.Wait(5f);

        Assert.Equal(ExperienceLauncher.ExperienceMode.Photo, Launcher.mode);
        Assert.True(IsLoaded(World.PhotoScene));
    }

    [Fact]
    public void LaunchAndBackDuringATransitionAreDropped()
    {
        // Three runs, each 0.5 s into a transition: a second launch during a launch, Back during a
        // launch and a launch during Back are all ignored, and the first action finishes.
        World.Pointed(World.Photo.name).OnSelected.Invoke();
        World.Wait(0.5f);
        World.Pointed(World.Video.name).OnSelected.Invoke();
        World.Wait(5f);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Photo, Launcher.mode);
        Assert.False(IsLoaded(World.VideoScene));

        // Rebuilds the world so each run starts from the main scene.
        World.Setup();
        Launch(World.Suite);
        World.Pointed(World.Photo.name).OnSelected.Invoke();
        World.Wait(0.5f);
        World.Click(OVRInput.Button.Back);
        World.Wait(5f);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Photo, Launcher.mode);
        Assert.True(IsLoaded(World.PhotoScene));
        Assert.False(IsLoaded(World.MainScene));

        World.Setup();
        Launch(World.Suite);
        World.Click(OVRInput.Button.Back);
        World.Wait(0.5f);
        World.Pointed(World.Photo.name).OnSelected.Invoke();
        World.Wait(5f);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Main, Launcher.mode);
        Assert.True(IsLoaded(World.MainScene));
        Assert.False(IsLoaded(World.PhotoScene));
    }

    [Fact]
    public void ExperiencesSwitchedOffCannotBeSelected()
    {
        // While experiences are switched off, a selection leaves the main scene as it was;
        // switching them back on restores launching.
        Launcher.SetExperiencesActive(false);
        World.Pointed(World.Photo.name).OnSelected.Invoke();
        World.Wait(5f);
        Assert.True(IsLoaded(World.MainScene));
        Assert.Equal(ExperienceLauncher.ExperienceMode.Main, Launcher.mode);

        Launcher.SetExperiencesActive(true);
        Launch(World.Photo);
        Assert.Equal(ExperienceLauncher.ExperienceMode.Photo, Launcher.mode);
    }
}
