/*
 * Routes messages to handlers keyed by the compile-time type argument T, not by the message's
 * runtime type. Subscribe and Unsubscribe edit one static per-type delegate list shared by all
 * callers, and Dispatch calls that list. Bind finds [Subscribe] methods by reflection, builds a
 * typed Action<T> through CreateDelegate, and passes it to the generic Subscribe or Unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MessageSystem
{
    /// <summary>
    /// Delivers each message to the subscribers of exactly its type, in the order they subscribed.
    /// </summary>
    public static class MessageManager
    {
        private static readonly Dictionary<Type, List<Delegate>> subscribers = new Dictionary<Type, List<Delegate>>();

        /// <summary>
        /// Runs over a copy of the list, so handlers may subscribe or leave while it runs.
        /// </summary>
        public static void Dispatch<T>(T message)
        {
            List<Delegate> handlers;
            if (!subscribers.TryGetValue(typeof(T), out handlers))
            {
                return;
            }

            // The cast holds because Subscribe<T> only stores Action<T> delegates under typeof(T).
            foreach (Action<T> handler in handlers.ToArray())
            {
                handler(message);
            }
        }

        public static void Subscribe<T>(Action<T> handler)
        {
            List<Delegate> handlers;
            if (!subscribers.TryGetValue(typeof(T), out handlers))
            {
                handlers = new List<Delegate>();
                subscribers[typeof(T)] = handlers;
            }

            // There is no duplicate check: subscribing the same handler twice makes Dispatch call
            // it twice, and one Unsubscribe removes only one copy.
            handlers.Add(handler);
        }

        public static void Unsubscribe<T>(Action<T> handler)
        {
            List<Delegate> handlers;
            if (subscribers.TryGetValue(typeof(T), out handlers))
            {
                // Remove matches by delegate equality, so a delegate that Bind rebuilds for the
                // same target and method removes the one Bind added earlier. The emptied list
                // stays in the dictionary.
                handlers.Remove(handler);
            }
        }

        public static Action<T> CreateDelegate<T>(object target, MethodInfo method)
        {
            return (Action<T>) Delegate.CreateDelegate(typeof(Action<T>), target, method);
        }

        public static MethodInfo SubscribeMethod()
        {
            return typeof(MessageManager).GetMethod(nameof(Subscribe));
        }

        /// <summary>
        /// Subscribes, or unsubscribes, every [Subscribe] method of the target for its parameter's type.
        /// </summary>
        public static void Bind(object target, bool subscribe)
        {
            var binding = subscribe ? SubscribeMethod() : typeof(MessageManager).GetMethod(nameof(Unsubscribe));
            var methods = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.IsDefined(typeof(SubscribeAttribute), true));
            foreach (var method in methods)
            {
                var type = method.GetParameters()[0].ParameterType;
                // This is made generic at run time because the parameter type is only known
                // through reflection.
                var handler = typeof(MessageManager).GetMethod(nameof(CreateDelegate))
                    .MakeGenericMethod(type)
                    .Invoke(null, new[] { target, method });
                binding.MakeGenericMethod(type).Invoke(null, new[] { handler });
            }
        }
    }
}
