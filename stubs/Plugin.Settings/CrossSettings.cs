// Stand-in for the Xam.Plugins.Settings package, which no registry serves here: only the members that
// src/Helpers/Settings.cs calls. Values are kept in a small file under the user's local application
// data folder, so they survive a restart of the app as a phone's settings do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        /// <summary>
        /// Returns nothing in this stub and has no optional file name parameter, unlike the
        /// package, whose AddOrUpdateValue takes one and returns a bool.
        /// </summary>
        void AddOrUpdateValue(string key, string value);
        void AddOrUpdateValue(string key, bool value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> settings = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => settings.Value;
    }

    class FileSettings : ISettings
    {
        readonly string path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Plugin.Settings", "settings.txt");
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public FileSettings()
        {
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path).Where(l => l.Contains("\t")))
                    values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool GetValueOrDefault(string key, bool defaultValue) =>
            bool.TryParse(GetValueOrDefault(key, null), out var value) ? value : defaultValue;

        public void AddOrUpdateValue(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
            }
        }

        public void AddOrUpdateValue(string key, bool value) => AddOrUpdateValue(key, value.ToString());
    }
}
