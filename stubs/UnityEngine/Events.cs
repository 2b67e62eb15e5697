// Stand-in for UnityEngine.Events (the Unity engine is not available here): UnityAction and UnityEvent,
// a list of listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        // Listeners added at run time are not copied by Instantiate (as in Unity): the copy starts empty.
        internal UnityEventBase CloneForInstantiate()
        {
            return (UnityEventBase)System.Activator.CreateInstance(GetType(), true);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }
}
