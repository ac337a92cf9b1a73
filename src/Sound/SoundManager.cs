using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Util;
using com.prilador.zentunnellite.Utils;


namespace com.prilador.zentunnellite.Sound
{
    /// <summary>
    /// All state is static; the instance holds none.
    /// </summary>
    public class SoundManager
    {
        private static SoundManager _instance;
        private static SoundPool _soundPool;
        private static Dictionary<Sound, int> _soundPoolMap;
        // The stream each sound last started, which volume, rate and stop act on.
        private static Dictionary<Sound, int> _streamMap;
        
        //Sounds should only get played if enabled is true
        private static bool _enabled = true;
        private static AudioManager _audioManager;

        private static Context _context;

        public enum Sound
        {
            Engine, LaserBlast, BotLaserBlast
        }

        private SoundManager()
        {
            BpLog.LogToWp(LogPriority.Info, "Init SoundManager", true);
        }

        // Get the SoundManager singleton
        public static SoundManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SoundManager();
            }

            return _instance;
        }

        //Initialize Sound Manager
        public static void InitSounds(Context theContext)
        {
            // Must run before any other member; only PlaySound checks for a missing map.
            _context = theContext;

            //Init the Soundpool again
            _soundPool = new SoundPool(15, Stream.Music, 0);

            //Init the map
            _soundPoolMap = new Dictionary<Sound, int>();
            _streamMap = new Dictionary<Sound, int>();

            //Init audio manager
            _audioManager = (AudioManager)_context.GetSystemService(Context.AudioService);
        }

        /**
         * Add a new Sound to the SoundPool
         *
         * @param Index - The Sound Index for Retrieval
         * @param SoundID - The Android ID for the Sound asset.
         * @param Priority - The priority of the sound.
		**/
        public static void AddSound(Sound sound, int soundId, int priority)
        {
            // Dictionary.Add throws on a duplicate sound, so LoadSounds runs once after each
            // InitSounds, which creates a fresh map.
            _soundPoolMap.Add(sound, _soundPool.Load(_context, soundId, priority));
        }
        
        public static void LoadSounds()
        {
            AddSound(Sound.Engine, Resource.Raw.PartialEngineSound, 1);
            AddSound(Sound.LaserBlast, Resource.Raw.LaserBlaster, 2);
            AddSound(Sound.BotLaserBlast, Resource.Raw.BotLaserBlast, 3);
        }

        /**
         * Play a given sound in the soundPool
         **/
        public static void PlaySound(Sound sound, float speed, int loop, float volume)
        {
            if (!_enabled || _soundPoolMap == null ) { return; } //if disabled, do nothing

            if (_soundPoolMap.ContainsKey(sound))
            {
                // Scales the caller's volume by the device music level: 10 of 15 with volume 1.2
                // gives 0.8, while volume 1.8 gives 1.2, which is clamped to 1.
                float streamVolume = _audioManager.GetStreamVolume(Stream.Music);
                streamVolume = streamVolume / _audioManager.GetStreamMaxVolume(Stream.Music);
                streamVolume = streamVolume * volume;
                //check the ranges
                if (streamVolume > 1)
                {
                    streamVolume = 1;
                }
                // The game's own setting is applied after the clamp, so it scales the limited
                // value.
                streamVolume = streamVolume * WorldData.GetVolume();

                // Loop goes straight to SoundPool: 0 plays once, -1 repeats until stopped.
                _streamMap[sound] = _soundPool.Play(_soundPoolMap[sound], streamVolume, streamVolume, 1, loop, speed);
            }
        }

				/**
				 * Sepcific volume for a sound
				 **/
				public static void SetVolume(Sound sound, float volume)
				{
					if (!_enabled) { return; } //if disabled, do nothing
					
					if (_streamMap.ContainsKey(sound))
					{
						float streamVolume = _audioManager.GetStreamVolume(Stream.Music);
						streamVolume = streamVolume / _audioManager.GetStreamMaxVolume(Stream.Music);
						streamVolume = streamVolume * volume;
						//check the ranges
						if (streamVolume > 1)
						{
							streamVolume = 1;
						}
						streamVolume = streamVolume * WorldData.GetVolume();
						
						_soundPool.SetVolume(_streamMap[sound], streamVolume, streamVolume);
					}
				}

        /**
         * Create a higher rate for a specific sound
         **/
        public static void SetRate(Sound sound, float rate)
        {
            if (!_enabled) { return; } //if disabled, do nothing

            if (_streamMap.ContainsKey(sound))
            {
                _soundPool.SetRate(_streamMap[sound], rate);
            }
        }

        /**
         * Stop a Sound
         **/
        public static void StopSound(Sound sound)
        {
            // Not gated by the enabled flag, so playing sounds can still be stopped.
            if (_streamMap.ContainsKey(sound))
            {
                _soundPool.Stop(_streamMap[sound]);
            }
        }

        /**
         * Pause any sound currently playing in the SoundPool.
         **/
        public static void PauseAllSounds()
        {
            _soundPool.AutoPause();
        }

        /**
         * Resume any currently paused sounds in the SoundPool
         **/
        public static void ResumeAllSounds()
        {
            _soundPool.AutoResume();
        }

        /**
         * Dump the SoundPool, normally called when the game App should finish. 
         **/
        public static void Cleanup()
        {
            _soundPool.Release();
            // Until InitSounds runs again, pause and resume throw, while play, volume, rate and
            // stop find an empty map and do nothing.
            _soundPool = null;
            _soundPoolMap.Clear();
            _streamMap.Clear();

            _audioManager.UnloadSoundEffects();

            _instance = null;
        }

    }

   
}
