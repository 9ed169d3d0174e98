// Stand-in for the Unity engine (audio, animator, navigation, physics and camera components; state only): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float lengthSeconds = 1f;
        public float length { get { return lengthSeconds; } }
        public static AudioClip Create(string name) { return new AudioClip { objName = name }; }
        public static AudioClip Create(string name, float length) { return new AudioClip { objName = name, lengthSeconds = length }; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f;
        public bool loop, mute, playOnAwake = true;
        public AudioClip clip;
        public AudioClip lastOneShot;
        public int oneShotCount;
        internal bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; oneShotCount++; }
        void Awake() { if (playOnAwake && clip != null) playing = true; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string lastTrigger;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { lastTrigger = name; triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        public void Play(string stateName) { lastTrigger = stateName; }
    }

    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, stoppingDistance, radius = 0.5f, height = 2f;
        public int walkableMask = -1;
        public bool updatePosition = true, updateRotation = true;
        internal Vector3 dest, vel;
        internal bool hasDest, stopped;
        public Vector3 velocity { get { return vel; } set { vel = value; } }
        public Vector3 destination { get { return hasDest ? dest : (transform != null ? transform.position : Vector3.zero); } set { SetDestination(value); } }
        public bool isStopped { get { return stopped; } set { stopped = value; if (value) vel = Vector3.zero; } }
        public bool hasPath { get { return hasDest && remainingDistance > stoppingDistance; } }
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public float remainingDistance { get { return hasDest ? Vector3.Distance(transform.position, dest) : 0f; } }
        public bool SetDestination(Vector3 target) { dest = target; hasDest = true; return true; }
        public void Stop() { isStopped = true; }
        public void Stop(bool stopUpdates) { isStopped = true; }
        public void Resume() { stopped = false; }
        public void ResetPath() { hasDest = false; vel = Vector3.zero; }
        public bool Warp(Vector3 p) { transform.position = p; return true; }
        void Update()
        {
            if (stopped || !hasDest) { vel = Vector3.zero; return; }
            Vector3 pos = transform.position, to = dest - pos;
            float dist = to.magnitude;
            if (dist <= Math.Max(stoppingDistance, 1e-4f)) { vel = Vector3.zero; return; }
            float step = speed * Time.deltaTime;
            Vector3 dir = to / dist;
            float move = Math.Min(step, dist - stoppingDistance);
            if (move < 0f) move = 0f;
            if (updatePosition) transform.position = pos + dir * move;
            if (updateRotation && (dir.x != 0f || dir.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
            vel = Time.deltaTime > 0f ? dir * (move / Time.deltaTime) : Vector3.zero;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public Vector3 velocity, angularVelocity, lastForce;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public void AddForce(Vector3 force) { lastForce = force; }
        public void AddForce(Vector3 force, ForceMode mode) { lastForce = force; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
    }

    // A collider is a sphere for the stand-in's trigger checks (Engine.CheckTriggers).
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual float LocalRadius { get { return 0.5f; } }
        internal Vector3 WorldCenter() { return transform.TransformPoint(LocalCenter); }
        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return LocalRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
        public Bounds bounds { get { float r = WorldRadius(); return new Bounds(WorldCenter(), Vector3.one * (2f * r)); } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return radius; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one, center;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return 0.5f * Math.Max(Math.Abs(size.x), Math.Max(Math.Abs(size.y), Math.Abs(size.z))); } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public Vector3 center;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return Math.Max(radius, height * 0.5f); } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, aspect = 16f / 9f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public float depth;
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in Engine.comps.ToArray())
                {
                    Camera cam = c as Camera;
                    if (cam == null || cam.destroyed || !cam.go.activeInHierarchy) continue;
                    if (cam.enabledFlag && cam.go.tag == "MainCamera") return cam;
                    if (first == null) first = cam;
                }
                return first;
            }
        }
        public static Camera current { get { return main; } }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = local.z;
            if (orthographic)
                return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, z);
            float d = Math.Abs(z) < 1e-6f ? 1e-6f : z;
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(local.x / (2f * tan * aspect * d) + 0.5f, local.y / (2f * tan * d) + 0.5f, z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * tan * aspect * v.z, (v.y - 0.5f) * 2f * tan * v.z, v.z);
            return transform.position + transform.rotation * local;
        }
    }
}
