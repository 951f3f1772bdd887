/*
 * Plays sound effects and music by clip name, each on its own child GameObject with an
 * AudioSource, so stopping a sound means destroying its child. Clips come from Resources under
 * Audio/Sounds and Audio/BGMs, keyed by clip name. The static property creates a host object on
 * first use when none exists, so it never returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GARTADOR
{
    public class SoundManager : MonoBehaviour
    {
        private Dictionary<string, AudioClip> Sounds;
        private Dictionary<string, AudioClip> BGMs;

        public static SoundManager _instance;
        public static SoundManager instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<SoundManager>();
                    // AddComponent runs Awake immediately, which already loads clips;
                    // LoadResource's null check keeps this second call from reloading.
                    _instance.LoadResource();
                }

                return _instance;
            }
        }

        void Awake()
        {
            LoadResource();
            // Awake points the static reference at this component even if the property had created
            // another manager earlier.
            _instance = this;
        }

        void OnDestroy()
        {
            _instance = null;
        }

        public void CallSound(string name, Vector3 vec)
        {
            AudioClip clip;
            if (Sounds.TryGetValue(name, out clip))
            {
                var go = new GameObject();
                // Parenting under the manager is what lets the Stop methods find this source
                // later.
                go.transform.SetParent(transform);
                go.transform.position = vec;
                var source = go.AddComponent<AudioSource>();
                source.clip = clip;
                source.Play();
            }
            else
            {
                Debug.Log("Sound Missing :" + name);
            }
        }

        public void CallBGM(string name, Vector3 vec)
        {
            AudioClip clip;
            if (BGMs.TryGetValue(name, out clip))
            {
                var go = new GameObject();
                go.transform.SetParent(transform);
                go.transform.position = vec;
                var source = go.AddComponent<AudioSource>();
                source.clip = clip;
                source.Play();
            }
            else
            {
                Debug.Log("BGM Missing :" + name);
            }

        }

        public void StopAllSE()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                // Sources are classified by clip name, so a name present in both tables is stopped
                // by either method.
                var name = transform.GetChild(i).GetComponent<AudioSource>().clip.name;
                if (Sounds.ContainsKey(name))
                {
                    // Destroy takes effect at the end of the frame, so childCount and indices stay
                    // stable during the loop.
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
        }

        public void StopAllBGM()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                var name = transform.GetChild(i).GetComponent<AudioSource>().clip.name;
                if (BGMs.ContainsKey(name))
                {
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
        }

        public void StopAll()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                GameObject.Destroy(transform.GetChild(i).gameObject);
            }
        }

        private void LoadResource()
        {
            // Both tables are rebuilt if either is missing; a repeated name within a folder keeps
            // the clip LoadAll returns last.
            if (Sounds == null || BGMs == null)
            {
                Sounds = new Dictionary<string, AudioClip>();
                foreach (AudioClip clip in Resources.LoadAll("Audio/Sounds", typeof(AudioClip)).Cast<AudioClip>())
                {
                    Sounds[clip.name] = clip;
                }

                BGMs = new Dictionary<string, AudioClip>();
                foreach (AudioClip clip in Resources.LoadAll("Audio/BGMs", typeof(AudioClip)).Cast<AudioClip>())
                {
                    BGMs[clip.name] = clip;
                }
            }
        }
    }
}
