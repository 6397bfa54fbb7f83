using System.Windows.Controls;

namespace Client.View
{
    /// <summary>
    /// Логика взаимодействия для DayZServersView.xaml
    /// </summary>
    public partial class DayZServersView : UserControl
    {
        /// <summary>
        /// This view holds only its XAML layout and has no code-behind logic.
        /// </summary>
        public DayZServersView()
        {
            InitializeComponent();
        }
    }
}
