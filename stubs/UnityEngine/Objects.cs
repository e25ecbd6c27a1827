// Stand-in for the Unity engine (not Unity's code): scene objects, components and behaviours,
// with only the members that the game's scripts call. Engine.cs runs their frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies the object with its tag, children and components; public fields are copied, a List
        /// into a new List. Prefabs are kept inactive; the copy is activated, so it wakes at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Copy(original);
            // The copy is always activated here, unlike Unity, where a copy of an inactive object
            // stays inactive.
            copy.SetActive(true);
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = false };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                    continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                // Only public fields are copied here, and all but Lists by reference. Unity also
                // copies [SerializeField] private fields.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = f.GetValue(c);
                    f.SetValue(n, value is IList && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value);
                }
                if (c is Behaviour b)
                    ((Behaviour)n).isEnabled = b.isEnabled;
                n.gameObject = copy;
                copy.components.Add(n);
            }
            foreach (Transform child in original.transform)
            {
                GameObject c = Copy(child.gameObject);
                c.transform.SetParent(copy.transform);
                c.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(GameObject obj)
        {
            Engine.destroying.Add(obj);
        }

        /// <summary>A texture's pixels are freed at once.</summary>
        public static void Destroy(Texture2D texture)
        {
            texture.bitmap.Dispose();
        }

        public static T FindObjectOfType<T>()
        {
            foreach (GameObject g in Engine.objects)
            {
                T c = g.GetComponent<T>();
                if (g.activeInHierarchy && c != null)
                    return c;
            }
            return default(T);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            Refresh(was);
        }

        internal void Refresh(bool was)
        {
            if (was != activeInHierarchy)
                Propagate(!was);
        }

        /// <summary>
        /// The first activation calls Awake, then OnEnable; each later change calls OnEnable or
        /// OnDisable, for the children too. Deactivation ends the object's coroutines and invokes.
        /// </summary>
        internal void Propagate(bool active)
        {
            foreach (Component c in components.ToArray())
                if (c is Behaviour b)
                    Switch(b, active);
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf)
                    child.gameObject.Propagate(active);
        }

        static void Switch(Behaviour b, bool active)
        {
            if (active && !b.awoken)
            {
                b.awoken = true;
                Engine.Call(b, "Awake");
            }
            if (b.isEnabled && b.awoken)
                Engine.Call(b, active ? "OnEnable" : "OnDisable");
            if (!active)
                Engine.routines.RemoveAll(r => r.owner == b);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy && c is Behaviour b)
                Switch(b, true);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        /// <summary>Calls the method on each enabled MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && m.enabled)
                    Engine.Call(m, methodName);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, unlike Unity, which throws.
            return Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>There are no world positions here: the local position is kept either way.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            if (parent != null)
                parent.children.Remove(this);
            parent = p;
            if (p != null)
                p.children.Add(this);
            gameObject.Refresh(was);
        }

        /// <summary>A copy of the children, so they can be destroyed while enumerated.</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Start(new Engine.Routine { owner = this, body = routine });
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(r => r.owner == this && !r.invoke);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Start(new Engine.Routine { owner = this, body = After(methodName, time), invoke = true });
        }

        IEnumerator After(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class CircleCollider2D : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }
}
