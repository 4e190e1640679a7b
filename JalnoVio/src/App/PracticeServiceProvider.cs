using CommonServiceLocator;
using System.Collections.Generic;
using IServiceProvider = JalnoVioEntities.Interfaces.IServiceProvider;

namespace JalnoVio.App
{
    /// <summary>
    /// Serves the program's exports through CommonServiceLocator.
    /// </summary>
    public class PracticeServiceProvider : IServiceProvider
    {
        readonly IServiceLocator serviceLocator;

        public PracticeServiceProvider(IServiceLocator serviceLocator)
        {
            this.serviceLocator = serviceLocator;
        }

        public T GetInstance<T>()
        {
            return serviceLocator.GetInstance<T>();
        }

        public IEnumerable<T> GetAllInstances<T>()
        {
            return serviceLocator.GetAllInstances<T>();
        }
    }
}
