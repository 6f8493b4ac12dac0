using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, empty PlayerPrefs and time scale 1, with the start's
/// scenes registered.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        Scenes.Register();
        Scenes.Mode = null;
    }

    // Builds the scene at the end of one frame; the next frame starts it.
    protected static void Open(string scene)
    {
        Application.LoadLevel(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    // Any object of the scene by name, shown or hidden.
    protected static GameObject Named(string name) => Engine.Objects.First(g => g.name == name);

    protected static Levels Button(int level) => Named(level.ToString()).GetComponent<Levels>();
}
