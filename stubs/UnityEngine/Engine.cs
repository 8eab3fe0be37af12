// Stand-in for the Unity engine (not Unity itself): the frame loop, messages, contacts, input, time,
// random numbers, logging, resources and scene loading. Engine is this stand-in's own class, the
// handle the example drives it by.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static string pendingScene;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Every object in the scene, inactive ones too.
        public static IReadOnlyList<GameObject> sceneObjects { get { return objects; } }

        // One frame of Time.deltaTime holding the given keys: Start where due, Update, bodies move,
        // contacts, then pending destroys and a pending scene load.
        public static void runFrame(params KeyCode[] keys)
        {
            Input.nextFrame(keys);
            MonoBehaviour[] running = behaviours.Where(b => !b.destroyed).ToArray();
            foreach (MonoBehaviour behaviour in running.Where(isRunning).Where(b => !b.started))
            {
                behaviour.started = true;
                send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in running.Where(b => b.started && isRunning(b))) send(behaviour, "Update");
            foreach (Rigidbody2D body in bodies.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToArray())
            {
                // Bodies move by velocity times deltaTime with nothing blocking them; Unity's
                // physics would stop a body at a non-trigger collider.
                body.transform.position = body.transform.position + (Vector3)(body.velocity * Time.deltaTime);
            }
            checkContacts();
            foreach (Object obj in pendingDestroys.ToArray()) Object.DestroyImmediate(obj);
            pendingDestroys.Clear();
            compact();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                clear();
                SceneManagement.SceneManager.builders[scene]();
            }
        }

        // Empties the scene.
        public static void clear()
        {
            foreach (GameObject obj in objects) obj.markDestroyed();
            compact();
            touching.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
        }

        static bool isRunning(MonoBehaviour behaviour) { return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy; }

        internal static void compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        internal static void awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            send(behaviour, "Awake");
        }

        // Calls the message on the script's class or else its base classes, private or public; an
        // exception is printed and the frame goes on.
        internal static void send(MonoBehaviour behaviour, string message, object argument = null)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message);
                }
                messages[(type, message)] = method;
            }
            if (method == null || behaviour.destroyed) return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static void sendAll(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>()) send(behaviour, message, argument);
        }

        // Box colliders are 1 by 1 at their position: triggers when either is a trigger, else a
        // collision when they start to touch; the message goes to every script on both objects.
        static void checkContacts()
        {
            Collider2D[] active = colliders.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < active.Length; i++)
            {
                for (int j = i + 1; j < active.Length; j++)
                {
                    Collider2D a = active[i], b = active[j];
                    if (a.gameObject == b.gameObject) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool was = touching.Contains((a, b));
                    Vector3 gap = a.transform.position - b.transform.position;
                    if (Math.Abs(gap.x) < 1 && Math.Abs(gap.y) < 1)
                    {
                        now.Add((a, b));
                        if (trigger)
                        {
                            if (!was) { sendAll(a.gameObject, "OnTriggerEnter2D", b); sendAll(b.gameObject, "OnTriggerEnter2D", a); }
                            sendAll(a.gameObject, "OnTriggerStay2D", b);
                            sendAll(b.gameObject, "OnTriggerStay2D", a);
                        }
                        else if (!was)
                        {
                            // A collision sends only this entering message: no OnCollisionStay2D
                            // or OnCollisionExit2D is sent here, while Unity sends both.
                            sendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                            sendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                        }
                    }
                    else if (was && trigger)
                    {
                        sendAll(a.gameObject, "OnTriggerExit2D", b);
                        sendAll(b.gameObject, "OnTriggerExit2D", a);
                    }
                }
            }
            touching = now;
        }
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        internal static void nextFrame(KeyCode[] keys)
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        // Held now and not in the frame before.
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

        /// <summary>
        /// Only "Jump" is known here and any other name gives false, while Unity reads buttons from
        /// its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Jump" && GetKeyDown(KeyCode.Space); }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed in this stub, while Unity measures the real length of each frame.
        /// </summary>
        public static float deltaTime = 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        // The upper bound is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }

        // Both bounds are included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)(generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);
        }
    }

    // Reads the Resources folder copied beside the program: a .txt is a TextAsset, a .prefab a
    // GameObject asset written a component a line ("TypeName field=value ...").
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return LoadAll<T>(path).FirstOrDefault(); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full);
            IEnumerable<string> files = Directory.Exists(full) ? Directory.GetFiles(full, "*", SearchOption.AllDirectories)
                : Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*") : new string[0];
            return files.OrderBy(f => f, StringComparer.Ordinal).Select(load).OfType<T>().ToArray();
        }

        static Object load(string file)
        {
            if (!assets.TryGetValue(file, out Object asset))
            {
                string text = File.ReadAllText(file);
                if (file.EndsWith(".txt")) asset = new TextAsset(text);
                if (file.EndsWith(".prefab")) asset = prefab(text);
                if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
                assets[file] = asset;
            }
            return asset;
        }

        static GameObject prefab(string text)
        {
            GameObject asset = new GameObject("", false);
            foreach (string[] words in text.Split('\n').Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(words[0]) ?? a.GetType("UnityEngine." + words[0])).First(t => t != null);
                Component component = (Component)Activator.CreateInstance(type, true);
                foreach (string[] setting in words.Skip(1).Select(w => w.Split('=')))
                {
                    FieldInfo field = type.GetField(setting[0]);
                    field.SetValue(component, Convert.ChangeType(setting[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                }
                asset.attach(component, false);
            }
            return asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // The host's part: what builds the named scene.
        public static void registerScene(string sceneName, Action build) { builders[sceneName] = build; }

        // Clears the scene and builds it anew at the end of the frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
