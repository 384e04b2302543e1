// Stand-in for the Unity engine: the host side, which has no Unity counterpart and is used only by
// example/ and tests/. It holds the loaded scene, runs frames of simulated time (Start, then the
// coroutines, then the Destroy calls of the frame), clicks buttons and drags objects by path, and
// prints the screen: one line per active object that shows something, led by its unique path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static bool loading;
        internal static double time;
        internal static double levelLoadTime;
        internal static string sceneName = "";

        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        // A prefab: an asset that Instantiate copies into the scene; it is never active itself.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        internal static void LoadScene(string name)
        {
            foreach (Transform root in roots)
                root.gameObject.destroyed = true;
            roots.Clear();
            destroyQueue.Clear();
            StopInactiveCoroutines();
            sceneName = name;
            levelLoadTime = time;
            loading = true;
            try
            {
                sceneBuilders[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (Transform root in roots.ToArray())
                Awaken(root.gameObject);
        }

        // Awake runs once, when a component is first active in the loaded scene.
        internal static void Awaken(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
            }
            foreach (Transform child in go.transform)
                Awaken(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            bool more = false;
            Invoke(() => more = c.routine.MoveNext());
            if (!more)
            {
                c.done = true;
                return;
            }
            object yielded = c.routine.Current;
            c.waitingFor = yielded as Coroutine;
            c.resumeAt = time + (yielded is WaitForSeconds wait ? wait.seconds : 0);
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                if (!c.owner.gameObject.activeInHierarchy)
                    c.done = true;
            }
        }

        // Unity logs an exception thrown by a script and carries on.
        internal static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Console.WriteLine("Exception: " + e);
            }
        }

        private static void Frame()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.awoken && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            time += FrameTime;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.waitingFor != null ? c.waitingFor.done : time >= c.resumeAt - 1e-4))
                    Step(c);
            }
            foreach (GameObject go in destroyQueue.ToArray())
            {
                go.destroyed = true;
                go.transform.Siblings().Remove(go.transform);
            }
            destroyQueue.Clear();
            StopInactiveCoroutines();
            coroutines.RemoveAll(c => c.done);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            List<Transform> open = new List<Transform>(roots);
            for (int i = 0; i < open.Count; i++)
            {
                open.AddRange(open[i].children);
                foreach (Component c in open[i].gameObject.components)
                {
                    if (c is MonoBehaviour b)
                        found.Add(b);
                }
            }
            return found;
        }

        // Runs frames until no coroutine is left or maxSeconds of simulated time have passed.
        public static void Run(float maxSeconds = 30)
        {
            double end = time + maxSeconds;
            do
            {
                Frame();
            }
            while (coroutines.Count > 0 && time < end);
        }

        public static GameObject Find(string path)
        {
            List<Transform> level = roots;
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                found = level.Find(t => PathName(t, level) == part);
                if (found == null)
                    return null;
                level = found.children;
            }
            return found?.gameObject;
        }

        // A name shared by siblings gets "#n", its place among them.
        private static string PathName(Transform t, List<Transform> siblings)
        {
            List<Transform> same = siblings.FindAll(s => s.gameObject.name == t.gameObject.name);
            return same.Count > 1 ? t.gameObject.name + "#" + same.IndexOf(t) : t.gameObject.name;
        }

        // Clicks an active, interactable button.
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            Button button = go?.GetComponent<Button>();
            if (button == null || !go.activeInHierarchy || !button.interactable)
                return false;
            Invoke(button.onClick.Invoke);
            return true;
        }

        // Drags the object at one path onto the one at another: begin-drag, drag, drop on the
        // target's drop handler, end-drag.
        public static bool Drag(string fromPath, string toPath)
        {
            GameObject from = Find(fromPath);
            GameObject to = Find(toPath);
            if (from == null || to == null || !from.activeInHierarchy || !to.activeInHierarchy)
                return false;
            GameObject dragged = Handler<IDragHandler>(from);
            if (dragged == null)
                return false;
            PointerEventData data = new PointerEventData { pointerDrag = dragged, position = to.transform.position };
            Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            Execute<IDragHandler>(dragged, h => h.OnDrag(data));
            GameObject drop = Handler<IDropHandler>(to);
            if (drop != null)
                Execute<IDropHandler>(drop, h => h.OnDrop(data));
            Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            return true;
        }

        private static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<T>() != null)
                    return t.gameObject;
            }
            return null;
        }

        private static void Execute<T>(GameObject go, Action<T> call)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is T handler)
                    Invoke(() => call(handler));
            }
        }

        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            foreach (Transform root in roots.ToArray())
                Print(root, roots, "", screen);
            return screen.ToString();
        }

        private static void Print(Transform t, List<Transform> siblings, string parentPath, StringBuilder screen)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            string path = parentPath + PathName(t, siblings);
            string shown = "";
            Text text = t.GetComponent<Text>();
            if (!string.IsNullOrEmpty(text?.text))
                shown += " \"" + text.text.Replace("\n", "\\n") + "\"";
            Image image = t.GetComponent<Image>();
            if (image?.sprite != null)
                shown += " image " + image.sprite.name + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "");
            Button button = t.GetComponent<Button>();
            if (button != null)
                shown += button.interactable ? " button" : " button (disabled)";
            if (shown != "")
                screen.Append(path).Append(':').Append(shown).Append('\n');
            foreach (Transform child in t.children.ToArray())
                Print(child, t.children, path + "/", screen);
        }
    }
}
