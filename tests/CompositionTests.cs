using CommonServiceLocator;
using JalnoVio.App;
using JalnoVio.Models;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using Prism.Mef;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Xunit;

namespace JalnoVio.Tests
{
    public class CompositionTests
    {
        /// <summary>
        /// Composes the assemblies that BootStrapper catalogs and sets ServiceProvider over them,
        /// as Run and CreateShell do.
        /// </summary>
        internal static void ComposeProgram()
        {
            var catalog = new AggregateCatalog(LoadableTypes(typeof(Dummy).Assembly), LoadableTypes(typeof(JalnoVioEntities.Dummy).Assembly));
            var locator = new MefServiceLocatorAdapter(new CompositionContainer(catalog));
            ServiceLocator.SetLocatorProvider(() => locator);
            ServiceProvider.SetServiceProvider(new PracticeServiceProvider(ServiceLocator.Current));
        }

        /// <summary>
        /// The assembly's exported types; Mono has no WPF, so the window types that do not load here are left out.
        /// </summary>
        static TypeCatalog LoadableTypes(Assembly assembly)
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
            return new TypeCatalog(types.Where(p =>
            {
                try
                {
                    return p != null && p.IsDefined(typeof(ExportAttribute), false);
                }
                catch (TypeLoadException)
                {
                    return false;
                }
            }));
        }

        [Fact]
        public void TheServiceProviderFindsTheLanguageServiceAndOneProducerProviderPerCopyType()
        {
            ComposeProgram();

            Assert.IsType<LanguageService>(GenericServiceStaticInstance<ILanguageService>.Current);
            var copyTypes = ServiceProvider.GetAllInstances<IProducerProvider>().Select(p => p.CopyType).OrderBy(p => p).ToArray();
            Assert.Equal(new[] { CopyType.IMG, CopyType.DeviceToDevice }, copyTypes);
        }
    }
}
