/*
 * Keeps a live, filterable list of subscribed workshop mods and exposes per-mod actions. Loaded
 * fills the list once, wraps it in the default collection view with a name filter and sort, and
 * starts a one-second timer. Each tick merges a fresh list from the workshop service into the same
 * collection. The timer restarts only while the view is loaded, so Unloaded stops polling after
 * the current tick.
 */
using Client.Workshop;
using Client.Workshop.Interface;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Client.Log.Interface;
using NLog;

namespace Client.ViewModel
{
    public class ModViewModel : ViewModelBase
    {
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly IWorkshopService _workshopService;
        private readonly ILogger _logger;

        /// <summary>
        /// Set by Loaded and cleared by Unloaded; the timer handler reads it after each update to
        /// decide whether to poll again.
        /// </summary>
        private bool _viewLoaded;

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set => Set(ref _filterText, value);
        }

        private readonly System.Timers.Timer _updateInterval;

        private ICollectionView _modCollectionView;
        public ICollectionView ModCollectionView
        {
            get => _modCollectionView;
            set => Set(ref _modCollectionView, value);
        }
        private readonly TrulyObservableCollection<WorkshopItem> _mods = new TrulyObservableCollection<WorkshopItem>();

        public ModViewModel(IDialogCoordinator dialogCoordinator, IWorkshopService workshopService, ILogProvider logProvider)
        {
            _dialogCoordinator = dialogCoordinator;
            _workshopService = workshopService;
            _logger = logProvider.GetLogger(nameof(ModViewModel));

            // With AutoReset off, ticks never overlap: the next one is scheduled only after the
            // previous update has finished.
            _updateInterval = new System.Timers.Timer(1000)
            {
                AutoReset = false,
                Enabled = false
            };

            _updateInterval.Elapsed += (sender, args) =>
            {
                // This runs on a timer thread and blocks on the update; UpdateList itself sends
                // additions and removals to the UI dispatcher.
                UpdateList().GetAwaiter().GetResult();
                if (_viewLoaded)
                    _updateInterval.Start();
            };
        }

        public async Task Loaded()
        {
            _logger.Info("Loaded");

            // The view is built only on the first load; later loads reuse it and just resume
            // polling.
            if (ModCollectionView == null)
            {
                await UpdateList();

                ModCollectionView = CollectionViewSource.GetDefaultView(_mods);
                ModCollectionView.Filter = item => WorkshopItemFilter((WorkshopItem) item);
                ModCollectionView.SortDescriptions.Clear();
                ModCollectionView.SortDescriptions.Add(new SortDescription("ItemState", ListSortDirection.Descending));
                ModCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }

            _viewLoaded = true;
            _updateInterval.Start();
        }

        public void Unloaded()
        {
            _viewLoaded = false;
            _logger.Info("Unloaded");
        }

        private bool WorkshopItemFilter(WorkshopItem item)
        {
            // A case-insensitive substring test on the name, so the filter "MAP" keeps a mod named
            // "big maps"; an empty or whitespace filter accepts every item.
            if (!string.IsNullOrWhiteSpace(FilterText) && !item.Name.ToLowerInvariant().Contains(FilterText.ToLowerInvariant()))
                return false;
            
            return true;
        }

        private async Task UpdateList()
        {
            try
            {
                WorkshopItem[] items = await _workshopService.GetWorkshopItems();

                foreach (WorkshopItem workshopItem in items)
                {
                    // Known mods are matched by workshop id and updated in place, so the objects
                    // already bound stay in the collection.
                    WorkshopItem currentItem = _mods.Find(i => i.WorkshopId == workshopItem.WorkshopId);

                    if (currentItem != null)
                    {
                        currentItem.FileSize = workshopItem.FileSize;
                        currentItem.Path = workshopItem.Path;
                        currentItem.ItemState = workshopItem.ItemState;
                        currentItem.BytesDownloaded = workshopItem.BytesDownloaded;
                        currentItem.BytesTotal = workshopItem.BytesTotal;
                    }
                    else
                    {
                        // New items are added on the UI thread because the collection backs a
                        // bound view; with no dispatcher the add is skipped.
                        Application.Current.Dispatcher?.Invoke(() =>
                        {
                            _mods.Add(workshopItem);
                        });
                    }
                }

                // Iterating a snapshot allows removal during the loop; any mod whose id is missing
                // from the fresh list is dropped on the UI thread.
                foreach (WorkshopItem mod in _mods.ToArray())
                {
                    WorkshopItem item = Array.Find(items, i => i.WorkshopId == mod.WorkshopId);

                    if (item == null)
                        Application.Current.Dispatcher?.Invoke(() => _mods.Remove(mod));
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, and any changes already applied in this pass stay in
                // the list.
                _logger.Error("failed to get workshop mods");
                _logger.Error(e);
            }
        }

        public void ResetFilters()
        {
            FilterText = "";
            // Refreshing re-runs the filter over every item; this needs Loaded to have built the
            // view first.
            ModCollectionView.Refresh();
        }

        public void ApplyFilters()
        {
            ModCollectionView.Refresh();
        }

        public void OpenSteamPage(WorkshopItem item)
        {
            Process.Start($"https://steamcommunity.com/sharedfiles/filedetails/?id={item.WorkshopId}");
        }

        public void OpenFolder(WorkshopItem item)
        {
            // Only installed mods have a folder to open; items in any other state are ignored.
            if (item.ItemState != WorkshopItemState.Installed)
                return;
            
            Process.Start(item.Path);
        }

        public void Verify(WorkshopItem item)
        {
            _workshopService.Verify(item.WorkshopId);
        }

        public async Task Unsubscribe(WorkshopItem item)
        {
            MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, "Unsubscribe",
                $"Are you sure you want to unsubscribe from \"{item.Name}\"?", MessageDialogStyle.AffirmativeAndNegative);

            // Any answer other than Affirmative, including dismissing the dialog, leaves the
            // subscription in place.
            if (result != MessageDialogResult.Affirmative)
                return;
            
            await _workshopService.Unsubscribe(item.WorkshopId);
        }

        public void OpenSteamWorkshop()
        {
            Process.Start("https://steamcommunity.com/workshop/browse/?appid=221100");
        }

        public void OpenSteam()
        {
            Process.Start("steam://nav/downloads");
        }
    }
}
