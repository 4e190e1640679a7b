// Stand-in for Prism.Modularity: the program configures no modules, so the catalog holds none.
namespace Prism.Modularity
{
    public interface IModuleCatalog
    {
    }

    public class ConfigurationModuleCatalog : IModuleCatalog
    {
    }
}
