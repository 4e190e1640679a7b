// Stand-in for the RENMEREXMessageBoxes library: hands on to System.Windows.MessageBox.
using System.Windows;

namespace RENMEREXMessageBoxes.MessageBoxes
{
    public static class RENMEREXMessageBox
    {
        public static MessageBoxResult Show(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK)
        {
            return MessageBox.Show(text, caption, button);
        }

        public static MessageBoxResult Show(string text, MessageBoxButton button)
        {
            return MessageBox.Show(text, "", button);
        }
    }
}
