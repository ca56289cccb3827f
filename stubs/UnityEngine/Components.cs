// Stand-in for the Unity engine's built-in components: Camera, MeshRenderer and Material, AudioSource,
// ParticleSystem, and the trigger colliders (Collider, SphereCollider, Rigidbody). No renderer, sound
// device or physics engine is here: each keeps the state that the game sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // Only the object's activeInHierarchy is checked here, not the camera's enabled
                // flag; Unity's Camera.main takes the first enabled camera tagged MainCamera.
                foreach (var go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c) return c;
                return null;
            }
        }

        /// <summary>Perspective projection: pixels from the bottom left, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float depth = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            float nx = local.x / (depth * tan * aspect), ny = local.y / (depth * tan);
            return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, local.z);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
        }

        public void SetTexture(string property, Texture value) => properties[property] = value;
        public void SetFloat(string property, float value) => properties[property] = value;
        public void SetColor(string property, Color value) => properties[property] = value;
        public Texture GetTexture(string property) => properties.TryGetValue(property, out var v) ? v as Texture : null;
        public float GetFloat(string property) => properties.TryGetValue(property, out var v) && v is float f ? f : 0f;
        public Color GetColor(string property) => properties.TryGetValue(property, out var v) && v is Color c ? c : new Color(0, 0, 0, 0);
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        Material ownMaterial;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            // Reading or setting material leaves sharedMaterial unchanged in this stub. In Unity
            // the renderer switches to the new copy or to the assigned material, so sharedMaterial
            // returns that material afterwards.
            get { return ownMaterial ?? (ownMaterial = new Material(sharedMaterial)); }
            set { ownMaterial = value; }
        }

        internal override void AfterClone()
        {
            if (ownMaterial != null) { sharedMaterial = ownMaterial; ownMaterial = null; }
        }
    }

    /// <summary>No sound device: it keeps what would be heard (clip, pitch, mute, playing or paused).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float pitch = 1f;
        bool playing, paused;
        /// <summary>The clip that PlayOneShot played last.</summary>
        public AudioClip LastOneShot;

        public bool isPlaying => playing;
        /// <summary>Paused, so that UnPause goes on with the clip.</summary>
        public bool IsPaused => paused;
        public void Play() { playing = clip != null; paused = false; }
        public void Pause() { if (playing) { paused = true; playing = false; } }
        public void UnPause() { playing = paused; paused = false; }
        public void Stop() { playing = paused = false; }
        public void PlayOneShot(AudioClip oneShot) => LastOneShot = oneShot;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float startSpeedValue = 5f, startSizeValue = 1f, rateOverTimeValue = 10f;

        public bool isPlaying => playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Play(bool withChildren = true) => Each(withChildren, p => p.playing = true);
        public void Stop(bool withChildren = true) => Each(withChildren, p => p.playing = false);
        /// <summary>
        /// Does nothing, since no particles exist here; Unity's Clear removes the live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            act(this);
            if (!withChildren) return;
            foreach (Transform child in transform)
                if (child.GetComponent<ParticleSystem>() is ParticleSystem p) p.Each(true, act);
        }

        /// <summary>Writes into its system, as Unity's module structs do.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float startSpeed { get => system.startSpeedValue; set => system.startSpeedValue = value; }
            public float startSize { get => system.startSizeValue; set => system.startSizeValue = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rateOverTime { get => system.rateOverTimeValue; set => system.rateOverTimeValue = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual float WorldRadius => 0f;
        internal bool Overlaps(Collider other) =>
            Vector3.Distance(transform.position, other.transform.position) < WorldRadius + other.WorldRadius;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component { }
}
