// Stand-in for Mono.Android's Android.Media: the sound pool and the audio manager. Nothing is
// heard; each play, stop, pause and resume is printed as a "sound:" line, and the volume and rate
// of each stream are kept for "screen". Sound and stream ids count from 1 in each pool.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;

namespace Android.Media
{
    public enum Stream
    {
        Music = 3,
    }

    public class AudioManager : Java.Lang.Object
    {
        private const int MaxMusicVolume = 15;
        private readonly int _musicVolume = 10;

        internal AudioManager()
        {
        }

        public virtual int GetStreamMaxVolume(Stream streamType)
        {
            // The maximum is fixed at 15 for every stream type. On Android it depends on the
            // device and the stream.
            return MaxMusicVolume;
        }

        public virtual int GetStreamVolume(Stream streamType)
        {
            // The volume is always 10 for any stream, and nothing here changes it. Android reports
            // the stream's current level as the user set it.
            return _musicVolume;
        }

        public virtual void UnloadSoundEffects()
        {
            Device.Print("sound: effects unloaded");
        }
    }

    public class SoundPool : Java.Lang.Object
    {
        private readonly int _maxStreams;
        private readonly List<Sample> _samples = new List<Sample>();
        private readonly List<Playing> _streams = new List<Playing>();
        private int _lastStreamId;
        private bool _released;

        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
            _maxStreams = maxStreams;
            Device.SoundPools.Add(this);
        }

        /// <summary> Loads a raw resource (a WAV file); returns its sound id. </summary>
        public virtual int Load(Context context, int resId, int priority)
        {
            string path = context.Resources.FileOf(resId, "Raw");
            // The file is read at once to get its length, and it must be laid out as a WAV file.
            // Android's SoundPool loads asynchronously and reports through a load-complete
            // listener.
            _samples.Add(new Sample { Name = Path.GetFileNameWithoutExtension(path), Milliseconds = WavMilliseconds(path) });
            return _samples.Count;
        }

        /// <summary>
        /// Starts a stream and returns its id, or 0 when the sound is not loaded or every stream is
        /// busy with sounds of higher priority. loop -1 repeats until stopped.
        /// </summary>
        public virtual int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            Prune();
            if (_released || soundID < 1 || soundID > _samples.Count)
            {
                return 0;
            }
            if (_streams.Count >= _maxStreams)
            {
                Playing lowest = _streams.OrderBy(s => s.Priority).First();
                if (lowest.Priority > priority)
                {
                    return 0;
                }
                Stop(lowest.Id);
            }
            var stream = new Playing
            {
                Id = ++_lastStreamId,
                Sample = _samples[soundID - 1],
                Priority = priority,
                Loop = loop,
                Left = Clamp(leftVolume, 0, 1),
                Right = Clamp(rightVolume, 0, 1),
                Rate = Clamp(rate, 0.5f, 2f),
            };
            stream.RemainingMs = loop < 0 ? double.PositiveInfinity : stream.Sample.Milliseconds * (loop + 1) / stream.Rate;
            stream.EndsAt = Device.Clock + stream.RemainingMs;
            _streams.Add(stream);
            Device.Print("sound: play " + stream.Sample.Name + " stream " + stream.Id + " loop " + loop + " " + Levels(stream));
            return stream.Id;
        }

        public virtual void SetVolume(int streamID, float leftVolume, float rightVolume)
        {
            Playing stream = Find(streamID);
            if (stream != null)
            {
                stream.Left = Clamp(leftVolume, 0, 1);
                stream.Right = Clamp(rightVolume, 0, 1);
            }
        }

        public virtual void SetRate(int streamID, float rate)
        {
            Playing stream = Find(streamID);
            if (stream != null)
            {
                // Only the rate shown in the log and by Describe changes. The end time worked out
                // in Play is kept, so the stream still stops when its starting rate says. On
                // Android a faster rate ends the sound sooner.
                stream.Rate = Clamp(rate, 0.5f, 2f);
            }
        }

        public virtual void Stop(int streamID)
        {
            Playing stream = Find(streamID);
            if (stream != null)
            {
                _streams.Remove(stream);
                Device.Print("sound: stop stream " + streamID);
            }
        }

        /// <summary> Pauses every playing stream; AutoResume resumes exactly these. </summary>
        public virtual void AutoPause()
        {
            Prune();
            foreach (Playing stream in _streams.Where(s => !s.Paused))
            {
                stream.Paused = true;
                stream.RemainingMs = stream.EndsAt - Device.Clock;
                Device.Print("sound: pause stream " + stream.Id);
            }
        }

        public virtual void AutoResume()
        {
            foreach (Playing stream in _streams.Where(s => s.Paused))
            {
                stream.Paused = false;
                stream.EndsAt = Device.Clock + stream.RemainingMs;
                Device.Print("sound: resume stream " + stream.Id);
            }
        }

        public virtual void Release()
        {
            _streams.Clear();
            _samples.Clear();
            _released = true;
            Device.SoundPools.Remove(this);
            Device.Print("sound: release");
        }

        /// <summary> One line per stream still playing or paused, for "screen". </summary>
        internal IEnumerable<string> Describe()
        {
            Prune();
            return _streams.Select(s => "sound: stream " + s.Id + " " + s.Sample.Name + (s.Paused ? " paused" : " playing") + (s.Loop < 0 ? " looping " : " ") + Levels(s));
        }

        private Playing Find(int streamID)
        {
            Prune();
            return _streams.FirstOrDefault(s => s.Id == streamID);
        }

        /// <summary> Streams that have played to their end are gone. </summary>
        private void Prune()
        {
            _streams.RemoveAll(s => !s.Paused && s.EndsAt <= Device.Clock);
        }

        private static string Levels(Playing stream)
        {
            return string.Format(CultureInfo.InvariantCulture, "volume {0:0.00}/{1:0.00} rate {2:0.00}", stream.Left, stream.Right, stream.Rate);
        }

        private static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary> The length of a PCM WAV file: its data bytes over its byte rate. </summary>
        private static double WavMilliseconds(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.ReadBytes(12);
                int byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string chunk = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    if (chunk == "fmt ")
                    {
                        byte[] format = reader.ReadBytes(size);
                        byteRate = BitConverter.ToInt32(format, 8);
                    }
                    else if (chunk == "data")
                    {
                        return size * 1000.0 / byteRate;
                    }
                    else
                    {
                        reader.BaseStream.Seek(size, SeekOrigin.Current);
                    }
                }
                throw new InvalidDataException(path + " has no sound data");
            }
        }

        private sealed class Sample
        {
            internal string Name;
            internal double Milliseconds;
        }

        private sealed class Playing
        {
            internal int Id;
            internal Sample Sample;
            internal int Priority;
            internal int Loop;
            internal float Left;
            internal float Right;
            internal float Rate;
            internal bool Paused;
            internal double RemainingMs;
            internal double EndsAt;
        }
    }
}
