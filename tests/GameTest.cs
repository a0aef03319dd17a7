using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world with the host's scenes registered, as the start does.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        Console.SetOut(output);
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(0.1f);
    }

    protected static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active " + name);
        return go;
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static void Tap(string name)
    {
        Assert.True(Engine.Tap(Find(name)), "blocked");
    }

    protected static void Drag(string name, string target, int steps = 10)
    {
        Assert.True(Engine.Drag(Find(name), Find(target).transform.position, steps), "blocked");
    }

    /// <summary>Runs frames until the named object is shown and gives the seconds it took.</summary>
    protected static float Next(string name)
    {
        float t = 0;
        while (!Shown(name))
        {
            Engine.Step(Engine.FrameTime);
            t += Engine.FrameTime;
        }
        return t;
    }

    /// <summary>The clip that started last.</summary>
    protected static string Last()
    {
        return AudioSource.played[AudioSource.played.Count - 1];
    }

    protected static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }
}
