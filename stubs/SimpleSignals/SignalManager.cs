// Stand-in for the SimpleSignals library (namespace SimpleSignals; written from its callers, the library
// is not available here): signal classes derive from Signal, listener methods carry [ListenTo], the
// SignalManager binds them and calls them, in bind order, when a signal is invoked.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace SimpleSignals
{
    public abstract class Signal
    {
    }

    public enum ListenerType
    {
        Every,
        Once
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ListenToAttribute : Attribute
    {
        public Type SignalType { get; }
        public ListenerType ListenerType { get; }

        public ListenToAttribute(Type signalType, ListenerType listenerType = ListenerType.Every)
        {
            SignalType = signalType;
            ListenerType = listenerType;
        }
    }

    public class SignalManager : MonoBehaviour
    {
        sealed class Listener
        {
            public object component;
            public MethodInfo method;
            public ListenerType type;
        }

        readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

        // Registers every Signal subclass of the given assemblies (null: of every loaded assembly).
        public void RegisterSignalTypes(Assembly[] assemblies)
        {
            foreach (Assembly assembly in assemblies ?? AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && !t.IsAbstract && typeof(Signal).IsAssignableFrom(t) && !listeners.ContainsKey(t))
                    {
                        listeners[t] = new List<Listener>();
                    }
                }
            }
        }

        // Binds every [ListenTo] method of the component's type (public or not, inherited ones too).
        public static void BindSignals(SignalManager manager, object component)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            List<Type> chain = new List<Type>();
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    foreach (ListenToAttribute attr in method.GetCustomAttributes<ListenToAttribute>(false))
                    {
                        List<Listener> list = manager.ListenersOf(attr.SignalType);
                        if (!list.Exists(l => ReferenceEquals(l.component, component) && l.method == method))
                        {
                            list.Add(new Listener { component = component, method = method, type = attr.ListenerType });
                        }
                    }
                }
            }
        }

        // Calls every listener of S with as many of the arguments as it takes (missing ones get the
        // parameter's default). Listeners whose component was destroyed are dropped.
        public void Invoke<S>(params object[] args) where S : Signal
        {
            List<Listener> list = ListenersOf(typeof(S));
            args = args ?? new object[0];
            foreach (Listener listener in list.ToArray())
            {
                if (!list.Contains(listener))
                {
                    continue;
                }
                if (listener.component is UnityEngine.Object o && o == null)
                {
                    list.Remove(listener);
                    continue;
                }
                if (listener.type == ListenerType.Once)
                {
                    list.Remove(listener);
                }
                ParameterInfo[] parameters = listener.method.GetParameters();
                object[] callArgs = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    callArgs[i] = i < args.Length
                        ? Convert(args[i], parameters[i], typeof(S), listener.method)
                        : Default(parameters[i]);
                }
                try
                {
                    listener.method.Invoke(listener.component, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
            }
        }

        List<Listener> ListenersOf(Type signalType)
        {
            if (!listeners.TryGetValue(signalType, out List<Listener> list))
            {
                throw new InvalidOperationException("Signal type " + signalType.FullName
                    + " is not registered with the SignalManager (RegisterSignalTypes, a class deriving from SimpleSignals.Signal).");
            }
            return list;
        }

        static object Convert(object arg, ParameterInfo p, Type signal, MethodInfo method)
        {
            Type type = p.ParameterType;
            if (arg == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(arg))
            {
                return arg;
            }
            if (arg is IConvertible && (type.IsPrimitive || type == typeof(decimal)))
            {
                return System.Convert.ChangeType(arg, type);
            }
            throw new ArgumentException("Signal " + signal.Name + ": " + method.DeclaringType.Name + "." + method.Name
                + " parameter '" + p.Name + "' (" + type.Name + ") cannot take a " + arg.GetType().Name);
        }

        static object Default(ParameterInfo p)
        {
            if (p.HasDefaultValue)
            {
                return p.DefaultValue;
            }
            return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
        }
    }
}
