// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: the
// context services, intents, shared preferences and resources the game uses, served by the device.
using System;
using Android.Content.Res;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string LayoutInflaterService = "layout_inflater";
        public const string SensorService = "sensor";
        public const string VibratorService = "vibrator";

        public virtual Context ApplicationContext
        {
            get { return Device.Application; }
        }

        public virtual Resources Resources
        {
            get { return Device.Resources; }
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return Device.GetSharedPreferences(name);
        }

        /// <summary> The service of that name, or null for a name the device does not offer. </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return new LayoutInflater(this);
                case VibratorService:
                    return Device.Vibrator;
                case SensorService:
                    return Device.SensorManager;
                case AudioService:
                    return Device.AudioManager;
                default:
                    return null;
            }
        }

        /// <summary> The values the attribute set gives for the attributes asked, in their order. </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            var values = new string[attrs.Length];
            for (int i = 0; i < attrs.Length; i++)
            {
                values[i] = View.AttributeValue(set, Device.Resources.NameOf(attrs[i], "Attribute"));
            }
            return new TypedArray(values);
        }

        /// <summary> Opens a screen, or hands a view intent to the outside world. </summary>
        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(intent);
        }
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
    }

    public interface ISharedPreferencesEditor
    {
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        internal readonly Type Component;
        internal readonly string Action;
        internal Android.Net.Uri Data;

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public virtual Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80,
    }

    public enum ScreenOrientation
    {
        Landscape = 0,
    }
}

namespace Android.Content.Res
{
    /// <summary> The app's resources; the device looks them up by the ids of the app's Resource class. </summary>
    public partial class Resources : Java.Lang.Object
    {
    }

    /// <summary> Attribute values read from a layout, by the index they were asked in. </summary>
    public class TypedArray : Java.Lang.Object
    {
        private string[] _values;

        internal TypedArray(string[] values)
        {
            _values = values;
        }

        public virtual bool GetBoolean(int index, bool defValue)
        {
            CheckRecycled();
            string value = _values[index];
            return value == null ? defValue : bool.Parse(value);
        }

        public virtual void Recycle()
        {
            CheckRecycled();
            _values = null;
        }

        private void CheckRecycled()
        {
            if (_values == null)
            {
                throw new InvalidOperationException("Cannot make calls to a recycled instance!");
            }
        }
    }
}
