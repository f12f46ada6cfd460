// The tests' helper: a fresh scene through the start's own code, with its player prefs in a new temporary file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public static string AdsFile => "file://" + Path.Combine(AppContext.BaseDirectory, "adsettings.txt");

    public Scene scene;
    public string prefs;
    public string screen;

    /// <summary>settings, when given, is saved before the start, as a player who set them earlier.</summary>
    public Play(int seed = 1, string settings = null, string prefs = null, string ads = null)
    {
        this.prefs = prefs ?? Path.GetTempFileName();
        if (settings != null)
        {
            PlayerPrefs.FilePath = this.prefs;
            PlayerPrefs.SetString("SETTINGS", settings);
        }
        scene = new Scene(seed, this.prefs, ads ?? AdsFile);
        screen = scene.Print();
    }

    public MainGame Main => scene.main;
    public (int x, int z) Cell => (Mathf.RoundToInt(Main.player.targetPosition.x), Mathf.RoundToInt(Main.player.targetPosition.z));
    public string State => Scene.State;

    public Play Do(params string[] commands)
    {
        foreach (string command in commands) screen = scene.Run(command);
        return this;
    }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    public Play Until(Func<bool> condition, float seconds = 30)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60, "condition not met in time");
            scene.Frames(1);
        }
        screen = scene.Print();
        return this;
    }

    public string Line(string name) => screen.Split('\n').First(l => l.StartsWith(name + ":"));

    /// <summary>The tutorial's fixed rows, from the start to row 20.</summary>
    public static readonly string[] TutorialTo20 = Enumerable.Repeat("tap", 5).Concat(new[] { "swipe left", "swipe left" })
        .Concat(Enumerable.Repeat("tap", 5)).Concat(new[] { "swipe right", "swipe right", "swipe right" })
        .Concat(Enumerable.Repeat("tap", 5)).Concat(new[] { "swipe left", "swipe left" }).Concat(Enumerable.Repeat("tap", 5)).ToArray();
}
