// Stand-in for the Unity engine's player loop (not the real engine): the scene's objects, message
// dispatch by name, Instantiate's copy, the frame loop with coroutines and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };
        private static int frame;

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Time.now = 0;
            Time.deltaTime = 0;
            frame = 0;
            SceneManager.Reset();
            Application.ReadDataPath();
            PlayerPrefs.Load();
            Screen.Reset();
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            SceneManager.CompleteLoads();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Send(mb, "Start");
            }
            // Only Start and Update are dispatched here; Unity's player loop also calls
            // FixedUpdate and LateUpdate, which no behaviour receives in this stub.
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !co.owner.destroyed && !co.endOfFrame && co.lastFrame != frame && Time.now >= co.resumeAt - 1e-5) Advance(co);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.endOfFrame) continue;
                co.endOfFrame = false;
                if (!co.done && !co.owner.destroyed) Advance(co);
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
            Object[] doomed = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object obj in doomed) DestroyNow(obj);
        }

        public static void Run(float seconds)
        {
            double end = Time.now + seconds - 1e-5;
            do Step(); while (Time.now < end);
        }

        public static void Quit()
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.awakened) Send(c, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var all = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) all.Add(mb);
            return all;
        }

        internal static void Send(Component c, string name)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && !engineBases.Contains(t); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awakened)
            {
                c.awakened = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy != was) Propagate(go, !was);
        }

        private static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active) Activate(c);
                else if (c is Behaviour b && b.enabled && c.awakened) Send(c, "OnDisable");
            }
            if (!active)
                foreach (Coroutine co in coroutines)
                    if (co.owner.gameObject == go) co.done = true;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy == active) Propagate(child.gameObject, active);
        }

        internal static void Advance(Coroutine co)
        {
            co.lastFrame = frame;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogError(e);
                return;
            }
            object current = co.routine.Current;
            // Any other yielded value resumes the routine on the next frame here, a nested
            // Coroutine or an AsyncOperation included, whereas Unity waits until that coroutine or
            // operation has finished.
            co.resumeAt = current is WaitForSeconds w ? Time.now + w.seconds : 0;
            co.endOfFrame = current is WaitForEndOfFrame;
        }

        /// <summary>
        /// No OnDestroy is sent here for a destroyed object or component, unlike Unity, which calls
        /// OnDestroy on each destroyed script whose Awake has run.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.SetActiveRaw(false);
                    Propagate(go, false);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.awakened && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            root.SetActiveRaw(source.activeSelf);
            ActivationChanged(root, false);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActiveRaw(parent != null && source.activeSelf);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = c is Transform && !(c is RectTransform) ? copy.transform : copy.AddInternal((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = cc;
                // Only localPosition is carried over from a Transform here; Unity's Instantiate
                // also copies rotation and scale.
                if (c is Transform t) cc.transform.localPosition = t.localPosition;
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledRaw(b.enabled);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); !engineBases.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = f.GetValue(from);
                    // Private fields without SerializeField are copied too, while UnityEvent and
                    // delegate fields keep what the new instance's constructor gave them; Unity's
                    // Instantiate copies only serialized fields, a UnityEvent's persistent
                    // listeners among them.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !(value is UnityEventBase) && !(value is Delegate)) f.SetValue(to, CopyValue(value, map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            Type type = value?.GetType();
            if (type == null || type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return value;
            object clone = RuntimeHelpers.GetUninitializedObject(type);
            map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
