/*
 * Starts the application with Prism and MEF. It adds two assemblies to the composition catalog and
 * sets a naming rule that maps each view type to its view model type. Modules are read from
 * configuration. It then sets the static service provider, initializes the language service and
 * resolves the main window from the container, which is then shown.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Windows;
using JalnoVio.App;
using JalnoVio.Windows;
using JalnoVioEntities.Interfaces;
using CommonServiceLocator;
using Prism.Mef;
using Prism.Modularity;
using Prism.Mvvm;
using IServiceProvider = JalnoVioEntities.Interfaces.IServiceProvider;

namespace LorbeTra
{
    class BootStrapper : MefBootstrapper
    {
        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();

            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(JalnoVio.Dummy).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(JalnoVioEntities.Dummy).Assembly));

            ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver((viewType) =>
            {
                  var nameSpace = viewType.Namespace;
                  var assembly = viewType.GetTypeInfo().Assembly;
                  var viewName = viewType.Name;
                  try
                  {
                      // For view X in namespace "A.Views", the prefix is "A.", giving
                      // "A.ViewModels.XViewModel,<assembly name>". With no "Views" in the
                      // namespace, LastIndexOf gives -1 and Substring throws, so the catch returns
                      // null.
                      var viewToVmConnectionString = nameSpace.Substring(0, nameSpace.LastIndexOf("Views"));
                      return Type.GetType(string.Format("{0}ViewModels.{1}ViewModel,{2}", viewToVmConnectionString, viewName, assembly));
                  }
                  catch(Exception)
                  {
                      return null;
                  }
            });
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            return new ConfigurationModuleCatalog();
        }

        protected override DependencyObject CreateShell()
        {
            // Runs before the main window is resolved, wrapping the current service locator.
            ServiceProvider.SetServiceProvider(new PracticeServiceProvider(ServiceLocator.Current));
            GenericServiceStaticInstance<ILanguageService>.Current.Initialize();
            return Container.GetExportedValue<MainWindow>();
        }

        protected override void InitializeModules()
        {            
            base.InitializeModules();
        }

        /// <summary>
        /// Shell holds the MainWindow that CreateShell returned.
        /// </summary>
        protected override void InitializeShell()
        {
            (Shell as Window).Show();            
        }
    }
}
