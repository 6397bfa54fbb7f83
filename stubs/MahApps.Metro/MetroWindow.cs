// Stand-in for MahApps.Metro (a UI library no registry here serves): its MetroWindow is a plain WPF window.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
