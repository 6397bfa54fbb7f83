using MahApps.Metro.Controls.Dialogs;

namespace Client.View
{
    /// <summary>
    /// The server info dialog; its DataContext is the DayZServerInfoViewModel that makes it.
    /// </summary>
    public partial class DayZServerInfo : CustomDialog
    {
        public DayZServerInfo()
        {
            InitializeComponent();
        }
    }
}
