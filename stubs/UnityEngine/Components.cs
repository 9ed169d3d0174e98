// Stand-in for the Unity engine (audio, animator, navigation, physics and camera components; state only): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name) { return new AudioClip { objName = name }; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, minDistance = 1f;
        public bool loop, playOnAwake = true;
        public AudioClip clip;
        public AudioClip lastOneShot;
        public int oneShotCount;
        internal bool playing;
        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// Playback never ends here: isPlaying stays true until Stop, even for a clip that does not
        /// loop. In Unity it turns false when such a clip finishes.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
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
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { lastTrigger = name; triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, stoppingDistance;
        public int walkableMask = -1;
        public bool updatePosition = true, updateRotation = true;
        internal Vector3 dest, vel;
        internal bool hasDest, stopped;
        public Vector3 velocity { get { return vel; } set { vel = value; } }
        public Vector3 destination { get { return hasDest ? dest : (transform != null ? transform.position : Vector3.zero); } set { SetDestination(value); } }
        public bool isStopped { get { return stopped; } set { stopped = value; if (value) vel = Vector3.zero; } }
        /// <summary>
        /// This is always PathComplete, and SetDestination always returns true, because no path is
        /// ever computed. Unity reports an invalid or partial path for a target it cannot reach.
        /// </summary>
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public bool SetDestination(Vector3 target) { dest = target; hasDest = true; return true; }
        public void Stop() { isStopped = true; }
        public void Resume() { stopped = false; }
        /// <summary>
        /// The agent moves in a straight line toward the destination at full speed at once. It
        /// ignores acceleration, walls, the navmesh and walkableMask, whereas Unity's agent
        /// accelerates along a computed path.
        /// </summary>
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

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    // A collider is a sphere for the stand-in's trigger checks (Engine.CheckTriggers).
    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual float LocalRadius { get { return 0.5f; } }
        internal Vector3 WorldCenter() { return transform.TransformPoint(LocalCenter); }
        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return LocalRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return radius; } }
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
        public float fieldOfView = 60f, aspect = 16f / 9f;
        public bool orthographic;
        public float orthographicSize = 5f;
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
    }
}
