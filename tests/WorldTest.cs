using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one world, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh world, as the start sets it up.
/// </summary>
public abstract class WorldTest
{
    protected WorldTest()
    {
        World.Setup();
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static ExperienceLauncher Launcher { get { return ExperienceLauncher.Instance; } }

    protected static bool IsLoaded(string scene)
    {
        return SceneManager.GetSceneByName(scene).isLoaded;
    }

    /// <summary>
    /// The pointer selects the experience's object, then the launch is given time to finish.
    /// </summary>
    protected static void Launch(ExperienceData experience)
    {
        World.Pointed(experience.name).OnSelected.Invoke();
        World.Wait(5f);
    }
}
