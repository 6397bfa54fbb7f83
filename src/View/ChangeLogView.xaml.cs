using System.Windows.Controls;

namespace Client.View
{
    /// <summary>
    /// Логика взаимодействия для ChangeLogView.xaml
    /// </summary>
    public partial class ChangeLogView : UserControl
    {
        /// <summary>
        /// This view holds only its XAML layout and has no code-behind logic.
        /// </summary>
        public ChangeLogView()
        {
            InitializeComponent();
        }
    }
}
