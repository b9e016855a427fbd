// Stand-in for the Unity engine's object model: objects, components, hierarchy and messages. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object pA, Object pB) => pA is null || pA.mDestroyed ? pB is null || pB.mDestroyed : ReferenceEquals(pA, pB);

        public static bool operator !=(Object pA, Object pB) => !(pA == pB);

        public static T Instantiate<T>(T pOriginal, Transform pParent = null) where T : Object
        {
            // Only a GameObject original is handled; a component gives null to Clone, whereas
            // Unity copies that component's GameObject and returns the copied component.
            return (T)(Object)StandIn.Clone(pOriginal as GameObject, pParent);
        }

        /// <summary>
        /// Takes effect at once and sends no OnDestroy, while Unity destroys at the end of the
        /// frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object pObject)
        {
            if (pObject is Component lComponent)
            {
                lComponent.gameObject.mComponents.Remove(lComponent);
                lComponent.mDestroyed = true;
                return;
            }
            GameObject lGO = (GameObject)pObject;
            if (lGO.transform.parent != null)
                lGO.transform.parent.mChildren.Remove(lGO.transform);
            StandIn.Roots.Remove(lGO);
            lGO.Kill();
        }

        public static T FindObjectOfType<T>()
        {
            // Inactive objects are searched too, unlike Unity, whose FindObjectOfType skips them.
            return StandIn.All(false).SelectMany(pGO => pGO.mComponents).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public string tag;

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent == null ? StandIn.Roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        public GameObject(string pName)
        {
            name = pName;
            AddComponent<Transform>();
            if (!StandIn.sLoading)
                StandIn.Roots.Add(this);
        }

        public static GameObject Find(string pPath)
        {
            string[] lParts = pPath.Split('/', 2);
            return StandIn.Roots.Where(pRoot => pRoot.name == lParts[0])
                .Select(pRoot => lParts.Length == 1 ? pRoot.transform : pRoot.transform.Find(lParts[1]))
                .FirstOrDefault(pFound => pFound != null && pFound.gameObject.activeInHierarchy)?.gameObject;
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent, and no Awake on first activation, unlike Unity.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type pType)
        {
            Component lComponent = (Component)Activator.CreateInstance(pType);
            lComponent.gameObject = this;
            if (lComponent is Transform lTransform)
            {
                if (transform != null)
                {
                    lTransform.Replace(transform);
                    mComponents.Remove(transform);
                }
                transform = lTransform;
            }
            mComponents.Add(lComponent);
            if (!StandIn.sLoading && activeInHierarchy)
                lComponent.Send("Awake");
            return lComponent;
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        internal Component GetComponent(Type pType)
        {
            return mComponents.FirstOrDefault(pType.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T lFound = includeInactive || activeInHierarchy ? GetComponent<T>() : default;
            for (int i = 0; lFound == null && i < transform.childCount; i++)
                lFound = transform.GetChild(i).gameObject.GetComponentInChildren<T>(includeInactive);
            return lFound;
        }

        internal void Kill()
        {
            mDestroyed = true;
            foreach (Component lComponent in mComponents)
                lComponent.mDestroyed = true;
            foreach (Transform lChild in transform.mChildren)
                lChild.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public void SendMessage(string pMethodName)
        {
            // A name that no component answers is silently ignored, while Unity's default logs an
            // error.
            foreach (MonoBehaviour lBehaviour in gameObject.mComponents.OfType<MonoBehaviour>().ToList())
                lBehaviour.Send(pMethodName);
        }

        // Calls a message method found by reflection, private ones and base classes' too, as Unity does.
        internal object Send(string pMethodName)
        {
            for (Type lType = GetType(); lType != null; lType = lType.BaseType)
            {
                MethodInfo lMethod = lType.GetMethod(pMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (lMethod == null)
                    continue;
                try
                {
                    return lMethod.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        internal bool mStarted;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, and the routine outlives this behaviour, whereas Unity returns a
        /// Coroutine and stops it when the object is destroyed or deactivated.
        /// </summary>
        public void StartCoroutine(IEnumerator pRoutine)
        {
            StandIn.Run(pRoutine);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public int childCount => mChildren.Count;

        public Transform GetChild(int pIndex) => mChildren[pIndex];

        public void SetParent(Transform pParent)
        {
            if (parent != null)
                parent.mChildren.Remove(this);
            else
                StandIn.Roots.Remove(gameObject);
            parent = pParent;
            if (pParent != null)
                pParent.mChildren.Add(this);
            else
                StandIn.Roots.Add(gameObject);
        }

        public Transform Find(string pPath)
        {
            Transform lFound = this;
            foreach (string lName in pPath.Split('/'))
            {
                lFound = lFound.mChildren.FirstOrDefault(pChild => pChild.name == lName);
                if (lFound == null)
                    return null;
            }
            return lFound;
        }

        // Takes the place of the Transform that a RectTransform replaces.
        internal void Replace(Transform pOld)
        {
            parent = pOld.parent;
            if (parent != null)
                parent.mChildren[parent.mChildren.IndexOf(pOld)] = this;
            mChildren = pOld.mChildren;
            foreach (Transform lChild in mChildren)
                lChild.parent = this;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchoredPosition.x, anchoredPosition.y, 0);
            set => anchoredPosition = new Vector2(value.x, value.y);
        }

        /// <summary>
        /// Centred on sizeDelta only; Unity also counts the pivot and the anchors' share of the
        /// parent size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
