using System.Collections.Generic;

namespace JalnoVioEntities.Interfaces
{
    public interface IServiceProvider
    {
        T GetInstance<T>();
        IEnumerable<T> GetAllInstances<T>();
    }

    /// <summary>
    /// Serves the program's exports through the provider that start-up sets.
    /// </summary>
    public static class ServiceProvider
    {
        static IServiceProvider current;

        public static void SetServiceProvider(IServiceProvider serviceProvider)
        {
            current = serviceProvider;
        }

        public static T GetInstance<T>()
        {
            return current.GetInstance<T>();
        }

        public static IEnumerable<T> GetAllInstances<T>()
        {
            return current.GetAllInstances<T>();
        }
    }

    /// <summary>
    /// The one instance of T, taken from ServiceProvider on first use.
    /// </summary>
    public static class GenericServiceStaticInstance<T>
    {
        static T current;

        public static T Current
        {
            get
            {
                return current == null ? (current = ServiceProvider.GetInstance<T>()) : current;
            }
        }
    }
}
