// Stand-in for Unity's platform services the game calls: Debug, Application, Screen, PlayerPrefs (kept
// in a JSON file in the working folder), Social (a local player, scores kept per board) and the
// inspector attributes. Pages opened and platform lists shown go to Engine.Shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            var line = kind + message;
            Engine.Logged.Add(line);
            Console.Error.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public static class Application
    {
        public static bool isEditor => false;
        /// <summary>
        /// Fixed values here; Unity reads the version and bundle identifier from the build's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        public static string identifier => "com.example.stickman";

        public static void OpenURL(string url) => Engine.Shown.Add("Opened " + url);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// The size changes at once and fullscreen is ignored; Unity applies a resolution switch
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The file the values are kept in, so that the next start finds them.</summary>
        public static string path = "PlayerPrefs.json";

        class Values
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Values values;
        static string loadedPath;

        static Values Load()
        {
            if (values == null || loadedPath != path)
            {
                loadedPath = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Values>(File.ReadAllText(path)) : new Values();
            }
            return values;
        }

        /// <summary>
        /// The file is rewritten on every set; Unity keeps changes in memory until PlayerPrefs.Save
        /// or the application quits.
        /// </summary>
        static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(values));

        public static int GetInt(string key, int defaultValue = 0) => Load().ints.TryGetValue(key, out var v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Load().strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Load().ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Load().strings[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values = new Values();
            loadedPath = path;
            Save();
        }
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            callback(true);
        }

        public static void ShowAchievementsUI() => Engine.Shown.Add("Achievements list shown");
        public static void ShowLeaderboardUI() => Engine.Shown.Add("Leaderboards shown");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Imported by the scripts, nothing taken from it.</summary>
    public class GameCenterPlatform
    {
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Imported by the scripts, nothing taken from it.</summary>
    public static class Assert
    {
    }
}

namespace UnityEngine.Animations
{
    /// <summary>Imported by the scripts, nothing taken from it.</summary>
    public class AimConstraint
    {
    }
}
