// Stand-in for the Unity engine's rendering, particles, animation and audio: not rebuilt, these only hold their values (audio prints what it plays).
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
        /// <summary>
        /// Reading material gives the array's own entry here, while Unity first gives the renderer
        /// its own copy, so a change here reaches anything else holding that Material.
        /// </summary>
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c && c.enabled) { return c; }
                }
                return null;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing, paused;
        internal float duration = 1f;

        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get { return system.duration; } set { system.duration = value; } }
        }

        public MainModule main { get { return new MainModule { system = this }; } }
        public bool isPlaying { get { if (destroyed) { throw new MissingReferenceException(name + " has been destroyed"); } return playing; } }
        public bool isPaused { get { return paused; } }
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) { playing = false; paused = true; } }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }

        /// <summary>Prints the clip's name as the speaker would play it.</summary>
        public void Play()
        {
            if (clip == null) { return; }
            // isPlaying stays true until Stop here, while in Unity it turns false once the clip
            // has played out.
            playing = true;
            Console.WriteLine("[sound] " + clip.name);
        }
        public void Stop() { playing = false; }
    }
}
