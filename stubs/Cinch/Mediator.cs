// Stand-in for the Cinch MVVM framework's Mediator: a message bus between views and view models.
// Register scans an object for [MediatorMessageSink] methods; NotifyColleagues delivers a message
// synchronously to every live sink of its key, NotifyColleaguesAsync on a pool thread.
namespace Cinch
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Threading;

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MediatorMessageSinkAttribute : Attribute
    {
        public MediatorMessageSinkAttribute(string messageKey)
        {
            MessageKey = messageKey;
        }

        public string MessageKey { get; private set; }
    }

    public class Mediator
    {
        private static readonly Mediator instance = new Mediator();
        private readonly Dictionary<string, List<Sink>> sinks = new Dictionary<string, List<Sink>>();

        public static Mediator Instance
        {
            get { return instance; }
        }

        /// <summary>Subscribes every method of the object marked with [MediatorMessageSink].</summary>
        public void Register(object view)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = view.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    foreach (MediatorMessageSinkAttribute attribute in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), false))
                    {
                        lock (sinks)
                        {
                            List<Sink> list;
                            if (!sinks.TryGetValue(attribute.MessageKey, out list))
                            {
                                sinks[attribute.MessageKey] = list = new List<Sink>();
                            }

                            if (!list.Any(s => s.Method == method && s.Target.Target == view))
                            {
                                list.Add(new Sink { Target = new WeakReference(view), Method = method });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Calls every live sink of the key whose parameter accepts the message; true when one was called.</summary>
        public bool NotifyColleagues<T>(string key, T message)
        {
            List<Sink> targets;
            lock (sinks)
            {
                List<Sink> list;
                if (!sinks.TryGetValue(key, out list))
                {
                    return false;
                }

                list.RemoveAll(s => !s.Target.IsAlive);
                targets = list.ToList();
            }

            bool delivered = false;
            foreach (Sink sink in targets)
            {
                object target = sink.Target.Target;
                ParameterInfo[] parameters = sink.Method.GetParameters();
                if (target == null)
                {
                    continue;
                }

                if (parameters.Length == 0)
                {
                    Invoke(sink.Method, target, new object[0]);
                    delivered = true;
                }
                else if (parameters.Length == 1 && (message == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(message)))
                {
                    Invoke(sink.Method, target, new object[] { message });
                    delivered = true;
                }
            }

            return delivered;
        }

        public void NotifyColleaguesAsync<T>(string key, T message)
        {
            ThreadPool.QueueUserWorkItem(state => NotifyColleagues(key, message));
        }

        private static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                // The sink's own exception reaches the sender, not the reflection wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        private class Sink
        {
            public WeakReference Target;
            public MethodInfo Method;
        }
    }
}
