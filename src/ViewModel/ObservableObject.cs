/*
 * Base for bindable objects: Set stores a field and raises PropertyChanged on the UI dispatcher,
 * named after the calling property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Client.ViewModel
{
	public class ObservableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			if (Application.Current?.Dispatcher == null)
			{
				return;
			}

			// Invoke is synchronous, so a Set from a worker thread waits for handlers on the UI
			// thread; handler exceptions are swallowed.
			Application.Current?.Dispatcher.Invoke(() => {
				try
				{
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
				}
				catch { }
			});
		}

		protected void Set<T>(ref T field, T newValue, [CallerMemberName]string propertyName = null)
		{
			field = newValue;
			OnPropertyChanged(propertyName);
		}
	}
}
