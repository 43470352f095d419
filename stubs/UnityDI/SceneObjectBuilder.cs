// Stand-in for UnityDI's SceneObjectBuilder (UnityDI.SceneObjectBinding): the injection container.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    /// <summary>
    /// Maps a type (and an optional registration name) to a way of getting an instance:
    /// a lazily made singleton, a new object each time, or a component found in the scene.
    /// In SceneObjectBinding because GameMain, its only user, imports only that namespace.
    /// </summary>
    public class SceneObjectBuilder
    {
        private readonly Dictionary<KeyValuePair<Type, string>, Func<object>> _registrations =
            new Dictionary<KeyValuePair<Type, string>, Func<object>>();

        public SceneObjectBuilder()
        {
            Current = this;
        }

        /// <summary>The last container made; SceneObjects inject themselves from it.</summary>
        public static SceneObjectBuilder Current { get; private set; }

        public void RegisterSingleton<T>() where T : class, new()
        {
            RegisterSingleton<T, T>();
        }

        /// <summary>One T for TI, made with new T() and built up on the first Resolve.</summary>
        public void RegisterSingleton<TI, T>() where T : class, TI, new()
        {
            T instance = null;
            Register(typeof(TI), null, () =>
            {
                if (instance == null)
                {
                    // Kept before BuildUp so a dependency cycle gets this same instance.
                    instance = new T();
                    BuildUp(instance);
                }
                return instance;
            });
        }

        /// <summary>At each Resolve: the first component assignable to T on the active GameObject with this name.</summary>
        public void RegisterSceneObject<T>(string goName) where T : class
        {
            Register(typeof(T), null, () =>
            {
                GameObject go = GameObject.Find(goName);
                if (go == null)
                {
                    return null;
                }
                foreach (Component component in go.GetComponents<Component>())
                {
                    if (component is T)
                    {
                        return component;
                    }
                }
                return null;
            });
        }

        /// <summary>A new T, built up, at each Resolve of TI under this name.</summary>
        public void RegisterType<TI, T>(string name) where T : class, TI, new()
        {
            Register(typeof(TI), name, () =>
            {
                var instance = new T();
                BuildUp(instance);
                return instance;
            });
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null);
        }

        /// <summary>Sets every public property marked [Dependency] on the object.</summary>
        public void BuildUp(object target)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttribute<DependencyAttribute>();
                if (attribute != null && property.SetMethod != null && property.SetMethod.IsPublic)
                {
                    property.SetValue(target, Resolve(property.PropertyType, attribute.Name));
                }
            }
        }

        private void Register(Type type, string name, Func<object> resolver)
        {
            _registrations[new KeyValuePair<Type, string>(type, name)] = resolver;
        }

        private object Resolve(Type type, string name)
        {
            Func<object> resolver;
            if (!_registrations.TryGetValue(new KeyValuePair<Type, string>(type, name), out resolver))
            {
                throw new InvalidOperationException(string.Format("UnityDI: nothing registered for {0}{1}",
                    type.FullName, name == null ? "" : " named \"" + name + "\""));
            }
            return resolver();
        }
    }
}
