// Stand-in for Xamarin.Forms' DependencyService, its [assembly: Dependency] registrations and XAML compilation attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor) => Implementor = implementor;
        public Type Implementor { get; }
    }

    /// <summary>
    /// Get takes no DependencyFetchTarget here and always gives the one cached instance, while
    /// Xamarin.Forms' Get can also build a fresh one with DependencyFetchTarget.NewInstance.
    /// </summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, object> made = new Dictionary<Type, object>();

        /// <summary>One instance of the registered class that implements T, or null where none is registered.</summary>
        public static T Get<T>() where T : class
        {
            lock (made)
            {
                if (!made.TryGetValue(typeof(T), out var instance))
                {
                    var implementor = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(assembly => assembly.GetCustomAttributes(typeof(DependencyAttribute), false).Cast<DependencyAttribute>())
                        .Select(dependency => dependency.Implementor)
                        .FirstOrDefault(type => typeof(T).IsAssignableFrom(type));
                    instance = implementor == null ? null : Activator.CreateInstance(implementor);
                    made[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip, Compile }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions options) => Options = options;
        public XamlCompilationOptions Options { get; }
    }
}
