/*
 * Loads audio clips from Resources at Awake into a name-keyed table per SoundType and plays them
 * on a fixed set of AudioSources. Background clips and random picks go to BackgroundAudio, UI and
 * Farm clips share the AudioSources list by index, and index -1 selects RepeatAudioSource. Stop
 * clears the source's clip as well as stopping it.
 */
namespace Game.Scripts.MonoBehaviours
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    [Serializable]
    public class SoundHolder
    {
        public string Folder;
        public SoundType Type;
        /// <summary>
        /// File names under Folder; each name is also the key that Play looks up.
        /// </summary>
        public List<string> Sounds;
    }
    public class SoundManager : MonoBehaviour
    {
        public AudioSource BackgroundAudio;
        public AudioSource RepeatAudioSource;
        public List<AudioSource> AudioSources;

        [Header("UI Sound")]
        public string Path;
        public List<SoundHolder> Holders;

        /// <summary>
        /// Holds one table for each SoundType value once Init has run.
        /// </summary>
        private readonly Dictionary<SoundType, Dictionary<string, AudioClip>> _audioClipsDictionary 
            = new Dictionary<SoundType, Dictionary<string, AudioClip>>();

        
        private void Awake()
        {
            Init();
        }


        public void Play(SoundType type, string soundName, int sourceIndex = 0)
        {
            if (!_audioClipsDictionary.TryGetValue(type, out var dict))
            {
                return;
            }

            // The name is ignored here: a random clip of the Random type plays on BackgroundAudio,
            // replacing what was there.
            if (type == SoundType.Random)
            {
                SetAndPlay(BackgroundAudio,  dict.ElementAt(UnityEngine.Random.Range(0, dict.Count)).Value);
                return;
            }
            
            // A missing name is only logged; clip is then null and SetAndPlay leaves the source as
            // it was.
            if (!dict.TryGetValue(soundName, out AudioClip clip))
            {
                Debug.Log($"Clip with name \" {soundName} \" not found)");
            }

            switch (type)
            {
                case SoundType.Farm:
                case SoundType.UI:
                    // UI and Farm share the list, so a UI sound on index 1 replaces a Farm sound
                    // on index 1.
                    if (sourceIndex == -1)
                    {
                        SetAndPlay(RepeatAudioSource,clip);
                    }
                    else
                    {
                        SetAndPlay(AudioSources[sourceIndex], clip);
                    }

                    break;
                case SoundType.Background:
                    SetAndPlay(BackgroundAudio, clip);
                    break;
            }
        }

        public void Stop(SoundType type, int sourceIndex = 0)
        {
            switch (type)
            {
                // -1 stops the repeat source, as Play sends it there.
                case SoundType.UI:
                    var source = sourceIndex == -1 ? RepeatAudioSource : AudioSources[sourceIndex];
                    source.Stop();
                    source.clip = null;
                    break;
                case SoundType.Background:
                    BackgroundAudio.Stop();
                    BackgroundAudio.clip = null;
                    break;
                // Random clips play on BackgroundAudio, so they are stopped with
                // SoundType.Background.
                case SoundType.Random:
                    break;
                case SoundType.Farm:
                    source = sourceIndex == -1 ? RepeatAudioSource : AudioSources[sourceIndex];
                    source.Stop();
                    source.clip = null;
                    break;
            }
        }

        /// <summary>
        /// Tables exist for every enum value before loading, so each holder finds its type's table.
        /// </summary>
        private void Init()
        {
            List<SoundType> values =  Enum.GetValues(typeof(SoundType)).OfType<SoundType>().ToList();
            foreach (SoundType value in values)
            {
                _audioClipsDictionary.Add(value, new Dictionary<string, AudioClip>());
            }
            
            LoadHolders();
        }

        private void LoadHolders()
        {
            foreach (SoundHolder holder in Holders)
            {
                if (!_audioClipsDictionary.TryGetValue(holder.Type, out Dictionary<string, AudioClip> sounds))
                {
                    continue;
                }

                foreach (string sound in holder.Sounds)
                {
                    // Example: Path "Audio", Folder "UI" and sound "BackButton" load
                    // Resources/Audio/UI/BackButton.
                    AudioClip clip = LoadSound(Path, holder.Folder, sound);

                    if (clip == null)
                    {
                        Debug.LogWarning($"Sound with name: \"{sound}\" and path: \"{holder.Folder}\"");
                    }

                    if (clip != null)
                    {
                        // Duplicate names within a type keep the first clip; the same name under
                        // another type is a separate entry.
                        if (sounds.ContainsKey(sound))
                        {
                            Debug.LogWarning($"Sound with name: {sound} already added");
                            continue;
                        }

                        sounds.Add(sound, clip);
                    }
                }
            }
        }

        /// <summary>
        /// A null clip leaves the source's current clip and playback as they were.
        /// </summary>
        private void SetAndPlay(AudioSource source, AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
                
            source.clip = clip;
            source.Play();
        }
        
        private AudioClip LoadSound(string path, string folder, string soundName)
        {
            return Resources.Load<AudioClip>($"{path}/{folder}/{soundName}");
        }
    }
}
