// Part of the stand-in device: shared preferences, kept as Android keeps them, one XML file per
// name under the device's data folder (shared_prefs/NAME.xml), each value typed as written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace Android.Host
{
    internal sealed class Preferences : ISharedPreferences
    {
        private static readonly Dictionary<Type, string> JavaNames = new Dictionary<Type, string>
        {
            { typeof(bool), "boolean" },
            { typeof(float), "float" },
            { typeof(int), "int" },
            { typeof(long), "long" },
            { typeof(string), "string" },
        };

        private readonly string _path;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary> Loads the file if there is one. </summary>
        internal Preferences(string path)
        {
            _path = path;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (XElement entry in XDocument.Load(path).Root.Elements())
            {
                string name = (string)entry.Attribute("name");
                string value = (string)entry.Attribute("value");
                switch (entry.Name.LocalName)
                {
                    case "boolean":
                        _values[name] = bool.Parse(value);
                        break;
                    case "float":
                        _values[name] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "int":
                        _values[name] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "long":
                        _values[name] = long.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        // Any other tag, including Android's string set, is read as the element's
                        // text, so a set comes back as one string. Android keeps it as a set.
                        _values[name] = entry.Value;
                        break;
                }
            }
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Get(key, defValue);
        }

        public float GetFloat(string key, float defValue)
        {
            return Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Get(key, defValue);
        }

        public long GetLong(string key, long defValue)
        {
            return Get(key, defValue);
        }

        /// <summary> A value stored as another type fails as Java's cast does. </summary>
        private T Get<T>(string key, T defValue)
        {
            object value;
            if (!_values.TryGetValue(key, out value))
            {
                return defValue;
            }
            if (!(value is T))
            {
                throw new InvalidCastException("java.lang." + Boxed(value.GetType()) + " cannot be cast to java.lang." + Boxed(typeof(T)));
            }
            return (T)value;
        }

        private static string Boxed(Type type)
        {
            string name = JavaNames[type];
            return name == "int" ? "Integer" : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        private void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var map = new XElement("map", _values.OrderBy(v => v.Key, StringComparer.Ordinal).Select(v => Entry(v.Key, v.Value)));
            using (var writer = new StreamWriter(_path, false, new System.Text.UTF8Encoding(false)))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(writer);
            }
        }

        private static XElement Entry(string name, object value)
        {
            var entry = new XElement(JavaNames[value.GetType()], new XAttribute("name", name));
            if (value is string)
            {
                entry.Value = (string)value;
            }
            else
            {
                // A whole float such as 2f is written as value "2", where Android writes "2.0".
                // Both load back as the same float here.
                entry.Add(new XAttribute("value", Convert.ToString(value, CultureInfo.InvariantCulture).ToLowerInvariant()));
            }
            return entry;
        }

        /// <summary> Collects changes; nothing is kept or written until Commit. </summary>
        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly Preferences _preferences;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

            internal Editor(Preferences preferences)
            {
                _preferences = preferences;
            }

            public bool Commit()
            {
                foreach (KeyValuePair<string, object> change in _changes)
                {
                    _preferences._values[change.Key] = change.Value;
                }
                _changes.Clear();
                _preferences.Write();
                // Commit always returns true in this stub, and a failed write throws out of it.
                // Android's commit returns false when the write fails.
                return true;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutFloat(string key, float value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutLong(string key, long value)
            {
                return Put(key, value);
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }
        }
    }
}
