// The host's part: loads gameScene, starts the time server stand-in and runs the game on commands
// typed one a line (see README.md). The app gains focus after the first frame and loses it at
// quit or at the end of input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // Start returns false when the port is already bound; the game still queries that address
        // below, so whatever program holds the port answers its time requests.
        if (!Ntp.NtpServer.Start("127.0.0.1", 123))
        {
            Console.WriteLine("time server: 127.0.0.1:123 is taken; asking whoever holds it");
        }
        // Set before the scene is built and loaded, so no script started in the first frame reads
        // the old server address.
        InternetTime.ntpServer = "127.0.0.1";
        Host.RegisterScene(GameScene.Name, GameScene.Build);
        Host.LoadScene(GameScene.Name);
        Host.Frame();
        Host.Focus(true);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces still split cleanly and a line of only
            // spaces gives no words and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                // When the word count or a number fails the guard, the command falls through to
                // default and prints the usage line; for example "tap 1,5 2" fails because "1,5"
                // does not parse.
                case "tap" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                    Host.Tap(x, y);
                    break;
                case "drag" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                    Host.Drag(x, y);
                    break;
                case "wait" when words.Length == 2 && Number(words[1], out float seconds):
                    Host.Wait(seconds);
                    break;
                case "show":
                    foreach (string item in Host.Screen())
                    {
                        Console.WriteLine(item);
                    }
                    break;
                case "focus" when words.Length == 2:
                    // Any word other than exactly "on" turns focus off, so "focus yes" drops
                    // focus.
                    Host.Focus(words[1] == "on");
                    break;
                case "quit":
                    Host.Focus(false);
                    return;
                default:
                    Console.WriteLine("commands: tap X Y | drag X Y | wait S | show | focus on|off | quit");
                    break;
            }
        }
        Host.Focus(false);
    }

    private static bool Number(string word, out float number)
    {
        // The invariant culture makes "0.5" parse the same on every machine locale;
        // NumberStyles.Float accepts a sign, a decimal point and an exponent but no thousands
        // separator.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }
}
