// A plain stand-in for Unity: what src/ calls, and Engine, its frame loop.
global using Vector3 = System.Numerics.Vector3;
global using Quaternion = System.Numerics.Quaternion;
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public static class UnityMath
{
    extension(ref Vector3 vector)
    {
        public float y { get => vector.Y; set => vector.Y = value; }
        public static float SqrMagnitude(Vector3 v) => v.LengthSquared();
        public static float Angle(Vector3 from, Vector3 to) =>
            MathF.Acos(Math.Clamp(Vector3.Dot(from, to) / from.Length() / to.Length(), -1, 1)) * Mathf.Rad2Deg;
        // The maxMagnitudeDelta argument is ignored, so the result keeps the length of current,
        // while Unity also moves the length toward target's by up to that amount.
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            Vector3 axis = Vector3.Cross(current, target);
            float angle = Mathf.Min(Vector3.Angle(current, target) / Mathf.Rad2Deg, maxRadiansDelta);
            return Vector3.Transform(current, Quaternion.CreateFromAxisAngle(axis == Vector3.Zero ? Vector3.UnitY : Vector3.Normalize(axis), angle));
        }
    }
    extension(Quaternion)
    {
        public static Quaternion LookRotation(Vector3 forward) =>
            Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.X, forward.Z), -MathF.Asin(forward.Y / forward.Length()), 0);
    }
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Min(float a, float b) => MathF.Min(a, b);
}

public static class Time { public static float deltaTime, time; }

public record struct LayerMask(int value);
public enum PlayMode { StopAll }
public record WaitForSeconds(float seconds);
public class Collision { }

public class GameObject
{
    public string name;
    public int layer;
    public Transform transform;
    internal List<Component> components = [];
    internal float destroyTime = float.MaxValue;
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }
    public T AddComponent<T>() where T : Component, new() => Add(new T());
    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        component.Send("Awake");
        return component;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    /// <summary>
    /// Only non-public instance methods are found, so a public Awake or Update is never called,
    /// while Unity sends these messages whatever their access.
    /// </summary>
    internal object Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, args);
    public static void Destroy(GameObject obj, float t = 0) => obj.destroyTime = Time.time + t;
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = new GameObject(original.name + "(Clone)");
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (var component in original.components) clone.Add((Component)component.MemberwiseClone());
        Console.WriteLine($"{Time.time:F2}s {clone.name} at {position:F1}");
        return clone;
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.Identity;
    public Vector3 forward => Vector3.Transform(Vector3.UnitZ, rotation);
    public Vector3 right => Vector3.Transform(Vector3.UnitX, rotation);
    public void Rotate(float x, float y, float z) =>
        rotation *= Quaternion.CreateFromYawPitchRoll(y / Mathf.Rad2Deg, x / Mathf.Rad2Deg, z / Mathf.Rad2Deg);
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(string methodName) => Engine.Run((IEnumerator)Send(methodName));
}

public class Animation : Component
{
    /// <summary>
    /// This stub's Play does nothing: no clip plays or stops, unlike Unity's Animation.
    /// </summary>
    public void Play(string animation, PlayMode mode) { }
    public void Stop() { }
}

public class Collider : Component { }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public void AddForce(Vector3 force) => velocity += force * 0.02f;
}

public static class Physics
{
    public static Collider[] OverlapSphere(Vector3 position, float radius, LayerMask layerMask) =>
        Engine.objects.Where(o => (layerMask.value >> o.layer & 1) == 1 && Vector3.Distance(o.transform.position, position) <= radius)
            .SelectMany(o => o.components.OfType<Collider>()).ToArray();
}

public static class Engine
{
    public static List<GameObject> objects = [];
    static List<(float time, IEnumerator routine)> coroutines = [];
    internal static void Run(IEnumerator routine)
    {
        if (routine.MoveNext()) coroutines.Add((Time.time + ((WaitForSeconds)routine.Current).seconds, routine));
    }
    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (var obj in objects.ToArray())
        {
            foreach (var component in obj.components) component.Send("Update");
            if (obj.GetComponent<Rigidbody>() is not Rigidbody body) continue;
            obj.transform.position += body.velocity * deltaTime;
            // OnCollisionEnter is sent on every frame that a body lies within one unit of an
            // object with a collider, whereas Unity sends it once when contact begins.
            if (Physics.OverlapSphere(obj.transform.position, 1, new LayerMask(-1)).Any())
                foreach (var component in obj.components) component.Send("OnCollisionEnter", new Collision());
        }
        foreach (var due in coroutines.FindAll(c => c.time <= Time.time))
        {
            coroutines.Remove(due);
            Run(due.routine);
        }
        objects.RemoveAll(o => o.destroyTime <= Time.time);
    }
}
