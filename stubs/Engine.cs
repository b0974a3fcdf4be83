// Stand-in del motor Unity: no es Unity. Hace la parte del anfitrión con lo más simple que
// deja correr los scripts: objetos, componentes, ciclo de vida, cuadros, escenas y prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public class Object {
        /// <summary>
        /// Each Object here has its own name field, so a component's name stays null; in Unity a
        /// component's name is its GameObject's name.
        /// </summary>
        public string name;

        // Copia un objeto con sus hijos y componentes; las referencias dentro de la copia apuntan a la copia
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            // The rotation argument is ignored and the copy keeps the original's name; Unity
            // applies the rotation and appends (Clone) to the name.
            var copies = new Dictionary<object, object>();
            GameObject copy = Copy(original, null, copies);
            foreach (var pair in copies.Where(p => p.Key is Component).ToList()) {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    object value = field.GetValue(pair.Key);
                    // Only public fields carry over to the copy; Unity also clones private fields
                    // marked SerializeField.
                    field.SetValue(pair.Value, value is Object && copies.TryGetValue(value, out object mapped) ? mapped : value);
                }
            }
            copy.transform.position = position;
            Engine.Wake(copy);
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> copies) {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components) {
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in original.transform.children.ToList()) {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        /// <summary>
        /// Load keeps an object when its root is marked, so marking a child here keeps its whole
        /// root; Unity applies DontDestroyOnLoad only to root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, live = true;

        public GameObject(string name) {
            this.name = name;
            transform.go = this;
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            active = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = (T)Attach(new T());
            Engine.Wake(this);
            return component;
        }

        internal Component Attach(Component component) {
            component.go = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A tag that is not defined gives null here, whereas Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() {
            return go.GetComponent<T>();
        }

        // Busca en el objeto y en sus hijos activos
        public T GetComponentInChildren<T>() {
            if (!go.activeInHierarchy) {
                return default(T);
            }
            return new[] { go.GetComponent<T>() }.Concat(go.transform.children.Select(c => c.GetComponentInChildren<T>()))
                .FirstOrDefault(c => c != null);
        }
    }

    public class Transform : Component {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get { return parentTransform; }
            // The setter keeps localPosition, so the world position moves with the new parent;
            // Unity's parent setter keeps the world position.
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Parent rotation and scale are ignored here, unlike Unity.
        /// </summary>
        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) {
            InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Call { target = this, method = methodName, time = Engine.scaledTime + time, repeatRate = repeatRate });
        }

        /// <summary>
        /// Every yielded value waits exactly one frame, and nothing is returned; Unity honours
        /// WaitForSeconds and returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) {
                Engine.routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
        }
    }

    // Lo que hace Unity como anfitrión: cargar escenas y correr cuadros
    public static class Engine {
        internal class Call {
            public MonoBehaviour target;
            public string method;
            public float time, repeatRate;
        }

        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene, nextScene;
        internal static float scaledTime;
        private static float fixedTime;
        private static bool loading;

        // Registra la función que crea los objetos de una escena
        public static void AddScene(string name, Action build) {
            scenes[name] = build;
        }

        // Crea objetos como en una escena: primero todos con sus campos, luego Awake en orden
        public static void Build(Action build) {
            loading = true;
            build();
            loading = false;
            objects.ToList().ForEach(Wake);
        }

        // Un prefab no toma parte en ninguna escena
        public static void MakePrefab(GameObject prefab) {
            prefab.live = false;
            objects.Remove(prefab);
            prefab.transform.children.ForEach(c => MakePrefab(c.gameObject));
        }

        public static IEnumerable<MonoBehaviour> ActiveBehaviours() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        public static void Run(int frames) {
            for (int i = 0; i < frames; i++) {
                Frame();
            }
        }

        public static void Frame() {
            if (nextScene != null) {
                Load();
            }
            var waiting = routines.ToList();
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedTime += FrameTime * Time.timeScale; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime) {
                Tick("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            scaledTime += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
            Tick("Update");
            foreach (Call call in invokes.Where(c => c.time <= scaledTime + 1e-4f).ToList()) {
                call.time += call.repeatRate;
                if (call.repeatRate <= 0) {
                    invokes.Remove(call);
                }
                Send(call.target, call.method);
            }
            foreach (var routine in waiting) {
                if (!routine.Value.MoveNext()) {
                    routines.Remove(routine);
                }
            }
            StartPending();
        }

        // Deja todo como al arrancar el programa
        public static void Reset() {
            objects.ForEach(o => o.live = false);
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            scenes.Clear();
            activeScene = nextScene = null;
            scaledTime = fixedTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
        }

        private static void Load() {
            foreach (GameObject o in objects.Where(o => !Root(o).kept).ToList()) {
                o.live = false;
                objects.Remove(o);
            }
            invokes.RemoveAll(c => !c.target.go.live);
            routines.RemoveAll(r => !r.Key.go.live);
            activeScene = nextScene;
            nextScene = null;
            Build(scenes[activeScene]);
        }

        private static GameObject Root(GameObject o) {
            return o.transform.parent == null ? o : Root(o.transform.parent.gameObject);
        }

        internal static void Wake(GameObject o) {
            if (loading || !o.live || !o.activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            o.transform.children.ToList().ForEach(c => Wake(c.gameObject));
        }

        // Start una vez antes del primer FixedUpdate o Update del componente, o al final del cuadro en que se activó
        private static void StartPending() {
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => !b.started)) {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        private static void Tick(string message) {
            StartPending();
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => b.go.activeInHierarchy)) {
                Send(behaviour, message);
            }
        }

        private static void Send(MonoBehaviour target, string message) {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try {
                method?.Invoke(target, null);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
