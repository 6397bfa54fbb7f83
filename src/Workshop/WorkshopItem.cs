using Client.ViewModel;
using Steamworks.Ugc;

namespace Client.Workshop
{
    /// <summary>
    /// A workshop item as the mods list shows it. The state and download figures change while
    /// Steam works on the item, so they are observable.
    /// </summary>
    public class WorkshopItem : ObservableObject
    {
        private long _fileSize;
        private string _path;
        private WorkshopItemState _itemState;
        private long _bytesDownloaded;
        private long _bytesTotal;

        public WorkshopItem(Item item)
        {
            WorkshopId = item.Id;
            Name = item.Title;
            IsSubscribed = item.IsSubscribed;
            _fileSize = item.SizeBytes;
            _path = item.Directory;
            _bytesDownloaded = item.DownloadBytesDownloaded;
            _bytesTotal = item.DownloadBytesTotal;
            _itemState = item.IsDownloading ? WorkshopItemState.Downloading
                : item.NeedsUpdate ? WorkshopItemState.NeedsUpdate
                : item.IsInstalled ? WorkshopItemState.Installed
                : WorkshopItemState.Subscribed;
        }

        public ulong WorkshopId { get; }

        public string Name { get; }

        public bool IsSubscribed { get; }

        public long FileSize
        {
            get => _fileSize;
            set => Set(ref _fileSize, value);
        }

        public string Path
        {
            get => _path;
            set => Set(ref _path, value);
        }

        public WorkshopItemState ItemState
        {
            get => _itemState;
            set => Set(ref _itemState, value);
        }

        public long BytesDownloaded
        {
            get => _bytesDownloaded;
            set => Set(ref _bytesDownloaded, value);
        }

        public long BytesTotal
        {
            get => _bytesTotal;
            set => Set(ref _bytesTotal, value);
        }
    }
}
