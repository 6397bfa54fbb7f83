/*
 * Wraps Steamworks workshop calls for the client: looking up items by id or through the user's
 * subscriptions, subscribing, unsubscribing and requesting a download. Lookups go through
 * Item.GetAsync or a paged subscription query, and their results become WorkshopItem values. Items
 * that cannot be found are dropped or ignored rather than raising errors. The batch subscribe runs
 * every request at once and reports the fraction finished.
 */
using Client.Log.Interface;
using Client.Workshop.Interface;
using NLog;
using Steamworks;
using Steamworks.Data;
using Steamworks.Ugc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Workshop
{
    public class WorkshopService : IWorkshopService
    {
        private readonly ILogger _logger;

        public WorkshopService(ILogProvider logProvider)
        {
            _logger = logProvider.GetLogger("WorkshopService");
        }

        public async Task<WorkshopItem[]> GetWorkshopItems(IEnumerable<ulong> ids)
        {
            // All lookups run concurrently, and ids with no result are dropped, so the array can
            // be shorter than the input.
            return await Task.WhenAll(ids.Select(id => Item.GetAsync(id))).ContinueWith(
                task => task.Result.Where(
                    item => item.HasValue).Select(
                        item => new WorkshopItem(item.Value)).ToArray());
        }

        public async Task<WorkshopItem[]> GetWorkshopItems()
        {
            Query itemsQuery = Query.Items.WhereUserSubscribed();

            List<Item> items = new List<Item>();
            var firstPage = await itemsQuery.GetPageAsync(1);
            if (!firstPage.HasValue)
            {
                throw new WorkshopServiceException("failed to get any steam workshop mods");
            }
            items.AddRange(firstPage.Value.Entries);

            if (firstPage.Value.TotalCount > 50)
            {
                // Pages are assumed to hold 50 entries; for example, a TotalCount of 120 gives
                // ceiling(2.4) = 3.
                int itemPageCount = (int)Math.Ceiling((decimal)firstPage.Value.TotalCount / 50);

                var itemPageTasks = Enumerable.Range(2, itemPageCount).Select(page => itemsQuery.GetPageAsync(page));
                // Later pages that return no value are skipped silently; only a missing first page
                // throws.
                items.AddRange((await Task.WhenAll(itemPageTasks)).Where(result => result.HasValue).Select(result => result.Value.Entries).SelectMany(e => e));
            }
            // Entries are filtered again on IsSubscribed, so the query's results are not trusted
            // alone.
            return items.Where(item => item.IsSubscribed).Select(item => new WorkshopItem(item)).ToArray();
        }

        public async Task Subscribe(ulong id)
        {
            _logger.Debug($"Subscribe {id}");
            var item = await Item.GetAsync(id);
            // Unknown ids and items already subscribed are treated as no-ops.
            if (!item.HasValue)
            {
                return;
            }
            if (item.Value.IsSubscribed)
            {
                return;
            }
            await item.Value.Subscribe();
        }

        public Task Subscribe(ulong[] ids, IProgress<double> progress)
        {
            int completed = 0;
            // The Interlocked counter keeps concurrent continuations from losing counts, so
            // progress reaches 1.0; with four ids it reports 0.25, 0.5, 0.75 and 1.0 in completion
            // order. The continuation also runs after a failed subscribe.
            return Task.WhenAll(ids.Select(id => Subscribe(id).ContinueWith(task => progress.Report((double)Interlocked.Increment(ref completed) / ids.Length))));
        }

        public async Task Unsubscribe(ulong id)
        {
            _logger.Debug($"Unsubscribe {id}");
            var item = await Item.GetAsync(id);
            if (!item.HasValue)
            {
                return;
            }
            if (!item.Value.IsSubscribed)
            {
                return;
            }
            await item.Value.Unsubscribe();
        }

        public void Verify(ulong id)
        {
            _logger.Debug($"Verify {id}");
            // Starts a Steam UGC download of the item, and the call's result is not checked.
            SteamUGC.Download(id, true);
        }
    }

    /// <summary>
    /// Thrown only when the first page of subscribed items cannot be fetched.
    /// </summary>
    [Serializable]
    internal class WorkshopServiceException : Exception
    {
        public WorkshopServiceException()
        {
        }

        public WorkshopServiceException(string message) : base(message)
        {
        }

        public WorkshopServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected WorkshopServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
