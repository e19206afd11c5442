// Stand-in for the Unity engine: only the members that src/ calls, and a frame loop (Engine) that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    // Prefabs are kept inactive in the scene, as assets; their copies start active.
    public static GameObject Instantiate(GameObject original, Vector3 position = default, Quaternion rotation = default)
    {
        // Copies always start active here and copy only components, not child objects; Unity keeps
        // the original's active state and clones the whole hierarchy.
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.localPosition = position;
        copy.transform.localRotation = rotation;
        foreach (var component in original.components.Skip(1))
        {
            var clone = (Component)Activator.CreateInstance(component.GetType());
            foreach (var field in component.GetType().GetFields(Engine.Members))
            {
                var value = field.GetValue(component);
                field.SetValue(clone, value is Array array ? array.Clone() : value is IList ? Activator.CreateInstance(field.FieldType, value) : value);
            }
            copy.Add(clone);
        }
        return copy;
    }

    public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        Engine.objects.Add(this);
        transform = (Transform)Add(new Transform());
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Unlike Unity, no OnEnable or OnDisable is called here.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type));

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        Engine.Call(component, "Awake");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time });
    public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(timer => timer.owner == this && timer.method == methodName);
    public void StartCoroutine(IEnumerator routine) => new Engine.Timer { owner = this, routine = routine }.Run();
}

public record WaitForSeconds(float seconds);

public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation;

    float angle => localRotation.angle + (parentTransform == null ? 0 : parentTransform.angle);
    public Vector3 position => parentTransform == null ? localPosition : parentTransform.position + Turn(localPosition, parentTransform.angle);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Only z turns here, and % keeps the sign, so angles can go negative; Unity rotates on all
    /// three axes and gives eulerAngles from 0 to 360.
    /// </summary>
    public void Rotate(float x, float y, float z) => localRotation.angle = (localRotation.angle + z) % 360;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            var worldPosition = position;
            var worldAngle = angle;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            localPosition = value == null ? worldPosition : Turn(worldPosition - value.position, -value.angle);
            localRotation.angle = worldAngle - (value == null ? 0 : value.angle);
        }
    }

    static Vector3 Turn(Vector3 v, float degrees)
    {
        float cos = MathF.Cos(degrees * MathF.PI / 180), sin = MathF.Sin(degrees * MathF.PI / 180);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public struct Vector2
{
    public float x, y;
    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
}

public struct Quaternion
{
    internal float angle;
    public static Quaternion identity => default;
    public Vector3 eulerAngles => new Vector3(0, 0, angle);
}

public static class Time
{
    public static float timeScale = 1, deltaTime, time;
}

public enum KeyCode { Space }

public static class Input
{
    public static Vector3 mousePosition;
    public static int mouseButtonDown = -1;
    public static bool GetMouseButtonDown(int button) => mouseButtonDown == button;
    public static bool GetKeyDown(KeyCode key) => false; // the host has no keyboard
}

public static class Debug
{
    public static readonly List<string> printed = new List<string>();
    public static void Log(object message) => printed.Add(message.ToString());
    public static void LogError(object message) => Log("Error: " + message);
}

public static class Application
{
    public static string loadedLevelName;
    /// <summary>
    /// Only logs and records the name; unlike Unity, no scene is loaded and the current objects
    /// stay.
    /// </summary>
    public static void LoadLevel(string name) => Debug.Log("scene loaded: " + (loadedLevelName = name));
}

// Orthographic: the screen's centre is the camera's position, half its height is orthographicSize.
public class Camera : Component
{
    public static Camera main;
    public float orthographicSize = 5;
    public int pixelWidth = 800, pixelHeight = 600;

    /// <summary>
    /// Camera.main is the last camera constructed here; in Unity it is the first enabled camera
    /// tagged MainCamera.
    /// </summary>
    public Camera() { main = this; }

    public Vector3 ScreenToWorldPoint(Vector3 screen)
    {
        var unit = 2 * orthographicSize / pixelHeight;
        return transform.position + new Vector3((screen.x - pixelWidth / 2f) * unit, (screen.y - pixelHeight / 2f) * unit, 0);
    }
}

public abstract class Collider2D : Component
{
    internal abstract float reach { get; }
    internal bool Overlaps(Vector2 point, float margin) => ((Vector2)(transform.position - point)).magnitude <= reach + margin;
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
    internal override float reach => radius;
}

public struct RaycastHit2D
{
    public Vector2 point;
    public Transform transform;
}

public static class Physics2D
{
    internal static List<Collider2D> Active() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).ToList();

    /// <summary>
    /// Direction is ignored here: the hits are the active colliders whose circle holds the origin,
    /// in creation order. Unity casts along the direction and sorts hits by distance.
    /// </summary>
    public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
        Active().Where(c => c.Overlaps(origin, 0)).Select(c => new RaycastHit2D { point = origin, transform = c.transform }).ToArray();
}

public class Animator : Component
{
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
}

public static class Engine
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> destroyed = new List<GameObject>();
    internal static readonly List<Timer> timers = new List<Timer>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    internal class Timer
    {
        public MonoBehaviour owner;
        public string method;
        public IEnumerator routine;
        public float due;

        public void Run()
        {
            if (routine == null) Call(owner, method);
            else if (routine.MoveNext())
            {
                due = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
                timers.Add(this);
            }
        }
    }

    static void Trigger(Collider2D a, Collider2D b) => a.gameObject.components.ToList().ForEach(component => Call(component, "OnTriggerEnter2D", b));

    internal static void Call(object target, string method, params object[] args) => target.GetType().GetMethod(method, Members)?.Invoke(target, args);

    public static void Reset()
    {
        objects.Clear();
        timers.Clear();
        Debug.printed.Clear();
        Time.timeScale = 1;
    }

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (var behaviour in behaviours) Call(behaviour, "Update");
        foreach (var timer in timers.Where(t => t.due <= Time.time).ToList())
            if (timers.Remove(timer)) timer.Run();

        var colliders = Physics2D.Active();
        var now = new HashSet<(Collider2D, Collider2D)>();
        // Every overlapping pair triggers once per new contact here, after Update, with no
        // Rigidbody2D or isTrigger needed. Unity steps physics before Update and needs a trigger
        // collider and a Rigidbody2D on one side.
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (!a.Overlaps(b.transform.position, b.reach)) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                Trigger(a, b);
                Trigger(b, a);
            }
        touching = now;

        foreach (var obj in destroyed)
        {
            objects.Remove(obj);
            obj.transform.parent = null;
        }
        destroyed.Clear();
        Input.mouseButtonDown = -1;
    }

    public static void Run(float seconds)
    {
        for (; seconds > 0.001f; seconds -= 0.02f) Frame(Math.Min(seconds, 0.02f));
    }
}
