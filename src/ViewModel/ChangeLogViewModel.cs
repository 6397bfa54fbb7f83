/*
 * Loads the change log into a flyout and opens it by itself when the newest entry has not been
 * seen yet. Loaded does nothing while an update is pending. Otherwise it keeps the twenty newest
 * non-deleted topics and compares their highest id with the id stored in settings. It writes the
 * new id back, so the flyout opens once per new entry.
 */
using Client.Data.Interface;
using Client.Entity;
using Client.Remote.Interface;
using NLog;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Linq;
using Client.Log.Interface;

namespace Client.ViewModel
{
    public class ChangeLogViewModel : FlyoutViewModel
    {
        private readonly IChangeLogProvider _changeLogProvider;
        private readonly ISettingsService _settingsService;
        private readonly IUpdateChecker _updateChecker;
        private readonly ILogger _logger;

        private ChangeLogTopic[] _changeLog;
        public ChangeLogTopic[] ChangeLog
        {
            get => _changeLog;
            set => Set(ref _changeLog, value);
        }

        public ChangeLogViewModel(IChangeLogProvider changeLogProvider, ISettingsService settingsService, IUpdateChecker updateChecker, ILogProvider logProvider)
        {
            _changeLogProvider = changeLogProvider;
            _settingsService = settingsService;
            _updateChecker = updateChecker;
            _logger = logProvider.GetLogger(nameof(ChangeLogViewModel));
        }

        public async Task Loaded()
        {
            // With an update available the change log is neither fetched nor shown, and ChangeLog
            // keeps its previous value.
            if (await _updateChecker.HasUpdate())
                return;

            ChangeLogCategory changeLogCategory = await _changeLogProvider.GetChangeLog();
            ChangeLog = changeLogCategory.Topics.Where(topic => !topic.Deleted).OrderByDescending(topic => topic.Timestamp).Take(20).ToArray();
            
            // DefaultIfEmpty makes an empty list yield 0 instead of making Max throw; topic ids
            // 12, 15 and 9 give 15.
            int latestChangeLogId = ChangeLog.Select(topic => topic.Id).DefaultIfEmpty().Max();
            int seenChangeLogId = _settingsService.GetSettings().ChangeLogSeen;

            // A stored 15 with a latest 15 leaves the flyout closed, while a latest 16 opens it
            // and stores 16.
            if (latestChangeLogId > seenChangeLogId)
            {
                IsOpen = true;
                _settingsService.GetSettings().ChangeLogSeen = latestChangeLogId;
                _settingsService.SaveSettings();
            }
            
            _logger.Info("changelog loaded");
        }

        public void View(ChangeLogTopic changeLogTopic)
        {
            Process.Start($"http://support.gamehub.example/topic/{changeLogTopic.Id}");
        }
    }
}
