// Plain stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and the small components that the game uses. Only the members that the game, the start and the tests
// call, behaving as Unity documents them.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Removes the object (a GameObject with its children) at the end of the frame.</summary>
        public static void Destroy(Object obj) { FrameLoop.destroyed.Add(obj); }

        /// <summary>Clones a GameObject with its children and components; the clone's fields that point into the
        /// original hierarchy point at the clone's own copies. The clone wakes at once when it is active.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // Only a GameObject can be cloned here: a Component passed in fails this cast, whereas
            // Unity clones that component's GameObject and returns the copy of the component.
            GameObject clone = GameObject.CloneTree((GameObject)(Object)original, null, copies);
            foreach (Object copy in copies.Values)
            {
                if (copy is Component component)
                {
                    // Every instance field that points into the original is remapped, private or
                    // not, whereas Unity remaps only the fields it serializes.
                    for (System.Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped))
                                field.SetValue(component, mapped);
                }
            }
            foreach (Object copy in copies.Values)
                if (copy is MonoBehaviour behaviour && behaviour.gameObject.activeInHierarchy)
                    FrameLoop.Wake(behaviour);
            return (T)(Object)clone;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.all)
                if (go.activeInHierarchy)
                    foreach (Component component in go.components)
                        if (component is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T t) return t;
            return default(T);
        }

        /// <summary>The new component wakes on the next frame, as the scene's components do when it loads.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake inside AddComponent itself; here nothing is called before the
            // method returns.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            go.activeSelf = source.activeSelf;
            copies[source] = go;
            copies[source.transform] = go.transform;
            if (parent == null)
            {
                go.transform.position = source.transform.position;
                go.transform.rotation = source.transform.rotation;
                go.transform.localScale = source.transform.lossyScale;
            }
            else
            {
                go.transform.parent = parent;
                go.transform.localPosition = source.transform.localPosition;
                go.transform.localRotation = source.transform.localRotation;
                go.transform.localScale = source.transform.localScale;
            }
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component copy = component.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                copies[component] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, copies);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// MemberwiseClone keeps the values of unserialized fields and shares lists with the
        /// original, whereas Unity's clone gets its own lists and default values in the fields it
        /// does not serialize.
        /// </summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>Runs the routine up to its first yield now, then a step each frame after Update; a yielded WWW
        /// is waited for.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add(routine);
            return new Coroutine();
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awake = copy.started = false;
            copy.coroutines = new List<IEnumerator>();
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                localScale = value == null ? s : new Vector3(s.x / value.lossyScale.x, s.y / value.lossyScale.y, s.z / value.lossyScale.z);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                Vector3 s = parent.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Turns about the axis in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public Transform FindChild(string childName)
        {
            foreach (Transform child in children)
                if (child.name == childName) return child;
            return null;
        }
    }

    /// <summary>A box at the object's world position, its size times the world scale.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box ignores rotation, whereas Unity's bounds grow to enclose a rotated collider.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field, so a clone shares the same Material; Unity's material getter makes a copy
        /// for each renderer on first use.
        /// </summary>
        public Material material;
    }

    public enum LightShadows { None, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.Soft;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from then on; in Unity it turns false once the system has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>An orthographic camera; main is the first camera on an active object.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float half = Screen.height / 2f;
            float right = (position.x - Screen.width / 2f) / half * orthographicSize;
            float up = (position.y - half) / half * orthographicSize;
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * Vector3.right * right + r * Vector3.up * up, r * Vector3.forward);
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HideInInspector : System.Attribute { }
}
