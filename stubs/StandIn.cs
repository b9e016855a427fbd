// Stand-in for the Unity engine's player loop and scene: the host (examples/Host) and the tests drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        public static readonly List<GameObject> Roots = new List<GameObject>();

        internal static bool sLoading;
        internal static int sFrameCount;
        private static readonly List<Routine> sRoutines = new List<Routine>();

        private class Routine
        {
            public Stack<IEnumerator> Steps = new Stack<IEnumerator>();
            public int Frame;
        }

        // One frame: Start, Update, coroutines, then the fixed time step.
        public static void Frame()
        {
            sFrameCount++;
            // LateUpdate, FixedUpdate and OnEnable are never sent, unlike Unity's player loop.
            List<Behaviour> lBehaviours = All(true).SelectMany(pGO => pGO.mComponents).OfType<Behaviour>().ToList();
            foreach (Behaviour lBehaviour in lBehaviours.Where(pBehaviour => !pBehaviour.mStarted && pBehaviour.enabled && !pBehaviour.mDestroyed))
            {
                lBehaviour.mStarted = true;
                if (lBehaviour.Send("Start") is IEnumerator lRoutine)
                    Run(lRoutine);
            }
            foreach (Behaviour lBehaviour in lBehaviours)
            {
                if (lBehaviour.enabled && !lBehaviour.mDestroyed && lBehaviour.gameObject.activeInHierarchy)
                    lBehaviour.Send("Update");
            }
            foreach (Routine lRoutine in sRoutines.Where(pRoutine => pRoutine.Frame < sFrameCount).ToList())
            {
                lRoutine.Frame = sFrameCount;
                if (!Step(lRoutine))
                    sRoutines.Remove(lRoutine);
            }
            // A fixed 0.02 seconds per frame; Unity's Time.time follows real elapsed time.
            Time.time += 0.02f;
        }

        public static void Reset()
        {
            foreach (GameObject lRoot in Roots.ToList())
                Object.Destroy(lRoot);
            sRoutines.Clear();
            Time.time = 0;
        }

        internal static IEnumerable<GameObject> All(bool pActiveOnly)
        {
            IEnumerable<GameObject> Walk(GameObject pGO)
            {
                if (pActiveOnly && !pGO.activeSelf)
                    yield break;
                yield return pGO;
                foreach (Transform lChild in pGO.transform.mChildren.ToList())
                    foreach (GameObject lGO in Walk(lChild.gameObject))
                        yield return lGO;
            }
            return Roots.ToList().SelectMany(Walk);
        }

        internal static void Run(IEnumerator pRoutine)
        {
            Routine lRoutine = new Routine { Frame = sFrameCount };
            lRoutine.Steps.Push(pRoutine);
            if (Step(lRoutine))
                sRoutines.Add(lRoutine);
        }

        private static bool Step(Routine pRoutine)
        {
            while (pRoutine.Steps.Count > 0)
            {
                IEnumerator lTop = pRoutine.Steps.Peek();
                try
                {
                    if (!lTop.MoveNext())
                    {
                        pRoutine.Steps.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return false;
                }
                // Any other yielded value, such as a web request operation, resumes on the next
                // frame, whereas Unity waits until the operation is done.
                if (lTop.Current is IEnumerator lNested)
                    pRoutine.Steps.Push(lNested);
                else
                    return true;
            }
            return false;
        }

        internal static GameObject Clone(GameObject pOriginal, Transform pParent)
        {
            Dictionary<Object, Object> lCopies = new Dictionary<Object, Object>();
            sLoading = true;
            GameObject lClone = Copy(pOriginal, lCopies);
            sLoading = false;
            lClone.name += "(Clone)";
            foreach (KeyValuePair<Object, Object> lPair in lCopies.Where(pPair => pPair.Key is Component))
            {
                // Only public fields are copied, unlike Unity, which copies every serialized
                // field, private [SerializeField] ones included.
                foreach (FieldInfo lField in lPair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    lField.SetValue(lPair.Value, Remap(lField.GetValue(lPair.Key), lCopies));
            }
            Roots.Add(lClone);
            if (pParent != null)
                lClone.transform.SetParent(pParent);
            foreach (Component lComponent in lCopies.Values.OfType<Component>().ToList())
            {
                if (lComponent.gameObject.activeInHierarchy)
                    lComponent.Send("Awake");
            }
            return lClone;
        }

        private static GameObject Copy(GameObject pOriginal, Dictionary<Object, Object> pCopies)
        {
            GameObject lCopy = new GameObject(pOriginal.name);
            lCopy.SetActive(pOriginal.activeSelf);
            pCopies[pOriginal] = lCopy;
            foreach (Component lComponent in pOriginal.mComponents)
                pCopies[lComponent] = lComponent.GetType() == typeof(Transform) ? lCopy.transform : lCopy.AddComponent(lComponent.GetType());
            foreach (Transform lChild in pOriginal.transform.mChildren)
                Copy(lChild.gameObject, pCopies).transform.SetParent(lCopy.transform);
            return lCopy;
        }

        // References inside the cloned hierarchy point at the copies; events are never shared.
        private static object Remap(object pValue, Dictionary<Object, Object> pCopies)
        {
            if (pValue is Object lObject)
                return pCopies.TryGetValue(lObject, out Object lCopy) ? lCopy : lObject;
            if (pValue is Object[] lArray)
            {
                Array lCopies = (Array)lArray.Clone();
                for (int i = 0; i < lArray.Length; i++)
                    lCopies.SetValue(Remap(lArray[i], pCopies), i);
                return lCopies;
            }
            if (pValue?.GetType().Namespace == "UnityEngine.Events")
                return Activator.CreateInstance(pValue.GetType());
            // Lists and other class instances are shared with the original, not copied as Unity
            // does for serialized ones.
            return pValue;
        }
    }
}
