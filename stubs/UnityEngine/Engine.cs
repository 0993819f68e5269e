// Stands in for the game engine (Unity): the host's side. It steps the frames (Start, Update,
// coroutines, a pending scene load), sends the messages OnEnable and OnDisable, gives new objects
// the serializer's defaults, copies hierarchies for Instantiate and builds the registered scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        static int frame;
        static double time;

        /// <summary>
        /// Where PlayerPrefs keeps its file.
        /// </summary>
        public static string PrefsFile = "PlayerPrefs.json";

        /// <summary>
        /// Registers what builds a scene, for SceneManager.LoadScene.
        /// </summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>
        /// Creates an asset with its fields set before its OnEnable, as the engine loads one.
        /// </summary>
        public static T Load<T>(Action<T> set) where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = typeof(T).Name;
            FillDefaults(asset, 0);
            set?.Invoke(asset);
            asset.live = true;
            // Only OnEnable is sent. Unity also sends Awake to a ScriptableObject it creates,
            // before OnEnable.
            Send(asset, "OnEnable");
            return asset;
        }

        /// <summary>
        /// One frame: Start where it is due, Update, then the coroutines and a pending scene load.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;
            foreach (var b in behaviours.ToList().Where(b => b.live && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.ToList().Where(b => b.live && b.started))
            {
                Send(b, "Update");
            }
            foreach (var c in coroutines.ToList().Where(c => !c.done && frame >= c.frame && time >= c.time))
            {
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                foreach (var go in objects.Where(go => go.transform.parent == null).ToList())
                {
                    Destroy(go);
                }
                scenes[name]();
            }
        }

        /// <summary>
        /// Drops every object, coroutine and scene, for a host that starts again.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            behaviours.Clear();
            scenes.Clear();
            pendingScene = null;
            Time.deltaTime = 0;
        }

        internal static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.frame = frame + 1;
            // Any yield other than WaitForSeconds resumes on the next frame. Unity waits for a
            // yielded Coroutine or nested enumerator to finish, and this stub does not.
            c.time = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
            {
                foreach (var go in Tree(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// This stub never sends Awake. Unity sends it on AddComponent to an active object, or when
        /// the object first becomes active.
        /// </summary>
        internal static Component AddComponent(GameObject go, Type type, bool refresh)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            component.name = go.name;
            FillDefaults(component, 0);
            go.components.Add(component);
            if (component is MonoBehaviour b)
            {
                behaviours.Add(b);
            }
            if (refresh)
            {
                Refresh(go);
            }
            return component;
        }

        /// <summary>
        /// Sends OnEnable or OnDisable to each behaviour below root whose state changed; a
        /// deactivated or destroyed object's coroutines end.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            foreach (var b in Tree(root).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
            {
                bool alive = b.gameObject.activeInHierarchy;
                if (alive && b.enabled && !b.live)
                {
                    b.live = true;
                    Send(b, "OnEnable");
                }
                else if (!(alive && b.enabled) && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                if (!alive)
                {
                    coroutines.ForEach(c => c.done |= c.owner == b);
                }
            }
        }

        /// <summary>
        /// Destruction is immediate here and OnDestroy is never sent. Unity delays Destroy until
        /// after the current frame's update loop and then sends OnDestroy.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is ScriptableObject asset && asset.live)
            {
                asset.live = false;
                Send(asset, "OnDisable");
            }
            if (obj is GameObject root)
            {
                var tree = Tree(root).ToList();
                tree.ForEach(go => go.destroyed = true);
                Refresh(root);
                root.transform.parent?.children.Remove(root.transform);
                objects.RemoveAll(tree.Contains);
                behaviours.RemoveAll(b => tree.Contains(b.gameObject));
            }
            obj.destroyed = true;
        }

        static void Send(object target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[(type, message)] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized))
                {
                    yield return field;
                }
            }
        }

        static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type != typeof(string);
        }

        /// <summary>
        /// Gives each null list, array or [Serializable] class field a new empty instance, as the
        /// engine's serializer does.
        /// </summary>
        static void FillDefaults(object target, int depth)
        {
            foreach (var field in SerializedFields(target.GetType()).Where(f => f.GetValue(target) == null))
            {
                var type = field.FieldType;
                if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (IsList(type))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (IsSerializableClass(type) && depth < 7)
                {
                    var value = Activator.CreateInstance(type, true);
                    FillDefaults(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Copies the whole hierarchy with its components' fields and UnityEvent listeners; every
        /// reference into the original hierarchy points at the copy.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                foreach (var field in SerializedFields(pair.Key.GetType()))
                {
                    field.SetValue(pair.Value, Clone(field.GetValue(pair.Key), map));
                }
            }
            copy.transform.SetParent(parent);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : "")) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            ((RectTransform)copy.transform).rect = ((RectTransform)source.transform).rect;
            foreach (var component in source.components.Skip(1))
            {
                map[component] = AddComponent(copy, component.GetType(), false);
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map).transform;
                childCopy.parent = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        static object Clone(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case Events.UnityEventBase unityEvent:
                    var eventCopy = (Events.UnityEventBase)Activator.CreateInstance(value.GetType(), true);
                    // Listeners added with AddListener are copied here and rebound to the copy's
                    // own objects. Unity's Instantiate copies only persistent listeners, so its
                    // copies would carry none of these.
                    eventCopy.calls.AddRange(unityEvent.calls.Select(d => d.Target != null && map.TryGetValue(d.Target, out var target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d));
                    return eventCopy;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Clone(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when IsList(value.GetType()):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(Clone(item, map));
                    }
                    return listCopy;
                default:
                    if (!IsSerializableClass(value.GetType()))
                    {
                        return value;
                    }
                    var copy = Activator.CreateInstance(value.GetType(), true);
                    foreach (var field in SerializedFields(value.GetType()))
                    {
                        field.SetValue(copy, Clone(field.GetValue(value), map));
                    }
                    return copy;
            }
        }
    }
}
