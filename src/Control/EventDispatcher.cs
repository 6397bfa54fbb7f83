/*
 * Keeps callbacks in lists keyed by event name, and Dispatch calls every callback for a name with
 * the given event object. A name's list is created by its first AddListener call and stays in the
 * dictionary even after it is emptied.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Control.Interface;

namespace Client.Control {
    public class EventDispatcher : IEventDispatcher {
        private readonly Dictionary<string, List<EventDispatcherDelegate>> _listeners =
            new Dictionary<string, List<EventDispatcherDelegate>>();

        public void AddListener(string evtName, EventDispatcherDelegate callback) {
            // The same delegate added twice under one name is stored once; delegate equality
            // compares target and method.
            if(_listeners.TryGetValue(evtName, out var list)) {
                if(!list.Contains(callback))
                    list.Add(callback);
            } else {
                list = new List<EventDispatcherDelegate> { callback };
                _listeners.Add(evtName, list);
            }
        }

        public void DropListener(string evtName, EventDispatcherDelegate callback) {
            if(!_listeners.TryGetValue(evtName, out var list))
                return;
            // Remove runs once per pass; since AddListener keeps entries unique, the first pass
            // removes the callback and later passes find nothing.
            for(var i = 0; i < list.Count; i++) {
                list.Remove(callback);
            }
        }

        public void Dispatch(string evtName, object evt) {
            // An unregistered name is ignored, so dispatching with no listeners does nothing.
            if(!_listeners.TryGetValue(evtName, out var list))
                return;
            // Callbacks run in registration order. A listener added or dropped for this event
            // during dispatch takes effect from the next dispatch on.
            foreach(var callback in list.ToArray()) {
                callback(evt);
            }
        }

        public delegate void EventDispatcherDelegate(object evtData);
    }
}
