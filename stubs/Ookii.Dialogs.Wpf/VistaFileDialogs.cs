// Stand-in for Ookii.Dialogs.Wpf: hands on to Microsoft.Win32's file dialogs.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaOpenFileDialog
    {
        public bool Multiselect { get; set; }
        public string Filter { get; set; }
        public string FileName { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new OpenFileDialog { Multiselect = Multiselect, Filter = Filter };
            var result = dialog.ShowDialog();
            FileName = dialog.FileName;
            return result;
        }
    }

    public class VistaSaveFileDialog
    {
        public string FileName { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new SaveFileDialog();
            var result = dialog.ShowDialog();
            FileName = dialog.FileName;
            return result;
        }
    }
}
