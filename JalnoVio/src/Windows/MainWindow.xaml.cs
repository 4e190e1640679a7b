/*
 * Code-behind for the main window. It creates a MainWindowViewModel with this window's Dispatcher
 * and passes the window-closing and tree-selection events, with their event args unchanged, to the
 * view model's commands.
 */
using RENMEREXControls;
using JalnoVio.ViewModels;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using EventLogger;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Threading;

namespace JalnoVio.Windows
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    [Export]
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            // The DataContext is set before InitializeComponent, so bindings in the markup have
            // the view model as soon as it loads.
            DataContext = new MainWindowViewModel(Dispatcher);

            InitializeComponent();
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (DataContext as MainWindowViewModel).ClosingCommand.Execute(e);
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            (DataContext as MainWindowViewModel).SelectedDeviceChangedCommand.Execute(e);
        }
    }
}
