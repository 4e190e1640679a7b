using JalnoVio.Models;
using JalnoVio.ViewModels;
using JalnoVio.Windows;
using JalnoVioEntities.Interfaces;
using System.Windows;

namespace JalnoVio.MessageBoxes
{
    public static class ProduceSettingMessageBox
    {
        /// <summary>
        /// Shows the settings dialog for the device; the confirmed setting, or null.
        /// </summary>
        public static ProduceSetting Show(IObjectDevice objectDevice, MainWindowViewModel mainWindowViewModel)
        {
            var vm = new ProduceSettingWindowViewModel(objectDevice, mainWindowViewModel);
            var window = new ProduceSettingWindow(vm) { Owner = Application.Current.MainWindow };
            return window.ShowDialog() == true ? vm.ProduceSetting : null;
        }
    }
}
