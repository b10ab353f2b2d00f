// Stand-in for Unity's engine: Application, SystemInfo, Screen and the platform/language enums.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
        Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public static class Application
    {
        // Setting: UNITY_DATA_PATH moves persistentDataPath (and so PlayerPrefs) to another folder.
        public const string DataPathSetting = "UNITY_DATA_PATH";

        // The game is a phone game, built for Android (its Google Play path).
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathSetting);
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity_player_data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The folder the player's data (Resources/) sits in, without a trailing slash.
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        // The player settings that would hold the bundle version are not part of the project.
        public static string version => "1.0";

        // Unity reads the language of the operating system; here the process's UI culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
                while (!culture.IsNeutralCulture && !culture.Parent.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                string name = culture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class SystemInfo
    {
        // Setting: UNITY_DEVICE_ID overrides the device id; by default it is a hash of the machine name.
        public const string DeviceIdSetting = "UNITY_DEVICE_ID";

        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable(DeviceIdSetting);
                if (!string.IsNullOrEmpty(id)) return id;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel => "PC";

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        // A 9:16 portrait phone screen, as the game's UI is laid out for.
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
