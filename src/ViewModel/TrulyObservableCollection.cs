using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Client.ViewModel
{
	/// <summary>
	/// A proper observable collection. ObservableCollection doesn't raise CollectionChanged events if items are modified.
	/// </summary>
	public sealed class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
	{
		/// <summary>
		/// Initializes a new instance of the TrulyObservableCollection class.
		/// </summary>
		public TrulyObservableCollection()
		{
			// Subscribes to its own changes so every added item gets a property hook and every
			// removed item loses it.
			CollectionChanged += TrulyObservableCollectionCollectionChanged;
		}

		/// <summary>
		/// Initializes a new instance of the TrulyObservableCollection class that contains items copied from the specified collection.
		/// </summary>
		public TrulyObservableCollection(IEnumerable<T> pItems) : this()
		{
			AddRange(pItems);
		}

		/// <summary>
		/// Returns default(T), which is null for classes, when nothing matches.
		/// </summary>
		public T Find(Func<T, bool> predicate)
		{
			return this.FirstOrDefault(predicate);
		}

		private void TrulyObservableCollectionCollectionChanged(object sender,
															    NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
				foreach (var item in e.NewItems)
					((INotifyPropertyChanged)item).PropertyChanged += ItemPropertyChanged;
			if (e.OldItems != null)
				foreach (var item in e.OldItems)
					((INotifyPropertyChanged)item).PropertyChanged -= ItemPropertyChanged;
		}

		private void ItemPropertyChanged(object sender,
										 PropertyChangedEventArgs e)
		{
			// Turns an item property change into a Replace of the item with itself at its index,
			// so views re-read it. This is raised on whatever thread changed the item.
			var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, IndexOf((T)sender));
			OnCollectionChanged(args);
		}

		protected override void ClearItems()
		{
			// Clear raises Reset without the old items, so they are let go here.
			foreach (var item in this)
				item.PropertyChanged -= ItemPropertyChanged;
			base.ClearItems();
		}

		internal void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
				Add(item);
		}
	}
}
