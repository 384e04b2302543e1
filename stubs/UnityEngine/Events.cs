// Stand-in for the Unity engine: UnityAction and UnityEvent. Listeners made in the editor
// (AddPersistentListener) are serialized, so a clone keeps them, pointed at the cloned target;
// listeners added at run time belong to their event alone.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> persistentCalls = new List<UnityAction>();
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void AddPersistentListener(UnityAction call)
        {
            persistentCalls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in persistentCalls.ToArray())
                call();
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }
}
