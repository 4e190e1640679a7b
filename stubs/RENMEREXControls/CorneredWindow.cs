// Stand-in for the RENMEREXControls library: a plain MetroWindow, without the rounded corners.
using MahApps.Metro.Controls;

namespace RENMEREXControls.Controls
{
    public class CorneredWindow : MetroWindow
    {
    }
}
