// Stand-in for Android.Hardware in Xamarin.Android: the sensor service, its sensors and their
// readings, which the host's part reports as the device's sensors would.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Hardware
{
    public enum SensorType
    {
        Proximity = 8,
    }

    public enum SensorDelay
    {
        Normal = 3,
    }

    public enum SensorStatus
    {
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    public class Sensor : Java.Lang.Object
    {
        public Sensor(SensorType type, float maximumRange)
        {
            Type = type;
            MaximumRange = maximumRange;
        }

        public SensorType Type { get; }
        public float MaximumRange { get; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        public SensorEvent(Sensor sensor, IList<float> values)
        {
            Sensor = sensor;
            Values = values;
        }

        public Sensor Sensor { get; }
        public IList<float> Values { get; }
    }

    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public interface ISensorEventListener2 : ISensorEventListener
    {
        void OnFlushCompleted(Sensor sensor);
    }

    public class SensorManager : Java.Lang.Object
    {
        readonly List<Sensor> sensors;
        readonly List<(ISensorEventListener Listener, Sensor Sensor)> listeners = new List<(ISensorEventListener, Sensor)>();

        public SensorManager(params Sensor[] sensors)
        {
            this.sensors = new List<Sensor>(sensors);
        }

        public Sensor GetDefaultSensor(SensorType type) => sensors.Find(s => s.Type == type);

        /// <summary>
        /// A listener registered again for the same sensor is kept once.
        /// </summary>
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriod)
        {
            if (sensor == null)
                return false;
            if (!listeners.Contains((listener, sensor)))
                listeners.Add((listener, sensor));
            return true;
        }

        /// <summary>
        /// Drops the listener from every sensor it was registered for.
        /// </summary>
        public void UnregisterListener(ISensorEventListener listener) => listeners.RemoveAll(l => l.Listener == listener);

        /// <summary>
        /// The device's sensor of that type reads the given values.
        /// </summary>
        public void Report(SensorType type, params float[] values)
        {
            var sensor = GetDefaultSensor(type);
            foreach (var (listener, _) in listeners.FindAll(l => l.Sensor == sensor))
                listener.OnSensorChanged(new SensorEvent(sensor, values));
        }
    }
}
