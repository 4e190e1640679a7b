// Stand-in for the RENMEREXCultures library: looks a string resource up in the application's resources.
using System.Windows;

namespace RENMEREXCultures.Managers
{
    public static class ManagerLocator
    {
        /// <summary>
        /// The string of that key, or the key itself when no resource holds it.
        /// </summary>
        public static string FindResourceString(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}
