using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh scene 0, built by the host's builder, through the stand-in's frames.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Fresh();
    }

    protected static void Fresh()
    {
        // Empties the last scene and lets go of its held buttons before building anew.
        SceneManager.builders[0] = () => { };
        SceneManager.LoadScene(0);
        Input.held.Clear();
        Input.axes.Clear();
        Engine.Step();
        Time.time = 0;
        GameManager.isPaused = GameManager.isStarted = GameManager.gameOver = false;
        GameManager.points = 0;
        SceneManager.builders[0] = Scene.Build;
        SceneManager.LoadScene(0);
    }

    // Runs frames with buttons held and axes set ("Name=value").
    protected static void Run(int frames, params string[] input)
    {
        foreach (var word in input)
        {
            var parts = word.Split('=');
            if (parts.Length == 2)
                Input.axes[parts[0]] = float.Parse(parts[1]);
            else
                Input.held.Add(word);
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
        Input.axes.Clear();
        Input.held.Clear();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    protected static void Turned(Quaternion expected, Transform actual)
    {
        Near(expected * new Vector3(0, 0, 1), actual.forward);
        Near(expected * Vector3.up, actual.up);
    }

    protected static Transform[] Roots(string name) => Engine.roots.Where(t => t.gameObject.name == name).ToArray();
}
