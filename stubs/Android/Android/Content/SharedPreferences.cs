// Stands in for Android.Content.ISharedPreferences (Mono.Android): named key/value files kept in
// <app data>/shared_prefs/<name>.xml in Android's own <map> format, so a second start finds what the first saved.
// Reading a key with a getter of another type throws ClassCastException, as on Android; PutString(key, null) removes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Android.Host;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        float GetFloat(string key, float defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        bool Commit();
    }

    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();

        readonly object gate = new object();
        readonly string file;
        readonly Dictionary<string, object> values;

        SharedPreferences(string file)
        {
            this.file = file;
            values = Load(file);
        }

        internal static SharedPreferences Get(string name)
        {
            var file = Path.Combine(AndroidHost.DataDir, "shared_prefs", name + ".xml");
            lock (open)
            {
                if (!open.TryGetValue(file, out var prefs))
                    open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        internal static void ForgetAll()
        {
            lock (open)
                open.Clear();
        }

        public string GetString(string key, string defValue) => Read(key, defValue);

        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);

        public int GetInt(string key, int defValue) => Read(key, defValue);

        public float GetFloat(string key, float defValue) => Read(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        T Read<T>(string key, T defValue)
        {
            lock (gate)
            {
                if (!values.TryGetValue(key, out var v))
                    return defValue;
                if (v is T t)
                    return t;
                throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        bool Apply(Dictionary<string, object> changes)
        {
            lock (gate)
            {
                foreach (var kv in changes)
                {
                    if (kv.Value == null)
                        values.Remove(kv.Key);
                    else
                        values[kv.Key] = kv.Value;
                }
                try
                {
                    Save();
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        static Dictionary<string, object> Load(string file)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(file))
                return result;
            var map = XDocument.Load(file).Root;
            foreach (var e in map.Elements())
            {
                var name = (string)e.Attribute("name");
                if (name == null)
                    continue;
                var value = (string)e.Attribute("value");
                // Elements of other kinds, such as Android's string sets, are dropped here, so the
                // next save leaves them out of the file.
                switch (e.Name.LocalName)
                {
                    case "string": result[name] = e.Value; break;
                    case "boolean": result[name] = value == "true"; break;
                    case "int": result[name] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": result[name] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "long": result[name] = long.Parse(value, CultureInfo.InvariantCulture); break;
                }
            }
            return result;
        }

        void Save()
        {
            var map = new XElement("map");
            foreach (var kv in values)
            {
                switch (kv.Value)
                {
                    case string s: map.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                    case bool b: map.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    case int i: map.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture)))); break;
                    case float f: map.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture)))); break;
                    case long l: map.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture)))); break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Android renames the old file to .bak and reads it back on load if it is left over.
            // Here .bak holds the new content and Load never looks at it.
            var temp = file + ".bak";
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(temp);
            File.Move(temp, file, true);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutFloat(string key, float value)
            {
                changes[key] = value;
                return this;
            }

            /// <summary>
            /// The pending changes are kept after a commit, so committing again reapplies them.
            /// Android's editor starts empty after each commit.
            /// </summary>
            public bool Commit() => owner.Apply(changes);
        }
    }
}
