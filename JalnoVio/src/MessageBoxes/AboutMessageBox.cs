using RENMEREXMessageBoxes.MessageBoxes;
using System.Reflection;

namespace JalnoVio.MessageBoxes
{
    public static class AboutMessageBox
    {
        /// <summary>
        /// Shows the product name and version.
        /// </summary>
        public static void Show()
        {
            var name = Assembly.GetEntryAssembly().GetName();
            RENMEREXMessageBox.Show($"{name.Name} 版本 {name.Version}", "关于");
        }
    }
}
