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

    /// <summary>Starts from saved values given as key=value pairs ("" is a first launch).</summary>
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
        // The menu settles before the player taps.
        Host.Wait(1f);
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

    /// <summary>Taps play and waits for the score to move in.</summary>
    public static void StartRound()
    {
        Tap("PlayButton");
        Host.Wait(0.5f);
    }

    /// <summary>Plays a round without tapping until its game-over screen has settled.</summary>
    public static void RoundToGameOver()
    {
        StartRound();
        WaitForGameOver();
    }

    /// <summary>Waits for the round to end and its game-over screen to settle.</summary>
    public static void WaitForGameOver()
    {
        WaitUntil(() => GameController.gameOver, 60f);
        Host.Wait(2f);
    }

    /// <summary>Leaves the game-over screen for the menu.</summary>
    public static void Continue()
    {
        Tap("ContinueButton");
        Host.Wait(1f);
    }

    public static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    /// <summary>Runs frames until the condition holds; fails after the given game time.</summary>
    public static void WaitUntil(Func<bool> condition, float maxSeconds)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < maxSeconds * 60f, "timed out:\n" + string.Join("\n", Screen));
            Host.Frame();
        }
    }

    public static int Number(string textName)
    {
        return int.Parse(Text(textName));
    }

    /// <summary>Taps a block the player can see; a frame passes when there is none.</summary>
    public static bool TapABlock()
    {
        List<Vector2> blocks = Boxes("Block");
        if (blocks.Count == 0)
        {
            Host.Frame();
            return false;
        }
        Host.Tap(blocks[0].x, blocks[0].y);
        return true;
    }

    /// <summary>Taps the middle of a block, a little below its pivot.</summary>
    public static void TapBlock(Vector3 pivot)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(pivot - new Vector3(0f, 0.4f, 0f));
        Host.Tap(p.x, p.y);
    }

    /// <summary>Drags over every gem lying on the floor.</summary>
    public static void DragOverGems()
    {
        foreach (GameObject gem in GameObject.FindGameObjectsWithTag("Gem"))
        {
            Vector3 p = Camera.main.WorldToScreenPoint(gem.transform.position);
            Host.Drag(p.x, p.y);
        }
        Host.Frame();
    }

    public static int Saved(string key)
    {
        return CryptoPlayerPrefs.GetInt(key, -1);
    }
}
