// The stand-in servers' storage: everything they hold (accounts, tokens, people, EHRs,
// compositions, schedules, ...) lives in one JSON document saved to <folder>/state.json after
// every change, with uploaded files under <folder>/files. Seed data (partners, cities, services,
// professionals, medicines, ...) is read from the plain JSON files in data/.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class Store
    {
        public static readonly object Gate = new object();
        public static string Folder { get; private set; }
        public static JObject State { get; private set; }
        public static readonly Dictionary<string, JToken> Seed = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);

        private static string StatePath => Path.Combine(Folder, "state.json");
        public static string FilesFolder => Path.Combine(Folder, "files");

        public static void Open(string folder, string seedFolder)
        {
            lock (Gate)
            {
                Folder = folder;
                Directory.CreateDirectory(FilesFolder);
                State = File.Exists(StatePath) ? (JObject)Read(StatePath) : new JObject();

                Seed.Clear();
                if (Directory.Exists(seedFolder))
                    foreach (var file in Directory.GetFiles(seedFolder, "*.json"))
                        Seed[Path.GetFileNameWithoutExtension(file)] = Read(file);
            }
        }

        /// <summary>A JSON file as it is written: date-like strings stay strings.</summary>
        private static JToken Read(string path)
        {
            using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None })
                return JToken.Load(reader);
        }

        public static void Save()
        {
            var temp = StatePath + ".tmp";
            File.WriteAllText(temp, State.ToString(Formatting.Indented));
            File.Move(temp, StatePath, true);
        }

        /// <summary>A keyed collection of the state (created on first use).</summary>
        public static JObject Table(string name)
        {
            if (!(State[name] is JObject table))
                State[name] = table = new JObject();
            return table;
        }

        /// <summary>A list collection of the state (created on first use).</summary>
        public static JArray List(string name)
        {
            if (!(State[name] is JArray list))
                State[name] = list = new JArray();
            return list;
        }

        public static JArray SeedList(string name) => Seed.TryGetValue(name, out var t) && t is JArray a ? a : new JArray();

        /// <summary>Next number of a counter (ids that the app reads as integers).</summary>
        public static int Next(string counter)
        {
            var counters = Table("counters");
            var n = ((int?)counters[counter] ?? 0) + 1;
            counters[counter] = n;
            return n;
        }

        public static string NewId() => Guid.NewGuid().ToString();
    }
}
