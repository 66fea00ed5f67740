using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine and GameConstants are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an unloaded scene with time running, and reads the log of src/ and the
/// stand-ins.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected StringWriter log = new StringWriter();
    protected GamePlayScene scene;
    protected GamePlayScript game => scene.game;

    protected SceneTest()
    {
        Engine.Unload();
        Time.timeScale = 1;
        Console.SetOut(log);
    }

    public void Dispose() => Engine.Unload();

    // The GamePlay scene for level, built but not loaded, so a test can add to it as a scene would.
    protected void Build(int level)
    {
        GameConstants.currentLevelNumber = level;
        scene = new GamePlayScene();
    }

    // Loads it and presses the objective's OK.
    protected void Play()
    {
        scene.Load();
        GamePlayScene.Run(0.5f);
        game.HideObjective();
    }

    protected int Count(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    protected static GameObject Thing(string name, string tag = "Untagged")
    {
        GameObject thing = new GameObject(name) { tag = tag };
        thing.AddComponent<Collider>();
        return thing;
    }

    // Enters the zone and stays for steps physics steps.
    protected static void Park(GameObject zone, GameObject vehicle, int steps)
    {
        GamePlayScene.Contact("OnTriggerEnter", vehicle, zone);
        for (int i = 0; i < steps; i++)
        {
            GamePlayScene.Contact("OnTriggerStay", vehicle, zone);
            Engine.Frame(0.02f);
        }
    }
}
