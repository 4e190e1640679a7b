// Stand-in for Prism.Mef: runs the start-up sequence over a MEF container and serves it through CommonServiceLocator.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using Prism.Modularity;

namespace Prism.Mef
{
    public abstract class MefBootstrapper
    {
        protected IModuleCatalog ModuleCatalog { get; private set; }
        protected AggregateCatalog AggregateCatalog { get; private set; }
        protected CompositionContainer Container { get; private set; }
        protected DependencyObject Shell { get; private set; }

        public void Run()
        {
            ModuleCatalog = CreateModuleCatalog();
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);
            var locator = new MefServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => locator);
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
            InitializeModules();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ConfigurationModuleCatalog();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        /// <summary>
        /// The module catalog holds no modules, so there is nothing to initialize.
        /// </summary>
        protected virtual void InitializeModules()
        {
        }
    }

    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return container.GetExports(serviceType, null, key).Single().Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.GetExports(serviceType, null, null).Select(p => p.Value);
        }
    }
}
