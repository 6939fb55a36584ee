// A plain stand-in for the Unity engine: objects, components and Instantiate / Destroy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        // Copies the whole object with its children and components; references inside the original point inside the copy.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyTree(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsDefined(typeof(System.NonSerializedAttribute)))
                        {
                            // Private fields are copied too unless marked NonSerialized. Unity's
                            // Instantiate copies only serialized fields, so there a private field
                            // without SerializeField keeps its default in the clone.
                            field.SetValue(to, CopyValue(field.GetValue(from), map));
                        }
                    }
                }
            }
            copy.name = source.name + "(Clone)";
            Vector3 shift = position - source.transform.position;
            foreach (var child in copy.GetComponentsInChildren<Transform>())
            {
                child.position += shift;
            }
            copy.transform.rotation = rotation;
            copy.transform.parent = parent;
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            foreach (var component in source.components)
            {
                Component newComponent = component is Transform ? copy.transform : copy.AddComponent(component.GetType());
                map[component] = newComponent;
                pairs.Add((component, newComponent));
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map, pairs).transform.parent = copy.transform;
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var inner))
            {
                return inner;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var newList = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
            }
            // Arrays are not handled above, so the clone shares the original's array object; Unity
            // gives a clone its own copy of a serialized array.
            return value;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.Destroy(obj as GameObject ?? ((Component)obj).gameObject, t);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        [System.NonSerialized] internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(System.Type type)
        {
            var component = (Component)System.Activator.CreateInstance(type);
            component.gameObject = this;
            // Unity's serializer makes a public list left null an empty list.
            for (var t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(component) == null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(component, System.Activator.CreateInstance(field.FieldType));
                    }
                }
            }
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries gives an empty array here; Unity throws when the tag is
            // not defined in the Tag Manager.
            return Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [field: System.NonSerialized] public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A world position kept per object, so moving a parent does not move its children here,
        /// unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);
        [System.NonSerialized] Transform parentTransform;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [System.NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.gameTime + time));
        }
    }

    public class HideInInspector : System.Attribute { }
    public class SerializeField : System.Attribute { }
}
