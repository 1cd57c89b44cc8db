// Stand-in for the engine's platform and device services: the console log, Application, the
// Android bridge and the social (leaderboard and achievements) service of a local user. Each
// prints one line of what the device would do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            Debug.Log("open url: " + url);
        }

        /// <summary>Destroys the scene and builds the named one again at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Host.RequestLoad(name);
        }
    }

    public class AndroidJavaObject
    {
        protected readonly string name;

        public AndroidJavaObject(string name)
        {
            this.name = name;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("android: " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(name + "." + fieldName);
        }
    }

    /// <summary>The player signed in to the social service.</summary>
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("social: signed in");
            callback(true);
        }
    }

    public static class Social
    {
        private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static LocalUser localUser { get; } = new LocalUser();

        /// <summary>The board keeps the best score it was sent.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long best) || score > best)
            {
                scores[board] = score;
                Debug.Log("social: new best on " + board + ": " + score);
            }
            callback(true);
        }

        public static void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            if (!achievements.TryGetValue(achievement, out double old) || progress > old)
            {
                achievements[achievement] = progress;
                Debug.Log("social: achievement " + achievement + " at " + progress + "%");
            }
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("leaderboards: " + (scores.Count == 0 ? "no scores" : string.Join(", ", scores.Select(s => s.Key + " " + s.Value))));
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%"))));
        }
    }
}
