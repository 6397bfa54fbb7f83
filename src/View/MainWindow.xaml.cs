using MahApps.Metro.Controls;

namespace Client.View
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : MetroWindow
	{
		/// <summary>
		/// Window chrome and behaviour come from the MetroWindow base and the XAML.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();
		}
	}
}
