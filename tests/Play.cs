using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does: loads gameScene on its own saved-data file, then drives it
/// with taps, drags, focus and game time, and reads the screen and the printed lines.
/// </summary>
public static class Play
{
    private static StringWriter output;

    /// <summary>Starts from saved values given as key=value lines ("" is a first launch).</summary>
    public static void Start(string savedValues)
    {
        CryptoPlayerPrefs.path = Path.Combine(Path.GetTempPath(), "blocks-test-" + Guid.NewGuid() + ".prefs");
        File.WriteAllText(CryptoPlayerPrefs.path, savedValues.Replace(' ', '\n'));
        output = new StringWriter();
        Console.SetOut(output);
        Host.Errors.Clear();
        GameController.gameOver = true;
        GameController.canClickButtons = true;
        Host.RegisterScene(GameScene.Name, GameScene.Build);
        Host.LoadScene(GameScene.Name);
        Host.Frame();
        Host.Focus(true);
    }

    public static string Printed => output.ToString();

    public static List<string> Screen => Host.Screen();

    /// <summary>The first text on screen with this name, or null.</summary>
    public static string Text(string name)
    {
        string line = Screen.FirstOrDefault(l => l.StartsWith(name + ": \""));
        return line?.Substring(name.Length + 3, line.Length - name.Length - 4);
    }

    public static List<Vector2> Boxes(string name)
    {
        return Screen.Where(l => l.StartsWith(name + " @ ")).Select(l =>
        {
            string[] xy = l.Substring(name.Length + 3).Split(',');
            return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
        }).ToList();
    }

    /// <summary>Taps the named box as the player sees it; fails when it is not on screen.</summary>
    public static void Tap(string name, int index = 0)
    {
        List<Vector2> boxes = Boxes(name);
        Assert.True(boxes.Count > index, name + " is not on screen:\n" + string.Join("\n", Screen));
        Host.Tap(boxes[index].x, boxes[index].y);
    }

    public static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    public static int Saved(string key)
    {
        return CryptoPlayerPrefs.GetInt(key, -1);
    }
}
