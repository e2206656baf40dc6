/*
 * Stores the app's settings as one JSON object of string keys and string values, in a file under
 * the local application data folder. Each getter reads and parses the whole file. Each setter
 * reads it, replaces one key and writes the whole object back. Both run under one lock, so reads
 * and writes within this process do not interleave. Flags are kept as the text of bool.ToString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace HydraCrossPlatform.Helpers
{
    /// <summary>
    /// The app's settings, kept in a file in the app's data folder so they last across runs.
    /// </summary>
    public static class Settings
    {
        const string FileName = "Settings.json";
        static readonly object FileLock = new object();

        public static bool IsLicenseAccepted
        {
            // A missing key gives null, which is not "True", so a flag that was never set reads as
            // false.
            get { return GetValue(nameof(IsLicenseAccepted)) == bool.TrueString; }
            set { SetValue(nameof(IsLicenseAccepted), value.ToString()); }
        }

        public static bool LoggerEnabled
        {
            get { return GetValue(nameof(LoggerEnabled)) == bool.TrueString; }
            set { SetValue(nameof(LoggerEnabled), value.ToString()); }
        }

        public static string HydraDBPath
        {
            // An unset or null path reads as an empty string rather than null.
            get { return GetValue(nameof(HydraDBPath)) ?? string.Empty; }
            set { SetValue(nameof(HydraDBPath), value); }
        }

        public static string PlutoDBPath
        {
            get { return GetValue(nameof(PlutoDBPath)) ?? string.Empty; }
            set { SetValue(nameof(PlutoDBPath), value); }
        }

        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), FileName); }
        }

        static Dictionary<string, string> Read()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            // A file holding JSON null is replaced by an empty dictionary. Content that is not a
            // JSON object of strings makes the deserializer throw, and the exception reaches the
            // property's caller.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        static string GetValue(string key)
        {
            lock (FileLock)
            {
                string value;
                return Read().TryGetValue(key, out value) ? value : null;
            }
        }

        static void SetValue(string key, string value)
        {
            lock (FileLock)
            {
                Dictionary<string, string> values = Read();
                // The indexer adds or overwrites, so setting a key twice leaves one entry with the
                // latest value.
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }
}
