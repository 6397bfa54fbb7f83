/*
 * Backs a server-details dialog: it holds the selected server and scroll offset, and builds the
 * dialog once with itself as data context. Its owner handles CloseClicked to hide that dialog.
 */
using Client.Entity;
using Client.View;
using System.Windows.Controls;

namespace Client.ViewModel
{
	public class DayZServerInfoViewModel : ViewModelBase
	{
		public delegate void ButtonClickedHandler();

		private DayZServerInfo _dialog;

		public event ButtonClickedHandler CloseClicked;

		/// <summary>
		/// The dialog is created on first access and reused afterwards, so every caller gets the
		/// same instance.
		/// </summary>
		public DayZServerInfo Dialog => _dialog ?? (_dialog = new DayZServerInfo { DataContext = this });

		private DayZServer _server;

		public DayZServer Server
		{
			get => _server;
			set => Set(ref _server, value);
		}

		private int _scrollVerticalOffset;

		public int ScrollVerticalOffset
		{
			get => _scrollVerticalOffset;
			set => Set(ref _scrollVerticalOffset, value);
		}

		public void Loaded()
		{
			ScrollVerticalOffset = 0;
		}

		public void Close()
		{
			CloseClicked?.Invoke();
		}

		public void ScrollViewerLoaded(object sender)
		{
			((ScrollViewer) sender).ScrollToTop();
		}
	}
}
