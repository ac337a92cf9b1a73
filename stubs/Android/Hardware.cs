// Stand-in for Mono.Android's Android.Hardware: the phone's accelerometer. The device's "tilt"
// command is a reading, delivered to the listeners registered for it at that moment.
using System.Collections.Generic;
using Android.Host;

namespace Android.Hardware
{
    public interface ISensorEventListener
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public enum SensorType
    {
        Accelerometer = 1,
    }

    public enum SensorDelay
    {
        Ui = 2,
    }

    public enum SensorStatus
    {
        AccuracyHigh = 3,
    }

    public class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type)
        {
            Type = type;
        }

        public SensorType Type { get; private set; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, float[] values)
        {
            Sensor = sensor;
            Values = values;
        }

        public Sensor Sensor { get; private set; }
        public IList<float> Values { get; private set; }
    }

    public class SensorManager : Java.Lang.Object
    {
        private readonly Sensor _accelerometer = new Sensor(SensorType.Accelerometer);
        private readonly List<ISensorEventListener> _listeners = new List<ISensorEventListener>();

        internal SensorManager()
        {
        }

        /// <summary> The phone has an accelerometer and no other sensor. </summary>
        public virtual Sensor GetDefaultSensor(SensorType type)
        {
            return type == SensorType.Accelerometer ? _accelerometer : null;
        }

        /// <summary>
        /// This stub ignores rateUs and sends readings only when the device delivers them, unlike
        /// Android, which samples at about the rate asked.
        /// </summary>
        public virtual bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
        {
            if (sensor != _accelerometer)
            {
                return false;
            }
            _listeners.Add(listener);
            return true;
        }

        public virtual void UnregisterListener(ISensorEventListener listener)
        {
            _listeners.RemoveAll(l => l == listener);
        }

        /// <summary> Sends one accelerometer reading; returns how many listeners got it. </summary>
        internal int Deliver(float[] values)
        {
            var e = new SensorEvent(_accelerometer, values);
            ISensorEventListener[] listeners = _listeners.ToArray();
            foreach (ISensorEventListener listener in listeners)
            {
                Device.Deliver(() => listener.OnSensorChanged(e));
            }
            return listeners.Length;
        }
    }
}
