// Stand-in for the lookup half of Android.Content.Res.Resources: aapt's R class (the app's
// Resource class) names every resource, and each name is a file under the app's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Android.Content.Res
{
    public partial class Resources
    {
        private static readonly Dictionary<string, string> Folders = new Dictionary<string, string>
        {
            { "Layout", "layout/{0}.xml" },
            { "Drawable", "drawable/{0}.png" },
            { "Raw", "raw/{0}.wav" },
            { "Animation", "anim/{0}.xml" },
        };

        private readonly Dictionary<int, KeyValuePair<string, string>> _byValue = new Dictionary<int, KeyValuePair<string, string>>();
        private readonly Dictionary<string, int> _byName = new Dictionary<string, int>();
        private readonly string _folder;

        /// <summary> Reads every int constant of the R class's nested classes (Layout, Id, Drawable ...). </summary>
        internal Resources(Type resourceClass, string folder)
        {
            _folder = folder;
            foreach (Type kind in resourceClass.GetNestedTypes())
            {
                foreach (FieldInfo field in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.IsLiteral && field.FieldType == typeof(int))
                    {
                        int value = (int)field.GetRawConstantValue();
                        _byValue[value] = new KeyValuePair<string, string>(kind.Name, field.Name);
                        _byName[kind.Name + "/" + field.Name] = value;
                    }
                }
            }
        }

        /// <summary> The name of a resource of the given kind, as aapt named it. </summary>
        internal string NameOf(int id, string kind)
        {
            KeyValuePair<string, string> entry;
            if (!_byValue.TryGetValue(id, out entry) || entry.Key != kind)
            {
                throw new InvalidOperationException(string.Format("Resource ID #0x{0:x} is not a {1}", id, kind));
            }
            return entry.Value;
        }

        /// <summary> The id of a reference such as "@+id/start_button" or "@drawable/level_button". </summary>
        internal int IdOf(string reference)
        {
            string[] parts = reference.TrimStart('@', '+').Split('/');
            string kind = char.ToUpperInvariant(parts[0][0]) + parts[0].Substring(1);
            if (kind == "Anim")
            {
                kind = "Animation";
            }
            int id;
            if (!_byName.TryGetValue(kind + "/" + parts[1], out id))
            {
                throw new InvalidOperationException("No resource found that matches the given name: " + reference);
            }
            return id;
        }

        /// <summary> The file holding a resource of the given kind; it must exist. </summary>
        internal string FileOf(int id, string kind)
        {
            string path = Path.Combine(_folder, string.Format(Folders[kind], NameOf(id, kind)));
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("Resource ID #0x{0:x} has no file", id), path);
            }
            return path;
        }
    }
}
