// Stand-in for the engine's UnityEvent: a list of listeners that Invoke calls in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }

        /// <summary>A copy whose listeners are bound to the targets that remap gives.</summary>
        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in listeners)
            {
                object target = remap(call.Target);
                copy.listeners.Add(target == call.Target ? call : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
            }
            return copy;
        }
    }
}
