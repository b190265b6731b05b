using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a test as the start does: a clean engine and profile, the scenes registered, one loaded.
/// </summary>
public static class Play
{
    public static void Load(string scene)
    {
        Engine.Reset();
        Random.InitState(1);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), $"stickman-prefs-{System.Environment.ProcessId}.json");
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }
}
