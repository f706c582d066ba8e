// A plain stand-in for the Unity engine: the members that the game's scripts call, and the engine's
// part that they rely on. It draws and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);

    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object other) => other is Vector3 v && v == this;
    /// <summary>
    /// Every vector hashes to 0 in this stub, unlike Unity, which hashes from x, y and z.
    /// </summary>
    public override int GetHashCode() => 0;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
        var toTarget = target - current;
        return toTarget.magnitude <= maxDistanceDelta ? target : current + toTarget.normalized * maxDistanceDelta;
    }
}

public struct Quaternion {
    internal N.Quaternion Q;

    public static Quaternion identity => new() { Q = N.Quaternion.Identity };

    public static Quaternion LookRotation(Vector3 forward) {
        var f = forward.normalized;
        return new() { Q = N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(f.x, f.z), -MathF.Asin(f.y), 0) };
    }
}

public struct Color { }

public class AudioClip { }

public static class Random {
    static readonly System.Random Source = new();

    /// <summary>
    /// Never returns max here, because NextDouble stays below 1; Unity's float Range can return
    /// max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)Source.NextDouble() * (max - min);
    public static int Range(int min, int max) => Source.Next(min, max);
}

public static class Time {
    public static float timeScale = 1, deltaTime;
    internal static double Scaled, Real;

    public static float realtimeSinceStartup => (float)Real;
}

// The host sets what the pads, the screen and the scenes are, and ends its run on Application.Quit().
public static class Input {
    public static List<string> JoystickNames = new();
    public static Dictionary<string, float> Axes = new();
    public static HashSet<string> Keys = new();

    public static string[] GetJoystickNames() => JoystickNames.ToArray();
    /// <summary>
    /// An axis or key that was never set reads as 0 or false in this stub, where Unity throws an
    /// ArgumentException for names missing from its input settings.
    /// </summary>
    public static float GetAxis(string axisName) => Axes.GetValueOrDefault(axisName);
    public static bool GetKey(string name) => Keys.Contains(name);
}

public static class Screen {
    public static int width = 1920, height = 1080;
}

public static class Application {
    public static bool HasQuit;

    public static void Quit() => HasQuit = true;
}

public class GameObject {
    // The objects of the loaded scenes; prefabs stay out of it.
    public static List<GameObject> All = new();

    public string name, tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    internal List<Component> Components = new();
    internal bool Kept;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        All.Add(this);
    }

    public bool activeInHierarchy => activeSelf && All.Contains(this) && (transform.parent?.gameObject.activeInHierarchy ?? true);

    public static GameObject Find(string name) => All.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Awake waits here for the next PlayerLoop.Step, together with Start, while Unity calls Awake
    /// at once on an active object.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() => Attach(new T());

    public void SetActive(bool value) {
        // Unlike Unity, activating sends no OnEnable, and OnDisable goes only to this object's own
        // started scripts, not to its children's.
        if (activeSelf && !value) foreach (var script in Components.OfType<MonoBehaviour>().Where(s => s.Started)) script.Send("OnDisable");
        activeSelf = value;
    }

    internal T Attach<T>(T component) where T : Component {
        component.gameObject = this;
        Components.Add(component);
        return component;
    }
}

public class Component {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Copy() => (Component)MemberwiseClone();
}

// Positions are kept in world space; a parent places the copies made under it and passes on its activity.
public class Transform : Component {
    public Vector3 position, localScale = Vector3.one;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent;

    public Vector3 forward {
        get {
            var f = N.Vector3.Transform(N.Vector3.UnitZ, rotation.Q);
            return new(f.X, f.Y, f.Z);
        }
    }

    public void Rotate(Vector3 eulers) {
        var e = eulers * (MathF.PI / 180);
        rotation.Q *= N.Quaternion.CreateFromYawPitchRoll(e.y, e.x, e.z);
    }
}

public class Camera : Component {
    public float orthographicSize;
}

// Every body has a mass of 1 and no gravity.
public class Rigidbody : Component {
    public Vector3 velocity;

    public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;

    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
        var away = transform.position - explosionPosition;
        if (away.magnitude < explosionRadius) AddForce(away.normalized * explosionForce * (1 - away.magnitude / explosionRadius));
    }
}

public class Collider : Component { }

public class SphereCollider : Collider {
    public float radius = 0.5f;

    internal float Reach => radius * Math.Max(transform.localScale.x, Math.Max(transform.localScale.y, transform.localScale.z));
}

public struct ContactPoint {
    public Vector3 point;
}

public class Collision {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public ContactPoint[] contacts;
}

public static class Physics {
    static HashSet<(SphereCollider, SphereCollider)> Touching = new();

    public static Collider[] OverlapSphere(Vector3 position, float radius) =>
        Active<SphereCollider>().Where(c => Vector3.Distance(c.transform.position, position) < radius + c.Reach).ToArray();

