using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Client.Entity;
using Client.Workshop.Interface;
using MahApps.Metro.Controls.Dialogs;

namespace Client.Workshop
{
    /// <summary>
    /// Finds a server's mods among the workshop items; a mod is there when it is subscribed and
    /// installed.
    /// </summary>
    public class WorkshopModResolver : IWorkshopModResolver
    {
        private readonly IWorkshopService _workshopService;
        private readonly IDialogCoordinator _dialogCoordinator;

        public WorkshopModResolver(IWorkshopService workshopService, IDialogCoordinator dialogCoordinator)
        {
            _workshopService = workshopService;
            _dialogCoordinator = dialogCoordinator;
        }

        /// <summary>
        /// The installed folders of the server's mods, in the server's order.
        /// </summary>
        public async Task<string[]> GetModPaths(DayZServer server)
        {
            var items = await Items(server);
            return Mods(server).Select(mod => items.FirstOrDefault(item => item.WorkshopId == mod.SteamWorkshopId)?.Path)
                .Where(path => path != null).ToArray();
        }

        public async Task HasMods(DayZServer server)
        {
            var missing = await Missing(server);
            if (missing.Length > 0)
                throw new WorkshopModResolverException("Missing mods: " + string.Join(", ", missing.Select(mod => mod.Name)));
        }

        /// <summary>
        /// Subscribes the missing mods and waits, showing the progress, until Steam has installed
        /// them; closing the dialog gives up.
        /// </summary>
        public async Task SubscribeToMods(object context, DayZServer server)
        {
            var missing = await Missing(server);
            var controller = await _dialogCoordinator.ShowProgressAsync(context, "Subscribing to mods",
                string.Join("\n", missing.Select(mod => mod.Name)), true);
            await _workshopService.Subscribe(missing.Select(mod => mod.SteamWorkshopId).ToArray(),
                new Progress<double>(controller.SetProgress));

            controller.SetMessage("Waiting for Steam to download the mods");
            while ((missing = await Missing(server)).Length > 0)
            {
                if (controller.IsCanceled)
                    throw new WorkshopModResolverException("Mods not installed: " + string.Join(", ", missing.Select(mod => mod.Name)));
                await Task.Delay(1000);
            }

            await controller.CloseAsync();
        }

        private static DayZServerMod[] Mods(DayZServer server) => server.Mods ?? new DayZServerMod[0];

        private Task<WorkshopItem[]> Items(DayZServer server) =>
            _workshopService.GetWorkshopItems(Mods(server).Select(mod => mod.SteamWorkshopId));

        private async Task<DayZServerMod[]> Missing(DayZServer server)
        {
            var items = await Items(server);
            return Mods(server).Where(mod => !items.Any(item => item.WorkshopId == mod.SteamWorkshopId &&
                                                                item.IsSubscribed && item.ItemState == WorkshopItemState.Installed)).ToArray();
        }
    }

    [Serializable]
    internal class WorkshopModResolverException : Exception
    {
        public WorkshopModResolverException()
        {
        }

        public WorkshopModResolverException(string message) : base(message)
        {
        }

        public WorkshopModResolverException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected WorkshopModResolverException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
