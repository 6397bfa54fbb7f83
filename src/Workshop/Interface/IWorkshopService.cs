using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Client.Workshop.Interface {
    /// <summary>
    /// Workshop item access: list all items or only those with given IDs, subscribe singly or in
    /// bulk with progress reported as a double, unsubscribe, and verify an item.
    /// </summary>
    public interface IWorkshopService {
        Task<WorkshopItem[]> GetWorkshopItems();
        Task<WorkshopItem[]> GetWorkshopItems(IEnumerable<ulong> ids);
        Task Subscribe(ulong id);
        Task Subscribe(ulong[] ids, IProgress<double> progress);
        Task Unsubscribe(ulong id);
        void Verify(ulong id);
    }
}