    static List<T> Active<T>() => GameObject.All.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();

    // Moves the bodies, then tells both sides of each pair of spheres that has come to touch.
    internal static void Step() {
        foreach (var body in Active<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
        var colliders = Active<SphereCollider>();
        var touching = new HashSet<(SphereCollider, SphereCollider)>();
        foreach (var a in colliders) {
            foreach (var b in colliders.Skip(colliders.IndexOf(a) + 1)) {
                var between = b.transform.position - a.transform.position;
                // Touching spheres only get OnCollisionEnter, even when neither has a Rigidbody;
                // unlike Unity, they are not pushed apart and keep their velocities.
                if (between.magnitude > a.Reach + b.Reach || !touching.Add((a, b)) || Touching.Contains((a, b))) continue;
                var point = new ContactPoint { point = a.transform.position + between.normalized * a.Reach };
                Tell(a.gameObject, new Collision { gameObject = b.gameObject, contacts = new[] { point } });
                Tell(b.gameObject, new Collision { gameObject = a.gameObject, contacts = new[] { point } });
            }
        }
        Touching = touching;
    }

    static void Tell(GameObject target, Collision collision) {
        foreach (var script in target.Components.OfType<MonoBehaviour>().ToList()) script.Send("OnCollisionEnter", collision);
    }
}

public class WaitForSeconds {
    internal float Seconds;

    public WaitForSeconds(float seconds) { Seconds = seconds; }
}

public class WaitForSecondsRealtime : WaitForSeconds {
    public WaitForSecondsRealtime(float time) : base(time) { }
}

public class MonoBehaviour : Component {
    internal bool Started;

    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    public void StartCoroutine(IEnumerator routine) => PlayerLoop.Start(new PlayerLoop.Routine { Owner = this, Body = routine });

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.transform.localScale = original.transform.localScale;
        copy.SetActive(original.activeSelf);
        // Copies only the original's own components, field for field; unlike Unity, no children
        // are copied and fields pointing at the original's objects are not redirected to the copy.
        foreach (var component in original.Components.Skip(1)) copy.Attach(component.Copy());
        return copy;
    }

    public static GameObject Instantiate(GameObject original, Transform parent) {
        // The parent's position is added, but not its rotation or scale, which Unity would also
        // apply.
        var copy = Instantiate(original, parent.position + original.transform.position, original.transform.rotation);
        copy.transform.parent = parent;
        return copy;
    }

    /// <summary>
    /// The later removal sends no OnDisable or OnDestroy, which Unity would send.
    /// </summary>
    public static void Destroy(GameObject obj, float t = 0) => PlayerLoop.Doomed.Add((obj, Time.Scaled + t));

    public static void DontDestroyOnLoad(GameObject target) => target.Kept = true;
}

// The host steps the game one frame of 0.02 s of real time at a time. A script gets Awake, then Start,
// on the first frame that its object is active in the scene, and OnDisable when its object is deactivated.
public static class PlayerLoop {
    internal class Routine {
        internal MonoBehaviour Owner;
        internal IEnumerator Body;
        internal double Until;
    }

    internal static List<(GameObject Target, double Due)> Doomed = new();
    static List<Routine> Routines = new();

    public static void Step() {
        Time.deltaTime = 0.02f * Time.timeScale;
        Time.Real += 0.02;
        Time.Scaled += Time.deltaTime;
        foreach (var script in Scripts().Where(s => !s.Started && s.gameObject.activeInHierarchy)) {
            script.Started = true;
            script.Send("Awake");
            script.Send("Start");
        }
        if (Time.timeScale > 0) {
            Broadcast("FixedUpdate");
            Physics.Step();
        }
        Broadcast("Update");
        foreach (var routine in Routines.ToList()) {
            if (!routine.Owner.gameObject.activeInHierarchy || Now(routine) >= routine.Until - 1e-9 && !Advance(routine)) Routines.Remove(routine);
        }
        foreach (var doomed in Doomed.Where(d => d.Due <= Time.Scaled + 1e-9).ToList()) {
            GameObject.All.Remove(doomed.Target);
            Doomed.Remove(doomed);
        }
    }

    internal static void Start(Routine routine) {
        if (Advance(routine)) Routines.Add(routine);
    }

    // Runs a coroutine to its next yield and notes when it may go on.
    static bool Advance(Routine routine) {
        if (!routine.Body.MoveNext()) return false;
        routine.Until = Now(routine) + ((routine.Body.Current as WaitForSeconds)?.Seconds ?? 0);
        return true;
    }

    static double Now(Routine routine) => routine.Body.Current is WaitForSecondsRealtime ? Time.Real : Time.Scaled;

    static List<MonoBehaviour> Scripts() => GameObject.All.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList();

    static void Broadcast(string message) {
        foreach (var script in Scripts().Where(s => s.Started)) {
            if (script.gameObject.activeInHierarchy) script.Send(message);
        }
    }
}
