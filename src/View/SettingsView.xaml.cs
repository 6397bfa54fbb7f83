/*
 * A settings user control whose numeric text boxes accept only digit characters as they are typed.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Client.View
{
	/// <summary>
	/// Interaction logic for SettingsView.xaml
	/// </summary>
	public partial class SettingsView : UserControl
	{
		public SettingsView()
		{
			InitializeComponent();
		}

		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
            Regex regex = new Regex("[^0-9]+");
            // Marking the event handled drops the whole composed text if any character is outside
            // 0-9, so "7" passes and "7a" is rejected.
            e.Handled = regex.IsMatch(e.Text);
        }
	}
}
