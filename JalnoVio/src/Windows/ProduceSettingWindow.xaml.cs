/*
 * Dialog for produce settings. It closes itself when its IsEnabled turns false, and while closing
 * it turns the view model's state into a DialogResult: null if still enabled, false if the setting
 * was cleared by cancel, true otherwise.
 */
using RENMEREXControls.Controls;
using JalnoVio.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace JalnoVio.Windows
{
    /// <summary>
    /// ProduceSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProduceSettingWindow : CorneredWindow
    {
        ProduceSettingWindowViewModel vm;
        internal ProduceSettingWindow(ProduceSettingWindowViewModel vm)
        {
            this.vm = vm;
            DataContext = vm;
            InitializeComponent();
        }

        private void MetroWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, so only a change to false closes the window.
            if (bool.TryParse(e.NewValue.ToString(), out bool ret))
            {
                if (!ret)
                {
                    Close();
                }
            }

        }

        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            // Still enabled means the window is closing without a confirm or cancel from the view
            // model, so no result is given.
            if (vm.IsEnabled)
            {
                DialogResult = null;
            }
            else if (vm.ProduceSetting == null)
            {
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }
        }
    }

}
