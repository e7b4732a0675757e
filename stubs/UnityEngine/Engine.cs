// Stand-in for the game engine (Unity cannot run here): the player loop. It keeps the scene's
// objects, sends the script messages, runs coroutines, copies objects, destroys them and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();

        static int orderCounter;
        static int frame;
        static double clock, fixedClock;
        static int pendingLoad = -1;
        internal static bool building;
        internal static bool quitRequested;

        internal static int NextOrder() { return ++orderCounter; }

        internal static void Reset()
        {
            objects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroys.Clear();
            scenes.Clear();
            Input.down.Clear();
            Input.held.Clear();
            Input.touches.Clear();
            Physics.Reset();
            frame = 0;
            clock = fixedClock = 0;
            pendingLoad = -1;
            building = quitRequested = false;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            // Random.source gets a fixed seed of 1 on every reset, whereas Unity seeds its
            // generator differently at each start.
            Random.source = new System.Random(1);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.isPrefab && !go.destroyed).ToList();
        }

        internal static IEnumerable<Collider> LiveColliders()
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.Live) yield return col;
                }
            }
        }

        // ---- messages ----

        static MethodInfo Message(Type type, string name)
        {
            MethodInfo method;
            if (messages.TryGetValue((type, name), out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
                if (method != null) break;
            }
            messages[(type, name)] = method;
            return method;
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = Message(mb.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void SendTo(GameObject go, string name, params object[] args)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed && go.activeInHierarchy) Send(mb, name, args);
            }
        }

        static void Broadcast(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy) Send(mb, name);
                }
            }
        }

        // ---- activation ----

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            pendingStart.Add(mb);
            if (!building && !mb.gameObject.isPrefab && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.onEnableSent)
            {
                mb.onEnableSent = false;
                Send(mb, "OnDisable");
            }
            if (stopCoroutines) StopCoroutines(mb);
        }

        internal static void BehaviourEnabledChanged(MonoBehaviour mb)
        {
            if (building || mb.gameObject.isPrefab || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else Deactivate(mb, false);
        }

        // The object and those of its children that follow it in and out of the active hierarchy.
        static IEnumerable<GameObject> Affected(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                if (!child.gameObject.activeSelf) continue;
                foreach (GameObject d in Affected(child.gameObject)) yield return d;
            }
        }

        internal static void HierarchyActivityChanged(GameObject go, bool before)
        {
            if (building || go.isPrefab || go.destroyed) return;
            bool after = go.activeInHierarchy;
            if (before == after) return;
            foreach (GameObject d in Affected(go).ToList())
            {
                foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToList())
                {
                    if (after) Activate(mb);
                    else Deactivate(mb, true);
                }
            }
        }

        static void ActivateRoots(IEnumerable<GameObject> roots)
        {
            foreach (GameObject root in roots)
            {
                if (!root.activeInHierarchy || root.destroyed) continue;
                foreach (GameObject d in Affected(root).ToList())
                {
                    foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToList()) Activate(mb);
                }
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in pendingStart.ToList())
                {
                    if (mb.destroyed || mb.gameObject.isPrefab)
                    {
                        pendingStart.Remove(mb);
                        continue;
                    }
                    if (!mb.awoken || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    pendingStart.Remove(mb);
                    mb.started = true;
                    any = true;
                    Send(mb, "Start");
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.waitFrame = -1;
            co.resumeAt = -1f;
            co.atEndOfFrame = false;
            co.waitFor = null;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                foreach (Coroutine waiting in coroutines.Where(c => c.waitFor == co).ToList())
                {
                    if (!waiting.done) Step(waiting);
                }
                return;
            }
            object yielded = co.routine.Current;
            if (yielded is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
            else if (yielded is WaitForEndOfFrame) co.atEndOfFrame = true;
            else if (yielded is Coroutine inner && !inner.done) co.waitFor = inner;
            else co.waitFrame = frame;
        }

        static bool Alive(Coroutine co)
        {
            if (co.done) return false;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                coroutines.Remove(co);
                return false;
            }
            return true;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!Alive(co)) continue;
                bool ready = (co.waitFrame >= 0 && co.waitFrame < frame)
                    || (co.resumeAt >= 0f && Time.time >= co.resumeAt)
                    || (co.waitFor != null && co.waitFor.done);
                if (ready) Step(co);
            }
        }

        // ---- frames ----

        internal static void Frame(float dt)
        {
            frame++;
            double frameClock = clock + dt * Time.timeScale;
            RunStarts();
            // The fixed step is always 0.02 s, with no Time.fixedDeltaTime to change it as Unity
            // has; the 1e-6 slack lets a 0.04 s frame run exactly two steps despite rounding.
            while (fixedClock + 0.02 <= frameClock + 1e-6)
            {
                fixedClock += 0.02;
                Time.time = (float)fixedClock;
                Time.deltaTime = 0.02f;
                Broadcast("FixedUpdate");
                Physics.StepTriggers();
            }
            clock = frameClock;
            Time.time = (float)clock;
            Time.deltaTime = dt * Time.timeScale;
            Broadcast("Update");
            ResumeCoroutines();
            Broadcast("LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Coroutine co in coroutines.Where(c => c.atEndOfFrame).ToList())
            {
                if (Alive(co) && co.atEndOfFrame) Step(co);
            }
            foreach (KeyValuePair<Object, double> entry in destroys.ToList())
            {
                if (entry.Value > clock + 1e-6) continue;
                destroys.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingLoad >= 0) LoadScene(pendingLoad, false);
            Input.down.Clear();
            // Keys and touches are cleared after every frame, so GetKey is true only in the frame
            // of a press, unlike Unity, where it stays true while the key is held.
            Input.held.Clear();
            Input.touches.Clear();
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, clock + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject d in tree)
                {
                    foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (!d.isPrefab && d.activeInHierarchy) Deactivate(mb, true);
                        else StopCoroutines(mb);
                    }
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject d in tree)
                {
                    // Destroyed scripts get OnDisable when active but never OnDestroy, unlike
                    // Unity, which sends OnDestroy to destroyed scripts whose object had been
                    // active.
                    d.destroyed = true;
                    foreach (Component c in d.components) c.destroyed = true;
                    objects.Remove(d);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Deactivate(mb, true);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
        }

        // ---- scenes ----

        internal static int SceneIndex(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in scenes)
            {
                if (scene.Value.Key == name) return scene.Key;
            }
            throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        internal static void RequestLoad(int index)
        {
            if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " has not been added to the build settings.");
            pendingLoad = index;
        }

        // Every object but those kept on load goes; the new scene is built, then all objects get
        // OnLevelWasLoaded (not on the first scene) and the new ones Awake and OnEnable.
        internal static void LoadScene(int index, bool first)
        {
            pendingLoad = -1;
            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            HashSet<GameObject> kept = new HashSet<GameObject>(objects);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].Key;
            building = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                building = false;
            }
            if (!first)
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.activeInHierarchy) SendTo(go, "OnLevelWasLoaded", index);
                }
            }
            ActivateRoots(SceneObjects().Where(go => !kept.Contains(go) && go.transform.parent == null));
        }

        internal static void MakePrefab(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject d in tree)
            {
                d.isPrefab = true;
                pendingStart.RemoveAll(mb => mb.gameObject == d);
            }
        }

        // ---- Instantiate: the whole hierarchy with every component's fields; references into the
        // original hierarchy point at their copies ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map, pairs);
            }
            finally
            {
                building = wasBuilding;
            }
            foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            if (!building) ActivateRoots(new[] { copy });
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponentOnly(typeof(RectTransform));
            Transform t = go.transform;
            map[source.transform] = t;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, t));
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null) t.SetParent(parent, false);
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = go.AddComponentOnly(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (engineBases.Contains(t)) continue;
                // Every instance field of the script's own types is copied, private and
                // non-serialized ones too, unlike Unity, whose Instantiate copies only serialized
                // fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as a dictionary or a plain class instance, ends up shared
            // by the original and the copy; Unity never shares these, since it rebuilds the copy
            // from serialized data.
            return value;
        }

        // ---- a blank PNG for CaptureScreenshot ----

        internal static class Png
        {
            static uint[] table;

            static uint Crc(byte[] data)
            {
                if (table == null)
                {
                    table = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        table[n] = c;
                    }
                }
                uint crc = 0xFFFFFFFFu;
                foreach (byte b in data) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
                return crc ^ 0xFFFFFFFFu;
            }

            static void Chunk(BinaryWriter w, string type, byte[] body)
            {
                byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
                WriteBig(w, (uint)body.Length);
                w.Write(typed);
                WriteBig(w, Crc(typed));
            }

            static void WriteBig(BinaryWriter w, uint v)
            {
                w.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
            }

            internal static void WriteBlank(string path, int width, int height)
            {
                MemoryStream header = new MemoryStream();
                using (BinaryWriter h = new BinaryWriter(header))
                {
                    WriteBig(h, (uint)width);
                    WriteBig(h, (uint)height);
                    h.Write(new byte[] { 8, 2, 0, 0, 0 });
                }
                MemoryStream pixels = new MemoryStream();
                using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest))
                {
                    byte[] row = new byte[1 + width * 3];
                    for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                using (BinaryWriter w = new BinaryWriter(File.Create(path)))
                {
                    w.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                    Chunk(w, "IHDR", header.ToArray());
                    Chunk(w, "IDAT", pixels.ToArray());
                    Chunk(w, "IEND", new byte[0]);
                }
            }
        }
    }
}
