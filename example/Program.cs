// The start: plays the engine's part for the walkthrough. Sets the world up, then reads commands
// from standard input, one a line, runs each and then a frame; "quit" or the end of input quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Program
{
    public static void Main()
    {
        World.Setup();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line.Trim());
            EngineLoop.Frame(World.FrameTime);
        }
        EngineLoop.Quit();
    }

    static void Run(string line)
    {
        switch (line)
        {
            case "": return;
            case "press back": World.Click(OVRInput.Button.Back); return;
            case "press one": World.Click(OVRInput.Button.One); return;
            case "headset on": OVRPlugin.userPresent = true; return;
            case "headset off": OVRPlugin.userPresent = false; return;
            case "pause": EngineLoop.Pause(true); return;
            case "resume": EngineLoop.Pause(false); return;
            case "foveation": UnityEngine.Object.FindObjectOfType<DisplayManager>().CycleFoveationLevel(); return;
            case "frequency": UnityEngine.Object.FindObjectOfType<DisplayManager>().CycleDisplayFrequency(); return;
            case "highest": UnityEngine.Object.FindObjectOfType<DisplayManager>().SetDisplayToHighest(); return;
            case "experiences on": ExperienceLauncher.Instance.SetExperiencesActive(true); return;
            case "experiences off": ExperienceLauncher.Instance.SetExperiencesActive(false); return;
            case "show": Show(); return;
        }
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "hover": Point(rest, i => i.OnHover); return;
            case "unhover": Point(rest, i => i.OnHoverExit); return;
            case "select": Point(rest, i => i.OnSelected); return;
            case "wait":
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    World.Wait(seconds);
                    return;
                }
                break;
        }
        Console.WriteLine("unknown command: " + line);
    }

    /// <summary>
    /// The pointer entering, leaving or clicking an experience object raises that event.
    /// </summary>
    static void Point(string name, Func<InteractableObject, UnityEvent> pointerEvent)
    {
        InteractableObject interactable = World.Pointed(name);
        if (interactable == null)
            Console.WriteLine("no experience object called " + name);
        else
            pointerEvent(interactable).Invoke();
    }

    /// <summary>
    /// What a person would see and hear.
    /// </summary>
    static void Show()
    {
        Transform player = GameObject.FindWithTag("Player").transform;
        Console.WriteLine("mode: " + ExperienceLauncher.Instance.mode);
        Console.WriteLine("scenes: " + string.Join(", ", World.Scenes.Keys.Where(s => SceneManager.GetSceneByName(s).isLoaded)));
        Console.WriteLine("fade: " + (World.Fade.GetBool("FadeOut") ? "faded out" : "clear"));
        Console.WriteLine("player: position " + player.position + ", rotation " + player.localEulerAngles);
        Console.WriteLine("skybox: " + Name(RenderSettings.skybox));
        foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
            Console.WriteLine("  " + Path(gameObject.transform) + Describe(gameObject));
        Console.WriteLine("prefs: " + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + " = " + p.Value)));
    }

    static string Describe(GameObject gameObject)
    {
        List<string> parts = new List<string>();
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            switch (component)
            {
                case Text text: parts.Add("text \"" + text.text + "\""); break;
                case TextMeshProUGUI text: parts.Add("text \"" + text.text + "\""); break;
                case Image image: parts.Add("sprite " + Name(image.sprite)); break;
                case Renderer renderer:
                    Material material = renderer.sharedMaterial;
                    parts.Add((renderer.enabled ? "shown" : "hidden") + " with material " + Name(material) + ", texture " + Name(material == null ? null : material.GetTexture("_MainTex")));
                    break;
                case Animator animator: parts.Add("animator " + string.Join(" ", animator.parameters.Select(p => p + "=" + animator.GetBool(p)))); break;
                case AudioSource audio: parts.Add("audio " + Name(audio.clip) + (audio.isPlaying ? " playing" : "")); break;
                case VideoPlayer video: parts.Add("video " + Name(video.clip) + " into " + Name(video.targetTexture) + (video.isPlaying ? " playing" : "")); break;
            }
        }
        return parts.Count == 0 ? "" : ": " + string.Join(", ", parts);
    }

    static string Path(Transform transform)
    {
        return transform.parent == null ? transform.gameObject.name : Path(transform.parent) + "/" + transform.gameObject.name;
    }

    static string Name(UnityEngine.Object asset)
    {
        return asset == null ? "none" : asset.name;
    }
}
